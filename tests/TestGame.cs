using System;
using System.Reflection;
using Assets.zScripts;
using Host;
using LineDatabase.Model;
using LineWebApi.PG;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts the game through the host as a player's new install would, against the server stand-in.
/// </summary>
internal static class TestGame
{
    /// <summary>
    /// A new install: its own data folder, nothing loaded, nobody signed in; setup may change the
    /// saved player data before the game starts.
    /// </summary>
    public static GameHost Start(Action<PlayerData> setup = null, bool tools = false)
    {
        TestSetup.Init();
        var data = Reloaded();
        WebApiManager.CurrentModel = null;
        GameData.GameModel = GameModel.Noraml;
        if (setup != null)
        {
            setup(data);
            GameData.StoreData();
        }
        var host = new GameHost(tools);
        host.Start();
        return host;
    }

    /// <summary>Drops the loaded player data, as a new start of the game would, and reads what was saved.</summary>
    public static PlayerData Reloaded()
    {
        typeof(GameData).GetField("_playerData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return GameData.PlayerData;
    }

    /// <summary>Starts and logs in as a guest, which loads the main scene.</summary>
    public static GameHost StartInMain(Action<PlayerData> setup = null, bool tools = false)
    {
        var host = Start(setup, tools);
        Run(host, "click Canvas/LoginView/BtnVisitorGo", "wait 1");
        Assert.NotNull(GameHost.Find("Canvas/MainView"));
        return host;
    }

    /// <summary>
    /// In main as a player at that stage with a nick on the server; setup runs logged in as the player.
    /// </summary>
    public static GameHost StartPlayer(int maxStage = Scenes.LimitStage + 1, Action<PlayerData> setup = null)
    {
        return StartInMain(data =>
        {
            data.MaxStage = maxStage;
            Login(data.GetUserName(), maxStage);
            Call((ok, fail) => WebApiManager.ChangeNickName(NewNick(), ok, fail));
            if (setup != null)
                setup(data);
        });
    }

    /// <summary>A nick no other test has: the prefix and eight random letters.</summary>
    public static string NewNick(string prefix = "N")
    {
        return prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
    }

    public static string Run(GameHost host, params string[] commands)
    {
        var output = string.Empty;
        foreach (var command in commands)
        {
            output = host.Execute(command);
            Assert.DoesNotContain("no active object", output);
        }
        return output;
    }

    /// <summary>Sends one client call outside the game's screens and runs the frame that answers it.</summary>
    public static ServerRespone<GameUser> Call(Action<Action<ServerRespone<GameUser>>, Action<ServerRespone>> send)
    {
        return Answer(send);
    }

    /// <summary>The same for a call that answers a plain reply, which must come.</summary>
    public static void Send(Action<Action<ServerRespone>, Action<ServerRespone>> send)
    {
        Assert.NotNull(Answer(send));
    }

    /// <summary>Logs in outside the game's screens, as the game does, with that stage.</summary>
    public static GameUser Login(string name, int stage = 0)
    {
        return Call((ok, fail) => WebApiManager.Login(name, null, stage, ok, fail)).ResponeData;
    }

    private static T Answer<T>(Action<Action<T>, Action<ServerRespone>> send) where T : class
    {
        T reply = null;
        ServerRespone error = null;
        send(r => reply = r, e => error = e);
        EngineLoop.RunFrame();
        Assert.True(error == null, error == null ? null : error.Msg);
        return reply;
    }
}
