/*
 * Request payload with no fields, for operations that take no parameters.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class EmptyRequest
    {
    }
}
