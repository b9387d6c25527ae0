/*
 * Payload for a finished map: user and map GUIDs, the pass path as a string, and the time used.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class FinishMapRequest
    {
        public string UserGuid;
        public string MapGuid;
        public string PassPath;
        public int UseTime;
    }
}
