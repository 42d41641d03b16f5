// Stand-in for UnityEngine's Time, Application, PlayerPrefs, Debug, Random, WaitForSeconds and
// RequireComponent. The save folder (persistentDataPath) is EngineHost.PersistentDataPath; PlayerPrefs keeps
// its keys in a file there, so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float m_fTime;
        internal static int m_iFrame;
        public static float deltaTime { get { return EngineHost.FrameTime; } }
        /// <summary>
        /// fixedDeltaTime is the frame time in this stub, unlike Unity, where the fixed step is a
        /// separate setting from the frame's deltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return EngineHost.FrameTime; } }
        public static float time { get { return m_fTime; } }
        internal static int frameCount { get { return m_iFrame; } }
    }

    public static partial class EngineHost
    {
        /// <summary>Application.persistentDataPath: $PERSISTENT_DATA_PATH, else SaveData beside the program.</summary>
        public static string PersistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
            ?? Path.Combine(AppContext.BaseDirectory, "SaveData");
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(EngineHost.PersistentDataPath); return EngineHost.PersistentDataPath; }
        }
        public static void Quit() { Debug.Log("[Engine] Application.Quit"); EngineHost.QuitRequested = true; }
        /// <summary>
        /// OpenURL only logs the URL here, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("[Engine] OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Read()
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return d;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int i = line.IndexOf('=');
                if (i > 0) d[line.Substring(0, i)] = line.Substring(i + 1);
            }
            return d;
        }

        static void Write(Dictionary<string, string> d)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> p in d) lines.Add(p.Key + "=" + p.Value);
            File.WriteAllLines(FilePath, lines);
        }

        public static int GetInt(string key)
        {
            string v;
            int i;
            return Read().TryGetValue(key, out v) && int.TryParse(v, out i) ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> d = Read();
            d[key] = value.ToString();
            Write(d);
        }

        public static void DeleteAll() { Write(new Dictionary<string, string>()); }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            string s = message == null ? "Null" : message.ToString();
            EngineHost.Log.Add(s);
            Console.WriteLine(s);
        }

        public static void LogError(object message) { Log("Error: " + message); }

        /// <summary>
        /// Both DrawRay overloads draw nothing in this stub, unlike Unity, which draws the ray in
        /// the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Random
    {
        /// <summary>
        /// The generator is seeded with 0, so each run gives the same sequence, unlike Unity, which
        /// seeds its generator differently at each start.
        /// </summary>
        internal static System.Random s_pRandom = new System.Random(0);
        public static float Range(float min, float max) { return min + (float)s_pRandom.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : s_pRandom.Next(min, max); }
    }

    public sealed class WaitForSeconds
    {
        internal float m_fSeconds;
        public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal Type m_pType;
        public RequireComponent(Type requiredComponent) { m_pType = requiredComponent; }
    }
}
