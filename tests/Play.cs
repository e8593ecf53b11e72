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

    public Play(string folder = null)
    {
        this.folder = folder ?? Path.Combine(Path.GetTempPath(), "blocks-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(this.folder);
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

    /// Plays to the game scene with the given board (rows top to bottom, '#' occupied).
    public Play GameWithBoard(params string[] rows)
    {
        Do("press OnPlayButtonPressed", "wait 1");
        Find<Board>().SetBoardState(string.Join("|", rows).Replace('#', '1').Replace('.', '0'), settings.skin, 1);
        return this;
    }

    public void Dispose()
    {
        Engine.Reset();
        Engine.output = Console.WriteLine;
        Directory.Delete(folder, true);
        Assert.DoesNotContain(log, line => line.StartsWith("[exception]"));
    }
}
