// Stand-in for the Unity inspector's serialized scene data (Unity engine): fills the fields that a scene would have set.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Fills a new component's public and [SerializeField] fields that are still null: strings become "", lists and
    /// arrays empty. A component field that is the only field of its type takes a component of that type on the same
    /// object if there is one. Else a game script type (global namespace) or Camera field gets the existing one in the
    /// same world (the scene, or the prefab it belongs to; own children first); otherwise, and for engine/plugin
    /// components, a new child named after the field holds a new component (GameObject: the child; Transform: its transform).
    /// Sprites, textures, materials and shaders get blank placeholders named after the field. [HideInInspector]
    /// object fields stay null. A type already in the chain of objects that the fill created is not created again.
    /// </summary>
    internal static class Inspector
    {
        private const int MaxDepth = 8;
        private static List<Type> _nextChain;

        internal static List<Type> TakeChain(Component c)
        {
            var chain = _nextChain ?? new List<Type>();
            _nextChain = null;
            chain.Add(c.GetType());
            return chain;
        }

        internal static void Fill(Component c)
        {
            if (c.Destroyed || c is Transform)
            {
                return;
            }
            var type = c.GetType();
            if (type.Namespace != null && type.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal))
            {
                return;
            }
            foreach (var f in JsonUtility.SerializedFields(type))
            {
                if (f.GetValue(c) != null || Lifecycle.SkipFill.Contains(f.DeclaringType.FullName + "." + f.Name)
                    || Lifecycle.SkipFill.Contains(type.FullName + "." + f.Name))
                {
                    continue;
                }
                var ft = f.FieldType;
                object value = null;
                if (ft == typeof(string))
                {
                    value = "";
                }
                else if (ft.IsArray)
                {
                    value = Array.CreateInstance(ft.GetElementType(), 0);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    value = Activator.CreateInstance(ft);
                }
                else if (typeof(Object).IsAssignableFrom(ft) && !f.IsDefined(typeof(HideInInspector), true))
                {
                    value = Resolve(c, f.Name, ft);
                }
                if (value != null)
                {
                    f.SetValue(c, value);
                }
            }
        }

        private static object Resolve(Component owner, string fieldName, Type ft)
        {
            if (ft == typeof(GameObject))
            {
                return NewChild(owner, fieldName);
            }
            if (typeof(Transform).IsAssignableFrom(ft))
            {
                return NewChild(owner, fieldName).transform;
            }
            if (ft == typeof(Sprite))
            {
                return new Sprite(fieldName);
            }
            if (ft == typeof(Texture) || ft == typeof(Texture2D))
            {
                return new Texture2D(4, 4) { name = fieldName };
            }
            if (ft == typeof(Material))
            {
                return new Material(Shader.Find("Sprites/Default")) { name = fieldName };
            }
            if (ft == typeof(Shader))
            {
                return Shader.Find(fieldName);
            }
            if (!typeof(Component).IsAssignableFrom(ft))
            {
                return null;
            }
            if (OnlyFieldOfType(owner.GetType(), ft))
            {
                foreach (var c in owner.gameObject.Components)
                {
                    if (c != owner && !c.Destroyed && ft.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            if (ft == typeof(Camera) || ft.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(ft))
            {
                var existing = FindExisting(owner, ft);
                if (existing != null)
                {
                    return existing;
                }
            }
            var concrete = ft == typeof(Renderer) ? typeof(SpriteRenderer)
                : ft == typeof(Collider2D) ? typeof(BoxCollider2D)
                : ft == typeof(Graphic) ? typeof(Image)
                : ft.IsAbstract || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) ? null
                : ft;
            var chain = owner.FillChain ?? new List<Type> { owner.GetType() };
            if (concrete == null || chain.Contains(concrete) || chain.Count > MaxDepth)
            {
                return null;
            }
            var child = NewChild(owner, fieldName);
            _nextChain = new List<Type>(chain);
            try
            {
                return child.AddComponent(concrete);
            }
            finally
            {
                _nextChain = null;
            }
        }

        private static bool OnlyFieldOfType(Type type, Type ft)
        {
            var count = 0;
            foreach (var f in JsonUtility.SerializedFields(type))
            {
                if (f.FieldType == ft)
                {
                    count++;
                }
            }
            return count == 1;
        }

        private static GameObject NewChild(Component owner, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        private static Component FindExisting(Component owner, Type ft)
        {
            var inScene = owner.gameObject.InScene;
            var root = owner.transform.root;
            Component anywhere = null;
            foreach (var c in Lifecycle.AllComponents)
            {
                if (c == owner || c.Destroyed || !ft.IsInstanceOfType(c))
                {
                    continue;
                }
                if (inScene ? !c.gameObject.InScene : c.transform.root != root)
                {
                    continue;
                }
                if (IsUnder(c.transform, owner.transform))
                {
                    return c;
                }
                if (anywhere == null)
                {
                    anywhere = c;
                }
            }
            return anywhere;
        }

        private static bool IsUnder(Transform t, Transform ancestor)
        {
            for (; t != null; t = t.parent)
            {
                if (t == ancestor)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
