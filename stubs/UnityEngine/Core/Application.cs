// Stand-in for UnityEngine Application, Screen, Time, Debug and Resources (Unity engine is not available here).
using System;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English,
        French,
        German,
        Japanese,
    }

    public enum LogType
    {
        Error,
        Log,
        Exception,
    }

    /// <summary>
    /// The host stands in for the editor's play mode run from the project folder. systemLanguage and
    /// persistentDataPath are host settings; Engine.Reset restores their defaults.
    /// </summary>
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised for every Debug message (the host's log hook).</summary>
        public static event LogCallback logMessageReceived;

        static readonly string s_defaultPersistentPath = Path.Combine(Path.GetTempPath(), "UnityStandIn", "persistent");

        /// <summary>
        /// These give fixed values in this stub, unlike Unity, where they report the running
        /// platform.
        /// </summary>
        public static bool isEditor { get { return true; } }
        public static bool isMobilePlatform { get { return false; } }
        public static int targetFrameRate { get; set; }
        public static SystemLanguage systemLanguage { get; set; }
        public static string persistentDataPath { get; set; }
        public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); } }

        static Application()
        {
            Reset();
        }

        /// <summary>
        /// Only logs the address in this stub; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void Reset()
        {
            logMessageReceived = null;
            targetFrameRate = -1;
            systemLanguage = SystemLanguage.English;
            persistentDataPath = s_defaultPersistentPath;
        }

        internal static void RaiseLog(string text, string stackTrace, LogType type)
        {
            var handler = logMessageReceived;
            if (handler != null)
            {
                handler(text, stackTrace, type);
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static int width = 1920;
        public static int height = 1080;
    }

    /// <summary>Game time, advanced only by Engine.Step.</summary>
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
    }

    /// <summary>Writes each message to the console and raises Application.logMessageReceived.</summary>
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message, string.Empty); }
        public static void LogError(object message) { Write(LogType.Error, message, string.Empty); }

        /// <summary>
        /// Draws nothing in this stub, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }

        internal static void LogException(Exception e)
        {
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? string.Empty);
        }

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.RaiseLog(text, stackTrace, type);
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        internal TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }
    }

    /// <summary>
    /// Text assets are read from Assets/Resources under the working directory; nothing else ships.
    /// </summary>
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".csv", ".txt", ".bytes" };

        public static T Load<T>(string path) where T : Object
        {
            // Any asset type other than TextAsset gives null in this stub, unlike Unity, which
            // loads prefabs, textures and other assets from Resources folders.
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            foreach (string extension in s_textExtensions)
            {
                string file = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "Resources", path + extension);
                if (File.Exists(file))
                {
                    return (T)(Object)new TextAsset(Path.GetFileName(path), File.ReadAllText(file));
                }
            }
            return null;
        }
    }
}
