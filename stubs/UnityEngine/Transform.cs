// Stand-in for the Unity engine: Transform hierarchy with local and world position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Vector3 localPosition { get; set; }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        internal Vector3 LossyScale
        {
            get { return _parent is null ? _localScale : Vector3.Scale(_parent.LossyScale, _localScale); }
        }

        public Vector3 position
        {
            get { return _parent is null ? localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.LossyScale, localPosition); }
            set { localPosition = _parent is null ? value : Divide(Quaternion.Inverse(_parent.rotation) * (value - _parent.position), _parent.LossyScale); }
        }

        public Quaternion rotation
        {
            get { return _parent is null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return _children.Count; }
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var before = gameObject.ActiveSubtree();
            Vector3 p = position, s = LossyScale;
            Quaternion r = rotation;
            Attach(parent);
            if (worldPositionStays)
            {
                position = p;
                rotation = r;
                _localScale = _parent is null ? s : Divide(s, _parent.LossyScale);
            }
            gameObject.ApplyActivation(before);
        }

        /// <summary>
        /// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
        /// throws its own UnityException for a child index out of bounds.
        /// </summary>
        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f)
                rotation = Quaternion.LookRotation(direction, Vector3.up);
        }

        /// <summary>Moves this transform under a new parent, keeping its local values and sending no messages.</summary>
        internal void Attach(Transform parent)
        {
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
        }

        static Vector3 Divide(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }
    }
}
