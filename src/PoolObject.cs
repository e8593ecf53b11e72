using UnityEngine;

/// put on GameObject that need to be pooled (see GameObjectPool)
public class PoolObject : MonoBehaviour
{
	bool m_isAvailableForReuse = true;
	public bool isAvailableForReuse
	{
		// Counts as available only when the flag is set and the object is inactive. An inactive
		// parent also makes activeInHierarchy false.
		get { return m_isAvailableForReuse && !gameObject.activeInHierarchy; }
		set
		{
			m_isAvailableForReuse = value;
			// Releasing the object deactivates it, and claiming it activates it.
			gameObject.SetActive(!value);
		}
	}
}
