// Stand-in for the Unity engine's player loop: the host's frame loop (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine. A host lays out objects (new GameObject, AddComponent), then
    /// calls Step once a frame. Awake runs when a component is added to an active object, or when
    /// its object becomes active; so a host that sets fields before Awake builds the objects
    /// inactive and activates them. Exceptions thrown by scripts are logged and the frame goes on.
    /// </summary>
    public static class Engine
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_components = new List<Component>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly Dictionary<Tuple<Type, string, bool>, MethodInfo> s_methods = new Dictionary<Tuple<Type, string, bool>, MethodInfo>();

        internal static List<GameObject> Objects { get { return s_objects; } }

        /// <summary>
        /// One frame: time advances; then pending Start calls (in the order the components were
        /// added), Update, coroutines, LateUpdate, pending destroys, a pending scene load; then the
        /// frame's input edges are cleared.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;

            for (int i = 0; i < s_components.Count; ++i)
            {
                var behaviour = s_components[i] as MonoBehaviour;
                if (behaviour != null && !behaviour.m_engineStarted && behaviour.m_engineAwake && IsRunning(behaviour) && !IsDestroyPending(behaviour))
                {
                    behaviour.m_engineStarted = true;
                    var routine = Call(behaviour, "Start") as IEnumerator;
                    if (routine != null) behaviour.StartCoroutine(routine);
                }
            }
            SendToStarted("Update");
            foreach (Coroutine coroutine in s_coroutines.ToArray())
            {
                MonoBehaviour owner = coroutine.m_owner;
                if (!owner.IsAlive || !owner.gameObject.activeInHierarchy) coroutine.m_isDone = true;
                else if (coroutine.m_startFrame < Time.frameCount) Resume(coroutine);
            }
            s_coroutines.RemoveAll(c => c.m_isDone);
            SendToStarted("LateUpdate");

            for (int i = 0; i < s_destroyQueue.Count; ++i)
            {
                DestroyNow(s_destroyQueue[i]);
            }
            s_destroyQueue.Clear();
            RemoveDestroyed();
            SceneManager.LoadPending();
            Input.EndFrame();
        }

        /// <summary>
        /// Forgets every object without calling OnDestroy and clears all engine state: time, input,
        /// the active scene, persistent objects, host settings and log and scene listeners.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects) go.m_isDestroyed = true;
            foreach (Component c in s_components) c.m_isDestroyed = true;
            s_objects.Clear();
            s_components.Clear();
            s_coroutines.Clear();
            s_destroyQueue.Clear();
            Time.deltaTime = Time.time = Time.realtimeSinceStartup = 0;
            Time.frameCount = 0;
            Input.Reset();
            Application.Reset();
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            SceneManager.Reset();
        }

        /// <summary>
        /// Makes a root object a prefab: it and its children are never active, never found by scene
        /// queries, and survive scene loads, while their clones (Instantiate) are ordinary live
        /// objects. Call it before adding components so that the prefab's own never Awake.
        /// </summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.Detach();
            go.m_isPrefab = true;
            return go;
        }

        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static void Register(Component component) { s_components.Add(component); }
        internal static void QueueDestroy(Object obj) { s_destroyQueue.Add(obj); }

        static bool IsRunning(Behaviour behaviour)
        {
            return behaviour.IsAlive && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        static bool IsDestroyPending(Component component)
        {
            for (Transform t = component.transform; t != null; t = t.parent)
            {
                if (t.gameObject.m_isDestroyPending) return true;
            }
            return component.m_isDestroyPending;
        }

        static void SendToStarted(string message)
        {
            int count = s_components.Count;
            for (int i = 0; i < count; ++i)
            {
                var behaviour = s_components[i] as MonoBehaviour;
                if (behaviour != null && behaviour.m_engineStarted && IsRunning(behaviour) && !IsDestroyPending(behaviour))
                {
                    Call(behaviour, message);
                }
            }
        }

        /// <summary>Awake on each component of the object and its children not yet awake, if active.</summary>
        internal static void AwakeTree(GameObject go)
        {
            List<Component> components = go.m_components;
            for (int i = 0; i < components.Count && go.activeInHierarchy; ++i)
            {
                if (!components[i].m_engineAwake) Awake(components[i]);
            }
            if (!go.activeInHierarchy) return;
            foreach (Transform child in go.transform)
            {
                AwakeTree(child.gameObject);
            }
        }

        internal static void Awake(Component component)
        {
            component.m_engineAwake = true;
            Call(component, "Awake");
        }

        internal static void StartCoroutine(Coroutine coroutine)
        {
            s_coroutines.Add(coroutine);
            Resume(coroutine);
        }

        static void Resume(Coroutine coroutine)
        {
            try
            {
                coroutine.Resume();
            }
            catch (Exception e)
            {
                coroutine.m_isDone = true;
                Debug.LogException(e);
            }
        }

        /// <summary>Destroys now: a GameObject with its children, or one component; OnDestroy if awake.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_isDestroyed) return;
            var go = obj as GameObject;
            var component = obj as Component;
            if (go != null)
            {
                foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                go.transform.Detach();
            }
            else if (component is Transform)
            {
                Debug.LogError("Destroying the Transform is not allowed; destroy the GameObject instead.");
                return;
            }
            else if (component != null)
            {
                DestroyComponent(component);
                component.gameObject.m_components.Remove(component);
            }
            obj.m_isDestroyed = true;
        }

        static void DestroyComponent(Component component)
        {
            if (component.m_engineAwake) Call(component, "OnDestroy");
            component.m_isDestroyed = true;
        }

        internal static void RemoveDestroyed()
        {
            s_objects.RemoveAll(go => go.m_isDestroyed);
            s_components.RemoveAll(c => c.m_isDestroyed);
        }

        /// <summary>Calls the named script message if the component's class (or a base) has one.</summary>
        static object Call(Component component, string message)
        {
            MethodInfo method = component is MonoBehaviour ? FindMessage(component.GetType(), message, false) : null;
            return method == null ? null : Call(component, method, null);
        }

        internal static object Call(Component component, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(component, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        /// <summary>An instance method of that name, any access, taking no argument (or one if allowed).</summary>
        internal static MethodInfo FindMessage(Type type, string name, bool allowArgument)
        {
            var key = Tuple.Create(type, name, allowArgument);
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = Array.Find(t.GetMethods(flags), m => m.Name == name && !m.IsGenericMethod && m.GetParameters().Length <= (allowArgument ? 1 : 0));
            }
            s_methods[key] = found;
            return found;
        }
    }
}
