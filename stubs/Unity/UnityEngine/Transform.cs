// Stand-in for UnityEngine.Transform and RectTransform (Unity engine): parent/child order and positions composed
// through the parent chain (position = parent position + parent scale x localPosition; rotation is stored, not applied).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized]
        internal readonly List<Transform> Children = new List<Transform>();

        [NonSerialized]
        private Transform _parent;

        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;
        private Vector3 _localEuler;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return Children.Count; }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition); }
            set
            {
                if (_parent == null)
                {
                    _localPosition = value;
                    return;
                }
                var s = _parent.lossyScale;
                var d = value - _parent.position;
                _localPosition = new Vector3(Div(d.x, s.x), Div(d.y, s.y), Div(d.z, s.z));
            }
        }

        public Vector3 localEulerAngles
        {
            get { return _localEuler; }
            set { _localEuler = value; }
        }

        public Vector3 eulerAngles
        {
            // Sums parent and local angles per axis and leaves the sum unwrapped, so 300 plus 100
            // gives 400, while Unity composes the rotations and reports 40.
            get { return _parent == null ? _localEuler : _parent.eulerAngles + _localEuler; }
            set { _localEuler = _parent == null ? value : value - _parent.eulerAngles; }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(eulerAngles); }
            set { eulerAngles = value.eulerAngles; }
        }

        public Transform GetChild(int index)
        {
            // A bad index throws ArgumentOutOfRangeException from the list, where Unity throws its
            // own out-of-bounds exception.
            return Children[index];
        }

        public void SetAsLastSibling()
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
                _parent.Children.Add(this);
            }
            else if (Lifecycle.Roots.Remove(gameObject))
            {
                Lifecycle.Roots.Add(gameObject);
            }
        }

        public void SetAsFirstSibling()
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
                _parent.Children.Insert(0, this);
            }
            else if (Lifecycle.Roots.Remove(gameObject))
            {
                Lifecycle.Roots.Insert(0, gameObject);
            }
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }
            for (var t = p; t != null; t = t._parent)
            {
                if (t == this)
                {
                    throw new InvalidOperationException("A transform cannot be parented to its own child.");
                }
            }
            var pos = position;
            var scale = lossyScale;
            var euler = eulerAngles;
            Lifecycle.ChangeHierarchy(gameObject, () =>
            {
                if (_parent != null)
                {
                    _parent.Children.Remove(this);
                }
                else
                {
                    Lifecycle.RemoveRoot(gameObject);
                }
                _parent = p;
                if (p != null)
                {
                    p.Children.Add(this);
                }
                else
                {
                    gameObject.IsPrefab = false;
                    Lifecycle.AddRoot(gameObject);
                }
            });
            if (worldPositionStays)
            {
                position = pos;
                var ps = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
                eulerAngles = euler;
            }
        }

        internal void DetachRaw()
        {
            if (_parent != null)
            {
                _parent.Children.Remove(this);
                _parent = null;
            }
        }

        internal void AttachRaw(Transform p)
        {
            _parent = p;
            p.Children.Add(this);
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    /// <summary>
    /// Adds nothing to Transform here, with no anchors, pivot or size, all of which Unity's
    /// RectTransform has.
    /// </summary>
    public class RectTransform : Transform
    {    }
}
