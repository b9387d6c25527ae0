/*
 * Plays maps made by other players against the test server: PvP on an uploaded map, bounties taken
 * by id or from the board, map chat, the paid answer reveal and the rewarded ad. Helpers log in
 * fresh server players, give them nicks, upload one 4x4 map or post it as a bounty, and then start
 * the guest player's host. Every upload uses MapConfig, whose stored win path is the route Solve
 * traces. LeaveOnly makes the random PvP pick land on one chosen map, and Dispose resets the
 * static game mode and server model that all tests share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.zScripts;
using Host;
using LineDatabase.Model;
using LineWebApi.PG;
using UnityEngine;
using Xunit;

/// <summary>PvP, bounties, chat, the answer reveal and the rewarded ad, on maps that other players made.</summary>
[Collection("server")]
public class PlayOthersTests : IDisposable
{
    /// <summary>
    /// xUnit disposes each test's instance after the test, so a Pvp mode or a logged-in model left
    /// by one test does not carry into the next.
    /// </summary>
    public void Dispose()
    {
        GameData.GameModel = GameModel.Noraml;
        WebApiManager.CurrentModel = null;
    }

    /// <summary>The walkable slots of the 4x4 table (17x17) in row-major order, as CanWalkSlots holds them.</summary>
    private static readonly List<(int X, int Y)> Walkable = Enumerable.Range(0, 17 * 17)
        .Select(i => (X: i % 17, Y: i / 17)).Where(c => c.X % 4 == 0 || c.Y % 4 == 0).ToList();

    /// <summary>Along the bottom row, then up the right edge: a map with no runes is solved by it.</summary>
    private static readonly List<int> Solution = Enumerable.Range(0, 17).Select(x => (x, 0))
        .Concat(Enumerable.Range(1, 16).Select(y => (16, y))).Select(c => Walkable.IndexOf(c)).ToList();

    private const string Solve = "trace 16,0 16,16";

    private static StageConfig MapConfig()
    {
        return new StageConfig { TableType = TableType.Table4X4, WinPath = Solution };
    }

    /// <summary>A new player with a nick of that beginning, logged in.</summary>
    private static string NewPlayer(string nick)
    {
        var name = "t-" + Guid.NewGuid().ToString("N");
        TestGame.Login(name);
        TestGame.Call((ok, fail) => WebApiManager.ChangeNickName(TestGame.NewNick(nick), ok, fail));
        return name;
    }

    private static Guid UploadedMap(string creator)
    {
        TestGame.Login(creator);
        // A new creator owns one map after uploading to slot 0, so Single gives the uploaded one.
        return TestGame.Call((ok, fail) => WebApiManager.UploadMap(0, MapConfig(), ok, fail)).ResponeData.Maps.Single().Guid;
    }

    private static RewardMap PostedBounty(string creator, int reward)
    {
        TestGame.Login(creator);
        // The creator is given the reward in diamonds before posting a bounty of that reward.
        TestGame.Call((ok, fail) => WebApiManager.Debug_AddDiamond(reward, ok, fail));
        return TestGame.Call((ok, fail) => WebApiManager.StartRewardMap("catch me", reward, MapConfig(), ok, fail)).ResponeData.RewardMaps.Single();
    }

    /// <summary>The player passes every other map on the server, so the random pick can only be this one.</summary>
    private static void LeaveOnly(Guid mapGuid)
    {
        GameData.GameModel = GameModel.Pvp;
        var streak = 0;
        // Up to 500 draws. Each draw that is not the target is reported as finished by this
        // player, and the loop ends once the target has come back 20 times in a row.
        for (var i = 0; i < 500 && streak < 20; i++)
        {
            Map got = null;
            WebApiManager.GetRandomMaps(r => got = r.ResponeData);
            // The answer reaches the callback only when a frame runs, so got is read after
            // RunFrame.
            EngineLoop.RunFrame();
            // Any other map resets the streak to 0.
            streak = got.Guid == mapGuid ? streak + 1 : 0;
            if (got.Guid != mapGuid)
                TestGame.Send((ok, fail) => WebApiManager.FinishMap(got.Guid.ToString(), 1, new List<int> { 0 }, ok, fail));
        }
        Assert.Equal(20, streak);
        GameData.GameModel = GameModel.Noraml;
    }

    /// <summary>The guest player, past the limit stage, with a nick of its own.</summary>
    private static GameHost StartPlayer(int extraDiamonds = 0)
    {
        return TestGame.StartPlayer(setup: data =>
        {
            // Extra diamonds are added on the server during setup.
            if (extraDiamonds > 0)
                TestGame.Call((ok, fail) => WebApiManager.Debug_AddDiamond(extraDiamonds, ok, fail));
        });
    }

    /// <summary>Opens PvP on the given map of another player.</summary>
    private static GameHost StartPvp(Guid mapGuid, int extraDiamonds = 0)
    {
        var host = StartPlayer(extraDiamonds);
        LeaveOnly(mapGuid);
        TestGame.Run(host, "click Canvas/MainView/GridMain/BtnPvp", "click Canvas/MatchView/BtnGo", "wait 3");
        // PvP must have loaded the chosen map, not another.
        Assert.Equal(mapGuid.ToString(), StageManager.Instance.CurPvpMapConfig.MapGuid);
        return host;
    }

    /// <summary>Opens the bounty board and refreshes it until the bounty is listed; returns its row.</summary>
    private static string WantedRow(GameHost host, int id)
    {
        TestGame.Run(host, "click Canvas/MainView/GridSub/BtnWanted", "wait 1");
        for (var i = 0; i < 30; i++)
        {
            // Rows Item0 to Item(WantedRows - 1) are scanned for a DesId equal to the id; ?. skips
            // rows that are not on screen. After 30 refreshes without a match the test fails.
            var row = Enumerable.Range(0, Scenes.WantedRows).Select(r => "Canvas/WantedView/GridItem/Item" + r)
                .FirstOrDefault(p => GameHost.Find(p + "/DesId")?.GetComponent<UnityEngine.UI.Text>().text == id.ToString());
            if (row != null)
                return row;
            TestGame.Run(host, "click Canvas/WantedView/BtnRefresh");
        }
        throw new Xunit.Sdk.XunitException("bounty " + id + " not on the board");
    }

    private static bool Shown(string path)
    {
        return GameHost.Find(path) != null;
    }

    [Fact]
    public void PvpPlaysAnotherPlayersMapAndReportsTheWin()
    {
        var creator = NewPlayer("Maker");
        var map = UploadedMap(creator);
        var host = StartPvp(map);
        Assert.Contains("Canvas/GameView/ObjCreator/DesCreator: Maker", host.Screen());

        TestGame.Run(host, "click Canvas/GameView/BtnTips");
        Assert.True(Shown("Canvas/GameView/PanelPvpTips"));
        TestGame.Run(host, "click Canvas/GameView/PanelPvpTips/BtnClose", "click Canvas/GameView/BtnBack");
        Assert.True(Shown("Canvas/GameView/PanelExit"));
        // No keeps the game going. The 10 s wait before solving is what the creator's average pass
        // time (10 to 30) checks.
        TestGame.Run(host, "click Canvas/GameView/PanelExit/BtnNo", "wait 10", Solve, "wait 3");

        // The PvP gain is the server's score less the score kept before the game; it must be
        // positive and shown with a plus sign.
        var gain = WebApiManager.CurrentModel.ScorePvp - GameData.LastPuzzleScore;
        Assert.True(gain > 0);
        Assert.Contains("Canvas/GameView/PanelPvpScore/DesPvpScore: +" + gain, host.Screen());
        var played = TestGame.Login(creator).Maps.Single();
        Assert.Equal(1, played.PassCount);
        Assert.InRange(played.AvaragePassTime, 10, 30);
    }

    [Fact]
    public void LeavingPvpBeforeAWinAsksAndReportsNothing()
    {
        var creator = NewPlayer("Maker");
        var host = StartPvp(UploadedMap(creator));

        TestGame.Run(host, "click Canvas/GameView/BtnBack", "click Canvas/GameView/PanelExit/BtnOk");

        Assert.True(Shown("Canvas/MainView"));
        Assert.False(Shown("Canvas/GameView"));
        // Leaving adds no pass to the creator's map.
        Assert.Equal(0, TestGame.Login(creator).Maps.Single().PassCount);
    }

    [Fact]
    public void BountyPlayedByItsIdChargesTheFeeAndPaysTheWin()
    {
        var bounty = PostedBounty(NewPlayer("Hunter"), 100);
        var host = StartPlayer();

        TestGame.Run(host, "click Canvas/MainView/GridSub/BtnWanted", "wait 1", "type Canvas/WantedView/InputField " + bounty.ID,
            "click Canvas/WantedView/BtnIdGo", "wait 3");
        // The fee is a tenth of the reward: 100 / 10 = 10 is taken from 10 diamonds, leaving 0.
        Assert.Equal(10 - 100 / 10, (int)GameData.PlayerData.Diamond);
        // A countdown a few seconds in reads 01:5x; the timeout test runs it out with a 121 s
        // wait.
        Assert.Contains("Canvas/GameView/ObjTimeDown/DesTimeDown: 01:5", host.Screen());
        Assert.Contains("Canvas/GameView/ObjCreator/DesCreator: Hunter", host.Screen());

        TestGame.Run(host, Solve, "wait 3");

        // A win pays a fifth of the reward: 0 + 100 / 5 = 20.
        Assert.Equal(100 / 5, (int)GameData.PlayerData.Diamond);
        Assert.True(Shown("Canvas/GameView/GameNormalWin/MyPanel"));
    }

    [Fact]
    public void BountyFromItsRowRunsOutOfTimeAndReportsNothing()
    {
        var creator = NewPlayer("Hunter");
        var bounty = PostedBounty(creator, 50);
        var host = StartPlayer();

        TestGame.Run(host, "click " + WantedRow(host, bounty.ID) + "/BtnGo", "wait 3");
        // The fee here is 50 / 10 = 5, so 10 - 5 = 5 diamonds are left.
        Assert.Equal(10 - 50 / 10, (int)GameData.PlayerData.Diamond);
        TestGame.Run(host, "wait 121");
        Assert.Contains("Canvas/GameView/ObjTimeDown/DesTimeDown: Lost Game!", host.Screen());
        // After the time has run out, solving pays nothing: diamonds stay 5 and the bounty gets no
        // pass.
        TestGame.Run(host, Solve, "wait 3");

        Assert.Equal(5, (int)GameData.PlayerData.Diamond);
        Assert.Equal(0, TestGame.Login(creator).RewardMaps.Single().PassCount);
    }

    [Fact]
    public void BountyRefusedForAPlayedMapOrTooFewDiamondsShowsTheServersMessage()
    {
        var played = PostedBounty(NewPlayer("Hunter"), 50);
        var dear = PostedBounty(NewPlayer("Rich"), 500);
        var host = StartPlayer();
        // The player plays the first bounty through the API beforehand, so the board's Go meets
        // the already-played refusal.
        WebApiManager.PlayRewardMap(played.ID, r => { });
        EngineLoop.RunFrame();

        TestGame.Run(host, "click " + WantedRow(host, played.ID) + "/BtnGo", "wait 1");
        Assert.Contains(": " + ResponeCodeMsg.GetMsg(ResponeCode.Fail_MapAlreadyPlay), host.Screen());
        // A refusal must not leave the loading view up.
        Assert.False(Shown("Canvas/LoadingView"));

        // A 500 reward means a fee of 500 / 10 = 50, so the diamonds-short message shows and the
        // board stays open.
        TestGame.Run(host, "type Canvas/WantedView/InputField " + dear.ID, "click Canvas/WantedView/BtnIdGo", "wait 1");
        Assert.Contains(": " + ResponeCodeMsg.GetMsg(ResponeCode.Fail_ResourcesNotEngnore_Diamond), host.Screen());
        Assert.False(Shown("Canvas/LoadingView"));
        Assert.True(Shown("Canvas/WantedView"));
    }

    [Fact]
    public void ChatPostsUnderTheMapsKeyNewestFirst()
    {
        var creator = NewPlayer("Other");
        var map = UploadedMap(creator);
        var other = UploadedMap(NewPlayer("Other"));
        GameData.GameModel = GameModel.Pvp;
        // One post goes under each map; only the one under map may show in its chat.
        WebApiManager.PostMapChat(map.ToString(), "Other : here", r => { });
        EngineLoop.RunFrame();
        WebApiManager.PostMapChat(other.ToString(), "Other : elsewhere", r => { });
        EngineLoop.RunFrame();
        var host = StartPvp(map);
        TestGame.Run(host, "click Canvas/GameView/BtnChat");
        Assert.Contains("Canvas/GameView/PanelChat/DesChatInfo: Other : here", host.Screen());
        Assert.DoesNotContain("elsewhere", host.Screen());

        // The first send is spaces only, and the chat expected below has no blank entry for it.
        TestGame.Run(host, "type Canvas/GameView/PanelChat/InputField    ", "click Canvas/GameView/PanelChat/BtnChatSend",
            "type Canvas/GameView/PanelChat/InputField hello", "click Canvas/GameView/PanelChat/BtnChatSend");

        var mine = GameData.PlayerData.Nick + " : hello";
        // Newest first, joined by " | ": the player's own line, then the earlier post.
        Assert.Contains("Canvas/GameView/PanelChat/DesChatInfo: " + mine + " | Other : here", host.Screen());
        List<Chat_Client> lines = null;
        // The server keeps the chat under the key "MapChat:" plus the map guid.
        WebApiManager.GetMapChat("MapChat:" + map, 0, 50, r => lines = r.ResponeData);
        EngineLoop.RunFrame();
        Assert.Equal(new[] { mine, "Other : here" }, lines.Select(c => c.Msg));
    }

    [Fact]
    public void RevealChargesThePriceAndDrawsTheSolutionThenWarnsWhenShort()
    {
        var host = StartPvp(UploadedMap(NewPlayer("Maker")));
        TestGame.Run(host, "click Canvas/GameView/BtnResult");
        // On this map the reveal costs 10, which brings the diamonds to 0.
        Assert.Contains("Canvas/GameView/GameViewDialog/DesResult: -10", host.Screen());

        TestGame.Run(host, "click Canvas/GameView/GameViewDialog/BtnCheckResult", "wait 5");

        Assert.Equal(0, (int)GameData.PlayerData.Diamond);
        var grid = GridManager.Instance;
        // Every slot of the route except its first and last, 31 of 33, is drawn as passed; (4,4)
        // lies off the route and is not.
        Assert.All(Solution.Skip(1).Take(Solution.Count - 2), i => Assert.True(grid.CanWalkSlots[i].ImagePass.activeSelf));
        Assert.False(grid.CanWalkSlots[Walkable.IndexOf((4, 4))].ImagePass.activeSelf);

        using (var log = new LogCapture())
        {
            // With 0 diamonds a second reveal plays the warning and never asks for the answer, and
            // the diamonds stay 0.
            TestGame.Run(host, "click Canvas/GameView/BtnResult", "click Canvas/GameView/GameViewDialog/BtnCheckResult", "wait 1");
            Assert.Contains("AudioController.Play(Warning)", log.Text);
            Assert.DoesNotContain("CheckAnswer", log.Text);
        }
        Assert.Equal(0, (int)GameData.PlayerData.Diamond);
    }

    [Fact]
    public void WinsAfterARevealReportNothingOnABountyOrOnAStrongCreatorsMap()
    {
        var creator = NewPlayer("Hunter");
        var bounty = PostedBounty(creator, 50);
        var host = StartPlayer(extraDiamonds: 20);
        TestGame.Run(host, "click Canvas/MainView/GridSub/BtnWanted", "wait 1", "type Canvas/WantedView/InputField " + bounty.ID,
            "click Canvas/WantedView/BtnIdGo", "wait 3", "click Canvas/GameView/BtnResult");
        // On this bounty the reveal shows a price of 20.
        Assert.Contains("Canvas/GameView/GameViewDialog/DesResult: -20", host.Screen());
        TestGame.Run(host, "click Canvas/GameView/GameViewDialog/BtnCheckResult", "wait 5", Solve, "wait 3");
        Assert.True(Shown("Canvas/GameView/GameNormalWin/MyPanel"));
        // A win after a reveal adds no pass to the bounty.
        Assert.Equal(0, TestGame.Login(creator).RewardMaps.Single().PassCount);

        var maker = NewPlayer("Strong");
        host = StartPvp(UploadedMap(maker), extraDiamonds: 20);
        // The stand-in's one map slot caps a craft score at 500, so the creator's 2000 is put on the map as received.
        StageManager.Instance.CurPvpMapConfig.Model.GameUser.ScoreMap = 2000;
        TestGame.Run(host, "click Canvas/GameView/BtnResult");
        Assert.Contains("Canvas/GameView/GameViewDialog/DesResult: -20", host.Screen());
        TestGame.Run(host, "click Canvas/GameView/GameViewDialog/BtnCheckResult", "wait 5", Solve, "wait 3");
        Assert.True(Shown("Canvas/GameView/GameNormalWin/MyPanel"));
        // On the strong creator's map too, a win after a reveal adds no pass.
        Assert.Equal(0, TestGame.Login(maker).Maps.Single().PassCount);
    }

    [Fact]
    public void FinishedAdCreditsDiamonds()
    {
        var host = StartPvp(UploadedMap(NewPlayer("Maker")));
        TestGame.Run(host, "click Canvas/GameView/BtnResult", "click Canvas/GameView/GameViewDialog/BtnGetAd", "wait 1");

        // The ad adds AdRewardDiamond to the player's 10 diamonds, and the dialog shows the new
        // total.
        Assert.Equal(10 + GameServer.Amounts.AdRewardDiamond, (int)GameData.PlayerData.Diamond);
        Assert.Contains("Canvas/GameView/GameViewDialog/DesDiamond: " + GameData.PlayerData.Diamond, host.Screen());
    }
}
