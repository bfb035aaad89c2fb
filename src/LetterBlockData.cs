/// <summary>
/// One letter block, looked up by LetterBlockId when the words are parsed.
/// </summary>
public class LetterBlockData
{
    // --- MEMBER VARIABLES ---
    private string m_LetterBlockId;
    private string m_Name;
    private string m_Image;
    private string m_HighlightedImage;
    private string m_SoundId;

    // --- PROPERTIES ---
    public string LetterBlockId { get { return m_LetterBlockId; } set { m_LetterBlockId = value; } }
    public string Name { get { return m_Name; } set { m_Name = value; } }
    public string Image { get { return m_Image; } set { m_Image = value; } }
    public string HighlightedImage { get { return m_HighlightedImage; } set { m_HighlightedImage = value; } }
    public string SoundId { get { return m_SoundId; } set { m_SoundId = value; } }
}
