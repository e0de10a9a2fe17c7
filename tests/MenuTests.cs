/*
 * Drives the game through the host's text actions and checks the printed screen, the game's static
 * state, the console log and the save read back through Saved. It covers the pause menu, the back
 * key, both shops, the sound setting, progress kept across runs, sharing, the settings links, the
 * leaderboard and interstitial ads. Every class derives from Fixture, so each test starts from
 * reset statics and an empty data folder, and StartGame must run before any Do. A goal is scripted
 * after a throw as sensor events (enter top, enter bottom, exit bottom), and a lost throw as
 * "enter wall".
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class PauseTests : Fixture
{
    [Fact]
    public void PauseStopsTimeUntilResume()
    {
        StartGame();
        Do("start");
        Score();
        // The second throw passes both sensors but is never let out of the goal to land. Its
        // "Clean Shot!" text and goal effect are therefore still showing when the game is paused.
        Throw();
        Do("enter top", "enter bottom", "exit bottom");

        // With no contacts before the sensors the second goal counts as a clean shot. Two seconds
        // of waiting while paused must leave its text and effect in place.
        Do("pause", "wait 2");
        Assert.Contains("pause panel: [resume] | [home] | [pause-retry]", View);
        Assert.Contains("clean shot Clean Shot!", View);
        Assert.NotNull(GameObject.Find("goal effect"));
        // A touch while paused must not spawn a ball: the only child is still the ball of the
        // second throw.
        Do("touch 400 300");
        Assert.Equal(1, Main._balls.childCount);

        // After resume, the same two-second wait that changed nothing while paused now lets the
        // text and the effect run out.
        Do("resume", "wait 2");
        Assert.DoesNotContain("pause panel", View);
        Assert.DoesNotContain("Clean Shot", View);
        Assert.Null(GameObject.Find("goal effect"));
        Assert.Equal(GameType.Running, Static._gameType);
    }

    [Fact]
    public void PauseToHomeClearsTheRunWithoutAGameOver()
    {
        StartGame();
        Do("start");
        Score();
        Throw();

        // Home is taken from the pause panel while a thrown ball is still in play.
        Do("pause", "home");

        Assert.Contains("start panel", View);
        Assert.DoesNotContain("score", View);
        // Score, throw count and game count all return to zero, and the game type to None.
        // timeScale must be back to 1, since the pause had stopped time.
        Assert.Equal((0, 0, 0, GameType.None, 1f), (Static._score, Static._throwCount, Static._gameCount, Static._gameType, Time.timeScale));
        Assert.Equal(0, Main._balls.childCount);
        // Leaving through home must not report the score, as a finished game would.
        Assert.DoesNotContain("Report score", Output.ToString());
    }

    [Fact]
    public void PauseToRetryStartsTheNewRunAfterItsDelay()
    {
        StartGame();
        Do("start");
        Score();
        Throw();

        Do("pause", "pause-retry");

        Assert.Equal((0, GameType.Running, 0), (Static._score, Static._gameType, Main._balls.childCount));
        Assert.Contains("score 0 | [pause]", View);
        // Split gives one more piece than there are matches, so Length - 1 counts the "loaded"
        // lines; two are expected once the retry has run.
        Assert.Equal(2, Output.ToString().Split("interstitial ADMOB_INTERSTITIAL_UNIT_ID loaded").Length - 1);
    }

    [Fact]
    public void TheBackKeyFollowsGameUIEventsOrder()
    {
        StartGame();
        // The first back pauses the running game and the second resumes it.
        Do("start", "back");
        Assert.Equal(GameType.Pause, Static._gameType);
        Do("back");
        Assert.Equal(GameType.Running, Static._gameType);
        Assert.DoesNotContain("pause panel", View);
        Throw();
        // After a lost throw, back must skip the end panel and go straight to the start panel.
        Do("enter wall", "back");
        Assert.DoesNotContain("end panel", View);
        Assert.Contains("start panel", View);

        Do("characters", "back");
        Assert.DoesNotContain("character shop", View);
        Do("backgrounds", "back");
        Assert.DoesNotContain("background shop", View);
        Do("settings", "back");
        Assert.DoesNotContain("settings panel", View);
        Assert.Contains("start panel", View);
        // On the start panel, back opens the quit question in place of the start panel; on each
        // shop or on settings it only closes that panel.
        Do("back");
        Assert.Contains("quit panel: question Quit the game? | [quit]", View);
        Assert.DoesNotContain("start panel", View);
    }
}

public class ShopTests : Fixture
{
    [Fact]
    public void TheCharacterShopBuysWhenCoinsSufficeAndSelectsAnOwnedOne()
    {
        // Coins are saved first, so the shop opens with 120.
        StartGame(coins: 120);

        Do("characters");
        Assert.Contains("character shop: coins 120 | [character 0] | use Current | [character 1] | <coin icon> | price 50 | [character 2] | <coin icon> | price 100 | [character 3] | <coin icon> | price 150", View);
        // Character 3 costs 150, more than the 120 held, so the tap buys nothing and its price
        // stays on show.
        Do("character 3");
        Assert.Equal(120, Static._coin);
        Assert.Contains("price 150", View);

        // Character 2 costs 100: 120 - 100 leaves 20, shown both on the main screen and in the
        // shop. The save then marks index 2 as owned and holds the new total.
        Do("character 2");
        Assert.Contains("coins 20 | best 0", View);
        Assert.Contains("character shop: coins 20 |", View);
        Assert.Contains("[character 2] | use Use | [character 3]", View);
        Assert.True(Saved()["CharacterList"][2].AsBool);
        Assert.Equal(20, Saved()["Coin"].AsInt);

        // A tap on a character already owned selects it and closes the shop; index 2 shows the
        // c3_head sprite, which the next spawned ball also uses.
        Do("character 2");
        Assert.DoesNotContain("character shop", View);
        Assert.Contains("character c3_head", View);
        Assert.Equal(2, Saved()["SelectedCharacter"].AsInt);
        Do("characters");
        Assert.Contains("[character 0] | use Use | [character 1] | <coin icon> | price 50 | [character 2] | use Current", View);
        Do("back", "start", "touch 400 300");
        Assert.Equal("c3_head", NewestBall.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TheBackgroundShopBuysAtItsLabelsPriceAndSelects()
    {
        StartGame(coins: 250);

        // The shop lists backgrounds 0 to 2, and the asserts expect the tap on background 3 to
        // change nothing, with coins left at 250.
        Do("backgrounds", "background 3");
        Assert.Contains("background shop: coins 250 | <slot 0 bg1> | [background 0] | <selected> | <slot 1 bg2> | [background 1] | <lock> | price 100 | <coin icon> | <slot 2 bg3> | [background 2] | <lock> | price 200", View);
        Assert.Equal(250, Static._coin);

        // Background 1 costs the 100 on its label: 250 - 100 leaves 150, and slots 1 and 2 lose
        // their lock and price.
        Do("background 1");
        Assert.Contains("background shop: coins 150 | <slot 0 bg1> | [background 0] | <selected> | <slot 1 bg2> | [background 1] | <slot 2 bg3>", View);
        Assert.True(Saved()["BackList"][1].AsBool);

        // A second tap on the owned background selects it, closes the shop and is saved as
        // SelectedBack.
        Do("background 1");
        Assert.DoesNotContain("background shop", View);
        Assert.Contains("background bg2", View);
        Do("backgrounds");
        Assert.Contains("[background 0] | <slot 1 bg2> | [background 1] | <selected> | <slot 2 bg3>", View);
        Assert.Equal(1, Saved()["SelectedBack"].AsInt);
    }

    [Fact]
    public void SoundSwitchesItsIconAndVolumeAndIsSaved()
    {
        StartGame();

        Do("settings");
        Assert.Contains("settings panel: [sound] | <icon sound on> | [email] | [facebook] | [rate]", View);
        // Each tap flips the icon, sets the listener volume to 0 or 1 and saves IsSoundOn.
        Do("sound");
        Assert.Contains("<icon sound off>", View);
        Assert.Equal(0f, AudioListener.volume);
        Assert.False(Saved()["IsSoundOn"].AsBool);
        Do("sound");
        Assert.Contains("<icon sound on>", View);
        Assert.Equal(1f, AudioListener.volume);
        Assert.True(Saved()["IsSoundOn"].AsBool);
    }

    [Fact]
    public void ProgressIsKeptAcrossRuns()
    {
        StartGame(coins: 200, best: 9);
        // Character 1 at 50 and background 1 at 100 are bought and selected, so 200 - 50 - 100
        // leaves 50. Sound is switched off, then back twice and quit end the run.
        Do("characters", "character 1", "character 1", "backgrounds", "background 1", "background 1", "settings", "sound", "back", "back", "quit");
        Assert.True(Engine.quitRequested);
        Assert.Contains("Application.Quit", Output.ToString());

        // NewRun resets every static but keeps the data folder. A StartGame with no arguments
        // saves nothing, so all that follows comes from the save.
        NewRun();
        StartGame();

        Assert.Contains("shown: <coin counter> | coins 50 | best 9", View);
        Assert.Contains("character c2_head | background bg2", View);
        Do("characters");
        Assert.Contains("[character 1] | use Current", View);
        Do("back", "backgrounds");
        Assert.Contains("[background 1] | <selected>", View);
        Do("back", "settings");
        Assert.Contains("<icon sound off>", View);
        Assert.Equal(0f, AudioListener.volume);
    }
}

public class OutsideTests : Fixture
{
    [Fact]
    public void ShareWritesTheCaptureAndSendsItWithTheScore()
    {
        // The data folder must not exist before the game starts; the share writes image.png into
        // it.
        Assert.False(Directory.Exists(Data));
        StartGame();
        Do("start");
        Throw();
        Do("enter wall", "share");

        // The first four bytes must match the start of the PNG signature.
        byte[] png = File.ReadAllBytes(Path.Combine(Data, "image.png"));
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // Bytes 16 to 23 of a PNG are the IHDR width and height, each a big-endian 32-bit number,
        // so this pins the capture's size.
        Assert.Equal(new byte[] { 0, 0, 2, 208, 0, 0, 5, 0 }, png.Skip(16).Take(8));
        // Only the text after the last "startActivity " is checked, that is the share intent.
        string intent = Output.ToString().Split("startActivity ").Last();
        Assert.Contains("setAction(android.intent.action.SEND).putExtra(android.intent.extra.TEXT, I've got 0 score.", intent);
        Assert.Contains("putExtra(android.intent.extra.STREAM, android.net.Uri(file://" + Data + "/image.png)).setType(image/*)", intent);
    }

    [Fact]
    public void SettingsLinksOpenTheMailAndTheAddresses()
    {
        StartGame();

        Do("settings", "email", "facebook", "rate");

        string output = Output.ToString();
        Assert.Contains("startActivity android.content.Intent.createChooser(android.content.Intent().setType(message/rfc822).putExtra(android.intent.extra.EMAIL, [support@mail.example]).putExtra(android.intent.extra.SUBJECT, Support Mail)", output);
        Assert.Contains("Application.OpenURL " + Define._facebookUrl, output);
        Assert.Contains("Application.OpenURL " + Define._rateUrl, output);
    }

    [Fact]
    public void TheLeaderboardAsksForSignInWhenNeededAndOnlyLogsARefusal()
    {
        // With sign-in refused, the leaderboard button only logs the failure and opens no
        // leaderboard.
        PlayGamesPlatform.RefuseSignIn = true;
        StartGame();

        Do("leaderboard");
        Assert.Contains("Social not authenticated", Output.ToString());
        Assert.Contains("Failed to authenticate", Output.ToString());
        Assert.DoesNotContain("Play Games: leaderboard", Output.ToString());

        // Once sign-in is allowed, the same button signs in and opens the leaderboard with no best
        // score yet.
        PlayGamesPlatform.RefuseSignIn = false;
        Do("leaderboard");
        Assert.Contains("Play Games: leaderboard LEADERBOARD_ID, best none", Output.ToString());
        // The output is cleared so that the third press can show that a signed-in player is not
        // asked to sign in again.
        Output.GetStringBuilder().Clear();
        Do("leaderboard");
        Assert.DoesNotContain("Social not authenticated", Output.ToString());
        Assert.Contains("Play Games: leaderboard LEADERBOARD_ID", Output.ToString());
    }

    [Fact]
    public void EveryFifthFinishedGameShowsAnInterstitialThatLoadsAgainAfterClosing()
    {
        StartGame();
        Do("start");
        // Five lost games in a row, each followed by retry.
        for (int game = 1; game <= 5; game++)
        {
            Throw();
            Do("enter wall");
            // The check runs on the whole log so far, so it must stay false for games 1 to 4 and
            // turn true only at the fifth.
            Assert.Equal(game == 5, Output.ToString().Contains("interstitial ADMOB_INTERSTITIAL_UNIT_ID shown"));
            Do("retry");
        }

        // Only the log after the show is checked: the ad must close and then load again.
        string afterFifth = Output.ToString().Split("interstitial ADMOB_INTERSTITIAL_UNIT_ID shown").Last();
        Assert.Contains("interstitial ADMOB_INTERSTITIAL_UNIT_ID closed\nAd: interstitial ADMOB_INTERSTITIAL_UNIT_ID loaded", afterFifth);
    }
}
