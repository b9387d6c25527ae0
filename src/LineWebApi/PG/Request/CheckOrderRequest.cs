/*
 * Request payload with a user GUID and an order ID string.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class CheckOrderRequest
    {
        public string UserGuid;
        public string OrderId;
    }
}
