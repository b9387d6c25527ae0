// Stand-in for UnityEngine.WWW (Unity engine): a GET done at construction (7 s timeout), and EscapeURL.
using System;
using System.Net;
using System.Net.Http;

namespace UnityEngine
{
    public sealed class WWW
    {
        public WWW(string url)
        {
            try
            {
                using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(7) })
                {
                    text = client.GetStringAsync(url).GetAwaiter().GetResult();
                }
            }
            catch (Exception e)
            {
                text = "";
                Debug.LogWarning("WWW " + url + ": " + e.Message);
            }
        }

        /// <summary>
        /// True at once here, since the constructor waits; Unity's WWW loads in the background.
        /// </summary>
        public bool isDone
        {
            get { return true; }
        }

        public string text { get; private set; }

        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }
    }
}
