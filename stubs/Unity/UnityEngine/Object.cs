// Stand-in for UnityEngine.Object (Unity engine): names, Unity's null semantics for destroyed objects, Instantiate, Destroy.
using System;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";

        [NonSerialized]
        internal bool Destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.Destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            // Compares references only, so a destroyed object here is not Equal to null, unlike
            // Unity, whose Equals follows the same destroyed-equals-null rule as ==.
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, position, rotation);
        }

        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.Destroyed = false;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Lifecycle.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null)
            {
                go.transform.root.gameObject.DontDestroy = true;
            }
        }
    }
}
