// Stand-in for the Unity engine's Transform (outside code, not in this project): a parent chain with
// local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only Self is defined in this stub, so the world-space branches of Rotate can't be chosen by
    /// name. Unity also defines Space.World.
    /// </summary>
    public enum Space { Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentT;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value, true); }
        }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool before = gameObject.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            }
            EngineDriver.ActiveChanged(gameObject, before);
        }
        static float Div(float a, float b) { return b == 0 ? a : a / b; }

        public Transform root { get { Transform t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale
        {
            get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); }
        }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = FromTo(Vector3.up, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        // Only turns in the screen plane, which is all a 2D scene needs.
        static Quaternion FromTo(Vector3 from, Vector3 to)
        {
            float a = Mathf.Atan2(to.y, to.x) - Mathf.Atan2(from.y, from.x);
            return Quaternion.Euler(0, 0, a * Mathf.Rad2Deg);
        }

        /// <summary>
        /// This uses lossyScale and the world rotation rather than the full parent matrix. Under a
        /// rotated parent with uneven scale, the result therefore differs from Unity, which applies
        /// each parent's rotation and scale in turn.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
        public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
        public void Rotate(Vector3 euler, Space space)
        {
            Quaternion q = Quaternion.Euler(euler);
            if (space == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle, Space space)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (space == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
    }
}
