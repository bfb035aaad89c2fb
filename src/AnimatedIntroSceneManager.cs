using UnityEngine;

/// <summary>
/// This script manages the intro scene, it should be attached to a blank GameObject in the intro scene.
/// </summary>
public class AnimatedIntroSceneManager : MonoBehaviour
{
    #region Member Variables
	[SerializeField]
	private string m_SceneToLoad 		= string.Empty;

    #endregion

    #region MonoBehaviour Functions

    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Start ()
    {
		string movieFile = "Videos/intro.mp4";

		// Plays the bundled intro video full screen; a tap cancels it.
		Handheld.PlayFullScreenMovie (movieFile, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);

		// The scene change is scheduled one second after the play call rather than from a
		// completion event, so the time the video holds the screen decides when the next scene
		// appears.
		Invoke ("HandleOnVideoFinished", 1f);
    }

	private void HandleOnVideoFinished()
	{
		OnSkipButtonPressed();
	}

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update ()
    {
        
    }
    #endregion

    #region Private Functions

    /// <summary>
    /// This function is called when the skip button is pressed.
    /// </summary>
    public void OnSkipButtonPressed ()
    {
        // An empty scene name in the inspector makes this load fail.
        Application.LoadLevel(m_SceneToLoad);
    }
    #endregion
}
