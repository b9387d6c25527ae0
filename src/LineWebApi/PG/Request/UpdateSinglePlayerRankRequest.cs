/*
 * Request payload holding a single user object ID string.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class UpdateSinglePlayerRankRequest
    {
        public string UserObjectId;
    }
}
