// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are builders the host registers by name;
// LoadScene drops the scene's objects (not DontDestroyOnLoad ones), builds the new scene, then raises sceneLoaded.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();
        private static string _pending;
        private static bool _loading;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Stand-in only: the builder that creates the objects of the scene with that name.</summary>
        public static void RegisterScene(string name, Action build)
        {
            Builders[name] = build;
        }

        /// <summary>Called during a frame (or while a scene is being loaded), loads at the end of that; otherwise at once.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Builders.ContainsKey(sceneName))
            {
                throw new ArgumentException("Scene '" + sceneName + "' is not registered (SceneManager.RegisterScene).");
            }
            _pending = sceneName;
            if (!EngineLoop.InFrame && !_loading && Lifecycle.Building == 0)
            {
                LoadPending();
            }
        }

        internal static void LoadPending()
        {
            if (_loading)
            {
                return;
            }
            _loading = true;
            try
            {
                while (_pending != null)
                {
                    var name = _pending;
                    _pending = null;
                    foreach (var root in Lifecycle.Roots.ToArray())
                    {
                        if (!root.DontDestroy)
                        {
                            Object.Destroy(root);
                        }
                    }
                    Lifecycle.Build(Builders[name]);
                    sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
                }
            }
            finally
            {
                _loading = false;
            }
        }

        internal static void Clear()
        {
            _pending = null;
            _loading = false;
        }
    }
}
