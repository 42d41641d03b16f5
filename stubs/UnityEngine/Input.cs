// Stand-in for UnityEngine's Input: keys, mouse position and touch count the host sets for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        // Held keys, each with the frame it went down in.
        static readonly Dictionary<KeyCode, int> s_Down = new Dictionary<KeyCode, int>();

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get; internal set; }

        public static bool GetKey(KeyCode key) { return s_Down.ContainsKey(key); }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return s_Down.TryGetValue(key, out frame) && frame == Time.frameCount;
        }

        // A key pressed between frames is down for the frame that runs next.
        internal static void SetKey(KeyCode key, bool down)
        {
            if (!down)
                s_Down.Remove(key);
            else if (!s_Down.ContainsKey(key))
                s_Down[key] = Time.frameCount + 1;
        }

        internal static void Reset()
        {
            s_Down.Clear();
            mousePosition = Vector3.zero;
            touchCount = 0;
        }
    }

    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        RightArrow = 275,
        LeftArrow = 276
    }
}
