/*
 * Response holding one Map and a GameUser stored in MyUser.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;
using LineDatabase.Model;

namespace LineWebApi.PG.Respone
{
    public class GetRandomMapsRespone
    {
        public Map Map;
        public GameUser MyUser;
    }
}
