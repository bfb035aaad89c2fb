using UnityEngine;
using Vectrosity;
using System.Collections.Generic;
using HairyPhonics;

/// <summary>
/// Controls the visual marker and validation behaviour of a line segment in the
/// letter tracing activity.
/// </summary>
public class LetterTraceButton : MonoBehaviour 
{
    #region Member Fields

    /// <summary>
    /// Was LetterTraceButton.OnLineTraceComplete().
    /// </summary>
    public delegate void LineTraceCompleteCallback(HairyPhonics.Letter letter, HairyPhonics.Line line);

    [SerializeField] AudioClip m_AudioClip;
    [SerializeField] AudioClip m_ButtonPressedSound;

    [SerializeField]
    private Texture        m_lineTex;

    [SerializeField]
    private Texture2D      m_capLineTex;

    [SerializeField]
    private Texture2D      m_capTex; 

    public UI2DSprite      m_Sprite;

    public Sprite          m_SelectedSprite;
    
    public Sprite          m_UnselectedSprite;

    bool waitingForMove = true;

    private bool           m_bIsSelected;
    private bool           m_bIsLineTraceComplete;

    private Vector3        m_fv3ClickPosition;
    private Vector3        m_fv3CachedDrawWorldPosition; // This is to prevent large amounts of repeated drawing when slow mouse moves occur

    private Vector3        m_fv3OriginalPosition;

    // This was LetterTraceButton.fMoveDistDrawThreshold, this is used to limit
    // the number of draws we do when the mouse moves, any motion between
    // initial draw point and current distance results in a line being drawn
    // which looks very smooth
    private const float    MOVE_DISTANCE_DRAW_THRESHOLD = 0.001f;

    /// <summary>
    /// Material used to replicate Vectrosity.VectorLine.SetColor, 
    /// </summary>
    public Material m_LineMaterial;
    
    private const float    CAP_LENGTH = 1.0f;
    // Same a LetterTraceRenderer.LINE_DEPTH, but bumped up to 1 to make sure it
    // draws on top.
    private const int LINE_DEPTH = 1;

    private Color32        m_LineColour;
    private List<VectorLine> m_TracedLineList;

    private Color          m_EnabledColor = Color.white;
    private Color          m_DisabledColor = new Color(1.0f, 1.0f, 1.0f, 0.0f);
    private bool           m_bIsEnabled = true;

    private HairyPhonics.Line m_Line     = null;
    private HairyPhonics.Letter m_Letter = null;

    private LineTraceCompleteCallback m_LineTraceCompleteCallback = null;
    
    private float          m_fOriginOffsetX = 0.0f;
    private float          m_fOriginOffsetY = 0.0f;

    float LETTER_COMPLETE_DISTANCE_THRESHOLD = 1000f;

    //=========================================================================

    private float m_LineWidth = LetterTraceRenderer.LINE_WIDTH;
    #endregion
    #region Properties

    public HairyPhonics.Line Line
    {
        get { return m_Line; }
        set { m_Line = value; }
    }
    
    public HairyPhonics.Letter Letter
    {
        get { return m_Letter; }
    }

    #endregion

    #region Monobehaviour

    private void Awake() {
        // The base width is scaled once here, so Awake must run only once per button or the width
        // would compound.
        m_LineWidth *= ScreenManager.ScreenHeightFactor;
        m_LineColour = LetterTraceRenderer.LINE_COLOUR;
    }

    /// <summary>
    /// Was LetterTraceButton.Start().
    /// </summary>
    private void Start( ) {
        m_fv3OriginalPosition = this.gameObject.transform.position;
        m_TracedLineList      = new List<VectorLine>();

        // Screen.dpi reports 0 when the platform cannot tell, so the screen height stands in as
        // the squared-distance threshold in that case.
        if (Screen.dpi != 0)        
            LETTER_COMPLETE_DISTANCE_THRESHOLD = Screen.dpi * 15.0f;        
        else
            LETTER_COMPLETE_DISTANCE_THRESHOLD = Screen.height;
    }

    #endregion

    #region Callbacks

    public void Initialise( HairyPhonics.Letter letter, HairyPhonics.Line line, 
                            LineTraceCompleteCallback callback ) {
        if( line == null ) {
            Debug.LogError( "Line is null!" );
            return;
        }

        m_Line   = line;
        m_Letter = letter;  // The letter is just here so we can remove the exist during LetterTraceManager::OnLineTraceComplete()

        SetPosition3D( m_Line.StartPoint );
        // A button shared by several lines starts each one afresh from that line's start.
        m_fv3OriginalPosition = this.gameObject.transform.position;
        m_bIsLineTraceComplete = false;

        m_LineTraceCompleteCallback = callback;     // This was LetterTraceManager::OnLineTraceComplete()

        this.gameObject.SetActive( true );
    }

    private void Update()
    {
        // Because I'm not willing to fight the UI sorting order battle and most of our content is in the UI NGUI queue, we need to convert from screen to world and not the usual method.
        // To do this we activate the trace button we need, follow the line and disable it once we're finished.
        if( m_bIsSelected ) {
            Vector2 fv2Position = Input.mousePosition;
            Vector3 fv3Position = Camera.main.ScreenToWorldPoint( Input.mousePosition );
            Vector3 fv3Delta    = fv3Position - m_fv3ClickPosition;
            
            Debug.Log("Cam: " +Screen.width +"," +Screen.height);
            Debug.Log(fv2Position.ToString());

            Debug.Log("Dist:" + (fv2Position - m_Line.EndPoint).sqrMagnitude);
            // The end-point test compares a squared pixel distance against a threshold set in
            // Start from dpi times 15, or from the screen height when dpi is zero; e.g. at 160 dpi
            // the threshold is 2400, so the finger must be within about 49 pixels of the end
            // point.
            if ( (fv2Position - m_Line.EndPoint).sqrMagnitude <= LETTER_COMPLETE_DISTANCE_THRESHOLD ) {
                m_bIsLineTraceComplete = true;
            }

            // The button follows the pointer by the frame-to-frame delta rather than snapping to
            // it, so any offset between finger and button at the press is kept.
            fv3Delta.z = 0.0f; // Flatten in local space
            this.gameObject.transform.position += fv3Delta;

            Vector3 fv3CurrentPosition = this.gameObject.transform.position;
            // A new segment is drawn only after the button has moved more than the threshold in
            // squared world units, so slow drags do not spawn a VectorLine every frame.
            if( (fv3CurrentPosition - m_fv3CachedDrawWorldPosition).sqrMagnitude 
                > MOVE_DISTANCE_DRAW_THRESHOLD ) {

                Vector2 fv2DrawStart;
                Vector2 fv2DrawEnd;


                // Get the screen position
                Vector3 fv3ScreenPosition = Camera.main.WorldToScreenPoint(m_fv3CachedDrawWorldPosition);
                fv2DrawStart = new Vector2(fv3ScreenPosition.x, fv3ScreenPosition.y);

                // Update screen position
                fv3ScreenPosition = Camera.main.WorldToScreenPoint(fv3CurrentPosition);
                fv2DrawEnd = new Vector2(fv3ScreenPosition.x, fv3ScreenPosition.y);


                Vector2[] fv2LineArray = { fv2DrawStart, fv2DrawEnd };
                VectorLine vectorLine = new VectorLine("SketchLine", new List<Vector2>(fv2LineArray), m_lineTex, m_LineWidth, LineType.Continuous, Joins.Fill );

                vectorLine.SetColor(m_LineColour);
                vectorLine.endCap = "rounded";
                m_TracedLineList.Add( vectorLine );

                

                // This allows us to move in local space but draw in screen space    
                vectorLine.Draw();

                // Each segment starts where the previous one ended, which keeps the stroke
                // continuous without gaps.
                m_fv3CachedDrawWorldPosition = fv3CurrentPosition;

                // Once any segment is drawn the release is treated as a drag, so no extra dot is
                // added.
                waitingForMove = false;
            }

            // The click position is updated every frame, even when nothing is drawn, so the next
            // delta covers only this frame's motion.
            m_fv3ClickPosition = fv3Position;
        }
    }
    #endregion

    #region Public Methods
    
    public void Enable(bool bEnable)
    {
        m_bIsEnabled = bEnable;

        if (bEnable)
        {
            m_Sprite.color = m_EnabledColor;
        }
        else
        {
            m_Sprite.color = m_DisabledColor;
        }
    }

    #endregion

 

    #region Widget Input

    public void OnSelected() {

        if (!m_bIsEnabled)
        {
            return;
        }

        // A finished stroke ignores further presses so its trace cannot be redrawn or moved.
        if (m_bIsLineTraceComplete)
        {
            return;
        }

        waitingForMove = true;
        SoundManager.PlaySFX(m_ButtonPressedSound);

        m_Sprite.sprite2D = m_SelectedSprite;
        m_Sprite.MakePixelPerfect();
        m_bIsSelected      = true;
        // Drawing starts from the press point, so the first segment begins under the finger.
        m_fv3ClickPosition = Camera.main.ScreenToWorldPoint( Input.mousePosition );
        m_fv3CachedDrawWorldPosition = m_fv3ClickPosition;
    }

    
    public void OnDeselected() {
        if (!m_bIsEnabled)
        {
            return;
        }

        m_Sprite.sprite2D  = m_UnselectedSprite;
        m_Sprite.MakePixelPerfect();
        m_bIsSelected      = false;
        
        // Releasing before the end point is reached discards the partial stroke and returns the
        // button to its start, so the stroke must be traced in one drag.
        if ( m_bIsLineTraceComplete )
        {
            // A tap that completes without movement leaves no segment, so a single short line is
            // drawn to mark it.
            if (waitingForMove)
            {
                // If tap, but don't drag, draw a dot
                DrawDot();
            }
            OnLineTraceComplete();

        } 
        else 
        {
            DestroyLines();
            gameObject.transform.position = m_fv3OriginalPosition;
        }
    }

    /// <summary>
    /// Draws one segment from the last drawn position to the button's current position; when the
    /// button has not moved both ends coincide and the rounded cap renders as a dot.
    /// </summary>
    void DrawDot()
    {
        Vector2 fv2DrawStart;
        Vector2 fv2DrawEnd;

        
        // Get the screen position
        Vector3 fv3ScreenPosition = Camera.main.WorldToScreenPoint(m_fv3CachedDrawWorldPosition);
        fv2DrawStart = new Vector2(fv3ScreenPosition.x, fv3ScreenPosition.y);

        // Update screen position
        fv3ScreenPosition = Camera.main.WorldToScreenPoint(this.gameObject.transform.position);
        fv2DrawEnd = new Vector2(fv3ScreenPosition.x, fv3ScreenPosition.y);


        Vector2[] fv2LineArray = { fv2DrawStart, fv2DrawEnd };
        VectorLine vectorLine = new VectorLine("SketchLine", new List<Vector2>(fv2LineArray), m_lineTex, m_LineWidth, LineType.Continuous, Joins.Fill);
        vectorLine.SetColor(m_LineColour);
        vectorLine.endCap = "rounded";
        m_TracedLineList.Add(vectorLine);

        // This allows us to move in local space but draw in screen space    
        vectorLine.Draw();

        
    }


    /// <summary>
    /// The button is hidden and disabled before the callback runs, so the manager sees it as
    /// finished when it reorders its lists.
    /// </summary>
    private void OnLineTraceComplete() {
        SetPosition3D( m_Line.EndPoint );

        this.gameObject.SetActive( false );

        m_bIsEnabled = false;
        Enable(false);

        // The callback is set only by Initialise, so calling this before Initialise throws.
        m_LineTraceCompleteCallback( m_Letter, m_Line );
    }

    /// <summary>
    /// Lines are kept after completion and destroyed only when this is called, so finished strokes
    /// stay visible until the whole sound is done.
    /// </summary>
    public void DestroyLines() {
        VectorLine.Destroy( m_TracedLineList );
        m_TracedLineList.Clear();
    }

    #region Private Methods

    /// <summary>
    /// Converts a screen point to world space and moves the button by the difference with z zeroed,
    /// so the button keeps its own depth.
    /// </summary>
    private void SetPosition3D( Vector2 fv2Position ) {
        Vector3 fv3Position  = Camera.main.ScreenToWorldPoint( fv2Position );
        fv3Position         -= gameObject.transform.position;
        fv3Position.z        = 0.0f;
        gameObject.transform.position += fv3Position;
    }
    
    #endregion

    #endregion
}
