/*
 * Drives the player through stage 2 by sending NGUI press and drag messages to the on-screen move
 * buttons, stepping the engine one frame at a time and asserting on position, animator parameters,
 * collider shape, sounds and button sprites. Field boots and loads the stage, optionally moves the
 * player, lets it settle and clears the recorders. Press, Drag and Frames each call Record
 * afterwards, so m_listSound, m_listState and m_fTop hold everything since Field. The last three
 * tests build their own scenes from Box, Go and MainCamera and cover the lobby tap mover, a raw
 * drag zone and two other player controllers.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using H = PlayerDecision.HorizontalMove;
using V = PlayerDecision.VerticalMove;

// Field play on stage 2 as Stages.Load builds it: its floor (tops at y 0.2: row 3's cells are 1.5 high, centred at
// y -0.55), its block at x 3 ahead of the spawn (x 0), its "Player" and the move buttons under "UI Root/UIs/FieldImg";
// NGUI presses and drags go to the buttons, the game's scripts do the rest.
public class FieldPlayTests : World
{
    /// <summary>
    /// Feet rest here after Field: a row-3 cell centred at -0.55 with height 1.5 tops out at -0.55
    /// + 0.75 = 0.2; y asserts compare against it to three decimals.
    /// </summary>
    const float Floor = 0.2f;

    /// <summary>
    /// Set by Field or by a test that builds its own player; Pos, Capsule and Record all read it,
    /// so it must be set before any of them run.
    /// </summary>
    GameObject m_pPlayer;
    Animator m_pAnim;
    /// <summary>
    /// Holds at most one clip per Record call, because Record clears lastOneShot after reading it.
    /// </summary>
    readonly List<string> m_listSound = new List<string>();
    /// <summary>
    /// AnimState values with consecutive repeats dropped, so the list is the sequence of changes.
    /// </summary>
    readonly List<int> m_listState = new List<int>();
    /// <summary>
    /// Field never resets this; xUnit makes a new test-class instance for each test, so each test
    /// starts it at 0.
    /// </summary>
    float m_fTop;

    static GameObject Go(string name, Transform parent = null)
    {
        GameObject go = new GameObject();
        go.name = name;
        go.transform.parent = parent;
        return go;
    }

    /// <summary>
    /// The tag is also the name, so the game's scripts that look for BG_Wall, MoveStone or FloorCol
    /// react to the box. The collider keeps its unit size and the box has no parent, so size gives
    /// world extents: (1.4, 1, 2) is 1.4 wide in x.
    /// </summary>
    static GameObject Box(string tag, Vector3 pos, Vector3 size)
    {
        GameObject go = Go(tag);
        go.tag = tag;
        go.layer = LayerMask.NameToLayer("Collider");
        go.transform.position = pos;
        go.transform.localScale = size;
        go.AddComponent<BoxCollider>();
        return go;
    }

    static Camera MainCamera(Vector3 pos)
    {
        GameObject cam = Go("Main Camera");
        // The MainCamera tag is what Camera.main looks up.
        cam.tag = "MainCamera";
        cam.transform.position = pos;
        return cam.AddComponent<Camera>();
    }

    // Loads stage 2; the player stands on the floor at the spawn, or at x past the block.
    void Field(float x = 0)
    {
        Boot();
        Stages.Load(2);
        m_pPlayer = GameObject.Find("Player");
        m_pAnim = m_pPlayer.GetComponent<Animator>();
        // Zero keeps the spawn position; any other x puts the player on the floor top at z 1.
        if (x != 0) m_pPlayer.transform.position = new Vector3(x, Floor, 1);
        // Five frames let the player settle before the y check.
        Frames(5);
        Assert.Equal(Floor, Pos.y, 3);
        // Drops what boot and settling recorded, so each test's lists start with its own first
        // press.
        m_listSound.Clear();
        m_listState.Clear();
    }

    Vector3 Pos => m_pPlayer.transform.position;
    /// <summary>
    /// Buttons are named by the two enum values joined with an underscore, for example
    /// FForward_Front.
    /// </summary>
    GameObject Btn(H h, V v) => GameObject.Find(h + "_" + v);
    CapsuleCollider Capsule => m_pPlayer.GetComponent<CapsuleCollider>();

    void Press(H h, V v, bool down)
    {
        // Record runs right after the message, so a sound or state change caused by the press is
        // seen before the next frame.
        EngineHost.Send(Btn(h, v), "OnPress", down);
        Record();
    }

    // As NGUI's camera: the touch moves, then the button hears the drag delta.
    void Drag(H h, V v, float dy)
    {
        // The touch position accumulates: two 60 drags leave it 120 above where it started.
        UICamera.currentTouch.pos.y += dy;
        EngineHost.Send(Btn(h, v), "OnDrag", new Vector2(0, dy));
        Record();
    }

    // Sounds played and AnimState changes, in order; m_fTop is the highest the feet went.
    void Record()
    {
        // Two one-shots played between Record calls leave only the last one in the list.
        AudioSource fx = Manager_Sound.getInstance.transform.FindChild("Effect").GetComponent<AudioSource>();
        if (fx.lastOneShot != null) m_listSound.Add(fx.lastOneShot.name);
        fx.lastOneShot = null;
        int st = m_pAnim.GetInteger("AnimState");
        // Appends only on change: samples 0, 0, 1, 1, 0 record as 0, 1, 0.
        if (m_listState.Count == 0 || m_listState[m_listState.Count - 1] != st) m_listState.Add(st);
        // Sampled at every Record, so it also covers frames before a jump starts.
        m_fTop = System.Math.Max(m_fTop, Pos.y);
    }

    void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineHost.Step();
            Record();
        }
    }

    [Fact]
    public void HeldButtonsWalkThenRunAndReleaseStops()
    {
        // Starts at x 4.5, past the block at x 3, so nothing is in the way of the run.
        Field(4.5f);
        Press(H.FForward, V.Front, true);
        // Pressing swaps the button sprite; releasing swaps it back.
        Assert.Equal("BTN_180X180_PURPLE", Btn(H.FForward, V.Front).GetComponent<UISprite>().spriteName);
        Frames(15);
        float x = Pos.x;
        // After 15 frames the speed is still ramping, between 2 and 3, below the full 5 reached
        // later.
        Assert.InRange(m_pAnim.GetFloat("MoveSpeed"), 2f, 3f);
        Frames(30);
        Assert.Equal(5f, m_pAnim.GetFloat("MoveSpeed"));
        // Gain over the next 30 frames, measured from the x taken at frame 15.
        Assert.InRange(Pos.x - x, 3.5f, 4.5f);
        // Exact order across the 45 frames, with the last clip played twice.
        Assert.Equal(new[] { "Fx20", "Fx9", "Fx10", "Fx10" }, m_listSound);
        Assert.True(m_pPlayer.transform.forward.x > 0.99f);

        Press(H.FForward, V.Front, false);
        Assert.Equal("BTN_180X180_BLACK", Btn(H.FForward, V.Front).GetComponent<UISprite>().spriteName);
        x = Pos.x;
        Frames(5);
        // Release stops the player on the spot: x does not change at all over five frames.
        Assert.Equal(x, Pos.x);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DragUpJumpsAndLandsOnTheFloor()
    {
        Field();
        Press(H.Forward, V.Front, true);
        // After one 60 drag only the press sound has played; the second drag brings the touch 120
        // above its start.
        Drag(H.Forward, V.Front, 60);
        Assert.Equal(new[] { "Fx20" }, m_listSound);
        Drag(H.Forward, V.Front, 60);
        // The release comes before any frame runs, so the whole jump plays with the button up.
        Press(H.Forward, V.Front, false);
        float x = Pos.x;
        Frames(45);
        Assert.Equal(new[] { "Fx20", "Fx14", "Fx15" }, m_listSound);
        // Four-step sequence from 0 through 1 and 2 back to 0 on landing.
        Assert.Equal(new[] { 0, 1, 2, 0 }, m_listState);
        // Apex 1 to 1.2 above the floor, from m_fTop.
        Assert.InRange(m_fTop - Floor, 1f, 1.2f);
        Assert.Equal(Floor, Pos.y, 3);
        // The jump also carries 0.9 to 1.3 forward in x from where it left.
        Assert.InRange(Pos.x - x, 0.9f, 1.3f);
        Assert.Empty(EngineHost.Exceptions);
    }

    // The climb's rise is the missing animation's root motion: the player holds at the block meanwhile.
    [Fact]
    public void DragUpBeforeAnObstacleClimbsInsteadOfJumping()
    {
        Field();
        Press(H.Forward, V.Front, true);
        // Sixty frames of walking from x 0 take the player up to the block at x 3.
        Frames(60);
        Drag(H.Forward, V.Front, 120);
        Frames(10);
        Assert.Equal((int)Player_Jump.AnimState.Climb, m_pAnim.GetInteger("AnimState"));
        // x 1.75 to 1.85 is where the player holds, short of the block's centre at x 3.
        Assert.InRange(Pos.x, 1.75f, 1.85f);
        // The capsule is a trigger during the climb and is a solid collider again once state is
        // back at 0.
        Assert.True(Capsule.isTrigger);
        Frames(75);
        // State 4 is Climb, as asserted above; neither 1 nor 2 shows up, and the jump sound never
        // plays.
        Assert.Equal(new[] { 0, 4, 0 }, m_listState);
        Assert.DoesNotContain("Fx14", m_listSound);
        Assert.False(Capsule.isTrigger);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DownButtonCrawlsUnderACeilingAndDragDownOnARunButtonSlides()
    {
        // The wall box spans x 3.8 to 5.2 with its underside at y 1.0, 0.8 above the floor, and
        // the player starts under it at x 4.1.
        Field(4.1f);
        Box("BG_Wall", new Vector3(4.5f, Floor + 1.3f, 1), new Vector3(1.4f, 1, 2));
        Press(H.Forward, V.Down, true);
        Frames(15);
        Assert.InRange(Pos.x, 4.4f, 4.7f);
        Press(H.Forward, V.Down, false);
        Frames(5);
        Assert.Equal(new[] { 0, 3 }, m_listState);
        // While in state 3 the capsule is 0.5 high, low enough for the 0.8 gap; afterwards it is
        // 1.4.
        Assert.Equal(0.5f, Capsule.height);
        // Running out from under the box returns the state to 0 and carries x to 5.5 to 6.5, past
        // the box's far edge at 5.2.
        Press(H.FForward, V.Front, true);
        Frames(30);
        Assert.Equal(new[] { 0, 3, 0 }, m_listState);
        Assert.InRange(Pos.x, 5.5f, 6.5f);

        // A 120 downward drag on a run button.
        Drag(H.FForward, V.Front, -120);
        Frames(23);
        // During the slide speed rises above the run's 5, to 5.5 to 7.
        Assert.InRange(m_pAnim.GetFloat("MoveSpeed"), 5.5f, 7f);
        Frames(3);
        // The slide shows as a second 3 in the list, and the capsule is back at 1.4 after it.
        Assert.Equal(new[] { 0, 3, 0, 3, 0 }, m_listState);
        Assert.Equal(1.4f, Capsule.height);
        Assert.Contains("Fx13", m_listSound);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PauseFreezesAMoveStoneCarriesThePlayerAndStageClearStopsIt()
    {
        Field(4.5f);
        Press(H.FForward, V.Front, true);
        Frames(10);
        // While paused x must not change at all and the animator reports inPlayback.
        MainSystem._isPause = true;
        float x = Pos.x;
        Frames(10);
        Assert.Equal(x, Pos.x);
        Assert.True(m_pAnim.inPlayback);
        MainSystem._isPause = false;
        Frames(5);
        // Once unpaused the player gains more than 0.2 in five frames.
        Assert.True(Pos.x > x + 0.2f);
        Press(H.FForward, V.Front, false);

        // The stone spans y 0.2 to 0.7, and the player is placed on its top at y 0.7.
        GameObject stone = Box("MoveStone", new Vector3(8, Floor + 0.25f, 1), new Vector3(2, 0.5f, 2));
        m_pPlayer.transform.position = new Vector3(8, Floor + 0.5f, 1);
        Frames(3);
        // Standing on a MoveStone makes the stone the player's parent.
        Assert.Same(stone.transform, m_pPlayer.transform.parent);
        // Ten 0.05 steps move the stone 0.5, carrying the player from 8 to 8.5.
        for (int i = 0; i < 10; i++)
        {
            stone.transform.position += new Vector3(0.05f, 0, 0);
            Frames(1);
        }
        Assert.Equal(8.5f, Pos.x, 3);
        // Walking back off the stone clears the parent and the player drops to the floor.
        Press(H.FBack, V.Front, true);
        Frames(40);
        Assert.Null(m_pPlayer.transform.parent);
        Assert.Equal(Floor, Pos.y, 3);

        // On stage clear the button's collider turns off, state becomes Victory and the player
        // turns to face -z, with x held to two decimals.
        MainSystem._stageClear = true;
        x = Pos.x;
        Frames(2);
        Assert.False(Btn(H.FBack, V.Front).GetComponent<BoxCollider2D>().enabled);
        Assert.Equal((int)Player_Jump.AnimState.Victory, m_pAnim.GetInteger("AnimState"));
        Assert.True(m_pPlayer.transform.forward.z < -0.99f);
        Assert.Equal(x, Pos.x, 2);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CameraFollowsThePlayerAndTheHudKeepsUp()
    {
        // On a 2400 by 1080 screen the in-game camera gets the middle 0.8 of the width and the
        // scissor camera's clone the left 0.1.
        EngineHost.SetScreen(2400, 1080);
        Field(4.5f);
        Camera c = MainSystem.m_pInGameCamara;
        Transform cam = c.transform;
        GameObject scissor = Go("BackScissor");
        scissor.AddComponent<Camera>();
        c.gameObject.AddComponent<MyCameraSeting>().m_objBackScissor = scissor;
        GameObject emotion = GameObject.Find("EmotionIcon");
        UISprite img = emotion.GetComponent<UISprite>();
        UI_PlayerEmotion icon = emotion.GetComponent<UI_PlayerEmotion>();
        Transform sign = Go("Sign").AddComponent<BillBoard>().transform;
        MyCamera follow = Go("Follow").AddComponent<MyCamera>();
        follow.m_target = m_pPlayer;
        Frames(1);
        Assert.Equal(new Rect(0.1f, 0, 0.8f, 1), c.rect);
        // The scissor object is looked up by its clone name.
        Assert.Equal(new Rect(0, 0, 0.1f, 1), GameObject.Find("BackScissor(Clone)").GetComponent<Camera>().rect);

        Press(H.FForward, V.Front, true);
        Frames(40);
        // Icon position while running, compared later with its position after stopping.
        Vector3 moving = icon.transform.position;
        Press(H.FForward, V.Front, false);
        Frames(60);
        // After 60 frames to settle the camera sits 2 up and 8 back from the player with a 10
        // degree pitch; the billboard copies that rotation and MyCamera's object sits on its
        // target.
        Assert.True(Vector3.Distance(Pos + new Vector3(0, 2, -8), cam.position) < 0.05f);
        Assert.True(cam.rotation == Quaternion.Euler(10, 0, 0));
        Assert.True(sign.rotation == cam.rotation);
        Assert.Equal(Pos, follow.transform.position);
        Assert.True(icon.transform.position.x < moving.x);
        // The emotion icon stays hidden until TalkIcon shows it with the note sprite.
        Assert.Equal(0f, img.alpha);
        icon.TalkIcon(true, "KeyItem");
        Assert.Equal(1f, img.alpha);
        Assert.Equal("UI_ICON_NOTE", img.spriteName);
        // Battle mode disables the camera's CameraMove.
        GameObject.Find("Manager").GetComponent<TouchManager>().setBattle(true);
        Assert.False(c.GetComponent<CameraMove>().enabled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LobbyTapOnTheFloorWalksTheModelThereThenItDances()
    {
        // Builds its own scene: a 20 by 20 floor with its top at y 0, an untagged unit box at (-3,
        // 0.5, 3) and a Player-tagged Cat whose Animator sits on a child.
        Manager_Sound.getInstance.Load();
        Box("FloorCol", new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));
        Box("Untagged", new Vector3(-3, 0.5f, 3), Vector3.one);
        m_pPlayer = Go("Cat");
        m_pPlayer.tag = "Player";
        m_pAnim = Go("Model", m_pPlayer.transform).AddComponent<Animator>();
        Camera c = MainCamera(new Vector3(0, 5, -10));
        c.transform.LookAt(Vector3.zero);
        LobbyTouch touch = Go("Touch").AddComponent<LobbyTouch>();
        touch._moveSpeed = 4;
        touch._rotSpeed = 10;
        Vector3 target = new Vector3(3, 0, 2);
        // The mouse is placed at the target's screen point, so the tap resolves to the floor point
        // (3, 0, 2).
        EngineHost.SetMouse(c.WorldToScreenPoint(target));
        EngineHost.Send(touch.gameObject, "OnPress", false);
        Frames(25);
        Assert.InRange(m_pAnim.GetFloat("MoveSpeed"), 3f, 4f);
        // The model faces along the direction from the origin to the target.
        Assert.True(Vector3.Dot(m_pPlayer.transform.forward, target.normalized) > 0.95f);
        Frames(30);
        Assert.True(Vector3.Distance(Pos, target) <= 0.1f);
        Assert.Contains("Fx15", m_listSound);

        // The second tap is aimed at the box's top edge rather than the floor; the cat stays at
        // the first target, goes to state 1 and turns to face -z.
        EngineHost.SetMouse(c.WorldToScreenPoint(new Vector3(-3, 1, 2.5f)));
        EngineHost.Send(touch.gameObject, "OnPress", false);
        Frames(80);
        Assert.True(Vector3.Distance(Pos, target) <= 0.1f);
        Assert.Equal(new[] { 0, 1 }, m_listState);
        Assert.True(m_pPlayer.transform.forward.z < -0.99f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ADragPastTheRangeEitherWayCallsBackOnceAndStartsOver()
    {
        InputController zone = Go("rightMid").AddComponent<InputController>();
        List<eANI_DIR_PARAM> drags = new List<eANI_DIR_PARAM>();
        zone.Init(d => drags.Add(d), (d, down) => { }, eInput_Direction.RIGHT_MID);
        // -310 gives DN and the sum starts over; -10 and -10 leave it at -20; 330 brings it to 310
        // and gives UP; the final 10 leaves 10 and gives nothing.
        foreach (float dy in new[] { -310f, -10f, -10f, 330f, 10f })
            EngineHost.Send(zone.gameObject, "OnDrag", new Vector2(0, dy));
        Assert.Equal(new[] { eANI_DIR_PARAM.DN, eANI_DIR_PARAM.UP }, drags);
    }

    [Fact]
    public void TouchZonesDriveTheOtherPlayerControllers()
    {
        // A floor 40 long with its top at y 0.
        Box("BG_Floor", new Vector3(0, -0.5f, 1), new Vector3(40, 1, 2));
        string[] field = { "rightUp", "rightMid", "rightDown", "leftUp", "leftMid", "leftDown" };
        InputController[] zone = new InputController[6];
        for (int i = 0; i < 6; i++) zone[i] = Go(field[i]).AddComponent<InputController>();
        m_pPlayer = Go("Ocr");
        m_pPlayer.AddComponent<CapsuleCollider>();
        m_pAnim = m_pPlayer.AddComponent<Animator>();
        PlayerController_Ocr ocr = m_pPlayer.AddComponent<PlayerController_Ocr>();
        // Each zone goes into the controller's public field of the same name, by reflection.
        for (int i = 0; i < 6; i++) typeof(PlayerController_Ocr).GetField(field[i]).SetValue(ocr, zone[i]);
        Frames(1);
        EngineHost.Send(zone[1].gameObject, "OnPress", true);
        Frames(30);
        // Holding rightMid for 30 frames walks the Ocr player to about x 1.5.
        Assert.Equal(1.5f, Pos.x, 1);
        // A -310 drag then release gives states 0, 1, 3, 4, 0, a top between 2 and 3, and a
        // landing back at y 0.
        EngineHost.Send(zone[1].gameObject, "OnDrag", new Vector2(0, -310));
        EngineHost.Send(zone[1].gameObject, "OnPress", false);
        Frames(40);
        Assert.Equal(new[] { 0, 1, 3, 4, 0 }, m_listState);
        Assert.InRange(m_fTop, 2f, 3f);
        Assert.Equal(0f, Pos.y, 3);
        // A wall ahead, its face 0.5 past the player's front, stops the jump's sideways step there.
        float x = Pos.x;
        // The wall spans x + 1.0 to x + 1.4.
        Box("BG_Wall", new Vector3(x + 1.2f, 4, 1), new Vector3(0.4f, 10, 2));
        EngineHost.Send(zone[1].gameObject, "OnDrag", new Vector2(0, -310));
        EngineHost.Send(zone[1].gameObject, "OnPress", false);
        Frames(40);
        // The sideways step is cut to 0.3 to 0.51, and the player still lands at y 0.
        Assert.InRange(Pos.x - x, 0.3f, 0.51f);
        Assert.Equal(0f, Pos.y, 3);

        m_pPlayer = Go("Cs");
        // The Cs player gets a Rigidbody with drag 5 and a capsule from y 0 to 1.5 standing on the
        // floor.
        m_pPlayer.AddComponent<Rigidbody>().drag = 5;
        CapsuleCollider cap = m_pPlayer.AddComponent<CapsuleCollider>();
        cap.center = new Vector3(0, 0.75f, 0);
        cap.height = 1.5f;
        m_pAnim = m_pPlayer.AddComponent<Animator>();
        // The list restarts so it holds only the second controller's states.
        m_listState.Clear();
        CsPlayer cs = m_pPlayer.AddComponent<CsPlayer>();
        for (int i = 0; i < 6; i++) typeof(CsPlayer).GetField(field[i]).SetValue(cs, zone[i]);
        Frames(1);
        // Zone 4 is leftMid; holding it walks the player left to between -2 and -1.
        EngineHost.Send(zone[4].gameObject, "OnPress", true);
        Frames(30);
        Assert.InRange(Pos.x, -2f, -1f);
        EngineHost.Send(zone[4].gameObject, "OnDrag", new Vector2(0, -310));
        EngineHost.Send(zone[4].gameObject, "OnPress", false);
        x = Pos.x;
        Frames(40);
        // The same drag moves it more than 1 further left and gives state 5, where the Ocr went
        // through 3 and 4.
        Assert.True(Pos.x < x - 1f);
        Assert.Equal(new[] { 0, 1, 5, 0 }, m_listState);
        Assert.Empty(EngineHost.Exceptions);
    }
}
