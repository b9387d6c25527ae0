// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad is always ready and every show reports Finished at the start of the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady()
        {
            return true;
        }

        public static bool IsReady(string placementId)
        {
            return true;
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(ShowOptions options)
        {
            Show(null, options);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Debug.Log("Advertisement.Show(" + placementId + ")");
            if (options == null || options.resultCallback == null) return;
            EngineLoop.NextFrame(() => options.resultCallback(ShowResult.Finished));
        }
    }
}
