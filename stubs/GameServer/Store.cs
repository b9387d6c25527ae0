// Stand-in for the game's server: its in-memory state (users with their maps, games, chats, orders, key/values).
using System;
using System.Collections.Generic;
using System.Linq;
using LineDatabase.Model;
using LineWebApi.PG;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class Store
    {
        public class Game
        {
            public DateTime Start;
            public bool Passed;
        }

        public class Order
        {
            public Guid User;
            public int Diamonds;
            public bool Claimed;
        }

        public readonly List<GameUser> Users = new List<GameUser>();
        public readonly Dictionary<(Guid User, Guid Map), Game> Games = new Dictionary<(Guid, Guid), Game>();
        public readonly HashSet<(Guid User, Guid Map)> Answers = new HashSet<(Guid, Guid)>();
        public readonly HashSet<(Guid User, Guid Map)> Greats = new HashSet<(Guid, Guid)>();
        public readonly Dictionary<string, List<Chat_Client>> Chats = new Dictionary<string, List<Chat_Client>>();
        public readonly Dictionary<string, Order> Orders = new Dictionary<string, Order>();
        public readonly Dictionary<string, string> Values = new Dictionary<string, string> { { "Announcement", Amounts.Announcement } };
        public readonly Random Random = new Random(Amounts.RandomSeed);
        public int NextBountyId = Amounts.FirstBountyId;
        public TimeSpan ClockOffset;

        public DateTime Now
        {
            get { return DateTime.Now + ClockOffset; }
        }

        public GameUser User(string guid)
        {
            Guid g;
            return Guid.TryParse(guid, out g) ? Users.FirstOrDefault(u => u.Guid == g) : null;
        }

        public GameUser NewUser(string userName, string userId, int stage)
        {
            var now = Now;
            var u = new GameUser
            {
                Guid = Guid.NewGuid(), UserName = userName, UserID = userId, LoginUserName = "", NickName = "",
                Diamond = GameConst.StartDiamond, ScorePvp = Amounts.StartScorePvp, CurrentStage = Math.Min(Amounts.StageCap, Math.Max(0, stage)),
                Maps = new List<Map>(), RewardMaps = new List<RewardMap>(), TagsJson = "[]", Country = "",
                CreateTime = now, LastLoginTime = now, MapCount = Amounts.MapSlotCount,
            };
            Users.Add(u);
            return u;
        }

        /// <summary>A normal or bounty map of any user, with its owner.</summary>
        public Map FindMap(string guid, out GameUser owner)
        {
            foreach (var u in Users)
            {
                var m = u.Maps.FirstOrDefault(x => x.Guid.ToString() == guid) ?? u.RewardMaps.FirstOrDefault(x => x.Guid.ToString() == guid);
                if (m != null)
                {
                    owner = u;
                    return m;
                }
            }
            owner = null;
            return null;
        }

        /// <summary>
        /// The times of an answer as the player's clock reads them: AdvanceClock moves time on for the
        /// player too, so a bounty shows the time left that the server counts.
        /// </summary>
        public static string OnPlayerClock(string json, TimeSpan offset)
        {
            if (offset == TimeSpan.Zero || string.IsNullOrEmpty(json))
            {
                return json;
            }
            var token = JToken.Parse(json);
            foreach (var value in token.SelectTokens("$..*").OfType<JValue>().Where(v => v.Type == JTokenType.Date).ToList())
            {
                var time = (DateTime)value.Value;
                if (time - DateTime.MinValue > offset && DateTime.MaxValue - time > -offset)
                {
                    value.Value = time - offset;
                }
            }
            return token.ToString(Formatting.None);
        }

        public bool Running(RewardMap r)
        {
            return r.DeleteMark == 0 && r.NextUploadTime > Now;
        }

        /// <summary>A bounty that ended (time up or pool emptied) and whose pool the owner has not taken back yet.</summary>
        public bool AwaitsClaim(RewardMap r)
        {
            return (r.DeleteMark == 0 && r.NextUploadTime <= Now) || r.DeleteMark == 2;
        }

        /// <summary>A copy of a map as another player receives it: its creator without the creator's map lists.</summary>
        public T Outside<T>(T map, GameUser owner) where T : Map
        {
            Refresh();
            var copy = Clone(map);
            copy.GameUser = Clone(owner);
            copy.GameUser.Maps = null;
            copy.GameUser.RewardMaps = null;
            return copy;
        }

        public static T Clone<T>(T x)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(x));
        }

        /// <summary>Scores derived from the maps, the four rank places and the tiers of every user.</summary>
        public void Refresh()
        {
            foreach (var u in Users)
            {
                u.ScoreMap = u.Maps.Where(m => m.DeleteMark == 0).Sum(m => m.Score);
                u.Score = u.ScoreMap + u.ScorePvp;
                u.RankName = Tier(u.Score);
                u.PvpRankName = Tier(u.ScorePvp);
                u.MapRankName = Tier(u.ScoreMap);
            }
            Place(u => u.Score, (u, i) => u.Rank = i);
            Place(u => u.ScorePvp, (u, i) => u.PvpRank = i);
            Place(u => u.ScoreMap, (u, i) => u.MapRank = i);
            Place(u => u.Diamond, (u, i) => u.DiamondRank = i);
        }

        /// <summary>Users by the named score, highest first (earlier accounts first on a tie), at most GameConst.RankCount.</summary>
        public List<GameUser> Ordered(Func<GameUser, int> score)
        {
            return Users.OrderByDescending(score).ThenBy(u => u.CreateTime).Take(GameConst.RankCount).ToList();
        }

        void Place(Func<GameUser, int> score, Action<GameUser, int> set)
        {
            foreach (var u in Users)
            {
                set(u, 0);
            }
            var list = Ordered(score);
            for (int i = 0; i < list.Count; i++)
            {
                set(list[i], i + 1);
            }
        }

        public static int Tier(int score)
        {
            return score < Amounts.TierBase ? 1 : Math.Min(Amounts.TierTop, 2 + (score - Amounts.TierBase) / Amounts.TierStep);
        }

        /// <summary>A map config the client can load on a 4x4 table, or null.</summary>
        public static StageConfig ParseConfig(string json)
        {
            try
            {
                var c = JsonConvert.DeserializeObject<StageConfig>(json);
                Func<List<int>, bool> inSlots = l => l == null || l.All(i => i >= 0 && i < Amounts.WalkableSlots4X4);
                if (c == null || c.WinPath == null || c.WinPath.Count < Amounts.MinWinPathCount
                    || !inSlots(c.WinPath) || !inSlots(c.NeedPassedPoint) || !inSlots(c.NotWalkablePoint)
                    || (c.BlankInfo != null && c.BlankInfo.Keys.Any(k => k < 0 || k >= Amounts.Blanks4X4)))
                {
                    return null;
                }
                return c;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>A pass path as the client writes it (a JSON int array; "" is empty), or null.</summary>
        public static List<int> ParsePath(string json)
        {
            try
            {
                return string.IsNullOrEmpty(json) ? new List<int>() : JsonConvert.DeserializeObject<List<int>>(json);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Keeps a new, non-empty pass path in the map's JsonPassPaths.</summary>
        public static void AddPath(Map map, List<int> path)
        {
            var text = JsonConvert.SerializeObject(path);
            var paths = map.PassPathStrings;
            if (path.Count > 0 && !paths.Contains(text))
            {
                paths.Add(text);
                map.PassPathStrings = paths;
            }
        }
    }
}
