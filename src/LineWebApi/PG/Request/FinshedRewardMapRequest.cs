/*
 * Request payload with user and map GUIDs plus the pass path as a string.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class FinshedRewardMapRequest
    {
        public string UserGuid;
        public string MapGuid;
        public string PassPath;
    }
}
