/*
 * Connects the game to the AnySDK in-app purchase and ad services: Awake starts the SDK, registers
 * both callbacks, shows a banner and builds a fixed catalogue of four diamond packs. PayForProduct
 * turns a catalogue index into a key/value order and hands it to the SDK. The SDK reports back
 * through IAPExternalCall; on success the order id is checked with the game server before the UI
 * is refreshed. Ad results arrive in AdsExternalCall, which brings the banner back after it is
 * dismissed. The loading view is shown while a payment or order check is pending and hidden in
 * each callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using LineWebApi.PG;

public class AnySdkMgr : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so a later instance replaces an earlier one.
    /// </summary>
    public static AnySdkMgr Instance;
    /// <summary>
    /// Both handles are fetched only after the SDK is initialised in Awake.
    /// </summary>
    private anysdk.AnySDKIAP _instanceIap = null;
    private anysdk.AnySDKAds _instanceAds = null;

    /// <summary>
    /// 产品信息的列表
    /// </summary>
    List<ProductInfo> ProductsInfo;
    /// <summary>
    /// 当前要购买的物品信息
    /// </summary>
    private ProductInfo purchaseProduct = null;

    //<!出广告配置
    private string appKey = "YOUR_APP_KEY";
    private string appSecret = "YOUR_APP_SECRET";
    private string privateKey = "YOUR_PRIVATE_KEY";
    private string oauthLoginServer = "http://oauth.anysdk.com/api/OauthLoginDemo/Login.php";

    private void Awake()
    {
        Instance = this;
        // The SDK is initialised before the IAP and ads singletons are fetched and given
        // listeners.
        anysdk.AnySDK.getInstance().init(appKey, appSecret, privateKey, oauthLoginServer);
        _instanceIap = anysdk.AnySDKIAP.getInstance();
        // The callback is named by a string, so renaming IAPExternalCall or AdsExternalCall needs
        // this string changed too.
        _instanceIap.setListener(this, "IAPExternalCall");
        _instanceAds = anysdk.AnySDKAds.getInstance();
        _instanceAds.setListener(this, "AdsExternalCall");
        // Asks for a banner as soon as the manager starts, if the platform supports banners.
        ShowAds();

        //初始化商品信息(可从服务器获取)
        ProductsInfo = new List<ProductInfo>() {
        new ProductInfo("runecraft.product.01","60 Pieces of Diamond","0.99","This package contains 60 pieces of diamond",60),
        new ProductInfo("runecraft.product.02","120 Pieces of Diamond","1.99","This package contains 120 pieces of diamond",120),
        new ProductInfo("runecraft.product.03","200 Pieces of Diamond","2.99","This package contains 200 pieces of diamond",200),
        new ProductInfo("runecraft.product.04","400 Pieces of Diamond","4.99","This package contains 400 pieces of diamond",400),
        };
    }

    /// <summary>
    /// 购买的调用(index为第几个ProductsInfo)
    /// </summary>
    public void PayForProduct(int index)
    {
        // Stays visible until IAPExternalCall hides it.
        LoadingView.Instance.Show(true);

        //获取到要计划购买的物品ID

        index = Mathf.Min(index, ProductsInfo.Count - 1);
        // Only the upper end of index is clamped; with four products, index 7 becomes 3 and buys
        // the 400-diamond pack.
        purchaseProduct = ProductsInfo[index];
        //构造参数(开发者可以在自己的后台服务端构造此参数)
        Dictionary<string, string> productInfo = new Dictionary<string, string>();
        productInfo["Product_Id"] = purchaseProduct.ProductId;
        productInfo["Product_Name"] = purchaseProduct.ProductName;
        productInfo["Product_Price"] = purchaseProduct.ProductPrice;
        productInfo["Product_Count"] = "1";
        productInfo["Product_Desc"] = purchaseProduct.ProductDesc;
        // The coin name carries the current value of GameData.CurLa after the fixed prefix.
        productInfo["Coin_Name"] = "La:" + GameData.CurLa;
        productInfo["Coin_Rate"] = "10";
        // Empty ids and nicknames are replaced with fixed placeholder strings, so the order always
        // carries a role id and a role name.
        if (string.IsNullOrEmpty(GameData.PlayerData.UserGuid))
        {
            productInfo["Role_Id"] = "UserGuid";
        }
        else
        {
            productInfo["Role_Id"] = GameData.PlayerData.UserGuid;
        }

        if (string.IsNullOrEmpty(GameData.PlayerData.Nick))
        {
            productInfo["Role_Name"] = "NickNull";
        }
        else
        {
            productInfo["Role_Name"] = GameData.PlayerData.Nick;
        }

      
        productInfo["Role_Grade"] = "1";
        // Sends the player's current diamond count as the balance, not the count after this
        // purchase.
        productInfo["Role_Balance"] = GameData.PlayerData.Diamond.ToString();
        productInfo["Vip_Level"] = "1";
        productInfo["Party_Name"] = "RuneCraft";
        productInfo["Server_Id"] = "1";
        productInfo["Server_Name"] = "RuneCraft";
        productInfo["EXT"] = "RuneCraft";


        // Returns without waiting; the outcome arrives later through IAPExternalCall.
        _instanceIap.payForProduct(productInfo, "");
    }

    /// <summary>
    /// IAP支付状态的回调
    /// </summary>
    /// <param name="msg"></param>
    void IAPExternalCall(string msg)
    {
        // Hides the loading view opened by PayForProduct for every result code, including ones no
        // case handles.
        LoadingView.Instance.Show(false);
        Debug.Log("IAPExternalCall(" + msg + ")");
        Dictionary<string, string> result = anysdk.AnySDKUtil.stringToDictionary(msg);
        // A message without a "code" or "msg" key, or with a non-numeric code, makes these lines
        // throw before the switch runs.
        int code = System.Convert.ToInt32(result["code"]);
        string info = result["msg"];
        switch (code)
        {
            case (int)anysdk.IAPResultCode.kPaySuccess:
                // Reads the order id from the first plugin id the SDK returns.
                string orderid_ = _instanceIap.getOrderId(_instanceIap.getPluginId()[0]);
                Debug.Log("IAPExternalCall(" + orderid_ + ")");
                LoadingView.Instance.Show(true);
                // Diamonds are not credited here; the server check decides, and only its success
                // callback refreshes the main view and shop. The other two callbacks hide the
                // loading view and report the failure to Bugly.
                WebApiManager.CheckOrder(orderid_, 20,
                    () => {
                        LoadingView.Instance.Show(false);
                        AudioController.Play("购买东西");
                        MainView.Instance.RefreshView();
                        if (GameShopDiamondView.Instance != null)
                        {
                            GameShopDiamondView.Instance.Close(null);
                        }
                        if (GameViewDialog.Instance != null)
                        {
                            GameViewDialog.Instance.Refresh();
                        }
                        
                    }
                    , () => {
                        LoadingView.Instance.Show(false);
                        BuglyAgent.ReportException("支付订单获取失败", string.Empty, string.Empty);
                    },
                    (LineWebApi.PG.ServerRespone respone) => {
                        LoadingView.Instance.Show(false);
                        BuglyAgent.ReportException("支付失败", respone.ResponeCode.ToString(), string.Empty);
                    });
                break;
            // Failure, cancel, timeout, invalid-info and still-paying results are only logged; the
            // loading view is already hidden.
            case (int)anysdk.IAPResultCode.kPayFail:
                Debug.Log("支付失败回调");
                break;
            case (int)anysdk.IAPResultCode.kPayCancel:
                Debug.Log("支付取消回调");
                break;

            case (int)anysdk.IAPResultCode.kPayTimeOut:
                Debug.Log("支付超时回调");
                break;
            case (int)anysdk.IAPResultCode.kPayInfoInvalid:
                Debug.Log("支付信息不完整");
                break;
            case (int)anysdk.IAPResultCode.kPayNowPaying:
                Debug.Log("kPayNowPaying");
                break;
        }
    }

    void OnDestroy()
    {
        // Releases the SDK when this object is destroyed.
        anysdk.AnySDK.getInstance().release();
    }
    
    void AdsExternalCall(string msg)
    {
        Debug.Log("AdsExternalCall(" + msg + ")");
        Dictionary<string, string> result = anysdk.AnySDKUtil.stringToDictionary(msg);
        int code = System.Convert.ToInt32(result["code"]);
        string info = result["msg"];
        switch (code)
        {
            case (int)anysdk.AdsCallbackCode.kCodeReceiveSucceed:
                Debug.Log("广告接受成功回调");
                break;
            case (int)anysdk.AdsCallbackCode.kCodePresented:
                Debug.Log("广告展示回调");
                break;
            case (int)anysdk.AdsCallbackCode.kCodeDismissed:
                Debug.Log("广告消失回调");
                // Shows the banner again as soon as it is dismissed.
                ShowAds();
                break;
            case (int)anysdk.AdsCallbackCode.kCodeSetPointsSucceed:
                Debug.Log("积分设置成功回调");
                break;
            case (int)anysdk.AdsCallbackCode.kCodeSetPointsFailed:
                Debug.Log("积分设置失败回调");
                break;
            case (int)anysdk.AdsCallbackCode.kCodeNetError:
                Debug.Log("网络错误回调");
                break;
            case (int)anysdk.AdsCallbackCode.kCodeUnkownError:
                Debug.Log("未知错误回调");
                break;
            case (int)anysdk.AdsCallbackCode.kCodePointsChanged:
                Debug.Log("积分改变回调");
                break;
        }
    }

    public void ShowAds()
    {
        // Banner calls are skipped entirely on platforms without banner support; HideAds and
        // PreloadAds use the same check.
        if (_instanceAds.isAdTypeSupported(anysdk.AdsType.AD_TYPE_BANNER))
        {
            _instanceAds.showAds(anysdk.AdsType.AD_TYPE_BANNER, 1);
        }
    }
    public void HideAds()
    {
        if (_instanceAds.isAdTypeSupported(anysdk.AdsType.AD_TYPE_BANNER))
        {
            _instanceAds.hideAds(anysdk.AdsType.AD_TYPE_BANNER, 1);
        }
    }
    public void PreloadAds()
    {
        if (_instanceAds.isAdTypeSupported(anysdk.AdsType.AD_TYPE_BANNER))
        {
            _instanceAds.preloadAds(anysdk.AdsType.AD_TYPE_BANNER, 1);
        }
    }
}
/// <summary>
/// 产品信息的实体类
/// </summary>
class ProductInfo
{
    /// <summary>
    /// One catalogue entry; the price is kept as text because it goes into the string dictionary
    /// unchanged.
    /// </summary>
    public string ProductId;
    public string ProductName;
    public string ProductPrice;
    public string ProductDesc;
    /// <summary>
    /// Not added to the payment dictionary.
    /// </summary>
    public int DiamondCount;

    public ProductInfo(string id, string mname, string price, string des, int count)
    {
        ProductId = id;
        ProductName = mname;
        ProductPrice = price;
        ProductDesc = des;
        DiamondCount = count;
    }
}
