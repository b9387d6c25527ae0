/*
 * Plays the main line from the main screen as a player would: tracing lines, resetting, picking
 * stages, holding runes for hints, following the tutorial hand, spending and recovering power, and
 * the prompts after a clear. Play starts in the main screen with optional changes to the player
 * data, taps the stage button and waits for the board. A trace is given as the corner points of
 * its line on the walk grid. The last test loads all 100 stages in one host and replays each
 * stage's stored win path through DrawControl.Move.
 */
using System;
using Assets.zScripts;
using Host;
using UnityEngine;
using Xunit;

/// <summary>
/// The main line as a player runs it from the host: stages 1 to 100, reset, stage select, rune hints,
/// the hand tutorial, power, the rating prompt and the new-feature tip.
/// </summary>
[Collection("server")]
public class MainLineTests
{
    /// <summary>
    /// Entry i solves stage i + 1. The first two end at 12,12 on a 3x3 board and the rest at 16,16
    /// on a 4x4 board; the limit-stage test indexes this by Scenes.LimitStage - 1.
    /// </summary>
    public static readonly string[] Solutions =
    {
        "0,0 8,0 8,12 12,12",
        "0,0 0,4 8,4 8,8 4,8 4,12 12,12",
        "0,0 0,8 8,8 8,16 16,16",
        "0,0 0,12 4,12 4,4 8,4 8,0 16,0 16,16",
        "0,0 8,0 8,8 0,8 0,12 12,12 12,16 16,16",
    };

    private const string Win = "Canvas/GameView/GameNormalWin/MyPanel/DesWin: Win";

    private static GameHost Play(Action<PlayerData> setup = null)
    {
        var host = TestGame.StartInMain(setup);
        TestGame.Run(host, "click Canvas/MainView/GridMain/BtnStage", "wait 3");
        return host;
    }

    [Fact]
    public void TracingStageOnesSolutionWinsAndSavesStageTwoHereAndOnTheServer()
    {
        var host = Play();
        Assert.Contains("Canvas/GameView/ObjLevel/DesLevel: 1", host.Screen());

        TestGame.Run(host, "trace " + Solutions[0], "wait 3");

        Assert.Contains(Win, host.Screen());
        Assert.Null(GameHost.Find("Canvas/GameView/PanelFunc/BtnReset"));
        // Both copies of the progress move on: a fresh load of the local data, and the server's
        // record at login.
        Assert.Equal(2, TestGame.Reloaded().MaxStage);
        Assert.Equal(2, TestGame.Login(GameData.PlayerData.GetUserName(), 1).CurrentStage);
    }

    [Fact]
    public void AWrongPathPlaysTheErrorAndChangesNothing()
    {
        var host = Play();
        using (var log = new LogCapture())
        {
            // This line goes up the left edge and along the top to the end point, but the stage is
            // not won, so only the error sound plays.
            TestGame.Run(host, "trace 0,0 0,12 12,12", "wait 3");
            Assert.Contains("AudioController.Play(error)", log.Text);
        }

        Assert.DoesNotContain(Win, host.Screen());
        // The line did reach the end point, so the loss comes from the rule check, not from an
        // unfinished line.
        Assert.Same(GridManager.Instance.EndPoint, DrawControl.Instance.CurPoint);
        Assert.Equal(1, TestGame.Reloaded().MaxStage);
    }

    [Fact]
    public void ResetClearsTheLine()
    {
        var host = Play();
        TestGame.Run(host, "trace 0,0 8,0 8,4");
        Assert.Contains("Soooooooo", host.Screen());

        TestGame.Run(host, "click Canvas/GameView/PanelFunc/BtnReset");

        // After reset no o mark is left in the board part of the dump, and only the start point
        // stays passed.
        Assert.DoesNotContain("o", host.Screen().Split("board:")[1].Split("runes:")[0]);
        Assert.Single(DrawControl.Instance.PassedPoints);
    }

    [Fact]
    public void StageSelectOpensUnlockedStagesAndRefusesLockedOnes()
    {
        var host = Play(data => data.MaxStage = 2);
        Assert.Contains("runes: 1=Moon 4=Sun", host.Screen());

        // Stage 3 is past MaxStage 2, so the select view stays open and the stage 2 board is kept.
        TestGame.Run(host, "click Canvas/GameView/PanelFunc/BtnSelectStage", "click Canvas/StageSelectView/GridItem/Stage3", "wait 3");
        Assert.NotNull(GameHost.Find("Canvas/StageSelectView"));
        Assert.Contains("runes: 1=Moon 4=Sun", host.Screen());

        TestGame.Run(host, "click Canvas/StageSelectView/GridItem/Stage1", "wait 3");
        Assert.Null(GameHost.Find("Canvas/StageSelectView"));
        Assert.Contains("runes: 3=Sun 5=Moon", host.Screen());
        Assert.Contains("Canvas/GameView/ObjLevel/DesLevel: 1", host.Screen());
    }

    [Fact]
    public void TouchingARuneShowsItsHintWhileHeld()
    {
        var host = Play();

        // Tile 2x1 is index 2 + 3 × 1 = 5, the Moon among stage 1's runes (3=Sun 5=Moon).
        TestGame.Run(host, "press GridManager/Table/GridBlank/2x1");
        Assert.Contains("Canvas/TipsView/TipsLocalize: SymbolMoon", host.Screen());

        TestGame.Run(host, "release");
        Assert.Contains("Canvas/TipsView/TipsLocalize: None", host.Screen());
    }

    [Fact]
    public void TheTutorialHandTracesTheSolutionOnItsStages()
    {
        Play();
        var hand = GameObject.Find("HandTeach").GetComponent<HandTeach>().HandModel.transform;
        var start = hand.position;

        // The hand's effect shows within about 4 s, and 7 s later the hand has moved and sits on
        // the end point.
        EngineLoop.RunSeconds(4);
        Assert.NotNull(GameHost.Find("HandTeach/FxObj"));
        EngineLoop.RunSeconds(7);

        Assert.NotEqual(start, hand.position);
        Assert.Equal(GridManager.Instance.EndPoint.transform.position, hand.position);
    }

    [Fact]
    public void OnTheHoldStageTheHandRunsAfterATileIsHeld()
    {
        var host = Play(data => data.MaxStage = Scenes.SpeStageTeach);
        Assert.NotNull(GameHost.Find("HandTeach/SpeTeachObj"));
        EngineLoop.RunSeconds(4);
        // On this stage the hand has not started after 4 s; it waits for a held tile.
        Assert.Null(GameHost.Find("HandTeach/FxObj"));

        TestGame.Run(host, "press GridManager/Table/GridBlank/0x3", "release", "wait 2");

        Assert.Null(GameHost.Find("HandTeach/SpeTeachObj"));
        Assert.NotNull(GameHost.Find("HandTeach/FxObj"));
    }

    [Fact]
    public void WithoutAHoldObjectTheHandStillRunsAndAHeldTileIsLetGo()
    {
        var host = TestGame.StartInMain();
        // With the hold object cleared, neither the stage start nor a press and release on a tile
        // may throw.
        HandTeach.Instance.SpeTeachObj = null;
        using (var log = new LogCapture())
        {
            TestGame.Run(host, "click Canvas/MainView/GridMain/BtnStage", "wait 3", "press GridManager/Table/GridBlank/2x1", "release");
            Assert.DoesNotContain("[Exception]", log.Text);
        }
        Assert.NotNull(GameHost.Find("HandTeach/FxObj"));
    }

    [Fact]
    public void PlayingSpendsPowerAndAtZeroPlayIsRefused()
    {
        var host = Play(data => data.MaxStage = 10);
        TestGame.Run(host, "wait 7", "click Canvas/GameView/BtnBack", "wait 2");

        var screen = host.Screen();
        // Entering the stage spent one power; the screen and a fresh load of the saved data must
        // agree on 5.
        Assert.Contains("Canvas/MainView/DesPower: 5", screen);
        Assert.Contains("Canvas/MainView/DesPowerCalculate: 14:5", screen);
        Assert.Equal(5, (int)TestGame.Reloaded().Power);

        // With no power, the stage button leaves the main screen up and opens no game view.
        host = Play(data => data.Power = 0);
        Assert.NotNull(GameHost.Find("Canvas/MainView"));
        Assert.Null(GameHost.Find("Canvas/GameView"));

        // Away 100 s + 2 x 900 s + 300 s: three powers back, and the next one 600 s away.
        TestGame.StartInMain(data =>
        {
            data.Power = 1;
            data.RecoverTime = 100;
            // 2200 s = 100 + 1800 + 300. The pending 100 s gives one power and 1800 s gives two
            // more at 900 s each, so power is 1 + 3 = 4. The last 300 s are counted against the
            // next 900, leaving 600; the range allows for seconds spent starting up.
            data.LastTimeMark = DateTime.Now.Ticks / TimeSpan.TicksPerSecond - 2200;
        });
        Assert.Equal(4, (int)GameData.PlayerData.Power);
        Assert.InRange(GameData.PlayerData.RecoverTime, 590, 600);
    }

    [Fact]
    public void TheRatingPromptOpensAfterStageOne()
    {
        var host = Play();
        Assert.Null(GameHost.Find("Canvas/RatingView/MyPanel"));

        TestGame.Run(host, "trace " + Solutions[0], "wait 3");

        Assert.NotNull(GameHost.Find("Canvas/RatingView/MyPanel"));
    }

    [Fact]
    public void TheNewFeatureTipShowsOnTheFirstClearOfTheLimitStageOnly()
    {
        var host = Play(data => data.MaxStage = Scenes.LimitStage);
        Assert.Null(GameHost.Find("Canvas/GameView/PanelTipFunc"));

        // MaxStage equals the limit stage, so this is its first clear.
        TestGame.Run(host, "trace " + Solutions[Scenes.LimitStage - 1], "wait 3");
        Assert.NotNull(GameHost.Find("Canvas/GameView/PanelTipFunc"));

        // With MaxStage past it, the same stage is picked again from the select view; the win
        // shows but the tip does not.
        host = Play(data => data.MaxStage = Scenes.LimitStage + 1);
        TestGame.Run(host, "click Canvas/GameView/PanelFunc/BtnSelectStage", "click Canvas/StageSelectView/GridItem/Stage" + Scenes.LimitStage, "wait 3");
        TestGame.Run(host, "trace " + Solutions[Scenes.LimitStage - 1], "wait 3");
        Assert.Contains(Win, host.Screen());
        Assert.Null(GameHost.Find("Canvas/GameView/PanelTipFunc"));
    }

    [Fact]
    public void EveryShippedStageIsWonByItsWinPathAndOpensTheNext()
    {
        Play();
        var grid = GridManager.Instance;
        var path = grid.WinPathStore;
        for (var stage = 1; stage <= 100; stage++)
        {
            StageManager.Instance.LoadStage(stage);
            // Without its file a stage keeps the board read last.
            Assert.NotSame(path, grid.WinPathStore);
            path = grid.WinPathStore;
            for (var i = 1; i < path.Count; i++)
            {
                // Each step between two consecutive slots of the stored path becomes a direction
                // by the sign of its PosXy difference: x > 0 is Right, x < 0 is Left, then y > 0
                // is Up and anything else is Down.
                var step = grid.CanWalkSlots[path[i]].PosXy - grid.CanWalkSlots[path[i - 1]].PosXy;
                var direct = step.x > 0 ? Direct.Right : step.x < 0 ? Direct.Left : step.y > 0 ? Direct.Up : Direct.Down;
                Assert.True(DrawControl.Instance.Move(direct, Direct.None), "stage " + stage + " step " + i);
            }
            Assert.True(grid.Win, "stage " + stage);
            // A win raises MaxStage to the next stage, capped at 100, so after stage 100 it stays
            // 100.
            Assert.Equal(Math.Min(100, stage + 1), GameData.PlayerData.MaxStage);
        }
        EngineLoop.RunFrame();
    }
}
