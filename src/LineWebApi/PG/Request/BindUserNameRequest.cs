/*
 * Request payload pairing a user GUID with a login user name and password.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class BindUserNameRequest
    {
        public string UserGuid;
        public string LoginUserName;
        public string LoginPassword;
    }
}
