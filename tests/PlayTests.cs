/*
 * Drives whole rounds of the throwing game through the shared Fixture and checks the results.
 * StartGame seeds the saved coins and best score. Do feeds scripted steps: touches, drags,
 * releases, sensor enters, exits and hits, and "wait" time steps. View and Output expose the shown
 * UI text and the log. The Static fields and Saved() prefs are then compared with the expected
 * score, combo, coins, wind and throw count. The play, goal, end and panel classes share nothing
 * but the fixture, so each test starts from its own fresh game.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : Fixture
{
    [Fact]
    public void StartShowsTheSavedBestAndCoinsAndTheSmallBanner()
    {
        // The seeded coins and best must appear in the first view, and the screen width must be
        // 720. The last logged line that mentions the small banner must report it shown.
        StartGame(coins: 7, best: 12);

        Assert.Contains("shown: <coin counter> | coins 7 | best 12\n", View);
        Assert.Contains("start panel: ", View);
        Assert.Equal(720, Screen.width);
        string banner = Output.ToString().Split('\n').Last(l => l.Contains("SmartBanner"));
        Assert.EndsWith("(SmartBanner, Bottom) shown", banner);
    }

    [Fact]
    public void StartingARoundClearsTheRunAndMovesTheGoal()
    {
        StartGame();
        // The goal position is only sampled after a second has run, so the comparison below sees a
        // real move rather than a spawn.
        Do("wait 1");
        Vector3 before = Goal;
        // Dirty run state is planted so that the "start" step has something to clear.
        Static._score = 5;
        Static._throwCount = 3;
        Static._wind = 2;

        Do("start", "wait 0.5");

        Assert.Equal((0, 0, 0), (Static._score, Static._throwCount, Static._wind));
        Assert.NotEqual(before.ToString(), Goal.ToString());
        Assert.Contains("score 0 | [pause]", View);
        Assert.DoesNotContain("start panel", View);
        Assert.Contains("Ad: interstitial ADMOB_INTERSTITIAL_UNIT_ID loaded", Output.ToString());
    }

    [Fact]
    public void AimingPlacesTheDotsAndReleaseThrowsWithTheAimedVelocityAndTheWind()
    {
        StartGame();
        // Touching freezes the newest ball and enables every trajectory dot before any drag.
        Do("start", "touch 400 300");
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, NewestBall.constraints);
        Assert.True(Main.trajectoryPoints.All(d => d.GetComponent<Renderer>().enabled));
        Vector3 aimed = Main.trajectoryPoints[9].transform.position;

        Do("drag 500 400");
        // The first dot's offset from the ball is kept, because the release velocity is checked
        // against it.
        Vector3 start = NewestBall.transform.position, dot = Main.trajectoryPoints[0].transform.position;
        Assert.NotEqual(aimed.ToString(), Main.trajectoryPoints[9].transform.position.ToString());
        Do("release 500 400");

        Vector2 calm = NewestBall.velocity;
        Assert.Equal(RigidbodyConstraints2D.None, NewestBall.constraints);
        // The release speed is the first dot's x offset divided by 0.09. For example, a dot 0.9
        // ahead gives an x speed of 10.
        Assert.Equal((dot.x - start.x) / 0.09f, calm.x, 3);
        Assert.Equal(1, Static._throwCount);
        Assert.Equal("Throw", Main._zombie.GetComponent<Animator>().state);
        Assert.Contains("AudioSource.Play throw sound", Output.ToString());
        Assert.DoesNotContain("aim dots", View);

        // The same aim with wind 2 must add exactly 0.7 to the x speed and leave the y speed
        // unchanged, which isolates the wind term from the aim.
        Static._wind = 2;
        Do("touch 400 300", "drag 500 400", "release 500 400");
        Assert.Equal(calm.x + 0.7f, NewestBall.velocity.x, 3);
        Assert.Equal(calm.y, NewestBall.velocity.y, 3);
        Assert.Equal(2, Static._throwCount);
    }

    [Fact]
    public void ACleanShotScoresThreeAndACoinAndIsSaved()
    {
        StartGame();
        Do("start");

        // A first clean shot scores 3, adds one coin, raises the best to 3 and starts a combo of
        // 1. The coin is saved at once.
        string scored = Score();

        Assert.Contains("coins 1 | best 3 | score 3 | [pause] | clean shot Clean Shot! | points + 3 | extra coin Extra Coin! +1", scored);
        Assert.DoesNotContain("combo", scored);
        Assert.Equal((1, 1), (Static._combo, Static._comboScore));
        Assert.Equal((1, 3), (Saved()["Coin"].AsInt, Static._score));
        // The "Clean Shot" banner is gone from the view by the time the next step reads it.
        Assert.DoesNotContain("Clean Shot", View);
        // A second clean shot adds 3 plus the combo of 1, so 4 points, and the score becomes 7.
        Assert.Contains("score 7 | [pause] | clean shot Clean Shot! | points + 4 | combo Combo +1", Score());
    }

    [Fact]
    public void ACleanShotFromTheHighScoreZoneAddsTwiceTheComboAndTwoCoins()
    {
        StartGame();
        Do("start");
        Score();

        string scored = Score("enter highscore");

        // Points from the high score zone double. Base 3 and combo 1 become 6 + 2 = 8, on top of
        // the first shot's 3. The shot also pays two coins, so coins go from 1 to 3.
        Assert.Equal(3 + 6 + 2, Static._score);
        Assert.Contains("coins 3 |", scored);
        Assert.Contains("points + 8 | combo Combo +1 | extra coin Extra Coin! +2", scored);
        Assert.Contains("double shot: banner Double Shot!", scored);
        Assert.Equal(3, Saved()["Coin"].AsInt);
    }

    [Fact]
    public void TouchingAPostScoresOneOrTwoFromTheHighScoreZoneAndBreaksTheCombo()
    {
        StartGame();
        Do("start");
        Score();

        // Touching a post gives 1 point instead of 3 and resets both combo fields to 0, so the
        // score goes from 3 to 4.
        string post = Score("hit left");
        Assert.Equal((4, 0, 0), (Static._score, Static._combo, Static._comboScore));
        Assert.Contains("points + 1", post);
        Assert.DoesNotContain("Clean Shot", post);

        // A post shot from the zone doubles to 2, giving 6. No coin is added, so coins stay at the
        // 1 from the first clean shot.
        string zone = Score("enter highscore", "hit right");
        Assert.Equal(6, Static._score);
        Assert.Contains("double shot: banner Double Shot!", zone);
        Assert.Equal(1, Static._coin);
    }

    [Fact]
    public void NoScoreWhenTheBottomSensorIsEnteredFirst()
    {
        StartGame();
        Do("start");
        Throw();
        // The bottom sensor alone, or the bottom sensor after the top, is not a score here. The
        // round only ends after a floor hit and a 0.6 second wait.
        Do("enter bottom", "exit bottom");
        Assert.Equal(0, Static._score);

        Do("enter top", "enter bottom", "exit bottom");
        Assert.Equal(0, Static._score);
        Do("hit floor", "wait 0.6");
        Assert.Contains("end panel", View);
    }

    [Fact]
    public void TheBestShowsWhenBeatenAndWindIsRolledOnlyPastTen()
    {
        StartGame(best: 4);
        Do("start");
        // The best of 4 stays shown after a score of 3 and is replaced once the score reaches 7.
        Score();
        Assert.Contains("best 4", View);
        Score();
        Assert.Contains("best 7", View);
        // Wind must stay 0 while the score is 10 or less. Scoring continues, at most 80 times,
        // until it passes ten and the wind is non-zero.
        for (int i = 0; i < 80 && (Static._score <= 10 || Static._wind == 0); i++)
        {
            Assert.Equal(0, Static._wind);
            Score();
        }

        Assert.InRange(Static._wind, -3, 3);
        Assert.NotEqual(0, Static._wind);
        string arrows = Static._wind < 0 ? "wind <" : "wind >";
        // The view shows three arrow segments pointing with the wind. Exactly |wind| of them are
        // strong. For example, wind -2 gives two strong "<" arrows and one plain one.
        Assert.Equal(Mathf.Abs(Static._wind), View.Split(" | ").Count(s => s.StartsWith(arrows + " strong")));
        Assert.Equal(3, View.Split(" | ").Count(s => s.StartsWith(arrows)));
    }
}

public class GoalTests : Fixture
{
    [Fact]
    public void TheGoalMovesOnlyAfterAScoredBallLeavesItAndShowsTheCoinSometimes()
    {
        StartGame();
        Do("start", "wait 1");
        Vector3 before = Goal;
        Throw();
        // Passing the top sensor and leaving the goal without the bottom sensor does not move the
        // goal. The run is then ended by a floor miss and restarted with retry.
        Do("enter top", "exit goal", "wait 1");
        Assert.Equal(before.ToString(), Goal.ToString());
        Do("hit floor", "wait 0.6", "retry", "wait 1");

        // Over 40 scored shots the goal moves every time and stays within x 0.5 to 2 and y -1 to
        // 3.35. The coin must show at least once but not every time.
        int shown = 0, moves = 40;
        for (int i = 0; i < moves; i++)
        {
            before = Goal;
            Score();
            Assert.NotEqual(before.ToString(), Goal.ToString());
            Assert.InRange(Goal.x, 0.5f, 2f);
            Assert.InRange(Goal.y, -1f, 3.35f);
            shown += View.Contains("coin at") ? 1 : 0;
        }
        Assert.InRange(shown, 1, moves - 1);
    }

    [Fact]
    public void TheGoalSlidesSidewaysEveryTenthThrowAndUpAndDownEveryTwentyFifth()
    {
        StartGame();
        Do("start");
        // The goal is checked 0.5 seconds after each score. It slides sideways on the 10th and
        // 20th scores, and up and down only on the 25th.
        for (int i = 1; i <= 25; i++)
        {
            Score();
            Vector3 before = Goal;
            Do("wait 0.5");
            bool sideways = Goal.x != before.x, upAndDown = Goal.y != before.y;
            Assert.Equal((i % 10 == 0, i == 25), (sideways, upAndDown));
        }

        // Scored during the slide: the goal stays where it jumped to.
        Throw();
        // This score comes while the 25th-score slide is running. Once the goal has jumped,
        // another second must not move it again.
        Do("enter top", "enter bottom", "exit bottom", "exit goal", "wait 0.5");
        Vector3 jumped = Goal;
        Do("wait 1");
        Assert.Equal(jumped.ToString(), Goal.ToString());
    }

    [Fact]
    public void APickedUpCoinCountsAfterItsFlightAndIsSaved()
    {
        StartGame();
        Do("start");
        // Scoring repeats, up to 40 times, until a coin is shown, so the pickup has a coin to hit.
        for (int i = 0; i < 40 && !View.Contains("coin at"); i++)
        {
            Score();
        }
        int coins = Static._coin;
        Throw();

        // Entering the coin swaps the placed coin for a flying one without counting it yet. The
        // count and the saved value rise by one only after 1.1 seconds.
        Do("enter coin");
        Assert.DoesNotContain("coin at", View);
        Assert.Contains("<flying coin>", View);
        Assert.Equal(coins, Static._coin);

        Do("wait 1.1");
        Assert.Equal(coins + 1, Static._coin);
        Assert.Equal(coins + 1, Saved()["Coin"].AsInt);
        Assert.DoesNotContain("<flying coin>", View);
    }
}

public class EndTests : Fixture
{
    [Fact]
    public void AMissOnTheFloorEndsTheGameWithANewRecordSavedAndReported()
    {
        StartGame(best: 2);
        Do("start");
        Score();
        Throw();

        // A floor miss does not show the end panel at once. It appears after a 0.6 second wait,
        // together with the new record, the saved best and the score report.
        Do("hit floor");
        Assert.DoesNotContain("end panel", View);
        Do("wait 0.6");

        Assert.Contains("end panel: title Game Over | <bobbing ball> | score 3 | coins 1 | best 3 | new record New Record! | [retry]", View);
        Assert.DoesNotContain("[pause]", View);
        Assert.Equal(3, Saved()["BestScore"].AsInt);
        Assert.Contains("Report score success", Output.ToString());
        // The leaderboard step logs the leaderboard request together with the current best.
        Do("leaderboard");
        Assert.Contains("Play Games: leaderboard LEADERBOARD_ID, best 3", Output.ToString());
    }

    [Fact]
    public void AMissOnTheWallWithoutANewRecordKeepsTheBest()
    {
        StartGame(best: 10);
        Do("start");
        Score();
        Throw();

        // A wall hit ends the game without any wait. With a best of 10 and a score of 3, no "New
        // Record!" is shown and the saved best stays 10.
        Do("enter wall");

        Assert.Contains("end panel: title Game Over | <bobbing ball> | score 3 | coins 1 | best 10 | [retry]", View);
        Assert.Equal(10, Saved()["BestScore"].AsInt);
        Assert.Equal(GameType.End, Static._gameType);
    }

    [Fact]
    public void RetryFromTheEndPanelStartsANewRound()
    {
        StartGame();
        Do("start");
        Score();
        Throw();
        Do("enter wall");

        // Retry clears the score and throw count and sets the game back to Running. The next clean
        // shot scores the usual 3.
        Do("retry");

        Assert.DoesNotContain("end panel", View);
        Assert.Contains("score 0 | [pause]", View);
        Assert.Equal((0, 0, GameType.Running), (Static._score, Static._throwCount, Static._gameType));
        Score();
        Assert.Equal(3, Static._score);
    }
}

public class PanelTests : Fixture
{
    [Fact]
    public void TheStartAndEndPanelsBob()
    {
        StartGame();
        // Child 1 of each panel is the bobbing ball sampled below.
        Transform startBall = GameUIObject.Instance._startPanel.transform.GetChild(1), endBall = GameUIObject.Instance._endPanel.transform.GetChild(1);

        Do("wait 1");
        // The start ball sits at y 25 after 1 and 3 seconds and back at 0 after 4, all within a
        // tolerance of 1.
        Assert.Equal(25f, startBall.localPosition.y, 0);
        Do("wait 2");
        Assert.Equal(25f, startBall.localPosition.y, 0);
        Do("wait 1");
        Assert.Equal(0f, startBall.localPosition.y, 0);

        Do("start");
        Throw();
        // The end ball is at y 15 both 0.75 seconds after the wall hit and 3 seconds later.
        Do("enter wall", "wait 0.75");
        Assert.Equal(15f, endBall.localPosition.y, 0);
        Do("wait 3");
        Assert.Equal(15f, endBall.localPosition.y, 0);
    }
}
