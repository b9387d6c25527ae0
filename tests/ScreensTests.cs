/*
 * Drives the rank, runes and settings screens from the main screen's sub buttons against the
 * shared server. Ranks asks the server for a list through the same WebApiManager call the screen
 * uses, and AssertRows compares it with the nicks the rank view shows. Settings effects are
 * checked through log lines captured while the buttons are clicked. Dispose clears the logged-in
 * model so each test starts without one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using LineDatabase.Model;
using LineWebApi.PG;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Ranks and country, the runes catalogue and the settings, from the main screen's sub buttons.</summary>
[Collection("server")]
public class ScreensTests : IDisposable
{
    public void Dispose()
    {
        WebApiManager.CurrentModel = null;
    }

    private static string Text(string path)
    {
        return GameHost.Find(path).GetComponent<Text>().text;
    }

    /// <summary>
    /// Called with arguments 0 and 50; errors are ignored, and the list is read after one engine
    /// frame, so null comes back if no reply has arrived by then.
    /// </summary>
    private static List<T> Ranks<T>(Action<int, int, Action<ServerRespone<List<T>>>, Action<ServerRespone>> send)
    {
        List<T> list = null;
        send(0, 50, r => list = r.ResponeData, e => { });
        EngineLoop.RunFrame();
        return list;
    }

    private static void AssertRows(IEnumerable<string> nicks)
    {
        // Only the first RankRows nicks are compared; NotEmpty keeps an empty server list from
        // passing unchecked.
        var expected = nicks.Take(Scenes.RankRows).ToList();
        Assert.NotEmpty(expected);
        // Row i of the view must show the i-th nick; a missing row makes GetComponent fail on
        // null.
        Assert.Equal(expected, expected.Select((_, i) => Text("Canvas/RankView/GridRankItem/Row" + i + "/DesNick")));
    }

    [Fact]
    public void RanksShowTheServersListsAndAFlagChangesTheCountry()
    {
        var host = TestGame.StartPlayer();
        TestGame.Run(host, "click Canvas/MainView/GridSub/BtnRank", "wait 1");
        Assert.False(GameHost.Find("Canvas/MainView") != null);
        AssertRows(Ranks<DiamondRank>(WebApiManager.GetRicherRank).Select(r => r.NickName));
        TestGame.Run(host, "click Canvas/RankView/GridTab/TabPuzzle");
        AssertRows(Ranks<PvpRank>(WebApiManager.GetPuzzleRank).Select(r => r.NickName));
        TestGame.Run(host, "click Canvas/RankView/GridTab/TabCraft");
        AssertRows(Ranks<MapRank>(WebApiManager.GetCraftRank).Select(r => r.NickName));

        // Choosing JP on the country screen closes it and updates the local player, the server
        // model and the rank item's flag.
        TestGame.Run(host, "click Canvas/RankView/BtnEditor", "wait 1", "click Canvas/SelectCountyView/GridItem/JP", "wait 1");

        Assert.Null(GameHost.Find("Canvas/SelectCountyView"));
        Assert.Equal("JP", GameData.PlayerData.Country);
        Assert.Equal("JP", WebApiManager.CurrentModel.Country);
        Assert.Equal("JP", RankView.Instance.RankItem.ImageCountry.sprite.name);
    }

    [Fact]
    public void RuneCatalogueOpensTheTutorialOfTheTappedRune()
    {
        var host = TestGame.StartPlayer();
        TestGame.Run(host, "click Canvas/MainView/GridSub/BtnRunes", "wait 1");
        Assert.Equal("SymbolSun", Text("Canvas/RuneTipView/Grid/Rune1/Localize"));

        TestGame.Run(host, "click Canvas/RuneTipView/Grid/Rune1", "wait 1");

        Assert.Equal("SymbolSun", Text("Canvas/RuneTutorialView/Localize"));
        var tutorial = RuneTutorialView.Intance;
        // The tutorial shows the tapped rune's icon and its two tutorial images, checked by sprite
        // name.
        Assert.Equal(new[] { "Sun", "分离1", "分离2" }, new[] { tutorial.Icon, tutorial.ImageTur1, tutorial.ImageTur2 }.Select(i => i.sprite.name));
        TestGame.Run(host, "click Canvas/RuneTutorialView/BtnClose", "wait 1");
        Assert.Null(GameHost.Find("Canvas/RuneTutorialView"));
        Assert.NotNull(GameHost.Find("Canvas/RuneTipView"));
    }

    [Fact]
    public void SettingsMuteSwitchLanguageShowAboutAndOpenTheRateLink()
    {
        var host = TestGame.StartPlayer();
        TestGame.Run(host, "click Canvas/MainView/GridSub/BtnSetting", "wait 1");

        // Captured lines stay readable after the using block, so the asserts below check calls
        // recorded during the clicks.
        var log = new LogCapture();
        using (log)
        {
            TestGame.Run(host, "click Canvas/SettingView/BtnSound", "click Canvas/SettingView/BtnLa1", "click Canvas/SettingView/BtnAbout",
                "click Canvas/SettingView/BtnRate");
        }

        Assert.Contains("AudioController.MuteSound(True)", log.Text);
        Assert.NotNull(GameHost.Find("Canvas/SettingView/MusicMark"));
        Assert.Equal("English", I2.Loc.LocalizationManager.CurrentLanguage);
        Assert.NotNull(GameHost.Find("Canvas/SettingView/PanelUs"));
        // The rate button opens the store page through Application.OpenURL, which shows up in the
        // captured log.
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=", log.Text);
        TestGame.Run(host, "click Canvas/SettingView/BtnPanelUsClose", "wait 1");
        Assert.Null(GameHost.Find("Canvas/SettingView/PanelUs"));
    }
}
