/// <summary>
/// Plain data holder with an integer code and a message string.
/// </summary>
public class QueryOrderResult
{
    public int code;
    public string msg;

}
