/*
 * Represents one phonic button on the letter-block menu. Initialise fills in its label, its
 * sprites and the level and phonic data it stands for, and the lock methods decide whether it
 * responds. A locked button has both its play tween and its enabled flag off. SetUnlocked clears
 * the ice overlay at once, while Unlock plays an ice-break animation and only enables the button
 * when that animation completes.
 */
using UnityEngine;

public class LetterBlockButtonController : MonoBehaviour {

    [SerializeField]
    private UIPlayTween m_PlayTween;
    
    [SerializeField]
    private UI2DSprite m_Sprite;
    
    private Sprite m_SelectedSprite;
    
    [SerializeField]
	private SkeletonAnimation m_IceAnimation;
    [SerializeField]
    private MeshRenderer m_IceAnimMeshRenderer;

    [SerializeField]
    private string m_IceAnimationName;
	
	[SerializeField]
	private UILabel m_Label;
	
	[SerializeField]
	private TweenAlpha m_PulseTween;
	
	[SerializeField]
	private AudioClip m_BlockBreak;
	
	private LevelData m_LevelData;
	
    public LevelData LevelData {
        get {
            return m_LevelData;
        }
    }
    
    private PhonicData m_PhonicData;
    
    public PhonicData PhonicData {
        get {
            return m_PhonicData;
        }
    }
    
    private bool m_bIsEnabled = false;
    
    public bool IsEnabled {
        get {
            return m_bIsEnabled;
        }
    }

    /*
     * List of phonic scenes
     */
     
    private string[] letters = { "a", "ai", "ar", "ay", "b", "c", "ch", "ck", "d", "e", "ea", "ee", "er", "f", "ff",
        "g", "h", "i", "ie", "ir", "j", "k", "l", "ll", "m", "n", "ng", "o", "oa", "oi", "oo", "or", "oy", "p", "q", "r", "s", "sh",
        "ss", "t", "th", "u", "ur", "v", "w", "x", "y", "z", "zz" };
    
    // Use this for initialization
    void Start () {     
        
    }
    
    // Update is called once per frame
    void Update () {
    }
    
    /// <summary>
    /// The selected sprite is only stored here; Select swaps it in later.
    /// </summary>
    public void Initialise(string labelText, Sprite sprite, Sprite selectedSprite, LevelData levelData, PhonicData phonicData) {
		
        m_Label.text = labelText;
        m_Sprite.sprite2D = sprite;
        m_SelectedSprite = selectedSprite;
        m_LevelData = levelData;
        m_PhonicData = phonicData;
    }
	
	public void Pulse()
	{
		m_PulseTween.enabled = true;
	}
	
	public void SetUnlocked() {
		
		// hide
        m_IceAnimMeshRenderer.gameObject.SetActive(false);
		
		Lock(false);
	}
    
    public void SetLocked() {
        Lock(true);
    }
    
    public void Unlock()
    {
        // Play animation
        Spine.TrackEntry entry = m_IceAnimation.state.AddAnimation(1, m_IceAnimationName, false, 1.0f);      
        // The ice animation is queued on track 1 after a 1 second delay. Enabling waits for its
        // Complete event, so the button stays unresponsive until the ice has broken.
        entry.Complete += OnIceBreakAnimComplete;
        
        // play SFX here
        
		SoundManager.PlaySFX(m_BlockBreak, false, 0f, float.MaxValue,  float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0f, 1.0f);
		
        m_IceAnimation.transform.position = new Vector3(m_IceAnimation.transform.position.x, m_IceAnimation.transform.position.y, -1f);        
    }

    public void OnIceBreakAnimComplete(Spine.AnimationState state, int trackIndex, int loopCount)
    {
        Lock(false);
    }
    
    /// <summary>
    /// The play tween and the enabled flag are always set together, so IsEnabled mirrors whether
    /// the play tween is active.
    /// </summary>
    private void Lock(bool bLock) {
        m_PlayTween.enabled = !bLock;     
        m_bIsEnabled = !bLock;
    }
    
    public void Select() {
        m_Sprite.sprite2D = m_SelectedSprite;
    }
}
