/*
 * Sets the sibling sprite to the active or inactive colour from the sibling toggle's value when
 * OnToggleChange is called; nothing happens while the sprite is missing.
 */
using UnityEngine;

public class ToggleDot : MonoBehaviour 
{
    // --- MEMBER VARIABLES ---
    private UI2DSprite  spr;
    private UIToggle    toggle;

    public Color        activeColour;
    public Color        inactiveColour;

    // --- MEMBER FUNCTIONS ---
    void Start()
    {
        spr = GetComponent<UI2DSprite>();
        toggle = GetComponent<UIToggle>();
    }

    public void OnToggleChange()
    {
        if (spr != null)
        {
            if (toggle.value == true)
            {
                spr.color = activeColour;
            }
            else
            {
                spr.color = inactiveColour;
            }
        }
    }
}
