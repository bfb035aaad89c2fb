/*
 * Counts down m_TimerLength seconds from Awake and then loads m_SceneToLoad once through
 * LevelLoader.
 */
using UnityEngine;

public class LogoSceneManager : MonoBehaviour {
    
    #region serialized fields
    
    [SerializeField]
    private float m_TimerLength;
    
    #endregion // end of serialized fields
    
    private float m_fTimeRemaining;
    
    [SerializeField]
    private string m_SceneToLoad;
    
    void Awake() {
        m_fTimeRemaining = m_TimerLength;
    }
    
    // Use this for initialization
    void Start () {
    }
    
    // Update is called once per frame
    void Update () {
        if(m_fTimeRemaining > 0) {
            m_fTimeRemaining -= Time.deltaTime;
            
            // Clamping to zero fails the outer check from then on, so the load fires only once.
            if(m_fTimeRemaining < 0) {
                m_fTimeRemaining = 0;
                
                LevelLoader.LoadLevel(m_SceneToLoad);
            }
        }
    }
}
