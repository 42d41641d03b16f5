// Stand-in engine host (not Unity's): the setters for input and screen size, and the reset of the engine parts' static state.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        public static void SetKey(KeyCode k, bool down) { Input.SetKey(k, down); }
        public static void SetMouse(Vector3 pos) { Input.mousePosition = pos; }
        public static void SetTouchCount(int n) { Input.touchCount = n; }

        public static void SetScreen(int w, int h)
        {
            Screen.width = w;
            Screen.height = h;
        }

        static partial void ResetEngineParts()
        {
            Input.Reset();
            Screen.Reset();
            GUI.Reset();
            Gizmos.Reset();
            LightmapSettings.Reset();
            RenderSettings.Reset();
        }
    }
}
