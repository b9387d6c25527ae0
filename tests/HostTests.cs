/*
 * Drives the login screen through a GameHost and checks what the game shows and what the server
 * holds afterwards. It covers a guest login, an account login tapped twice, a restart that logs in
 * from kept credentials, a wrong password, and a main screen filled from the server's user record.
 * Each test starts its own host and checks screen paths with GameHost.Find and the text dump from
 * Screen.
 */
using LineWebApi.PG;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("server")]
public class HostTests
{
    [Fact]
    public void GuestLoginReachesTheMainScreen()
    {
        var host = TestGame.Start();
        Assert.NotNull(GameHost.Find("Canvas/LoginView"));

        TestGame.Run(host, "click Canvas/LoginView/BtnVisitorGo", "wait 1");

        Assert.Null(GameHost.Find("Canvas/LoginView"));
        Assert.NotNull(GameHost.Find("Canvas/MainView"));
        // The guest's local user guid must be the guid of the model the server returned.
        Assert.Equal(GameData.PlayerData.UserGuid, WebApiManager.CurrentModel.Guid.ToString());
    }

    [Fact]
    public void AccountLoginWithAWrongPasswordShowsTheServersMessageAndStays()
    {
        // A name made from a new GUID, so no earlier run has used this account.
        var account = "acc" + System.Guid.NewGuid().ToString("N");
        var host = TestGame.Start();
        TestGame.Run(host, "type Canvas/LoginView/InputFieldAccount " + account, "type Canvas/LoginView/InputFieldPassedWord right");
        using (var log = new LogCapture())
        {
            // A second tap before the answer sends no second login.
            PointerInput.Click(GameHost.Find("Canvas/LoginView/BtnGo"));
            PointerInput.Click(GameHost.Find("Canvas/LoginView/BtnGo"));
            TestGame.Run(host, "wait 1");
            // Exactly one success line in the captured log shows that only one login went through.
            Assert.Single(log.Text.Split('\n'), l => l.StartsWith("[Log] 登录成功:"));
        }
        Assert.NotNull(GameHost.Find("Canvas/MainView"));

        // The next start logs in with what was kept, which is not the password.
        Assert.NotEqual("right", PlayerPrefs.GetString("tempStore-Passed"));
        // A plain new host with nothing typed, so only what the earlier login kept can log in
        // here.
        host = new GameHost();
        host.Start();
        TestGame.Run(host, "click Canvas/LoginView/BtnGo", "wait 1");
        Assert.NotNull(GameHost.Find("Canvas/MainView"));

        host = TestGame.Start();
        TestGame.Run(host, "type Canvas/LoginView/InputFieldAccount " + account, "type Canvas/LoginView/InputFieldPassedWord wrong",
            "click Canvas/LoginView/BtnGo", "wait 1");

        Assert.Contains("Canvas/LoginView/DesError: " + ResponeCodeMsg.GetMsg(ResponeCode.Fail_LoginPasswordNotMatch), host.Screen());
        Assert.Null(GameHost.Find("Canvas/MainView"));
    }

    [Fact]
    public void MainScreenShowsTheServersUserAndOpensTheDayTips()
    {
        var nick = TestGame.NewNick();
        var diamonds = 0;
        var host = TestGame.StartInMain(data =>
        {
            // The player already has a nick on the server, but not in the local data.
            TestGame.Login(data.GetUserName(), Scenes.LimitStage);
            // The diamond count comes from the server's answer to the nick change, so the main
            // screen must show the server's value.
            diamonds = TestGame.Call((ok, fail) => WebApiManager.ChangeNickName(nick, ok, fail)).ResponeData.Diamond;
            data.Nick = null;
            data.MaxStage = Scenes.LimitStage;
        });
        TestGame.Run(host, "wait 1");

        var screen = host.Screen();
        Assert.Contains("Canvas/MainView/DesNick: " + nick, screen);
        Assert.Contains("Canvas/MainView/DesDiamond: " + diamonds, screen);
        Assert.Contains("Canvas/MainView/DesPower: 6", screen);
        Assert.NotNull(GameHost.Find("Canvas/DayTipView/MyPanel"));
    }
}
