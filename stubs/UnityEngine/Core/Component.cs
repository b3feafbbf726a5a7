// Stand-in for UnityEngine Component, Behaviour, MonoBehaviour and coroutines (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A part of one GameObject; the GetComponent family asks its GameObject.</summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_engineAwake;
        internal bool m_engineStarted;

        internal override bool IsAlive { get { return !m_isDestroyed && m_gameObject != null; } }

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }

        public override string name
        {
            get { return m_gameObject.name; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
        }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
    }

    /// <summary>A component that can be switched off: only enabled behaviours start and update.</summary>
    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    /// <summary>
    /// A script. Engine finds its Awake, Start, Update, LateUpdate and OnDestroy by reflection.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine to its first yield now, then on in each frame after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Engine.StartCoroutine(coroutine);
            return coroutine;
        }
    }

    public class YieldInstruction
    {
    }

    /// <summary>Waits one frame, as yield return null does.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>A running routine; a yielded IEnumerator runs nested on its stack to its end first.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal Coroutine m_waitFor;
        internal bool m_isDone;
        internal int m_startFrame = Time.frameCount;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_owner = owner;
            m_stack.Push(routine);
        }

        /// <summary>Runs until the next yield that waits; false once finished.</summary>
        internal bool Resume()
        {
            while (!m_isDone && m_stack.Count > 0)
            {
                if (m_waitFor != null && !m_waitFor.m_isDone) return true;
                m_waitFor = null;
                IEnumerator top = m_stack.Peek();
                if (!top.MoveNext())
                {
                    m_stack.Pop();
                    continue;
                }
                var nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    m_stack.Push(nested);
                    continue;
                }
                m_waitFor = top.Current as Coroutine;
                return true;
            }
            m_isDone = true;
            return false;
        }
    }
}
