/*
 * A draggable letter block that follows the pointer while selected. On release it either snaps to
 * a target position or returns to where it slid in, and it reports each stage through callbacks.
 * The owner calls SetLetter to load the normal and pressed sprites, SetCallbacks to supply the
 * four delegates, and sets Enable, SnapToPosition and a slide-in target. OnSelected and
 * OnDeselected bracket a drag, and Update moves the block in between. Slides and snaps share one
 * TweenPosition, and OnSnapToComplete tells them apart by whether a slide callback is pending.
 */
using UnityEngine;

public class LetterBlockController : MonoBehaviour {
    
    public delegate void OnBlockSelectedCallback(LetterBlockController letterBlockCntroller);
    public delegate void OnBlockDeselectedCallback(LetterBlockController letterBlockCntroller, bool bIsInSnapToRange);
    public delegate void OnSnapToCompleteCallback(LetterBlockController letterBlockController);  
    public delegate void OnSlideInCompleteCallback(LetterBlockController letterBlockController);
    
    #region serialized fields
    
    [SerializeField]
    private float SLIDE_IN_SPEED;
    
    [SerializeField]
    private float SNAP_TO_SPEED;
    
    #endregion
    
    #region private fields
    
    private Vector3 m_fv3PreviousClickPosition;
    private Vector3 m_fv3CurrentPosition;
    private bool m_bIsSelected = false;
    private bool m_bIsEnabled = false;
    
    #endregion
    
    #region public properties
    
    /// <summary>
    /// Write-only; this is the only way to re-enable a block after OnDeselected switches it off.
    /// </summary>
    public bool Enable {
        set {
            m_bIsEnabled = value;
        }
    }
    
    [SerializeField]
    private AudioSource m_AudioSource;
    
    public AudioSource AudioSource {
        get {
            return m_AudioSource;
        }
        set {
            m_AudioSource = value;
        }
    }
    
    public bool IsSelected {
        get {
            return m_bIsSelected;
        }
        set {
            m_bIsSelected = value;
        }
    }
    
    private Vector3 m_fv3OriginalPosition;    
    public Vector3 OriginalPosition {
        get {
            return m_fv3OriginalPosition;
        }
        set {
            m_fv3OriginalPosition = value;
        }
    }
    
    private Vector2 m_fv2SnapToPosition;
    public Vector2 SnapToPosition {
        get {
            return m_fv2SnapToPosition;
        }
        set {
            m_fv2SnapToPosition = value;
        }
    }
    
    [SerializeField]
    private UI2DSprite m_Sprite;
    public UI2DSprite Sprite {
        get {
            return m_Sprite;
        }
    }
    
    private Sprite m_SpritePrefab;
    private Sprite m_HighlightSpritePrefab;
    private string m_HighlightSpriteNameSuffix = "_pressed";
    private string m_SpritePath = "Textures/Game/Shared/";
    
    private string m_LetterName;
    public string LetterName {
        get {
            return m_LetterName;
        }
    }
    
    /// <summary>
    /// Return target for a drop that misses the snap range. Only SlideInToPosition sets it, so it
    /// stays at the origin until then.
    /// </summary>
    private Vector3 m_fv3StartPosition;       
    
    /// <summary>
    /// Compared against the squared distance, so a threshold of 25 allows a drop up to 5 units from
    /// the snap position.
    /// </summary>
    [SerializeField]
    private float m_SnapToThreshold;
    
    #endregion // end of public properties
    
    #region public methods
    
    [SerializeField]
    private TweenPosition m_TweenPosition;
    
    // Use this for initialization
    void Start () {    
        m_fv3CurrentPosition = gameObject.transform.position;    
    }
    
    // Update is called once per frame
    void Update () {
        // Only happens when we're selected
        if(m_bIsSelected == true && m_bIsEnabled == true)
        {        
            // get the mouse / touch position
            Vector3 fv3MousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            
            // Both the selected and enabled flags are required, so a disabled block ignores the
            // pointer even if IsSelected was set directly through the property.
            MoveToClickPosition(fv3MousePosition);
        }
    }
    
    #endregion // End of public methods
    
    #region private methods
    
    public void SetCallbacks(OnBlockSelectedCallback blockSelectedCallback, 
        OnBlockDeselectedCallback blockDeselectedCallback,
        OnSnapToCompleteCallback onSnapToCompleteCallbacks,        
        OnSlideInCompleteCallback onSlideInCompleteCallback)
    {
        m_OnBlockSelectedCallback = blockSelectedCallback;
        m_OnBlockDeselectedCallback = blockDeselectedCallback;
        m_OnSnapToCompleteCallback = onSnapToCompleteCallbacks;
        m_OnSlideInCompleteCallback = onSlideInCompleteCallback;
    }
    
    private OnBlockSelectedCallback m_OnBlockSelectedCallback;
    private OnBlockDeselectedCallback m_OnBlockDeselectedCallback;    
    private OnSnapToCompleteCallback m_OnSnapToCompleteCallback;    
    private OnSlideInCompleteCallback m_OnSlideInCompleteCallback;
    
    public void SetLetter(string letter)
    {
        // Setup 2dSprite
        string spritePath = m_SpritePath + letter;
        // For the letter "sh" this loads "Textures/Game/Shared/sh" and
        // "Textures/Game/Shared/sh_pressed" from Resources.
        string highlightSpritePath = m_SpritePath + letter + m_HighlightSpriteNameSuffix;
        
        m_SpritePrefab = Resources.Load<Sprite>(spritePath); 
        m_HighlightSpritePrefab = Resources.Load<Sprite>(highlightSpritePath);
        m_Sprite.sprite2D = m_SpritePrefab;
        // Sizes the widget to the loaded texture, so a letter with no normal sprite at that path
        // fails here with a null reference.
        m_Sprite.SetDimensions(m_Sprite.sprite2D.texture.width, m_Sprite.sprite2D.texture.height);
        
        m_LetterName = letter;
    }
    
    public void SlideToPosition(Vector3 fv3Position, OnSlideInCompleteCallback callback)
    {
        // A pending slide callback makes the next OnSnapToComplete report a finished slide instead
        // of a snap.
        m_OnSlideInCompleteCallback = callback;
        AnimateToPosition(gameObject.transform.localPosition, fv3Position);
    }
    
    public void SlideInToPosition(Vector3 fv3Position, OnSlideInCompleteCallback callback)
    {
        // slide in
        m_OnSlideInCompleteCallback = callback;
        
        Vector3 localPosition = gameObject.transform.localPosition;
        // The tween starts at the target x but keeps the current y and z, so the block slides only
        // vertically into place.
        localPosition.x = fv3Position.x;
        
        // Remembers the target so that a missed drop later returns the block here.
        m_fv3StartPosition = fv3Position;
        
        Vector3 v3SlidePosition = new Vector3(fv3Position.x, 
            fv3Position.y, 
            gameObject.transform.localPosition.z);
        
        AnimateToPosition(localPosition, v3SlidePosition);
    }    
    
    private void AnimateToPosition(Vector3 fv3FromPosition, Vector3 fv3ToPosition)
    {
        m_TweenPosition.from = fv3FromPosition;
        m_TweenPosition.to = fv3ToPosition;        
        // Slides always use SLIDE_IN_SPEED as the tween duration; snaps set SNAP_TO_SPEED in
        // OnDeselected instead.
        m_TweenPosition.duration = SLIDE_IN_SPEED;
        
        // Resetting before PlayForward restarts the tween from its new from value, even if an
        // earlier slide or snap has already finished.
        m_TweenPosition.ResetToBeginning();
        m_TweenPosition.PlayForward();
    }
    
    public int GetBlockSize()
    {
        if(m_Sprite == null || m_Sprite.sprite2D == null || m_Sprite.sprite2D.texture == null)
        {
            // -1 means no sprite or texture is loaded yet, for example before SetLetter has run.
            return -1;
        }
        
        return m_Sprite.sprite2D.texture.width;
    }
    
    public void OnSelected()
    {
        if(m_bIsEnabled == false)
        {
            return;
        }
        
        m_bIsSelected = true;        
        // Recording the pointer here makes the first drag step a zero delta, so the block does not
        // jump to the pointer.
        m_fv3PreviousClickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        Highlight(true);
        
        // This is invoked without a null check, so SetCallbacks must run before a block can be
        // selected.
        m_OnBlockSelectedCallback(this);
    }
    
    public void OnDeselected()
    {  
        // Releasing a block that was never selected, or that is disabled, only clears the
        // selection and fires no callback.
        if(m_bIsEnabled == false || m_bIsSelected == false)
        {
            m_bIsSelected = false;
            return;
        }
        
        bool bIsInSnapRange = false;
        
        m_bIsSelected = false;          
        Highlight(false);     
        
        Vector3 v3Pos = gameObject.transform.localPosition;
        
        Vector2 v2CurrentPos = new Vector2(v3Pos.x, v3Pos.y);        
        m_TweenPosition.from = v2CurrentPos;      
        
        // Calculate distance from current position to target position
        Vector2 v2SnapToPos = new Vector2(m_fv2SnapToPosition.x, m_fv2SnapToPosition.y);        
        
        // Example: a release at (3, 4) relative to the snap position gives 25. With a threshold of
        // 25 the block snaps; with 24 it returns to its slide-in position.
        if( (v2CurrentPos - v2SnapToPos).sqrMagnitude <= m_SnapToThreshold) {
            // block moved to snap position   
            m_TweenPosition.to = new Vector2(m_fv2SnapToPosition.x, m_fv2SnapToPosition.y);
            bIsInSnapRange = true;
        } else {
            // block did not move to snap position
            m_TweenPosition.to = new Vector2(m_fv3StartPosition.x, m_fv3StartPosition.y);
            bIsInSnapRange = false;
        }
        
        m_TweenPosition.ResetToBeginning();
        m_TweenPosition.duration = SNAP_TO_SPEED;
        m_TweenPosition.PlayForward();
        
        // The block stays disabled after release, whether it snapped or not, until the owner sets
        // Enable again.
        m_bIsEnabled = false;
        
        m_OnBlockDeselectedCallback(this, bIsInSnapRange);
    }
    
    private void MoveToClickPosition(Vector3 fv3ClickPosition)
    {        
        // Skips frames in which the pointer has not moved.
        if(fv3ClickPosition == m_fv3PreviousClickPosition)
        {
            return;
        }
        
        // calculate the delta and add that to the position
        Vector3 delta = fv3ClickPosition - m_fv3PreviousClickPosition;        
        // Zeroing z keeps the block at its own depth, since ScreenToWorldPoint also yields a z
        // value.
        delta.z = 0f;        
        gameObject.transform.position += delta;
        
        m_fv3PreviousClickPosition = fv3ClickPosition;        
    }
    
    public void Highlight(bool bHighlight) {
        Highlight(bHighlight, false);
    }
    
    public void ForceHighlight(bool bHighlight)
    {
        Highlight(bHighlight, true);
    }
    
    /// <summary>
    /// Without the force flag a disabled block keeps its current sprite. ForceHighlight lets the
    /// owner change the sprite while the block is disabled.
    /// </summary>
    private void Highlight(bool bHighlight, bool bForceHighlight)
    {
        // only highlight when enabled
        if(m_bIsEnabled == false && bForceHighlight == false)
        {
            return;
        }
        
        if(bHighlight == true)
        {  
            m_Sprite.sprite2D = m_HighlightSpritePrefab;
        }
        else
        {
            m_Sprite.sprite2D = m_SpritePrefab;
        }
    }   
    
    public void OnSnapToComplete()
    {
        // Completing the slide clears this callback, so the next tween completion on this block
        // counts as a snap and goes to the snap callback.
        if(m_OnSlideInCompleteCallback != null)
        {
            // notify the caller that the slide in completed
            m_OnSlideInCompleteCallback(this);
            
            // reset
            m_OnSlideInCompleteCallback = null;
        } else {
            // snap tween completed
            m_OnSnapToCompleteCallback(this);
        }
    }
    
    #endregion // end of private methods
}
