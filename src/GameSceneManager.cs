/*
 * Runs one word-building round for each word of the current level. The word is spoken and
 * highlighted, the sled character slides in, and the letter blocks fall off the cliff. They
 * reappear jumbled along the bottom, and the player drags them back in order between the bookends.
 * Progress is driven by callbacks rather than a loop: the sled controller reports each path point
 * by method name, letter blocks report selection, release and slide completion through delegates,
 * and Update only polls while blocks fall. m_eGameState gates those callbacks so that late or
 * repeated reports are ignored. When the sled reports its end point, the word is sounded out and a
 * star awarded; the next word is built behind a screen fade, and after the last word the level is
 * saved and another scene is loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameSceneManager : MonoBehaviour
{
    /// <summary>
    /// Only BlocksFalling does per-frame work in Update. The other values the code sets
    /// (HairySlidesIn, JumbleBlocks, BlockDemo, PlaceBlocks) are checked by callbacks to decide
    /// whether a report should act.
    /// </summary>
    enum EGameState
    {
        Idle,
        FadeOut,
        FadeIn,
        HairySlidesIn,
        BlocksFalling,
        BlockDemo,
        JumbleBlocks,
        BlocksReappearing,
        PlaceBlocks,
        BlockSelected,
        BlocksPlaced,
        HairySetsOff,
        HairyCrosses,
        HairyCrashes,
        HairyCrossed,
        WordComplete,
        Max,
    };

    #region Variables

    [SerializeField]
    private UI2DSprite m_BackgroundImage;
    [SerializeField]
    private UI2DSprite m_LeftBookendImage;
    [SerializeField]
    private UI2DSprite m_RightBookendImage;
    [SerializeField]
    private UI2DSprite m_LeftBookendImageOverlay;
    [SerializeField]
    private UI2DSprite m_RightBookendImageOverlay;
    [SerializeField]
    private UI2DSprite m_HairySledImage;
    [SerializeField]
    private HairySledController m_HairySledController;
    [SerializeField]
    private UI2DSprite m_WordImageSprite;
    /// <summary>
    /// Scene loaded after a level finishes while some games are still incomplete.
    /// </summary>
    [SerializeField]
    private string m_LetterBlockSceneName;
    /// <summary>
    /// Scene loaded by the back button, and after every game is complete.
    /// </summary>
    [SerializeField]
    private string m_HairiesScreenName;
    /// <summary>
    /// Pool of block controllers reused for every word. For a word of N letters, the first N are
    /// bound and shown and the rest are deactivated.
    /// </summary>
    [SerializeField]
    private LetterBlockController[] m_LetterBlockList;
    [SerializeField]
    private ScoreManager m_ScoreManager;
    [SerializeField]
    private AudioYetiController m_AudioYetiAnimation;
    [SerializeField]
    private YetiHandController m_YetiHand;
    [SerializeField]
    private GameObject m_FireNugget;
    [SerializeField]
    private AudioClip m_IceCrackSound;

    /// <summary>
    /// Local y of the word row, the snap slots and the sled's path along the cliff top.
    /// </summary>
    [SerializeField]
    private int m_CliffHeight = 0;
    /// <summary>
    /// Pixels by which neighbouring blocks overlap. The full value is subtracted per block when
    /// measuring the word width, and half of it when laying out blocks or computing snap slots.
    /// </summary>
    [SerializeField]
    private int m_BlockOverlap = 0;

    [SerializeField]
    private float m_YetiDemoDelay;
    [SerializeField]
    private float m_YetiDemoSwipeDelay;
    [SerializeField]
    private float m_DisplayWordDelay;
    [SerializeField]
    private float m_HairyAppearsDelay;
    [SerializeField]
    private float m_HairySlideInDuration;
    [SerializeField]
    private float m_SayWordDelay;
    [SerializeField]
    private float m_HighlightWordDelay;
    [SerializeField]
    private float m_AwardStarDelay;
    [SerializeField]
    private float m_SoundOutWordDelay;
    [SerializeField]
    private float m_SoundOutPhonicDelay;
    [SerializeField]
    private float m_HairyExitsScreenDelay;

    /// <summary>
    /// Clips picked at random for the sled. The array must hold at least one clip, because the
    /// random index is used on it directly.
    /// </summary>
    [SerializeField]
    private AudioClip[] m_RandomHairysounds;    
    #endregion

    #region private memebers

    private PhonicData m_PhonicData;
    /// <summary>
    /// Index into the current level's WordList, advanced only in OnWordCompleteSequenceComplete.
    /// </summary>
    private int m_nCurrentWordIndex;
    private WordData m_CurrentWord;
    /// <summary>
    /// Blocks in spelling order; ValidateWord compares the placed order against this list.
    /// </summary>
    private List<LetterBlockController> m_OrderedWordBlocks;
    /// <summary>
    /// The same blocks in scrambled order, used to lay out the jumbled row.
    /// </summary>
    private List<LetterBlockController> m_JumbledWordBlocks;
    /// <summary>
    /// Blocks in the order the player snapped them. Entry i occupies slot i, counted from the left
    /// bookend.
    /// </summary>
    private List<LetterBlockController> m_PlacedBlocks;
    /// <summary>
    /// Last letter lit early by the silent-ending branch of WordCompleteCoroutine, and cleared on
    /// the next sounded letter.
    /// </summary>
    private LetterBlockController endLetter;

    private EGameState m_eGameState;
    private float m_fFloorPositionY;
    private float m_fFallingBlockStopPositionY;
    /// <summary>
    /// Bookend x positions cached by AdjustBookendsToFitWordSize and read by the sled path and the
    /// snap slots.
    /// </summary>
    private int m_fLeftBookendPositionX;
    private int m_fRightBookendPositionX;
    private bool m_bIsCorrectSpelling;
    private bool m_bHasBlockBeenPlaced;
    [SerializeField]
    private FadeInOut m_ScreenFade;
    /// <summary>
    /// Set in InitialiseHairySledge and reapplied to the nugget object at the end of
    /// InitialiseWordGame.
    /// </summary>
    private Vector3 m_fv3FireNuggetPosition;
    /// <summary>
    /// Toggles between 0 and 1 on each fall, so the two fall sounds alternate.
    /// </summary>
    private int fallSoundSwitch = 0;
    #endregion

    #region Public Member

    /// <summary>
    /// Horizontal offset added to every block x in SetInitialWordPosition and, truncated to an int,
    /// to each slot in GetSnapToPosition, so both layouts shift together.
    /// </summary>
    public float correctionX = -10.0f;

    #endregion


    #region mono behaviour callback

    void Awake()
    {
        // Hidden before Start, so the hand is seen only when the demo points it at a block.
        m_YetiHand.Hide();
    }

    // Use this for initialization
    void Start()
    {
        // Runs first so that CurrentLevel is set before GetPhonicData and InitialiseWordGame read
        // it.
        InitialiseScenary();

        // NGUI places the origin at screen centre, so half the screen height in layout pixels,
        // negated, is the bottom edge. For example, the 1536-pixel layout puts the floor at -768.
        m_fFloorPositionY = -(Screen.height / ScreenManager.ScreenHeightFactor / 2);
        // make the blocks stop one and a half block heights below the floor
        m_fFallingBlockStopPositionY = m_fFloorPositionY - (m_LetterBlockList[0].GetComponent<UI2DSprite>().height * 1.5f);

        // The lists must exist before InitialiseWordGame clears them.
        m_OrderedWordBlocks = new List<LetterBlockController>();
        m_PlacedBlocks = new List<LetterBlockController>();

        m_PhonicData = GetPhonicData();
        m_nCurrentWordIndex = 0;
        // Set before the first word so that OnHairyReachedWaitPosition starts the blocks falling
        // when the sled arrives.
        m_eGameState = EGameState.HairySlidesIn;

        m_WordImageSprite.gameObject.SetActive(false);

        InitialiseWordGame();

        // Started by name. It speaks the word, highlights it, and then sends the sled to its wait
        // position.
        StartCoroutine("DisplayWordCoroutine");
    }

    void InitialiseScenary()
    {
        LevelData levelData = GameManager.Instance.CurrentLevel;
        // When no level is selected, the first level in the game data becomes the current one, so
        // the scenery and the words below both use it.
        if (levelData == null)
        {
            GameData gameData = GameDataManager.Instance.GameData;
            levelData = GameManager.Instance.CurrentLevel = gameData.LevelDataList[0];
        }

        // set the scenary
        m_BackgroundImage.sprite2D = Resources.Load<Sprite>(levelData.BackgroundImage);
        m_LeftBookendImage.sprite2D = Resources.Load<Sprite>(levelData.LeftBookend);
        m_RightBookendImage.sprite2D = Resources.Load<Sprite>(levelData.RightBookend);
        Debug.Log("Load Sprites " + m_BackgroundImage.sprite2D);

        // Overlays are optional. They are touched only when both references are assigned, and each
        // is hidden when the level gives no overlay path.
        if ((m_RightBookendImageOverlay != null) && (m_LeftBookendImageOverlay != null))
        {
            if (levelData.LeftBookendOverlay != null)
            {
                m_LeftBookendImageOverlay.sprite2D = Resources.Load<Sprite>(levelData.LeftBookendOverlay);
            }
            else
            {
                m_LeftBookendImageOverlay.gameObject.SetActive(false);
            }
            
            if (levelData.RightBookendOverlay != null)
            {
                m_RightBookendImageOverlay.sprite2D = Resources.Load<Sprite>(levelData.RightBookendOverlay);
            }
            else
            {
                m_RightBookendImageOverlay.gameObject.SetActive(false);
            }
        }
        // MakePixelPerfect resizes the sled widget to the native size of the loaded sprite.
        m_HairySledImage.sprite2D = Resources.Load<Sprite>(levelData.HairySled);
        m_HairySledImage.MakePixelPerfect();
    }

    void InitialiseWordGame()
    {
        // Clears any nugget the sled carried from the previous word.
        m_HairySledController.ShowFireNugget(false);

        m_OrderedWordBlocks.Clear();
        m_PlacedBlocks.Clear();

        m_WordImageSprite.gameObject.SetActive(false);

        // Order matters here. InitialiseWord sets the bookend positions that InitialiseHairySledge
        // uses for the sled path, and InitialiseHairySledge sets m_fv3FireNuggetPosition, which is
        // applied at the end of this method.
        m_CurrentWord = GameManager.Instance.CurrentLevel.WordList[m_nCurrentWordIndex];
        InitialiseWord(m_CurrentWord);

        InitialiseHairySledge();

        // show the fire nugget only for the last word
        if (m_nCurrentWordIndex == (GameManager.Instance.CurrentLevel.WordList.Count - 1))
        {
            m_FireNugget.SetActive(true);
        }
        else
        {
            m_FireNugget.SetActive(false);
        }
        m_FireNugget.transform.localPosition = m_fv3FireNuggetPosition;
    }

    void HighlightWord(bool bHighlight)
    {
        for (int i = 0; i < m_OrderedWordBlocks.Count; ++i)
        {
            m_OrderedWordBlocks[i].ForceHighlight(bHighlight);
        }
    }

    /// <summary>
    /// After the last delay, control passes to the sled controller, whose wait-position report
    /// continues the round.
    /// </summary>
    IEnumerator DisplayWordCoroutine()
    {
        yield return new WaitForSeconds(m_DisplayWordDelay);

        SoundManager.PlaySFX(m_CurrentWord.SoundId);

        yield return new WaitForSeconds(m_HighlightWordDelay);

        HighlightWord(true);

        yield return new WaitForSeconds(m_HairyAppearsDelay);

        PlayHairySlideOnScreenAnim();
    }

    void InitialiseHairySledge()
    {
        //play a random hairy sound from a placeholder
        int nRandomPlaceholderIndex =  Random.Range(0, m_RandomHairysounds.Length);
        AudioClip randomSound = m_RandomHairysounds[nRandomPlaceholderIndex];
        SoundManager.PlaySFX(randomSound, false, 3.5f);

        HairyStats hairySpawnStats = new HairyStats();

        // Half the screen width in layout pixels, because the origin is at screen centre.
        int screenWidthInPixels = (int)(Screen.width / ScreenManager.ScreenWidthFactor);
        screenWidthInPixels /= 2;

        UI2DSprite hairyImage = m_HairySledController.GetComponent<UI2DSprite>();
        int spriteWidth = hairyImage.width;

        // Starts just past the left edge so the whole sprite is hidden. For example, a half width
        // of 1024 and a sprite width of 200 give -1224.
        float fXPosition = -(screenWidthInPixels + spriteWidth);
        Vector3 zPosition = m_HairySledController.gameObject.transform.localPosition;
        float fZPosition = zPosition.z;
        hairySpawnStats.StartPosition = new Vector3(fXPosition, m_CliffHeight, fZPosition);

        // Stops 100 pixels left of the left bookend to wait for the blocks.
        fXPosition = m_fLeftBookendPositionX - 100;
        hairySpawnStats.WaitPosition = new Vector3(fXPosition, m_CliffHeight, fZPosition);

        // The sled leaves the cliff at the left bookend and lands at the right bookend, at the
        // height where falling blocks stop.
        fXPosition = m_LeftBookendImage.gameObject.transform.localPosition.x;
        hairySpawnStats.FallPosition = new Vector3(fXPosition, m_CliffHeight, fZPosition);

        fXPosition = m_RightBookendImage.gameObject.transform.localPosition.x;
        hairySpawnStats.LandPosition = new Vector3(fXPosition, m_fFallingBlockStopPositionY, fZPosition);

        // The nugget sits one sprite width inside the right edge; the end position is one sprite
        // width beyond that edge, off screen.
        fXPosition = screenWidthInPixels - spriteWidth;
        m_fv3FireNuggetPosition = new Vector3(fXPosition, m_CliffHeight, fZPosition);
        hairySpawnStats.NuggetPosition = m_fv3FireNuggetPosition;

        fXPosition = screenWidthInPixels + spriteWidth;
        hairySpawnStats.EndPosition = new Vector3(fXPosition, m_CliffHeight, fZPosition);

        // Handlers are passed by name as strings, so renaming any OnHairyReached method must be
        // matched here.
        m_HairySledController.Initialise(
            hairySpawnStats,
            gameObject,
            "OnHairyReachedWaitPosition",
            "OnHairyReachedFallPosition",
            "OnHairyReachedLandPosition",
            "OnHairyReachedNuggetPosition",
            "OnHairyReachedEndPosition");
    }

    /// <summary>
    /// Returns the first phonic of the current level, or of the first level in the game data when
    /// no level is current.
    /// </summary>
    PhonicData GetPhonicData()
    {
        PhonicData phonicData;

        if (GameManager.Instance.CurrentLevel == null)
        {
            GameData gameData = GameDataManager.Instance.GameData;
            phonicData = gameData.LevelDataList[0].PhonicList[0];
        }
        else
        {
            phonicData = GameManager.Instance.CurrentLevel.PhonicList[0];
        }

        return phonicData;
    }

    // Update is called once per frame
    void Update()
    {
        // Only BlocksFalling needs polling; the other listed cases do nothing.
        switch (m_eGameState)
        {
            case EGameState.HairySlidesIn:
                break;
            case EGameState.BlocksFalling:
                UpdateBlocksFalling();
                break;
            case EGameState.HairySetsOff:
                break;
            case EGameState.HairyCrosses:
                break;
            case EGameState.HairyCrashes:
                break;
        }
    }

    /// <summary>
    /// Plays the id returned by GetTWoPartTranslation when it is not empty, and otherwise the sound
    /// named after the letter itself.
    /// </summary>
    void PlayPhonicSound(LetterBlockController letterBlock)
    {
        string  soundId = GameManager.Instance.GetTWoPartTranslation(letterBlock.LetterName);
        if(soundId != string.Empty)
        {
             SoundManager.PlaySFX(soundId);
        }
        else
        {
            SoundManager.PlaySFX(letterBlock.LetterName);
        }
    }

    /// <summary>
    /// Landing fires as soon as any one block reaches the stop height. The break makes it fire
    /// once, and OnBlocksLanded moves the state to JumbleBlocks, so Update stops calling here.
    /// </summary>
    void UpdateBlocksFalling()
    {
        for (int i = 0; i < m_OrderedWordBlocks.Count; ++i)
        {
            if (m_OrderedWordBlocks[i].gameObject.transform.localPosition.y <= m_fFallingBlockStopPositionY)
            {
                OnBlocksLanded();
                break;
            }
        }
    }

    void OnBlocksLanded()
    {
        // stop each block
        foreach (LetterBlockController letterBlock in m_OrderedWordBlocks)
        {
            // All blocks stop together, including ones still above the stop height.
            FallingBlockController fallingController = letterBlock.GetComponent<FallingBlockController>();
            fallingController.StopFalling();
        }

        JumbleBlocks();
        m_AudioYetiAnimation.Show();
    }

    /// <summary>
    /// Called once per block as its slide-in ends. The first call moves the state out of
    /// JumbleBlocks, so the remaining calls return early and the branch below runs once per jumble.
    /// </summary>
    void OnJumbledBlocksReappeared(LetterBlockController letterBlock)
    {
        if (m_eGameState != EGameState.JumbleBlocks)
        {
            return;
        }

        if (m_bHasBlockBeenPlaced == false)
        {
            // show demo if this is the first word
            PhonicData firstPhonicData = GameDataManager.Instance.GameData.LevelDataList[0].PhonicList[0];
            // The demo runs only for the first word of the first level's first phonic while game 0
            // is not complete. Blocks stay disabled while the yeti hand drags the first letter.
            if (
                (GameManager.Instance.CurrentPhonic == firstPhonicData) &&
                (m_nCurrentWordIndex == 0) &&
                (SaveDataManager.Instance.SaveData.IsGameComplete(0) == false)
                )
            {
                m_eGameState = EGameState.BlockDemo;
                DisableLetterBlocks();
                StartCoroutine("PlayYetiLetterBlockDemo");
            }
            else
            {
                m_eGameState = EGameState.PlaceBlocks;
                EnableLetterBlocks();
            }
        }
        else
        {
            m_eGameState = EGameState.PlaceBlocks;
            EnableLetterBlocks();
        }
    }

    void EnableLetterBlocks()
    {
        // Covers the whole pool, including blocks hidden for shorter words.
        for (int i = 0; i < m_LetterBlockList.Length; ++i)
        {
            m_LetterBlockList[i].Enable = true;
        }
    }

    void DisableLetterBlocks()
    {
        for (int i = 0; i < m_LetterBlockList.Length; ++i)
        {
            m_LetterBlockList[i].Enable = false;
        }
    }

    /// <summary>
    /// Binds the first letterBlockCount pool blocks to the word's letters in order, measures the
    /// word, then sizes the bookends and lays the blocks out between them.
    /// </summary>
    void InitialiseWord(WordData wordData)
    {
        int letterBlockCount = wordData.LetterBlockList.Count;

        int nTotalWordWidth = 0;
        m_OrderedWordBlocks.Clear();

        // initialise enabled letterblocks
        for (int i = 0; i < m_LetterBlockList.Length; ++i)
        {
            if (i < letterBlockCount)
            {
                LetterBlockController thisBlock = m_LetterBlockList[i];

                // Callbacks are rebound for every word; the deselect callback routes to
                // OnLetterBlockPlaced.
                thisBlock.SetCallbacks(
                    new LetterBlockController.OnBlockSelectedCallback(OnLetterBlockSelected),
                    new LetterBlockController.OnBlockDeselectedCallback(OnLetterBlockPlaced),
                    new LetterBlockController.OnSnapToCompleteCallback(OnSnapToComplete),
                    new LetterBlockController.OnSlideInCompleteCallback(OnJumbledBlocksReappeared));
                thisBlock.SetLetter(wordData.LetterBlockList[i].Name);
                // Each block adds its size minus the full overlap. For example, three 120-pixel
                // blocks with an overlap of 20 give 300.
                nTotalWordWidth += (thisBlock.GetBlockSize() - m_BlockOverlap);

                m_OrderedWordBlocks.Add(thisBlock);

                m_LetterBlockList[i].gameObject.SetActive(true);
            }
            else
            {
                m_LetterBlockList[i].gameObject.SetActive(false);
            }
        }

        AdjustBookendsToFitWordSize(nTotalWordWidth);

        SetInitialWordPosition();
    }

    /// <summary>
    /// Centres the bookends on the word, each (width / 2 - 10) from the centre. When that spacing
    /// is under 233, both bookends widen by the shortfall over a base of 460. For a 300-pixel word
    /// the spacing is 140, the shortfall 93 and the widths 553, with the bookends at -140 and 140.
    /// Otherwise the widths keep their previous values.
    /// </summary>
    void AdjustBookendsToFitWordSize(int nWordSizeInPixels)
    {
        int screenWidth = Screen.width;
        int nDesiredBookendSpacing = (nWordSizeInPixels / 2) - 10;

        int nBookendAdjustment = 233 - nDesiredBookendSpacing;
        if (nBookendAdjustment > 0)
        {
            m_LeftBookendImage.width = 460 + nBookendAdjustment;
            m_RightBookendImage.width = 460 + nBookendAdjustment;
            if (m_LeftBookendImageOverlay != null)
            {
                m_LeftBookendImageOverlay.width = 460 + nBookendAdjustment;
                m_RightBookendImageOverlay.width = 460 + nBookendAdjustment;
            }
        }

        int xPos = -nDesiredBookendSpacing;
        GameObject leftBookendGO = m_LeftBookendImage.gameObject;
        Vector3 vLocalPos = leftBookendGO.transform.localPosition;
        vLocalPos.x = xPos;
        leftBookendGO.transform.localPosition = vLocalPos;

        xPos = nDesiredBookendSpacing;
        GameObject rightBookendGO = m_RightBookendImage.gameObject;
        vLocalPos = rightBookendGO.transform.localPosition;
        vLocalPos.x = xPos;
        rightBookendGO.transform.localPosition = vLocalPos;

        if ((m_LeftBookendImageOverlay != null) && (m_RightBookendImageOverlay != null))
        {
            GameObject leftBookendOverlayGO = m_LeftBookendImageOverlay.gameObject;
            GameObject rightBookendOverlayGO = m_RightBookendImageOverlay.gameObject;
            // The overlays copy the bookend positions so they stay aligned.
            leftBookendOverlayGO.transform.localPosition = leftBookendGO.transform.localPosition;
            rightBookendOverlayGO.transform.localPosition = rightBookendGO.transform.localPosition;
        }


        // Cached as ints for the sled path and the snap slots.
        m_fLeftBookendPositionX = (int)(leftBookendGO.transform.localPosition.x);
        m_fRightBookendPositionX = (int)(rightBookendGO.transform.localPosition.x);
    }

    /// <summary>
    /// Lays the blocks left to right from the left bookend, moving each by half the overlap. With
    /// the bookend at -140, an overlap of 20, correctionX at -10 and 100-pixel blocks, the first
    /// block sits at x -160 and the second at -70.
    /// </summary>
    void SetInitialWordPosition()
    {
        int nBlockOffsetAmount = (m_BlockOverlap / 2);

        GameObject leftBookend = m_LeftBookendImage.gameObject;
        int xPos = (int)leftBookend.transform.localPosition.x - nBlockOffsetAmount;

        for (int i = 0; i < m_OrderedWordBlocks.Count; ++i)
        {
            Vector3 vPos = Vector3.zero;
            vPos.x += xPos;
            vPos.y = m_CliffHeight;

            LetterBlockController letterBlock = m_OrderedWordBlocks[i];
            // Resets x and y to zero, keeping z, before adding the offset, so repeated calls do
            // not accumulate.
            letterBlock.gameObject.transform.localPosition = new Vector3(0, 0, letterBlock.gameObject.transform.localPosition.z);
            letterBlock.gameObject.transform.localPosition += (vPos + new Vector3(correctionX, 0, 0));

            xPos += (letterBlock.GetBlockSize() - nBlockOffsetAmount);
        }
    }

    /// <summary>
    /// Returns the slot for the next block using the same walk as SetInitialWordPosition, but only
    /// over blocks already placed and using each placed sprite's texture width. With nothing
    /// placed, it returns the left bookend x minus half the overlap plus correctionX.
    /// </summary>
    Vector2 GetSnapToPosition()
    {
        int nBlockOffsetAmount = (m_BlockOverlap / 2);
        int xPos = m_fLeftBookendPositionX - nBlockOffsetAmount;

        for (int i = 0; i < m_PlacedBlocks.Count; ++i)
        {
            xPos += (m_PlacedBlocks[i].Sprite.mainTexture.width - nBlockOffsetAmount);
        }

        return new Vector2(xPos + (int)correctionX, m_CliffHeight);
    }

    /// <summary>
    /// Starts a fresh attempt: blocks are disabled and the placed list and spelling flag reset.
    /// Called one second after the sled waits, and whenever the sled controller reports the fall
    /// position.
    /// </summary>
    void SetBlocksFalling()
    {
        m_eGameState = EGameState.BlocksFalling;

        DisableLetterBlocks();
        m_PlacedBlocks.Clear();
        m_bIsCorrectSpelling = false;

        // make each block fall
        foreach (LetterBlockController letterBlock in m_OrderedWordBlocks)
        {
            FallingBlockController fallingController = letterBlock.gameObject.GetComponent<FallingBlockController>();
            fallingController.Fall();
        }

        SoundManager.PlaySFX(m_IceCrackSound);
    }

    /// <summary>
    /// Spreads blocks in 220-pixel columns centred on zero, each shifted by a random 3 to 19 pixels
    /// (integer Random.Range excludes its upper bound). For four blocks, columns start at -440, so
    /// block 2 lands between x 3 and 19. Each block sits at the bottom edge raised by its texture
    /// height.
    /// </summary>
    void SetJumbledWordPosition(List<LetterBlockController> letterBlockList)
    {
        int nMinSpacingWidth = 200;
        int nMaxSpacingWidth = 220;
        int nRandomRange = 3;
        int nDeltaSpacingWidth = nMaxSpacingWidth - nMinSpacingWidth;

        int xPos, yPos;

        // position the blocks centrally
        int nStartPos = -(letterBlockList.Count * nMaxSpacingWidth) / 2;

        int nScreenHeightInPixels = (int)(Screen.height / ScreenManager.ScreenHeightFactor);
        int nScreenHalfHeight = -(nScreenHeightInPixels / 2);

        for (int i = 0; i < letterBlockList.Count; ++i)
        {
            LetterBlockController letterBlock = letterBlockList[i];
            letterBlock.transform.localRotation = Quaternion.Euler(Vector3.zero);

            // determine vertical placement
            int nBlockHalfHeight = letterBlock.Sprite.mainTexture.height;
            yPos = nScreenHalfHeight + nBlockHalfHeight;

            // determine horizontal placement with a random offset
            xPos = nStartPos + (i * nMaxSpacingWidth);
            xPos += Random.Range(nRandomRange, nDeltaSpacingWidth);

            // position
            Vector3 vNewLocalPos = letterBlock.transform.localPosition;
            vNewLocalPos.x = xPos;
            vNewLocalPos.y = yPos;

            // Passes OnJumbledBlocksReappeared again as the completion callback.
            letterBlock.SlideInToPosition(vNewLocalPos, new LetterBlockController.OnSlideInCompleteCallback(OnJumbledBlocksReappeared));
        }
    }

    void JumbleBlocks()
    {
        m_eGameState = EGameState.JumbleBlocks;

        m_JumbledWordBlocks = WordScrambler.ScrambleItems(m_OrderedWordBlocks);
        SetJumbledWordPosition(m_JumbledWordBlocks);
    }

    /// <summary>
    /// Ignored during the demo. Only the most recently placed block can be picked up again; it is
    /// removed so GetSnapToPosition hands back its old slot. For example, with [a, b] placed,
    /// picking b leaves [a] and returns the slot after a. Any other placed block is unhighlighted
    /// and deselected.
    /// </summary>
    void OnLetterBlockSelected(LetterBlockController letterBlockController)
    {
        if (m_eGameState == EGameState.BlockDemo)
        {
            return;
        }

        if (m_PlacedBlocks.Contains(letterBlockController) == true)
        {
            // only the last placed block can be picked up again
            if (letterBlockController != m_PlacedBlocks[m_PlacedBlocks.Count - 1])
            {
                letterBlockController.Highlight(false);
                letterBlockController.IsSelected = false;
                return;
            }
            else
            {
                m_PlacedBlocks.Remove(letterBlockController);
            }
        }

        m_eGameState = EGameState.PlaceBlocks;
        letterBlockController.SnapToPosition = GetSnapToPosition();
    }

    /// <summary>
    /// Points the hand at the centre of the first block, then drags that block to the first free
    /// slot. The offset moves from the pivot to the centre: a 100-pixel-wide texture with pivot x 0
    /// gives +50.
    /// </summary>
    IEnumerator PlayYetiLetterBlockDemo()
    {
        yield return new WaitForSeconds(m_YetiDemoDelay);

        UI2DSprite sprite = m_OrderedWordBlocks[0].gameObject.GetComponent<UI2DSprite>();
        Vector2 pivot = sprite.pivotOffset;
        Vector3 fv3Offset = Vector3.zero;
        fv3Offset.x = sprite.mainTexture.width * (0.5f - pivot.x);
        fv3Offset.y = sprite.mainTexture.height * (0.5f - pivot.y);

        LetterBlockController firstLetterBlock = m_OrderedWordBlocks[0];
        m_YetiHand.PointAt(firstLetterBlock.gameObject.transform.localPosition + fv3Offset);

        yield return new WaitForSeconds(m_YetiDemoSwipeDelay);

        m_YetiHand.StopAnimation();
        m_YetiHand.TrackObject(firstLetterBlock.gameObject, fv3Offset);

        firstLetterBlock.ForceHighlight(true);

        Vector2 snapToPosition = GetSnapToPosition();
        Vector3 fv3Position = new Vector3(snapToPosition.x, snapToPosition.y, firstLetterBlock.gameObject.transform.localPosition.z);
        firstLetterBlock.SlideToPosition(fv3Position, new LetterBlockController.OnSlideInCompleteCallback(OnLetterBlockPlacedByYeti));
    }

    public void OnLetterBlockPlacedByYeti(LetterBlockController letterBlockController)
    {
        // Started by name so the completion can wait for the hand to slide out.
        StartCoroutine("OnYetiDemoCompleteCoroutine", letterBlockController);
    }

    /// <summary>
    /// Records the demo block as placed, so the player continues from the second slot.
    /// </summary>
    IEnumerator OnYetiDemoCompleteCoroutine(LetterBlockController letterBlockController)
    {
        m_YetiHand.StopTrackingObject();
        m_YetiHand.SlideOut();

        PlayPhonicSound(letterBlockController);

        yield return new WaitForSeconds(m_YetiHand.SlideOutDelay);

        letterBlockController.ForceHighlight(false);
        m_PlacedBlocks.Add(letterBlockController);

        m_eGameState = EGameState.PlaceBlocks;
        EnableLetterBlocks();
    }

    /// <summary>
    /// Called when the player releases a block. Inside snap range it is recorded as placed once,
    /// however often it is released; outside snap range it is only re-enabled.
    /// </summary>
    public void OnLetterBlockPlaced(LetterBlockController letterBlockController, bool bIsWithinSnapToRange)
    {
        if (bIsWithinSnapToRange == true)
        {
            if (m_PlacedBlocks.Contains(letterBlockController) == false)
            {
                m_PlacedBlocks.Add(letterBlockController);
            }
        }
        else
        {
            letterBlockController.Enable = true;
        }
    }

    /// <summary>
    /// Runs once a snapped block settles, so validation sees the updated placed list.
    /// </summary>
    public void OnSnapToComplete(LetterBlockController letterBlockController)
    {
        letterBlockController.Enable = true;
        ValidateWord();
        PlayPhonicSound(letterBlockController);
    }

    /// <summary>
    /// Does nothing until every word block is placed. Order is compared by block object, not by
    /// letter, so slot i must hold the very block at index i of m_OrderedWordBlocks. Blocks are
    /// then disabled and the outcome runs after one second.
    /// </summary>
    public void ValidateWord()
    {
        if (m_PlacedBlocks.Count != m_OrderedWordBlocks.Count)
        {
            return;
        }

        for (int i = 0; i < m_OrderedWordBlocks.Count; ++i)
        {
            if (m_OrderedWordBlocks[i] != m_PlacedBlocks[i])
            {
                DisableLetterBlocks();
                Invoke("OnWordCompleteWrong", 1.0f);
                return;
            }
        }

        DisableLetterBlocks();
        Invoke("OnWordCompleteCorrect", 1.0f);
    }

    private void OnWordCompleteCorrect()
    {
        // An active nugget marks the last word, so the fanfare replaces the random sled sound and
        // the sled carries the nugget.
        bool bFireNuggetFollowing = m_FireNugget.activeSelf;
        if (bFireNuggetFollowing)
        {
             SoundManager.PlaySFX("collect_fire_nugget_fanfare");
        }
        else
        {
            int nRandomPlaceholderIndex =  Random.Range(0, m_RandomHairysounds.Length);
            SoundManager.PlaySFX(m_RandomHairysounds[nRandomPlaceholderIndex]);
        }
        // The correct path passes false as the first argument; OnWordCompleteWrong passes true.
        m_HairySledController.CrossBridge(false, bFireNuggetFollowing);
        m_AudioYetiAnimation.Hide();
    }

    void OnWordCompleteWrong()
    {
        bool bFireNuggetFollowing = m_FireNugget.activeSelf;

        int nRandomPlaceholderIndex =  Random.Range(0, m_RandomHairysounds.Length - 1);
        m_HairySledController.CrossBridge(true, bFireNuggetFollowing);
        m_AudioYetiAnimation.Hide();
    }

    void PlayHairySlideOnScreenAnim()
    {
        m_HairySledController.MoveToWaitPosition();
    }

    /// <summary>
    /// Sounds out the word letter by letter, shows its picture, speaks it, awards this word's star,
    /// then moves on. With silentEndings the last letter is not sounded; instead it lights together
    /// with the third-from-last letter, which holds for twice the delay. For four blocks: block 0
    /// is normal, block 1 lights block 3 and waits double, block 2 clears block 3, and block 3 is
    /// skipped.
    /// </summary>
    IEnumerator WordCompleteCoroutine()
    {
        m_OrderedWordBlocks[m_OrderedWordBlocks.Count - 1].ForceHighlight(false);

        yield return new WaitForSeconds(m_SoundOutWordDelay);
    
        Sprite pic = Resources.Load<Sprite>(GameManager.Instance.CurrentLevel.WordList[m_nCurrentWordIndex].Image);
        if( pic == null )
        {
            Debug.LogError( "texture not found " + GameManager.Instance.CurrentLevel.WordList[m_nCurrentWordIndex].Image );
        }

        m_WordImageSprite.sprite2D = pic;
        m_WordImageSprite.MakePixelPerfect();

        m_WordImageSprite.gameObject.SetActive(true);

        

        for (int i = 0; i < m_OrderedWordBlocks.Count; ++i)
        {    
            bool playLetter = true;
            if(GameManager.Instance.CurrentLevel.silentEndings == true  ) 
            {
                if(i == m_OrderedWordBlocks.Count - 1)
                {
                    playLetter = false;
                }
            }

            if(playLetter == true)
            {
                m_OrderedWordBlocks[i].ForceHighlight(true);
                if (i > 0)
                {
                    m_OrderedWordBlocks[i - 1].ForceHighlight(false);
                }

                PlayPhonicSound(m_OrderedWordBlocks[i]);

                //special case for silent E at the end, we need to highlight it for a little longer
                if(GameManager.Instance.CurrentLevel.silentEndings == true && i == m_OrderedWordBlocks.Count - 3)
                {    
                    endLetter = m_OrderedWordBlocks[m_OrderedWordBlocks.Count-1];
                    endLetter.ForceHighlight(true);
                    yield return new WaitForSeconds(m_SoundOutPhonicDelay * 2);
                } else {
                    if(endLetter != null)
                    {
                        endLetter.ForceHighlight(false);
                        endLetter = null;
                    }
                    yield return new WaitForSeconds(m_SoundOutPhonicDelay);
                }
            }
        }

        for (int i = 0; i < m_OrderedWordBlocks.Count; ++i)
        {
            m_OrderedWordBlocks[i].ForceHighlight(false);
        }

        yield return new WaitForSeconds(m_SayWordDelay);

        SoundManager.PlaySFX(m_CurrentWord.SoundId);

        yield return new WaitForSeconds(m_HighlightWordDelay);

        HighlightWord(true);

        yield return new WaitForSeconds(m_AwardStarDelay);

        // One star per word, indexed by the word's position in the level.
        m_ScoreManager.UnlockStar(m_nCurrentWordIndex);
        SoundManager.PlaySFX("ding");

        yield return new WaitForSeconds(m_HairyExitsScreenDelay);

        OnWordCompleteSequenceComplete();
    }

    void OnHairyCrashed()
    {
        Debug.Log("Hairy crashed!");

        PlayHairySlideOnScreenAnim();
    }

    /// <summary>
    /// Moves to the next word behind a fade, or finishes the level if this was the last word.
    /// </summary>
    void OnWordCompleteSequenceComplete()
    {
        int nIndex = m_nCurrentWordIndex + 1;
        if (nIndex >= GameManager.Instance.CurrentLevel.WordList.Count)
        {
            OnPhonicComplete();
        }
        else
        {
            m_nCurrentWordIndex = nIndex;
            FadeOut();
        }
    }

    void FadeIn()
    {
        m_ScreenFade.FadeIn(new FadeInOut.OnFadeComplete(OnFadeInComplete));
    }

    void FadeOut()
    {
        m_ScreenFade.FadeOut(new FadeInOut.OnFadeComplete(OnFadeOutComplete));
    }

    /// <summary>
    /// The new word is built while the screen is covered, then revealed.
    /// </summary>
    void OnFadeOutComplete()
    {
        InitialiseWordGame();
        FadeIn();
    }

    /// <summary>
    /// Restores the state that OnHairyReachedWaitPosition checks, then replays the word intro.
    /// </summary>
    void OnFadeInComplete()
    {
        m_eGameState = EGameState.HairySlidesIn;
        StartCoroutine("DisplayWordCoroutine");
    }

    /// <summary>
    /// Marks the level's game activity complete and unlocked. If a next level exists, it unlocks
    /// that level's trace activity and makes it current. It then loads the hairies screen when
    /// every game is complete, or the letter block scene otherwise.
    /// </summary>
    void OnPhonicComplete()
    {
        SaveDataManager.Instance.SaveData.SetGameActivityComplete(GameManager.Instance.CurrentLevel.LevelIndex);  
        SaveDataManager.Instance.SaveData.UnlockGameActivity(GameManager.Instance.CurrentLevel.LevelIndex);

        LevelData nextLevel = GameManager.Instance.NextLevel;
        if (nextLevel != null)
        {
            SaveDataManager.Instance.SaveData.UnlockTraceActivity(nextLevel.LevelIndex);
            GameManager.Instance.CurrentLevel = nextLevel;
            SaveDataManager.Instance.LevelToUnlock = nextLevel.LevelIndex;
        }

        // check to see if all activities are complete
        if(SaveDataManager.Instance.IsEveryGameComplete())
        {
            GameManager.Instance.IsGameWon = true;
            LevelLoader.LoadLevel(m_HairiesScreenName);
            }
        else
        {
            LevelLoader.LoadLevel(m_LetterBlockSceneName);
        }
    }

    public  void OnBackButtonPressed()
    {   
         SoundManager.PlaySFX("abc_button");

        LevelLoader.LoadLevel(m_HairiesScreenName);
    }

    public void OnAudioYetiPressed()
    {
        m_AudioYetiAnimation.WiggleTongue();
        SoundManager.PlaySFX(m_CurrentWord.SoundId);
    }

    /// <summary>
    /// Moves the sled along x only, keeping y and z.
    /// </summary>
    public void OnHairyTweenUpdate(float fPosition)
    {
        Vector3 vPosition = m_HairySledController.gameObject.transform.localPosition;
        vPosition.x = fPosition;
        m_HairySledController.gameObject.transform.localPosition = vPosition;
    }

    public void OnHairyReachedWaitPosition()
    {
        Debug.Log("Hairy reached wait position!");

        // Acts only on the arrival after the intro. When the sled returns after landing, the state
        // is no longer HairySlidesIn, so nothing happens.
        if (m_eGameState == EGameState.HairySlidesIn)
        {
            HighlightWord(false);
            Invoke("SetBlocksFalling", 1.0f);
        }
    }

    public void OnHairyReachedFallPosition()
    {
        Debug.Log("Hairy reached fall position!");

        if(fallSoundSwitch == 0)
        {
            fallSoundSwitch = 1;
            //placeholder, play falling sound effect
            SoundManager.PlaySFX("Hairy_fall_1");
        }
        else {
            fallSoundSwitch = 0;
            //placeholder, play falling sound effect
            SoundManager.PlaySFX("Hairy_fall0_2");};
        
        // Each fall-position report drops the blocks again, which leads to a new jumble.
        SetBlocksFalling();
    }

    public void OnHairyReachedLandPosition()
    {
        Debug.Log("Hairy reached land position!");

        // After landing, the sled heads back to the wait position.
        PlayHairySlideOnScreenAnim();
    }

    public void OnHairyReachedNuggetPosition()
    {
        Debug.Log("Hairy reached nugget position!");

        //pickup fire nugget
        m_FireNugget.SetActive(false);
        // The nugget moves from the ground onto the sled.
        m_HairySledController.ShowFireNugget(true);
    }

    public void OnHairyReachedEndPosition()
    {
        Debug.Log("Hairy reached end position!");
        // Started by name; it ends in OnWordCompleteSequenceComplete.
        StartCoroutine("WordCompleteCoroutine");
    }

    #endregion
}
