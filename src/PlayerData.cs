using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The local player profile that the screens read; GameData saves and loads it.
/// </summary>
public class PlayerData
{
    public string UserName;
    public string UserId;
    public string UserGuid;
    public string Nick;
    public string Country;
    public ObscuredInt Diamond;
    public ObscuredInt Power = 6;
    public int RecoverTime = 900;
    public long LastTimeMark;
    public int MaxStage = 1;
    public int ScorePuzzle;
    public int ScoreCraft;
    public int RankPuzzle;
    public int RankCraft;
    public int RankDiamond;
    public int RatePuzzle;
    public int RateCraft;
    public bool Rating;
    public bool BuyGoods1;
    public bool BuyGoods2;

    /// <summary>
    /// Slot 0 is the craft map, slot 1 the bounty map; null means no map yet.
    /// </summary>
    public StageConfig[] StageConfig = new StageConfig[2];

    /// <summary>
    /// The login name of this install: made once, then kept.
    /// </summary>
    public string GetUserName()
    {
        if (string.IsNullOrEmpty(UserName))
        {
            UserName = Guid.NewGuid().ToString("N");
            GameData.StoreData();
        }
        return UserName;
    }

    public StageConfig GetMapConfig(int index)
    {
        return StageConfig[index];
    }

    public void StoreMapConfig(int index, StageConfig config)
    {
        StageConfig[index] = config;
    }
}
