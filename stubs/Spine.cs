// Stand-in for the Spine runtime for Unity (spine-unity, which can't be had here): a skeleton
// animation component whose tracks play, queue and complete named animations in game time, with
// only the members the game's scripts call. The skeleton art is missing, so every skeleton holds a
// placeholder in which each named animation exists and lasts one second; nothing is posed or drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    public Spine.Skeleton skeleton;
    public Spine.AnimationState state;
    public string initialSkinName;

    // Both exist as soon as the component does, before Awake; the state reads durations from the
    // skeleton's data.
    public SkeletonAnimation()
    {
        skeleton = new Spine.Skeleton(new Spine.SkeletonData());
        state = new Spine.AnimationState(skeleton.data);
    }

    private void Update()
    {
        state.Update(Time.deltaTime);
    }
}

namespace Spine
{
    public class Skeleton
    {
        public SkeletonData data;

        public Skeleton(SkeletonData data)
        {
            this.data = data;
        }
    }

    /// <summary>A placeholder: every named animation exists and lasts one second.</summary>
    public class SkeletonData
    {
        public const float PlaceholderDuration = 1f;

        private readonly Dictionary<string, Animation> m_Animations = new Dictionary<string, Animation>();

        /// <summary>The same Animation object each time for a name; null for no name.</summary>
        public Animation FindAnimation(string animationName)
        {
            if (string.IsNullOrEmpty(animationName))
            {
                return null;
            }
            Animation animation;
            if (!m_Animations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, PlaceholderDuration);
                m_Animations[animationName] = animation;
            }
            return animation;
        }
    }

    public class Animation
    {
        public string name;
        public float duration;

        public Animation(string name, float duration)
        {
            this.name = name;
            this.duration = duration;
        }

        public float Duration { get { return duration; } }

        /// <summary>Poses are the renderer's, and there is none: nothing to do.</summary>
        public void Apply(Skeleton skeleton, float lastTime, float time, bool loop, List<Event> events)
        {
        }
    }

    public class Event
    {
    }

    /// <summary>
    /// Each track has a current entry and a queue. A queued entry starts once the entry before it
    /// has played its delay, or, for a delay of 0 or less, once that entry reaches its end; on an
    /// empty track it starts after its delay.
    /// </summary>
    public class AnimationState
    {
        public delegate void StartEndDelegate(AnimationState state, int trackIndex);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        // Frame times are summed in floats, so ends are met within this margin.
        private const float EPSILON = 1e-4f;

        private sealed class Track
        {
            public TrackEntry current;
            public readonly List<TrackEntry> queue = new List<TrackEntry>();
            // Time since an entry was queued on the empty track.
            public float waitTime;
        }

        private readonly SkeletonData m_Data;
        private readonly List<Track> m_Tracks = new List<Track>();

        public AnimationState(SkeletonData data)
        {
            m_Data = data;
        }

        /// <summary>Replaces the track's entry and clears its queue; the new entry starts now.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Track track = GetTrack(trackIndex);
            TrackEntry entry = NewEntry(animationName, loop, 0f);
            track.queue.Clear();
            track.current = entry;
            entry.RaiseStart(this, trackIndex);
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            Track track = GetTrack(trackIndex);
            TrackEntry entry = NewEntry(animationName, loop, delay);
            if (track.current == null && track.queue.Count == 0)
            {
                track.waitTime = 0f;
            }
            track.queue.Add(entry);
            return entry;
        }

        public void Update(float delta)
        {
            // Handlers may add tracks, so the count is read each time round.
            for (int i = 0; i < m_Tracks.Count; i++)
            {
                UpdateTrack(i, delta);
            }
        }

        private void UpdateTrack(int trackIndex, float delta)
        {
            Track track = m_Tracks[trackIndex];
            if (track.current != null)
            {
                track.current.time += delta;
                RaiseCompletes(track, trackIndex, track.current);
            }
            else
            {
                track.waitTime += delta;
            }

            // Handlers may change the track while being raised, so its state is read afresh each
            // time round.
            while (track.queue.Count > 0)
            {
                TrackEntry next = track.queue[0];
                TrackEntry previous = track.current;
                float elapsed = previous != null ? previous.time : track.waitTime;
                float threshold;
                if (previous == null)
                {
                    threshold = Math.Max(next.delay, 0f);
                }
                else
                {
                    threshold = next.delay > 0f ? next.delay : previous.animation.duration;
                }
                if (elapsed < threshold - EPSILON)
                {
                    break;
                }
                track.queue.RemoveAt(0);
                track.current = next;
                next.time = Math.Max(elapsed - threshold, 0f);
                next.RaiseStart(this, trackIndex);
                if (track.current == next)
                {
                    RaiseCompletes(track, trackIndex, next);
                }
            }
        }

        /// <summary>A looping entry completes every duration, a non-looping one once.</summary>
        private void RaiseCompletes(Track track, int trackIndex, TrackEntry entry)
        {
            float duration = entry.animation.duration;
            if (entry.loop)
            {
                if (duration <= 0f)
                {
                    return;
                }
                while (track.current == entry && entry.loopCount < (int)Math.Floor((entry.time + EPSILON) / duration))
                {
                    entry.loopCount++;
                    entry.RaiseComplete(this, trackIndex, entry.loopCount);
                }
            }
            else if (entry.loopCount == 0 && entry.time >= duration - EPSILON)
            {
                entry.loopCount = 1;
                entry.RaiseComplete(this, trackIndex, 1);
            }
        }

        private Track GetTrack(int trackIndex)
        {
            if (trackIndex < 0)
            {
                throw new ArgumentOutOfRangeException("trackIndex");
            }
            while (m_Tracks.Count <= trackIndex)
            {
                m_Tracks.Add(new Track());
            }
            return m_Tracks[trackIndex];
        }

        private TrackEntry NewEntry(string animationName, bool loop, float delay)
        {
            Animation animation = m_Data.FindAnimation(animationName);
            if (animation == null)
            {
                throw new ArgumentException("Animation not found: " + animationName);
            }
            return new TrackEntry(animation, loop, delay);
        }
    }

    public class TrackEntry
    {
        internal readonly Animation animation;
        internal readonly bool loop;
        internal readonly float delay;
        // Seconds played since it became current, and completions raised so far.
        internal float time;
        internal int loopCount;

        public event AnimationState.StartEndDelegate Start;
        public event AnimationState.CompleteDelegate Complete;

        internal TrackEntry(Animation animation, bool loop, float delay)
        {
            this.animation = animation;
            this.loop = loop;
            this.delay = delay;
        }

        internal void RaiseStart(AnimationState state, int trackIndex)
        {
            AnimationState.StartEndDelegate handler = Start;
            if (handler != null)
            {
                handler(state, trackIndex);
            }
        }

        internal void RaiseComplete(AnimationState state, int trackIndex, int count)
        {
            AnimationState.CompleteDelegate handler = Complete;
            if (handler != null)
            {
                handler(state, trackIndex, count);
            }
        }
    }
}
