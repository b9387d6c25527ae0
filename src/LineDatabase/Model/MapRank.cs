using System;
using LineDatabase;
using JetBrains.Annotations;
using UnityEngine;

namespace LineDatabase.Model
{
    /// <summary>
    /// 地图排名对象
    /// </summary>
    public class MapRank : Entity
    {
        /// <summary>
        /// Parameterless constructor used when a rank row is deserialized.
        /// </summary>
        public MapRank() { }
        /// <summary>
        ///排名索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 在线昵称
        /// </summary>
        public string NickName { get; set; }

        /// <summary>
        /// 地图分数
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// 通过占出题的比例
        /// </summary>
        public float WinRate { get; set; }

        /// <summary>
        /// 国家
        /// </summary>
        public string Country { get; set; }
    }
}
