// The host: starting the game, the menu, the credits, sounds and analytics.
using System.IO;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HostTests
{
    [Fact]
    public void FirstStartOpensTheMenuWithADefaultSavegameAndTheRefusedSignIn()
    {
        using (Play play = new Play())
        {
            // First start: the Menu scene opens, a default savegame is written, the licence check
            // fails, and no fade is drawn yet.
            Assert.Equal("Menu", Engine.loadedSceneName);
            Assert.Equal(Skin.Bright, play.saved.skin);
            Assert.Contains("[play games] licence check failed", play.log);
            Assert.Equal(GameServiceState.Error, Play.Find<GameService>().state);
            // Frame rate 60 with vSync off.
            Assert.Equal(new[] { 60, 0 }, new[] { Application.targetFrameRate, QualitySettings.vSyncCount });
            Assert.Empty(GUI.drawn);

            // 0.2 s into the fade a texture is drawn. After another second the Game scene is
            // loaded and drawing stops.
            play.Do("press OnPlayButtonPressed", "wait 0.2");
            Assert.Contains(GUI.drawn, item => item.StartsWith("texture"));
            play.Do("wait 1");
            Assert.Equal("Game", Engine.loadedSceneName);
            Assert.Empty(GUI.drawn);
        }
    }

    [Fact]
    public void AFadeEndsOnItsTargetColourAndAZeroLengthFadeStillLoadsTheScene()
    {
        using (Play play = new Play())
        {
            // A fade from black to white lasting 0.2 s. At 0.3 s it has ended, and the one texture
            // drawn covers the 720x1280 screen in exactly white.
            Play.Find<ScreenFader>().Fade(Color.black, Color.white, 1f, 1f, 0.2f);
            play.Do("wait 0.3");
            Assert.Equal(new[] { "texture 720x1280 colour " + Color.white }, GUI.drawn);

            // With a zero-length fade-out, pressing Play still loads the Game scene within 0.1 s.
            Play.Find<SceneLoader>().fadeOutDuration = 0f;
            play.Do("press PlayButton", "wait 0.1");
            Assert.Equal("Game", Engine.loadedSceneName);
        }
    }

    [Fact]
    public void MenuSkinAndSoundButtonsApplyAndSave()
    {
        using (Play play = new Play())
        {
            // One press switches the default Bright skin to Dark. The new background sprite and
            // the saved skin both confirm it.
            play.Do("press SkinButton");
            Assert.Equal("background_dark", Play.Find<UITheme>().GetComponent<Image>().sprite.name);
            Assert.Equal(Skin.Dark, play.saved.skin);

            // Off, nothing is heard; on again, the button sound plays at its bank's volume.
            play.Do("press SoundButton");
            Assert.Equal(0f, Play.Find<SfxManager>().volume);
            Assert.Equal(Volume.Off, play.saved.soundVolume);
            Assert.DoesNotContain(play.Lines("press ShopButton", "press CloseShopButton"), line => line.StartsWith("[sound]"));
            Assert.Contains("[sound] button volume 0.80", play.Lines("press SoundButton"));
            Assert.Equal(1f, Play.Find<SfxManager>().volume);

            play.Do("press PlayButton");
            // After the switch to the dark skin, leaving the menu fades out through black.
            Assert.Equal(Color.black, Play.Find<SceneLoader>().fadeOutColor);
        }
    }

    [Fact]
    public void MenuLinksOpenAndAreLogged()
    {
        using (Play play = new Play())
        {
            // Five link buttons, then quit. Each must print its URL in press order.
            var lines = play.Lines("press HomepageButton", "press PrivacyPolicyButton", "press RatingButton", "press FacebookButton", "press TwitterButton", "quit");

            Assert.Equal(new[] { Constants.homepageUrl, Constants.privacyPolicyUrl, Constants.storeUrl, Constants.facebookUrl, Constants.twitterUrl },
                         lines.Where(l => l.StartsWith("[url] ")).Select(l => l.Substring(6)));
            // Splitting on spaces, the screen name is word 2 of "[analytics] screen …" and the
            // button label is word 3 of "[analytics] event Button …". Homepage and privacy policy
            // both report Website.
            Assert.Equal(new[] { "Menu", "Website", "Website", "Rating", "Facebook", "Twitter" },
                         lines.Where(l => l.StartsWith("[analytics] screen") || l.StartsWith("[analytics] event Button")).Select(l => l.Split(' ')[l.StartsWith("[analytics] screen") ? 2 : 3]));
        }
    }

    [Fact]
    public void EscapeQuitsOnlyWhenShopAndCreditsAreClosed()
    {
        using (Play play = new Play())
        {
            // With the shop open, Escape closes the shop instead of quitting, and the same holds
            // for credits.
            Assert.DoesNotContain("[app] quit", play.Lines("press ShopButton", "back"));
            Assert.False(Play.Find<UIShopScreen>().isActive);
            Assert.DoesNotContain("[app] quit", play.Lines("press CreditsButton", "back"));
            var lines = play.Lines("back");
            // The third Escape, with nothing open, quits, and the session stop is logged after the
            // quit line.
            Assert.Equal(new[] { "[app] quit", "[analytics] session stop" }, lines.Where(l => l == "[app] quit" || l == "[analytics] session stop"));
        }
    }

    [Fact]
    public void CreditsShowTheTextAndCloseByTouchEscapeOrButton()
    {
        using (Play play = new Play())
        {
            UICreditsScreen credits = Play.Find<UICreditsScreen>();
            // Credits are reopened before each of the three ways of closing them.
            foreach (string close in new[] { "tap 100 100", "back", "press CloseCreditsButton" })
            {
                play.Do("press CreditsButton", "wait 0.5");
                // The label shows the contents of credits.txt exactly.
                Assert.Equal(File.ReadAllText(Host.Scenes.DataPath("credits.txt")), credits.creditsLabel.text);
                Assert.True(credits.isActive);

                play.Do(close);
                // Closing clears isActive at once, but the root stays active until the 0.5 s wait
                // has passed.
                Assert.False(credits.isActive);
                Assert.True(credits.root.activeSelf);
                play.Do("wait 0.5");
                Assert.False(credits.root.activeSelf);
            }
        }
    }
}
