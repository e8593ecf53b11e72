// Test helper: one game started from the Loader scene by the host, in a savegame folder of its own,
// with every line the game prints collected.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Play : IDisposable
{
    public readonly List<string> log = new List<string>();
    public readonly string folder;
    public GameHost host;

    public Play()
    {
        folder = Path.Combine(Path.GetTempPath(), "blocks-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Engine.output = log.Add;
        Start();
    }

    /// Starts the game again from Loader, as a new launch with the same savegame.
    public void Start()
    {
        host = new GameHost(folder, 1);
        host.Start();
    }

    public Play Do(params string[] commands)
    {
        foreach (string command in commands)
            host.Execute(command);
        return this;
    }

    /// Lines printed by the commands.
    public List<string> Lines(params string[] commands)
    {
        int mark = log.Count;
        Do(commands);
        return log.Skip(mark).ToList();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    public static game.GameSettings settings { get { return game.GameContext.gameSettings; } }

    public string savegamePath { get { return Path.Combine(folder, "savegame.xml"); } }

    /// The settings as written in the savegame file.
    public game.GameSettings saved
    {
        get
        {
            using (FileStream stream = File.OpenRead(savegamePath))
                return ((game.Savegame)new System.Xml.Serialization.XmlSerializer(typeof(game.Savegame)).Deserialize(stream)).gameSettings;
        }
    }

    public static void SetRows(params string[] rows)
    {
        Assert.True(Find<Board>().SetBoardState(string.Join("|", rows).Replace('#', '1').Replace('.', '0'), settings.skin, 1));
    }

    /// Row 0 and column 0 full but for the cells the block fills when its top-left is at 0,0.
    public static string[] RowAndColumnFor(Block block)
    {
        char[][] rows = Enumerable.Range(0, 8).Select(y => Enumerable.Range(0, 8).Select(x => x == 0 || y == 0 ? '#' : '.').ToArray()).ToArray();
        for (int i = 0; i < block.tileCount; i++)
            rows[block.GetTileRow(i)][block.GetTileColumn(i)] = '.';
        return rows.Select(r => new string(r)).ToArray();
    }

    /// A saved round whose "11" block fits only at 0,0, after which the next block ("111") has no room.
    public void StartWithRoomForOneDrop(int score = 5)
    {
        // Holes where (x + 2y) % 5 == 0 never touch; (1,0) pairs with (0,0) for the "11" block.
        string[] rows = Enumerable.Range(0, 8).Select(y => new string(Enumerable.Range(0, 8).Select(x => (x + 2 * y) % 5 == 0 || (x == 1 && y == 0) ? '0' : '1').ToArray())).ToArray();
        game.GameSettings settings = Play.settings;
        settings.session.score = score;
        settings.session.blocks = 4;
        settings.session.board = string.Join("|", rows);
        settings.session.currentBlock = new game.Pair<int, int>(0, 1);
        settings.session.enqueuedBlock = new game.Pair<int, int>(1, 0);
        Find<SavegameManager>().Save();
        Start();
    }

    public void Dispose()
    {
        Engine.Reset();
        Engine.output = Console.WriteLine;
        Directory.Delete(folder, true);
        Assert.DoesNotContain(log, line => line.StartsWith("[exception]"));
    }
}
