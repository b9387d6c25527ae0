/*
 * Request payload pairing a user GUID with a map GUID.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class PlayMapRequest
    {
        public string UserGuid;
        public string MapGuid;
    }
}
