using System;
using System.IO;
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
        var folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA", folder);
        typeof(GameData).GetField("_playerData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        WebApiManager.CurrentModel = null;
        GameData.GameModel = GameModel.Noraml;
        if (setup != null)
        {
            setup(GameData.PlayerData);
            GameData.StoreData();
        }
        var host = new GameHost(tools);
        host.Start();
        return host;
    }

    /// <summary>Starts and logs in as a guest, which loads the main scene.</summary>
    public static GameHost StartInMain(Action<PlayerData> setup = null, bool tools = false)
    {
        var host = Start(setup, tools);
        Run(host, "click Canvas/LoginView/BtnVisitorGo", "wait 1");
        Assert.NotNull(GameHost.Find("Canvas/MainView"));
        return host;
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
        ServerRespone<GameUser> reply = null;
        ServerRespone error = null;
        send(r => reply = r, e => error = e);
        EngineLoop.RunFrame();
        Assert.True(error == null, error == null ? null : error.Msg);
        return reply;
    }
}
