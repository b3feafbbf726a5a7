// Stand-in for UnityEngine.Events.UnityEvent (Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners called in the order they were added. They are kept in a serialized list, so
    /// Instantiate copies them; a host wires a scene's persistent listener with AddListener.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        private List<UnityAction> m_calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_calls.Add(call);
        }

        public void Invoke()
        {
            // A copy, so a listener may add listeners.
            foreach (UnityAction call in m_calls.ToArray())
            {
                call();
            }
        }
    }
}
