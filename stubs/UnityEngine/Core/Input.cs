// Stand-in for UnityEngine.Input, Touch and Gyroscope: the host sets the device state (Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>The device gyroscope; the host sets what it reports.</summary>
    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
        public Vector3 rotationRate { get; set; }
    }

    /// <summary>
    /// What the host sets holds for the following frames, as a device would: a button or key stays
    /// down until released, and "Down" is true only in the first frame it is down. At the end of
    /// each frame a touch that Began or Moved becomes Stationary, and Ended or Canceled touches go.
    /// </summary>
    public static class Input
    {
        static bool s_mouse, s_mouseBefore;
        static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static Touch[] s_touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
        public static int touchCount { get { return s_touches.Length; } }

        public static bool GetMouseButton(int button) { return button == 0 && s_mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouse && !s_mouseBefore; }
        public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }

        /// <summary>Host: the pointer position and whether the left button is held.</summary>
        public static void SetMouse(Vector3 position, bool down)
        {
            mousePosition = position;
            s_mouse = down;
        }

        /// <summary>Host: holds or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) s_keys.Add(key);
            else s_keys.Remove(key);
        }

        /// <summary>Host: the touches on the screen from the next frame on.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            s_touches = (Touch[])touches.Clone();
        }

        internal static void EndFrame()
        {
            s_mouseBefore = s_mouse;
            s_touches = Array.FindAll(s_touches, t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);
            for (int i = 0; i < s_touches.Length; ++i)
            {
                s_touches[i].phase = TouchPhase.Stationary;
                s_touches[i].deltaPosition = Vector2.zero;
            }
        }

        internal static void Reset()
        {
            s_mouse = s_mouseBefore = false;
            mousePosition = Vector3.zero;
            s_keys.Clear();
            s_touches = new Touch[0];
            gyro = new Gyroscope();
        }
    }
}
