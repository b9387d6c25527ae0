using System;
using LineDatabase;
using JetBrains.Annotations;
using UnityEngine;

namespace LineDatabase.Model
{
    /// <summary>
    /// 排行版数据
    /// </summary>
    public class Rank : Entity
    {
        /// <summary>
        /// Parameterless constructor used when a rank row is deserialized from the server.
        /// </summary>
        public Rank() { }

        /// <summary>
        ///排名索引
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 在线昵称
        /// </summary>
        public string NickName { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// 当前关卡
        /// </summary>
        public int CurrentStage { get; set; }
    }
}
