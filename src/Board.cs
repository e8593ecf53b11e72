/*
 * Keeps the playing grid and settles each drop. Awake creates columns × rows BoardTiles at world
 * positions from GetCellPosition, and Start finds the WaveManager and registers four message
 * handlers. A drop attempt maps each of the block's tile positions to its nearest cell with
 * GetLandingTiles; a valid landing goes through PlaceBlock, which occupies the cells, detects and
 * clears full lines and posts the success message, while any other landing posts
 * DropBlockFailMessage. Highlight messages run the same landing test only to tint cells, and skin
 * and multiplier messages recolour occupied cells from the shared m_skin, m_theme and
 * m_multiplier. GetBoardState and SetBoardState turn the occupancy into text and back.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The grid of BoardTiles, centred on this transform; row 0 is the top row. A dropped block's
/// tiles each land in the nearest cell; when all of them land in empty cells the block is placed,
/// full rows and columns are cleared with waves and flashes, and DropBlockSuccessMessage is sent.
/// </summary>
public class Board : MonoBehaviour
{
    /// <summary>
    /// Read only in Awake to size the grid; changing these later leaves m_tiles at its old size.
    /// </summary>
    public int columns = 8;
    public int rows = 8;

    /// <summary>
    /// Distance between cell centres in world units.
    /// </summary>
    public float cellSize = 0.6f;

    private const char EmptyCell = '0';
    private const char OccupiedCell = '1';
    private const char RowSeparator = '|';

    private Transform m_transform;
    /// <summary>
    /// Indexed [x, y]: column first, then row.
    /// </summary>
    private BoardTile[,] m_tiles;
    /// <summary>
    /// Cells tinted by the last highlight, remembered so the next highlight or drop can untint
    /// them.
    /// </summary>
    private List<BoardTile> m_highlightedTiles = new List<BoardTile>();
    private WaveManager m_waveManager;
    private Theme m_theme;
    private game.Skin m_skin;
    /// <summary>
    /// Multiplier behind the colour of occupied cells; set by SetBoardState and the multiplier
    /// message, and reused when the skin changes.
    /// </summary>
    private int m_multiplier = 1;

    public Vector2 boardSize
    {
        // Example: 8 × 8 cells of 0.6 give a 4.8 by 4.8 board.
        get { return new Vector2(columns * cellSize, rows * cellSize); }
    }

    /// <summary>
    /// One character a cell ('1' occupied, '0' empty), rows from top to bottom separated by '|'.
    /// </summary>
    public string GetBoardState()
    {
        // Example: a 2 × 2 board whose only occupied cell is the top-left one gives "10|00".
        StringBuilder state = new StringBuilder();
        for (int y = 0; y < rows; ++y)
        {
            if (y > 0)
            {
                state.Append(RowSeparator);
            }
            for (int x = 0; x < columns; ++x)
            {
                state.Append(m_tiles[x, y].isOccupied ? OccupiedCell : EmptyCell);
            }
        }
        return state.ToString();
    }

    /// <summary>
    /// Returns false, leaving the board as it was, for a state that does not fit the board.
    /// </summary>
    public bool SetBoardState(string state, game.Skin skin, int multiplier)
    {
        // All checks run before any cell changes, so a rejected state leaves no partly applied
        // board.
        if (string.IsNullOrEmpty(state))
        {
            return false;
        }

        string[] stateRows = state.Split(RowSeparator);
        if (stateRows.Length != rows)
        {
            return false;
        }

        foreach (string stateRow in stateRows)
        {
            if (stateRow.Length != columns)
            {
                return false;
            }
            foreach (char cell in stateRow)
            {
                if (cell != EmptyCell && cell != OccupiedCell)
                {
                    return false;
                }
            }
        }

        // The skin argument only picks this colour; it is not stored in m_skin.
        m_multiplier = multiplier;
        Color color = game.GameContext.colorManager.GetBlockColor(skin, multiplier);
        for (int y = 0; y < rows; ++y)
        {
            for (int x = 0; x < columns; ++x)
            {
                if (stateRows[y][x] == OccupiedCell)
                {
                    m_tiles[x, y].Occupy(color, false);
                }
                else
                {
                    m_tiles[x, y].SetEmpty();
                }
            }
        }

        return true;
    }

    /// <summary>
    /// True when the block's shape fits somewhere on the empty cells.
    /// </summary>
    public bool TestSpaceForBlock(Block block)
    {
        if (block == null)
        {
            return false;
        }

        // Each cell is tried as the anchor for the pattern's top-left corner, and the scan stops
        // at the first fit.
        for (int y = 0; y < rows; ++y)
        {
            for (int x = 0; x < columns; ++x)
            {
                if (FitsAt(block, x, y))
                {
                    return true;
                }
            }
        }

        return false;
    }

    bool FitsAt(Block block, int x, int y)
    {
        for (int i = 0; i < block.tileCount; ++i)
        {
            // Pattern coordinates and anchors are never negative, so only the right and bottom
            // edges need checking.
            int column = x + block.GetTileColumn(i);
            int row = y + block.GetTileRow(i);
            if (column >= columns || row >= rows || !m_tiles[column, row].isEmpty)
            {
                return false;
            }
        }
        return true;
    }

    void Awake()
    {
        m_transform = transform;
        CreateTiles();
    }

    void Start()
    {
        // May stay null; ClearLines and the multiplier handler then skip waves and flashes.
        m_waveManager = FindObjectOfType<WaveManager>();
        RegisterMessages();
    }

    void CreateTiles()
    {
        GameObject prefab = game.GameContext.prefabs.boardTile;
        m_tiles = new BoardTile[columns, rows];

        for (int y = 0; y < rows; ++y)
        {
            for (int x = 0; x < columns; ++x)
            {
                GameObject obj = Instantiate(prefab);
                obj.name = "BoardTile_" + x + "_" + y;
                obj.transform.parent = m_transform;
                obj.transform.position = GetCellPosition(x, y);

                BoardTile tile = obj.GetComponent<BoardTile>();
                tile.SetBoardCoords(x, y);
                m_tiles[x, y] = tile;
            }
        }
    }

    Vector3 GetCellPosition(int x, int y)
    {
        Vector3 origin = m_transform.position;
        Vector2 size = boardSize;
        // Example with the default 8 columns, cell size 0.6 and origin 0: cell (0, 0) is at (-2.1,
        // 2.1) and cell (7, 7) at (2.1, -2.1).
        return new Vector3(origin.x - size.x * 0.5f + (x + 0.5f) * cellSize,
                           origin.y + size.y * 0.5f - (y + 0.5f) * cellSize,
                           origin.z);
    }

    /// <summary>
    /// The cells the block's tiles would land in, or null when one lands off the board, on a
    /// cell that is not empty, or on the same cell as another tile.
    /// </summary>
    List<BoardTile> GetLandingTiles(Block block)
    {
        Vector3 origin = GetCellPosition(0, 0);
        List<BoardTile> tiles = new List<BoardTile>(block.tileCount);

        for (int i = 0; i < block.tileCount; ++i)
        {
            Vector3 position = block.GetTilePosition(i);
            // Inverts GetCellPosition and rounds to the nearest cell, so a tile slightly off a
            // centre still lands. Example with the defaults: x = -1.7 gives (-1.7 + 2.1) / 0.6 ≈
            // 0.67, which is column 1.
            int x = Mathf.RoundToInt((position.x - origin.x) / cellSize);
            int y = Mathf.RoundToInt((origin.y - position.y) / cellSize);
            if (x < 0 || x >= columns || y < 0 || y >= rows)
            {
                return null;
            }

            BoardTile tile = m_tiles[x, y];
            // The Contains check catches two tiles rounding to the same cell.
            if (!tile.isEmpty || tiles.Contains(tile))
            {
                return null;
            }
            tiles.Add(tile);
        }

        // A block with no tiles also counts as a miss.
        return tiles.Count > 0 ? tiles : null;
    }

    Color GetBlockColor(int multiplier)
    {
        return game.GameContext.colorManager.GetBlockColor(m_skin, multiplier);
    }

    void RemoveHighlights()
    {
        foreach (BoardTile tile in m_highlightedTiles)
        {
            // Only empty cells are untinted; cells that became occupied since then keep the colour
            // they were given.
            if (tile.isEmpty)
            {
                tile.RemoveHighlight();
            }
        }
        m_highlightedTiles.Clear();
    }

    void SetOccupiedColor(Color color)
    {
        foreach (BoardTile tile in m_tiles)
        {
            if (tile.isOccupied)
            {
                tile.SetColor(color);
            }
        }
    }

    /// <summary>
    /// Occupies the landing cells, clears every full row and column and reports the drop.
    /// </summary>
    void PlaceBlock(Block block, List<BoardTile> landingTiles)
    {
        // The colour comes from the score manager's current multiplier, not from m_multiplier.
        Color color = GetBlockColor(game.GameContext.scoreManager.multiplier);
        Vector2 center = Vector2.zero;
        // Starts at the lowest float so the first landing cell always raises it.
        float top = float.MinValue;

        foreach (BoardTile tile in landingTiles)
        {
            tile.Occupy(color, true);
            center += tile.position;
            top = Mathf.Max(top, tile.position.y);
        }
        // GetLandingTiles returns null rather than an empty list, so this never divides by zero.
        center /= landingTiles.Count;

        List<List<BoardTile>> fullRows = new List<List<BoardTile>>();
        List<List<BoardTile>> fullColumns = new List<List<BoardTile>>();
        // Lines are checked after the new cells are occupied, so the dropped block completes them.
        for (int y = 0; y < rows; ++y)
        {
            AddIfFull(fullRows, GetLine(0, y, 1, 0, columns));
        }
        for (int x = 0; x < columns; ++x)
        {
            AddIfFull(fullColumns, GetLine(x, 0, 0, 1, rows));
        }

        // Both lists are complete before either call empties a cell, so a cell where a full row
        // crosses a full column is cleared in both.
        ClearLines(fullRows, game.Orientation.Horizontal, color);
        ClearLines(fullColumns, game.Orientation.Vertical, color);

        game.DropBlockSuccessMessage message = game.GameContext.messageDispatcher.AddMessage<game.DropBlockSuccessMessage>();
        message.blockTileCount = landingTiles.Count;
        message.numHorizontalLines = fullRows.Count;
        message.numVerticalLines = fullColumns.Count;
        message.numClearedLines = fullRows.Count + fullColumns.Count;
        message.blockCenterPosition = center;
        // The highest landing cell's centre plus half a cell is its top edge.
        message.blockTopCenterPosition = new Vector2(center.x, top + cellSize * 0.5f);

        // The block goes back to the pool only after the message holds everything it needs from
        // the landing.
        block.MakeAvailableForReuse();
    }

    List<BoardTile> GetLine(int x, int y, int stepX, int stepY, int length)
    {
        List<BoardTile> line = new List<BoardTile>(length);
        for (int i = 0; i < length; ++i)
        {
            // Rows are read with step (1, 0) from (0, y) and columns with step (0, 1) from (x, 0).
            line.Add(m_tiles[x + i * stepX, y + i * stepY]);
        }
        return line;
    }

    static void AddIfFull(List<List<BoardTile>> lines, List<BoardTile> line)
    {
        foreach (BoardTile tile in line)
        {
            if (!tile.isOccupied)
            {
                return;
            }
        }
        lines.Add(line);
    }

    /// <summary>
    /// Runs a wave along each line and a flash over it; the cells are emptied once every full line
    /// has been found, so a cell shared by a row and a column counts for both.
    /// </summary>
    void ClearLines(List<List<BoardTile>> lines, game.Orientation orientation, Color color)
    {
        foreach (List<BoardTile> line in lines)
        {
            if (m_waveManager != null)
            {
                m_waveManager.GetWave().Activate(line, color);
                // The flash is centred at the midpoint between the line's first and last cells.
                Vector2 center = (line[0].position + line[line.Count - 1].position) * 0.5f;
                m_waveManager.GetWaveFlash().Activate(center, orientation);
            }
        }

        // Cells are emptied in a second pass, after every line's wave has been started.
        foreach (List<BoardTile> line in lines)
        {
            foreach (BoardTile tile in line)
            {
                tile.SetEmpty();
            }
        }
    }

    void RegisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;
        if (messageCenter != null)
        {
            messageCenter.Register<game.DropBlockAttemptMessage>(this, HandleDropBlockAttemptMessage);
            messageCenter.Register<game.HighlightBoardMessage>(this, HandleHighlightBoardMessage);
            messageCenter.Register<game.SkinChangedMessage>(this, HandleSkinChangedMessage);
            messageCenter.Register<game.MultiplierUpdatedMessage>(this, HandleMultiplierUpdatedMessage);
        }
    }

    void DeregisterMessages()
    {
        MessageCenter messageCenter = game.GameContext.messageCenter;
        if (messageCenter != null)
        {
            messageCenter.Deregister<game.DropBlockAttemptMessage>(this);
            messageCenter.Deregister<game.HighlightBoardMessage>(this);
            messageCenter.Deregister<game.SkinChangedMessage>(this);
            messageCenter.Deregister<game.MultiplierUpdatedMessage>(this);
        }
    }

    /// <summary>
    /// An attempt without a block (a touch that picked nothing) is ignored.
    /// </summary>
    bool HandleDropBlockAttemptMessage(game.IMessageProvider provider)
    {
        Block block = provider.GetMessage<game.DropBlockAttemptMessage>().block;
        if (block == null)
        {
            return true;
        }

        // Any highlight from dragging is removed before the drop is judged, whether it succeeds or
        // fails.
        RemoveHighlights();

        List<BoardTile> landingTiles = GetLandingTiles(block);
        if (landingTiles != null)
        {
            PlaceBlock(block, landingTiles);
        }
        else
        {
            game.DropBlockFailMessage message = game.GameContext.messageDispatcher.AddMessage<game.DropBlockFailMessage>();
            message.block = block;
        }

        return true;
    }

    bool HandleHighlightBoardMessage(game.IMessageProvider provider)
    {
        Block block = provider.GetMessage<game.HighlightBoardMessage>().block;

        RemoveHighlights();

        List<BoardTile> landingTiles = block != null ? GetLandingTiles(block) : null;
        if (landingTiles != null)
        {
            // Before any SkinChangedMessage has arrived, the theme is looked up from m_skin.
            Theme theme = m_theme != null ? m_theme : game.GameContext.themeManager.GetTheme(m_skin);
            foreach (BoardTile tile in landingTiles)
            {
                tile.Highlight(theme.boardHighlightColor);
            }
            m_highlightedTiles.AddRange(landingTiles);
        }

        return true;
    }

    bool HandleSkinChangedMessage(game.IMessageProvider provider)
    {
        game.SkinChangedMessage message = provider.GetMessage<game.SkinChangedMessage>();
        m_skin = message.skin;
        m_theme = message.theme;

        foreach (BoardTile tile in m_tiles)
        {
            tile.SetEmptySprite(m_theme.emptyBoardTile);
        }
        // Recolours with the stored m_multiplier so the new skin's colour matches the current
        // multiplier.
        SetOccupiedColor(GetBlockColor(m_multiplier));

        return true;
    }

    bool HandleMultiplierUpdatedMessage(game.IMessageProvider provider)
    {
        m_multiplier = provider.GetMessage<game.MultiplierUpdatedMessage>().newMultiplier;
        Color color = GetBlockColor(m_multiplier);
        SetOccupiedColor(color);
        if (m_waveManager != null)
        {
            // Waves take the same colour as the occupied cells.
            m_waveManager.SetWaveColor(color);
        }

        return true;
    }
}
