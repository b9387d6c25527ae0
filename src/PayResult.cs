/// <summary>
/// Payment callback data: result code, order id and failure reason.
/// </summary>
public class PayResult
{
    public int Result;

    public string OrderId;

    public string FailReason;
}
