/*
 * Debug IMGUI that draws two buttons, each paying 0.01 through BmobPaySDK.Instance, one with
 * Alipay (true) and one with WeChat (false); it needs BmobPaySDK.Start to have run first.
 */
using UnityEngine;

public class BmobPayTest : MonoBehaviour
{
    private void OnGUI()
    {
        if (GUILayout.Button("Pay 0.01 - ali")) BmobPaySDK.Instance.Pay(true, "标题标题标题标题标题标题标题标题标题标题标题标题", "描述描述描述描述描述描述描述描述", 0.01);
        if (GUILayout.Button("Pay 0.01 - Wechat")) BmobPaySDK.Instance.Pay(false, "标题标题标题标题标题标题标题标题标题标题标题标题", "描述描述描述描述描述描述描述描述", 0.01);
    }
}
