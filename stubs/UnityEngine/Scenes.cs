// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode) and AsyncOperation.
// Scenes have no files: a load unloads the old roots (Single), then lets EngineHost.BuildScene make the new ones.
namespace UnityEngine
{
    public class AsyncOperation
    {
        internal bool m_bDone;
        public bool isDone { get { return m_bDone; } }
        /// <summary>
        /// Progress is fixed at 0.5 until the queued load runs and 1 after, unlike Unity, whose
        /// value rises as the load proceeds.
        /// </summary>
        public float progress { get { return m_bDone ? 1f : 0.5f; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string m_sName;
        public string name { get { return m_sName; } }
        public bool isLoaded { get { return m_sName != null && EngineHost.m_listLoadedScene.Contains(m_sName); } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { m_sName = EngineHost.m_sActiveScene }; }

        public static Scene GetSceneByName(string name)
        {
            return new Scene { m_sName = EngineHost.m_listLoadedScene.Contains(name) ? name : null };
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            EngineHost.m_sActiveScene = scene.name;
            return true;
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            EngineHost.m_listSceneLoad.Add(new System.Collections.Generic.KeyValuePair<int, System.Action>(Time.m_iFrame,
                () => EngineHost.LoadScene(sceneName, mode == LoadSceneMode.Single)));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            EngineHost.m_listSceneLoad.Add(new System.Collections.Generic.KeyValuePair<int, System.Action>(Time.m_iFrame + 1,
                () => { EngineHost.LoadScene(sceneName, mode == LoadSceneMode.Single); op.m_bDone = true; }));
            return op;
        }
    }
}
