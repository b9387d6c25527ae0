/*
 * Login payload: a user name and ID, the current stage, and a separate login user name with its
 * password.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class LoginRequest
    {
        public string UserName;
        public string UserID;
        /// <summary>
        /// 玩家当前关卡
        /// </summary>
        public int CurrentStage;

        public string LoginUserName;
        public string LoginPassword;
    }
}
