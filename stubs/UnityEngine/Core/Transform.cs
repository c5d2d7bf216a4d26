// Stand-in for Unity (UnityEngine): transform hierarchy, local and world placement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;
using static UnityEngine.StandIn.MathBridge;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal V3 localPos = V3.Zero;
        internal Q localRot = Q.Identity;
        internal V3 localScl = V3.One;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform() { }

        public bool hasChanged { get; set; } = true;

        // A change of placement changes the world placement of the whole subtree.
        private void Changed()
        {
            hasChanged = true;
            for (int i = 0; i < children.Count; i++) children[i].Changed();
        }

        // ---- world arithmetic on the private types ----

        internal V3 WorldPos => parentTransform == null ? localPos : parentTransform.PointToWorld(localPos);
        internal Q WorldRot => parentTransform == null ? localRot : parentTransform.WorldRot * localRot;
        internal V3 WorldScale => parentTransform == null ? localScl : V3.Mul(parentTransform.WorldScale, localScl);

        internal V3 PointToWorld(V3 p)
        {
            V3 v = localPos + localRot * V3.Mul(localScl, p);
            return parentTransform == null ? v : parentTransform.PointToWorld(v);
        }

        internal V3 PointToLocal(V3 p)
        {
            V3 q = parentTransform == null ? p : parentTransform.PointToLocal(p);
            return V3.Div(localRot.Inverse * (q - localPos), localScl);
        }

        internal V3 VectorToWorld(V3 v)
        {
            V3 r = localRot * V3.Mul(localScl, v);
            return parentTransform == null ? r : parentTransform.VectorToWorld(r);
        }

        internal V3 VectorToLocal(V3 v)
        {
            V3 q = parentTransform == null ? v : parentTransform.VectorToLocal(v);
            return V3.Div(localRot.Inverse * q, localScl);
        }

        internal void SetWorldPos(V3 p) { localPos = parentTransform == null ? p : parentTransform.PointToLocal(p); Changed(); }
        internal void SetWorldRot(Q r) { localRot = (parentTransform == null ? r : parentTransform.WorldRot.Inverse * r).Normalized; Changed(); }

        // ---- placement ----

        public Vector3 position { get => Out(WorldPos); set => SetWorldPos(In(value)); }
        public Vector3 localPosition { get => Out(localPos); set { localPos = In(value); Changed(); } }
        public Quaternion rotation { get => Out(WorldRot); set => SetWorldRot(In(value)); }
        public Quaternion localRotation { get => Out(localRot); set { localRot = In(value).Normalized; Changed(); } }
        public Vector3 eulerAngles { get => Out(WorldRot.EulerAngles); set => SetWorldRot(Q.Euler(In(value))); }
        public Vector3 localEulerAngles { get => Out(localRot.EulerAngles); set { localRot = Q.Euler(In(value)); Changed(); } }
        public Vector3 localScale { get => Out(localScl); set { localScl = In(value); Changed(); } }
        public Vector3 lossyScale => Out(WorldScale);

        public Vector3 forward { get => Out(WorldRot * V3.Forward); set => SetWorldRot(Q.LookRotation(In(value), V3.Up)); }
        public Vector3 right { get => Out(WorldRot * V3.Right); set => SetWorldRot(Q.FromTo(V3.Right, In(value))); }
        public Vector3 up { get => Out(WorldRot * V3.Up); set => SetWorldRot(Q.FromTo(V3.Up, In(value))); }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            SetWorldPos(In(position));
            SetWorldRot(In(rotation));
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                V3 c0 = VectorToWorld(V3.Right), c1 = VectorToWorld(V3.Up), c2 = VectorToWorld(V3.Forward), p = WorldPos;
                return new Matrix4x4(new Vector4(c0.x, c0.y, c0.z, 0f), new Vector4(c1.x, c1.y, c1.z, 0f),
                                     new Vector4(c2.x, c2.y, c2.z, 0f), new Vector4(p.x, p.y, p.z, 1f));
            }
        }

        public Vector3 TransformPoint(Vector3 position) => Out(PointToWorld(In(position)));
        public Vector3 TransformPoint(float x, float y, float z) => Out(PointToWorld(new V3(x, y, z)));
        public Vector3 InverseTransformPoint(Vector3 position) => Out(PointToLocal(In(position)));
        public Vector3 InverseTransformPoint(float x, float y, float z) => Out(PointToLocal(new V3(x, y, z)));
        public Vector3 TransformDirection(Vector3 direction) => Out(WorldRot * In(direction));
        public Vector3 TransformDirection(float x, float y, float z) => Out(WorldRot * new V3(x, y, z));
        public Vector3 InverseTransformDirection(Vector3 direction) => Out(WorldRot.Inverse * In(direction));
        public Vector3 InverseTransformDirection(float x, float y, float z) => Out(WorldRot.Inverse * new V3(x, y, z));
        public Vector3 TransformVector(Vector3 vector) => Out(VectorToWorld(In(vector)));
        public Vector3 TransformVector(float x, float y, float z) => Out(VectorToWorld(new V3(x, y, z)));
        public Vector3 InverseTransformVector(Vector3 vector) => Out(VectorToLocal(In(vector)));
        public Vector3 InverseTransformVector(float x, float y, float z) => Out(VectorToLocal(new V3(x, y, z)));

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(float x, float y, float z) => Translate(x, y, z, Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => TranslateBy(new V3(x, y, z), relativeTo);
        public void Translate(Vector3 translation, Space relativeTo) => TranslateBy(In(translation), relativeTo);

        public void Translate(Vector3 translation, Transform relativeTo)
        {
            V3 t = In(translation);
            SetWorldPos(WorldPos + (relativeTo != null ? relativeTo.WorldRot * t : t));
        }

        private void TranslateBy(V3 t, Space relativeTo)
            => SetWorldPos(WorldPos + (relativeTo == Space.World ? t : WorldRot * t));

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(float xAngle, float yAngle, float zAngle) => RotateBy(Q.Euler(new V3(xAngle, yAngle, zAngle)), Space.Self);
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => RotateBy(Q.Euler(new V3(xAngle, yAngle, zAngle)), relativeTo);
        public void Rotate(Vector3 eulers, Space relativeTo) => RotateBy(Q.Euler(In(eulers)), relativeTo);
        public void Rotate(Vector3 axis, float angle) => RotateBy(Q.AngleAxis(angle, In(axis)), Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo) => RotateBy(Q.AngleAxis(angle, In(axis)), relativeTo);

        private void RotateBy(Q q, Space relativeTo)
        {
            if (relativeTo == Space.Self) { localRot = (localRot * q).Normalized; Changed(); }
            else SetWorldRot(q * WorldRot);
        }

        public void LookAt(Transform target) { if (target != null) LookAtPoint(target.WorldPos, V3.Up); }
        public void LookAt(Transform target, Vector3 worldUp) { if (target != null) LookAtPoint(target.WorldPos, In(worldUp)); }
        public void LookAt(Vector3 worldPosition) => LookAtPoint(In(worldPosition), V3.Up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => LookAtPoint(In(worldPosition), In(worldUp));

        private void LookAtPoint(V3 target, V3 up)
        {
            V3 dir = target - WorldPos;
            if (dir.Length < 1e-6f) return;
            SetWorldRot(Q.LookRotation(dir, up));
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null) t = t.parentTransform;
                return t;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            return children[index];
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentTransform) return;
            if ((object)p != null && (p == this || p.IsChildOf(this)))
            {
                Debug.LogError("Cannot make a transform a child of itself or of its own child.");
                return;
            }
            bool wasActive = gameObject.activeInHierarchy;
            bool willBeActive = gameObject.activeSelf && (p == null || p.gameObject.activeInHierarchy);
            List<GameObject> activeBefore = wasActive && !willBeActive ? Lifecycle.ActiveHierarchy(gameObject) : null;
            V3 wp = WorldPos, ws = WorldScale;
            Q wr = WorldRot;

            // a detached object stays in the scene of the hierarchy it leaves
            int sceneHandle = root.gameObject.sceneHandle;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
            gameObject.sceneHandle = p != null ? p.root.gameObject.sceneHandle : sceneHandle;

            if (worldPositionStays)
            {
                localPos = p == null ? wp : p.PointToLocal(wp);
                localRot = (p == null ? wr : p.WorldRot.Inverse * wr).Normalized;
                localScl = p == null ? ws : V3.Div(ws, p.WorldScale);
            }
            Changed();

            bool nowActive = gameObject.activeInHierarchy;
            if (activeBefore != null) Lifecycle.Disable(activeBefore);
            else if (!wasActive && nowActive) Lifecycle.Activated(gameObject);
        }

        // Hierarchy link without side effects (for clones).
        internal void LinkParent(Transform p)
        {
            parentTransform = p;
            p?.children.Add(this);
        }

        internal void SetParentLinkOnly(Transform p) => parentTransform = p;

        internal void UnlinkFromParent()
        {
            parentTransform?.children.Remove(this);
            parentTransform = null;
        }

        public void DetachChildren()
        {
            foreach (Transform c in children.ToList()) c.SetParent(null, true);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
                if (t == parent) return true;
            return false;
        }

        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform cur = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { cur = cur.parentTransform; if (cur == null) return null; continue; }
                Transform next = null;
                foreach (Transform c in cur.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        [Obsolete] public Transform FindChild(string n) => Find(n);

        public int GetSiblingIndex()
        {
            if (parentTransform != null) return parentTransform.children.IndexOf(this);
            return SceneManagement.SceneManager.RootsOf(gameObject.sceneHandle).IndexOf(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null) return;
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
