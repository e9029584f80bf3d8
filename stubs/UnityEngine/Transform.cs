// Stand-in for UnityEngine (Unity engine): Transform and RectTransform, the scene tree and its local/world space.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value.normalized;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => m_LocalRotation = Quaternion.Euler(value);
        }

        public Vector3 position
        {
            get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 right => rotation * Vector3.right;

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
            return m_Parent == null ? v : m_Parent.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * ((m_Parent == null ? p : m_Parent.InverseTransformPoint(p)) - m_LocalPosition);
            return Vector3.Scale(v, Inv(m_LocalScale));
        }

        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        static Vector3 Inv(Vector3 s) => new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 1e-12f)
                rotation = Quaternion.LookRotation(d, Vector3.up);
        }

        public Transform parent
        {
            get => m_Parent;
            // This keeps world values, as in Unity. For a RectTransform, Unity also logs a warning
            // that suggests SetParent with worldPositionStays false, and this stub logs nothing.
            set => SetParent(value, true);
        }

        public Transform root => m_Parent == null ? this : m_Parent.root;

        public int childCount => m_Children.Count;

        public Transform GetChild(int index) => m_Children[index];

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent)
                return;
            for (Transform p = parent; p != null; p = p.m_Parent)
            {
                if (p == this)
                {
                    Debug.LogError("Cannot make " + name + " a child of itself or of its own child");
                    return;
                }
            }
            bool wasLive = gameObject.IsLive;
            Vector3 wp = position, ws = lossyScale;
            Quaternion wr = rotation;
            SetParentRaw(parent);
            if (worldPositionStays)
            {
                position = wp;
                rotation = wr;
                m_LocalScale = parent == null ? ws : Vector3.Scale(ws, Inv(parent.lossyScale));
            }
            Host.HierarchyChanged(gameObject, wasLive);
        }

        internal void SetParentRaw(Transform parent)
        {
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
        }

        public void SetAsFirstSibling() => SetSibling(0);

        public void SetAsLastSibling() => SetSibling(int.MaxValue);

        void SetSibling(int index)
        {
            if (m_Parent == null)
                return;
            m_Parent.m_Children.Remove(this);
            m_Parent.m_Children.Insert(Math.Min(index, m_Parent.m_Children.Count), this);
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.m_Children.Find(c => c.name == part);
                if (t == null)
                    return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        internal virtual void CopyFrom(Transform src)
        {
            m_LocalPosition = src.m_LocalPosition;
            m_LocalRotation = src.m_LocalRotation;
            m_LocalScale = src.m_LocalScale;
        }

        // AddComponent<RectTransform> 把 Transform 换成 RectTransform，保留层级与位置
        internal void ReplaceWith(Transform t)
        {
            GameObject go = m_GameObject;
            t.m_GameObject = go;
            t.CopyFrom(this);
            t.m_Parent = m_Parent;
            if (m_Parent != null)
                m_Parent.m_Children[m_Parent.m_Children.IndexOf(this)] = t;
            foreach (Transform c in m_Children)
            {
                c.m_Parent = t;
                t.m_Children.Add(c);
            }
            go.m_Transform = t;
            go.m_Components[0] = t;
            m_Destroyed = true;
        }
    }

    public partial class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f), m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f), m_SizeDelta = new Vector2(100f, 100f);

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set => KeepAnchored(() => m_AnchorMin = value);
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set => KeepAnchored(() => m_AnchorMax = value);
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set => KeepAnchored(() => m_Pivot = value);
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set => m_SizeDelta = value;
        }

        // 锚点参考点：父矩形中按 pivot 在两锚点间插值的位置
        Vector2 AnchorReference
        {
            get
            {
                if (!(m_Parent is RectTransform p))
                    return Vector2.zero;
                Rect pr = p.rect;
                Vector2 a = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
                return pr.min + Vector2.Scale(a, pr.size);
            }
        }

        void KeepAnchored(Action change)
        {
            Vector2 ap = anchoredPosition;
            change();
            anchoredPosition = ap;
        }

        public Vector2 anchoredPosition
        {
            get => (Vector2)m_LocalPosition - AnchorReference;
            set
            {
                Vector2 r = AnchorReference;
                m_LocalPosition = new Vector3(r.x + value.x, r.y + value.y, m_LocalPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(anchoredPosition.x, anchoredPosition.y, m_LocalPosition.z);
            set
            {
                anchoredPosition = value;
                m_LocalPosition.z = value.z;
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
            set
            {
                Vector2 d = value - offsetMin;
                m_SizeDelta -= d;
                anchoredPosition += Vector2.Scale(d, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot);
            set
            {
                Vector2 d = value - offsetMax;
                m_SizeDelta += d;
                anchoredPosition += Vector2.Scale(d, m_Pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 parentSize = m_Parent is RectTransform p ? p.rect.size : Vector2.zero;
                Vector2 size = Vector2.Scale(m_AnchorMax - m_AnchorMin, parentSize) + m_SizeDelta;
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        internal override void CopyFrom(Transform src)
        {
            base.CopyFrom(src);
            if (src is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
                m_Pivot = r.m_Pivot;
                m_SizeDelta = r.m_SizeDelta;
            }
        }
    }
}
