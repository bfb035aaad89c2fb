/*
 * Plays a named idle animation on track 1 again and again with random gaps, and plays a random
 * clip each time it starts. StartIdleAnimation queues a "still" pose and then the first idle. Each
 * completion queues the next idle until StopIdleAnimation sets a flag, which takes effect at the
 * following completion. Start reads the idle's duration, which GetDelay adds to its random range.
 */
using UnityEngine;

public class IdleAnimationController : MonoBehaviour 
{
	[SerializeField] private AudioClipList m_AudioClipList;

	[SerializeField] private string m_IdleAnimationName;
	/// <summary>
	/// -1 means the first idle also uses a random delay from GetDelay.
	/// </summary>
	[SerializeField] private float m_InitialDelay;
	[SerializeField] private float m_MinDelay;
	[SerializeField] private float m_MaxDelay;

    /// <summary>
    /// Used only when loopSound is false, so that the clip plays on the first idle start only.
    /// </summary>
    bool soundPLayed;

	[SerializeField] private SkeletonAnimation m_SkeletonAnimation;
	private Spine.TrackEntry m_CurrentTrackEntry;

	/// <summary>
	/// Read and cleared at the next completion, so a later StartIdleAnimation can loop again.
	/// </summary>
	private bool m_bStop = false;

	private float m_fIdleAnimDuration;
	[SerializeField] private bool loopSound = true;

	// Use this for initialization
	void Start () 
	{
		// Get duration of idle anim
		var skeleton = m_SkeletonAnimation.skeleton;
		var skeletonData = skeleton.data;
		Spine.Animation idleAnim = skeletonData.FindAnimation(m_IdleAnimationName);
		if (idleAnim == null)
		{
			// If the animation is missing, the duration stays 0 and delays use only the min and
			// max.
			Debug.LogError("Idle anim not found - check setup!");
			return;
		}
		m_fIdleAnimDuration = idleAnim.Duration;
	}

	// Update is called once per frame
	void Update () 
	{

	}

	public void StartIdleAnimation()
	{
		float fStartDelay = (m_InitialDelay == -1.0f) ? GetDelay() : m_InitialDelay;
        m_SkeletonAnimation.state.AddAnimation(1, "still", false, 0);
        m_CurrentTrackEntry = m_SkeletonAnimation.state.AddAnimation(1, m_IdleAnimationName, false, fStartDelay);
		m_CurrentTrackEntry.Start += OnAnimationStarted;
		m_CurrentTrackEntry.Complete += OnAnimationComplete;
	}

	public void StopIdleAnimation()
	{
		m_bStop = true;
	}

	private float GetDelay()
	{
		// e.g. min 2, max 5 and an idle of 1.5 seconds give a delay between 3.5 and 6.5 seconds.
		return Random.Range(m_MinDelay + m_fIdleAnimDuration, m_MaxDelay + m_fIdleAnimDuration);
	}

	void OnAnimationComplete(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Unsubscribes from the finished entry before any handlers are attached to the next one.
		m_CurrentTrackEntry.Start -= OnAnimationStarted;
		m_CurrentTrackEntry.Complete -= OnAnimationComplete;

		if (m_bStop)
		{
			m_CurrentTrackEntry = null;
			m_bStop = false;
		}
		else
		{
			m_CurrentTrackEntry = state.AddAnimation(trackIndex, m_IdleAnimationName, false, GetDelay());

			m_CurrentTrackEntry.Start += OnAnimationStarted;
			m_CurrentTrackEntry.Complete += OnAnimationComplete;
		}
	}

	public void OnAnimationStarted(Spine.AnimationState state, int trackIndex)
	{
		if (loopSound) {
			SoundManager.PlaySFX(m_AudioClipList.GetRandomAudioClip());
		} else {
			if (!soundPLayed) {
				SoundManager.PlaySFX (m_AudioClipList.GetRandomAudioClip ());
				soundPLayed = true;
			}
		}
	}
}
