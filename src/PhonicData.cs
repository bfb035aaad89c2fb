/// <summary>
/// One phonic of a level: its name, its letter block and its tracing file. PhonicIndex is its
/// position in the level.
/// </summary>
public class PhonicData
{
    // --- MEMBER VARIABLES ---
    private string m_PhonicName;
    private int m_LetterBlockIndex;
    private string m_TraceFileName;
    private int m_PhonicIndex;

    // --- PROPERTIES ---
    public string PhonicName { get { return m_PhonicName; } set { m_PhonicName = value; } }
    public int LetterBlockIndex { get { return m_LetterBlockIndex; } set { m_LetterBlockIndex = value; } }
    public string TraceFileName { get { return m_TraceFileName; } set { m_TraceFileName = value; } }
    public int PhonicIndex { get { return m_PhonicIndex; } set { m_PhonicIndex = value; } }
}
