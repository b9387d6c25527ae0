/*
 * Request payload with a user GUID and a rune ID, both strings.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class BuyRuneRequest
    {
        public string UserGuid;
        public string RuneId;
    }
}
