/*
 * Holds one level's progress: whether tracing is unlocked, a completion flag per trace activity,
 * and whether the game is unlocked and complete. Each flag is stored as a User bool under a key
 * made from a prefix and the two-digit level index. Load takes the trace count from the game data
 * rather than storage. Every mutator sets its flag and then calls Save, which rewrites all of the
 * level's keys and flushes User.
 */
using UnityEngine;

public class LevelSaveData : ISaveData
{
    // --- MEMBER VARIABLES ---
    private const string TRACE_ACTIVITY_UNLOCKED_KEY_PREFIX = "trace_";
    private const string NUM_TRACE_ACTIVITY_KEY_PREFIX = "num_trace_activities_";
    private const string TRACE_ACTIVITY_COMPLETE_KEY_PREFIX = "trace_complete_";
    private const string GAME_ACTIVITY_UNLOCKED_KEY_PREFIX = "game_";
    private const string GAME_ACTIVITY_COMPLETE_KEY_PREFIX = "game_complete_";

    private bool    m_bTraceUnlocked = false;
    private bool[]  m_bTraceCompleteList = null;
    private bool    m_bGameUnlocked = false;
    public bool    m_bGameComplete = false;

    private int     m_nLevelIndex = -1;
    /// <summary>
    /// Stays -1 until Load, so Save, Delete and SetTraceActivityComplete skip or reject trace flags
    /// before then.
    /// </summary>
    private int     m_nNumTraceActivities = -1;

    public LevelSaveData(int nLevelIndex, int nNumTraceActivities)
    {
        m_nLevelIndex = nLevelIndex;
        // The array is sized by the caller; the count Load reads from game data must not exceed
        // this length.
        m_bTraceCompleteList = new bool[nNumTraceActivities];
    }

    // --- PROPERTIES ---
    public bool IsTraceUnlocked
    {
        get { return m_bTraceUnlocked; }
    }

    public int NumTraceActivities
    {
        get { return m_nNumTraceActivities; }
    }

    public bool IsTraceComplete(int nTraceIndex)
    {
        // Bounds come from the array length, not the loaded count; a negative index throws.
        if (nTraceIndex >= m_bTraceCompleteList.Length)
        {
            Debug.LogWarning("Index out of range!");
            return false;
        }

        return m_bTraceCompleteList[nTraceIndex];
    }

    public bool IsGameUnlocked
    {
        get { return m_bGameUnlocked; }
    }

    public bool IsGameComplete
    {
        get { return m_bGameComplete; }
    }
   
    // --- ISaveData ---
    public void Load()
    {
        string strTraceUnlocked = GetTracePlayerPrefKey();
        m_bTraceUnlocked = User.GetBool(strTraceUnlocked);

        // Curently the number of sub activities is not saved
        m_nNumTraceActivities = GameDataManager.Instance.GameData.LevelDataList[m_nLevelIndex].PhonicList.Count;

        for (int i = 0; i < m_nNumTraceActivities; i++)
        {
            // For level 2 and trace 5 the key is "trace_complete_02_05", distinct from the unlock
            // key "trace_02".
            strTraceUnlocked = GetTraceCompletePlayerPrefKey(i);
            m_bTraceCompleteList[i] = User.GetBool(strTraceUnlocked);
        }

        strTraceUnlocked = GetGamePlayerPrefKey();
        m_bGameUnlocked = User.GetBool(strTraceUnlocked);

        strTraceUnlocked = GetGameCompletePlayerPrefKey();
        m_bGameComplete = User.GetBool(strTraceUnlocked);
    }

    public void Save()
    {
        string strTraceUnlocked = GetTracePlayerPrefKey();
        User.SetBool(strTraceUnlocked, m_bTraceUnlocked);

        for (int i = 0; i < m_nNumTraceActivities; i++)
        {
            strTraceUnlocked = GetTraceCompletePlayerPrefKey(i);
            User.SetBool(strTraceUnlocked, m_bTraceCompleteList[i]);
        }

        strTraceUnlocked = GetGamePlayerPrefKey();
        User.SetBool(strTraceUnlocked, m_bGameUnlocked);

        strTraceUnlocked = GetGameCompletePlayerPrefKey();
        User.SetBool(strTraceUnlocked, m_bGameComplete);

        User.Save();
    }

    /// <summary>
    /// Only memory is cleared; storage changes on the next Save.
    /// </summary>
    public void Delete()
    {
        m_bTraceUnlocked = false;

        for (int i = 0; i < m_nNumTraceActivities; i++)
        {
            m_bTraceCompleteList[i] = false;
        }

        m_bGameUnlocked = false;
        m_bGameComplete = false;
    }

    private string GetTracePlayerPrefKey()
    {
        // Level 3 gives "trace_03"; the "00" format pads to two digits, but longer indices keep
        // all their digits.
        return TRACE_ACTIVITY_UNLOCKED_KEY_PREFIX + m_nLevelIndex.ToString("00");
    }

    private string GetNumTraceActivitiesPlayerPrefKey()
    {
        return NUM_TRACE_ACTIVITY_KEY_PREFIX + m_nLevelIndex.ToString("00");
    }

    private string GetTraceCompletePlayerPrefKey(int nTraceActivityIndex)
    {
        return TRACE_ACTIVITY_COMPLETE_KEY_PREFIX + m_nLevelIndex.ToString("00") + "_" + nTraceActivityIndex.ToString("00");
    }

    private string GetGamePlayerPrefKey()
    {
        return GAME_ACTIVITY_UNLOCKED_KEY_PREFIX + m_nLevelIndex.ToString("00");
    }

    private string GetGameCompletePlayerPrefKey()
    {
        return GAME_ACTIVITY_COMPLETE_KEY_PREFIX + m_nLevelIndex.ToString("00");
    }

    public void UnlockTraceActivity()
    {
        m_bTraceUnlocked = true;
        string strTraceUnlocked = GetTracePlayerPrefKey();
        // Save below writes this key again along with every other flag of the level.
        User.SetBool(strTraceUnlocked, true);
        Save();
    }

    public void SetTraceActivityComplete(int nTraceIndex)
    {
        // Only the upper bound is checked; before Load the count is -1, so every index is
        // rejected.
        if (nTraceIndex >= m_nNumTraceActivities)
        {
            Debug.LogError("Invalid trace activity index " + nTraceIndex);
            return;
        }

        m_bTraceCompleteList[nTraceIndex] = true;
        Save();
    }

    public void UnlockGameActivity()
    {
        m_bGameUnlocked = true;
        Save();
    }

    public void SetGameActivityComplete()
    {
        m_bGameComplete = true;
        Save();
    }
}
