/*
 * Holds the current level, phonic and win flag in one shared instance, so scenes can pass game
 * state through GameManager.Instance. NextLevel walks the level list owned by GameDataManager, and
 * GetTWoPartTranslation searches the current level's data.
 */
using UnityEngine;

/// <summary>
/// This script manages the events which happen in the game
/// </summary>
public class GameManager : MonoSingleton<GameManager>
{
    #region Member Variables
    private LevelData m_CurrentLevel    = null;
    private PhonicData m_CurrentPhonic  = null;

    private bool m_bIsGameWon = false;
    #endregion

    /// <summary>
    /// Protected, so code outside this class and its subclasses cannot create one with new.
    /// </summary>
    protected GameManager()
    {
    }

    #region MonoBehaviour Functions
    /// <summary>
    /// Use this for initialization.
    /// </summary>
    private void Awake ()
    {
        
    }

    /// <summary>
    /// Start is called just before any of the Update methods is called the first time.
    /// </summary>
    private void Start ()
    {
        
    }
    /// <summary>
    /// Update is called once per frame
    /// </summary>
    private void Update ()
    {
        
    }
    #endregion

    #region Getters n Setters

    public LevelData CurrentLevel 
    {
        get
        {
            return m_CurrentLevel;
        }
        set
        {
            m_CurrentLevel = value;
        }
    }

    public PhonicData CurrentPhonic
    {
        get
        {
            return m_CurrentPhonic;
        }
        set
        {
            m_CurrentPhonic = value;
        }
    }

    public bool IsGameWon
    {
        get
        {
            return m_bIsGameWon;
        }
        set
        {
            m_bIsGameWon = value;
        }
    }

    /// <summary>
    /// Uses LevelIndex plus one as a position in LevelDataList. With no current level it first
    /// makes the first list entry current, so reading this property can change CurrentLevel.
    /// Example: with 5 levels and LevelIndex 4, index 5 is not below 5, so null comes back at the
    /// last level.
    /// </summary>
    public LevelData NextLevel
    {
        get
        {
            if (m_CurrentLevel == null)
            {
                m_CurrentLevel = GameDataManager.Instance.GameData.LevelDataList[0];
            }

            int nCurLevel = m_CurrentLevel.LevelIndex;
            int nNumLevels = GameDataManager.Instance.GameData.NumLevels;

            nCurLevel++;

            if (nCurLevel < nNumLevels)
            {
                return GameDataManager.Instance.GameData.LevelDataList[nCurLevel];
            }
            else
            {
                return null;
            }
        }
    }
    #endregion

    #region Public Functions

    /// <summary>
    /// Scans the current level's twoPartTranslations in order and returns the sound of the first
    /// entry whose block equals key, or an empty string when none matches.
    /// </summary>
    public string GetTWoPartTranslation(string key)
    {
        foreach (TwoPartWordData data in m_CurrentLevel.twoPartTranslations)
        {
            if (data.block == key)
            {
                return data.sound;
            }
        }

        return string.Empty;
    }
    #endregion
}
