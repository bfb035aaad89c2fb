/*
 * Builds the letter-block menu from game data and save progress, then guides the player and starts
 * the chosen phonic. Start maps colour names to normal and selected sprites and walks every phonic
 * of every level. For each one it initialises the table child at that phonic's LetterBlockIndex
 * and sets it locked, open, or breaking its ice according to trace progress. Init is invoked from
 * Start: it either points the hand at the first block or, once the first trace is complete, shows
 * the hairy button if a level's traces are all done but its game is still locked. Pressing an
 * enabled block records its level and phonic on GameManager, plays the phonic's sound and video,
 * and loads the phonic scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one sprite per block colour. The scene manager keeps two copies, one for normal blocks and
/// one for selected blocks.
/// </summary>
[System.Serializable]
public struct LetterBlockColours {
    public Sprite m_BlueSpritePrefab;
    public Sprite m_GreenSpritePrefab;
    public Sprite m_LilacSpritePrefab;
    public Sprite m_PinkSpritePrefab;
    public Sprite m_PurpleSpritePrefab;
    public Sprite m_RedSpritePrefab;
    public Sprite m_TurquoiseSpritePrefab;
    public Sprite m_YellowSpritePrefab;
}

public class LetterBlockSceneManager : MonoBehaviour {

    #region public properties
    
    [SerializeField]
    private string m_PhonicScene = string.Empty;
    
    [SerializeField]
    private string m_HairiesScene = string.Empty;
    
    #endregion // end of public properties
    
    [SerializeField]
    private UITable m_Table;
    
    [SerializeField]
    private LetterBlockColours m_LetterBlockColours = new LetterBlockColours();
    
    [SerializeField]
    private LetterBlockColours m_SelectedLetterBlockColours = new LetterBlockColours();
    
    /// <summary>
    /// Keyed by the eight lower-case colour names; a level's LetterBlockColour string must match
    /// one of them. Filled in Start.
    /// </summary>
    private Dictionary<string, Sprite> letterBlockColour_LUT;
    private Dictionary<string, Sprite> letterBlockSelectedColour_LUT;
    
    private HairyPhonicsSaveData m_SaveData;
    private GameDataManager m_GameDataManager;
    
    [SerializeField]
    private YetiHandController m_YetiHandController;
    
    [SerializeField]
    private HairyButtonController m_HairyScreenButton;
    
    [SerializeField]
    private float m_LetterTraceDelay;
    
    void Awake()
    {
        m_SaveData = SaveDataManager.Instance.SaveData;
        m_GameDataManager = GameDataManager.Instance;
               
        m_YetiHandController.Hide();
    }
    
    /// <summary>
    /// The first button initialised in Start, which belongs to the first phonic of the first level.
    /// The hand points at it until trace (0, 0) is complete.
    /// </summary>
    private LetterBlockButtonController firstButton = null;
    
    // Use this for initialization
    void Start () {
        
        // 
        // ADD REFERENCES TO LOOKUP TABLE
        //
        
        letterBlockColour_LUT = new Dictionary<string, Sprite>();
        letterBlockColour_LUT.Add("blue", m_LetterBlockColours.m_BlueSpritePrefab);        
        letterBlockColour_LUT.Add("green", m_LetterBlockColours.m_GreenSpritePrefab);       
        letterBlockColour_LUT.Add("lilac", m_LetterBlockColours.m_LilacSpritePrefab);
        letterBlockColour_LUT.Add("pink", m_LetterBlockColours.m_PinkSpritePrefab);
        letterBlockColour_LUT.Add("purple", m_LetterBlockColours.m_PurpleSpritePrefab);
        letterBlockColour_LUT.Add("red", m_LetterBlockColours.m_RedSpritePrefab);
        letterBlockColour_LUT.Add("turquoise", m_LetterBlockColours.m_TurquoiseSpritePrefab);
        letterBlockColour_LUT.Add("yellow", m_LetterBlockColours.m_YellowSpritePrefab);
        
        letterBlockSelectedColour_LUT = new Dictionary<string, Sprite>();
        letterBlockSelectedColour_LUT.Add("blue", m_SelectedLetterBlockColours.m_BlueSpritePrefab);        
        letterBlockSelectedColour_LUT.Add("green", m_SelectedLetterBlockColours.m_GreenSpritePrefab);       
        letterBlockSelectedColour_LUT.Add("lilac", m_SelectedLetterBlockColours.m_LilacSpritePrefab);
        letterBlockSelectedColour_LUT.Add("pink", m_SelectedLetterBlockColours.m_PinkSpritePrefab);
        letterBlockSelectedColour_LUT.Add("purple", m_SelectedLetterBlockColours.m_PurpleSpritePrefab);
        letterBlockSelectedColour_LUT.Add("red", m_SelectedLetterBlockColours.m_RedSpritePrefab);
        letterBlockSelectedColour_LUT.Add("turquoise", m_SelectedLetterBlockColours.m_TurquoiseSpritePrefab);
        letterBlockSelectedColour_LUT.Add("yellow", m_SelectedLetterBlockColours.m_YellowSpritePrefab);

        
        List<Transform> letterBlockButtonList = m_Table.GetChildList();
        
        Transform letterBlockTransform;
        LetterBlockButtonController letterBlockButton = null;
        int buttonIndex;
        
        List<PhonicData> phonicDataList;
        LevelData currentLevelData;
        PhonicData currentPhonicData;
        string colourString = string.Empty;
        
        GameData gameData = m_GameDataManager.GameData;
	    string text;
	    Sprite buttonSprite, buttonSelectedSprite;
        for(int i = 0; i < gameData.LevelDataList.Count; i++)
        {
            currentLevelData = gameData.LevelDataList[i];
            colourString = currentLevelData.LetterBlockColour;
            
            phonicDataList = currentLevelData.PhonicList;
            for(int j = 0; j < phonicDataList.Count; j++)
            {
                currentPhonicData = phonicDataList[j];
                
                text = currentPhonicData.PhonicName;
			
			    buttonIndex = currentPhonicData.LetterBlockIndex;
			   
                // An index at or past the table's child count logs an error and returns from
                // Start. Later buttons then stay uninitialised and Init is never scheduled.
                if(buttonIndex >= letterBlockButtonList.Count)
                {
                    Debug.LogError("Letter block index out of range!");
                    return;
                }
                
                letterBlockTransform = letterBlockButtonList[buttonIndex];
                
                // Find sprite colour reference
                buttonSprite = GetLetterBlockColour(colourString);
                buttonSelectedSprite = GetLetterBlockSelectedSprite(colourString);
                
                letterBlockButton = letterBlockTransform.GetComponent<LetterBlockButtonController>();
                letterBlockButton.Initialise(text, buttonSprite, buttonSelectedSprite, currentLevelData, currentPhonicData);
                
                
                // store first one
                if(firstButton == null) {
                    firstButton = letterBlockButton;    
                }
                
                // Lock each letter block button, unless trace activities are complete
				
				bool bTraceUnlocked = m_SaveData.IsTraceUnlocked(i);
				
                // There are three outcomes. If the trace is unlocked and this phonic is traced,
                // the block opens at once. If it is unlocked but not yet traced, the ice breaks
                // and the block pulses. If the trace is still locked, the block stays disabled.
                if(bTraceUnlocked == true)
                {
					
                    if(SaveDataManager.Instance.SaveData.IsTraceUnlocked(i) == true
                        && SaveDataManager.Instance.SaveData.IsTraceComplete(i, j) == true) {
						letterBlockButton.SetUnlocked();
					} else {
						// mark new as something to look at
						letterBlockButton.Unlock();
						letterBlockButton.Pulse();
					}
                }
                else
                {
                    letterBlockButton.SetLocked();
                }
            }
        }
        
        
        // Despite its name, this is true when some level has all its trace activities complete but
        // its game not yet unlocked. Init repeats the same test to decide whether to show the
        // hairy button.
        bool gameIsUnlocked = false;
        
        // hack to fix issue where we see hairy portal when it shouldn't be there        
        for(int i = 0; i < GameDataManager.Instance.GameData.NumLevels; i++) {
            
            if(SaveDataManager.Instance.SaveData.AreAllTraceActivitiesComplete(i) == true
               && SaveDataManager.Instance.SaveData.IsGameUnlocked(i) == false) {
                
                gameIsUnlocked = true;
                break;
            }
        }
        
        // Example: with game 0 complete and no level waiting for its game, the hairy button
        // appears already in place, with no show animation. If a level is waiting, this is
        // skipped, and Init plays the show animation instead, provided trace (0, 0) is complete.
        if(gameIsUnlocked == false && m_SaveData.IsGameComplete(0) == true)
        {
            m_HairyScreenButton.SetOnScreen();
        }
        
        // Invoking with a delay of zero runs Init after Start has returned rather than inside it.
        Invoke("Init", 0); // defer controlling the UI        
    }
    
    private void Init() {
        
        // once the first letter is traced, check for a game waiting to be unlocked
        if(m_SaveData.IsTraceComplete(0, 0) == true)
        {    
            // check if any games are unlocked
            bool bAnyGameUnlocked = false;
            
            for(int i = 0; i < GameDataManager.Instance.GameData.NumLevels; i++) {
                
                if(SaveDataManager.Instance.SaveData.AreAllTraceActivitiesComplete(i) == true
                   && SaveDataManager.Instance.SaveData.IsGameUnlocked(i) == false) {
                    
                    bAnyGameUnlocked = true;
                    break;
                }
            }
            
            
            if(bAnyGameUnlocked == true) {
                m_HairyScreenButton.Show();
                m_HairyScreenButton.EnableIdleAnimation();
                
                // The hand aims at a point offset by 50 in both x and y from the local position of
                // the hairy button's parent.
                m_YetiHandController.PointAt(
                    new Vector3(
                        m_HairyScreenButton.transform.parent.localPosition.x + 50, 
                        m_HairyScreenButton.transform.parent.localPosition.y + 50));
            }
        }
        else {  
            // point at first letter block
            m_YetiHandController.PointAt(firstButton.gameObject);
        } 
    }
    
    private Sprite GetLetterBlockColour(string colourString)
    {
        // Indexing a Dictionary throws KeyNotFoundException for an unknown colour, so the null
        // branch only covers a colour whose sprite slot was left empty.
        Sprite prefab = letterBlockColour_LUT[colourString];
        
        if(prefab == null) {
            Debug.LogError("Sprite not found!");
            return null;
        }
        
        return prefab;
    }   
    
    private Sprite GetLetterBlockSelectedSprite(string colourString) {
        Sprite prefab = letterBlockSelectedColour_LUT[colourString];
        
        if(prefab == null) {
            Debug.LogError("Sprite not found!");
            return null;
        }
        
        return prefab;
    }
    
    // Update is called once per frame
    void Update () {
        
    }
    
    #region public methods
    public void OnLetterBlockPressed(LetterBlockButtonController button) {
        // Check enabled
        if(button.IsEnabled == true) {
			// Locked blocks and blocks whose ice is still breaking are ignored. The level and
			// phonic are stored on GameManager before the coroutine runs, so its sound and video
			// use the same phonic.
			GameManager.Instance.CurrentLevel = button.LevelData;
            GameManager.Instance.CurrentPhonic = button.PhonicData;            
            m_HairyScreenButton.Hide();
			// Starting the coroutine by name passes the button as its single object argument,
			// which the coroutine casts back.
			StartCoroutine ("LetterBlockPressedCoroutine", button);
        }
    }
    
    public void OnBackPressed() {
        // go back to inside the pod
        LevelLoader.LoadLevel ("StartScene");
    }
    
    public void OnHairyPressed() {
        LevelLoader.LoadLevel(m_HairiesScene);
    }
    
    IEnumerator LetterBlockPressedCoroutine (Object obj)
    {
		LetterBlockButtonController lbbc = (LetterBlockButtonController)obj;
		
		lbbc.Select();
		
		Debug.Log("play" + GameManager.Instance.CurrentPhonic.PhonicName);
        SoundManager.PlaySFX(GameManager.Instance.CurrentPhonic.PhonicName, false, 0f, float.MaxValue, float.MaxValue, new Vector3(), null, SoundDuckingSetting.DoNotDuck, 0f, 1.0f);
		// The sound effect is chosen by the phonic's name, and the video and scene load wait
		// m_LetterTraceDelay seconds after it starts.
		yield return new WaitForSeconds (m_LetterTraceDelay);
		
        // For a phonic named "ch" the path is "Videos/ch.mp4".
        string videoPath = "Videos/" + GameManager.Instance.CurrentPhonic.PhonicName + ".mp4";
        Handheld.PlayFullScreenMovie(videoPath, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit );       
        
        LevelLoader.LoadLevel(m_PhonicScene);
    }
    
    /// <summary>
    /// Removes the hand's animation callbacks before sliding it out.
    /// </summary>
    public void OnYetiTouchedLetterBlock()
    {
        m_YetiHandController.RemoveAnimationCallbacks();
        m_YetiHandController.SlideOut();
    }
    
    #endregion // end of public methods
}
