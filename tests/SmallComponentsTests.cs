/*
 * Checks small self-contained components one at a time: timed self-destruction, per-frame
 * movement, hiding driven by particle systems, the frame-time overlay, texture flip-books, normal
 * reversal and gizmo drawing. Add makes a named object at a position and attaches the component
 * under test. The tests then step frames on the engine host and read back transforms, GUI labels,
 * renderer textures, mesh data or recorded gizmo shapes. The expected numbers fit a fixed step of
 * 1/30 s per frame, so 0.25 s runs out on the eighth frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SmallComponentsTests : World
{
    static T Add<T>(string name, Vector3 position) where T : Component
    {
        GameObject go = new GameObject { name = name };
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    [Fact]
    public void DestoryObjectCallsBackThenDestroysAtTheEndOfThatFrame()
    {
        GameObject go = new GameObject(), plain = new GameObject();
        List<int> calls = new List<int>();
        // The callback records the frame and adds 1000 if the object is already gone, so the
        // single 8 checked below proves the callback runs before destruction in that same frame.
        go.AddComponent<DestoryObject>().Init(0.25f, () => calls.Add(Time.frameCount + (go != null ? 0 : 1000)));
        // This second object has no callback, which shows Init works without one.
        plain.AddComponent<DestoryObject>().Init(0.25f);
        EngineHost.Step(7);
        Assert.Empty(calls);
        Assert.True(go != null && plain != null);
        EngineHost.Step(1);
        Assert.Equal(new[] { 8 }, calls);
        Assert.True(go == null && plain == null);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AwakeRemovePlaysItsSoundMovesEachFrameForItsTimeThenDestroysItself()
    {
        Boot();
        GameObject go = new GameObject();
        // Kept inactive while its fields are set, so the component's start-up sees them when it is
        // activated.
        go.SetActive(false);
        AwakeRemove r = go.AddComponent<AwakeRemove>();
        r._time = 0.25f;
        r._soundID = 2;
        r.dir = Vector3.up;
        r._speed = 30f;
        go.SetActive(true);
        Manager_Sound sound = Manager_Sound.getInstance;
        Assert.Same(sound.m_pClip[2], sound.transform.FindChild("Effect").GetComponent<AudioSource>().lastOneShot);
        // At 30 units per second and 1/30 s per frame it moves 1 unit per frame: 1 right after
        // activation, 7 after six more steps.
        Assert.Equal(1f, go.transform.localPosition.y, 3);
        EngineHost.Step(6);
        Assert.Equal(7f, go.transform.localPosition.y, 3);
        EngineHost.Step(1);
        // The eighth frame passes 0.25 s, and the object is gone.
        Assert.True(go == null);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AutoDestoryHidesOnceNoParticleSystemIsAliveAndChecksAgainWhenShown()
    {
        AutoDestory auto = Add<AutoDestory>("Fx", Vector3.zero);
        GameObject child = new GameObject();
        child.transform.parent = auto.transform;
        auto.GetComponent<ParticleSystem>().duration = 0.7f;
        // The child's longer 1.2 s duration keeps the root shown past the root's own 0.7 s: still
        // active at 30 frames (1 s), hidden by 45 (1.5 s).
        child.AddComponent<ParticleSystem>().duration = 1.2f;
        EngineHost.Step(30);
        Assert.True(auto.gameObject.activeSelf);
        EngineHost.Step(15);
        Assert.False(auto.gameObject.activeSelf);
        // Showing it again restarts the check, and the same timing repeats.
        auto.gameObject.SetActive(true);
        EngineHost.Step(30);
        Assert.True(auto.gameObject.activeSelf);
        EngineHost.Step(15);
        Assert.False(auto.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FPSDisplayDrawsTheAveragedFrameTimeEachFrameAndOutlivesSceneLoads()
    {
        EngineHost.SetScreen(1920, 1080);
        FPSDisplay fps = Add<FPSDisplay>("FPS", Vector3.zero);
        EngineHost.Step(1);
        GUI.LabelDraw label = Assert.Single(GUI.labels);
        // The texts fit an averaged frame time that starts at zero and moves a tenth of the way to
        // 33.3 ms each frame. That gives 3.3 ms and 300 fps after one frame; after 200 frames it
        // has settled at 33.3 ms and 30 fps.
        Assert.Equal("3.3 ms (300 fps)", label.text);
        // The height and font size of 21 are 2% of the 1080-pixel screen height, 21.6, truncated.
        Assert.Equal(new Rect(0, 0, 1920, 21), label.position);
        Assert.Equal(21, label.style.fontSize);
        Assert.Equal(new Color(0f, 0f, 0.5f, 1f), label.style.normal.textColor);
        // Loading another scene checks that the overlay object survives the switch.
        SceneManager.LoadScene("Other");
        EngineHost.Step(200);
        Assert.True(fps != null);
        Assert.Equal("33.3 ms (30 fps)", Assert.Single(GUI.labels).text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SequenceTexturesShowsTheFrameOfTheElapsedTime()
    {
        Sequence_Textures seq = Add<Sequence_Textures>("Seq", Vector3.zero);
        Renderer renderer = seq.gameObject.AddComponent<Renderer>();
        seq.frames = new[] { new Texture2D(), new Texture2D(), new Texture2D() };
        EngineHost.Step(4);
        // The expected textures fit ten frames a second, wrapping over three: 4 steps are 0.13 s,
        // index 1; 17 steps are 0.57 s, index 5 mod 3 = 2; 31 steps are 1.03 s, index 10 mod 3 =
        // 1.
        Assert.Same(seq.frames[1], renderer.material.mainTexture);
        EngineHost.Step(13);
        Assert.Same(seq.frames[2], renderer.material.mainTexture);
        EngineHost.Step(14);
        Assert.Same(seq.frames[1], renderer.material.mainTexture);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ReverseNormalsFlipsItsOwnMeshAndGivesItToTheCollider()
    {
        Mesh shared = new Mesh();
        shared.normals = new[] { Vector3.up, Vector3.forward, Vector3.right, Vector3.left };
        shared.SetTriangles(new[] { 0, 1, 2 }, 0);
        shared.SetTriangles(new[] { 1, 2, 3, 3, 2, 0 }, 1);
        GameObject go = new GameObject();
        go.AddComponent<MeshFilter>().sharedMesh = shared;
        MeshCollider col = go.AddComponent<MeshCollider>();
        go.AddComponent<ReverseNormals>();
        EngineHost.Step(1);
        Mesh mesh = go.GetComponent<MeshFilter>().mesh;
        // The filter's mesh is a separate copy, so the shared mesh keeps its original triangles
        // and normals, as the last two checks show.
        Assert.NotSame(shared, mesh);
        Assert.Same(mesh, col.sharedMesh);
        Assert.Equal(new[] { Vector3.down, Vector3.back, Vector3.left, Vector3.right }, mesh.normals);
        // Each triangle swaps its first two indices, which reverses its winding: 0,1,2 becomes
        // 1,0,2 and 3,2,0 becomes 2,3,0.
        Assert.Equal(new[] { 1, 0, 2 }, mesh.GetTriangles(0));
        Assert.Equal(new[] { 2, 1, 3, 2, 3, 0 }, mesh.GetTriangles(1));
        Assert.Equal(new[] { 0, 1, 2 }, shared.GetTriangles(0));
        Assert.Equal(Vector3.up, shared.normals[0]);
        // With no collider it only flips the mesh.
        GameObject bare = new GameObject();
        bare.AddComponent<MeshFilter>().sharedMesh = shared;
        bare.AddComponent<ReverseNormals>();
        EngineHost.Step(1);
        Assert.Equal(Vector3.down, bare.GetComponent<MeshFilter>().mesh.normals[0]);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DrawPointDrawsItsShapeInItsColourWhenTheGizmosAreDrawn()
    {
        DrawPoint sphere = Add<DrawPoint>("S", new Vector3(1, 2, 3));
        sphere._myColor = Color.red;
        sphere._radius = 2f;
        sphere._size = Vector3.one * 9f;
        DrawPoint cube = Add<DrawPoint>("C", new Vector3(4, 5, 6));
        cube._myshape = DrawPoint.Shape.Cube;
        cube._myColor = Color.blue;
        cube._size = new Vector3(1, 2, 3);
        Add<DrawPoint>("Off", Vector3.zero).enabled = false;
        EngineHost.DrawGizmos();
        // The disabled third component draws nothing.
        Assert.Equal(2, Gizmos.shapes.Count);
        Gizmos.Shape s = Gizmos.shapes[0], c = Gizmos.shapes[1];
        Assert.True(s.sphere && !c.sphere);
        // The sphere is sized from its radius, 2 giving 4 on every axis, and ignores _size; the
        // cube uses _size as given.
        Assert.Equal((new Vector3(1, 2, 3), Vector3.one * 4f, Color.red), (s.center, s.size, s.color));
        Assert.Equal((new Vector3(4, 5, 6), new Vector3(1, 2, 3), Color.blue), (c.center, c.size, c.color));
        Assert.Empty(EngineHost.Exceptions);
    }
}
