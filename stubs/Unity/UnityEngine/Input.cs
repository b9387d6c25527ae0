// Stand-in for UnityEngine.Input and KeyCode (Unity engine): key presses that the host queues for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        F = 102,
        R = 114,
        F8 = 289
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> Pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();

        /// <summary>Stand-in only: GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            Pending.Add(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return Down.Contains(key);
        }

        internal static void BeginFrame()
        {
            Down.Clear();
            Down.UnionWith(Pending);
            Pending.Clear();
        }

        internal static void EndFrame()
        {
            Down.Clear();
        }

        internal static void Clear()
        {
            Pending.Clear();
            Down.Clear();
        }
    }
}
