// Stand-in for UnityEngine.GameObject (Unity engine): the object tree, components, SetActive, Find; plus the host's CreatePrefab.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool IsPrefab;
        internal bool DontDestroy;
        private bool _activeSelf = true;
        private readonly Transform _transform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool prefab)
        {
            this.name = name;
            IsPrefab = prefab;
            _transform = new RectTransform();
            _transform.Attach(this);
            Components.Add(_transform);
            Lifecycle.Register(_transform);
            Lifecycle.AddRoot(this);
        }

        /// <summary>Stand-in only: a prefab, outside the scene; it and its children never get messages.
        /// Children made with <c>CreatePrefab(name, parent)</c> or moved under it with SetParent belong to it too.</summary>
        public static GameObject CreatePrefab(string name, Transform parent = null)
        {
            var go = new GameObject(name, true);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!_activeSelf || Destroyed)
                {
                    return false;
                }
                var parent = _transform.parent;
                return parent == null ? !IsPrefab : parent.gameObject.activeInHierarchy;
            }
        }

        internal bool InScene
        {
            get
            {
                var root = _transform.root.gameObject;
                return !root.IsPrefab && !root.Destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || Destroyed)
            {
                return;
            }
            Lifecycle.ChangeHierarchy(this, () => _activeSelf = value);
        }

        /// <summary>
        /// The tag is compared as a plain string here, with no check that it is defined, whereas
        /// Unity reports an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                return _transform;
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            component.Attach(this);
            Components.Add(component);
            Lifecycle.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in Components)
            {
                if (c is T && !c.Destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (var c in Components)
            {
                if (type.IsInstanceOfType(c) && !c.Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// No active check is made here, so inactive parents are searched too; Unity's default
        /// GetComponentInParent only returns components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            var all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default(T);
        }

        /// <summary>Depth first from this object, skipping objects that are not active themselves (and their children).</summary>
        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(this, list);
            return list.ToArray();
        }

        private static void Collect<T>(GameObject go, List<T> list)
        {
            // Only activeSelf is tested, so a call on an object under an inactive parent still
            // collects; Unity's default skips objects inactive in the hierarchy.
            if (!go.activeSelf || go.Destroyed)
            {
                return;
            }
            foreach (var c in go.Components)
            {
                if (c is T && !c.Destroyed)
                {
                    list.Add((T)(object)c);
                }
            }
            foreach (var child in go._transform.Children.ToArray())
            {
                Collect(child.gameObject, list);
            }
        }

        /// <summary>An active object of the scene by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            foreach (var root in Lifecycle.Roots.ToArray())
            {
                var found = Find(root, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static GameObject Find(GameObject go, string name)
        {
            if (!go.activeInHierarchy)
            {
                return null;
            }
            // A leading '/' is trimmed, so "/A/B" also matches below the root; in Unity a leading
            // '/' anchors the path at a root object.
            if (go.name == name || (name.Contains("/") && PathOf(go).EndsWith("/" + name.TrimStart('/'))))
            {
                return go;
            }
            foreach (var child in go._transform.Children.ToArray())
            {
                var found = Find(child.gameObject, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static string PathOf(GameObject go)
        {
            var t = go._transform;
            var path = "/" + go.name;
            while (t.parent != null)
            {
                t = t.parent;
                path = "/" + t.gameObject.name + path;
            }
            return path;
        }

        internal void SetActiveRaw(bool value)
        {
            _activeSelf = value;
        }
    }
}
