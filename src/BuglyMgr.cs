/*
 * Starts the Bugly crash-reporting SDK one second after Start, with debug mode off, the Android
 * app ID and its exception handler enabled.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuglyMgr : MonoBehaviour
{

    public string BuglyAppIDForiOS = "YOUR_BUGLY_IOS_APP_ID";
    public string BuglyAppIDForAndroid = "YOUR_BUGLY_ANDROID_APP_ID";

    IEnumerator Start()
    {
        // Start runs as a coroutine, so this delay defers SDK setup past the first frame.
        yield return new WaitForSeconds(1);
        InitBuglySdk();
    }

    private void InitBuglySdk()
    {
        BuglyAgent.ConfigDebugMode(false);

        // 初始化Bugly sdk

        BuglyAgent.InitWithAppId(BuglyAppIDForAndroid);
        Debug.Log("Bugly 安卓初始化:" + BuglyAppIDForAndroid);


        BuglyAgent.EnableExceptionHandler();
        BuglyAgent.PrintLog(LogSeverity.LogInfo, "Init the bugly sdk");
    }
}
