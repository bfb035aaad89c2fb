/*
 * Runs a level-select screen where each hairy stands for one level. Start hides the yeti hand,
 * gives every HairyController its LevelData and three callbacks, and shows a fire nugget after a
 * win or once every game is complete. If the first hairy is ready to melt, a coroutine slides the
 * hand in to point at its nugget and then out again. Selecting a hairy, or a melt finishing, sets
 * one shared loading flag and then loads the game scene with that level as current. Pressing the
 * snowman once all games are complete starts a dance that runs only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HairiesSceneManager : MonoBehaviour 
{
	[SerializeField] private string m_GameScene;
	[SerializeField] private string m_LetterBlockScene;

	/// <summary>
	/// Must hold one entry per level in GameData.LevelDataList, in the same order, because entry i
	/// is initialised with level i.
	/// </summary>
	[SerializeField] private HairyData[] m_HairyDataList;

	/// <summary>
	/// Seconds to wait before loading the game scene; a load that starts from a melt adds two
	/// seconds to it.
	/// </summary>
	[SerializeField] private float m_LoadLevelDelay;
    [SerializeField] private SkeletonAnimation m_CentralCharacter;
    [SerializeField] private SkeletonAnimation m_AnimationExtras;
	[SerializeField] private YetiHandController m_YetiHandController;

    /// <summary>
    /// If not empty, the first name plays once and the rest are queued looping; if empty, the
    /// character loops "dance".
    /// </summary>
    [SerializeField] private List<string> centralCharAnimNames = new List<string>();
    [SerializeField] private List<string> extrasAnimNames = new List<string>();

	[SerializeField]
	private float m_SlideInDelay;
	[SerializeField]
	private float m_PointDelay;

	/// <summary>
	/// Set by the first selection or finished melt; all three hairy callbacks check it, so only one
	/// level load can start.
	/// </summary>
	private bool m_bIsLevelLoading = false;

    /// <summary>
    /// Stops Dance from restarting the music and animations on a second snowman press.
    /// </summary>
    bool dancing;
    public GameObject yetiFirenugget;

	// Use this for initialization
	void Start () 
	{
        m_YetiHandController.Hide();

		InitialiseHairies();

        // IsGameWon is cleared here, so a win shows the nugget only on the first visit; completing
        // every game shows it on every visit.
        if (GameManager.Instance.IsGameWon)
        {
            yetiFirenugget.SetActive(true);
            GameManager.Instance.IsGameWon = false;
        }
        else if (SaveDataManager.Instance.IsEveryGameComplete())
        {
            yetiFirenugget.SetActive(true);
        }
        else
            yetiFirenugget.SetActive(false);
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	#region Initialise/Update

	private void InitialiseHairies()
	{
		GameData gameData = GameDataManager.Instance.GameData;

		// On a count mismatch no hairy is initialised and the pointing coroutine never starts.
		if (m_HairyDataList.Length != gameData.LevelDataList.Count)
		{
			Debug.Log("Expected "+ gameData.LevelDataList.Count + " levels!");
			return;
		}

		for (int nCounter = 0; nCounter < gameData.LevelDataList.Count; ++nCounter)
		{
			m_HairyDataList[nCounter].HairyController.Initialise(gameData.LevelDataList[nCounter], OnHairySelected, OnHairyBlockMeltAnimComplete, OnIceBlockSelected);
		}

		// Only the first hairy is checked for a nugget to point at.
		if (m_HairyDataList[0].HairyController.IsReadyToMelt)
		{
			StartCoroutine("YetiPointAtFireNuggetCoroutine");
		}
	}

	IEnumerator YetiPointAtFireNuggetCoroutine()
	{
		yield return new WaitForSeconds (m_SlideInDelay);
		// Hairy position plus the nugget's local offset gives the nugget's point in the hairy's
		// parent space.
		Vector3 position = m_HairyDataList [0].HairyController.gameObject.transform.localPosition + m_HairyDataList [0].HairyController.FireNugget.transform.localPosition;
		// A hairy flipped with x scale -1 mirrors its nugget's local offset.
		if (m_HairyDataList [0].HairyController.gameObject.transform.localScale.x == -1) {
			// A flipped hairy mirrors the offset, e.g. hairy at x 100 with nugget offset 20: the
			// sum is 120, and 120 - 40 gives 80, which is 100 - 20.
			position.x -= 2 * m_HairyDataList [0].HairyController.FireNugget.transform.localPosition.x;
			m_YetiHandController.PointAt(position);
		}
		else {
			m_YetiHandController.PointAt (position);

		}
		yield return new WaitForSeconds (m_PointDelay);

		m_YetiHandController.SlideOut ();
	}

	public void OnHairyBlockMeltAnimComplete(HairyController hairyController)
	{
		if (m_bIsLevelLoading)
			return;

		m_bIsLevelLoading = true;
		// With a delay of 1, a load that follows a melt waits 3 seconds.
		m_LoadLevelDelay += 2.0f;

		// The coroutine is started by name, with the level passed as its only argument.
		StartCoroutine("LoadLevelCoroutine", hairyController.LevelData);
	}

	private IEnumerator LoadLevelCoroutine(LevelData levelData)
	{
		yield return new WaitForSeconds(m_LoadLevelDelay);

		// CurrentLevel is set before the scene load is requested.
		GameManager.Instance.CurrentLevel = levelData;

		LevelLoader.LoadLevel(m_GameScene);
	}
	#endregion

	/// <summary>
	/// Does not set the loading flag, because the melt only begins here;
	/// OnHairyBlockMeltAnimComplete starts the load when it ends.
	/// </summary>
	public void OnIceBlockSelected(HairyController hairyController)
	{
		if (m_bIsLevelLoading)
			return;

		m_YetiHandController.Hide ();
        SoundManager.PlaySFX("block_break");
		hairyController.Melt();
	}

	public void OnHairySelected(HairyController hairyController)
	{
		if (m_bIsLevelLoading)
			return;

		m_bIsLevelLoading = true;

		StartCoroutine("LoadLevelCoroutine", hairyController.LevelData);
	}

	/// <summary>
	/// Does not check the loading flag, so it can load the letter-block scene while a level load is
	/// pending.
	/// </summary>
	public void OnABCButtonPressed()
	{
        SoundManager.PlaySFX("abc_button");
		LevelLoader.LoadLevel(m_LetterBlockScene);
	}

    void OnGUI()
    {
    }

    public void OnSnowmanPress()
    {
        if (SaveDataManager.Instance.IsEveryGameComplete())
        {
            Dance();
            // The nugget is hidden even when a dance is already running.
            yetiFirenugget.SetActive(false);
        }
    }

    void Dance()
    {
        if (!dancing)
        {
			// The music loops on this object and starts only once, because of the dancing flag.
			SoundManager.PlaySFXLoop(this.gameObject, "hp1_music", true);
            dancing = true;

            for (int nCounter = 0; nCounter < m_HairyDataList.Length; ++nCounter)
            {
                // Every hairy dances, whatever its frozen or melted state.
                m_HairyDataList[nCounter].HairyController.Dance();
            }

            Debug.Log("set dancing");
            if (centralCharAnimNames.Count > 0)
            {
                m_CentralCharacter.state.SetAnimation (0, centralCharAnimNames [0], false);

                for (int c = 1; c < centralCharAnimNames.Count; ++c) {
                    Debug.Log ("add " + centralCharAnimNames [c]);
                    m_CentralCharacter.state.AddAnimation (0, centralCharAnimNames [c], true, 0);
                }
            }else
            m_CentralCharacter.state.SetAnimation(0, "dance", true);

			// The extras are optional and are shown only here.
			if (m_AnimationExtras != null) {

				m_AnimationExtras.gameObject.SetActive(true);

                if (extrasAnimNames.Count > 0)
                {
					m_AnimationExtras.state.SetAnimation (0, extrasAnimNames [0], false);

                    for (int c = 1; c < extrasAnimNames.Count; ++c) {
						Debug.Log ("add " + extrasAnimNames [c]);
						m_AnimationExtras.state.AddAnimation (0, extrasAnimNames [c], true, 0);
                    }
                } else {
					m_AnimationExtras.state.SetAnimation (0, "intro", false);
					m_AnimationExtras.state.AddAnimation (0, "idle", true, 0);
				}
            }
        }
    }
}
