/*
 * Request payload with a user object ID, a MapIndex integer and the map config JSON.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class UploadMapRequest
    {
        public string UserObjectId;
        public int MapIndex;
        public string MapConfigJson;
    }
}
