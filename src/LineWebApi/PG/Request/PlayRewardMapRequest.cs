/*
 * Request payload with a user GUID and an integer reward map ID.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class PlayRewardMapRequest
    {
        public string UserGuid;
        public int MapId;
    }
}
