// Stand-in for UnityEngine Transform and RectTransform (Unity engine is not available here).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self,
    }

    /// <summary>
    /// Local position, rotation and scale under an ordered parent; world values go through the
    /// parents (world = parent world * local).
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        Transform m_parent;
        readonly List<Transform> m_children = new List<Transform>();
        Vector3 m_localPosition = Vector3.zero;
        Quaternion m_localRotation = Quaternion.identity;
        Vector3 m_localScale = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
        public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
        public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

        public Vector3 position
        {
            get { return m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
            set { m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
            set { m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return m_localRotation.eulerAngles; }
            set { m_localRotation = Quaternion.Euler(value); }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, point);
            return m_parent == null ? inParent : m_parent.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = m_parent == null ? point : m_parent.InverseTransformPoint(point);
            Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(v.x / m_localScale.x, v.y / m_localScale.y, v.z / m_localScale.z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * Quaternion.Euler(eulers);
            else rotation = Quaternion.Euler(eulers) * rotation;
        }

        public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
        {
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 1e-10f)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public Transform parent
        {
            get { return m_parent; }
            set { SetParent(value); }
        }

        public Transform root { get { return m_parent == null ? this : m_parent.root; } }
        public int childCount { get { return m_children.Count; } }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>Appends this as the parent's last child, keeping the world or the local values.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            Detach();
            m_parent = parent;
            if (parent != null) parent.m_children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 s = parent == null ? Vector3.one : parent.lossyScale;
                m_localScale = new Vector3(worldScale.x / s.x, worldScale.y / s.y, worldScale.z / s.z);
            }
            Engine.AwakeTree(gameObject);
        }

        internal void Detach()
        {
            if (m_parent != null) m_parent.m_children.Remove(this);
            m_parent = null;
        }

        /// <summary>The direct child by name; a path "a/b" goes down one name at a time.</summary>
        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                current = current.m_children.Find(c => c.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public int GetSiblingIndex()
        {
            // For a transform with no parent this gives 0, whereas Unity gives its index among the
            // scene's root objects.
            return m_parent == null ? 0 : m_parent.m_children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // With no parent this returns without moving anything, whereas Unity reorders a root
            // object among the scene's root objects.
            if (m_parent == null) return;
            List<Transform> siblings = m_parent.m_children;
            siblings.Remove(this);
            siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
        }

        public IEnumerator GetEnumerator()
        {
            // The enumerator walks a copy of the child list taken here, so reparenting or
            // reordering children during a loop does not change what the loop visits; Unity's
            // enumerator reads the live children by index.
            return m_children.ToArray().GetEnumerator();
        }

        /// <summary>Puts another transform in this one's place: same object, parent, index and children.</summary>
        internal Transform ReplaceWith(Transform other)
        {
            other.m_localPosition = m_localPosition;
            other.m_localRotation = m_localRotation;
            other.m_localScale = m_localScale;
            other.m_parent = m_parent;
            if (m_parent != null) m_parent.m_children[GetSiblingIndex()] = other;
            foreach (Transform child in m_children)
            {
                child.m_parent = other;
                other.m_children.Add(child);
            }
            m_children.Clear();
            GameObject go = gameObject;
            go.m_components[0] = other;
            other.m_gameObject = go;
            Engine.Register(other);
            m_isDestroyed = true;
            return other;
        }

        internal void CopyLocal(Transform from)
        {
            m_localPosition = from.m_localPosition;
            m_localRotation = from.m_localRotation;
            m_localScale = from.m_localScale;
        }
    }

    /// <summary>A UI transform: a size and pivot; anchoredPosition is the local x and y.</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // The size here is sizeDelta alone and anchors play no part, whereas in Unity
            // sizeDelta is added to the area the anchors span, so the two agree only when the
            // anchors meet at one point.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
