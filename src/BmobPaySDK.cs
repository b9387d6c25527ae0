/*
 * Bridges Unity and an Android payment class. Pay and Query call static Java methods by name. The
 * public methods ending in _Android take JSON strings from the native side and turn them into
 * events. Pay results are deserialized into PayResult and passed to the matching Action if one is
 * attached; query results are only logged. Start only registers the component when its GameObject
 * is named BmobPayCallback, which gives the native callbacks a fixed object to reach.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

public class BmobPaySDK : MonoBehaviour
{
    private const string CallBackGameObjectName = "BmobPayCallback";
    private const string JAVA_CLASS = "cn.jalvinia.bmobpay.MainActivity";

    public static BmobPaySDK Instance;

    public Action<PayResult> OnPayFail;
    public Action<PayResult> OnPaySucceed;
    public Action<PayResult> OnPayGetOrder;


    /// <summary>
    /// Instance is set here rather than in Awake, so callers must wait until this Start has run.
    /// With any other GameObject name this component neither sets Instance nor survives scene
    /// loads.
    /// </summary>
    private void Start()
    {
        if (gameObject.name != CallBackGameObjectName)
        {
            Debug.LogError("this.gameobject.name != BmobPayCallback");
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A new AndroidJavaClass is created on every call, and the arguments go in order to the static
    /// Java method named by function; Pay sends a bool, two strings and a double.
    /// </summary>
    private void CallSDK(string function, params object[] data)
    {
        Debug.Log("Unity Call SDK : " + function);

        var ojc = new AndroidJavaClass(JAVA_CLASS);
        ojc.CallStatic(function, data);
    }

    /// <summary>
    /// 支付
    /// </summary>
    /// <param name="alipayOrWechat">true:支付宝 false：微信</param>
    /// <param name="title">订单标题</param>
    /// <param name="descript">订单描述</param>
    /// <param name="price">订单价格</param>
    public void Pay(bool alipayOrWechat, string title, string descript, double price)
    {
        CallSDK("Pay", alipayOrWechat, title, descript, price);
    }

    public void Query(string orderId)
    {
        CallSDK("Query", orderId);
    }

    public void OnPayFail_Android(string json)
    {
        Debug.Log("Pay Fail : " + json);
        // The same steps are used by all three pay callbacks: log the raw JSON, map it onto
        // PayResult, then invoke the Action only when a listener is attached.
        var result = JsonConvert.DeserializeObject<PayResult>(json);
        if (OnPayFail != null) OnPayFail(result);
    }

    public void OnPaySucceed_Android(string json)
    {
        Debug.Log("Pay Succeed : " + json);
        var result = JsonConvert.DeserializeObject<PayResult>(json);
        if (OnPaySucceed != null) OnPaySucceed(result);
    }

    public void OnPayGetOrderId_Android(string json)
    {
        Debug.Log("Pay OrderId Succeed : " + json);
        var result = JsonConvert.DeserializeObject<PayResult>(json);
        if (OnPayGetOrder != null) OnPayGetOrder(result);
    }

    public void OnQuerySucceed_Android(string json)
    {
        Debug.Log("Query Result Succeed : " + json);
    }

    public void OnQueryFail_Android(string json)
    {
        Debug.Log("Query Result Fail : " + json);
    }
}
