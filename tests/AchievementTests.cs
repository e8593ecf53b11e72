// Achievements earned in a round, and the game service that refuses to sign in.
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using Xunit;

public class AchievementTests
{
    /// <summary>
    /// Prefix of the log line that asks the game service to unlock an achievement; `Ids` cuts it
    /// off to leave the achievement id.
    /// </summary>
    const string Unlock = "[play games] unlock achievement ";

    /// <summary>
    /// Keeps lines that start with `request` and do not contain "failed", and returns the rest of
    /// each line. For example, "[play games] unlock achievement ClearSextuple" yields
    /// "ClearSextuple". Lines with other prefixes, and failed requests, are dropped.
    /// </summary>
    internal static List<string> Ids(IEnumerable<string> lines, string request = Unlock)
    {
        return lines.Where(l => l.StartsWith(request) && !l.Contains("failed")).Select(l => l.Substring(request.Length)).ToList();
    }

    /// Drops that clear the given rows and columns, as the board reports them; the score, meter and
    /// multiplier messages follow as in a round.
    static List<string> Clears(Play play, params int[] rowsThenColumns)
    {
        // Records the log length first, so that only lines logged by these drops are read back.
        int mark = play.log.Count;
        // Arguments are taken in pairs (rows, columns). An odd count would index past the end at
        // `i + 1`.
        for (int i = 0; i < rowsThenColumns.Length; i += 2)
        {
            DropBlockSuccessMessage message = GameContext.messageDispatcher.AddMessage<DropBlockSuccessMessage>();
            message.numHorizontalLines = rowsThenColumns[i];
            message.numVerticalLines = rowsThenColumns[i + 1];
            // The cleared total is the sum of both directions. The pair 3, 3 gives 6, which the
            // first test expects to unlock ClearSextuple.
            message.numClearedLines = rowsThenColumns[i] + rowsThenColumns[i + 1];
            // Runs 0.1 s of frames after each message, so each drop is dispatched and handled
            // before the next one is queued.
            Engine.Run(0.1f);
        }
        return Ids(play.log.Skip(mark));
    }

    /// <summary>
    /// Starts the game and presses Play; after one second the Game scene is loaded, as the host
    /// tests show.
    /// </summary>
    static Play Round()
    {
        Play play = new Play();
        play.Do("press OnPlayButtonPressed", "wait 1");
        return play;
    }

    [Fact]
    public void ClearsUnlockTheirSizeAndKind()
    {
        using (Play play = Round())
        {
            // Rows are set from the current block so that a drop at 0 0 clears lines in both
            // directions, which the assertion reads as ClearDoubleMixed.
            Play.SetRows(Play.RowAndColumnFor(Play.Find<BlockPickArea>().currentBlock));
            Assert.Contains("ClearDoubleMixed", Ids(play.Lines("drop 0 0")));

            var ids = Clears(play, 1, 0, 0, 3, 3, 3);
            Assert.Contains("ClearSingleHorizontal", ids);
            Assert.Contains("ClearTripleVertical", ids);
            Assert.Contains("ClearSextuple", ids);
            // No drop cleared exactly one column: the second drop cleared three. So
            // ClearSingleVertical must be absent.
            Assert.DoesNotContain("ClearSingleVertical", ids);
        }
    }

    [Fact]
    public void MultiplierRunsAndCountsUnlockTheirAchievements()
    {
        using (Play play = Round())
        {
            // Six drops clearing one to six rows in turn, all in one round.
            var up = Clears(play, 1, 0, 2, 0, 3, 0, 4, 0, 5, 0, 6, 0);
            Assert.Contains("Ascending123", up);
            Assert.Contains("Ascending456", up);
            Assert.Contains("Ascending123456", up);
            Assert.Contains("AllMultipliers", up);

            // The same run reversed, in the same round, so counts carry over from the ascending
            // run.
            var down = Clears(play, 6, 0, 5, 0, 4, 0, 3, 0, 2, 0, 1, 0);
            Assert.Contains("Descending654", down);
            Assert.Contains("Descending321", down);
            Assert.Contains("Descending654321", down);
            Assert.Contains("TwoDoubles", down);
            // Across both runs, a three-row drop happens only twice, so ThreeTriples is never
            // reached. Two-row drops also happen twice, and the second one (in the descending run)
            // unlocks TwoDoubles.
            Assert.DoesNotContain("ThreeTriples", up.Concat(down));
        }
    }

    [Fact]
    public void BoostsAndLinesClearedWhileBoostedUnlockTheBoostAchievements()
    {
        using (Play play = Round())
        {
            // Keeps only ids starting with B or M so that clear-size ids do not interfere.
            // Assert.Equal then requires exactly one such id per step: two four-row drops give
            // BlockBooster, then a two-row drop gives Boost2x.
            Assert.Equal(new[] { "BlockBooster" }, Clears(play, 4, 0, 4, 0).Where(id => id.StartsWith("B") || id.StartsWith("M")));
            Assert.Equal(new[] { "Boost2x" }, Clears(play, 2, 0).Where(id => id.StartsWith("B") || id.StartsWith("M")));
            Assert.Contains("MultiBoost", Clears(play, 5, 0));
        }
    }

    [Fact]
    public void LeaderboardsAndAchievementsButtonsReachTheService()
    {
        using (Play play = new Play())
        {
            // Both buttons are pressed from the menu without starting a round.
            var lines = play.Lines("press LeaderboardsButton", "press AchievementsButton", "wait 0.1", "focus off");
            Assert.Contains("[play games] show leaderboards (not signed in)", lines);
            Assert.Contains("[play games] show achievements (not signed in)", lines);
            Assert.Contains("[play games] load scores HighScore AllTime", lines);
            Assert.Contains("[analytics] event Button Leaderboards label= value=0", lines);
            // The buttons still answer while not signed in, and they never trigger a new
            // authenticate request.
            Assert.DoesNotContain("[play games] authenticate", lines);
        }
    }
}
