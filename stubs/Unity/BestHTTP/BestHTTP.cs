// Stand-in for BestHTTP (HTTP client): real requests through HttpClient; at the start of each frame every request in flight is waited for and its callback runs.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public enum HTTPMethods
    {
        /// <summary>
        /// Only Post exists here; BestHTTP also has Get, Head, Put, Delete and other methods.
        /// </summary>
        Post
    }

    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        ConnectionTimedOut,
        TimedOut
    }

    public class HTTPResponse
    {
        public int StatusCode;
        public byte[] Data;

        public string DataAsText
        {
            get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
        }
    }

    public class HTTPRequest
    {
        private static readonly List<HTTPRequest> InFlight = new List<HTTPRequest>();
        private static readonly Dictionary<TimeSpan, HttpClient> Clients = new Dictionary<TimeSpan, HttpClient>();

        public Uri Uri;
        public HTTPMethods MethodType;
        public OnRequestFinishedDelegate Callback;
        public byte[] RawData;
        /// <summary>
        /// Stored but never read: this stub sends each request once, unlike BestHTTP, which may
        /// retry a failed request unless this is set.
        /// </summary>
        public bool DisableRetry;
        public TimeSpan ConnectTimeout = TimeSpan.FromSeconds(20);
        public TimeSpan Timeout = TimeSpan.FromSeconds(60);
        public object Tag;
        public HTTPRequestStates State = HTTPRequestStates.Initial;
        public HTTPResponse Response;

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        private Task<HTTPResponse> task;
        private CancellationTokenSource timer;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
        }

        public void SetHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public HTTPRequest Send()
        {
            var message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (RawData != null) message.Content = new ByteArrayContent(RawData);
            foreach (var h in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(h.Key);
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            }
            var client = ClientFor(ConnectTimeout);
            timer = new CancellationTokenSource(Timeout);
            var token = timer.Token;
            task = Task.Run(async () =>
            {
                using (var reply = await client.SendAsync(message, token).ConfigureAwait(false))
                {
                    var data = await reply.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                    return new HTTPResponse { StatusCode = (int)reply.StatusCode, Data = data };
                }
            });
            State = HTTPRequestStates.Processing;
            InFlight.Add(this);
            // Unlike BestHTTP, whose callback comes in a later update once the answer arrives
            // without holding up frames, here the start of the next frame blocks until this
            // request finishes or its Timeout runs out.
            EngineLoop.BeforeFrame -= FinishAll;
            EngineLoop.BeforeFrame += FinishAll;
            return this;
        }

        private static HttpClient ClientFor(TimeSpan connectTimeout)
        {
            HttpClient client;
            if (!Clients.TryGetValue(connectTimeout, out client))
            {
                var handler = new SocketsHttpHandler { ConnectTimeout = connectTimeout, UseProxy = false };
                client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
                Clients[connectTimeout] = client;
            }
            return client;
        }

        // Waits for every request in flight, in the order they were sent, and runs their callbacks;
        // requests sent by those callbacks are finished too, so no frame starts with one in flight.
        private static void FinishAll()
        {
            while (InFlight.Count > 0)
            {
                var request = InFlight[0];
                InFlight.RemoveAt(0);
                request.Finish();
            }
        }

        private void Finish()
        {
            try
            {
                Response = task.GetAwaiter().GetResult();
                State = HTTPRequestStates.Finished;
            }
            catch (Exception e)
            {
                Response = null;
                if (timer.IsCancellationRequested) State = HTTPRequestStates.TimedOut;
                else if (e is OperationCanceledException && e.InnerException is TimeoutException) State = HTTPRequestStates.ConnectionTimedOut;
                else State = HTTPRequestStates.Error;
                Debug.Log("BestHTTP: " + Uri + " " + State + ": " + e.Message);
            }
            timer.Dispose();
            try
            {
                if (Callback != null) Callback(this, Response);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // Host/test-facing: forgets the requests in flight (their callbacks never run), for EngineLoop.Reset.
        public static void Reset()
        {
            InFlight.Clear();
        }
    }
}
