// Stand-in for Unity's Object.Instantiate (Unity engine): deep-clones an object tree with its components; serialized
// field values are copied and references into the tree point at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var source = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (source == null)
            {
                return original.CloneAsset();
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<Component>();
            GameObject root;
            Lifecycle.Building++;
            try
            {
                root = CloneTree(source, null, map, pairs);
                root.name = source.name + "(Clone)";
                foreach (var c in pairs)
                {
                    CopyFields(c, (Component)map[c], map);
                }
                root.transform.position = position;
                root.transform.rotation = rotation;
            }
            finally
            {
                Lifecycle.Building--;
            }
            if (Lifecycle.Building == 0)
            {
                Lifecycle.Activate(root);
            }
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> pairs)
        {
            var go = new GameObject(source.name);
            if (parent != null)
            {
                Lifecycle.RemoveRoot(go);
                go.transform.AttachRaw(parent);
            }
            go.SetActiveRaw(source.activeSelf);
            go.tag = source.tag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            pairs.Add(source.transform);
            foreach (var c in source.Components)
            {
                if (c is Transform || c.Destroyed)
                {
                    continue;
                }
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(go);
                go.Components.Add(copy);
                Lifecycle.Register(copy);
                map[c] = copy;
                pairs.Add(c);
            }
            foreach (var child in source.transform.Children)
            {
                CloneTree(child.gameObject, go.transform, map, pairs);
            }
            return go;
        }

        /// <summary>Engine types copy all their state; script fields follow Unity's serialization rules.</summary>
        private static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                var engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                    {
                        continue;
                    }
                    if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType, 0)))
                    {
                        continue;
                    }
                    f.SetValue(to, engine && !Serializable(f.FieldType, 0) ? f.GetValue(from) : Map(f.GetValue(from), map, depth));
                }
            }
        }

        private static bool IsList(Type t)
        {
            return t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool Serializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Nested arrays and lists also pass here (for example List<int[]>), so they are copied
            // even though Unity's serializer skips them.
            if (IsList(t))
            {
                return Serializable(t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0], depth);
            }
            if (t.Namespace == "UnityEngine" && t.IsValueType)
            {
                return true;
            }
            return depth < 10 && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static object Map(object value, Dictionary<object, object> map, int depth)
        {
            // Null stays null in the clone, even for arrays, lists and [Serializable] class
            // fields. Unity's serializer would turn these into empty collections or new default
            // instances.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return value;
            }
            object mapped;
            if (value is Object)
            {
                return map.TryGetValue(value, out mapped) ? mapped : value;
            }
            var type = value.GetType();
            if (type.IsArray)
            {
                var source = (Array)value;
                var array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (var i = 0; i < source.Length; i++)
                {
                    array.SetValue(Map(source.GetValue(i), map, depth), i);
                }
                return array;
            }
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    list.Add(Map(item, map, depth));
                }
                return list;
            }
            if (type.IsValueType || depth >= 10 || !Serializable(type, depth))
            {
                return value;
            }
            // The copy takes the value's runtime type, so a derived class held in a base-typed
            // field keeps its derived fields. Unity's serializer stores such a field as its
            // declared type and loses the derived data.
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map, depth + 1);
            return copy;
        }
    }
}
