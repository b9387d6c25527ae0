/*
 * Request payload with a user GUID, a chat Key and the message text.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class UploadChatRequest
    {
        public string UserGuid;
        public string Key;
        public string Msg;
    }
}
