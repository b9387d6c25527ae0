// Stand-in for UnityEngine.AndroidJavaClass as the Bmob pay bridge (cn.jalvinia.bmobpay) uses it: every payment and query answers "unpaid", at the start of the next frame.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class AndroidJavaClass
    {
        private const string CallbackObject = "BmobPayCallback";
        private static readonly List<Action> Pending = new List<Action>();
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

        // As UnitySendMessage: the named method on every MonoBehaviour of the object named BmobPayCallback.
        private static void Answer(string method, string json)
        {
            Pending.Add(() =>
            {
                var target = GameObject.Find(CallbackObject);
                if (target == null) return;
                foreach (var behaviour in target.GetComponentsInChildren<MonoBehaviour>())
                {
                    if (behaviour.gameObject != target) continue;
                    var m = behaviour.GetType().GetMethod(method, new[] { typeof(string) });
                    try
                    {
                        if (m != null) m.Invoke(behaviour, new object[] { json });
                    }
                    catch (System.Reflection.TargetInvocationException e)
                    {
                        Debug.LogException(e.InnerException ?? e);
                    }
                }
            });
            EngineLoop.BeforeFrame -= Deliver;
            EngineLoop.BeforeFrame += Deliver;
        }

        private static void Deliver()
        {
            var due = Pending.ToArray();
            Pending.Clear();
            foreach (var answer in due) answer();
        }

        // Host/test-facing: drops the pending answers, for EngineLoop.Reset.
        public static void Reset()
        {
            Pending.Clear();
        }
    }
}
