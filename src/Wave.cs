/*
 * Runs a ripple along a pooled set of child WaveTiles: Activate places and colors one tile per
 * board tile and starts the first, each tile's next event starts its successor, and the last
 * active tile's end event turns all tiles off and frees the object for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wave : MonoBehaviour
{
    List<WaveTile> m_tiles;
    PoolObject m_poolObject;

    public void Activate(List<BoardTile> boardTiles, Color color)
    {
        // boardTiles must hold at least one entry and no more than m_tiles does, since it indexes
        // m_tiles directly and then starts m_tiles[0].
        for (int count = boardTiles.Count, i = 0; i < count; i++)
        {
            m_tiles[i].Activate(color, boardTiles[i].position);
        }

        m_tiles[0].Wave();
    }

    public void SetColor(Color color)
    {
        for (int count = m_tiles.Count, i = 0; i < count; i++)
        {
            m_tiles[i].SetColor(color);
        }
    }

    void Deactivate()
    {
        for (int count = m_tiles.Count, i = 0; i < count; i++)
        {
            m_tiles[i].Deactivate();
        }

        m_poolObject.isAvailableForReuse = true;
    }

    void OnNextWaveTile(WaveTile waveTile)
    {
        if (waveTile.index < m_tiles.Count - 1 && m_tiles[waveTile.index + 1].isActive)
        {
            m_tiles[waveTile.index + 1].Wave();
        }
    }

    void OnEndWaveTile(WaveTile waveTile)
    {
        // True for the final active tile of the chain: with three of five tiles activated, tile 2
        // ending finds tile 3 inactive and releases the wave.
        if ((waveTile.index < m_tiles.Count - 1 && !m_tiles[waveTile.index + 1].isActive) || waveTile.index == m_tiles.Count - 1)
        {
            Deactivate();
        }
    }

    void Awake()
    {
        m_poolObject = GetComponent<PoolObject>();

        m_tiles = new List<WaveTile>();
        m_tiles.AddRange(GetComponentsInChildren<WaveTile>());

        for (int i = 0; i < m_tiles.Count; i++)
        {
            m_tiles[i].index = i;
            m_tiles[i].nextAnimationHandler += OnNextWaveTile;
            m_tiles[i].endAnimationHandler += OnEndWaveTile;
        }
    }
}
