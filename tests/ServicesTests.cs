/*
 * Checks the shop's payments, banner ads, Game Center sign-in and crash reports by driving the
 * client and reading screen text and captured log lines. For payments,
 * AnySDKIAP.SucceedNextPayment makes the next purchase report success with a given order id, and
 * the fixture's server credits only orders registered with RegisterOrder. So a paid purchase with
 * a registered order adds diamonds, while a purchase never paid or paid with an unknown order
 * leaves the balance at its starting 10.
 */
using System;
using Host;
using Xunit;

/// <summary>
/// The shop and its payments, banner ads, Game Center sign-in and crash reports, through the host.
/// </summary>
[Collection("server")]
public class ServicesTests
{
    private const string Shop = "Canvas/GameShopDiamondView";

    private readonly ServerFixture _fixture;

    public ServicesTests(ServerFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void PaidPackBoughtFromTheGameDialogIsCreditedAfterTheServerChecksTheOrder()
    {
        var host = TestGame.StartInMain();
        TestGame.Run(host, "click Canvas/MainView/GridMain/BtnStage", "wait 2", "click Canvas/GameView/BtnResult",
            "click Canvas/GameView/GameViewDialog/BtnBuyDiamond", "wait 1");
        var order = "order-" + Guid.NewGuid().ToString("N");
        anysdk.AnySDKIAP.SucceedNextPayment(order);
        // The order is registered for this player's Guid with 120 diamonds, matching Pack120.
        _fixture.Server.RegisterOrder(order, WebApiManager.CurrentModel.Guid, 120);

        TestGame.Run(host, "click " + Shop + "/GridPack/Pack120", "wait 3");

        // 10 starting diamonds plus 120 from the pack gives 130; the shop and loading screens are
        // closed afterwards.
        Assert.Equal(130, (int)GameData.PlayerData.Diamond);
        Assert.Contains("Canvas/GameView/GameViewDialog/DesDiamond: 130", host.Screen());
        Assert.Null(GameHost.Find(Shop));
        Assert.Null(GameHost.Find("Canvas/LoadingView"));
    }

    [Fact]
    public void UnpaidPaymentsAndOrdersTheServerDoesNotKnowCreditNothing()
    {
        var host = TestGame.StartInMain();
        // No SucceedNextPayment call precedes this purchase, so it is not paid: the balance stays
        // 10 and the shop stays open.
        TestGame.Run(host, "click Canvas/MainView/GridSub/BtnShop", "click " + Shop + "/GridPack/Pack60", "wait 1");

        Assert.Equal(10, (int)GameData.PlayerData.Diamond);
        Assert.NotNull(GameHost.Find(Shop));
        Assert.Null(GameHost.Find("Canvas/LoadingView"));

        using (var log = new LogCapture())
        {
            // The order id is never registered, so the server does not know it; the client credits
            // nothing and reports the failure through BuglyAgent.ReportException.
            anysdk.AnySDKIAP.SucceedNextPayment("forged-" + Guid.NewGuid().ToString("N"));
            TestGame.Run(host, "click " + Shop + "/GridPack/Pack400", "wait 22");

            Assert.Equal(10, WebApiManager.CurrentModel.Diamond);
            Assert.Contains("Canvas/MainView/DesDiamond: 10", host.Screen());
            Assert.Null(GameHost.Find("Canvas/LoadingView"));
            Assert.Contains("BuglyAgent.ReportException(支付订单获取失败", log.Text);
        }
    }

    [Fact]
    public void TheBannerShowsAtStartAndAdsAnswerThroughTheAdsListener()
    {
        using (var log = new LogCapture())
        {
            var host = TestGame.StartInMain();
            // The banner's callback is already logged when the main screen starts.
            Assert.Contains("[Log] 广告展示回调", log.Text);
            AnySdkMgr.Instance.PreloadAds();
            AnySdkMgr.Instance.HideAds();
            TestGame.Run(host, "wait 1");

            // After PreloadAds and HideAds the listener's other callbacks must also appear in the
            // log within one second.
            Assert.Contains("[Log] 广告接受成功回调", log.Text);
            Assert.Contains("[Log] 广告消失回调", log.Text);
            Assert.Contains("[Log] 广告展示回调", log.Text);
        }
    }

    [Fact]
    public void GameCenterSignInLogsInAgainWithTheGameCenterId()
    {
        var id = "P" + Guid.NewGuid().ToString("N");
        // Set before the client starts so sign-in picks it up; the finally block clears it so
        // later tests sign in normally.
        Environment.SetEnvironmentVariable("GAME_CENTER_PLAYER_ID", id);
        try
        {
            var host = TestGame.StartInMain();
            TestGame.Run(host, "wait 2");

            // The user id becomes GameCenter_ plus the id, both locally and on the server model.
            Assert.Equal("GameCenter_" + id, GameData.PlayerData.UserId);
            Assert.Equal("GameCenter_" + id, WebApiManager.CurrentModel.UserID);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_CENTER_PLAYER_ID", null);
        }
    }

    [Fact]
    public void CrashReportsStartOnTheMainScreen()
    {
        using (var log = new LogCapture())
        {
            var host = TestGame.StartInMain();
            TestGame.Run(host, "wait 1");

            // Starting the main screen initializes the crash reporter and enables its exception
            // handler.
            Assert.Contains("BuglyAgent.InitWithAppId(", log.Text);
            Assert.Contains("BuglyAgent.EnableExceptionHandler()", log.Text);
        }
    }
}
