/*
 * Checks two paths into the local player data. A store followed by a fresh load must give back
 * every field that was set. GameData.ApplyGameUserChange must merge a server user record into the
 * data already loaded. MapFor builds server maps whose JSON config carries a win path of a chosen
 * length, so WinPath.Count tells which map landed in which stage slot.
 */
using System;
using System.Collections.Generic;
using Assets.zScripts;
using LineDatabase.Model;
using Newtonsoft.Json;
using Xunit;

public class GameDataTests
{
    /// <summary>
    /// stepCount only marks the source. The slot-0 craft map has 12 steps, the slot-1 Map has 3 and
    /// the bounty's config has 11, so a count names where a slot came from.
    /// </summary>
    private static Map MapFor(int slot, int stepCount)
    {
        var config = new StageConfig();
        for (var i = 0; i < stepCount; i++)
            config.WinPath.Add(i);
        config.BlankInfo[3] = SymbolType.Moon;
        return new Map { Guid = Guid.NewGuid(), SlotIndex = slot, JsonConfig = JsonConvert.SerializeObject(config) };
    }

    [Fact]
    public void StoredPlayerDataIsWhatAFreshLoadReads()
    {
        var data = TestGame.Reloaded();
        var name = data.GetUserName();
        data.MaxStage = 7;
        data.Nick = "Ann";
        data.Diamond = 33;
        data.Power = 2;
        // A null slot must come back null, not as a default config.
        data.StageConfig[0] = null;
        data.StageConfig[1] = new StageConfig { WinPath = new List<int> { 0, 5, 9 } };
        GameData.StoreData();

        var loaded = TestGame.Reloaded();

        // A different object proves the values came from storage, not from the object held in
        // memory.
        Assert.NotSame(data, loaded);
        Assert.Equal(name, loaded.GetUserName());
        Assert.Equal(7, loaded.MaxStage);
        Assert.Equal("Ann", loaded.Nick);
        Assert.Equal(33, (int)loaded.Diamond);
        Assert.Equal(2, (int)loaded.Power);
        Assert.Equal(new List<int> { 0, 5, 9 }, loaded.StageConfig[1].WinPath);
        Assert.Null(loaded.StageConfig[0]);
    }

    [Fact]
    public void ApplyGameUserChangeKeepsTheLargerStageAndFillsTheMapSlotsAndPaidRunes()
    {
        var data = TestGame.Reloaded();
        data.MaxStage = 9;
        var craft = MapFor(0, 12);
        var bounty = new RewardMap { Guid = Guid.NewGuid(), JsonConfig = MapFor(1, 11).JsonConfig, DeleteMark = 0 };
        var user = new GameUser
        {
            Guid = Guid.NewGuid(),
            NickName = "Bob",
            ScorePvp = 120,
            ScoreMap = 80,
            CurrentStage = 4,
            Maps = new List<Map> { MapFor(1, 3), craft },
            RewardMaps = new List<RewardMap> { bounty },
        };

        GameData.ApplyGameUserChange(user);

        // The server's stage 4 is below the local 9, so the local value stays.
        Assert.Equal(9, data.MaxStage);
        Assert.Equal("Bob", data.Nick);
        Assert.Equal(120, data.ScorePuzzle);
        Assert.Equal(80, data.ScoreCraft);
        Assert.Same(craft, data.StageConfig[0].Model);
        Assert.Equal(12, data.StageConfig[0].WinPath.Count);
        // Slot 1 gets both a Map (3 steps) and a bounty; the bounty is the one kept, as its own
        // object, with its Moon rune read back from JSON.
        Assert.Same(bounty, data.StageConfig[1].Model);
        Assert.Equal(SymbolType.Moon, data.StageConfig[1].BlankInfo[3]);

        // A higher stage from the server is taken; without a posted bounty the local draft stays;
        // the second paid rune is the last palette slot's.
        var draft = new StageConfig();
        data.StageConfig[1] = draft;
        user.CurrentStage = 15;
        user.RewardMaps = new List<RewardMap>();
        user.Tags = new List<string> { "RuneB" };
        GameData.ApplyGameUserChange(user);
        Assert.Equal(15, data.MaxStage);
        Assert.Same(draft, data.StageConfig[1]);
        Assert.False(data.BuyGoods1);
        Assert.True(data.BuyGoods2);
    }
}
