// Stand-in for UnityEngine.Resources and TextAsset (Unity engine): text files under Application.dataPath/Resources.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }

        public override string ToString()
        {
            return text;
        }
    }

    public static class Resources
    {
        /// <summary>A TextAsset from Resources/path(.json|.txt|no extension); null when missing or for other asset types.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(TextAsset) && typeof(T) != typeof(Object))
            {
                return null;
            }
            var basePath = Path.Combine(Application.dataPath, "Resources", path);
            foreach (var candidate in new[] { basePath + ".json", basePath + ".txt", basePath + ".bytes", basePath })
            {
                if (File.Exists(candidate))
                {
                    return new TextAsset(File.ReadAllText(candidate)) { name = Path.GetFileNameWithoutExtension(path) } as T;
                }
            }
            return null;
        }

        /// <summary>Every live component of that type, inside the scene or not.</summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var c in Lifecycle.AllComponents)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }
    }
}
