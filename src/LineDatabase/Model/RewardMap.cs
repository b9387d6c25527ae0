using System;
using LineDatabase;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace LineDatabase.Model
{
    /// <summary>
    /// 悬赏地图
    /// </summary>
    public class RewardMap : Map
    {
        /// <summary>
        /// Parameterless constructor for deserialization. The Map fields, including Score, are
        /// inherited.
        /// </summary>
        public RewardMap() { }

        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 悬赏总额
        /// </summary>
        public int TotalReward { get; set; }

        /// <summary>
        /// 剩余悬赏余额
        /// </summary>
        public int CurrentReward { get; set; }

        /// <summary>
        /// 下次可上传的时间
        /// </summary>
        public DateTime NextUploadTime { get; set; }


    }
}
