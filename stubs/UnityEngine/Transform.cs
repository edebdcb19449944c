// Stand-in for the Unity engine: Transform and RectTransform (parent/children, local and world pose).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 lpos;
        internal Quaternion lrot = Quaternion.identity;
        internal Vector3 lscale = Vector3.one;
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();

        internal void CopyFrom(Transform o)
        {
            lpos = o.lpos; lrot = o.lrot; lscale = o.lscale; _parent = o._parent; children = o.children;
            foreach (var c in children) c._parent = this;
            if (_parent != null) _parent.children[_parent.children.IndexOf(o)] = this;
        }

        public Vector3 localPosition { get => lpos; set => lpos = value; }
        public Quaternion localRotation { get => lrot; set => lrot = value.Normalized(); }
        public Vector3 localScale { get => lscale; set => lscale = value; }
        public Vector3 localEulerAngles { get => lrot.eulerAngles; set => lrot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => _parent == null ? lpos : _parent.TransformPoint(lpos);
            set => lpos = _parent == null ? value : _parent.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => _parent == null ? lrot : _parent.rotation * lrot;
            set => lrot = (_parent == null ? value : Quaternion.Inverse(_parent.rotation) * value).Normalized();
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        /// <summary>
        /// Both lossyScale and root are internal here, where Unity exposes them as public
        /// properties.
        /// </summary>
        internal Vector3 lossyScale => _parent == null ? lscale : Vector3.Scale(_parent.lossyScale, lscale);
        internal Transform root => _parent == null ? this : _parent.root;

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        /// <summary>
        /// This overload is internal in this stub, while Unity makes SetParent(Transform, bool)
        /// public, so outside code here can only reparent while keeping the world pose.
        /// </summary>
        internal void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            for (var a = p; a != null; a = a._parent) if (a == this) return;
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            if (p == null) gameObject.sceneData = root.gameObject.sceneData;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p == null ? Vector3.one : p.lossyScale;
                lscale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (gameObject.live && wasActive != gameObject.activeInHierarchy)
            {
                if (wasActive) Engine.DeactivateTree(gameObject); else Engine.ActivateTree(gameObject);
            }
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = lpos + lrot * Vector3.Scale(lscale, p);
            return _parent == null ? v : _parent.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = (_parent == null ? p : _parent.InverseTransformPoint(p)) - lpos;
            v = Quaternion.Inverse(lrot) * v;
            return new Vector3(Div(v.x, lscale.x), Div(v.y, lscale.y), Div(v.z, lscale.z));
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
        public void GetPositionAndRotation(out Vector3 position, out Quaternion rotation) { position = this.position; rotation = this.rotation; }
        public void SetLocalPositionAndRotation(Vector3 localPosition, Quaternion localRotation) { lpos = localPosition; this.localRotation = localRotation; }
        public void GetLocalPositionAndRotation(out Vector3 localPosition, out Quaternion localRotation) { localPosition = lpos; localRotation = lrot; }
    }

    /// <summary>
    /// RectTransform adds nothing to Transform in this stub; Unity's RectTransform has anchors,
    /// pivot, sizeDelta and rect.
    /// </summary>
    public class RectTransform : Transform { }
}
