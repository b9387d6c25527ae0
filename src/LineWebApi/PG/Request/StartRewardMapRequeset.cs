/*
 * Request payload with a user object ID, the map config as JSON, the owner's message and the total
 * reward amount; its fields match UploadRewardMapRequest.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class StartRewardMapRequeset
    {
        public string UserObjectId;
        public string MapConfigJson;
        /// <summary>
        /// 作者留下的信息
        /// </summary>
        public string OwnerMessage;

        /// <summary>
        /// 悬赏总额
        /// </summary>
        public int TotalReward;
    }
}
