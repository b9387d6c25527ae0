/*
 * Holds a stage layout as serializable lists of slot indices plus blank symbols, and can also wrap
 * a Map model. The layout fields are written to JSON. OtherWinPath has no JsonIgnore, so its
 * getter is written too. The [JsonIgnore] properties read through Model and fall back to zero, an
 * empty string, UnWanted or DateTime.Now when Model is null. For reward data they also fall back
 * when Model is not a RewardMap. NewTips reads and clears a per-map flag in PlayerPrefs keyed by
 * the map's Guid.
 */
using System;
using System.Collections.Generic;
using Assets.zScripts;
using LineDatabase.Model;
using Newtonsoft.Json;
using UnityEngine;

public class StageConfig
{
    public TableType TableType;
    /// <summary>
    /// Indices into the grid's CanWalkSlots list, as StageManager writes them and reads them back.
    /// </summary>
    public List<int> NeedPassedPoint = new List<int>();
    public List<int> NotWalkablePoint = new List<int>();
    /// <summary>
    /// The key is an index into the grid's Blanks list, and StageManager stores only blanks whose
    /// symbol isn't None.
    /// </summary>
    public Dictionary<int, SymbolType> BlankInfo = new Dictionary<int, SymbolType>();
    public List<int> WinPath = new List<int>();
    /// <summary>
    /// Returns the model's own list when Model is set, otherwise a fresh empty list on each call,
    /// so items added to that empty list are not kept.
    /// </summary>
    public List<List<int>> OtherWinPath
    {
        get
        {
            if (Model != null)
            {
                return Model.PassPaths;
            }
            return new List<List<int>>();
        }
    }

    [JsonIgnore]
    public Map Model;

    [JsonIgnore]
    public DateTime WantedTime
    {
        get
        {
            if (Model == null)
                return DateTime.Now;
            var rMap = Model as RewardMap;
            if (rMap == null)
                return DateTime.Now;
            return rMap.NextUploadTime;
        }
    }

    [JsonIgnore]
    public WantedState State
    {
        get
        {
            if (Model == null)
                return WantedState.UnWanted;
            var rMap = Model as RewardMap;
            if (rMap == null)
                return WantedState.UnWanted;
            // DeleteMark -1, 1 or any unlisted value gives UnWanted, and 2 gives WantedFinish. For
            // 0 the result splits on time: a NextUploadTime still in the future gives
            // WantedInProcess, and one already passed gives WantedWaiting.
            switch (rMap.DeleteMark)
            {
                case -1:
                    return WantedState.UnWanted;
                case 0:
                    return (rMap.NextUploadTime > DateTime.Now) ? WantedState.WantedInProcess : WantedState.WantedWaiting;
                case 1:
                    return WantedState.UnWanted;
                case 2:
                    return WantedState.WantedFinish;
            }
            return WantedState.UnWanted;
        }
    }

    [JsonIgnore]
    public int ID
    {
        get
        {
            if (Model == null)
            {
                return 0;
            }
            var rMap = Model as RewardMap;
            if (rMap == null)
            {
                return 0;
            }
            return rMap.ID;
        }
    }

    [JsonIgnore]
    public int CurrentReward
    {
        get
        {
            if (Model == null)
                return 0;
            var rMap = Model as RewardMap;
            if (rMap == null)
                return 0;
            return rMap.CurrentReward;
        }
    }

    [JsonIgnore]
    public int IncomeWantedDiamond
    {
        get
        {
            if (Model == null)
                return 0;
            var rMap = Model as RewardMap;
            if (rMap == null)
                return 0;
            // Difference of the two reward totals: CurrentReward 50 and TotalReward 30 give 20,
            // and the result is negative when TotalReward is larger.
            return rMap.CurrentReward - rMap.TotalReward;
        }
    }

    [JsonIgnore]
    public int MyWantedDiamond
    {
        get
        {
            if (Model == null)
                return 0;
            var rMap = Model as RewardMap;
            if (rMap == null)
                return 0;
            return rMap.TotalReward;
        }
    }

    [JsonIgnore]
    public string MyWantedStr
    {
        get
        {
            if (Model == null)
                return string.Empty;
            return Model.OwenerMessage;
        }
    }

    [JsonIgnore]
    public int PlayerCraftScore
    {
        get
        {
            if (Model == null)
                return 0;
            if (Model.GameUser == null)
                return 0;
            return Model.GameUser.ScoreMap;
        }
    }

    [JsonIgnore]
    public bool NewTips
    {
        get
        {
            if (Model == null)
                return false;
            // A missing key reads as 0, so the flag is true only for a stored nonzero int.
            var key = "NewTip : " + Model.Guid.ToString();
            return PlayerPrefs.GetInt(key, 0) != 0;

        }
        set
        {
            if (Model == null)
                return;
            var key = "NewTip : " + Model.Guid.ToString();
            // Setting true does nothing. Setting false resets only a positive stored value to 0,
            // and saves only when it changes something.
            if (value) return;
            var tip = PlayerPrefs.GetInt(key, 0);
            if (tip <= 0) return;
            PlayerPrefs.SetInt(key, 0);
            PlayerPrefs.Save();
        }
    }

    [JsonIgnore]
    public int RewardsScore
    {
        get
        {
            if (Model == null)
                return 0;
            return Model.PassGain();
        }
    }

    [JsonIgnore]
    public string Country
    {
        get
        {
            if (Model == null)
            {
                return string.Empty;
            }
            if (Model.GameUser == null)
            {
                return string.Empty;
            }
            return Model.GameUser.Country;
        }
    }

    [JsonIgnore]
    public string Creator
    {
        get
        {
            if (Model == null)
            {
                return string.Empty;
            }
            if (Model.GameUser == null)
            {
                return string.Empty;
            }
            return Model.GameUser.NickName;
        }
    }

    [JsonIgnore]
    public int CountZan
    {
        get
        {
            if (Model == null)
            {
                return 0;
            }
            return Model.Great;
        }
    }

    [JsonIgnore]
    public int Hot
    {
        get
        {
            if (Model == null)
                return 0;
            // Each Great counts double: Great 3 and PlayCount 5 give 11.
            return (Model.Great * 2 + CountChallenger);
        }
    }

    [JsonIgnore]
    public int CountChallenger
    {
        get
        {
            if (Model == null)
            {
                return 0;
            }
            return Model.PlayCount;
        }
    }

    [JsonIgnore]
    public int CountPassed
    {
        get
        {
            if (Model == null)
            {
                return 0;
            }
            return Model.PassCount;
        }
    }

    [JsonIgnore]
    public string MapGuid
    {
        get
        {
            if (Model == null)
            {
                return string.Empty;
            }
            return Model.Guid.ToString();
        }
    }
}
