/*
 * Request payload whose only field is a user GUID string.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class BuyFatigueRequest
    {
        public string UserGuid;
    }
}
