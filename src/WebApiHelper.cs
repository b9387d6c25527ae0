/*
 * Sends game requests to the server as HTTP POSTs through BestHTTP, using the base address that
 * ServerUrl derives from the static flags. The generic SendPost wraps a request object in a
 * ClientRequest tagged with a RequestCode and posts it to the PgOp endpoint. It then passes the
 * reply either to onAction or to onError with a failure code. The older SendPost posts a KVRequest
 * and returns the Value string.
 */
using System;
using System.Text;
using BestHTTP;
using LineDatabase;
using LineDatabase.Helper;
using LineWebApi;
using LineWebApi.Interface;
using Newtonsoft.Json;
using UnityEngine;
using LineWebApi.PG;
using LineWebApi.PG.Request;
using UnityEngine.Events;

public class WebApiHelper
{

    private const string DebugLocalUrl = "http://localhost:50116";
    /// <summary>
    /// 调试环境的服务器地址
    /// </summary>
    private const string DebugRemoteUrl = "https://game-server.example:55551";

    /// <summary>
    /// 发布环境的服务地址
    /// </summary>
    private const string ReleaseUrl = "https://game-server.example:55553";
    private const string ReleaseUrl_https = "https://game-server.example:55553";

    /// <summary>
    /// Debugging selects the debug addresses, with LocalDebug choosing local over remote; otherwise
    /// Https picks between the two release constants. ServerUrl reads these flags on every call.
    /// </summary>
    public static bool Debugging = false;
    public static bool LocalDebug = false;

    public static bool Https = true;
    /// <summary>
    /// Body of the key-value SendPost; the caller's string goes into Key.
    /// </summary>
    public class KVRequest
    {
        public string Key;
    }

    /// <summary>
    /// Reply of the key-value SendPost; only Value reaches onAction.
    /// </summary>
    public class KVRespone
    {
        public string Value;
    }

    /// <summary>
    /// 获取服务器地址
    /// </summary>
    public static string ServerUrl
    {
        get
        {
            if (Debugging)
            {
                return LocalDebug ? DebugLocalUrl : DebugRemoteUrl;
            }
            else
            {
                return Https ? ReleaseUrl_https : ReleaseUrl;
            }
        }
    }

    public static string DebugNum = null;


    /// <summary>
    /// 离线模式用，kv模式，废弃
    /// </summary>
    public static void SendPost(string apiName, string request, Action<string> onAction, Action onError)
    {
        string apiUrl = string.Format("{0}/api/{1}", ServerUrl, apiName);

        HTTPRequest httpRequest = new HTTPRequest(new Uri(apiUrl), HTTPMethods.Post, (req, resp) =>
        {
            // BestHTTP calls this for every outcome, and any state other than Finished, such as an
            // error, an abort or a timeout, is reported through onError.
            if (req.State != HTTPRequestStates.Finished)
            {
                Debug.Log("Http/Https 请求没有完成，当前状态: " + req.State);
                onError?.Invoke();
                return;
            }

            if (resp == null)
            {
                Debug.Log("Http/Https 没有响应");
                onError?.Invoke();
                return;
            }

            var msg = resp.DataAsText;

            var kvRespone = JsonConvert.DeserializeObject<KVRespone>(msg);

            // A null deserialization result is treated as a failure rather than passed on.
            if (kvRespone != null)
            {
                Debug.Log("收到消息 : \n" + kvRespone.Value);
                onAction?.Invoke(kvRespone.Value);
            }
            else
            {
                Debug.LogError("获取消息失败");
                onError?.Invoke();
            }
        });

        // No retries are made, and both connecting and the whole request are limited to seven
        // seconds, after which the callback sees a non-Finished state.
        httpRequest.DisableRetry = true;
        httpRequest.ConnectTimeout = TimeSpan.FromSeconds(7);
        httpRequest.Timeout = TimeSpan.FromSeconds(7);
        httpRequest.SetHeader("Content-Type", "application/json; charset=UTF-8");

        //构造各种请求
        var apiRequest = new KVRequest()
        {
            Key = request
        };

        httpRequest.RawData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(apiRequest));
        httpRequest.Send();
    }

    /// <summary>
    /// Every operation posts to the same PgOp endpoint, and the RequestCode in the body tells them
    /// apart. TRespone fixes the type handed to onAction.
    /// </summary>
    public static void SendPost<TRequest, TRespone>(LineWebApi.PG.RequestCode code, TRequest data, Action<LineWebApi.PG.ServerRespone<TRespone>> onAction, Action<LineWebApi.PG.ServerRespone> onError)
    {
        string apiUrl = string.Format("{0}/api/PgOp", ServerUrl);

        Debug.Log(apiUrl);

        HTTPRequest httpRequest = new HTTPRequest(new Uri(apiUrl), HTTPMethods.Post, (req, resp) =>
        {
            if (req.State != HTTPRequestStates.Finished)
            {
                Debug.Log("Http/Https 请求没有完成，当前状态: " + req.State);
                // A transport failure maps to Fail_HttpNotConnect and a missing response to
                // Fail_Unknow, so onError always receives a ServerRespone.
                onError?.Invoke(new LineWebApi.PG.ServerRespone()
                {
                    ResponeCode = LineWebApi.PG.ResponeCode.Fail_HttpNotConnect
                });
                return;
            }

            if (resp == null)
            {
                Debug.Log("Http/Https 没有响应");
                onError?.Invoke(new LineWebApi.PG.ServerRespone()
                {
                    ResponeCode = LineWebApi.PG.ResponeCode.Fail_Unknow
                });
                return;
            }

            var msg = resp.DataAsText;

            Debug.Log("收到消息 : \n" + msg);

            // Set just before onAction, so an exception thrown inside the success callback is
            // logged without also firing onError; failures in parsing or in ToSub still reach
            // onError.
            bool done = false;

            try
            {
                // The reply is first read as an untyped ServerRespone; AnyError picks the branch,
                // and ToSub converts it to the typed form only on success.
                var head = JsonConvert.DeserializeObject<LineWebApi.PG.ServerRespone>(msg);

                if (head.AnyError())
                {
                    onError?.Invoke(head);
                }
                else
                {
                    var typedRespone = head.ToSub<TRespone>();
                    done = true;
                    onAction?.Invoke(typedRespone);
                }
            }
            catch (Exception e)
            {
                Debug.Log("发生异常");
                Debug.LogException(e);

                if (!done)
                {
                    onError?.Invoke(new LineWebApi.PG.ServerRespone()
                    {
                        ResponeCode = LineWebApi.PG.ResponeCode.Fail_Unknow
                    });
                }
            }

        });


        //构造各种请求

        var request = new LineWebApi.PG.ClientRequest()
        {
            Code = code,
            Json = JsonUtility.ToJson(data)
        };

        // The data is serialized into ClientRequest.Json, and that wrapper is serialized again as
        // the body, so the payload travels as a JSON string inside JSON.
        var postData = JsonUtility.ToJson(request);

        Debug.Log($"Send Request : {apiUrl}");
        // Login and bind requests hold a LoginPassword field, so only their code is logged, while
        // other requests are logged with their data.
        if (data is LoginRequest || data is BindUserNameRequest)
        {
            Debug.Log($"Send Request : {code}");
        }
        else
        {
            GameLogger.JsonLog($"Send Request : {code}", data);
        }

        httpRequest.DisableRetry = true;
        httpRequest.ConnectTimeout = TimeSpan.FromSeconds(7);
        httpRequest.Timeout = TimeSpan.FromSeconds(7);
        httpRequest.SetHeader("Content-Type", "application/json; charset=UTF-8");

        httpRequest.RawData = Encoding.UTF8.GetBytes(postData);
        // Send returns at once, and the callback above runs later when the request completes.
        httpRequest.Send();
    }
}
