/*
 * Moves a sled through fixed checkpoints held in HairyStats, using iTween value tweens that write
 * x or y into its local position. MoveToWaitPosition snaps the sled to the start and eases it to
 * the wait x. CrossBridge then either eases it toward the land x and, once it passes the fall x,
 * drops it to the land y, or runs it to the end x. Checkpoint events go to a callback object:
 * end-of-tween events through iTween's oncomplete, and the fall and nugget events through
 * reflection on its GameSceneManager. Initialise must run first, because it supplies the
 * positions, the target and the method names.
 */
using UnityEngine;
using System.Reflection;

/// <summary>
/// Six positions in the sled's parent space; most are used only for x, and LandPosition also
/// supplies the drop's target y.
/// </summary>
[System.Serializable]
public struct HairyStats
{
    private Vector3 m_StartPosition;

    private Vector3 m_WaitPosition;

    private Vector3 m_FallPosition;

    private Vector3 m_LandPosition;

    private Vector3 m_NuggetPosition;

    private Vector3 m_EndPosition;

    /// <summary>
    /// Copies each position from another HairyStats.
    /// </summary>
    public HairyStats (HairyStats stats)
    {
        m_StartPosition = stats.StartPosition;
        m_WaitPosition = stats.WaitPosition;
        m_FallPosition = stats.FallPosition;
        m_LandPosition = stats.LandPosition;
        m_NuggetPosition = stats.NuggetPosition;
        m_EndPosition = stats.EndPosition;
    }

    public Vector3 StartPosition { get { return m_StartPosition; } set { m_StartPosition = value; } }
    public Vector3 WaitPosition { get { return m_WaitPosition; } set { m_WaitPosition = value; } }
    public Vector3 FallPosition { get { return m_FallPosition; } set { m_FallPosition = value; } }
    public Vector3 LandPosition { get { return m_LandPosition; } set { m_LandPosition = value; } }
    public Vector3 NuggetPosition { get { return m_NuggetPosition; } set { m_NuggetPosition = value; } }
    public Vector3 EndPosition { get { return m_EndPosition; } set { m_EndPosition = value; } }

}

public class HairySledController : MonoBehaviour
{
    public delegate void MoveToTargetComplete();

    private Vector3 m_fv3DestinationPosition = Vector3.zero;
    private MoveToTargetComplete onMoveToTargetComplete;

    private bool m_bIsMoving = false;
    private bool m_bIsFalling = false;

    private const int NUM_AVERAGE_DELTA_TIME_FRAMES = 10;
    private float[] fDeltaTimeArray = new float[NUM_AVERAGE_DELTA_TIME_FRAMES];
    private float fAverageDeltaTime = 0.0f;
    private int nFrameCounter = 0;

    private const float MAX_SPEED = 50.0f;
    private const float MAX_DELTA_TIME = 1 / 2.0f;
    private const float GRAVITY = -15f;
    private Vector3 m_fv3Velocity = Vector3.zero;
    private const float ACCELERATION = 4.0f;

    private float m_fVelocityX = 0.0f;
    private float m_fVelocityY = 0.0f;

    private bool m_bCollectNugget = false;
    private bool m_bCrash = false;

    /// <summary>
    /// Replaced as a whole by Initialise.
    /// </summary>
    [SerializeField] private HairyStats m_Stats = new HairyStats();

    [SerializeField] private float m_MoveToWaitDuration;
    [SerializeField] private float m_MoveToFallDuration;
    [SerializeField] private float m_MoveToEndDuration;
	[SerializeField] private TweenPosition m_TweenPosition;

    [SerializeField] private GameObject m_FireNugget;
    [SerializeField] private GameObject m_FloorNugget;
    [SerializeField] private GameObject m_CollectedNugget;

    /// <summary>
    /// Receives every checkpoint call; the reflection calls need a GameSceneManager component on
    /// it.
    /// </summary>
    private GameObject m_CallbackTarget;

    /// <summary>
    /// Method names, not delegates, looked up on m_CallbackTarget either by iTween or by
    /// reflection.
    /// </summary>
    private string m_OnReachedWaitPositionCallback;
    private string m_OnReachedFallPositionCallback;
    private string m_OnReachedLandPositionCallback;
    private string m_OnReachedNuggetPositionCallback;
    private string m_OnReachedEndPositionCallback;

	void Start ()
	{
        // The fire nugget stays hidden until ShowFireNugget(true) is called.
        m_FireNugget.SetActive(false);
	}

    void Update()
    {
        if (m_bIsMoving)
        {
            float fTotal = 0.0f;

            nFrameCounter += 1;
            nFrameCounter %= NUM_AVERAGE_DELTA_TIME_FRAMES;

            fDeltaTimeArray[nFrameCounter] = Mathf.Min(MAX_DELTA_TIME, Time.deltaTime);

            for (int nCurrentFrame = 0; nCurrentFrame < NUM_AVERAGE_DELTA_TIME_FRAMES; ++nCurrentFrame)
            {
                fTotal += fDeltaTimeArray[nCurrentFrame];
            }

            fAverageDeltaTime = fTotal / NUM_AVERAGE_DELTA_TIME_FRAMES;

            m_fVelocityX += fAverageDeltaTime * ACCELERATION;
            m_fVelocityX = Mathf.Min(m_fVelocityX, MAX_SPEED);
            m_fv3Velocity.x = m_fVelocityX;

            if (m_bIsFalling)
            {
                // increase fall velocity downwards
                m_fVelocityY += fAverageDeltaTime * GRAVITY;
                m_fv3Velocity.y = m_fVelocityY;
            }

            gameObject.transform.localPosition += m_fv3Velocity;

            if ((m_fv3DestinationPosition - gameObject.transform.localPosition).magnitude < 10.0f)
            {
                gameObject.transform.localPosition = m_fv3DestinationPosition;
                Stop();
                onMoveToTargetComplete();
            }

            if (m_bIsFalling)
            {
                if (gameObject.transform.localPosition.y <= m_fv3DestinationPosition.y)
                {
                    Stop();
                    onMoveToTargetComplete();
                }
            }
        }
    }

    public void Initialise(HairyStats stats, GameObject callbackTarget, string waitPositionCallback, string fallPositionCallback, string landPositionCallback, string nuggetPositionCallback, string endPositionCallback)
    {
        m_Stats = new HairyStats(stats);

        m_CallbackTarget = callbackTarget;

        m_OnReachedWaitPositionCallback = waitPositionCallback;
        m_OnReachedFallPositionCallback = fallPositionCallback;
        m_OnReachedLandPositionCallback = landPositionCallback;
        m_OnReachedNuggetPositionCallback = nuggetPositionCallback;
        m_OnReachedEndPositionCallback = endPositionCallback;
    }

    public void MoveToWaitPosition()
    {
		// Stops any running tween so that two tweens cannot write the position at once.
		iTween.Stop(gameObject);

		// Snapping first means the tween's from value is the start x.
		gameObject.transform.localPosition = m_Stats.StartPosition;

		// easeOutQuad slows the sled as it nears the wait x; when the tween ends, iTween calls the
		// wait callback on the target.
		iTween.ValueTo (gameObject, iTween.Hash ("from", gameObject.transform.localPosition.x, "to", m_Stats.WaitPosition.x, "time", m_MoveToWaitDuration, "onupdatetarget", gameObject, "onupdate", "horizontalTweenCallback", "oncomplete", m_OnReachedWaitPositionCallback, "oncompletetarget", m_CallbackTarget, "easetype", iTween.EaseType.easeOutQuad));
    }

    public void CrossBridge(bool bCrash, bool bCollectNugget)
    {
		iTween.Stop(gameObject);

		// horizontalTweenCallback reads these on every update, so they must be set before the
		// tween starts.
		m_bCrash = bCrash;
        m_bCollectNugget = bCollectNugget;

        if (bCrash)
        {
			// The crash path has no oncomplete; it ends with the land callback after the drop in
			// OnReachedFallPosition.
			iTween.ValueTo (gameObject, iTween.Hash ("from", gameObject.transform.localPosition.x, "to", m_Stats.LandPosition.x, "time", m_MoveToFallDuration, "onupdatetarget", gameObject, "onupdate", "horizontalTweenCallback", "easetype", iTween.EaseType.easeInOutSine));
        }
        else
        {
			// The run ends by calling the end callback on the target.
			iTween.ValueTo (gameObject, iTween.Hash ("from", gameObject.transform.localPosition.x, "to", m_Stats.EndPosition.x, "time", m_MoveToEndDuration, "onupdatetarget", gameObject, "onupdate", "horizontalTweenCallback", "oncomplete", m_OnReachedEndPositionCallback, "oncompletetarget", m_CallbackTarget, "easetype", iTween.EaseType.easeInBack));
        }
    }

    private void Stop()
    {
        m_bIsMoving = false;
        m_bIsFalling = false;
	}
    
    public void ShowFireNugget(bool bShow)
    {
        m_FireNugget.SetActive(bShow);
    }

	/// <summary>
	/// Writes only x and keeps y and z. Both checks assume the sled moves toward larger x, e.g.
	/// with FallPosition.x 300, an update at 298 does nothing and the next at 303 fires once.
	/// </summary>
	public void horizontalTweenCallback(float fValue)
	{
		Vector3 fv3NewPosition = gameObject.transform.localPosition;
		fv3NewPosition.x = fValue;

		gameObject.transform.localPosition = fv3NewPosition;

		// Each flag is cleared before its event fires, so each event happens at most once per
		// crossing while the tween keeps running.
		if (m_bCrash)
		{
			if (gameObject.transform.localPosition.x >= m_Stats.FallPosition.x)
			{
				m_bCrash = false;
				OnReachedFallPosition();
			}
		}

		if (m_bCollectNugget)
		{
			if (gameObject.transform.localPosition.x >= m_Stats.NuggetPosition.x)
			{
				m_bCollectNugget = false;
				OnReachedFireNugget();
			}
		}
	}

	/// <summary>
	/// Writes only y, so it can run alongside the horizontal tween during the drop.
	/// </summary>
	public void fallingTweenCallback(float fValue)
	{
		Vector3 fv3NewPosition = gameObject.transform.localPosition;
		fv3NewPosition.y = fValue;

		gameObject.transform.localPosition = fv3NewPosition;
	}

	#region Timeline callbacks
    public void OnReachedFallPosition()
    {
        // GetMethod by name finds a public method; Invoke passes no arguments, so the named method
        // must take none.
        System.Type CallbackScriptType = m_CallbackTarget.GetComponent<GameSceneManager>().GetType();
        MethodInfo FallPositionMethod = CallbackScriptType.GetMethod(m_OnReachedFallPositionCallback);
        FallPositionMethod.Invoke(m_CallbackTarget.GetComponent<GameSceneManager>(), null);

		// The drop starts 0.1 seconds later and lasts 0.5 seconds. easeInCubic makes it speed up
		// as it falls, while the horizontal tween carries on toward the land x. When it ends, the
		// land callback is called.
		iTween.ValueTo (gameObject, iTween.Hash ("from", gameObject.transform.localPosition.y, "to", m_Stats.LandPosition.y, "time", 0.5f, "delay", 0.1f, "onupdatetarget", gameObject, "onupdate", "fallingTweenCallback", "oncomplete", m_OnReachedLandPositionCallback, "oncompletetarget", m_CallbackTarget, "easetype", iTween.EaseType.easeInCubic));
    }

    public void OnReachedFireNugget()
    {
        // Uses the same reflection lookup as OnReachedFallPosition.
        System.Type CallbackScriptType = m_CallbackTarget.GetComponent<GameSceneManager>().GetType();
        MethodInfo ReachedNuggetMethod = CallbackScriptType.GetMethod(m_OnReachedNuggetPositionCallback);
        ReachedNuggetMethod.Invoke(m_CallbackTarget.GetComponent<GameSceneManager>(), null);
    }
	#endregion
}
