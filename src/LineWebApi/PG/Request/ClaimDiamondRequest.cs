/*
 * Request payload carrying just one user GUID string.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class ClaimDiamondRequest
    {
        public string UserGuid;
    }
}
