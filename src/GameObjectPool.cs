using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named pools of clones of a template object. A clone is available while its PoolObject says so;
/// GetGameObject claims one (activating it), makes a new clone while the pool is under its maximum,
/// and returns null once the pool is exhausted.
/// </summary>
public class GameObjectPool : MonoBehaviour
{
    private class Pool
    {
        public GameObject template;
        public Transform parent;
        public int maxSize;
        public List<PoolObject> objects = new List<PoolObject>();
    }

    private Dictionary<string, Pool> m_pools = new Dictionary<string, Pool>();

    public void CreatePool(string poolName, GameObject template, Transform parent, int initialSize, int maxSize, Action<GameObject> onCreate = null)
    {
        Pool pool = new Pool();
        pool.template = template;
        pool.parent = parent;
        pool.maxSize = maxSize;
        m_pools[poolName] = pool;

        for (int i = 0; i < initialSize && i < maxSize; ++i)
        {
            CreateObject(poolName, pool);
        }
    }

    public GameObject GetGameObject(string poolName)
    {
        Pool pool;
        if (!m_pools.TryGetValue(poolName, out pool))
        {
            return null;
        }

        foreach (PoolObject poolObject in pool.objects)
        {
            if (poolObject.isAvailableForReuse)
            {
                poolObject.isAvailableForReuse = false;
                return poolObject.gameObject;
            }
        }

        if (pool.objects.Count < pool.maxSize)
        {
            PoolObject poolObject = CreateObject(poolName, pool);
            poolObject.isAvailableForReuse = false;
            return poolObject.gameObject;
        }

        return null;
    }

    public List<PoolObject> GetPoolObjects(string poolName)
    {
        Pool pool;
        return m_pools.TryGetValue(poolName, out pool) ? pool.objects : new List<PoolObject>();
    }

    private PoolObject CreateObject(string poolName, Pool pool)
    {
        GameObject obj = Instantiate(pool.template);
        obj.name = poolName + "_" + pool.objects.Count;
        obj.transform.parent = pool.parent;

        PoolObject poolObject = obj.GetComponent<PoolObject>();
        if (poolObject == null)
        {
            poolObject = obj.AddComponent<PoolObject>();
        }

        // Clones start released (inactive) until claimed.
        poolObject.isAvailableForReuse = true;
        pool.objects.Add(poolObject);

        return poolObject;
    }
}
