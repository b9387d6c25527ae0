/*
 * Chat query payload: a Key plus Page and ItemPrePage paging values.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class GetChatRequest
    {
        public string Key;
        public int ItemPrePage;
        public int Page;
    }
}
