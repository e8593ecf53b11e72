// The round: blocks from the config, dragging and dropping, clearing lines, the boost meter, game
// over, the saved session and handedness; then the rules they rest on.
using System;
using System.IO;
using System.Linq;
using game;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a fresh Play, so every test starts with its own empty savegame folder and a new
/// host. The properties below look the components up on every read, so after a drop, a restart or a
/// scene change they name whatever objects exist at that moment.
/// </summary>
public class RoundTests
{
    /// <summary>
    /// The pick area's block, re-read on each access. It changes after every successful drop and is
    /// null while the block is being dragged.
    /// </summary>
    static Block current { get { return Play.Find<BlockPickArea>().currentBlock; } }
    static Block preview { get { return Play.Find<BlockPreview>().currentBlock; } }
    static Board board { get { return Play.Find<Board>(); } }
    static ScoreManager scores { get { return Play.Find<ScoreManager>(); } }

    /// <summary>
    /// Uses the same "|" separator that Play.SetRows joins with. In the host's rows '#' is an
    /// occupied cell, '.' an empty one and '+' a highlighted one. The tests turn '#' into '1' and
    /// '.' into '0' to compare it with the saved board string.
    /// </summary>
    static string Rows()
    {
        return string.Join("|", GameHost.BoardRows(board));
    }

    /// <summary>
    /// The host works out the screen point at which the block's top-left tile lands on the given
    /// column and row. Invariant formatting writes decimals with '.' whatever the current culture.
    /// </summary>
    static string TouchAt(string phase, Block block, int column, int row)
    {
        Vector2 point = GameHost.TouchPointFor(block, column, row);
        return FormattableString.Invariant($"{phase} {point.x} {point.y}");
    }

    /// <summary>
    /// A "down" at the pick area's screen position, which starts dragging the current block. It is
    /// internal so that ScreenTests can use it too.
    /// </summary>
    internal static string PickAreaTouch()
    {
        Vector3 point = Camera.main.WorldToScreenPoint(Play.Find<BlockPickArea>().transform.position);
        return FormattableString.Invariant($"down {point.x} {point.y}");
    }

    static int Count(string text, char c)
    {
        return text.Count(x => x == c);
    }

    [Fact]
    public void ARoundStartsWithAConfigBlockAndPreviewsTheNext()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            Block next = preview;

            // The pattern is searched for with its quotes, so "11" does not match inside "111".
            Assert.Contains("\"" + current.pattern + "\"", File.ReadAllText(Scenes.DataPath("blocks.json")));
            // Peek(0) is the head of the queue, the same block the preview shows.
            Assert.Same(next, Play.Find<BlockQueue>().Peek(0));
            Assert.Equal("Open", Play.Find<TouchCircle>().GetComponent<Animator>().currentStateName);

            // Both areas reach from the board down to the top of the banner.
            Assert.Equal(Play.Find<BlockPickArea>().areaSize.y, Play.Find<BlockPreview>().areaSize.y, 4);

            // The board is still empty, so placing at column 2, row 2 succeeds and the previewed
            // block moves into the pick area.
            play.Do("drop 2 2");
            Assert.Same(next, current);
        }
    }

    [Fact]
    public void DraggingHighlightsAndDroppingPlacesOrSendsTheBlockBack()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            Block block = current;
            int tiles = block.tileCount;
            // The 0.6 s wait lets the pick-up finish before the move. The highlight should then
            // cover exactly the block's tile count.
            play.Do(PickAreaTouch(), "wait 0.6", TouchAt("move", block, 2, 2));
            Assert.Equal(tiles, Count(Rows(), '+'));
            // BoardRows is indexed as [row][column], and each tile is offset from the 2,2 origin.
            for (int i = 0; i < tiles; i++)
                Assert.Equal('+', GameHost.BoardRows(board)[2 + block.GetTileRow(i)][2 + block.GetTileColumn(i)]);

            // Lines returns only what is printed from the "up" onward, so the sound check cannot
            // match earlier output.
            var lines = play.Lines(TouchAt("up", block, 2, 2), "wait 0.1");
            Assert.Equal(tiles, Count(Rows(), '#'));
            Assert.Equal(0, Count(Rows(), '+'));
            // A drop that clears no line scores one point per tile, so a 3-tile block gives score
            // 3 and a floating "+3".
            Assert.Equal(tiles, scores.score);
            Assert.Equal(tiles.ToString(), Play.Find<UIHud>().scoreLabel.text);
            Assert.Contains(Play.Find<FloatingScoreContainer>().floatingScores, f => f.label.enabled && f.label.text == "+" + tiles);
            Assert.Contains("[sound] dropSuccess volume 0.70", lines);
            Assert.NotSame(block, current);

            // On an occupied cell, then off the board: back to the pick area.
            Block second = current;
            string before = Rows();
            // Places the second block so that its tile 0 lands on the first block's tile 0, which
            // is already occupied. For example, if the first block's tile 0 is at column 0 and the
            // second's is at column 1, then column = 2 + 0 - 1 = 1, and the tile lands on 1 + 1 =
            // 2.
            int column = 2 + block.GetTileColumn(0) - second.GetTileColumn(0);
            int row = 2 + block.GetTileRow(0) - second.GetTileRow(0);
            // The second drop puts the origin at column -4, off the left edge of the board. Both
            // failed drops must leave the board, the score and the current block unchanged.
            foreach (string drop in new[] { "drop " + column + " " + row, "drop -4 2" })
            {
                lines = play.Lines(drop, "wait 0.5");
                Assert.Contains("[sound] dropFail volume 0.70", lines);
                Assert.Same(second, current);
                Assert.Equal(Play.Find<BlockPickArea>().transform.position, second.position);
                Assert.Equal(before, Rows());
                Assert.Equal(tiles, scores.score);
            }
        }
    }

    [Fact]
    public void ARowAndAColumnClearTogetherAndFeedTheBoostMeter()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            int tiles = current.tileCount;
            // Row 0 and column 0 are full except for the block's own cells, so dropping at 0,0
            // completes one row and one column together.
            Play.SetRows(Play.RowAndColumnFor(current));

            var lines = play.Lines("drop 0 0");
            Assert.Equal(0, Count(Rows(), '#'));
            Assert.Contains("[sound] clearLine volume 0.90", lines);
            // 40 is the default score for two lines at multiplier 1, as
            // LineScoresFollowTheDefaultsTimesTheMultiplier shows. A 4-tile block would give 4 +
            // 40 = 44.
            Assert.Equal(tiles + 40, scores.score);
            Assert.Equal(2, scores.multiplier);
            Assert.Equal(1, scores.doubles);
            Assert.Equal(2f, Play.Find<BoostManager>().boostValue);
            GameObjectPool pool = Play.Find<WaveManager>().GetComponent<GameObjectPool>();
            // Each cleared line takes one Wave and one Flash from the pool, so two lines keep two
            // of each in use.
            Assert.Equal(2, pool.GetPoolObjects("Wave").Count(p => !p.isAvailableForReuse));
            Assert.Equal(2, pool.GetPoolObjects("Flash").Count(p => !p.isAvailableForReuse));

            // At 2.7 s the meter has not begun to drain and the effects are back in the pool. Half
            // a second later it has drained a little below 2.
            play.Do("wait 2.7");
            Assert.Equal(2f, Play.Find<BoostManager>().boostValue);
            Assert.Equal(0, pool.GetPoolObjects("Wave").Count(p => !p.isAvailableForReuse));
            Assert.Equal(0, pool.GetPoolObjects("Flash").Count(p => !p.isAvailableForReuse));
            play.Do("wait 0.5");
            Assert.InRange(Play.Find<BoostManager>().boostValue, 1.9f, 1.9999f);

            // Three more double clears fill the meter: the multiplier is boosted to 7.
            for (int i = 0; i < 3; i++)
            {
                // The board is refilled for whichever block is current now, since every drop
                // brings in a new block.
                Play.SetRows(Play.RowAndColumnFor(current));
                lines = play.Lines("drop 0 0");
            }
            Assert.Contains("[sound] boost volume 1.00", lines);
            Assert.Equal(7, scores.multiplier);
            Assert.Equal(0f, Play.Find<BoostManager>().boostValue);
        }
    }

    [Fact]
    public void TheSessionIsSavedOnFocusLossOrMenuAndRestoredAtTheNextStart()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            Play.SetRows(Play.RowAndColumnFor(current));
            // The first drop clears row 0 and column 0, and the second places a block at 3,3.
            // Losing focus writes the savegame, which is then read back with blocks 2 and doubles
            // 1.
            play.Do("drop 0 0", "drop 3 3", "wait 0.5", "focus off");
            string rows = Rows();
            int score = scores.score;
            // The block is recorded as its group and variation indices, because after Start the
            // Block objects are new instances.
            Pair<int, int> block = new Pair<int, int>(current.groupIndex, current.variationIndex);
            Pair<int, int> next = new Pair<int, int>(preview.groupIndex, preview.variationIndex);
            float boost = Play.Find<BoostManager>().boostValue;

            GameSession saved = play.saved.session;
            Assert.Equal(new object[] { score, 2, 1, rows.Replace('#', '1').Replace('.', '0') }, new object[] { saved.score, saved.blocks, saved.doubles, saved.board });
            Assert.Equal(boost, saved.boostValue);

            // A new launch with the same folder goes straight to the Game scene because a session
            // was saved. Rows, score, counters, boost and both blocks must come back.
            play.Start();
            Assert.Equal("Game", Engine.loadedSceneName);
            Assert.Equal(rows, Rows());
            // Restored tiles do not keep the colours of the blocks that placed them: every
            // occupied tile gets the skin's block colour 2.
            Assert.All(board.GetComponentsInChildren<BoardTile>().Where(t => t.isOccupied), t => Assert.Equal(GameContext.colorManager.GetBlockColor(Play.settings.skin, 2), t.color));
            Assert.Equal(new object[] { score, 2, 2, 1 }, new object[] { scores.score, scores.multiplier, scores.blocks, scores.doubles });
            Assert.Equal(score.ToString(), Play.Find<UIHud>().scoreLabel.text);
            Assert.Equal(boost, Play.Find<BoostManager>().boostValue);
            Assert.Equal(new[] { block.first, block.second, next.first, next.second }, new[] { current.groupIndex, current.variationIndex, preview.groupIndex, preview.variationIndex });

            // The third drop raises the block count to 3. "back" returns to the Menu and saves
            // that count.
            play.Do("drop 5 5", "back", "wait 1");
            Assert.Equal("Menu", Engine.loadedSceneName);
            Assert.Equal(3, play.saved.session.blocks);
        }
    }

    [Fact]
    public void ASavedBoardThatDoesNotFitIsWipedAndTheRoundStartsFresh()
    {
        using (Play play = new Play())
        {
            // Play.settings is the live settings object. Save writes it out and the next Start
            // reads it back. "111" is a single row, which cannot be a full board.
            Play.settings.session.score = 9;
            Play.settings.session.board = "111";
            Play.Find<SavegameManager>().Save();
            play.Start();

            Assert.Equal("Game", Engine.loadedSceneName);
            Assert.Equal(0, Count(Rows(), '#'));
            Assert.Equal(0, scores.score);
            Assert.Equal(0, play.saved.session.score);
            // The wiped session is saved at once: score 0 and an empty board string.
            Assert.Equal(string.Empty, play.saved.session.board);
        }
    }

    [Fact]
    public void PreviewAndTailFollowTheHandedness()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            // Under the default handedness the preview sits at positive x and the tail idles left.
            Assert.True(preview.position.x > 0f);
            Assert.Equal("IdleLeft", current.tail.GetComponent<Animator>().currentStateName);

            play.Do("press OptionsButton", "press HandednessButton", "wait 0.5");
            Assert.Equal(Handedness.Left, play.saved.handedness);
            // The preview moves as soon as the option changes. The tail is checked on the block
            // that becomes current after the next drop.
            Assert.True(preview.position.x < 0f);

            play.Do("back", "drop 2 2");
            Assert.Equal("IdleRight", current.tail.GetComponent<Animator>().currentStateName);
        }
    }

    /// <summary>
    /// Scores are driven straight through the message dispatcher, with no board involved.
    /// </summary>
    [Fact]
    public void LineScoresFollowTheDefaultsTimesTheMultiplier()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            int[] gained = new int[4];
            for (int lines = 1; lines <= 4; lines++)
            {
                int before = scores.score;
                // AddMessage returns the queued message so its line count can be set. It only
                // takes effect on the next Engine.Step.
                game.GameContext.messageDispatcher.AddMessage<DropBlockSuccessMessage>().numClearedLines = lines;
                Engine.Step();
                // Worked trace: the fourth message scores the default for four lines (300) times
                // the multiplier 3 reached by then, giving 900.
                gained[lines - 1] = scores.score - before;
            }
            // Multipliers before each drop: 1, 1, 2, 3.
            Assert.Equal(new[] { 12, 40, 120 * 2, 300 * 3 }, gained);
        }
    }

    [Fact]
    public void BoardStatesAndSpaceTests()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            string[] nearlyFull = Enumerable.Repeat("########", 8).ToArray();
            nearlyFull[4] = "###.####";
            // A full board with one free cell, at row 4, column 3.
            Play.SetRows(nearlyFull);
            string before = Rows();

            // The first state has a '2' in its first row, and the second has eight rows of only 7
            // cells. Both are rejected and must leave the board as it was.
            foreach (string malformed in new[] { "11111112|" + string.Join("|", Enumerable.Repeat("11111111", 7)), string.Join("|", Enumerable.Repeat("1111111", 8)) })
                Assert.False(board.SetBoardState(malformed, Skin.Bright, 1));
            Assert.Equal(before, Rows());

            BlockManager blocks = Play.Find<BlockManager>();
            // In the scene's config, group 0 variation 0 fits the single free cell and variation 1
            // does not.
            Assert.True(board.TestSpaceForBlock(blocks.GetBlock(0, 0)));
            Assert.False(board.TestSpaceForBlock(blocks.GetBlock(0, 1)));
        }
    }

    [Fact]
    public void ABlockInTwoGroupsKeepsItsPatternsInEachGroup()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            // The holder starts inactive so that BlockManager does not initialise until its config
            // is assigned. Unity calls Awake on an inactive object's components only when the
            // object becomes active.
            GameObject holder = new GameObject("blocks");
            holder.SetActive(false);
            holder.AddComponent<GameObjectPool>();
            BlockManager blocks = holder.AddComponent<BlockManager>();
            // The duplicate "block" and "group" keys are each read as separate entries, as the
            // expected patterns below show.
            blocks.blockConfig = new TextAsset(@"{
                ""block"": {""name"": ""a"", ""pattern"": [""1"", ""11""]},
                ""block"": {""name"": ""b"", ""pattern"": [""111""]},
                ""group"": {""name"": ""g1"", ""blocks"": [""a""], ""bucket"": [0, 1]},
                ""group"": {""name"": ""g2"", ""blocks"": [""b"", ""a""], ""bucket"": [0, 1]}
            }");
            holder.SetActive(true);

            // A group's variations are the patterns of its blocks in the listed order. For g2 that
            // gives b's "111" followed by a's "1" and "11", while g1 keeps its own copy of a's
            // patterns.
            Assert.Equal(new[] { "1", "11", "111", "1", "11" },
                         new[] { blocks.GetBlock(0, 0), blocks.GetBlock(0, 1), blocks.GetBlock(1, 0), blocks.GetBlock(1, 1), blocks.GetBlock(1, 2) }.Select(b => b.pattern));
        }
    }

    [Fact]
    public void AWaveAlongAShortLineMovesOnlyItsActiveTiles()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            Wave wave = Play.Find<WaveManager>().GetWave();
            // Only three board tiles are passed. The wave has more WaveTile children than that,
            // and the fourth must stay idle.
            wave.Activate(board.GetComponentsInChildren<BoardTile>().Take(3).ToList(), Color.white);
            play.Do("wait 0.3");

            WaveTile[] tiles = wave.GetComponentsInChildren<WaveTile>();
            Assert.Equal("Wave", tiles[2].GetComponent<Animator>().currentStateName);
            Assert.NotEqual("Wave", tiles[3].GetComponent<Animator>().currentStateName);
        }
    }

    [Fact]
    public void BucketTwisterSpillsThePickedBucketAndFillsTheOthers()
    {
        using (Play play = new Play())
        {
            // A bucket spilled to -1 weighs nothing until another pick fills it back to 0.
            BucketTwister twister = new GameObject("twister").AddComponent<BucketTwister>();
            twister.AddBucket(-1, 0, "a");
            twister.AddBucket(-1, 0, "b");
            object first = twister.randomBucket;
            for (int i = 1; i < 8; i++)
                Assert.Equal(i % 2 == 0 ? first : (first.Equals("a") ? "b" : "a"), twister.randomBucket);
        }
    }
}
