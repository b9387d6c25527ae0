/*
 * Request payload with a user object ID and a new nickname.
 */
namespace LineWebApi.PG.Request
{
    public class ChangeNickNameRequest
    {
        public string UserObjectId;
        public string NewNickName;
    }
}
