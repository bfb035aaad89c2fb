/*
 * Picks a random clip from an inspector-filled array; integer Random.Range excludes the upper
 * bound, so every index is reachable.
 */
using UnityEngine;

[System.Serializable]
public class AudioClipList
{
    // --- MEMBER VARIABLES ---
    [SerializeField]
    private AudioClip[] m_AudioClips;

    // --- MEMBER FUNCTIONS ---
    public AudioClip GetRandomAudioClip()
    {
        return m_AudioClips[Random.Range(0, m_AudioClips.Length)];
    }
}
