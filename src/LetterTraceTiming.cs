/// <summary>
/// Pauses, in seconds, of the feedback after a traced line, letter or phonic.
/// </summary>
[System.Serializable]
public class LetterTraceTiming
{
    public float m_PauseBeforeParticles;
    public float m_PauseBeforeSound;
    public float m_PauseBeforeLoadLevel;
}
