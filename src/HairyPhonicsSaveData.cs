/*
 * Keeps the save progress of every level as one LevelSaveData each, sized from GameDataManager's
 * level list when constructed. Load reads each level, then makes sure level 0's tracing is
 * unlocked. Mutators forward to the level, which writes itself to storage at once. Each per-level
 * method checks only the upper bound of the index, logs an error when it is too large and returns
 * a neutral value (nothing, false or -1).
 */
using UnityEngine;

public class HairyPhonicsSaveData : ISaveData 
{
    // --- MEMBER VARIABLES ---
    private static readonly string LEVEL_UNLOCKED_KEY_PREFIX = "level_";

    private int m_nNumLevels = -1;
    private LevelSaveData[] m_LevelSaveDataList = null;

    // --- MEMBER FUNCTIONS ---
    public HairyPhonicsSaveData()
    {
        // The game data must already be loaded; the level count and each level's trace-flag array
        // size come from it here and do not change later.
        GameData gameData = GameDataManager.Instance.GameData;

        m_nNumLevels = gameData.LevelDataList.Count;
        m_LevelSaveDataList = new LevelSaveData[m_nNumLevels];

        for (int i = 0; i < m_LevelSaveDataList.Length; i++)
        {
            int nNumTraceActivities = gameData.LevelDataList[i].PhonicList.Count;
            m_LevelSaveDataList[i] = new LevelSaveData(i, nNumTraceActivities);
        }
    }

    // --- ISaveData ---
    public void Load()
    {
        for (int i = 0; i < m_LevelSaveDataList.Length; i++)
        {
            m_LevelSaveDataList[i].Load();
        }

        // Level 0 must exist; unlocking it here also saves that level, so progress read from empty
        // storage still has level 0's tracing open.
        if (!m_LevelSaveDataList[0].IsTraceUnlocked)
        {
            m_LevelSaveDataList[0].UnlockTraceActivity();
        }
    }

    public void Save()
    {
        for (int i = 0; i < m_LevelSaveDataList.Length; i++)
        {
            m_LevelSaveDataList[i].Save();
        }
    }

    public void Delete()
    {
        for (int i = 0; i < m_LevelSaveDataList.Length; i++)
        {
            m_LevelSaveDataList[i].Delete();
        }
        // LevelSaveData.Delete only clears memory, so only level 0 is written back here; the other
        // levels' cleared flags reach storage on the next Save.
        m_LevelSaveDataList[0].UnlockTraceActivity();
    }

    private string GetLevelPlayerPrefKey(int nLevelIndex)
    {
        return LEVEL_UNLOCKED_KEY_PREFIX + nLevelIndex.ToString("00");
    }

    // Trace activities
    public void UnlockTraceActivity(int nLevelIndex)
    {
        // A negative index passes this check and throws from the array access.
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            return;
        }

        m_LevelSaveDataList[nLevelIndex].UnlockTraceActivity();
    }

    public void SetTraceActivityComplete(int nLevelIndex, int nTraceActivityIndex)
    {
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            return;
        }

        m_LevelSaveDataList[nLevelIndex].SetTraceActivityComplete(nTraceActivityIndex);
    }

    public int GetNumTraceActivities(int nLevelIndex)
    {
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            // -1 makes counting loops, such as the one in CompleteAllButLastLevel, run zero times.
            return -1;
        }

        return m_LevelSaveDataList[nLevelIndex].NumTraceActivities;
    }

    // Game activities
    public void UnlockGameActivity(int nLevelIndex)
    {
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            return;
        }

        m_LevelSaveDataList[nLevelIndex].UnlockGameActivity();
    }

    public void SetGameActivityComplete(int nLevelIndex)
    {
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            return;
        }

        m_LevelSaveDataList[nLevelIndex].SetGameActivityComplete();
    }

    // Load/Save
    public bool IsTraceUnlocked(int nLevelIndex)
    {
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            return false;
        }

        return m_LevelSaveDataList[nLevelIndex].IsTraceUnlocked;
    }

    public bool IsTraceComplete(int nLevelIndex, int nTraceIndex)
    {
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            return false;
        }

        return m_LevelSaveDataList[nLevelIndex].IsTraceComplete(nTraceIndex);
    }

    public bool AreAllTraceActivitiesComplete(int nLevelIndex)
    {
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            return false;
        }

        // The count comes from LevelSaveData.Load, so a level with no trace activities reports
        // true.
        for (int i = 0; i < m_LevelSaveDataList[nLevelIndex].NumTraceActivities; i++)
        { 
            if ( !m_LevelSaveDataList[nLevelIndex].IsTraceComplete(i) )
            {
                 return false;
            }
        }

        return true;
    }

    public bool IsGameUnlocked(int nLevelIndex)
    {
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            return false;
        }

        return m_LevelSaveDataList[nLevelIndex].IsGameUnlocked;
    }

    public bool IsGameComplete(int nLevelIndex)
    {
        if (nLevelIndex >= m_LevelSaveDataList.Length)
        {
            Debug.LogError("Level index out of range!");
            return false;
        } 

        return m_LevelSaveDataList[nLevelIndex].IsGameComplete;
    }
}
