/*
 * Holds one user-made map as stored data, plus values that are worked out from it again on each
 * read. Pass paths are stored as a single JSON string and unpacked on demand, first into strings
 * and then into integer lists. Score combines the pass time, the pass ratio and the blank count
 * from the map's config. The JsonIgnore properties are left out of Newtonsoft serialization, so
 * only JsonPassPaths and the plain properties travel as JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LineDatabase;
using LineWebApi.PG;
using Newtonsoft.Json;
using UnityEngine;

namespace LineDatabase.Model
{
    /// <summary>
    /// 地图数据
    /// </summary>
    public class Map : Entity
    {
        public Map() { }

        /// <summary>
        /// 作者留下的信息
        /// </summary>
        public string OwenerMessage { get; set; }

        /// <summary>
        /// 作品在玩家地图列表中的索引
        /// </summary>
        public int SlotIndex { get; set; }

        /// <summary>
        /// 是否被加星
        /// </summary>
        public int Great { get; set; }

        /// <summary>
        /// 通过的玩家数，只要通过了一步就算
        /// </summary>
        public int PassCount { get; set; }

        /// <summary>
        /// 玩过的玩家数,每次从服务器拉取地图算一次
        /// </summary>
        public int PlayCount { get; set; }


        /// <summary>
        /// 玩家通过本关卡的时间，单位为秒
        /// </summary>
        public int AvaragePassTime { get; set; }

        /// <summary>
        /// 地图配置
        /// </summary>
        public string JsonConfig { get; set; }

        /// <summary>
        /// 制作人
        /// </summary>
        public GameUser GameUser { get; set; }

        /// <summary>
        /// 评论数量,每次在打开聊天界面时在客户端维护，在和主界面的icon不同步
        /// </summary>
        public int ChatCount { get; set; }

        /// <summary>
        /// 删除标志
        /// </summary>
        public int DeleteMark { get; set; }

        /// <summary>
        /// 玩家过关的所有路径
        /// </summary>
        public string JsonPassPaths { get; set; }

        /// <summary>
        /// Each get deserializes JsonPassPaths into a new list, so editing the returned list
        /// changes nothing; assign the whole list to store it. A null or empty list stores null,
        /// which reads back as an empty list.
        /// </summary>
        [JsonIgnore]
        public List<string> PassPathStrings
        {
            get
            {
                if (string.IsNullOrEmpty(JsonPassPaths))
                {
                    return new List<string>();
                }
                else
                {
                    return JsonConvert.DeserializeObject<List<string>>(JsonPassPaths);
                }
            }
            set
            {
                if (value == null || value.Count == 0)
                {
                    JsonPassPaths = null;
                }
                else
                {
                    JsonPassPaths = JsonConvert.SerializeObject(value, Formatting.None);
                }
            }
        }

        /// <summary>
        /// Each stored string is itself a JSON integer array, so a stored value of
        /// ["[1,2,3]","[4,5]"] yields [[1,2,3],[4,5]]. The property is read-only and is rebuilt
        /// from PassPathStrings on every access.
        /// </summary>
        [JsonIgnore]
        public List<List<int>> PassPaths
        {
            get
            {
                var list = PassPathStrings;
                var paths = new List<List<int>>();


                foreach (var item in list)
                {
                    paths.Add(JsonConvert.DeserializeObject<List<int>>(item));
                }

                return paths;
            }
        }

        /// <summary>
        /// Recomputed on every read from JsonConfig and the play statistics; any exception, such as
        /// one from a missing or malformed config, yields 0.
        /// </summary>
        [JsonIgnore]
        public int Score
        {
            get
            {
                try
                {
                    StageConfig config = JsonConvert.DeserializeObject<StageConfig>(JsonConfig);

                    // Pass times of 60 seconds or more count fully, while 30 seconds gives 0.5.
                    var timeFactor = Math.Min(1f, AvaragePassTime / 60f);
                    // Max(1, PlayCount) keeps a zero play count from dividing by zero. For
                    // example, 20 passes out of 100 plays gives 1 - 0.2 + 0.1 = 0.9, and with no
                    // passes the 1.1 is capped at 1.
                    var difficultyFactor = Math.Min(1f, (1f - ((float)PassCount / Math.Max(1, PlayCount))) + 0.1f);

                    var score = timeFactor * difficultyFactor * GameConst.MapMaxScore;

                    // Up to six blanks keep the full score; seven, eight and nine blanks cut it to
                    // 80%, 50% and 25%, and ten or more cut it to 10%. A null BlankInfo skips the
                    // cut entirely.
                    if (config.BlankInfo != null)
                    {
                        switch (config.BlankInfo.Count)
                        {
                            case 0:
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                            case 5:
                            case 6:
                                break;
                            case 7:
                                score *= 0.8f;
                                break;
                            case 8:
                                score *= 0.5f;
                                break;
                            case 9:
                                score *= 0.25f;
                                break;
                            default:
                                score *= 0.1f;
                                break;
                        }
                    }

                    // A pass count above the play count can make difficultyFactor negative, so the
                    // score is floored at 0.
                    var result = Math.Max(0f, score);

                    // The cast truncates, so 449.9 becomes 449.
                    return (int)result;
                }
                catch (System.Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// What passing this map is worth: its score.
        /// </summary>
        public int PassGain()
        {
            return Score;
        }

    }
}
