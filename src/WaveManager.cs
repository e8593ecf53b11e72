/*
 * Owns the object pools for waves and flashes: Awake clones the wave and flash prefabs from the
 * game context into disabled templates and registers one pool for each, GetWave and GetWaveFlash
 * hand out pooled instances, and SetWaveColor recolors only the waves currently in use.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaveManager : MonoBehaviour
{
    const int WaveCount = 12;

    List<Wave> m_waves;
    GameObjectPool m_pool;

    readonly string WavePoolName = "Wave";
    readonly string FlashPoolName = "Flash";

    public Wave GetWave()
    {
        GameObject waveObject = m_pool.GetGameObject(WavePoolName);
        return waveObject.GetComponent<Wave>();
    }

    public WaveFlash GetWaveFlash()
    {
        GameObject flashObject = m_pool.GetGameObject(FlashPoolName);
        return flashObject.GetComponent<WaveFlash>();
    }

    public void SetWaveColor(Color color)
    {
        List<PoolObject> waves = m_pool.GetPoolObjects(WavePoolName);

        for (int i = 0; i < waves.Count; i++)
        {
            // Pooled waves still marked available are idle, so only waves that have not yet
            // released themselves through Deactivate get the new color.
            if (!waves[i].isAvailableForReuse)
            {
                Wave wave = waves[i].GetComponent<Wave>();

                if (wave != null)
                {
                    wave.SetColor(color);
                }
            }
        }
    }

    void Awake()
    {
        m_pool = GetComponent<GameObjectPool>();

        CreateWaves();
        CreateFlashes();
    }

    void CreateWaves()
    {
        // The pool is built from this disabled child copy rather than from the prefab asset
        // itself.
        GameObject template = Instantiate(game.GameContext.prefabs.wave);
        template.name = WavePoolName;
        template.transform.parent = transform;
        template.SetActive(false);

        m_pool.CreatePool(WavePoolName, template, transform, WaveCount, 48, null);
    }

    void CreateFlashes()
    {
        GameObject template = Instantiate(game.GameContext.prefabs.waveFlash);
        template.name = FlashPoolName;
        template.transform.parent = transform;
        template.SetActive(false);

        m_pool.CreatePool(FlashPoolName, template, transform, WaveCount, 48, null);
    }
}
