// Stand-in for Bugly (crash reporting, BuglyAgent): each call is logged and nothing else happens.
using UnityEngine;

public enum LogSeverity
{
    LogInfo
}

public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable)
    {
        Debug.Log("BuglyAgent.ConfigDebugMode(" + enable + ")");
    }

    public static void InitWithAppId(string appId)
    {
        Debug.Log("BuglyAgent.InitWithAppId(" + appId + ")");
    }

    public static void EnableExceptionHandler()
    {
        Debug.Log("BuglyAgent.EnableExceptionHandler()");
    }

    public static void PrintLog(LogSeverity level, string message)
    {
        Debug.Log("BuglyAgent.PrintLog(" + level + ", " + message + ")");
    }

    /// <summary>
    /// Here the call is only logged, whereas Bugly's own ReportException sends the exception to its
    /// crash-report service.
    /// </summary>
    public static void ReportException(string name, string message, string stackTrace)
    {
        Debug.Log("BuglyAgent.ReportException(" + name + ", " + message + ", " + stackTrace + ")");
    }
}
