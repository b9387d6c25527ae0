/*
 * Drives the main scene's developer panels through host commands after TestGame.StartInMain with
 * tools on, then checks captured log text, the client's current model, the saved player data and
 * files under the persistent or asset data folders. Some tests upload a map as a separate
 * throwaway user inside the setup callback, before the game starts, so calls that need another
 * player's map have one. The stage-file test writes into the Resources folder and puts back or
 * deletes the file in a finally block. All tests share static game state and run one at a time in
 * the "server" collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.zScripts;
using Host;
using LineWebApi.PG;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// The developer tools of the main scene, with the host started with --tools.
/// </summary>
[Collection("server")]
public class ToolsTests
{
    /// <summary>Another player's map on the server, for the calls that need one.</summary>
    private static string UploadAMap()
    {
        // A 4x4 board whose win path covers the ten cells 0 to 9.
        var config = new StageConfig { TableType = TableType.Table4X4, WinPath = Enumerable.Range(0, 10).ToList() };
        // A fresh random name gives a new user, so the uploaded map belongs to someone other than
        // the player the test later signs in as.
        TestGame.Login("t-" + Guid.NewGuid().ToString("N"));
        // Uploads into slot 0 and returns the guid of the first map in the reply.
        return TestGame.Call((ok, fail) => WebApiManager.UploadMap(0, config, ok, fail)).ResponeData.Maps[0].Guid.ToString();
    }

    [Fact]
    public void WebApiTestButtonsReachTheServerAndLogTheAnswers()
    {
        string map = null;
        // The upload runs in setup, so it happens before the game starts and before the guest
        // login.
        var host = TestGame.StartInMain(data => map = UploadAMap(), true);
        using (var log = new LogCapture())
        {
            // Each gui command presses a panel button by its label; the waits give the chat post
            // and then the chat fetch a frame to answer before the log is read.
            TestGame.Run(host, "gui Login", "gui 获得随机地图", "gui 设置信息", "gui BindUserName", "gui 增加50钻石",
                "gui 购买体力", "gui 购买符文A", "gui 获得每日钻石", "gui 公告", "gui 验证游戏", "gui 排名1~5", "gui 工匠6~10",
                "gui 解谜1~5", "gui 富人1~5", "gui 发送对话", "wait 1", "gui 对话1~5", "wait 1");
            // The panel draws no button for these two; the client calls them as they are.
            WebApiManager.GreatMap(map, r => Debug.Log("Great " + r.ResponeCode), null);
            WebApiManager.ForceUpdateRank();
            TestGame.Run(host, "wait 1");

            // The tools panel is expected to switch the client into both debugging modes.
            Assert.True(WebApiHelper.Debugging && WebApiHelper.LocalDebug);
            var model = WebApiManager.CurrentModel;
            Assert.Equal("DemoTest", model.UserName);
            Assert.Equal("Demo", model.LoginUserName);
            Assert.Equal(1, model.BuyFatigueTimes);
            Assert.Equal(1, model.RuneLv);
            Assert.Contains("Claim Diamond : " + GameServer.Amounts.DailyClaimDiamond, log.Text);
            Assert.Contains("[Log] " + GameServer.Amounts.Announcement, log.Text);
            // The validation button must fail: no success line, and a bare Fail code logged on a
            // line of its own.
            Assert.DoesNotContain("[Log] 验证成功", log.Text);
            Assert.Contains("[Log] " + ResponeCode.Fail + Environment.NewLine, log.Text);
            // Takes the number sent in the chat post's request body, so the next check can find
            // that same message at the head of the fetched chat data.
            var posted = Regex.Match(log.Text, "\"Key\": \"Stage:ChatMapTest\",   \"Msg\": \"(\\d+)\"").Groups[1].Value;
            Assert.Contains("[Log] Data : [   {     \"Msg\": \"" + posted + "\"", log.Text);
            Assert.Contains("[Log] 绑定成功", log.Text);
            foreach (var request in new[] { "SetMapOwenerMessage", "GetRanks", "GetMapRanks", "GetPvpRanks", "GetDiamondRanks" })
                Assert.Contains("[Log] Request : " + request, log.Text);
            Assert.Contains("[Log] Great Succeed", log.Text);
            Assert.Contains("[Log] Update Rank Result : [", log.Text);
            // Fails if any gui command above named a label the panel did not draw.
            Assert.DoesNotContain("GUI.Press: no button", log.Text);
        }
    }

    [Fact]
    public void TestRobotFinishesTheMatchWithTheStoredSolutionAndSetsPower()
    {
        var host = TestGame.StartInMain(data =>
        {
            UploadAMap();
            // Puts the player past Scenes.LimitStage before the game starts.
            data.MaxStage = Scenes.LimitStage + 1;
        }, true);
        // Opens PvP, starts a match on a server map and waits for it to load.
        TestGame.Run(host, "click Canvas/MainView/GridMain/BtnPvp", "click Canvas/MatchView/BtnGo", "wait 3");
        var before = WebApiManager.CurrentModel.MapTotalPass;

        // The F key must finish the match, so the model's total pass count rises by exactly one.
        TestGame.Run(host, "key F", "wait 3");

        Assert.Equal(before + 1, WebApiManager.CurrentModel.MapTotalPass);
        TestGame.Run(host, "key R");
        // After the R key, Power must read 10.
        Assert.Equal(10, (int)GameData.PlayerData.Power);
    }

    [Fact]
    public void ScreenShotKeyAndAnimationCaptureWriteBlankPngFrames()
    {
        var host = TestGame.StartInMain(tools: true);

        // F8 takes one screenshot, and the first Run captures 25 frames into PNG_Animations.
        TestGame.Run(host, "key F8", "gui Run", "wait 2");
        // Once the capture is done the sky camera must render to the screen again, not to a
        // texture.
        Assert.Null(GameHost.Find("AnimationToPNG").GetComponent<AnimationToPNG>().SkyCamera.targetTexture);
        // A second capture at half speed must leave Time.timeScale as it found it and writes its
        // 25 frames to PNG_Animations1.
        Time.timeScale = 0.5f;
        TestGame.Run(host, "gui Run", "wait 2");
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal(25, Directory.GetFiles(Path.Combine(Application.persistentDataPath, "PNG_Animations1", "layer_background")).Length);

        var shots = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Screenshot"), "*.png");
        var frames = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "PNG_Animations", "layer_background"), "*.png");
        Assert.Single(shots);
        Assert.Equal(25, frames.Length);
        // Bytes 1 to 3 of every PNG file hold the ASCII letters "PNG" from the format's signature.
        Assert.All(shots.Concat(frames), f => Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(f), 1, 3)));
    }

    [Fact]
    public void StageManagerMenuLoadsAStageFileAndSavesTheBoardBack()
    {
        var config = new StageConfig
        {
            TableType = TableType.Table4X4,
            NeedPassedPoint = new List<int> { 3, 20 },
            NotWalkablePoint = new List<int> { 7 },
            WinPath = Enumerable.Range(0, 10).ToList(),
        };
        config.BlankInfo[0] = SymbolType.Sun;
        config.BlankInfo[5] = SymbolType.Moon;
        var file = Path.Combine(Application.dataPath, "Resources", "StageConfig", "Stage100.json");
        // Any existing Stage100.json is kept here and written back in finally.
        var kept = File.Exists(file) ? File.ReadAllText(file) : null;
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, JsonConvert.SerializeObject(config));
        try
        {
            var host = TestGame.StartInMain(tools: true);
            // Points the stage manager at the file written above.
            StageManager.Instance.Stage = 100;

            TestGame.Run(host, "menu StageManager Load Stage");
            Assert.Contains("runes: 0=Sun 5=Moon", host.Screen());
            // With the file gone, loading again must log that message and not throw; Save then
            // writes the board still loaded from the first file.
            File.Delete(file);
            using (var log = new LogCapture())
            {
                TestGame.Run(host, "menu StageManager Load Stage");
                Assert.Contains("已经通关", log.Text);
            }
            TestGame.Run(host, "menu StageManager Save Stage");

            var saved = JsonConvert.DeserializeObject<StageConfig>(File.ReadAllText(file));
            Assert.Equal(config.NeedPassedPoint, saved.NeedPassedPoint);
            Assert.Equal(config.NotWalkablePoint, saved.NotWalkablePoint);
            Assert.Equal(config.BlankInfo, saved.BlankInfo);
        }
        finally
        {
            // Deletes the file if none existed before, otherwise restores its old contents.
            if (kept == null)
                File.Delete(file);
            else
                File.WriteAllText(file, kept);
        }
    }

    [Fact]
    public void ScratchPanelsReverseTheirLists()
    {
        var host = TestGame.StartInMain(tools: true);

        TestGame.Run(host, "gui gogogo", "gui Go", "gui Gokkk");

        // The first panel's list must end up as 9 down to 0.
        Assert.Equal(Enumerable.Range(0, 10).Reverse(), GameHost.Find("testa").GetComponent<testa>().gogogo1);
        // The second panel's array must read 4, 5, 3, 2, 1.
        Assert.Equal(new[] { 4, 5, 3, 2, 1 }, GameHost.Find("testc").GetComponent<testc>().tt);

        // Nothing answers on the scratch request's port: the failure is reported, not thrown.
        using (var log = new LogCapture())
        {
            TestGame.Run(host, "gui Go2");
            Assert.Contains("[Error] Request Failed! Error", log.Text);
            Assert.DoesNotContain("[Exception]", log.Text);
        }
    }

    [Fact]
    public void UnityAdsExampleShowsItsAds()
    {
        var host = TestGame.StartInMain(tools: true);
        using (var log = new LogCapture())
        {
            TestGame.Run(host, "gui go", "gui go2");

            // Two buttons give two Show calls and two success lines.
            Assert.Equal(2, log.Text.Split('\n').Count(l => l.StartsWith("[Log] Advertisement.Show(")));
            Assert.Equal(2, log.Text.Split('\n').Count(l => l.StartsWith("[Log] The ad was successfully shown.")));
        }
    }

    [Fact]
    public void BmobPayTestPaymentsAnswerUnpaid()
    {
        var host = TestGame.StartInMain(tools: true);
        using (var log = new LogCapture())
        {
            TestGame.Run(host, "gui Pay 0.01 - ali", "gui Pay 0.01 - Wechat");

            // Both payment methods at 0.01 must log a failure that says unpaid.
            Assert.Equal(2, log.Text.Split('\n').Count(l => l.StartsWith("[Log] Pay Fail : ") && l.Contains("unpaid")));
            // Diamond must still read 10 after both failed payments.
            Assert.Equal(10, (int)GameData.PlayerData.Diamond);
        }
    }
}
