// Stand-in for UnityEngine.AndroidJavaClass as the Bmob pay bridge (cn.jalvinia.bmobpay) uses it: every payment and query answers "unpaid", at the start of the next frame.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private const string CallbackObject = "BmobPayCallback";
        private readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        // Pay(bool, string, string, double) answers OnPayFail_Android; Query(string) answers OnQueryFail_Android.
        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("AndroidJavaClass(" + className + ").CallStatic(" + methodName + ")");
            string orderId = methodName == "Query" && args.Length > 0 ? Convert.ToString(args[0]) : string.Empty;
            string json = JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "Result", -1 }, { "OrderId", orderId }, { "FailReason", "unpaid" }
            });
            if (methodName == "Pay") Answer("OnPayFail_Android", json);
            else if (methodName == "Query") Answer("OnQueryFail_Android", json);
        }

        // As UnitySendMessage: the named method on the object named BmobPayCallback.
        private static void Answer(string method, string json)
        {
            EngineLoop.NextFrame(() =>
            {
                var target = GameObject.Find(CallbackObject);
                if (target != null) EngineLoop.SendMessage(target, method, json);
            });
        }
    }
}
