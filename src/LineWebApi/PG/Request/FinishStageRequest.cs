/*
 * Request payload with a user GUID and the current stage number.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class FinishStageRequest
    {
        public string UserGuid;
        public int CurrentStage;
    }
}
