using System;
using UnityEngine;
using System.Collections.Generic;
using HairyPhonics;
using System.Collections;
using Spine;

public class LetterTraceManager : MonoBehaviour
{
    #region Member Fields
    [SerializeField] string m_LetterBlockScene;

    [SerializeField]
    private UI2DSprite m_TraceActivityGuidelinesSprite;
    private string m_TraceActivityGuidelinesPath = "Textures/LetterTrace/Activities/";

    [SerializeField]
    string m_LevelToLoad;

    [SerializeField]
    ParticleSystem m_ParticleSystem;

    [SerializeField]
    private LetterTraceButtons m_LetterTraceButtons = new LetterTraceButtons();

    [SerializeField]
    private LetterTraceTiming m_LetterTraceTiming = new LetterTraceTiming();

    //Was LetterTraceManager.strlevelDataPathToLoad
    private string m_LetterTraceActivityPath = "Data/LetterTracingData/1.1/";

    [SerializeField]
    private GameObject m_ABCButton; // Was LetterTraceManager.LetterButton   

    // Setting the letter trace renderer to be an attachable component
    // A lot more manageable and easier to see what is happening as a result
    [SerializeField]
    private LetterTraceRenderer m_LetterTraceRenderer = null;
    #endregion
    #region Private Member Fields


    private LetterTraceParser m_LetterTraceParser = null;
    

    // Was LetterTraceManager.myDynamicButtonList
    private List<LetterTraceButton> m_LetterTraceButtonList = null;

    // Was LetterTraceManager.myDisabledDynamicButtonList
    private List<LetterTraceButton> m_CachedLetterTraceButtonList = null;

    // The line each button of m_LetterTraceButtonList traces, in the same order
    private List<HairyPhonics.Line> m_LetterTraceLineList = null;

    // Was LetterTraceManager.myLetterList
    private List<HairyPhonics.Letter> m_LetterList = null;

    #endregion

    public SkeletonAnimation laugh1;
    public SkeletonAnimation laugh2;

    public AudioClip[] randomEndTraceSounds;

    int letterCount = 0;

    private void Awake()
    {
        // Was LetterTraceManager.Start()
        m_LetterList              = new List<HairyPhonics.Letter>();
        m_LetterTraceButtonList   = new List<LetterTraceButton>();
        m_CachedLetterTraceButtonList    = new List<LetterTraceButton>();
        m_LetterTraceLineList     = new List<HairyPhonics.Line>();
    }
    // Use this for initialization
    void Start () {
        // Do a shuffle first
        for (int i = 0; i < randomEndTraceSounds.Length; ++i)
        {
            var clip = randomEndTraceSounds[i];
            int j = UnityEngine.Random.Range(i, randomEndTraceSounds.Length);
            randomEndTraceSounds[i] = randomEndTraceSounds[j];
            randomEndTraceSounds[j] = clip;
        }


        m_LetterTraceParser = new LetterTraceParser();


        // Particles play only once per completed letter, so looping is turned off on the root and
        // on every child system.
        m_ParticleSystem.Stop();
        m_ParticleSystem.loop = false;

        var particleInChildren = m_ParticleSystem.GetComponentsInChildren<ParticleSystem>();
        for (int i=0; i<particleInChildren.Length; i++) {
            particleInChildren[i].loop = false;
        }
        
        string phonicName = GetPhonicName();
        Phoneme phoneme = new Phoneme(phonicName);

        // Apply a background
        string traceableBackgroundToLoad = m_TraceActivityGuidelinesPath + GameManager.Instance.CurrentPhonic.TraceFileName;

        // The texture is set before the sprite in order to get lines that are aligned.
        Texture2D texture = Resources.Load(traceableBackgroundToLoad) as Texture2D;
        if (texture == null)
            Debug.LogError("texture not found" + traceableBackgroundToLoad);
        // The sprite covers the full texture with a bottom-left pivot, which keeps the guideline
        // image aligned with the traced coordinates.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        m_TraceActivityGuidelinesSprite.sprite2D = sprite;
        m_TraceActivityGuidelinesSprite.MakePixelPerfect();
       
        //Delay init for traceables so we have time to load background texture (inits sound)
        Invoke("Init",1.5f);
    }

    //Func only called after a delay to allow time for loading png and init sounds.
    void Init() {
        string phonicName = GetPhonicName();
        Phoneme phoneme = new Phoneme(phonicName);
        SoundManager.PlaySFX(phoneme.Name);

        // Was LetterTraceManager.CallParse()
        // Parse activity
        if (m_LetterTraceParser.Parse(m_LetterTraceActivityPath + GameManager.Instance.CurrentPhonic.TraceFileName, phoneme))
        {
            // Initialise the renderer with phoneme data
            m_LetterTraceRenderer.InitialisePhoneme(phoneme);
            // Instruct renderer to start drawing - this callback was LetterTraceManager.OnDrawPhonemeComplete
            m_LetterTraceRenderer.DrawPhoneme(phoneme, OnDrawPhonemeComplete);
        }
    }

    private string GetPhonicName()
    {
        // Get phonic name
        // Was LetterTraceManager.Start() - final lines
        PhonicData currentPhonic = GameManager.Instance.CurrentPhonic;
        if (currentPhonic == null)
            Debug.LogError("no data for this phonic");

        string phonicName = currentPhonic.PhonicName;
        return phonicName;
    }

    public void OnABCButtonPressed()
    {
        SoundManager.PlaySFX("abc_button");
        LevelLoader.LoadLevel(m_LevelToLoad);
    }
    #region Callbacks

    private void Update() {
    }

    private void OnDrawPhonemeComplete( HairyPhonics.Phoneme phoneme ) {
        InitialisePhoneme( phoneme );

    }

    /// <summary>
    /// We could get lazy and use the button map, but will need to enable and
    /// disable stuff.
    /// There is no real need to enable/disable anything.
    /// </summary>
    /// <param name="phoneme"></param>
    private void InitialisePhoneme( Phoneme phoneme ) {
        LetterTraceButton fBtn = null;
        HairyPhonics.Letter   fLetter   = null;
        HairyPhonics.Line     fLine     = null;

        m_LetterList.Clear();

        // Was LetterTraceManager.SetupLetterButtons(), which used to
        // enable/disable buttons. We're not going to do that as there is no real need
        for( int iLetterIndex = 0; iLetterIndex < phoneme.NumLetters; ++iLetterIndex ) {
            fLetter = phoneme.GetLetter( iLetterIndex );
            m_LetterList.Add( fLetter );

            for( int iLineIndex = 0; iLineIndex < fLetter.LineList.Count; ++iLineIndex ) {
                fLine = fLetter.LineList[ iLineIndex ];

                // The first line of each letter uses a black button and later lines a pink one;
                // letters after the first all share the second button set, so one button object
                // can appear several times in the list and is set to its next line as it is enabled.
                if( iLineIndex == 0 ) {           
                    if( iLetterIndex == 0 ) {
                        
                        fBtn = m_LetterTraceButtons.m_BlackLetterTraceButton_01;
                    } else {
                        
                        fBtn = m_LetterTraceButtons.m_BlackLetterTraceButton_02;
                    }
                } else { 
                    if( iLetterIndex == 0 ) {
                        fBtn = m_LetterTraceButtons.m_PinkLetterTraceButton_01;
                    } else {

                        fBtn = m_LetterTraceButtons.m_PinkLetterTraceButton_02;
                    }
                }

                fBtn.Initialise( fLetter, fLine, OnLineTraceComplete );
                m_LetterTraceButtonList.Add( fBtn );
                m_LetterTraceLineList.Add( fLine );
            }
        }

        for( int iBtnIndex = 0; iBtnIndex < m_LetterTraceButtonList.Count; ++iBtnIndex )
            if( iBtnIndex > 0 )
                m_LetterTraceButtonList[ iBtnIndex ].Enable( false );
    }

    /// <summary>
    /// This function does a few things:
    /// - Updates letter/button lists (old) data
    /// - Updates button (old) stuff
    /// - Scales/positions other dodads
    /// - Old data
    /// </summary>
    /// <param name="letter"></param>
    /// <param name="line"></param>
    private void OnLineTraceComplete(HairyPhonics.Letter letter, HairyPhonics.Line line) {
        // Was LetterTraceManager.OnNextLineEffectsComplete(), which did ~everything now labelled here
        Debug.Log("Line complete!");

        int iLineCount  = letter.LineList.Count;   

        // A letter's lines are emptied either when its only line finishes or when its last listed
        // line finishes, and an empty list is what marks the letter as done.
        if( iLineCount == 1) {
            letter.LineList.Remove( line );
        } else if( line == letter.LineList[ iLineCount - 1 ] ) {
            letter.LineList.Clear();
        }

        // Changed myDynamicButtonList to two arrays. One holds all enabled
        // buttons which have not be traced, the other holds all disabled
        // buttons that have been fully traced.
        m_CachedLetterTraceButtonList.Add( m_LetterTraceButtonList[ 0 ] );
        m_LetterTraceButtonList.RemoveAt( 0 );
        m_LetterTraceLineList.RemoveAt( 0 );
        if( letter.LineList.Count == 0 )
            OnLetterTraceComplete( letter );

        // The next button is enabled only after the timed pause, so touches made during the
        // feedback are ignored.
        StartCoroutine("PlayLineCompleteCoroutine");
    }

    private void OnLetterTraceComplete( HairyPhonics.Letter letter ) {
        Debug.Log("Letter complete!");

        m_LetterList.Remove( letter );

        // After the final letter, all traced lines are cleared and the renderer's lines shown
        // again before success runs; other letters get the laugh animation instead.
        if( m_LetterList.Count == 0 ) {
            DestroyTraceLines();
            m_LetterTraceRenderer.ShowLines( true );
            OnPhonemeComplete();
        }
        else
        {
            laugh1.gameObject.SetActive(true);
            laugh1.state.SetAnimation(0, "enter", false);
            laugh1.state.AddAnimation(0, "laugh", false, 0);
            laugh1.state.AddAnimation(0, "leave",false, 0);
        }
  

        StartCoroutine("PlayLetterCompleteCoroutine");
    }

    private void DestroyTraceLines() {
        for( int iBtnIndex = 0; iBtnIndex < m_CachedLetterTraceButtonList.Count; ++iBtnIndex )
            m_CachedLetterTraceButtonList[ iBtnIndex ].DestroyLines();
    }

    private void OnPhonemeComplete() {
        Debug.Log("Phoneme complete!");


        // Save progress

        if (GameManager.Instance.CurrentLevel == null)
        {
            GameManager.Instance.CurrentLevel = GameDataManager.Instance.GameData.LevelDataList[0];
        }

        SaveDataManager.Instance.SaveData.SetTraceActivityComplete(GameManager.Instance.CurrentLevel.LevelIndex, GameManager.Instance.CurrentPhonic.PhonicIndex);

        // The ABC button is hidden so the player cannot leave while the success sequence plays.
        m_ABCButton.SetActive( false );

        StartCoroutine("PlaySuccessCoroutine");
    }

    #endregion

    #region Coroutines

    private IEnumerator PlayLetterCompleteCoroutine() {
        yield return new WaitForSeconds( m_LetterTraceTiming.m_PauseBeforeParticles );
        m_ParticleSystem.Play(true);

        yield return new WaitForSeconds( m_LetterTraceTiming.m_PauseBeforeSound );
        SoundManager.PlayCappedSFX( "ting", "ting");

        // One sound is used per completed letter in shuffled order, so the array needs at least as
        // many clips as the phoneme has letters.
        SoundManager.PlayCappedSFX(randomEndTraceSounds[letterCount], "laugh");

        letterCount++;
    }

    private IEnumerator PlayLineCompleteCoroutine() {
        yield return new WaitForSeconds( m_LetterTraceTiming.m_PauseBeforeParticles       );
        
        yield return new WaitForSeconds( m_LetterTraceTiming.m_PauseBeforeSound           );
        if( m_LetterTraceButtonList.Count > 0 ) {
            // Finished letters have left m_LetterList, so its first letter holds the next line.
            m_LetterTraceButtonList[ 0 ].Initialise( m_LetterList[ 0 ], m_LetterTraceLineList[ 0 ], OnLineTraceComplete );
            m_LetterTraceButtonList[ 0 ].Enable( true );
        }
    }

    private IEnumerator PlaySuccessCoroutine() {
        // The scene change waits for the sum of all three pauses so the success animation and
        // sounds can finish.
        float fDelay = m_LetterTraceTiming.m_PauseBeforeParticles 
                     + m_LetterTraceTiming.m_PauseBeforeSound 
                     + m_LetterTraceTiming.m_PauseBeforeLoadLevel;

        laugh2.gameObject.SetActive(true);
        laugh2.state.SetAnimation(0, "enter", false);
        laugh2.state.AddAnimation(0, "laugh", false, 0);
        laugh2.state.AddAnimation(0, "leave", false, 0);

        yield return new WaitForSeconds( fDelay    );
        LevelLoader.LoadLevel                  ( m_LetterBlockScene );
    }
    #endregion
}
