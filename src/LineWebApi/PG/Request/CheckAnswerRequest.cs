/*
 * Request payload naming a user and a map by GUID, with an integer Mode selector and the player's
 * current stage.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class CheckAnswerRequest
    {
        public string UserGuid;
        public string MapGuid;

        /// <summary>
        /// 0 计算人类，1 计算地点
        /// </summary>
        public int Mode;

        /// <summary>
        /// 玩家当前关卡
        /// </summary>
        public int CurrentStage;
    }
}
