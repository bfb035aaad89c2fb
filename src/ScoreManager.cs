/*
 * Runs the row of stars for a game, with one star sprite per word. Start stops the particle system
 * and its children from looping, fills in a first level and phonic if none is set, checks that the
 * star count matches the word count, and hides every star. UnlockStar plays a burst and, half a
 * second later, shows the star and plays a sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreManager : MonoBehaviour
{
	// A list of all the star sprites
	[SerializeField] private UI2DSprite[] m_StarList;

    private SaveDataManager m_SaveDataManager;

    // The particle system that shows the stars and star bust when collected
    [SerializeField] private ParticleSystem m_ParticleSystem;

	/// <summary>
	/// Set to the sprite count in Start; the NumStars setter can change the range that UnlockStar
	/// accepts.
	/// </summary>
	private int m_nNumStars = 0;

	public int NumStars {
		get {
			return m_nNumStars;
		}
		set {
			m_nNumStars = value;
		}
	}
		
	void Awake()
	{
	
	}

	// Use this for initialization
	void Start ()
    {
        m_ParticleSystem.Stop();
        // Turning looping off means each Play gives a single burst.
        m_ParticleSystem.loop = false;

        var childParticles = m_ParticleSystem.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < childParticles.Length; i++)
            childParticles[i].loop = false;

        m_SaveDataManager = SaveDataManager.Instance;

        // Falls back to the first level, so the word-count check below always has a level.
        if (GameManager.Instance.CurrentLevel == null)
        {
            GameManager.Instance.CurrentLevel = GameDataManager.Instance.GameData.LevelDataList[0];
        }

        if (GameManager.Instance.CurrentPhonic == null )
            GameManager.Instance.CurrentPhonic = GameDataManager.Instance.GameData.LevelDataList[0].PhonicList[0];

        m_nNumStars = m_StarList.Length;

        // On a mismatch the stars are not hidden and keep their scene state.
        if (m_nNumStars != GameManager.Instance.CurrentLevel.WordList.Count)
        {
            Debug.LogError("Number of stars does not match the number of words for this game!");
            return;
        }

		InitialiseStars();
	}
	
	// Update is called once per frame
	void Update ()
    {

    }

    #region Initialise/Update

    private void InitialiseStars()
    {
		for (int nStarIndex = 0; nStarIndex < m_nNumStars; ++nStarIndex)
        {
            ShowStar(nStarIndex, false);
        }
    }

	private void ShowStar(int nStarIndex, bool bShow)
	{
		m_StarList [nStarIndex].gameObject.SetActive (bShow);
	}

    public bool UnlockStar(int nStarIndex)
	{
		// Only the upper bound is checked.
		if (nStarIndex >= m_nNumStars)
		{
			Debug.LogError ("Invalid star index! (" + nStarIndex + ")");
			Debug.LogError ("NumStars: " + m_nNumStars);
			return false;
		}

		// Returns true at once; the star appears half a second later in the coroutine.
		StartCoroutine ("PlayStarburstAndSFXCoroutine", nStarIndex);

		return true;
    }

    private IEnumerator PlayStarburstAndSFXCoroutine(int nStarIndex)
    {
        // Play(true) also plays the child systems.
        m_ParticleSystem.Play(true);

        yield return new WaitForSeconds(0.5f);

        // show the star sprite
        ShowStar(nStarIndex, true);

        SoundManager.PlaySFX("ting");
    }
	#endregion 
}
