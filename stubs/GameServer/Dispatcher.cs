// Stand-in for the game's server: answers each RequestCode of /api/PgOp from the stored state and the request.
using System;
using System.Collections.Generic;
using System.Linq;
using LineDatabase.Model;
using LineWebApi.PG;
using LineWebApi.PG.Request;
using LineWebApi.PG.Respone;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Dispatcher
    {
        /// <summary>Answer code and payload (serialized into ResponeJson on success).</summary>
        public class Reply
        {
            public ResponeCode Code;
            public object Data;
        }

        static Reply Ok(object data, ResponeCode code = ResponeCode.Succeed)
        {
            return new Reply { Code = code, Data = data };
        }

        static Reply Fail(ResponeCode code)
        {
            return new Reply { Code = code };
        }

        static readonly Reply NoUser = Fail(ResponeCode.Fail_UserNotFind);
        static readonly Reply NoMap = Fail(ResponeCode.Fail_MapNotFind);
        static readonly Reply Short = Fail(ResponeCode.Fail_ResourcesNotEngnore_Diamond);

        /// <summary>Requests that name no user (every other one answers Fail_UserNotFind for an unknown UserGuid/UserObjectId).</summary>
        static readonly HashSet<RequestCode> Anonymous = new HashSet<RequestCode>
        {
            RequestCode.Login, RequestCode.GetRole_NickName, RequestCode.GetRole_Guid, RequestCode.ValidateGame, RequestCode.GetChat,
            RequestCode.GetRanks, RequestCode.GetPvpRanks, RequestCode.GetMapRanks, RequestCode.GetDiamondRanks,
        };

        static T Read<T>(ClientRequest req)
        {
            return JsonConvert.DeserializeObject<T>(string.IsNullOrEmpty(req.Json) ? "{}" : req.Json);
        }

        static void Spend(GameUser u, int cost)
        {
            u.Diamond -= cost;
            u.DiamondTotalCost += cost;
        }

        static void Earn(GameUser u, int amount)
        {
            u.Diamond += amount;
            u.DiamondTotalGain += amount;
        }

        public static Reply Handle(Store s, ClientRequest req)
        {
            var now = s.Now;
            var token = string.IsNullOrEmpty(req.Json) ? new JObject() : JToken.Parse(req.Json);
            var o = token as JObject;
            var u = o == null ? null : s.User((string)(o["UserGuid"] ?? o["UserObjectId"]));
            if (!Enum.IsDefined(req.Code)) return Fail(ResponeCode.Fail);
            if (u == null && !Anonymous.Contains(req.Code)) return NoUser;
            switch (req.Code)
            {
                case RequestCode.Login:
                    return Login(s, Read<LoginRequest>(req), now);
                case RequestCode.ChangeNickName:
                {
                    var r = Read<ChangeNickNameRequest>(req);
                    var nick = (r.NewNickName ?? "").Trim();
                    if (nick.Length == 0 || nick.Length > Amounts.NickMaxLength || nick.Any(char.IsControl)) return Fail(ResponeCode.Fail_Validate_NickName);
                    if (s.Users.Any(x => x != u && x.NickName == nick)) return Fail(ResponeCode.Fail_NickName_AlreadyExist);
                    u.NickName = nick;
                    return Ok(u);
                }
                case RequestCode.ChangeCountry:
                {
                    var r = Read<ChangeCountryRequest>(req);
                    if (string.IsNullOrWhiteSpace(r.TargetCountry)) return Fail(ResponeCode.Fail);
                    u.Country = r.TargetCountry.Trim();
                    return Ok(u);
                }
                case RequestCode.BindUserName:
                {
                    var r = Read<BindUserNameRequest>(req);
                    if (string.IsNullOrEmpty(r.LoginUserName)) return Fail(ResponeCode.Fail);
                    if (s.Users.Any(x => x != u && x.LoginUserName == r.LoginUserName)) return Fail(ResponeCode.Fail_UserNotMatch);
                    u.LoginUserName = r.LoginUserName;
                    u.LoginPassword = r.LoginPassword ?? "";
                    return Ok(u);
                }
                case RequestCode.GetRole_NickName:
                case RequestCode.GetRole_Guid:
                {
                    // The client sends a bare string through JsonUtility, which arrives as "{}"; a JSON string is read too.
                    var key = token.Type == JTokenType.String ? (string)token : null;
                    var other = key == null ? null : req.Code == RequestCode.GetRole_Guid ? s.User(key) : s.Users.FirstOrDefault(x => x.NickName == key);
                    return other == null ? NoUser : Ok(other);
                }
                case RequestCode.FinishStage:
                {
                    var r = Read<FinishStageRequest>(req);
                    u.CurrentStage = Math.Max(u.CurrentStage, Math.Min(Amounts.StageCap, r.CurrentStage + 1));
                    return Ok(u);
                }
                case RequestCode.CheckAnswer:
                {
                    var r = Read<CheckAnswerRequest>(req);
                    Map map = null;
                    if (r.Mode == 0 || r.Mode == 1)
                    {
                        map = s.FindMap(r.MapGuid, out _);
                        if (map == null || (map is RewardMap) != (r.Mode == 1)) return NoMap;
                    }
                    else if (r.Mode != 2 || r.CurrentStage < 0)
                    {
                        return Fail(ResponeCode.Fail);
                    }
                    if (u.Diamond < GameConst.CHECK_ANSWER_COST) return Short;
                    Spend(u, GameConst.CHECK_ANSWER_COST);
                    if (map != null) s.Answers.Add((u.Guid, map.Guid));
                    return Ok(u);
                }
                case RequestCode.AdFinish:
                {
                    var times = now >= u.NextAdRefreshTime ? 0 : u.AdTimesToday;
                    if (times >= Amounts.AdTimesPerDay) return Fail(ResponeCode.Fail_AdTimesOver);
                    if (now >= u.NextAdRefreshTime) u.NextAdRefreshTime = now.Date.AddDays(1);
                    u.AdTimesToday = times + 1;
                    u.AdTimesTotal++;
                    Earn(u, Amounts.AdRewardDiamond);
                    return Ok(u);
                }
                case RequestCode.BuyFatigue:
                {
                    if (u.Diamond < Amounts.BuyFatigueCost) return Short;
                    Spend(u, Amounts.BuyFatigueCost);
                    u.BuyFatigueTimes++;
                    return Ok(u);
                }
                case RequestCode.BuyRune:
                {
                    var r = Read<BuyRuneRequest>(req);
                    var tags = u.Tags ?? new List<string>();
                    if (string.IsNullOrWhiteSpace(r.RuneId) || u.RuneLv < 0 || u.RuneLv >= GameConst.UNLOCK_RUNE_COST.Count) return Fail(ResponeCode.Fail_NoRuneCostConfig);
                    if (tags.Contains(r.RuneId)) return Fail(ResponeCode.Fail_ItemAlreadyBuy);
                    var cost = GameConst.UNLOCK_RUNE_COST[u.RuneLv];
                    if (u.Diamond < cost) return Short;
                    Spend(u, cost);
                    u.RuneLv++;
                    tags.Add(r.RuneId);
                    u.Tags = tags;
                    return Ok(u);
                }
                case RequestCode.ClaimDiamond:
                {
                    if (u.LastClaimDiamondTime.Date == now.Date) return Fail(ResponeCode.Fail_ClaimedDiamondReward);
                    u.LastClaimDiamondTime = now;
                    Earn(u, Amounts.DailyClaimDiamond);
                    return Ok(u);
                }
                case RequestCode.Debug_Diamond:
                {
                    var r = Read<DebugBuyDiamondRequest>(req);
                    if (r.DiamondCount <= 0) return Fail(ResponeCode.Fail);
                    Earn(u, r.DiamondCount);
                    return Ok(u);
                }
                case RequestCode.CheckOrder:
                {
                    var r = Read<CheckOrderRequest>(req);
                    if (string.IsNullOrEmpty(r.OrderId) || !s.Orders.TryGetValue(r.OrderId, out var order)) return Fail(ResponeCode.Fail_OrderNotFind);
                    if (order.User != u.Guid) return Fail(ResponeCode.Fail_OrderUserNotMatch);
                    if (order.Claimed) return Fail(ResponeCode.Fail_ItemAlreadyBuy);
                    order.Claimed = true;
                    Earn(u, order.Diamonds);
                    return Ok(u);
                }
                case RequestCode.ValidateGame:
                    // A licence-like check: the stand-in makes no key for it and always refuses.
                    return Fail(ResponeCode.Fail);
                case RequestCode.UploadMap:
                {
                    var r = Read<UploadMapRequest>(req);
                    if (r.MapIndex < 0 || r.MapIndex >= Amounts.MapSlotCount || Store.ParseConfig(r.MapConfigJson) == null) return Fail(ResponeCode.Fail_Validate_MapConfig);
                    // A new upload replaces the slot's map with a fresh one: plays, passes and chat start over.
                    u.Maps.RemoveAll(m => m.SlotIndex == r.MapIndex);
                    u.Maps.Add(new Map { Guid = Guid.NewGuid(), SlotIndex = r.MapIndex, JsonConfig = r.MapConfigJson, OwenerMessage = "" });
                    u.Maps.Sort((a, b) => a.SlotIndex.CompareTo(b.SlotIndex));
                    return Ok(u);
                }
                case RequestCode.SetMapOwenerMessage:
                {
                    var r = Read<SetMapMessageRequest>(req);
                    var map = s.FindMap(r.MapGuid, out var owner);
                    if (map == null) return NoMap;
                    if (owner != u) return Fail(ResponeCode.Fail_UserNotMatch);
                    map.OwenerMessage = r.Message ?? "";
                    return Ok(u.Maps);
                }
                case RequestCode.GetRandomMap:
                {
                    // Another user's map that this user has not passed yet.
                    var pool = s.Users.Where(x => x != u).SelectMany(x => x.Maps.Select(m => (Owner: x, Map: m)))
                        .Where(c => c.Map.DeleteMark == 0 && !(s.Games.TryGetValue((u.Guid, c.Map.Guid), out var g) && g.Passed)).ToList();
                    if (pool.Count == 0) return Fail(ResponeCode.Fail_CantGetMap);
                    var pick = pool[s.Random.Next(pool.Count)];
                    pick.Map.PlayCount++;
                    pick.Owner.CreatedMapTotalPlay++;
                    u.MapTotalPlay++;
                    s.Games[(u.Guid, pick.Map.Guid)] = new Store.Game { Start = now };
                    return Ok(new GetRandomMapsRespone { Map = s.Outside(pick.Map, pick.Owner), MyUser = u });
                }
                case RequestCode.PlayMap:
                {
                    var r = Read<PlayMapRequest>(req);
                    var map = s.FindMap(r.MapGuid, out var owner);
                    if (map == null || map is RewardMap) return NoMap;
                    if (owner == u) return Fail(ResponeCode.Fail_UserNotMatch);
                    if (s.Games.TryGetValue((u.Guid, map.Guid), out var g)) g.Start = now;
                    else s.Games[(u.Guid, map.Guid)] = new Store.Game { Start = now };
                    return Ok(new EmptyRequest());
                }
                case RequestCode.FinishMap:
                {
                    var r = Read<FinishMapRequest>(req);
                    var map = s.FindMap(r.MapGuid, out var owner);
                    if (map == null || map is RewardMap) return NoMap;
                    if (!s.Games.TryGetValue((u.Guid, map.Guid), out var g)) return Fail(ResponeCode.Fail_GameNotFound);
                    if (g.Passed) return Fail(ResponeCode.Fail_MapAlreadyPlay);
                    var path = Store.ParsePath(r.PassPath);
                    if (path == null || r.UseTime < 0) return Fail(ResponeCode.Fail);
                    // The gain is the map's own score formula with this pass's time and the counts before it.
                    var probe = Store.Clone(map);
                    probe.AvaragePassTime = r.UseTime;
                    var gain = s.Answers.Contains((u.Guid, map.Guid)) ? 0 : probe.PassGain();
                    g.Passed = true;
                    u.ScorePvp += gain;
                    u.MapTotalPass++;
                    owner.CreatedMapTotalPass++;
                    map.AvaragePassTime = (map.AvaragePassTime * map.PassCount + r.UseTime) / (map.PassCount + 1);
                    map.PassCount++;
                    Store.AddPath(map, path);
                    return Ok(u);
                }
                case RequestCode.GreatMap:
                {
                    var r = Read<GreatMapRequest>(req);
                    var map = s.FindMap(r.MapGuid, out _);
                    if (map == null) return NoMap;
                    if (!s.Greats.Add((u.Guid, map.Guid))) return Fail(ResponeCode.Fail_AlreadyClaim);
                    map.Great++;
                    return Ok(new EmptyRequest());
                }
                case RequestCode.UploadRewardMap:
                case RequestCode.StartRewardMap:
                {
                    var r = Read<StartRewardMapRequeset>(req);
                    var last = u.RewardMaps.LastOrDefault();
                    if (last != null && s.Running(last)) return Fail(ResponeCode.Fail_Rewarding);
                    if (last != null && s.AwaitsClaim(last)) return Fail(ResponeCode.Fail_RewardMapNeedClaimReward);
                    var start = req.Code == RequestCode.StartRewardMap;
                    // Starting with no config starts the bounty map uploaded before.
                    var config = string.IsNullOrEmpty(r.MapConfigJson) && start && last != null && last.DeleteMark == -1 ? last.JsonConfig : r.MapConfigJson;
                    if (Store.ParseConfig(config) == null) return Fail(ResponeCode.Fail_Validate_MapConfig);
                    if (!Amounts.BountyAmounts.Contains(r.TotalReward) && (start || r.TotalReward != 0)) return Fail(ResponeCode.Fail);
                    if (start && u.Diamond < r.TotalReward) return Short;
                    if (start) Spend(u, r.TotalReward);
                    var message = string.IsNullOrEmpty(r.OwnerMessage) && last != null && last.DeleteMark == -1 ? last.OwenerMessage : r.OwnerMessage ?? "";
                    u.RewardMaps.Clear();
                    u.RewardMaps.Add(new RewardMap
                    {
                        Guid = Guid.NewGuid(), ID = s.NextBountyId++, JsonConfig = config, OwenerMessage = message, TotalReward = r.TotalReward,
                        CurrentReward = start ? r.TotalReward : 0, DeleteMark = start ? 0 : -1, NextUploadTime = start ? now.AddHours(Amounts.BountyHours) : now,
                    });
                    return Ok(u);
                }
                case RequestCode.StopRewardMap:
                {
                    var last = u.RewardMaps.LastOrDefault();
                    if (last == null) return Fail(ResponeCode.Fail_NoAnyRewardMap);
                    if (last.DeleteMark == -1) return Fail(ResponeCode.Fail_RewardNotStart);
                    if (last.DeleteMark == 1) return Fail(ResponeCode.Fail_AlreadyClaim);
                    if (s.Running(last)) return Fail(ResponeCode.Fail_Rewarding);
                    Earn(u, last.CurrentReward);
                    last.CurrentReward = 0;
                    last.DeleteMark = 1;
                    return Ok(u);
                }
                case RequestCode.GetRandomRewardMap:
                {
                    var list = s.Users.Where(x => x != u)
                        .SelectMany(x => x.RewardMaps.Where(m => s.Running(m) && m.CurrentReward > 0).Select(m => s.Outside(m, x)))
                        .OrderBy(m => s.Random.Next()).Take(Amounts.BountyBoardSize).ToList();
                    return list.Count == 0 ? Fail(ResponeCode.Fail_NoAnyRewardMap) : Ok(list);
                }
                case RequestCode.PlayRewardMapOp:
                {
                    var r = Read<PlayRewardMapRequest>(req);
                    var owner = s.Users.FirstOrDefault(x => x.RewardMaps.Any(m => m.ID == r.MapId));
                    if (owner == null) return NoMap;
                    var map = owner.RewardMaps.First(m => m.ID == r.MapId);
                    if (owner == u) return Fail(ResponeCode.Fail_UserNotMatch);
                    if (!s.Running(map)) return Fail(ResponeCode.Fail_MapTimeout);
                    if (map.CurrentReward <= 0) return Fail(ResponeCode.Fail_MapExhaust);
                    if (s.Games.ContainsKey((u.Guid, map.Guid))) return Fail(ResponeCode.Fail_MapAlreadyPlay);
                    var cost = map.TotalReward / Amounts.BountyEntryDivisor;
                    if (u.Diamond < cost) return Short;
                    Spend(u, cost);
                    map.CurrentReward += cost;
                    map.PlayCount++;
                    s.Games[(u.Guid, map.Guid)] = new Store.Game { Start = now };
                    return Ok(new PlayRewardMapRespone { User = u, PlayingMap = s.Outside(map, owner) });
                }
                case RequestCode.FinishRewardMap:
                {
                    var r = Read<FinshedRewardMapRequest>(req);
                    var map = s.FindMap(r.MapGuid, out _) as RewardMap;
                    if (map == null) return NoMap;
                    if (!s.Games.TryGetValue((u.Guid, map.Guid), out var g)) return Fail(ResponeCode.Fail_GameNotFound);
                    if (g.Passed) return Fail(ResponeCode.Fail_MapAlreadyPlay);
                    if ((now - g.Start).TotalSeconds > Amounts.BountyRoundSeconds + Amounts.BountyRoundSlackSeconds) return Fail(ResponeCode.Fail_OverTime);
                    var path = Store.ParsePath(r.PassPath);
                    if (path == null) return Fail(ResponeCode.Fail);
                    var prize = s.Answers.Contains((u.Guid, map.Guid)) ? 0 : Math.Max(0, Math.Min(map.CurrentReward, map.TotalReward / Amounts.BountyPrizeDivisor));
                    g.Passed = true;
                    Earn(u, prize);
                    map.CurrentReward -= prize;
                    map.PassCount++;
                    Store.AddPath(map, path);
                    if (map.CurrentReward <= 0) map.DeleteMark = 2;
                    return Ok(u);
                }
                case RequestCode.GetRanks:
                    return Page(s, req, x => x.Score, (x, i) => new Rank { Guid = x.Guid, Index = i, NickName = x.NickName, Score = x.Score, CurrentStage = x.CurrentStage });
                case RequestCode.GetPvpRanks:
                    return Page(s, req, x => x.ScorePvp, (x, i) => new PvpRank { Guid = x.Guid, Index = i, NickName = x.NickName, Score = x.ScorePvp, Country = x.Country, WinRate = (float)x.MapTotalPass / Math.Max(1, x.MapTotalPlay) });
                case RequestCode.GetMapRanks:
                    return Page(s, req, x => x.ScoreMap, (x, i) => new MapRank { Guid = x.Guid, Index = i, NickName = x.NickName, Score = x.ScoreMap, Country = x.Country, WinRate = (float)x.CreatedMapTotalPass / Math.Max(1, x.CreatedMapTotalPlay) });
                case RequestCode.GetDiamondRanks:
                    return Page(s, req, x => x.Diamond, (x, i) => new DiamondRank { Guid = x.Guid, Index = i, NickName = x.NickName, DiamondCount = x.Diamond, MaxStage = x.CurrentStage, Country = x.Country });
                case RequestCode.UploadChat:
                {
                    var r = Read<UploadChatRequest>(req);
                    if (string.IsNullOrEmpty(r.Key) || string.IsNullOrWhiteSpace(r.Msg) || r.Msg.Length > Amounts.ChatMaxLength) return Fail(ResponeCode.Fail);
                    if (!s.Chats.TryGetValue(r.Key, out var lines)) s.Chats[r.Key] = lines = new List<Chat_Client>();
                    lines.Add(new Chat_Client { Msg = r.Msg, NickName = u.NickName, RankName = u.PvpRankName });
                    var colon = r.Key.IndexOf(':');
                    var map = colon < 0 ? null : s.FindMap(r.Key.Substring(colon + 1), out _);
                    if (map != null) map.ChatCount++;
                    return Ok(new StringRespone { Msg = r.Msg });
                }
                case RequestCode.GetChat:
                {
                    var r = Read<GetChatRequest>(req);
                    if (r.Page < 0 || r.ItemPrePage < 0) return Fail(ResponeCode.Fail);
                    if (string.IsNullOrEmpty(r.Key) || !s.Chats.TryGetValue(r.Key, out var lines)) return Ok(new List<Chat_Client>());
                    return Ok(Enumerable.Reverse(lines).Skip(r.Page * r.ItemPrePage).Take(r.ItemPrePage).ToList());
                }
                default:
                    return Fail(ResponeCode.Fail);
            }
        }

        static Reply Login(Store s, LoginRequest r, DateTime now)
        {
            bool account = !string.IsNullOrEmpty(r.LoginUserName), byId = !string.IsNullOrEmpty(r.UserID), byName = !string.IsNullOrEmpty(r.UserName);
            if (!account && !byId && !byName) return Fail(ResponeCode.Fail_Validate_MechineIds);
            var code = ResponeCode.Succeed;
            var u = account ? s.Users.FirstOrDefault(x => x.LoginUserName == r.LoginUserName) : null;
            if (u != null && u.LoginPassword != (r.LoginPassword ?? "")) return Fail(ResponeCode.Fail_LoginPasswordNotMatch);
            if (u != null && byName && u.UserName != r.UserName) code = ResponeCode.Succeed_Login_BindNewMechine;
            // A device is found by its user id, else by its user name; a new account binds to the device's unbound user.
            u = u ?? s.Users.FirstOrDefault(x => (!account || string.IsNullOrEmpty(x.LoginUserName)) && (byId ? x.UserID == r.UserID : byName && x.UserName == r.UserName));
            if (u == null)
            {
                u = s.NewUser(r.UserName ?? "", r.UserID ?? "", r.CurrentStage);
                code = ResponeCode.Succeed_Login_NewUser;
            }
            if (account && string.IsNullOrEmpty(u.LoginUserName))
            {
                u.LoginUserName = r.LoginUserName;
                u.LoginPassword = r.LoginPassword ?? "";
            }
            u.CurrentStage = Math.Max(u.CurrentStage, Math.Min(Amounts.StageCap, r.CurrentStage));
            u.LastLoginTime = now;
            return Ok(u, code);
        }

        static Reply Page<T>(Store s, ClientRequest req, Func<GameUser, int> score, Func<GameUser, int, T> row)
        {
            var r = Read<GetRankRequest>(req);
            if (r.Page < 0 || r.CountPerPage < 0) return Fail(ResponeCode.Fail);
            s.Refresh();
            return Ok(s.Ordered(score).Select((u, i) => row(u, i + 1)).Skip(r.Page * r.CountPerPage).Take(r.CountPerPage).ToList());
        }
    }
}
