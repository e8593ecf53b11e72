// The shared parts the game rests on: the savegame, the message center, the config readers and
// the ring buffer.
using System.Collections.Generic;
using System.IO;
using game;
using UnityEngine;
using Xunit;

public class CoreTests
{
    [Fact]
    public void SavegameRoundTripsSettingsAndSession()
    {
        using (Play play = new Play())
        {
            // Every kind of field is changed from its default: enums, ints, the product list,
            // session lists and block pairs.
            GameSettings settings = Play.settings;
            settings.skin = Skin.Dark;
            settings.soundVolume = Volume.Off;
            settings.handedness = Handedness.Left;
            settings.highScore = 420;
            settings.totalScore = 9000;
            settings.products.Add(ProductType.AdsFree);
            settings.session.score = 77;
            settings.session.board = "10|01";
            settings.session.doubles = 2;
            settings.session.lastMultipliers = new List<int> { 1, 2, 3 };
            settings.session.currentBlock = new Pair<int, int>(2, 1);
            settings.session.enqueuedBlock = new Pair<int, int>(0, 3);
            Play.Find<SavegameManager>().Save();

            Play.Find<SavegameManager>().Load();
            GameSettings loaded = Play.settings;
            // Load must build a new settings object; otherwise the comparisons below would compare
            // an object with itself.
            Assert.NotSame(settings, loaded);
            // Boxed object arrays compare element by element with Equals, so enums, ints and a
            // string can be checked in one assertion.
            Assert.Equal(new object[] { Skin.Dark, Volume.Off, Handedness.Left, 420, 9000, 77, "10|01", 2 },
                         new object[] { loaded.skin, loaded.soundVolume, loaded.handedness, loaded.highScore, loaded.totalScore, loaded.session.score, loaded.session.board, loaded.session.doubles });
            Assert.Equal(new[] { ProductType.AdsFree }, loaded.products);
            Assert.Equal(new[] { 1, 2, 3 }, loaded.session.lastMultipliers);
            // Both block pairs are flattened into one array: current (2, 1), then enqueued (0, 3).
            Assert.Equal(new[] { 2, 1, 0, 3 }, new[] { loaded.session.currentBlock.first, loaded.session.currentBlock.second, loaded.session.enqueuedBlock.first, loaded.session.enqueuedBlock.second });
        }
    }

    /// <summary>
    /// "edited" changes a value but leaves valid XML; "unreadable" replaces the whole file. Each
    /// kind of damage must report its own analytics event.
    /// </summary>
    [Theory]
    [InlineData("edited", "SavegameCorrupted")]
    [InlineData("unreadable", "SavegameLoadFailed")]
    public void BrokenSavegameLoadsAsDefaultsAndIsRewritten(string damage, string analyticsEvent)
    {
        using (Play play = new Play())
        {
            Play.settings.highScore = 500;
            Play.Find<SavegameManager>().Save();
            string text = File.ReadAllText(play.savegamePath);
            // The replace depends on the saved text containing "<highScore>500<". If the format
            // differed, the file would stay intact and the assertions below would fail.
            File.WriteAllText(play.savegamePath, damage == "edited" ? text.Replace("<highScore>500<", "<highScore>99999<") : "not xml");

            Play.Find<SavegameManager>().Load();

            // Both the in-memory settings and the file on disk hold the default, so the damaged
            // file has been overwritten.
            Assert.Equal(0, Play.settings.highScore);
            Assert.Equal(0, play.saved.highScore);
            Assert.Contains("[analytics] event Exception " + analyticsEvent + " label= value=0", play.Lines("focus off"));
        }
    }

    /// <summary>
    /// Records each ScoreUpdatedMessage it receives as "newScore/addedPoints" and returns true.
    /// </summary>
    class Probe
    {
        public List<string> seen = new List<string>();

        public bool Handle(IMessageProvider provider)
        {
            ScoreUpdatedMessage message = provider.GetMessage<ScoreUpdatedMessage>();
            seen.Add(message.newScore + "/" + message.addedPoints);
            return true;
        }
    }

    [Fact]
    public void MessageCenterDispatchesToLiveOwnersWithCleanPooledMessages()
    {
        using (Play play = new Play())
        {
            MessageCenter center = Play.Find<MessageCenter>();
            GameObject first = new GameObject("first");
            GameObject second = new GameObject("second");
            Probe a = new Probe();
            Probe b = new Probe();
            center.Register<ScoreUpdatedMessage>(first, a.Handle);
            center.Register<ScoreUpdatedMessage>(second, b.Handle);

            // A message is only queued when added; handlers see it at the next Engine.Step.
            ScoreUpdatedMessage message = center.AddMessage<ScoreUpdatedMessage>();
            message.newScore = 10;
            message.addedPoints = 4;
            Assert.Empty(a.seen);
            Engine.Step();
            Assert.Equal(new[] { "10/4" }, a.seen);
            Assert.Equal(new[] { "10/4" }, b.seen);

            // After `second` is destroyed and a frame passes, its handler receives nothing more,
            // while `first` still does.
            Object.Destroy(second);
            Engine.Step();
            ScoreUpdatedMessage next = center.AddMessage<ScoreUpdatedMessage>();
            // The message object is pooled and reused, but its fields are reset: newScore reads 0,
            // so `a` records "0/1".
            Assert.Same(message, next);
            Assert.Equal(0, next.newScore);
            next.addedPoints = 1;
            Engine.Step();
            Assert.Equal(new[] { "10/4", "0/1" }, a.seen);
            Assert.Equal(new[] { "10/4" }, b.seen);
        }
    }

    [Fact]
    public void BlockConfigReaderKeepsRepeatedKeysAndDropsGroupsWithoutBucket()
    {
        List<BlockDefGroup> groups = new List<BlockDefGroup>();
        List<BlockDef> blocks = new List<BlockDef>();
        // The JSON repeats the "block" and "group" keys. The reader keeps each occurrence in
        // order, drops block c (empty pattern) and group g2 (no bucket), and skips the unknown
        // name "missing" in g1.
        BlockConfigReader.Read(new TextAsset(@"{
            ""block"": {""name"": ""a"", ""pattern"": [""1""]},
            ""block"": {""name"": ""b"", ""pattern"": [""11"", ""1|1""]},
            ""group"": {""name"": ""g1"", ""blocks"": [""b"", ""missing"", ""a""], ""bucket"": [2, 5]},
            ""group"": {""name"": ""g2"", ""blocks"": [""a""]},
            ""block"": {""name"": ""c"", ""pattern"": []}
        }"), ref groups, ref blocks);

        Assert.Equal(new[] { "a", "b" }, blocks.ConvertAll(b => b.name));
        Assert.Equal(new[] { "11", "1|1" }, blocks[1].patterns);
        BlockDefGroup group = Assert.Single(groups);
        Assert.Equal(new[] { "b", "a" }, group.blocks.ConvertAll(b => b.name));
        Assert.Equal(new[] { 2, 5 }, new[] { group.minBucket, group.maxBucket });
    }

    [Fact]
    public void ColorConfigReaderReadsSixHexDigitsAndMarksOtherLengthsMagenta()
    {
        Dictionary<string, Color32> colors = new Dictionary<string, Color32>();
        // "bad" has seven characters because of the '#', so it is stored as magenta. The "other"
        // section is not read, which leaves two entries.
        ColorConfigReader.Read(new TextAsset(@"{""colors"": {""sky"": ""4FC3F7"", ""bad"": ""#4FC3F7""}, ""other"": {""x"": ""000000""}}"), ref colors);

        Assert.Equal(2, colors.Count);
        // Six hex digits are read as RGB with alpha set to FF.
        Assert.Equal("#4FC3F7FF", colors["sky"].ToString());
        Assert.Equal("#FF00FFFF", colors["bad"].ToString());
    }

    [Fact]
    public void RingBufferOverwritesOldestAndSetKeepsTheLastItems()
    {
        // Capacity three: adding 4 overwrites 1, the oldest value, so index 0 now holds 2.
        RingBuffer<int> buffer = new RingBuffer<int>(3);
        foreach (int value in new[] { 1, 2, 3, 4 })
            buffer.Add(value);
        Assert.Equal(3, buffer.Count);
        Assert.Equal(2, buffer.GetAt(0));
        Assert.Equal(new[] { 2, 3, 4 }, buffer.ToList());

        // Given a five-item list and the count 4, Set keeps the last four items, 6 to 9.
        buffer.Set(new List<int> { 5, 6, 7, 8, 9 }, 4);
        Assert.Equal(new[] { 6, 7, 8, 9 }, buffer.ToList());
    }
}
