/*
 * Plays the current phonic's video, then moves on to m_LevelToLoad by the same path the skip
 * button takes.
 */
using UnityEngine;

public class PhonicAnimationSceneManager : MonoBehaviour {
    
    [SerializeField]
    private string m_LevelToLoad = string.Empty;
    
    
    // Use this for initialization
    void Start () {
        // Any exception from building the path or playing the video is swallowed, so the scene
        // still advances.
        try
		{
			string videoPath;
	        videoPath = "Videos/" + GameManager.Instance.CurrentPhonic.PhonicName + ".mp4";
	
	        Handheld.PlayFullScreenMovie(videoPath, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit );
		}
		catch(System.Exception)
		{
		}
        
        // The advance is scheduled one second after Start, regardless of the video's length.
        Invoke("HandleOnVideoFinished", 1);
    }
    
    // Update is called once per frame
    void Update () {
        
    }
    
    private void HandleOnVideoFinished() {
        OnSkipButtonPressed();
    }
    
    public void OnSkipButtonPressed() {
        Application.LoadLevel(m_LevelToLoad);
    }
}
