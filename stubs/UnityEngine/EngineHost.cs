// The host's side of the engine stand-in (not a Unity API): steps frames (Start, FixedUpdate, Update,
// Invoke timers, coroutines, engine components, LateUpdate, OnGUI, then end-of-frame destroys and scene
// loads), lets the host build a scene's root objects when it loads, send NGUI taps and physics contacts,
// draw the gizmos, and resets the world between tests.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// Every frame advances game time by exactly this fixed amount, whereas Unity's frame time
        /// follows the real clock and varies from frame to frame.
        /// </summary>
        public static float FrameTime = 1f / 30f;
        /// <summary>Builds the root objects of the named scene while it loads (scenes have no files); as in Unity, their Awake runs once it returns.</summary>
        public static Action<string> BuildScene;
        /// <summary>Exceptions the game's callbacks threw; like Unity, the frame goes on after logging them.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> Log = new List<string>();
        public static bool QuitRequested;

        internal const string DDOL = "DontDestroyOnLoad";
        internal static List<GameObject> m_listObjects = new List<GameObject>();
        internal static List<Object> m_listDestroy = new List<Object>();
        internal static List<Coroutine> m_listCoroutine = new List<Coroutine>();
        internal static List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> m_listInvoke = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
        internal static List<string> m_listLoadedScene = new List<string> { "Boot" };
        internal static string m_sActiveScene = "Boot";
        internal static string m_sLoadingScene;
        internal static List<KeyValuePair<int, Action>> m_listSceneLoad = new List<KeyValuePair<int, Action>>();
        // Objects made while BuildScene builds a scene; they wake after it returns.
        internal static List<GameObject> m_listBuilding;
        static Dictionary<string, MethodInfo> s_dicMethod = new Dictionary<string, MethodInfo>();

        static partial void ResetEngineParts();
        static partial void ResetNGUI();

        /// <summary>Destroys every object and starts again with one empty scene of the given name.</summary>
        public static void Reset(string sceneName = "Boot")
        {
            foreach (GameObject go in m_listObjects.ToArray()) Kill(go, false);
            m_listObjects.Clear();
            m_listDestroy.Clear();
            m_listCoroutine.Clear();
            m_listInvoke.Clear();
            m_listSceneLoad.Clear();
            m_listLoadedScene.Clear();
            m_listLoadedScene.Add(sceneName);
            m_sActiveScene = sceneName;
            m_sLoadingScene = null;
            m_listBuilding = null;
            Exceptions.Clear();
            Log.Clear();
            QuitRequested = false;
            BuildScene = null;
            Time.m_fTime = 0;
            Time.m_iFrame = 0;
            // Random restarts from seed 0 after every reset, so runs repeat the same numbers;
            // Unity seeds its generator from an arbitrary value at startup.
            Random.s_pRandom = new System.Random(0);
            Resources.s_dicCache.Clear();
            ResetEngineParts();
            ResetNGUI();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                if (QuitRequested) return false;
                Frame();
            }
            return done();
        }

        /// <summary>Sends a Unity message (OnClick, OnPress, OnDrag, OnTriggerEnter...) to an object's scripts, as NGUI's camera or the physics engine would.</summary>
        public static bool Send(GameObject target, string message, object arg = null)
        {
            return target.SendMessage(message, arg, false);
        }

        /// <summary>Draws the gizmos as the editor's scene view does: Gizmos then holds what the active, enabled scripts' OnDrawGizmos drew.</summary>
        public static void DrawGizmos()
        {
            Gizmos.Reset();
            foreach (MonoBehaviour mb in ActiveComponents<MonoBehaviour>()) if (mb.m_bEnabled) Message(mb, "OnDrawGizmos");
        }

        internal static string SceneForNewObject() { return m_sLoadingScene ?? m_sActiveScene; }

        internal static IEnumerable<T> ActiveComponents<T>() where T : Component
        {
            foreach (GameObject go in m_listObjects.ToArray())
            {
                if (!go.Live) continue;
                foreach (Component c in go.m_listComponent.ToArray()) if (c is T && !c.m_bDestroyed) yield return (T)c;
            }
        }

        static void Frame()
        {
            Time.m_fTime += FrameTime;
            Time.m_iFrame++;
            List<Component> all = new List<Component>(ActiveComponents<Component>());
            foreach (Component c in all)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_bStarted && Runs(mb))
                {
                    mb.m_bStarted = true;
                    MethodInfo m = FindMethod(mb.GetType(), "Start");
                    if (m != null && m.ReturnType == typeof(System.Collections.IEnumerator)) mb.StartCoroutine((System.Collections.IEnumerator)Call(mb, m, null));
                    else if (m != null) Call(mb, m, null);
                }
            }
            // FixedUpdate runs exactly once per frame here, while Unity runs it on its own fixed
            // timestep, which can be zero or several times in one frame.
            Phase(all, "FixedUpdate");
            Phase(all, "Update");
            foreach (KeyValuePair<MonoBehaviour, KeyValuePair<string, float>> inv in m_listInvoke.ToArray())
            {
                if (inv.Value.Value > Time.time + 1e-4f) continue;
                m_listInvoke.Remove(inv);
                if (!Object.IsNull(inv.Key) && inv.Key.gameObject.Live) Message(inv.Key, inv.Value.Key);
            }
            foreach (Coroutine co in m_listCoroutine.ToArray())
            {
                if (co.m_bDone || Object.IsNull(co.m_pOwner) || !co.m_pOwner.gameObject.Live) { co.m_bDone = true; m_listCoroutine.Remove(co); continue; }
                if (co.Ready) co.Advance();
                if (co.m_bDone) m_listCoroutine.Remove(co);
            }
            foreach (Component c in all)
            {
                if (!c.m_bDestroyed && c.gameObject.Live && c.IsEnabled) c.OnEngineFrame();
            }
            Phase(all, "LateUpdate");
            GUI.labels.Clear();
            // OnGUI runs once per frame here; Unity calls it once per GUI event, such as layout
            // and repaint, so usually more than once per frame.
            Phase(all, "OnGUI");
            EndOfFrame();
        }

        static bool Runs(MonoBehaviour mb) { return !mb.m_bDestroyed && mb.m_bEnabled && mb.gameObject.Live; }

        static void Phase(List<Component> all, string name)
        {
            foreach (Component c in all)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.m_bStarted && Runs(mb)) Message(mb, name);
            }
        }

        static void EndOfFrame()
        {
            while (m_listDestroy.Count > 0)
            {
                Object o = m_listDestroy[0];
                m_listDestroy.RemoveAt(0);
                if (o is GameObject) Kill((GameObject)o, true);
                else if (o is Component && !o.m_bDestroyed)
                {
                    ((Component)o).Dispose();
                    ((Component)o).gameObject.m_listComponent.Remove((Component)o);
                }
                else o.m_bDestroyed = true;
            }
            foreach (KeyValuePair<int, Action> load in m_listSceneLoad.ToArray())
            {
                if (load.Key > Time.m_iFrame) continue;
                m_listSceneLoad.Remove(load);
                load.Value();
            }
        }

        internal static void Kill(GameObject go, bool callbacks)
        {
            if (go.m_bDestroyed) return;
            List<GameObject> tree = new List<GameObject>();
            go.Collect(tree);
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_listComponent.ToArray())
                {
                    if (callbacks) c.Dispose();
                    else { c.m_bDestroyed = true; }
                }
            }
            foreach (GameObject g in tree) { g.m_bDestroyed = true; m_listObjects.Remove(g); }
            if (go.transform.m_pParent != null) go.transform.m_pParent.m_listChild.Remove(go.transform);
        }

        internal static void LoadScene(string name, bool single)
        {
            if (single)
            {
                foreach (GameObject go in m_listObjects.ToArray())
                {
                    if (go.transform.m_pParent == null && go.m_sScene != DDOL) Kill(go, true);
                }
                m_listLoadedScene.Clear();
                RenderSettings.Reset();
                m_sActiveScene = name;
            }
            if (!m_listLoadedScene.Contains(name)) m_listLoadedScene.Add(name);
            m_sLoadingScene = name;
            m_listBuilding = new List<GameObject>();
            try { if (BuildScene != null) BuildScene(name); }
            catch (Exception e) { Report(e); }
            finally { m_sLoadingScene = null; }
            List<GameObject> built = m_listBuilding;
            m_listBuilding = null;
            foreach (GameObject go in built) go.Wake();
            Debug.Log("[Engine] scene loaded: " + name);
        }

        internal static MethodInfo FindMethod(Type t, string name)
        {
            string key = t.FullName + ":" + name;
            MethodInfo m;
            if (s_dicMethod.TryGetValue(key, out m)) return m;
            for (Type b = t; b != null && m == null && b != typeof(MonoBehaviour); b = b.BaseType)
            {
                foreach (MethodInfo mi in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
                }
            }
            s_dicMethod[key] = m;
            return m;
        }

        internal static void Message(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m != null && m.GetParameters().Length == 0) Call(mb, m, null);
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void StopAll(MonoBehaviour mb, string name)
        {
            foreach (Coroutine c in m_listCoroutine)
            {
                if (c.m_pOwner == (object)mb && (name == null || c.m_sName == name)) c.m_bDone = true;
            }
        }
    }
}
