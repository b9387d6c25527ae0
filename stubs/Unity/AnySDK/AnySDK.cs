// Stand-in for AnySDK (anysdk, payments and ads SDK): a payment answers "failed/unpaid" unless a test asked for a success; answers reach the listener at the start of the next frame.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace anysdk
{
    public enum IAPResultCode
    {
        kPaySuccess = 0,
        kPayFail = 1,
        kPayCancel = 2,
        kPayTimeOut = 3,
        kPayInfoInvalid = 4,
        kPayNowPaying = 5
    }

    public enum AdsCallbackCode
    {
        kCodeReceiveSucceed = 0,
        kCodePresented = 1,
        kCodeDismissed = 2,
        kCodeSetPointsSucceed = 3,
        kCodeSetPointsFailed = 4,
        kCodeNetError = 5,
        kCodeUnkownError = 6,
        kCodePointsChanged = 7
    }

    public enum AdsType
    {
        AD_TYPE_BANNER = 0
    }

    public class AnySDK
    {
        private static AnySDK instance;

        public static AnySDK getInstance()
        {
            if (instance == null) instance = new AnySDK();
            return instance;
        }

        public void init(string appKey, string appSecret, string privateKey, string oauthLoginServer)
        {
            // init only logs here, whereas the real AnySDK starts its native framework with these
            // keys.
            Debug.Log("AnySDK.init(" + appKey + ", " + oauthLoginServer + ")");
        }

        public void release()
        {
            Debug.Log("AnySDK.release()");
        }

        // Calls listener.method(message) by name, as the native side does, at the start of the next frame.
        internal static void Answer(MonoBehaviour listener, string method, int code, string msg)
        {
            if (ReferenceEquals(listener, null)) return;
            var message = JsonConvert.SerializeObject(new Dictionary<string, string> { { "code", code.ToString() }, { "msg", msg } });
            EngineLoop.NextFrame(() =>
            {
                if (listener != null) EngineLoop.SendMessage(listener.gameObject, method, message);
            });
        }

        // Host/test-facing: drops the listeners and a requested success.
        public static void Reset()
        {
            AnySDKIAP.Clear();
            AnySDKAds.Clear();
        }
    }

    public class AnySDKIAP
    {
        private static AnySDKIAP instance;
        private static string nextSuccessOrderId;
        private MonoBehaviour listener;
        private string method;
        private string orderId = string.Empty;

        public static AnySDKIAP getInstance()
        {
            if (instance == null) instance = new AnySDKIAP();
            return instance;
        }

        // Test-facing: the next payForProduct answers kPaySuccess, and getOrderId then returns this id.
        public static void SucceedNextPayment(string orderId)
        {
            nextSuccessOrderId = orderId;
        }

        internal static void Clear()
        {
            instance = null;
            nextSuccessOrderId = null;
        }

        public void setListener(MonoBehaviour gameObject, string functionName)
        {
            listener = gameObject;
            method = functionName;
        }

        public void payForProduct(Dictionary<string, string> info, string pluginId)
        {
            string product;
            info.TryGetValue("Product_Id", out product);
            Debug.Log("AnySDKIAP.payForProduct(" + product + ")");
            // No payment screen appears: the answer comes on the next frame, kPaySuccess only
            // after SucceedNextPayment and kPayFail otherwise, while the real SDK answers once the
            // user finishes or leaves its native payment flow.
            if (nextSuccessOrderId != null)
            {
                orderId = nextSuccessOrderId;
                nextSuccessOrderId = null;
                AnySDK.Answer(listener, method, (int)IAPResultCode.kPaySuccess, "paid");
            }
            else
            {
                AnySDK.Answer(listener, method, (int)IAPResultCode.kPayFail, "unpaid");
            }
        }

        public string getOrderId(string pluginId)
        {
            return orderId;
        }

        public List<string> getPluginId()
        {
            // Always this one fixed id, whereas the real SDK lists the payment plugins it was
            // built with.
            return new List<string> { "stand-in" };
        }
    }

    public class AnySDKAds
    {
        private static AnySDKAds instance;
        private MonoBehaviour listener;
        private string method;

        public static AnySDKAds getInstance()
        {
            if (instance == null) instance = new AnySDKAds();
            return instance;
        }

        internal static void Clear()
        {
            instance = null;
        }

        public void setListener(MonoBehaviour gameObject, string functionName)
        {
            listener = gameObject;
            method = functionName;
        }

        public bool isAdTypeSupported(AdsType adType)
        {
            // Always true here, unlike the real SDK, which asks its ads plugin.
            return true;
        }

        public void showAds(AdsType adType, int index)
        {
            Debug.Log("AnySDKAds.showAds(" + adType + ", " + index + ")");
            // No ad is shown; the stub only answers kCodePresented on the next frame.
            AnySDK.Answer(listener, method, (int)AdsCallbackCode.kCodePresented, "presented");
        }

        public void hideAds(AdsType adType, int index)
        {
            Debug.Log("AnySDKAds.hideAds(" + adType + ", " + index + ")");
            AnySDK.Answer(listener, method, (int)AdsCallbackCode.kCodeDismissed, "dismissed");
        }

        public void preloadAds(AdsType adType, int index)
        {
            Debug.Log("AnySDKAds.preloadAds(" + adType + ", " + index + ")");
            AnySDK.Answer(listener, method, (int)AdsCallbackCode.kCodeReceiveSucceed, "received");
        }
    }

    public static class AnySDKUtil
    {
        public static Dictionary<string, string> stringToDictionary(string message)
        {
            return JsonConvert.DeserializeObject<Dictionary<string, string>>(message) ?? new Dictionary<string, string>();
        }
    }
}
