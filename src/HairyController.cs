/*
 * Drives one hairy on the level-select screen as a small state machine: Frozen, FireNugget when
 * every trace activity is done, Melting, and Melted when its game is complete. Initialise stores
 * the level and the owner's callbacks and picks the starting state from save data. OnPressed
 * routes each press by state. Melt queues the melt animation on track 1 and, when it completes,
 * starts idling and reports back. Initialise must run before OnPressed or Melt, because the
 * callbacks and level are set there.
 */
using UnityEngine;

public class HairyController : MonoBehaviour
{
	public delegate void OnHairyButtonPressed(HairyController hairyController);
	public delegate void OnBlockMeltAnimComplete(HairyController hairyController);
	public delegate void OnIceBlockPressed(HairyController hairyController);

    /// <summary>
    /// These are assigned, not added, in Initialise, so each call replaces the earlier handler.
    /// </summary>
    public event OnHairyButtonPressed m_HairyPressedCallback;
	public event OnBlockMeltAnimComplete m_BlockMeltAnimCallback;
	public event OnIceBlockPressed m_OnIceBlockPressed;

	private enum EState
	{
		Frozen,
		FireNugget,
		Melting,
		Melted,
		/// <summary>
		/// Max is not a real state; in OnPressed it falls to the error branch.
		/// </summary>
		Max,
	}

	private EState m_eState;

	[SerializeField] private UI2DSprite m_FireNuggetSprite;
	[SerializeField] private SkeletonAnimation m_SkeletonAnimation;
	[SerializeField] private IdleAnimationController m_IdleAnimationController;
	[SerializeField] private AudioClip m_ButtonPressedSound;

	private LevelData m_LevelData;

	public GameObject FireNugget { get { return m_FireNuggetSprite.gameObject; } }
	public LevelData LevelData { get { return m_LevelData; } }
	public bool IsReadyToMelt { get { return m_eState == EState.FireNugget; } }

	/// <summary>
	/// Holds the frozen or melt track entry; melt completion is watched on it.
	/// </summary>
	private Spine.TrackEntry m_MeltAnim;

	// Use this for initialization
	void Start () 
	{
	
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	public void Initialise(LevelData levelData, OnHairyButtonPressed hairyPressedCallback, OnBlockMeltAnimComplete blockMeltAnimCallback, OnIceBlockPressed onIceBlockPressedCallback)
	{
		m_LevelData = levelData;

        m_HairyPressedCallback = hairyPressedCallback;
		m_BlockMeltAnimCallback = blockMeltAnimCallback;
		m_OnIceBlockPressed = onIceBlockPressedCallback;

		m_SkeletonAnimation.initialSkinName = levelData.HairySkeleton;

		ShowFireNugget(false);

		// A completed game takes priority: the hairy starts Melted and idling, and the nugget
		// check is skipped.
		if (SaveDataManager.Instance.SaveData.IsGameComplete(levelData.LevelIndex))
        {
            m_eState = EState.Melted;
            m_IdleAnimationController.StartIdleAnimation();
        }
		else
		{
			m_MeltAnim = m_SkeletonAnimation.state.SetAnimation(1, "frozen", false);
            m_eState = EState.Frozen;

            if (SaveDataManager.Instance.SaveData.AreAllTraceActivitiesComplete(levelData.LevelIndex))
            {
                ShowFireNugget(true);
                m_eState = EState.FireNugget;
            }
		}
	}

	public void Melt()
	{
		ShowFireNugget (false);

		// Queued on track 1 with no delay, so it follows the frozen pose instead of cutting it
		// off.
		m_MeltAnim = m_SkeletonAnimation.state.AddAnimation(1, "melt", false, 0);
		m_MeltAnim.Complete += OnMeltComplete;

		m_eState = EState.Melting;
	}

	void OnMeltComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Unsubscribing keeps a later completion on this entry from reporting twice.
		m_MeltAnim.Complete -= OnMeltComplete;

		m_IdleAnimationController.StartIdleAnimation();

		m_eState = EState.Melted;

		m_BlockMeltAnimCallback(this);
	}

	public void OnPressed()
	{
		switch (m_eState)
		{
		// Presses are ignored while Frozen or Melting.
		case EState.Frozen:
			{
				break;
			}
		case EState.FireNugget:
			{
                // The owner decides whether to melt; this method does not change the state.
                m_OnIceBlockPressed(this);
				break;
			}
		case EState.Melting:
			{
				break;
			}
		case EState.Melted:
			{
				SoundManager.PlaySFX(m_ButtonPressedSound);

				m_SkeletonAnimation.state.SetAnimation(1, "idle", false);
				m_HairyPressedCallback(this);
				break;
			}
		default:
			{
				Debug.LogError("Unexpected state!");
				break;
			}
		}
	}

    public void Dance()
    {
        m_IdleAnimationController.StopIdleAnimation();
		m_SkeletonAnimation.state.SetAnimation(1, "idle_to_dance", false);
		// A random start delay of 0 to 1 seconds puts the hairies out of step with each other.
		m_SkeletonAnimation.state.AddAnimation(1, "dance", true, Random.Range(0.0f, 1.0f));
    }

	public void ShowFireNugget(bool bShow)
	{
		m_FireNuggetSprite.gameObject.SetActive (bShow);
	}



}
