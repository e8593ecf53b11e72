/*
 * Builds a block from its pattern and drives its look while it is picked, moved and dropped. Awake
 * calls BuildTiles only when the pattern is already set; BuildTiles makes one tile per '1',
 * positions it with GetLocalPosition so the shape is centred on the block's transform, and adds a
 * hidden tail at the bottom edge. The tile list keeps pattern order, and the board reads each
 * tile's pattern cell or world position through the index accessors. MakeAvailableForReuse undoes
 * scale, tweens, outline, sorting layer and tail before flagging the pool object as free.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pooled block built from its pattern: one tile (prefabs.blockTile) for every '1' of the
/// pattern, rows from top to bottom separated by '|', centred on the block, plus a tail
/// (prefabs.blockTileTail) that the pick area shows on one side.
/// </summary>
public class Block : MonoBehaviour
{
    public int id;
    public string pattern;

    /// <summary>
    /// Distance between tile centres at scale 1, in world units.
    /// </summary>
    public float tileSize = 1.0f;

    public int groupIndex { get; set; }
    public int variationIndex { get; set; }

    private class Tile
    {
        public GameObject gameObject;
        public SpriteRenderer fill;
        public SpriteRenderer outline;
        public int column;
        public int row;
    }

    private Transform m_transform;
    private PoolObject m_poolObject;
    /// <summary>
    /// Filled row by row from the top, and left to right within a row, so tile index i matches the
    /// i-th '1' read in that order.
    /// </summary>
    private List<Tile> m_tiles = new List<Tile>();
    private BlockTileTail m_tail;
    /// <summary>
    /// Width of the widest pattern row; shorter rows simply end early and leave their right-hand
    /// cells without tiles.
    /// </summary>
    private int m_columns;
    private int m_rows;
    /// <summary>
    /// Sorting layer of the first tile's fill as built, or "Default" for a pattern with no '1';
    /// ResetSortingLayer returns every renderer to it.
    /// </summary>
    private string m_defaultSortingLayer;
    private bool m_showOutline;

    public Vector3 position
    {
        get { return m_transform.position; }
        set { m_transform.position = value; }
    }

    public BlockTileTail tail
    {
        get { return m_tail; }
    }

    public int tileCount { get { return m_tiles.Count; } }
    public int columns { get { return m_columns; } }
    public int rows { get { return m_rows; } }

    /// <summary>
    /// Height of the block at its current scale.
    /// </summary>
    public float blockHeightUnits
    {
        // Example: 3 pattern rows, tileSize 1 and scale 0.5 give 1.5 world units.
        get { return m_rows * tileSize * m_transform.localScale.y; }
    }

    public bool showOutline
    {
        get
        {
            return m_showOutline;
        }
        set
        {
            m_showOutline = value;
            foreach (Tile tile in m_tiles)
            {
                // A tile has no outline when its prefab has no child object, so those tiles are
                // skipped.
                if (tile.outline != null)
                {
                    tile.outline.enabled = value;
                }
            }
        }
    }

    /// <summary>
    /// Pattern column of a tile, 0 at the left.
    /// </summary>
    public int GetTileColumn(int index)
    {
        return m_tiles[index].column;
    }

    /// <summary>
    /// Pattern row of a tile, 0 at the top.
    /// </summary>
    public int GetTileRow(int index)
    {
        return m_tiles[index].row;
    }

    public Vector3 GetTilePosition(int index)
    {
        return m_tiles[index].gameObject.transform.position;
    }

    public void SetScale(float scale)
    {
        m_transform.localScale = Vector3.one * scale;
    }

    public void SetTileScale(float scale)
    {
        foreach (Tile tile in m_tiles)
        {
            tile.gameObject.transform.localScale = Vector3.one * scale;
        }
    }

    public void TweenPosition(Vector3 target, float duration, LeanTweenType tweenType)
    {
        LeanTween.move(gameObject, target, duration).setEase(tweenType);
    }

    public void TweenScale(float scale, float duration)
    {
        LeanTween.scale(gameObject, Vector3.one * scale, duration);
    }

    public void TweenTileScale(float scale, float duration)
    {
        foreach (Tile tile in m_tiles)
        {
            LeanTween.scale(tile.gameObject, Vector3.one * scale, duration);
        }
    }

    public void CancelTween()
    {
        // Clears the tweens started by TweenPosition, TweenScale and TweenTileScale, which run on
        // the block and on each tile object.
        LeanTween.cancel(gameObject);
        foreach (Tile tile in m_tiles)
        {
            LeanTween.cancel(tile.gameObject);
        }
    }

    /// <summary>
    /// Colours the tiles and their outlines, and the tail when asked.
    /// </summary>
    public void SetColor(Color color, Color outlineColor, bool colorTail)
    {
        foreach (Tile tile in m_tiles)
        {
            tile.fill.color = color;
            if (tile.outline != null)
            {
                tile.outline.color = outlineColor;
            }
        }

        if (colorTail && m_tail != null)
        {
            m_tail.SetColor(color);
        }
    }

    public void SetSortingLayer(string sortingLayerName)
    {
        // Passing true also reaches inactive renderers, such as a hidden tail, so they are on the
        // right layer when shown again.
        foreach (SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>(true))
        {
            spriteRenderer.sortingLayerName = sortingLayerName;
        }
    }

    public void ResetSortingLayer()
    {
        SetSortingLayer(m_defaultSortingLayer);
    }

    /// <summary>
    /// Back to the pool, at full scale with no tween, outline or tail.
    /// </summary>
    public void MakeAvailableForReuse()
    {
        // Tweens are cancelled first so that a running tween cannot overwrite the scale reset that
        // follows.
        CancelTween();
        showOutline = false;
        SetScale(1.0f);
        SetTileScale(1.0f);
        ResetSortingLayer();
        if (m_tail != null)
        {
            m_tail.Hide();
        }
        // Flagged last, after every reset, so a block handed out again starts from full scale with
        // no outline and no tail.
        m_poolObject.isAvailableForReuse = true;
    }

    void Awake()
    {
        m_transform = transform;
        m_poolObject = GetComponent<PoolObject>();

        // Templates are made before their pattern is set; only pooled copies get tiles.
        if (!string.IsNullOrEmpty(pattern))
        {
            BuildTiles();
        }
    }

    void BuildTiles()
    {
        Prefabs prefabs = game.GameContext.prefabs;
        string[] patternRows = pattern.Split('|');

        m_rows = patternRows.Length;
        m_columns = 0;
        foreach (string patternRow in patternRows)
        {
            m_columns = Mathf.Max(m_columns, patternRow.Length);
        }

        // Assigning Transform.parent keeps the child's world scale, so under a scaled block each
        // tile would get an inverse local scale; building at scale 1 avoids that, and the saved
        // scale is put back at the end.
        Vector3 scale = m_transform.localScale;
        m_transform.localScale = Vector3.one;

        for (int row = 0; row < m_rows; ++row)
        {
            // Only this row's own length is walked; any character other than '1' leaves a gap.
            for (int column = 0; column < patternRows[row].Length; ++column)
            {
                if (patternRows[row][column] != '1')
                {
                    continue;
                }

                Tile tile = new Tile();
                tile.gameObject = Instantiate(prefabs.blockTile);
                tile.gameObject.name = "Tile_" + column + "_" + row;
                tile.gameObject.transform.parent = m_transform;
                tile.gameObject.transform.localPosition = GetLocalPosition(column, row);
                tile.fill = tile.gameObject.GetComponent<SpriteRenderer>();
                // The outline is the first child's SpriteRenderer when the tile prefab has a
                // child.
                tile.outline = tile.gameObject.transform.childCount > 0 ? tile.gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>() : null;
                tile.column = column;
                tile.row = row;
                m_tiles.Add(tile);
            }
        }

        m_defaultSortingLayer = m_tiles.Count > 0 ? m_tiles[0].fill.sortingLayerName : "Default";

        GameObject tailObject = Instantiate(prefabs.blockTileTail);
        tailObject.transform.parent = m_transform;
        // Places the tail at the bottom edge of the block: with 3 rows and tileSize 1 it sits at
        // local y -1.5.
        tailObject.transform.localPosition = new Vector3(0.0f, -m_rows * tileSize * 0.5f, 0.0f);
        m_tail = tailObject.GetComponent<BlockTileTail>();
        m_tail.Hide();

        m_transform.localScale = scale;
        // Runs the property setter so every outline renderer starts disabled.
        showOutline = false;
    }

    /// <summary>
    /// Centres the pattern on the block, x growing right and y growing up. Example with 3 columns,
    /// 2 rows and tileSize 1: column 0, row 0 gives (-1, 0.5); column 2, row 1 gives (1, -0.5).
    /// </summary>
    Vector3 GetLocalPosition(int column, int row)
    {
        return new Vector3((column - (m_columns - 1) * 0.5f) * tileSize,
                           ((m_rows - 1) * 0.5f - row) * tileSize,
                           0.0f);
    }
}
