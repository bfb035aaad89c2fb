/*
 * Runs the start screen. On Start it may open a rating popup, and after a short delay it plays the
 * logo tween, whose finish callback shows the start button and plays the intro sound. canShowLogo
 * links the two: it stays false while the popup is open, so the logo callback keeps the start
 * button hidden until RatingShown runs. Dialogues are switched on and off from UI event handlers,
 * and a progress reset waits for the yes button's animation to finish. Help pages form a group of
 * UIToggles, and the nav buttons step between them by finding the active toggle's index in
 * m_helpPanels.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Script for the LandingScene that handles the logo animation, the start button, and the info button
/// </summary>
public class StartSceneManager : MonoBehaviour
{
    [SerializeField]
    private GameObject m_DeleteProgressDialogue = null;
		
	[SerializeField]
	private GameObject m_InfoDialogue			= null;

	[SerializeField]
	private GameObject m_HelpDialogue			= null;

	[SerializeField]
	private GameObject m_DialogueOverlay        = null;

    [SerializeField]
    private GameObject m_DeleteProgressButton   = null;

	[SerializeField]
	private GameObject m_NavLeftButton			= null;

	[SerializeField]
	private GameObject m_StartButton			= null;

	[SerializeField]
	private GameObject m_NavRightButton			= null;

	[SerializeField]
	private UIPlayTween m_LogoPlayTween			= null;

	[SerializeField]
	private TweenScale m_YesButtonTweenScale    = null;

	[SerializeField]
	private TweenScale m_NoButtonTweenScale     = null;

	[SerializeField]
	private UIToggle[] m_helpPanels				= null;

	public AudioClip introSound;

	private int cheatCount						= 0;

    [SerializeField]
    private string m_SceneToLoad                = string.Empty;


	/// <summary>
	/// Lowered only while the rating popup is open; RatingShown raises it again.
	/// </summary>
	private bool canShowLogo = true;

   // =============================================================================    
   /// <summary>
   /// For initialisation. Inherited from MonoBehaviour.
   /// </summary>
   private void Start()
   {
		// Runs before the coroutine starts, so canShowLogo is already decided by the time the logo
		// finishes fading in.
		InitRateMePlugin();
       // Starts the intro level flow sequence
       StartCoroutine(InitLevel());
    }

	void InitRateMePlugin () {
		Debug.Log ("init rateme plugin: " + Application.identifier);
		// Sets both store identifiers of the rating settings to this app's identifier before
		// asking whether the popup may show.
		RateGame.Instance.RateGameSettings.googlePlayBundleID = RateGame.Instance.RateGameSettings.iosAppID = Application.identifier;
		if (RateGame.Instance.CanShowRate ()) {
			// The start button stays hidden until the popup's callback runs.
			m_StartButton.SetActive(false);
			canShowLogo = false;
			RateGame.Instance.ShowRatePopup(RatingShown);
			// These input components are added to this object only when the popup is shown.
			gameObject.AddComponent<UnityEngine.EventSystems.EventSystem>();
			gameObject.AddComponent<UnityEngine.EventSystems.StandaloneInputModule>();
		}
	}

	/// <summary>
	/// Passed to ShowRatePopup as its callback, restoring the button and the flag.
	/// </summary>
	void RatingShown () {
		canShowLogo = true;
		m_StartButton.SetActive(true);
	}


	//===========================================================================    
	//Update is called once per frame
	private void Update () {
    }

    #region events / callbacks
    // =============================================================================  
    /// <summary>
    /// Fades the logo in and out, and displays the start button
    /// </summary>
    /// <returns></returns>
    public IEnumerator InitLevel ()
    {
        // Wait for a bit to allow everything to initialise properly
        yield return new WaitForEndOfFrame();
        // After one end-of-frame wait plus one second, the tween starts, and its finish event
        // reaches OnLogoFadeInFinished.
        yield return new WaitForSeconds(1.0f);

        // Play the logo animation
        m_LogoPlayTween.Play(true);
    }
    #endregion

    // =============================================================================    
    public void OnLogoFadeInFinished()
    {
        // Shows the start button once we have finished fading in the logo
        m_StartButton.SetActive (canShowLogo);

		// The intro sound plays even when the start button stays hidden for the rating popup.
		SoundManager.PlaySFX ( introSound, false );
	}

    // =============================================================================    
    public void OnStartButtonPressed()
    {
		// The scene name comes from the inspector field m_SceneToLoad.
		Application.LoadLevel (m_SceneToLoad);
	}

    // =============================================================================    
    public void OnInfoButtonPressed()
    {
		m_InfoDialogue.SetActive (true);
	}

	// =============================================================================    
	public void OnHelpButtonPressed()
	{
		m_HelpDialogue.SetActive (true);
	}

	// =============================================================================    
	public void OnDeleteProgressPressed()
	{
        //Dont actually delete progress here, this is the "Are you sure?" button
 	}

    // =============================================================================    
    public void OnDeleteProgressButtonAnimFinished()
    {
        m_DeleteProgressDialogue.SetActive(true);
    }

    // =============================================================================    
    public void OnYesButtonPressed()
    {
        // Anim event happens here, we don't need it
    }

    // =============================================================================    
    public void OnYesButtonAnimFinished()
    {
        // Progress is reset only here, after the yes animation finishes, not when the button is
        // pressed.
        SaveDataManager.Instance.Reset();

        // Make this window disappear
        m_DeleteProgressDialogue.SetActive(false);
    }

    // =============================================================================    
    public void OnNoButtonPressed()
    {
		//anim event happens here, we dont need it
 	}

	// =============================================================================    
	public void OnCloseHelpPressed()
	{
		m_HelpDialogue.SetActive (false);
	}

	// =============================================================================    
	public void OnNoButtonAnimFinished()
    {
        m_DeleteProgressDialogue.SetActive(false);
    }

    // =============================================================================    
    public void OnCloseInfoDialoguePressed()
	{
		m_InfoDialogue.SetActive (false);

        // Closing the info dialogue also hides the delete-progress dialogue.
        m_DeleteProgressDialogue.SetActive(false);
	}

	// =============================================================================    
	public void OnNavLeftPressed()
	{
		// At index 0 nothing happens, so the pages don't wrap around.
		int current = CurrentToggleIndex ();
		if (current != 0) {
			m_helpPanels [current - 1].value = true;
		}
	}

	// =============================================================================    
	int CurrentToggleIndex()
	{
		int current = 0;
		// Counts panels until it reaches the active toggle of group 1. With panels [A, B, C] and B
		// active it returns 1, and if no panel matches it returns m_helpPanels.Length.
		UIToggle toggle = UIToggle.GetActiveToggle(1);
		foreach (UIToggle t in m_helpPanels) {
			if (t == toggle) {
				break;
			}
			current++;
		}
		return current;
	}

	// =============================================================================    
	public void OnNavRightPressed()
	{
		int current = CurrentToggleIndex ();
		// At the last index nothing happens; with three panels, index 2 stays put.
		if (current != m_helpPanels.Length - 1) {
			m_helpPanels [current + 1].value = true;
		}
	}

	// =============================================================================    
	public void NavChanged()
	{
		// Hides the left button on the first page and the right button on the last. With three
		// panels at index 2, the left button shows and the right one hides.
		int current = CurrentToggleIndex ();
		if (current == 0) {
			m_NavLeftButton.SetActive (false);
		} else {
			m_NavLeftButton.SetActive (true);
		}
		if (current == m_helpPanels.Length - 1) {
			m_NavRightButton.SetActive (false);
		} else {
			m_NavRightButton.SetActive (true);
		}
	}

	// =============================================================================    
	public void OnDorrerenLinkPress()
	{
		Application.OpenURL ("http://www.learning-games.example");
	}

	// =============================================================================    
	public void OnDorrerenLinkPress2()
	{
		Application.OpenURL ("https://itunes.apple.com/gb/artist/example-developer/id000000000");
	}

	// =============================================================================    
	void OnGUI()
	{
	}
}
