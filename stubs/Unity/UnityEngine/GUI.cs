// Stand-in for UnityEngine.GUI and GUILayout (Unity engine): immediate-mode calls draw nothing; a button returns true
// in the OnGUI pass after the host pressed its label.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        private static readonly List<string> Pending = new List<string>();
        private static readonly List<string> Pressed = new List<string>();

        public static Color color { get; set; } = Color.white;

        /// <summary>Stand-in only: the next OnGUI pass reports a click on the (first) button with this label.</summary>
        public static void Press(string label)
        {
            Pending.Add(label);
        }

        public static bool Button(Rect position, string text)
        {
            return Consume(text);
        }

        public static void Box(Rect position, string text)
        {
        }

        public static void DrawTexture(Rect position, Texture image)
        {
        }

        internal static bool Consume(string text)
        {
            return Pressed.Remove(text);
        }

        internal static void BeginPass()
        {
            Pressed.Clear();
            Pressed.AddRange(Pending);
            Pending.Clear();
        }

        internal static void EndPass()
        {
            foreach (var label in Pressed)
            {
                Debug.LogWarning("GUI.Press: no button labelled '" + label + "' in this OnGUI pass");
            }
            Pressed.Clear();
        }

        internal static void Clear()
        {
            Pending.Clear();
            Pressed.Clear();
        }
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return GUI.Consume(text);
        }
    }
}
