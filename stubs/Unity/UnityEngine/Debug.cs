// Stand-in for UnityEngine.Debug (Unity engine): each log call writes one line to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception", exception);
        }

        private static void Write(string level, object message)
        {
            // Unlike Unity: no stack trace, no line breaks.
            var text = (message == null ? "Null" : message.ToString()).Replace("\r", "").Replace('\n', ' ');
            Console.Error.WriteLine("[" + level + "] " + text);
        }
    }
}
