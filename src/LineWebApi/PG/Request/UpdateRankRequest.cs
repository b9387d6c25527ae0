/*
 * Request payload that declares no fields, so it serializes as an empty JSON object.
 */
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi.Interface;

namespace LineWebApi.PG.Request
{
    public class UpdateRankRequest
    {
    }
}
