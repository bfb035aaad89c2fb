using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton that loads the game data in Awake. The letter block data is parsed first, because the
/// game data parser is given the dictionary that it fills.
/// </summary>
public class GameDataManager : MonoSingleton<GameDataManager>
{
    // --- MEMBER VARIABLES ---
    private GameData m_GameData = null;

    // --- PROPERTIES ---
    public GameData GameData
    {
        get { return m_GameData; }
    }

    // --- MEMBER FUNCTIONS ---
    protected GameDataManager()
    {
    }

    void Awake()
    {
        Dictionary<string, LetterBlockData> letterBlockDataList = new Dictionary<string, LetterBlockData>();
        LetterBlockDataParser letterBlockDataParser = new LetterBlockDataParser("Data/GameData/letter_block_data", letterBlockDataList);
        letterBlockDataParser.Parse();

        GameDataParser gameDataParser = new GameDataParser("Data/GameData/hp1_game_data", letterBlockDataList);
        gameDataParser.Parse();

        m_GameData = gameDataParser.GameData;
    }
}
