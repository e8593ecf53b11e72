using UnityEngine;

/// put on GameObject that need to persist during scene transition
public class PersistentObject : MonoBehaviour
{
    // Singleton instance
    static PersistentObject m_instance;
    
    /// <summary>
    /// The static field is shared by every PersistentObject, so across all scenes only the first
    /// one to run Start survives.
    /// </summary>
    void Start()
    {
        // keep alive during scene change
        if (m_instance == null)
        {
            m_instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Later copies, such as the one in a reloaded scene, are destroyed.
            Destroy(gameObject);
        }
    }
}
