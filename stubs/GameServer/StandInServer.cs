// Stand-in for the game's server: HTTP on HttpListener (/api/PgOp, /api/KV, /api/updaterank), runnable in-process.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using LineWebApi.PG;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public class StandInServer
    {
        public const string DefaultUrl = "http://127.0.0.1:50116/";
        public const string UrlVariable = "GAME_SERVER_URL";

        readonly object gate = new object();
        readonly Store store = new Store();
        HttpListener listener;
        Thread thread;

        public string Url { get; private set; }

        /// <summary>Listens on the URL (127.0.0.1 and localhost both answer) until Stop.</summary>
        public void Start(string url = DefaultUrl)
        {
            if (!url.EndsWith("/")) url += "/";
            listener = new HttpListener();
            listener.Prefixes.Add(url);
            var uri = new Uri(url);
            if (uri.Host == "127.0.0.1" || uri.Host == "localhost")
            {
                listener.Prefixes.Add(url.Replace(uri.Host, uri.Host == "localhost" ? "127.0.0.1" : "localhost"));
            }
            listener.Start();
            Url = url;
            var l = listener;
            thread = new Thread(() => Loop(l)) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            thread.Join();
            listener = null;
        }

        /// <summary>Test-facing: a paid order that CheckOrder will credit once to that user. Nothing else creates orders.</summary>
        public void RegisterOrder(string orderId, Guid userGuid, int diamonds)
        {
            lock (gate)
            {
                store.Orders[orderId] = new Store.Order { User = userGuid, Diamonds = diamonds };
            }
        }

        /// <summary>Test-facing: moves the server's clock forward (bounty ends, daily claims, ad counts).</summary>
        public void AdvanceClock(TimeSpan by)
        {
            lock (gate)
            {
                store.ClockOffset += by;
            }
        }

        void Loop(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = l.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Serve(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("GameServer: " + e.Message);
                    try { context.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        void Serve(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var path = context.Request.Url.AbsolutePath.TrimEnd('/').ToLowerInvariant();
            var post = context.Request.HttpMethod == "POST";
            string answer;
            lock (gate)
            {
                if (path == "/api/pgop" && post)
                {
                    answer = PgOp(body);
                }
                else if (path == "/api/kv" && post)
                {
                    var key = Try(() => (string)JObject.Parse(body)["Key"]) ?? "";
                    string value;
                    store.Values.TryGetValue(key, out value);
                    answer = JsonConvert.SerializeObject(new { Value = value ?? "" });
                }
                else if (path == "/api/updaterank")
                {
                    var ranks = new ClientRequest { Code = RequestCode.GetRanks, Json = "{\"CountPerPage\":" + GameConst.RankCount + "}" };
                    answer = JsonConvert.SerializeObject(Dispatcher.Handle(store, ranks).Data);
                }
                else
                {
                    answer = null;
                }
            }
            var bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
            context.Response.StatusCode = answer == null ? 404 : 200;
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        string PgOp(string body)
        {
            var request = Try(() => JsonConvert.DeserializeObject<ClientRequest>(body));
            if (request == null)
            {
                return JsonConvert.SerializeObject(new ServerRespone<object>().SetCode(ResponeCode.Fail_Unknow));
            }
            var reply = new ServerRespone<object> { RequestCode = request.Code };
            try
            {
                store.Refresh();
                var result = Dispatcher.Handle(store, request);
                store.Refresh();
                reply.ResponeData = result.Data;
                reply.SetCode(result.Code);
                if (!reply.AnyError()) reply.ToBase().ResponeJson = Store.OnPlayerClock(reply.ResponeJson, store.ClockOffset);
            }
            catch (Exception e)
            {
                reply.SetCode(ResponeCode.Fail_Unknow);
                reply.ErrorMsg_Internal = e.Message;
            }
            Console.Error.WriteLine("GameServer: " + request.Code + " -> " + reply.ResponeCode);
            return JsonConvert.SerializeObject(reply);
        }

        static T Try<T>(Func<T> f) where T : class
        {
            try
            {
                return f();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
