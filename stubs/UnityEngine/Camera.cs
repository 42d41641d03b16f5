// Stand-in for UnityEngine's Camera (projection from its transform, field of view, viewport rect and Screen size), Screen and SleepTimeout.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal float fieldOfView = 60f;
        internal float nearClipPlane = 0.3f;
        internal bool orthographic;
        internal float orthographicSize = 5f;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // First enabled camera tagged MainCamera on an active object.
        public static Camera main
        {
            get
            {
                foreach (Camera c in EngineHost.ActiveComponents<Camera>())
                    if (c != null && c.enabled && c.CompareTag("MainCamera"))
                        return c;
                return null;
            }
        }

        // The camera's part of the screen in pixels.
        internal Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
        }

        float aspect
        {
            get { Rect p = pixelRect; return p.height > 0f ? p.width / p.height : 1f; }
        }

        // Half the view's height and width at one unit of depth (perspective) or in world units (orthographic).
        Vector2 HalfView()
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector2(h * aspect, h);
        }

        // Camera-space point (looking along +z) from a viewport point whose z is the depth.
        Vector3 ViewportToCamera(Vector3 v)
        {
            Vector2 half = HalfView();
            float k = orthographic ? 1f : v.z;
            return new Vector3((v.x * 2f - 1f) * half.x * k, (v.y * 2f - 1f) * half.y * k, v.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView();
            float k = orthographic || Math.Abs(p.z) < 1e-6f ? 1f : p.z;
            float vx = (p.x / (half.x * k) + 1f) * 0.5f, vy = (p.y / (half.y * k) + 1f) * 0.5f;
            Rect px = pixelRect;
            return new Vector3(px.x + vx * px.width, px.y + vy * px.height, p.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect px = pixelRect;
            return new Vector3((position.x - px.x) / px.width, (position.y - px.y) / px.height, position.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * ViewportToCamera(position);
        }

        // From the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 v = ScreenToViewportPoint(position);
            v.z = nearClipPlane;
            Vector3 near = ViewportToCamera(v);
            Vector3 dir = orthographic ? Vector3.forward : near;
            Quaternion r = transform.rotation;
            return new Ray(transform.position + r * near, r * dir);
        }
    }

    public static class Screen
    {
        internal const int DefaultWidth = 1280;
        internal const int DefaultHeight = 720;

        public static int width { get; internal set; } = DefaultWidth;
        public static int height { get; internal set; } = DefaultHeight;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        internal static void Reset()
        {
            width = DefaultWidth;
            height = DefaultHeight;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        internal const int SystemSetting = -2;
    }
}
