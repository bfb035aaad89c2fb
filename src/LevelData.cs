/*
 * Holds one level as the game data describes it: scenery names, the letter block colour, the
 * phonics and the words. Most values go in through setters. The word list is instead created empty
 * here and reached through a getter, and the two public fields are set directly. PhonicList stays
 * null until it is assigned.
 */
using System.Collections.Generic;

/// <summary>
/// One level: its scenery, its phonics and the words spelled with them. The bookend overlays stay
/// null unless the data names them.
/// </summary>
public class LevelData
{
    // --- MEMBER VARIABLES ---
    public bool silentEndings;
    /// <summary>
    /// Starts as an empty list, so code that reads it needs no null check; silentEndings defaults
    /// to false.
    /// </summary>
    public List<TwoPartWordData> twoPartTranslations = new List<TwoPartWordData>();

    private List<WordData> m_WordList = new List<WordData>();
    private int m_LevelIndex;
    private string m_LetterBlockColour;
    private string m_HairySkeleton;
    private string m_BackgroundImage;
    private string m_LeftBookend;
    private string m_RightBookend;
    private string m_LeftBookendOverlay;
    private string m_RightBookendOverlay;
    private string m_HairySled;
    private List<PhonicData> m_PhonicList;

    // --- PROPERTIES ---
    public int LevelIndex { get { return m_LevelIndex; } set { m_LevelIndex = value; } }
    public string LetterBlockColour { get { return m_LetterBlockColour; } set { m_LetterBlockColour = value; } }
    public string HairySkeleton { get { return m_HairySkeleton; } set { m_HairySkeleton = value; } }
    public string BackgroundImage { get { return m_BackgroundImage; } set { m_BackgroundImage = value; } }
    public string LeftBookend { get { return m_LeftBookend; } set { m_LeftBookend = value; } }
    public string RightBookend { get { return m_RightBookend; } set { m_RightBookend = value; } }
    public string LeftBookendOverlay { get { return m_LeftBookendOverlay; } set { m_LeftBookendOverlay = value; } }
    public string RightBookendOverlay { get { return m_RightBookendOverlay; } set { m_RightBookendOverlay = value; } }
    public string HairySled { get { return m_HairySled; } set { m_HairySled = value; } }

    // Null until the parser makes it.
    public List<PhonicData> PhonicList { get { return m_PhonicList; } set { m_PhonicList = value; } }

    /// <summary>
    /// A read-only property over the list made at construction, so callers add words to this same
    /// list rather than replacing it.
    /// </summary>
    public List<WordData> WordList
    {
        get { return m_WordList; }
    }
}
