using System.Collections.Generic;

/// <summary>
/// One word of a level, with its letter blocks in spelling order.
/// </summary>
public class WordData
{
    // --- MEMBER VARIABLES ---
    private List<LetterBlockData> m_LetterBlockList = new List<LetterBlockData>();
    private string m_Word;
    private string m_Image;
    private string m_SoundId;

    // --- PROPERTIES ---
    public string Word { get { return m_Word; } set { m_Word = value; } }
    public string Image { get { return m_Image; } set { m_Image = value; } }
    public string SoundId { get { return m_SoundId; } set { m_SoundId = value; } }

    public List<LetterBlockData> LetterBlockList
    {
        get { return m_LetterBlockList; }
    }
}
