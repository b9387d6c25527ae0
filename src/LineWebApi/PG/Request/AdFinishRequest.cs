/*
 * Request payload naming a user GUID and a map GUID, both strings.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class AdFinishRequest
    {
        public string UserGuid;
        public string MapGuid;
    }
}
