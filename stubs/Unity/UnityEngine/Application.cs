// Stand-in for UnityEngine.Application (Unity engine): the data folders of the player, isPlaying, OpenURL (logged).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// Set by the environment variable GAME_PERSISTENT_DATA, so tests and runs keep their own data.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The folder that holds Resources: next to the binaries, where the build copies src/Resources.
        /// </summary>
        public static string dataPath
        {
            get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        /// <summary>No browser here: the URL is logged.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }
    }
}
