/*
 * Drives the game client through scripted host commands against the shared server, checking the
 * roadmap hub: nickname entry, building and solving maps in the editor, viewing who passed them,
 * posting a bounty and claiming its pool back, the editor's limits, shop-bought runes and the
 * season tips. Most tests enter through StartInHub, which logs a player in with a given MaxStage,
 * runs optional setup, then clicks the roadmap button. Map state is read back from the server
 * model in WebApiManager.CurrentModel and the board from the text that host.Screen() prints. The
 * server clock is shared by every test in the collection, so a test that moves it records the
 * amount in _advanced and Dispose moves it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.zScripts;
using Host;
using LineDatabase.Model;
using LineWebApi.PG;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The roadmap hub (main button 1): nickname, the craft map, its results, the bounty map, season info.
/// </summary>
[Collection("server")]
public class RoadmapTests : IDisposable
{
    private const string Hub = "Canvas/MapSelectView";
    private const string Editor = "Canvas/EditorView";
    /// <summary>
    /// Both prefixes end in a slash so a slot name such as SlotSeparate, or a tile name written
    /// column x row such as 1x2, is appended directly; tile 1x2 is Blanks[1 + 2 * 4] = 9.
    /// </summary>
    private const string Palette = "Canvas/EditorView/GridBuildSlot/";
    private const string Tiles = "GridManager/Table/GridBlank/";

    /// <summary>The path the maker draws: along the bottom row, then up the right edge.</summary>
    private static readonly string[] SolveCommands = { "click " + Editor + "/BtnOk", "trace 16,0 16,16", "wait 1" };

    private readonly ServerFixture _fixture;
    /// <summary>
    /// Zero unless a test advances the server clock, so Dispose is a no-op for most tests.
    /// </summary>
    private TimeSpan _advanced;

    public RoadmapTests(ServerFixture fixture)
    {
        _fixture = fixture;
    }

    public void Dispose()
    {
        // Rewinds by the same amount this test moved the clock, so later tests on the shared
        // server see the time they expect.
        _fixture.Server.AdvanceClock(-_advanced);
    }

    /// <summary>In main with MaxStage 40 and a nick on the server; setup runs logged in as the player.</summary>
    private static GameHost StartInHub(Action<PlayerData> setup = null, int maxStage = 40)
    {
        var host = TestGame.StartPlayer(maxStage, setup);
        TestGame.Run(host, "click Canvas/MainView/GridMain/BtnRoadmap", "wait 1");
        Assert.NotNull(GameHost.Find(Hub));
        return host;
    }

    /// <summary>A map like the craft test's: a sun on tile 9, solved along the bottom and right edges.</summary>
    private static StageConfig SolvedMap()
    {
        var config = new StageConfig { TableType = TableType.Table4X4 };
        config.BlankInfo[9] = SymbolType.Sun;
        // Range(0, 17) yields 0..16 and sixteen more points follow, 33 in all, the same count the
        // editor tests expect after running SolveCommands.
        config.WinPath = Enumerable.Range(0, 17).Concat(new[] { 21, 26, 31, 48, 53, 58, 63, 80, 85, 90, 95, 112, 117, 122, 127, 144 }).ToList();
        return config;
    }

    /// <summary>Another user passes the map through PvP by the given path.</summary>
    private static void PassByAnotherUser(string mapGuid, List<int> path)
    {
        // Logging in as a fresh random user replaces the current session, so the pass is recorded
        // against someone other than the map's owner.
        TestGame.Login("other-" + Guid.NewGuid().ToString("N"), 40);
        // PlayMap and FinishMap are sent while the model is Pvp, then the model is set back to
        // Noraml so code that runs afterwards is not left in PvP mode.
        GameData.GameModel = GameModel.Pvp;
        TestGame.Send((ok, fail) => WebApiManager.PlayMap(mapGuid, ok, fail));
        TestGame.Send((ok, fail) => WebApiManager.FinishMap(mapGuid, 30, path, ok, fail));
        GameData.GameModel = GameModel.Noraml;
    }

    private static BlankBuildSlot PaletteSlot(BuildType type)
    {
        return GameHost.Find(Palette + "Slot" + type).GetComponent<BlankBuildSlot>();
    }

    private static string BoardRow(GameHost host, int y)
    {
        // The screen dump lists the board's 17 rows top-down after a line reading board:, so row y
        // sits at top + 16 - y; y = 0 is the last board line and y = 16 the first.
        var board = host.Screen().Split('\n');
        var top = Array.IndexOf(board, "board:") + 1;
        return board[top + 16 - y];
    }

    [Fact]
    public void WithoutANickTheHubAsksForOneAndATakenNameIsRefused()
    {
        var taken = TestGame.NewNick();
        // The setup gives the player MaxStage 40 but, unlike StartPlayer, no nickname, and claims
        // the taken nick under another user first.
        var host = TestGame.StartInMain(data =>
        {
            data.MaxStage = 40;
            TestGame.Login("other-" + Guid.NewGuid().ToString("N"), 1);
            TestGame.Call((ok, fail) => WebApiManager.ChangeNickName(taken, ok, fail));
        });
        TestGame.Run(host, "click Canvas/MainView/GridMain/BtnRoadmap", "wait 1");
        Assert.NotNull(GameHost.Find("Canvas/InputNickView"));

        // The taken nick is refused with the client's nickname error tip and the hub stays closed.
        TestGame.Run(host, "type Canvas/InputNickView/DesNick " + taken, "click Canvas/InputNickView/BtnNickGo", "wait 1");
        Assert.Contains("昵称出错,可能存在非法字符", host.Screen());
        Assert.Null(GameHost.Find(Hub));

        var nick = TestGame.NewNick();
        // The roadmap button is clicked again and a new, free nick is typed; it is then stored on
        // the server model and shown on the main screen.
        TestGame.Run(host, "click Canvas/MainView/GridMain/BtnRoadmap", "wait 1",
            "type Canvas/InputNickView/DesNick " + nick, "click Canvas/InputNickView/BtnNickGo", "wait 1");
        Assert.NotNull(GameHost.Find(Hub));
        Assert.Equal(nick, WebApiManager.CurrentModel.NickName);
        Assert.Contains("Canvas/MainView/DesNick: " + nick, host.Screen());
    }

    [Fact]
    public void CraftMapIsBuiltSolvedUploadedAndLeftBackToTheHub()
    {
        var host = StartInHub();
        TestGame.Run(host, "click " + Hub + "/PanelCraft/BtnEditor", "wait 1");
        Assert.Null(GameHost.Find(Hub));
        // Opening the editor hides the hub and switches the game into Build mode.
        Assert.Equal(GameModel.Build, GameData.GameModel);

        TestGame.Run(host, "click " + Palette + "SlotSeparate");
        Assert.Equal(SymbolType.Moon, PaletteSlot(BuildType.Separate).SymbolType);
        // Taps cycle a path point: one tap makes it not walkable (#), two make it a must-pass
        // point (*); here 4,0 gets two taps and 0,4 one, stored as NeedPassedPoint 4 and
        // NotWalkablePoint 32.
        TestGame.Run(host, "drag " + Palette + "SlotSeparate " + Tiles + "1x2", "tap 4,0", "tap 4,0", "tap 0,4");
        Assert.Equal(SymbolType.Moon, GridManager.Instance.Blanks[1 + 2 * 4].SymbolType);
        Assert.Equal("S...*............", BoardRow(host, 0));
        Assert.StartsWith("#", BoardRow(host, 4));

        // Solving uploads the map to slot 0, so Single fails if the slot is empty or holds more
        // than one map.
        TestGame.Run(host, SolveCommands);
        Assert.Contains(Editor + "/DesSucess/Text: Success", host.Screen());
        var map = WebApiManager.CurrentModel.Maps.Single(m => m.SlotIndex == 0);
        var config = JsonConvert.DeserializeObject<StageConfig>(map.JsonConfig);
        Assert.Equal(33, config.WinPath.Count);
        Assert.Equal(SymbolType.Moon, config.BlankInfo[9]);
        Assert.Equal(new[] { 4 }, config.NeedPassedPoint);
        Assert.Equal(new[] { 32 }, config.NotWalkablePoint);

        TestGame.Run(host, "click " + Editor + "/BtnBack");
        Assert.NotNull(GameHost.Find(Hub));
        Assert.Null(GameHost.Find(Editor));
    }

    [Fact]
    public void CraftResultsShowThePathsOtherPlayersPassedTheMapBy()
    {
        var path = SolvedMap().WinPath;
        var host = StartInHub(data =>
        {
            // Uploads SolvedMap to slot 0 as the player, then has another user pass it along the
            // same WinPath, so the results view has exactly one path to show.
            var user = TestGame.Call((ok, fail) => WebApiManager.UploadMap(0, SolvedMap(), ok, fail)).ResponeData;
            PassByAnotherUser(user.Maps.Single().Guid.ToString(), path);
        });

        TestGame.Run(host, "click " + Hub + "/PanelCraft/BtnResult", "wait 1");

        Assert.NotNull(GameHost.Find("Canvas/WinPathView/MyPanel"));
        // One recorded path equal to the WinPath, and tile 9 keeps the Sun the map was built with.
        Assert.Contains("Canvas/WinPathView/DesPaths: 1 | 1: " + string.Join(",", path), host.Screen());
        Assert.Equal(SymbolType.Sun, GameHost.Find("Canvas/WinPathView/GridItem/Tile9").GetComponent<WinPathItem>().Type);
    }

    [Fact]
    public void BountyMapIsBuiltPostedAndItsPoolClaimedOnceItHasRunOut()
    {
        // Debug_AddDiamond gives the player enough diamonds to fund the bounty pool.
        var host = StartInHub(data => TestGame.Call((ok, fail) => WebApiManager.Debug_AddDiamond(300, ok, fail)));
        const string panel = Hub + "/PanelWanted";
        TestGame.Run(host, "click " + panel + "/BtnEditor", "wait 1", "drag " + Palette + "SlotSeparate " + Tiles + "1x2");
        TestGame.Run(host, SolveCommands);
        Assert.NotNull(GameHost.Find(Editor + "/DesSucess"));
        // Solving in the Wanted editor posts nothing yet; the solved map waits locally in
        // StageConfig[1] with its 33 points.
        Assert.Empty(WebApiManager.CurrentModel.RewardMaps);
        Assert.Equal(33, GameData.PlayerData.StageConfig[1].WinPath.Count);

        var diamonds = (int)GameData.PlayerData.Diamond;
        // Slider value 2 posts a pool of 200: the bounty's TotalReward is 200 and the player's
        // diamonds drop by 200.
        TestGame.Run(host, "click " + Editor + "/BtnBack", "type " + panel + "/Slider 2", "type " + panel + "/InputField Catch me",
            "click " + panel + "/BtnGoWanted", "wait 1");
        var bounty = WebApiManager.CurrentModel.RewardMaps.Single();
        Assert.Equal(200, bounty.TotalReward);
        Assert.Equal("Catch me", bounty.OwenerMessage);
        Assert.Equal(diamonds - 200, (int)GameData.PlayerData.Diamond);
        Assert.NotNull(GameHost.Find(panel + "/ObjWanting"));
        Assert.Null(GameHost.Find(panel + "/BtnWaitGetReward"));
        Assert.Contains(panel + "/DesID: " + bounty.ID, host.Screen());

        // Moving the server clock 25 hours ahead lets the bounty run out with nobody having passed
        // it; the amount is kept so Dispose can rewind it.
        _advanced = TimeSpan.FromHours(25);
        _fixture.Server.AdvanceClock(_advanced);
        var name = GameData.PlayerData.UserName;
        // A fresh client logged in under the same user name reloads the bounty state from the
        // server.
        host = TestGame.StartInMain(data => data.UserName = name);
        TestGame.Run(host, "click Canvas/MainView/GridMain/BtnRoadmap", "wait 1", "click " + panel + "/BtnResult", "wait 1");
        Assert.Contains("Canvas/WinPathView/DesPaths: 0", host.Screen());
        Assert.Null(GameHost.Find(panel + "/ObjWanting"));

        // Claiming returns the whole unspent pool, bringing diamonds back to the value read before
        // posting, and the claim button then disappears.
        TestGame.Run(host, "click " + panel + "/BtnWaitGetReward", "wait 1");
        Assert.Equal(diamonds, (int)GameData.PlayerData.Diamond);
        Assert.Contains("Canvas/MainView/DesDiamond: " + diamonds, host.Screen());
        Assert.Null(GameHost.Find(panel + "/BtnWaitGetReward"));
    }

    [Fact]
    public void EditorKeepsTheRuneLimitTheLockedSlotsAndTheMarkerLimit()
    {
        var host = StartInHub(maxStage: 35);
        TestGame.Run(host, "click " + Hub + "/PanelCraft/BtnEditor", "wait 1");

        // Drags onto tiles 0..MaxRune, one more than the limit, using x = tile % 4 and y = tile /
        // 4; only MaxRune tiles are filled and Blanks[MaxRune] stays empty.
        for (var tile = 0; tile <= Scenes.MaxRune; tile++)
            TestGame.Run(host, "drag " + Palette + "SlotVeAndHori " + Tiles + (tile % 4) + "x" + (tile / 4));
        Assert.Equal(Scenes.MaxRune, GridManager.Instance.Blanks.Count(b => b.SymbolType != SymbolType.None));
        Assert.Equal(SymbolType.None, GridManager.Instance.Blanks[Scenes.MaxRune].SymbolType);

        // MaxStage 35 frees Rote and Specail1; Specail2 waits for stage 40; Specail3 is bought in the shop.
        TestGame.Run(host, "drag " + Palette + "SlotSpecail2 " + Tiles + "3x1", "drag " + Palette + "SlotSpecail3 " + Tiles + "3x1");
        Assert.Equal(SymbolType.ShapP1, GridManager.Instance.Blanks[7].SymbolType);
        TestGame.Run(host, "click " + Palette + "SlotSpecail2");
        Assert.Contains("Canvas/TipsView/DesTips: 40", host.Screen());
        TestGame.Run(host, "click " + Palette + "SlotSpecail3");
        Assert.Contains("Canvas/TipsView/DesLocalize: 该符文只能从商店中获得", host.Screen());
        TestGame.Run(host, "drag " + Palette + "SlotRote " + Tiles + "3x1");
        Assert.Equal(SymbolType.ShapRote_L2U1, GridManager.Instance.Blanks[7].SymbolType);

        // A third tap brings 1,0 back to empty, closing the cycle empty, #, *.
        TestGame.Run(host, "tap 1,0", "tap 1,0", "tap 1,0");
        Assert.Equal("S................", BoardRow(host, 0));
        // Seven taps but only six cells turn to #: the seventh, at 9,0, is refused.
        foreach (var x in new[] { 1, 2, 3, 5, 6, 7, 9 })
            TestGame.Run(host, "tap " + x + ",0");
        Assert.Equal("S###.###.........", BoardRow(host, 0));

        // The marker is built by hand with a sprite named NeedPassedP and dropped on 1,0, which
        // the taps left not walkable; the slot becomes must-pass and loses the not-walkable flag
        // and image.
        var slot = GridManager.Instance.GetSlot(new Vector2(1, 0));
        var marker = new GameObject("Marker");
        marker.AddComponent<SpriteRenderer>().sprite = new Sprite("NeedPassedP");
        marker.AddComponent<SlotDragItem>().CurTarget = slot.gameObject;
        marker.GetComponent<SlotDragItem>().SetSlotTarget();
        Assert.True(slot.IsNeedPassed);
        Assert.False(slot.NotWalkable);
        Assert.False(slot.ImageNotWalkP.activeSelf);
    }

    [Fact]
    public void ARuneBoughtInTheShopFreesItsPaidSlotAndTooFewDiamondsAreRefused()
    {
        const string runes = "Canvas/GameShopDiamondView/GridRune/";
        var host = StartInHub();
        // Buying RuneA spends the player's diamonds down to 0, so the RuneB purchase that follows
        // is refused with the not-enough-diamonds message.
        TestGame.Run(host, "click " + Hub + "/BtnBack", "click Canvas/MainView/GridSub/BtnShop", "click " + runes + "RuneA", "wait 1");
        Assert.Contains("Canvas/MainView/DesDiamond: 0", host.Screen());

        TestGame.Run(host, "click " + runes + "RuneB", "wait 1");
        Assert.Contains("Canvas/TipsView/DesLocalize: " + ResponeCodeMsg.GetMsg(ResponeCode.Fail_ResourcesNotEngnore_Diamond), host.Screen());

        TestGame.Run(host, "click Canvas/GameShopDiamondView/BtnClose", "wait 1", "click Canvas/MainView/GridMain/BtnRoadmap", "wait 1",
            "click " + Hub + "/PanelCraft/BtnEditor", "wait 1", "drag " + Palette + "SlotSpecail3 " + Tiles + "3x1",
            "drag " + Palette + "SlotSpecail4 " + Tiles + "2x1");
        Assert.NotEqual(SymbolType.None, GridManager.Instance.Blanks[7].SymbolType);
        Assert.Equal(PaletteSlot(BuildType.Specail3).SymbolType, GridManager.Instance.Blanks[7].SymbolType);
        Assert.Equal(SymbolType.None, GridManager.Instance.Blanks[6].SymbolType);
    }

    [Fact]
    public void ARuneClearedWithinASecondOfItsDropDoesNotGlow()
    {
        var host = StartInHub();
        // Press and release on the same tile clear the rune right after the drop; after two
        // seconds tile 9 is empty and its glow renderer's red channel is still 1.
        TestGame.Run(host, "click " + Hub + "/PanelCraft/BtnEditor", "wait 1", "drag " + Palette + "SlotSeparate " + Tiles + "1x2",
            "press " + Tiles + "1x2", "release", "wait 2");

        Assert.Equal(SymbolType.None, GridManager.Instance.Blanks[9].SymbolType);
        Assert.Equal(1f, GridManager.Instance.Blanks[9].SymbolItem.RuneEffect.RuneGlow.GetComponent<SpriteRenderer>().color.r);
    }

    [Fact]
    public void SeasonInfoOpensFromTheHubsTipButton()
    {
        var host = StartInHub();

        TestGame.Run(host, "click " + Hub + "/BtnTip", "wait 1");

        Assert.NotNull(GameHost.Find("Canvas/SeasonView/MyPanel"));
        // The season view lists tier 1 from 1500 points; leaving it brings the hub back.
        Assert.Contains("Canvas/SeasonView/GridItem/Tier1/DesScore: 1500+", host.Screen());
        TestGame.Run(host, "click Canvas/SeasonView/BtnBack");
        Assert.Null(GameHost.Find("Canvas/SeasonView"));
        Assert.NotNull(GameHost.Find(Hub));
    }

    [Fact]
    public void AfterBackToEditorTheNextEditorStepsACellOncePerTap()
    {
        var host = StartInHub();
        TestGame.Run(host, "click " + Hub + "/PanelCraft/BtnEditor", "wait 1", "drag " + Palette + "SlotSeparate " + Tiles + "1x2");
        TestGame.Run(host, SolveCommands);
        // Back to the editor reopens the editing panel without returning to the hub.
        TestGame.Run(host, "click " + Editor + "/BtnBackToEditor", "wait 1");
        Assert.NotNull(GameHost.Find(Editor + "/PanelEditor"));
        Assert.Null(GameHost.Find(Hub));
        TestGame.Run(host, "click " + Editor + "/BtnBack", "click " + Hub + "/PanelWanted/BtnEditor", "wait 1");

        // After the first editor is left, one tap must move a cell one step only, from . to #, not
        // on to *.
        TestGame.Run(host, "tap 4,0");

        Assert.Equal("S...#............", BoardRow(host, 0));
    }
}
