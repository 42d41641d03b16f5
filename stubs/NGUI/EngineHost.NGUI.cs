// Stand-in for NGUI's static state: clears it when the host resets the world.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        static partial void ResetNGUI()
        {
            global::UICamera.currentTouch = new global::UICamera.MouseOrTouch();
        }
    }
}
