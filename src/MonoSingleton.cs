using UnityEngine;

/// <summary>
/// Gives one instance of T: the one already in the scene, else a new GameObject named after T with T
/// added. The instance is kept across scene loads.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    // --- MEMBER VARIABLES ---
    private static T m_Instance = null;

    // --- PROPERTIES ---
    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType(typeof(T)) as T;

                if (m_Instance == null)
                {
                    m_Instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }

                DontDestroyOnLoad(m_Instance.gameObject);
            }

            return m_Instance;
        }
    }
}
