using System;
using System.Collections.Generic;
using System.Linq;
using Assets.zScripts;
using GameServer;
using LineDatabase.Model;
using LineWebApi.PG;
using LineWebApi.PG.Respone;
using UnityEngine;
using Xunit;
using UserReply = LineWebApi.PG.ServerRespone<LineDatabase.Model.GameUser>;

[Collection("server")]
public class ServerTests : IDisposable
{
    public void Dispose()
    {
        GameData.GameModel = GameModel.Noraml;
        WebApiManager.CurrentModel = null;
    }

    /// <summary>
    /// Sends one client call and runs a frame, which waits for the reply and runs its callback.
    /// </summary>
    private static T Call<T>(Action<Action<T>, Action<ServerRespone>> send, out ServerRespone error) where T : class
    {
        T reply = null;
        ServerRespone failed = null;
        send(r => reply = r, e => failed = e);
        EngineLoop.RunFrame();
        error = failed;
        return reply;
    }

    private static UserReply Login(string name)
    {
        var reply = Call<UserReply>((ok, fail) => WebApiManager.Login(name, 0, ok, fail), out var error);
        Assert.Null(error);
        return reply;
    }

    private static string NewName()
    {
        return "t-" + Guid.NewGuid().ToString("N");
    }

    private static StageConfig MapConfig()
    {
        var config = new StageConfig { TableType = TableType.Table4X4, WinPath = Enumerable.Range(0, 10).ToList() };
        config.BlankInfo[0] = SymbolType.Sun;
        config.BlankInfo[5] = SymbolType.Moon;
        return config;
    }

    [Fact]
    public void LoginFindsOrCreatesTheUserByName()
    {
        var name = NewName();

        var first = Login(name);
        var again = Login(name);
        var other = Login(NewName());

        Assert.Equal(ResponeCode.Succeed_Login_NewUser, first.ResponeCode);
        Assert.Equal(ResponeCode.Succeed, again.ResponeCode);
        Assert.Equal(first.ResponeData.Guid, again.ResponeData.Guid);
        Assert.NotEqual(first.ResponeData.Guid, other.ResponeData.Guid);
        Assert.Equal(other.ResponeData.Guid, WebApiManager.CurrentModel.Guid);
    }

    [Fact]
    public void UploadedMapReachesAnotherUserAndCountsItsPass()
    {
        var creator = NewName();
        var config = MapConfig();
        Login(creator);
        var uploaded = Call<UserReply>((ok, fail) => WebApiManager.UploadMap(0, config, ok, fail), out var error);
        Assert.Null(error);
        var mapGuid = uploaded.ResponeData.Maps.Single().Guid;
        Assert.Equal(0, uploaded.ResponeData.Maps[0].PassCount);

        Login(NewName());
        GameData.GameModel = GameModel.Pvp;
        // Other tests' maps share the pool, so ask until the picked map is this one.
        Map got = null;
        for (var i = 0; i < 50 && (got == null || got.Guid != mapGuid); i++)
        {
            got = Call<ServerRespone<Map>>((ok, fail) => WebApiManager.GetRandomMaps(ok, fail), out error).ResponeData;
            Assert.Null(error);
        }
        Assert.Equal(mapGuid, got.Guid);
        Assert.Equal(config.WinPath, got.ToLocalModel().WinPath);

        Call<ServerRespone>((ok, fail) => WebApiManager.FinishMap(mapGuid.ToString(), 30, config.WinPath, ok, fail), out error);
        Assert.Null(error);
        Assert.Equal(1, WebApiManager.CurrentModel.MapTotalPass);

        var back = Login(creator).ResponeData.Maps.Single();
        Assert.Equal(mapGuid, back.Guid);
        Assert.Equal(1, back.PassCount);
    }

    [Fact]
    public void ChatComesBackUnderItsOwnKeyOnlyNewestFirst()
    {
        Login(NewName());
        GameData.GameModel = GameModel.Pvp;
        var x = Guid.NewGuid().ToString();
        var y = Guid.NewGuid().ToString();
        foreach (var (id, msg) in new[] { (x, "first"), (y, "other"), (x, "second") })
        {
            var posted = Call<ServerRespone<StringRespone>>((ok, fail) => WebApiManager.PostMapChat(id, msg, ok, fail), out var error);
            Assert.Null(error);
            Assert.Equal(msg, posted.ResponeData.Msg);
        }

        List<string> Read(string id)
        {
            var reply = Call<ServerRespone<List<Chat_Client>>>((ok, fail) => WebApiManager.GetMapChat("MapChat:" + id, 0, 10, ok, fail), out var error);
            Assert.Null(error);
            return reply.ResponeData.Select(c => c.Msg).ToList();
        }

        Assert.Equal(new[] { "second", "first" }, Read(x));
        Assert.Equal(new[] { "other" }, Read(y));
        Assert.Empty(Read(Guid.NewGuid().ToString()));
    }

    [Fact]
    public void SpendingMoreDiamondsThanHeldAnswersShortageAndChangesNothing()
    {
        var name = NewName();
        Login(name);
        var spent = Call<UserReply>((ok, fail) => WebApiManager.BuyFatigue(ok, fail), out var error).ResponeData;
        Assert.Null(error);
        Assert.True(spent.Diamond < Amounts.BuyFatigueCost);

        var reply = Call<UserReply>((ok, fail) => WebApiManager.BuyFatigue(ok, fail), out error);

        Assert.Null(reply);
        Assert.Equal(ResponeCode.Fail_ResourcesNotEngnore_Diamond, error.ResponeCode);
        Assert.Same(spent, WebApiManager.CurrentModel);
        var stored = Login(name).ResponeData;
        Assert.Equal(spent.Diamond, stored.Diamond);
        Assert.Equal(spent.DiamondTotalCost, stored.DiamondTotalCost);
        Assert.Equal(spent.BuyFatigueTimes, stored.BuyFatigueTimes);
    }
}
