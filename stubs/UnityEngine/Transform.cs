// Stand-in for UnityEngine.Transform: parent/children hierarchy, local and world position/rotation/scale, Find.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Vector3 lp = Vector3.zero, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        Transform par;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 position
        {
            get { return (object)par == null ? lp : par.TransformPoint(lp); }
            set { lp = (object)par == null ? value : par.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return (object)par == null ? lr : par.rotation * lr; }
            set { lr = (object)par == null ? value : Quaternion.Inverse(par.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        /// <summary>
        /// Scales multiply per axis and ignore rotation; Unity's lossyScale comes from the full
        /// parent matrix, so a rotated parent with non-uniform scale gives other values there.
        /// </summary>
        public Vector3 lossyScale { get { return (object)par == null ? ls : Vector3.Scale(par.lossyScale, ls); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Matrix4x4 localToWorldMatrix
        {
            get { Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls); return (object)par == null ? m : par.localToWorldMatrix * m; }
        }
        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public Transform parent
        {
            get { return par; }
            set
            {
                if (value == null) value = null;
                if ((object)value == par) return;
                if ((object)value != null && value.IsChildOf(this)) { Debug.LogError("Cannot parent " + name + " under its own child"); return; }
                Vector3 wp = position, ws = lossyScale;
                Quaternion wr = rotation;
                bool was = gameObject.activeInHierarchy;
                RawParent(value);
                position = wp; rotation = wr;
                ls = (object)par == null ? ws : Div(ws, par.lossyScale);
                if (was != gameObject.activeInHierarchy && !gameObject.isAsset) Engine.ActivationChanged(gameObject, !was);
            }
        }
        internal void RawParent(Transform p)
        {
            if ((object)par != null) par.children.Remove(this);
            par = p;
            if ((object)p != null) p.children.Add(this);
        }
        public Transform root { get { Transform t = this; while ((object)t.par != null) t = t.par; return t; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; (object)t != null; t = t.par) if ((object)t == parent) return true;
            return false;
        }
        public Transform FindChild(string name) { return Find(name); }
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
                if ((object)next == null) return null;
                t = next;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return Div(Quaternion.Inverse(rotation) * (p - position), lossyScale); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
        static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }

        public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
        public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : TransformDirection(translation); }
        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) lr = lr * q; else rotation = q * rotation;
        }
    }
}
