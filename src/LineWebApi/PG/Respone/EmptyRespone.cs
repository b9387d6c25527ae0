/*
 * Response type with no fields, for replies that carry no data.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;
using LineDatabase.Model;

namespace LineWebApi.PG.Respone
{
    public class EmptyRespone
    {
    }
}
