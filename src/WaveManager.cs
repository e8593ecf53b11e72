using System.Collections.Generic;
using UnityEngine;

public class WaveManager : MonoBehaviour
{
    /// <summary>
    /// Both the wave pool and the flash pool start with this many instances.
    /// </summary>
    const int WaveCount = 12;

    List<Wave> m_waves;
    GameObjectPool m_pool;

    readonly string WavePoolName = "Wave";
    readonly string FlashPoolName = "Flash";

    public Wave GetWave()
    {
        GameObject gameObject = m_pool.GetGameObject(WavePoolName);
        return gameObject.GetComponent<Wave>();
    }

    public WaveFlash GetWaveFlash()
    {
        GameObject gameObject = m_pool.GetGameObject(FlashPoolName);
        return gameObject.GetComponent<WaveFlash>();
    }

    public void SetWaveColor(Color color)
    {
        // Only waves in use are recoloured; idle pooled waves get their color again in Activate.
        List<PoolObject> waves = m_pool.GetPoolObjects(WavePoolName);

        for (int i = 0; i < waves.Count; i++)
        {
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
        GameObject gameObject = Instantiate(game.GameContext.prefabs.wave);
        gameObject.name = WavePoolName;
        gameObject.transform.parent = transform;
        // The template stays inactive so it never shows or runs; the pool works from it.
        gameObject.SetActive(false);

        m_pool.CreatePool(WavePoolName, gameObject, transform, WaveCount, 48, null);
    }

    void CreateFlashes()
    {
        GameObject gameObject = Instantiate(game.GameContext.prefabs.waveFlash);
        gameObject.name = FlashPoolName;
        gameObject.transform.parent = transform;
        gameObject.SetActive(false);

        m_pool.CreatePool(FlashPoolName, gameObject, transform, WaveCount, 48, null);
    }
}
