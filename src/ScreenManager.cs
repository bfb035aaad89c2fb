using UnityEngine;

/// <summary>
/// Scales positions from the 2048 x 1536 layout the art was made for to the current screen.
/// </summary>
public static class ScreenManager
{
    public static float ScreenWidthFactor
    {
        get { return Screen.width / 2048f; }
    }

    public static float ScreenHeightFactor
    {
        get { return Screen.height / 1536f; }
    }
}
