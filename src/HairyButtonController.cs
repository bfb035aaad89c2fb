/*
 * Drives a Spine-animated button that can be placed on screen instantly, played in with a named
 * show animation, or hidden by running that same animation backwards. Start must look up the show
 * animation by name before Hide can work. Update performs the reverse playback frame by frame
 * while the hiding flag is set.
 */
using UnityEngine;

public class HairyButtonController : MonoBehaviour {
    
    [SerializeField]
    private SkeletonAnimation m_SkeletonAnimation;
    [SerializeField]
    private IdleAnimationController m_IdleAnimation;
    
    [SerializeField]
    private string showAnimationString;
    
    [SerializeField]
    private AudioClip m_ButtonPressedSound;
    
    private bool m_bIsVisible;
    
    private bool m_bIsHiding;
    private float m_fCurrentAnimationTime;
    private Spine.Animation m_ShowAnimation;
    
    // Use this for initialization
    void Start () {
        
        Debug.Log("Find Animation: " + showAnimationString);
        
        m_ShowAnimation = m_SkeletonAnimation.skeleton.data.FindAnimation(showAnimationString);       
    }
    
    // Update is called once per frame
    void Update () {
        // Each frame applies the show animation from the previous time to the reduced time. A 1.0
        // second animation at 60 frames per second therefore rewinds in about 60 frames.
        if(m_bIsHiding) {
            float lastTime = m_fCurrentAnimationTime;
            m_fCurrentAnimationTime -= Time.deltaTime;
            
            // Clamping to zero makes the last Apply land exactly on the first pose and ends the
            // rewind.
            if(m_fCurrentAnimationTime < 0) {
                m_fCurrentAnimationTime = 0;
                m_bIsHiding = false;
            }
            
            m_ShowAnimation.Apply(m_SkeletonAnimation.skeleton, lastTime, m_fCurrentAnimationTime, false, null);
        }
    }
    
    public void SetOnScreen() {
        m_bIsVisible = true;
        
        
        m_SkeletonAnimation.state.SetAnimation(1, "still", false);
    }
    
    public void Show()
    {
        m_bIsVisible = true;
        
        
        m_SkeletonAnimation.state.SetAnimation(1, showAnimationString, false);
    }
    
    public void Hide()
    {
        // Hide calls made while the button is already hidden are ignored, so the rewind cannot
        // restart from the end.
        if(m_bIsVisible == false)
        {
            return;
        }
        
        m_bIsVisible = false;
        m_bIsHiding = true;
        m_fCurrentAnimationTime = m_ShowAnimation.duration;
    }
    
    public void EnableIdleAnimation()
    {
        m_IdleAnimation.StartIdleAnimation();
    }
    
    public void OnPressed() {
    }
}
