/*
 * Checks the reply wrapper of the client: a typed reply becomes a base reply with ToBase, goes
 * through Json.NET, and turns back into a typed one with ToSub. It also checks what ToSub returns
 * for an empty payload and how AnyError sorts success and failure codes. MapScoreTests checks
 * Map.Score, which is computed from the serialized stage config's blank count, the average pass
 * time and the pass and play counts.
 */
using System.Collections.Generic;
using Assets.zScripts;
using LineDatabase.Model;
using LineWebApi.PG;
using Newtonsoft.Json;
using Xunit;

public class WireTests
{
    /// <summary>
    /// Only what the base reply carries survives this round trip, so anything lost by ToBase shows
    /// up in the tests.
    /// </summary>
    private static ServerRespone OverTheWire<T>(ServerRespone<T> reply)
    {
        var json = JsonConvert.SerializeObject(reply.ToBase());
        return JsonConvert.DeserializeObject<ServerRespone>(json);
    }

    [Fact]
    public void TypedReplyComesBackThroughToSub()
    {
        var sent = new ServerRespone<GameUser>
        {
            RequestCode = RequestCode.Login,
            ResponeData = new GameUser { NickName = "Ann", Diamond = 42, Maps = new List<Map> { new Map { SlotIndex = 0 } } },
        }.SetCode(ResponeCode.Succeed_Login_NewUser);

        var back = OverTheWire(sent).ToSub<GameUser>();

        Assert.Equal(RequestCode.Login, back.RequestCode);
        Assert.Equal(ResponeCode.Succeed_Login_NewUser, back.ResponeCode);
        // Msg must be the text ResponeCodeMsg gives for the code, which SetCode fills in.
        Assert.Equal(ResponeCodeMsg.GetMsg(ResponeCode.Succeed_Login_NewUser), back.Msg);
        Assert.Equal("Ann", back.ResponeData.NickName);
        Assert.Equal(42, back.ResponeData.Diamond);
        // Nested lists in the payload must survive the trip as well.
        Assert.Single(back.ResponeData.Maps);
    }

    [Fact]
    public void EmptyPayloadGivesTheDefault()
    {
        // With an empty payload, ToSub gives null for a class type and 0 for int.
        var reply = new ServerRespone { ResponeJson = "" };

        Assert.Null(reply.ToSub<GameUser>().ResponeData);
        Assert.Equal(0, reply.ToSub<int>().ResponeData);
    }

    [Fact]
    public void AnyErrorSplitsAt800()
    {
        // A login success variant counts as no error, and a login failure counts as an error just
        // like the plain Fail.
        Assert.False(new ServerRespone { ResponeCode = ResponeCode.Succeed }.AnyError());
        Assert.False(new ServerRespone { ResponeCode = ResponeCode.Succeed_Login_BindNewMechine }.AnyError());
        Assert.True(new ServerRespone { ResponeCode = ResponeCode.Fail }.AnyError());
        Assert.True(new ServerRespone { ResponeCode = ResponeCode.Fail_LoginPasswordNotMatch }.AnyError());
    }
}

public class MapScoreTests
{
    /// <summary>
    /// Fills the first blanks cells with Sun to set the blank count, and stores the config as JSON
    /// because Score reads it from JsonConfig.
    /// </summary>
    private static Map MapWith(int blanks, int passTime, int passes, int plays)
    {
        var config = new StageConfig();
        for (var i = 0; i < blanks; i++)
            config.BlankInfo[i] = SymbolType.Sun;
        return new Map
        {
            JsonConfig = JsonConvert.SerializeObject(config),
            AvaragePassTime = passTime,
            PassCount = passes,
            PlayCount = plays,
        };
    }

    [Fact]
    public void TimeFactorAndPassRate()
    {
        // 30 s is half the time factor; 20 passes of 40 plays gives 0.6.
        Assert.Equal(150, MapWith(3, 30, 20, 40).Score);
        // The time factor stops at 1 and a pass rate near 0 stops at 1.
        Assert.Equal(500, MapWith(0, 600, 0, 0).Score);
    }

    [Theory]
    [InlineData(7, 120)]
    [InlineData(8, 75)]
    [InlineData(9, 37)]
    [InlineData(12, 15)]
    public void BlankCountBands(int blanks, int score)
    {
        // Same time and pass numbers as the 150 case, so only the blank count changes the score.
        Assert.Equal(score, MapWith(blanks, 30, 20, 40).Score);
    }

    [Fact]
    public void MorePassesThanPlaysFloorsAtZero()
    {
        // Fifty passes of ten plays must score zero, not below zero.
        Assert.Equal(0, MapWith(1, 60, 50, 10).Score);
    }

    [Fact]
    public void BadConfigGivesZero()
    {
        // A config that will not parse gives a score of zero instead of throwing.
        Assert.Equal(0, new Map { JsonConfig = "{not json", AvaragePassTime = 60 }.Score);
    }
}
