using UnityEngine;

/// <summary>
/// Singleton owner of the game's progress object, built and loaded in Awake from the game data.
/// Reset wipes User storage and rebuilds the object. The level-to-unlock value lives directly in
/// User, and the remaining methods mark levels unlocked or complete in bulk.
/// </summary>
public class SaveDataManager : MonoSingleton<SaveDataManager>
{
    // --- MEMBER VARIABLES ---
    private HairyPhonicsSaveData    m_SaveData = null;
    private int                     m_nLevelToUnlock;

    // --- PROPERTIES ---
    public HairyPhonicsSaveData SaveData
    {
        get { return m_SaveData; }
        set { m_SaveData = value;  }
    }

    // --- MEMBER FUNCTIONS ---
    protected SaveDataManager()
    {
    }

    void Awake()
    {
        m_SaveData = new HairyPhonicsSaveData();
        m_SaveData.Load();
    }

	public void Reset()
	{
		// Storage is reset before the new object loads from it; Load then reopens level 0's
		// tracing.
		User.ResetData();
		m_SaveData = new HairyPhonicsSaveData ();
		m_SaveData.Load ();
	}

    public int LevelToUnlock
    {
        get 
        {
            // Not cached; each get reads storage and each set saves at once.
            return User.GetInt("currentLevelToUnlock"); 
        }
        
        set
        {
            User.SetInt("currentLevelToUnlock", value);
            User.Save();
        }
    }

    public void UnlockAllLevels()
    {
        // The last level ends up unlocked but not marked complete.
        CompleteAllButLastLevel();

        int nNumLevels = GameDataManager.Instance.GameData.NumLevels;
        for (int i = 0; i < nNumLevels; i++)
        {
            m_SaveData.UnlockTraceActivity(i);
            m_SaveData.UnlockGameActivity(i);
        }

        m_SaveData.Save();
    }
    /// <summary>
    /// Every setter calls Save, so this writes to storage many times.
    /// </summary>
    public void CompleteAllButLastLevel()
    {
        int nNumLevels = GameDataManager.Instance.GameData.NumLevels;
        for (int i = 0; i < nNumLevels - 1; i++)
        {
            m_SaveData.UnlockTraceActivity(i);
            for (int j = 0; j < m_SaveData.GetNumTraceActivities(i); j++)
            {
                m_SaveData.SetTraceActivityComplete(i, j);
            }
            m_SaveData.UnlockGameActivity(i);
            m_SaveData.SetGameActivityComplete(i);
        }

        m_SaveData.Save();
    }

    public bool IsEveryGameComplete()
    {
        // With zero levels the loop never runs and the result is true.
        for (int i = 0; i < GameDataManager.Instance.GameData.NumLevels; i++)
        {
            if (!m_SaveData.IsGameComplete(i))
            {
                return false;
            }
        }

        return true;
    }
}
