using System;
using System.Collections.Generic;
using System.Linq;
using Assets.zScripts;
using I2.Loc;
using LineDatabase.Model;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Game-wide state: the saved player data, the play mode and the stage in play.
/// </summary>
public class GameData
{
    private const string StoreKey = "PlayerData";

    public static GameData Instance = new GameData();

    public static GameModel GameModel;

    public static int LastPuzzleScore;

    /// <summary>
    /// Bonus shown when a stage is cleared for the first time, indexed by stage.
    /// </summary>
    public static List<int> StageScore = new List<int>();

    private static PlayerData _playerData;

    public int CurStage = 1;
    public bool IsEditor;
    public bool IsTest;

    /// <summary>
    /// The player data as it was loaded, before this run's server syncs.
    /// </summary>
    public PlayerData TemPlayerData;

    public static string CurLa
    {
        get { return LocalizationManager.CurrentLanguage; }
    }

    /// <summary>
    /// Loaded from what StoreData saved the first time it is read; a new player gets the defaults.
    /// </summary>
    public static PlayerData PlayerData
    {
        get
        {
            if (_playerData == null)
            {
                var json = PlayerPrefs.GetString(StoreKey, null);
                _playerData = string.IsNullOrEmpty(json) ? new PlayerData() : JsonConvert.DeserializeObject<PlayerData>(json);
                Instance.TemPlayerData = JsonConvert.DeserializeObject<PlayerData>(JsonConvert.SerializeObject(_playerData));
            }
            return _playerData;
        }
    }

    public static void StoreData()
    {
        PlayerPrefs.SetString(StoreKey, JsonConvert.SerializeObject(PlayerData));
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Copies the server's user into the player data under the names the screens read.
    /// </summary>
    public static void ApplyGameUserChange(GameUser user)
    {
        var data = PlayerData;
        data.UserGuid = user.Guid.ToString();
        data.Nick = user.NickName;
        data.Country = user.Country;
        data.Diamond = user.Diamond;
        data.ScorePuzzle = user.ScorePvp;
        data.ScoreCraft = user.ScoreMap;
        data.RankPuzzle = user.PvpRank;
        data.RankCraft = user.MapRank;
        data.RankDiamond = user.DiamondRank;
        data.RatePuzzle = user.MapTotalPlay > 0 ? user.MapTotalPass * 100 / user.MapTotalPlay : 0;
        data.RateCraft = user.CreatedMapTotalPlay > 0 ? user.CreatedMapTotalPass * 100 / user.CreatedMapTotalPlay : 0;
        // A reply may carry the stage from before a local raise.
        data.MaxStage = Math.Max(data.MaxStage, user.CurrentStage);
        // The paid runes the shop sells, in the editor's slot order.
        var tags = user.Tags;
        data.BuyGoods1 = tags != null && tags.Contains("RuneA");
        data.BuyGoods2 = tags != null && tags.Contains("RuneB");
        var craftMap = user.Maps == null ? null : user.Maps.FirstOrDefault(m => m.SlotIndex == 0);
        data.StageConfig[0] = craftMap.ToLocalModel();
        // Without a posted bounty the local draft stays.
        var rewardMap = user.RewardMaps == null ? null : user.RewardMaps.LastOrDefault();
        if (rewardMap != null)
        {
            data.StageConfig[1] = rewardMap.ToLocalModel();
        }
        StoreData();
    }
}
