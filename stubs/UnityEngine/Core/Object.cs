// Stand-in for UnityEngine.Object (Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object (or a component never added to a
    /// GameObject) compares equal to null.
    /// </summary>
    public class Object
    {
        static int s_nextInstanceID;

        readonly int m_instanceID = ++s_nextInstanceID;
        string m_name = string.Empty;
        internal bool m_isDestroyed;
        internal bool m_isDestroyPending;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        internal virtual bool IsAlive { get { return !m_isDestroyed; } }

        public override bool Equals(object other)
        {
            return (other == null || other is Object) && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return m_instanceID;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || !o.IsAlive;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>Takes effect at the end of the current frame (Engine.Step).</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !obj.m_isDestroyPending)
            {
                obj.m_isDestroyPending = true;
                Engine.QueueDestroy(obj);
            }
        }

        /// <summary>Takes effect at once.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) Engine.DestroyNow(obj);
        }

        /// <summary>Keeps the object's root through scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            // For an object below a root, this stub marks its root to be kept; Unity instead warns
            // that DontDestroyOnLoad only works for root GameObjects.
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.m_keepOnLoad = true;
            }
        }

        /// <summary>The components of the given type on active objects, subclasses included.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.Objects)
            {
                if (go.IsAlive && go.activeInHierarchy)
                {
                    found.AddRange(go.FindComponents(type));
                }
            }
            return found.ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, true, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }
    }
}
