// Stand-in for UnityEngine.SceneManagement and AsyncOperation: scenes are build indices whose objects the host lays out (Unity engine is not available here).
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>A scene load in progress; done once the load has happened at the end of the frame.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
    }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// A load happens at the end of the frame: with Single the active scene's build index changes
    /// and every root object not kept by DontDestroyOnLoad is destroyed; then sceneLoaded is
    /// raised, so a host can lay out that scene's objects.
    /// </summary>
    public static class SceneManager
    {
        static Scene s_active;
        static Scene? s_pending;
        static LoadSceneMode s_pendingMode;
        static AsyncOperation s_pendingOperation;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return s_active;
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadSceneAsync(sceneBuildIndex, mode);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            s_pending = new Scene { buildIndex = sceneBuildIndex };
            s_pendingMode = mode;
            s_pendingOperation = new AsyncOperation();
            return s_pendingOperation;
        }

        internal static void LoadPending()
        {
            if (s_pending == null) return;
            Scene scene = s_pending.Value;
            LoadSceneMode mode = s_pendingMode;
            AsyncOperation operation = s_pendingOperation;
            s_pending = null;
            if (mode == LoadSceneMode.Single)
            {
                s_active = scene;
                foreach (GameObject go in Engine.Objects.ToArray())
                {
                    if (!go.m_isDestroyed && go.transform.parent == null && !go.m_keepOnLoad && !go.m_isPrefab)
                    {
                        Engine.DestroyNow(go);
                    }
                }
                Engine.RemoveDestroyed();
            }
            operation.isDone = true;
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        internal static void Reset()
        {
            s_active = new Scene();
            s_pending = null;
            sceneLoaded = null;
        }
    }
}
