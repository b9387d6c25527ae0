using System;
using LineDatabase;
using JetBrains.Annotations;
using UnityEngine;

namespace LineDatabase.Model
{
    /// <summary>
    /// PVP排行版数据
    /// </summary>
    public class PvpRank : Entity
    {
        /// <summary>
        /// Parameterless constructor used when a PVP rank row is deserialized.
        /// </summary>
        public PvpRank() { }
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
        /// 胜率
        /// </summary>
        public float WinRate { get; set; }

        /// <summary>
        /// 国家
        /// </summary>
        public string Country { get; set; }
    }
}
