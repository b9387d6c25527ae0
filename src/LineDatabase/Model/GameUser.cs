/*
 * Player record holding login credentials, currencies, scores, ranks, map play statistics and ad
 * counters, plus a tag list kept as a JSON string. Tags is only a view over TagsJson: reads parse
 * it and writes replace it. As a result, TagsJson is the sole carrier of the tags when the object
 * is serialized with Newtonsoft.Json, while LoginPassword is left out of that JSON entirely.
 */
using LineDatabase.Model;
using LineWebApi.PG;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace LineDatabase.Model
{
    public class GameUser : Entity
    {
        public string UserName { get; set; }
        public string UserID { get; set; }

        /// <summary>
        /// 用于登录系统登录的登录名
        /// </summary>
        public string LoginUserName { get; set; }
        /// <summary>
        /// 用于登录系统的密码，不会传递给客户端
        /// </summary>
        [JsonIgnore]
        public string LoginPassword { get; set; }
        /// <summary>
        /// 在程序中显示的昵称
        /// </summary>
        public string NickName { get; set; }
        public int Diamond { get; set; }
        public int DiamondTotalGain { get; set; }
        public int DiamondTotalCost { get; set; }
        public int Score { get; set; }
        /// <summary>
        /// 真实分数构成：ScoreMap + ScorePvp ，Score用于分数缓存，N:M 匹配必须用到
        /// </summary>
        public int ScoreAdd { get; set; }
        public int ScoreMap { get; set; }
        public int ScorePvp { get; set; }
        public int CurrentStage { get; set; }
        public List<Map> Maps { get; set; }
        public List<RewardMap> RewardMaps { get; set; }
        /// <summary>
        /// 用于储存Rune，列表是在程序代码中显示的真实类型，但也是以Json存储在数据中的
        /// </summary>
        public string TagsJson { get; set; }
        /// <summary>
        /// Each get deserializes a fresh list, so adding to or removing from the returned list
        /// leaves TagsJson unchanged; to change tags, assign a whole list back.
        /// </summary>
        [JsonIgnore]
        public List<string> Tags
        {
            get
            {
                // A missing or empty TagsJson yields null rather than an empty list, so callers
                // must null-check the result.
                if (string.IsNullOrEmpty(this.TagsJson))
                {
                    return null;
                }
                else
                {
                    // Malformed JSON in TagsJson makes Newtonsoft throw a JsonException on every
                    // read of Tags.
                    return JsonConvert.DeserializeObject<List<string>>(this.TagsJson);
                }
            }
            set
            {
                // Assigning null clears TagsJson so the getter returns null again; an empty list
                // is instead stored as "[]" and reads back as an empty list, not null.
                if (value == null)
                {
                    this.TagsJson = null;
                    return;
                }
                this.TagsJson = JsonConvert.SerializeObject(value);
            }
        }
        public int Rank { get; set; }
        public int DiamondRank { get; set; }
        public int PvpRank { get; set; }
        public int MapRank { get; set; }
        public DateTime CreateTime { get; set; }
        public DateTime LastLoginTime { get; set; }
        public DateTime LastClaimDiamondTime { get; set; }
        public int RankName { get; set; }
        public int PvpRankName { get; set; }
        public int MapRankName { get; set; }
        public string Country { get; set; }
        public DateTime NextAdRefreshTime { get; set; }
        public int AdTimesToday { get; set; }
        public int AdTimesTotal { get; set; }
        /// <summary>
        /// 所有我创建出来的地图被挑战的总次数
        /// </summary>
        public int CreatedMapTotalPlay { get; set; }
        /// <summary>
        /// 所有我创建出来的地图被挑战成功的总次数
        /// </summary>
        public int CreatedMapTotalPass { get; set; }
        /// <summary>
        /// 我挑战地图的总次数
        /// </summary>
        public int MapTotalPlay { get; set; }
        /// <summary>
        /// 我挑战成功过地图的总次数
        /// </summary>
        public int MapTotalPass { get; set; }
        public int BuyFatigueTimes { get; set; }
        public int MapLv { get; set; }
        public int MapCount { get; set; }
        public int RuneLv { get; set; }
        public int Gold { get; set; }
        public int Mark { get; set; }
    }
}
