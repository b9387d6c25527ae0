/*
 * Request payload with a user GUID and an integer diamond count.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class DebugBuyDiamondRequest
    {
        public string UserGuid;
        public int DiamondCount;
    }
}
