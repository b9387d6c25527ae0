/*
 * Request payload with a user GUID and a target country string.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class ChangeCountryRequest
    {
        public string UserGuid;
        public string TargetCountry;
    }
}
