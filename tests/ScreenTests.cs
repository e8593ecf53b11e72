// The screens around the round: game over, result, HUD, options and the copyright secret.
using System.Linq;
using game;
using UnityEngine;
using Xunit;

/// <summary>
/// Screen state is read from the host's screen table and from components found in the scene. Each
/// test runs in its own Play.
/// </summary>
public class ScreenTests
{
    /// <summary>
    /// False if the screen was never registered, if its object is null, or if the object is
    /// inactive anywhere up its hierarchy.
    /// </summary>
    static bool IsOpen(string screen)
    {
        return Host.Scenes.screens.Any(s => s.Key == screen && s.Value != null && s.Value.activeInHierarchy);
    }

    /// <summary>
    /// Re-read on each access, so it follows a skin change made during the test.
    /// </summary>
    static Theme theme { get { return GameContext.themeManager.GetTheme(Play.settings.skin); } }

    /// A next block with no room ends the round: game over, its achievements, the result, the
    /// savegame and a retry.
    [Fact]
    public void AFinishedRoundShowsGameOverThenTheResultAndIsSaved()
    {
        using (Play play = new Play())
        {
            // Worked numbers: the saved session holds 1200 points and four blocks. Dropping "11"
            // adds 2, so score and high score become 1202, the total becomes 9000 + 1202 = 10202,
            // and five blocks have been placed. Crossing 1000 and 10000 produces the first two
            // achievement IDs.
            Play.settings.highScore = 3;
            Play.settings.totalScore = 9000;
            play.StartWithRoomForOneDrop(1200);
            Assert.Contains("Welcome", AchievementTests.Ids(play.log));
            Assert.Equal("11", Play.Find<BlockPickArea>().currentBlock.pattern);

            // The only gap left for "11" is at 0,0. Once it is filled, the queued "111" has no
            // room and the round ends.
            var lines = play.Lines("drop 0 0", "wait 0.5");
            Assert.Contains("[sound] gameOver volume 1.00", lines);
            Assert.Equal(new[] { "Score1000", "TotalScore10000", "CompleteFirstGame", "CompleteBoonGame" }, AchievementTests.Ids(lines));
            Assert.Equal(new[] { "PlayFewTimes by 1", "PlayManyTimes by 1" }, AchievementTests.Ids(lines, "[play games] increment achievement "));
            Assert.DoesNotContain(lines, l => l.Contains("submit score"));
            Assert.True(IsOpen("GameOver"));
            Assert.Equal(theme.gameOverScreenFontColor, Play.Find<UIGameOverScreen>().label.color);
            Assert.False(Play.Find<BlockPicker>().enabled);
            // With the picker disabled, touching the pick area does not pick the block up, so no
            // pickup sound plays.
            Assert.DoesNotContain("[sound] pickup volume 0.60", play.Lines(RoundTests.PickAreaTouch(), "wait 0.5"));

            // After 4 seconds the game-over screen has given way to the result screen.
            lines = play.Lines("wait 4");
            Assert.False(IsOpen("GameOver"));
            Assert.True(IsOpen("Result"));
            UIResultScreen result = Play.Find<UIResultScreen>();
            Assert.Equal(new[] { "1202", "1202", "10202" }, new[] { result.scoreLabel.text, result.highScoreLabel.text, result.totalScoreLabel.text });
            Assert.Equal(theme.resultScreenTitleFontColor, result.titleLabel.color);
            Assert.Contains("[ads] show interstitial", lines);

            GameSettings saved = play.saved;
            // The finished round is added to the saved statistics, and the session is cleared so
            // the next launch does not resume it.
            Assert.Equal(new[] { 1, 1202, 10202, 5, 0, 5 }, new[] { saved.gameCount, saved.highScore, saved.totalScore, saved.bestBlockCount, saved.bestLineCount, saved.totalBlocks });
            Assert.Equal(0, saved.session.score);
            Assert.Equal(string.Empty, saved.session.board);

            // The result screen covers the HUD's options button.
            Assert.DoesNotContain(play.Lines("press OptionsButton", "press HomeButton"), l => l.StartsWith("[press]"));

            // Retry starts a new round in the Game scene with the score back at 0.
            play.Do("press RetryButton", "wait 1");
            Assert.Equal("Game", Engine.loadedSceneName);
            Assert.Equal(0, Play.Find<ScoreManager>().score);
        }
    }

    [Fact]
    public void TheHudFollowsScoreMultiplierAndAnnouncesANewBestOnce()
    {
        using (Play play = new Play())
        {
            // The high score of 5 is in place before the round starts, and the HUD shows it as
            // "5".
            Play.settings.highScore = 5;
            Play.Find<SavegameManager>().Save();
            play.Do("press OnPlayButtonPressed", "wait 1");
            UIHud hud = Play.Find<UIHud>();
            Assert.Equal(new[] { "0", "5", "x1" }, new[] { hud.scoreLabel.text, hud.highScoreLabel.text, hud.multiplierLabel.text });
            Assert.Equal(theme.highScoreFontColor, hud.highScoreLabel.color);

            int announced = 0;
            for (int i = 0; i < 2; i++)
            {
                Play.SetRows(Play.RowAndColumnFor(Play.Find<BlockPickArea>().currentBlock));
                // Each double clear scores more than 5, so the first drop already passes the best.
                // The highScore sound must still play only once across both drops.
                announced += play.Lines("drop 0 0").Count(l => l == "[sound] highScore volume 0.90");
            }
            Assert.Equal(1, announced);
            Assert.Equal(Play.Find<ScoreManager>().score.ToString(), hud.scoreLabel.text);
            Assert.Equal("x2", hud.multiplierLabel.text);
            Assert.Equal(GameContext.colorManager.GetIconTextColor(Play.settings.skin, 2), hud.multiplierLabel.color);
            // The new best is reported to analytics when focus is lost.
            Assert.Contains("[analytics] event Game HighScore label= value=0", play.Lines("focus off"));
        }
    }

    /// A right-origin icon follows the fill edge leftwards; a knob that starts to disappear as the
    /// meter drains stays shown when a clear refills the meter.
    [Fact]
    public void TheBoostIconAndKnobsFollowTheMeter()
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            UIBoostBar bar = Play.Find<UIBoostBar>();
            UIBoostIcon icon = Play.Find<UIBoostIcon>();
            // With a right origin the icon starts at the bar's right end and moves left as the
            // fill grows.
            icon.origin = UIBoostIcon.Origin.Right;
            float start = ((RectTransform)icon.transform).anchoredPosition.x;
            Play.SetRows(Play.RowAndColumnFor(Play.Find<BlockPickArea>().currentBlock));
            play.Do("drop 0 0", "wait 0.1");
            // Worked: the icon's x should be its start minus barWidth × fillAmount, to within 3
            // decimals.
            Assert.Equal(start - bar.barWidth * bar.fillAmount, ((RectTransform)icon.transform).anchoredPosition.x, 3);
            Assert.True(((RectTransform)icon.transform).anchoredPosition.x < start);

            // By 2.85 s the meter has started to drain. The one-line clear is then processed on
            // the first step that follows.
            play.Do("wait 2.85");
            Assert.True(Play.Find<BoostManager>().boostValue < 2f);
            GameContext.messageDispatcher.AddMessage<DropBlockSuccessMessage>().numClearedLines = 1;
            for (int i = 0; i < 15; i++)
            {
                Engine.Step();
                // Across the 15 frames of refill, knob 1 must stay shown even though the drain had
                // started to hide it.
                Assert.True(bar.knobs[1].image.enabled);
            }
        }
    }

    [Fact]
    public void OptionsOpenStopTheDragCloseAndApplyTheirButtons()
    {
        using (Play play = new Play())
        {
            // The "down" starts a drag, which empties the pick area's block.
            play.Do("press OnPlayButtonPressed", "wait 1", "down 360 280", "wait 0.5");
            Assert.Null(Play.Find<BlockPickArea>().currentBlock);
            // Opening options cancels the drag: the fail sound plays and the block goes back to
            // the pick area.
            var lines = play.Lines("press OptionsButton", "wait 0.5");
            Assert.True(IsOpen("Options"));
            Assert.Contains("[sound] dropFail volume 0.70", lines);
            Assert.NotNull(Play.Find<BlockPickArea>().currentBlock);

            // A tap marked as landing on UI leaves options open. The same tap without the marker
            // closes them, and so does "back".
            play.Do("tap 360 700 ui");
            Assert.True(IsOpen("Options"));
            play.Do("tap 360 700");
            Assert.False(IsOpen("Options"));
            play.Do("press OptionsButton", "back");
            Assert.False(IsOpen("Options"));

            // One press each switches the skin to Dark and sound to Off. Both are saved at once,
            // and the sound manager's volume drops to 0.
            play.Do("press OptionsButton", "press SkinButton", "press SoundButton");
            GameSettings saved = play.saved;
            Assert.Equal(new object[] { Skin.Dark, Volume.Off }, new object[] { saved.skin, saved.soundVolume });
            Assert.Equal(0f, Play.Find<SfxManager>().volume);
            Assert.Equal(theme.scoreFontColor, Play.Find<UIHud>().scoreLabel.color);
            Assert.Equal(GameContext.colorManager.GetBlockColor(Skin.Dark, 7), Play.Find<UIBoostBar>().image.color);
            Block preview = Play.Find<BlockPreview>().currentBlock;
            Assert.Equal(GameContext.colorManager.GetBlockPreviewColor(Skin.Dark, 1), preview.GetComponentInChildren<SpriteRenderer>().color);

            // Placing a block gives the session a non-zero score, which going home must save.
            play.Do("back", "drop 2 2", "press OptionsButton");
            int score = Play.Find<ScoreManager>().score;
            Assert.Contains("[ads] show interstitial", play.Lines("press HomeButton", "wait 1"));
            Assert.Equal("Menu", Engine.loadedSceneName);
            Assert.Equal(score, play.saved.session.score);

            // The next launch resumes the saved session. Restarting from options clears it, both
            // in memory and in the file.
            play.Start();
            play.Do("press OptionsButton", "press RestartButton", "wait 1");
            Assert.Equal(0, play.saved.session.score);
            Assert.Equal(0, Play.Find<ScoreManager>().score);
        }
    }

    [Theory]
    [InlineData(7, 0.0f, true)]
    [InlineData(6, 0.0f, false)]
    [InlineData(7, 0.4f, false)]
    public void SevenQuickTapsShowTheCopyrightAndATouchHidesIt(int taps, float pause, bool shown)
    {
        using (Play play = new Play())
        {
            play.Do("press OnPlayButtonPressed", "wait 1");
            for (int i = 0; i < taps; i++)
                play.Do("tap 360 1200", "wait " + pause.ToString(System.Globalization.CultureInfo.InvariantCulture));
            play.Do("wait 0.1");
            Assert.Equal(shown, IsOpen("Copyright"));

            if (shown)
            {
                Assert.Contains("SecretCopyright", AchievementTests.Ids(play.log));
                // A touch anywhere else hides the screen again.
                play.Do("tap 100 700", "wait 0.1");
                Assert.False(IsOpen("Copyright"));
            }
        }
    }
}
