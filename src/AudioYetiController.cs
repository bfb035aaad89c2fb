using UnityEngine;

/// <summary>
/// This script controls the Yeti, which presses the play button in the scene.
/// </summary>
public class AudioYetiController : MonoBehaviour
{
    #region Member Variables

    private Spine.TrackEntry m_EnterAnimTrack           = null;
    private Spine.TrackEntry m_LeaveAnimTrack           = null;
    private Spine.TrackEntry m_WiggleTongueTrackEntry    = null;

    [SerializeField]
    private SkeletonAnimation m_SkeletonAnimation = null;
    #endregion

    #region MonoBehaviour Functions
    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Start () 
    {
	
	}
	
	/// <summary>
	/// Update is called once per frame
	/// </summary>
	private void Update () 
    {
	
	}
    #endregion

    #region Public Functions

    public void Show()
    {
        // The enter animation starts one second after Show is called.
        Invoke("PlayShow", 1f);
    }

    public void PlayShow()
    {
        // Set replaces whatever is playing on track 1 at once, while Hide and WiggleTongue queue
        // after the current entry on the same track.
        m_SkeletonAnimation.state.SetAnimation(1, "enter", false);
    }

    public void Hide()
    {
        m_LeaveAnimTrack = m_SkeletonAnimation.state.AddAnimation(1, "leave", false, 0f);
    }

    public void WiggleTongue()
    {
        m_WiggleTongueTrackEntry = m_SkeletonAnimation.state.AddAnimation(1, "tongue_wiggle", false, 0f);
    }

    #endregion
}
