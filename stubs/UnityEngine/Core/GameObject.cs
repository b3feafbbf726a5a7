// Stand-in for UnityEngine.GameObject (Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// A named, tagged holder of components; the first component is always its Transform.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_isPrefab;

        /// <summary>
        /// Any string can be assigned here, unlike Unity, which throws when the tag is not defined
        /// in the project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(new Transform());
            Engine.Register(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform { get { return (Transform)m_components[0]; } }
        public bool activeSelf { get { return m_activeSelf; } }

        /// <summary>Active itself and in all its parents; a prefab's hierarchy never is.</summary>
        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return m_activeSelf && !m_isPrefab && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>Activating runs Awake on components that have not had it yet.</summary>
        public void SetActive(bool value)
        {
            // Only Awake is sent here; unlike Unity, activating or deactivating sends no OnEnable
            // or OnDisable.
            m_activeSelf = value;
            Engine.AwakeTree(this);
        }

        internal void Attach(Component component)
        {
            component.m_gameObject = this;
            m_components.Add(component);
            Engine.Register(component);
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            if (type == typeof(RectTransform))
            {
                return transform is RectTransform ? transform : transform.ReplaceWith(new RectTransform());
            }
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if (activeInHierarchy)
            {
                Engine.Awake(component);
            }
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal IEnumerable<Component> FindComponents(Type type)
        {
            foreach (Component c in m_components.ToArray())
            {
                if (type.IsInstanceOfType(c) && c.IsAlive)
                {
                    yield return c;
                }
            }
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in FindComponents(type))
            {
                return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return new List<Component>(FindComponents(typeof(T))).ConvertAll(c => (T)(object)c).ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive, true);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(found, includeInactive, false);
            return found.Count > 0 ? found[0] : default(T);
        }

        // Depth first, this object first; stops at the first match unless all are wanted.
        void CollectInChildren<T>(List<T> found, bool includeInactive, bool all)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in FindComponents(typeof(T)))
            {
                found.Add((T)(object)c);
                if (!all) return;
            }
            foreach (Transform child in transform)
            {
                child.gameObject.CollectInChildren(found, includeInactive, all);
                if (!all && found.Count > 0) return;
            }
        }

        /// <summary>This object or its nearest parent with the component, among active objects.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(typeof(T));
                    if (c != null) return (T)(object)c;
                }
            }
            return default(T);
        }

        /// <summary>Calls the named method on every component of this active object that has it.</summary>
        public void SendMessage(string methodName)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in FindComponents(typeof(MonoBehaviour)))
                {
                    MethodInfo method = Engine.FindMessage(c.GetType(), methodName, false);
                    if (method != null)
                    {
                        received = true;
                        Engine.Call(c, method, null);
                    }
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.Objects)
            {
                // Only an exact name matches, and the first match in creation order wins; Unity
                // also accepts a path with slashes that leads through the hierarchy.
                if (go.IsAlive && go.name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            return Engine.Objects.FindAll(go => go.IsAlive && go.tag == tag && go.activeInHierarchy).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }
    }
}
