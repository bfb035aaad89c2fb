using System.Collections.Generic;

/// <summary>
/// Every level of the game, in the order of the game data file.
/// </summary>
public class GameData
{
    // --- MEMBER VARIABLES ---
    private List<LevelData> m_LevelDataList = new List<LevelData>();

    // --- PROPERTIES ---
    public List<LevelData> LevelDataList
    {
        get { return m_LevelDataList; }
    }

    public int NumLevels
    {
        get { return m_LevelDataList.Count; }
    }
}
