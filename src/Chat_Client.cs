/*
 * Plain chat record holding message text, a sender nickname and an integer rank.
 */
using Newtonsoft.Json;

/// <summary>
/// ChatData客户端数据
/// </summary>
public class Chat_Client
{
    public string Msg;
    public string NickName;
    public int RankName;
}
