// Stand-in for UnityEngine's rendering types: plain holders for materials, textures, meshes, light maps, render settings, GUI labels and gizmos.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }

        /// <summary>
        /// A texture made without a size reports 64 by 64 here, where Unity gives an image's real
        /// size.
        /// </summary>
        internal Texture() : this(64, 64) { }
        internal Texture(int width, int height) { this.width = width; this.height = height; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public class Material : Object
    {
        public Texture mainTexture;

        internal Material() { }
        internal Material(Material source) { name = source.name + " (Instance)"; mainTexture = source.mainTexture; }
    }

    public class Renderer : Component
    {
        internal Material sharedMaterial;
        bool ownsMaterial;

        // As in Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    ownsMaterial = true;
                }
                return sharedMaterial;
            }
        }

        internal override void OnEngineCloned(Component source) { ownsMaterial = false; }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class Mesh : Object
    {
        /// <summary>
        /// vertices is an internal field here, unlike Unity's public Mesh.vertices property, whose
        /// reads copy the array.
        /// </summary>
        internal Vector3[] vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        List<int[]> m_Triangles = new List<int[]> { new int[0] };

        internal Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name + " Instance";
            vertices = (Vector3[])source.vertices.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_Triangles = new List<int[]>();
            foreach (int[] t in source.m_Triangles)
                m_Triangles.Add((int[])t.Clone());
        }

        // Reads and writes copy the arrays, as Unity's do.
        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public int subMeshCount { get { return m_Triangles.Count; } }

        public int[] GetTriangles(int submesh) { return (int[])m_Triangles[submesh].Clone(); }

        /// <summary>
        /// Unlike Unity, which rejects a submesh index not below subMeshCount, this grows the list
        /// with empty submeshes up to that index.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh)
        {
            while (m_Triangles.Count <= submesh)
                m_Triangles.Add(new int[0]);
            m_Triangles[submesh] = triangles != null ? (int[])triangles.Clone() : new int[0];
        }
    }

    public class MeshFilter : Component
    {
        internal Mesh sharedMesh;
        bool ownsMesh;

        // As in Unity, the first read gives this filter its own copy of the shared mesh.
        public Mesh mesh
        {
            get
            {
                if (!ownsMesh)
                {
                    sharedMesh = sharedMesh != null ? new Mesh(sharedMesh) : new Mesh();
                    ownsMesh = true;
                }
                return sharedMesh;
            }
        }

        internal override void OnEngineCloned(Component source) { ownsMesh = false; }
    }

    public sealed class LightmapData
    {
        public Texture2D lightmapFar;
    }

    public static class LightmapSettings
    {
        static LightmapData[] s_Lightmaps = new LightmapData[0];

        public static LightmapData[] lightmaps
        {
            get { return (LightmapData[])s_Lightmaps.Clone(); }
            set { s_Lightmaps = value != null ? (LightmapData[])value.Clone() : new LightmapData[0]; }
        }

        internal static void Reset() { s_Lightmaps = new LightmapData[0]; }
    }

    public static class RenderSettings
    {
        internal static readonly Color DefaultFogColor = new Color(0.5f, 0.5f, 0.5f, 1f);

        public static Material skybox { get; set; }
        public static Color fogColor { get; set; } = DefaultFogColor;

        internal static void Reset()
        {
            skybox = null;
            fogColor = DefaultFogColor;
        }
    }

    public enum TextAnchor
    {
        UpperLeft = 0
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();

        public GUIStyle() { }
    }

    public static class GUI
    {
        internal struct LabelDraw
        {
            internal Rect position;
            internal string text;
            internal GUIStyle style;
        }

        // The labels the last frame's OnGUI drew.
        internal static readonly List<LabelDraw> labels = new List<LabelDraw>();

        /// <summary>
        /// Nothing is drawn, unlike Unity: the label is only recorded in labels.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style)
        {
            labels.Add(new LabelDraw { position = position, text = text, style = style });
        }

        internal static void Reset() { labels.Clear(); }
    }

    public static class Gizmos
    {
        internal struct Shape
        {
            internal bool sphere;
            internal Vector3 center;
            internal Vector3 size;
            internal Color color;
        }

        // The shapes the last EngineHost.DrawGizmos drew; a sphere's size holds its diameter.
        internal static readonly List<Shape> shapes = new List<Shape>();

        public static Color color { get; set; } = Color.white;

        /// <summary>
        /// As with GUI.Label, nothing is drawn here; each call only records a shape with the
        /// current color.
        /// </summary>
        public static void DrawCube(Vector3 center, Vector3 size)
        {
            shapes.Add(new Shape { sphere = false, center = center, size = size, color = color });
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
            shapes.Add(new Shape { sphere = true, center = center, size = Vector3.one * (radius * 2f), color = color });
        }

        internal static void Reset()
        {
            shapes.Clear();
            color = Color.white;
        }
    }
}
