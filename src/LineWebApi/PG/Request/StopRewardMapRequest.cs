/*
 * Request payload whose only field is a user object ID.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class StopRewardMapRequest
    {
        public string UserObjectId;
    }
}
