/*
 * Request payload with user and map GUIDs and a Message string.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class SetMapMessageRequest
    {
        public string UserGuid;
        public string MapGuid;
        public string Message;

    }
}
