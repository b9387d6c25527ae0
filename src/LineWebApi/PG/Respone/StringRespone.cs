/*
 * Response whose only content is a single Msg string.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Respone
{
    public class StringRespone
    {
        public string Msg;
    }
}
