/// <summary>
/// The trace buttons of a letter tracing scene: black for each letter's first line, pink for its
/// later lines; the _01 buttons serve the first letter and the _02 buttons every later one.
/// </summary>
[System.Serializable]
public class LetterTraceButtons
{
    public LetterTraceButton m_BlackLetterTraceButton_01;
    public LetterTraceButton m_BlackLetterTraceButton_02;
    public LetterTraceButton m_PinkLetterTraceButton_01;
    public LetterTraceButton m_PinkLetterTraceButton_02;
}
