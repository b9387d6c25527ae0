/*
 * Paging payload for rank lists: a page number and a count per page.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class GetRankRequest
    {
        public int Page;
        public int CountPerPage;
    }
}
