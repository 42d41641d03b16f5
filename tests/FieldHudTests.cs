/*
 * Plays the field HUD through button clicks, key presses and frame steps: pause and sound toggles,
 * the minimap, the Escape popups and the shop. Field boots, loads a stage and moves the left and
 * right button groups to x of -5 and 5 so their slide can be measured; Escape holds the key for
 * one frame and releases it for the next. A popup or map is checked gone with == null, which holds
 * for a destroyed Unity object even while the reference is kept.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FieldHudTests : World
{
    /// <summary>
    /// The stage's UI_StageScene, used to enter and leave battle directly.
    /// </summary>
    UI_StageScene m_pHud;
    Transform m_pLeft, m_pRight;

    static GameObject Find(string name) { return GameObject.Find(name); }
    static void Tap(string path) { EngineHost.Send(Find(path), "OnClick"); }

    static void Escape()
    {
        // The key is down for one stepped frame and up for the next, so each call counts as one
        // press.
        EngineHost.SetKey(KeyCode.Escape, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.Escape, false);
        EngineHost.Step();
    }

    /// <summary>Boots and loads the stage through the game's own calls; its side buttons stand apart.</summary>
    void Field(int stage)
    {
        Boot();
        Stages.Load(stage);
        m_pHud = Find("UI Root").GetComponent<UI_StageScene>();
        m_pLeft = Find("LeftButtons").transform;
        m_pRight = Find("RightButtons").transform;
        m_pLeft.position = new Vector3(-5f, 1f, 0f);
        m_pRight.position = new Vector3(5f, 1f, 0f);
    }

    /// <summary>
    /// The effect source is on the sound manager's Effect child; the music source is on the manager
    /// itself.
    /// </summary>
    static AudioSource Effect() { return Manager_Sound.getInstance.transform.FindChild("Effect").GetComponent<AudioSource>(); }

    [Fact]
    public void PauseSetsTheFlagTogglesBothSoundsWithTheirMuteMarksAndResumesOnTheSameScreen()
    {
        Field(2);
        Tap("PauseBtn");
        Assert.True(MainSystem._isPause);
        GameObject pause = Find("Pause(Clone)");
        UISprite fxMute = pause.transform.Find("Image/Buttons/Fx_Btn/mute").GetComponent<UISprite>();
        UISprite bgmMute = pause.transform.Find("Image/Buttons/BGM_Btn/mute").GetComponent<UISprite>();
        // Neither mute mark shows while both sounds are on.
        Assert.False(fxMute.enabled || bgmMute.enabled);

        Tap("Fx_Btn");
        // Fx_Btn turns effects off, mutes their source and shows only its own mark.
        Assert.True(!INI.m_bSFXPlay && Effect().mute && fxMute.enabled);
        Assert.False(bgmMute.enabled);
        Tap("BGM_Btn");
        Assert.True(!INI.m_bBGMPlay && Manager_Sound.getInstance.GetComponent<AudioSource>().mute && bgmMute.enabled);

        Tap("Resume_Btn");
        Assert.False(MainSystem._isPause);
        // Resume clears the pause and hides the Image panel rather than destroying the popup.
        Assert.False(pause.transform.Find("Image").gameObject.activeSelf);

        Tap("PauseBtn");
        // Pausing again reuses the same popup, and the sounds keep the state set before.
        Assert.Same(pause, Find("Pause(Clone)"));
        Assert.True(MainSystem._isPause && pause.transform.Find("Image").gameObject.activeSelf);
        Tap("Fx_Btn");
        // Fx_Btn now turns effects back on while the music stays muted.
        Assert.True(INI.m_bSFXPlay && !Effect().mute && !fxMute.enabled && bgmMute.enabled);

        Tap("OptionBtn");
        Assert.NotNull(Find("Option(Clone)"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MiniMapSlidesTheButtonsOutPlacesTheMarkersAndClosesByItsExitOrByBattle()
    {
        Field(3);
        // The map is the grid in 1.5-unit cells; the player stands still at its centre.
        Vector2 size = new Vector2(MainSystem._widthNum, MainSystem._heightNum) * 1.5f;
        Transform player = MainSystem.m_pFieldPlayer.transform;
        player.GetComponent<PlayerDecision>().enabled = false;
        player.position = new Vector3(size.x / 2, size.y / 2 - 0.55f, 1f);
        Tap("mapUI");
        Assert.Same(Manager_Sound.getInstance.m_pClip[18], Effect().lastOneShot);
        UITexture map = Find("MiniMap(Clone)").GetComponentInChildren<UITexture>();
        Assert.Equal(0f, map.alpha);
        // The map fades in from alpha 0 to 1 within 30 frames.
        Assert.True(EngineHost.RunUntil(() => map.alpha == 1f, 30));
        // The left group slides left by more than 0.7, and the right group right by the same
        // amount.
        float moved = -5f - m_pLeft.position.x;
        Assert.True(moved > 0.7f);
        Assert.Equal(5f + moved, m_pRight.position.x, 4);

        // The blank stage image (64x64) is within the 1100x600 limit: kept, framed 2.5% larger, exit at its corner.
        Assert.Equal("Stage_3", map.mainTexture.name);
        // 64 * 1.025 = 65.6, so the frame is 65 on each side.
        Assert.Equal(new[] { 64, 64, 65, 65 }, new[] { map.width, map.height, map.transform.Find("Frame").GetComponent<UISprite>().width, map.transform.Find("Frame").GetComponent<UISprite>().height });
        // Exit sits at half the size, (32,32), the top-right corner.
        Assert.Equal(new Vector3(32f, 32f, 0f), map.transform.Find("Exit").localPosition);
        Transform marker = map.transform.Find("Player");
        // With the player at the map's centre the marker is at (0,10).
        Assert.Equal(new Vector3(0f, 10f, 0f), marker.localPosition);
        player.position = new Vector3(size.x, size.y - 0.55f, 1f);
        EngineHost.Step();
        // Moving to the far corner moves the marker by half the texture, 32, on each axis: (32, 10
        // + 32).
        Assert.Equal(32f, marker.localPosition.x, 3);
        Assert.Equal(42f, marker.localPosition.y, 3);

        // The exit fades the map out and puts both button groups back where Field placed them.
        EngineHost.Send(map.transform.Find("Exit").gameObject, "OnClick");
        Assert.True(EngineHost.RunUntil(() => map == null, 30));
        Assert.Equal(new Vector3(-5f, 1f, 0f), m_pLeft.position);
        Assert.Equal(new Vector3(5f, 1f, 0f), m_pRight.position);

        // A battle closes the open map; the next tap opens a new one.
        Tap("mapUI");
        map = Find("MiniMap(Clone)").GetComponentInChildren<UITexture>();
        Assert.True(EngineHost.RunUntil(() => map.alpha == 1f, 30));
        UIButton mapBtn = Find("mapUI").GetComponent<UIButton>();
        // setBattle(true) with minimapClose disables the map button and hides UIs, and the map
        // closes within 30 frames.
        m_pHud.setBattle(true);
        m_pHud.minimapClose();
        Assert.False(mapBtn.isEnabled);
        Assert.False(Find("UI Root").transform.Find("UIs").gameObject.activeSelf);
        Assert.True(EngineHost.RunUntil(() => map == null, 30));
        m_pHud.setBattle(false);
        Assert.True(mapBtn.isEnabled);
        Tap("mapUI");
        map = Find("MiniMap(Clone)").GetComponentInChildren<UITexture>();
        // After the battle the map button works again, and a new map starts from alpha 0.
        Assert.Equal(0f, map.alpha);
        Assert.True(EngineHost.RunUntil(() => map.alpha == 1f, 30));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EscapeInAStageOpensTheReturnPopupWhoseYesGoesToMainOnceStageOneIsCleared()
    {
        Field(2);
        Escape();
        GameObject popup = Find("ReturnPopup(Clone)");
        Assert.Equal("KR Back to the lobby?", popup.GetComponentInChildren<UILabel>().text);
        GameObject yes = popup.transform.Find("PopupImg/YesBtn").gameObject;
        // With stage 1 not cleared Yes is disabled, so its click leaves the popup open and the
        // next Escape closes it.
        Assert.False(yes.GetComponent<UIButton>().isEnabled);
        EngineHost.Send(yes, "OnClick");
        Escape();
        Assert.True(popup == null);

        // A best time on stage 1 counts as cleared.
        MainSystem.m_pAcount.m_pListStageClear[1].BestTime = 30f;
        Escape();
        popup = Find("ReturnPopup(Clone)");
        // No closes the popup by the next frame.
        EngineHost.Send(popup.transform.Find("PopupImg/NoBtn").gameObject, "OnClick");
        EngineHost.Step();
        Assert.True(popup == null);
        Escape();
        // Even mid-battle, Yes reaches the main scene within 60 frames, clears the battle flag and
        // plays clip 0.
        MainSystem._isBattle = true;
        Tap("YesBtn");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == INI._sMainScene, 60));
        Assert.False(MainSystem._isBattle);
        Assert.Same(Manager_Sound.getInstance.m_pClip[0], Manager_Sound.getInstance.GetComponent<AudioSource>().clip);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EscapeOutsideAStageAsksToQuitAndInOneClosesTheTopPopup()
    {
        Boot();
        // The lobby (no stage chosen), loaded as the title's tap does.
        Manager_SceneLoad.getInstance.SceneLoadAsync(INI._sMainScene, LoadSceneMode.Single);
        // The lobby counts as entered once it is the active scene and the loading sprite has faded
        // to alpha 0, within 120 frames.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == INI._sMainScene && UI_Loading.getInstance.GetComponent<UISprite>().alpha == 0, 120));
        // Outside a stage Escape asks to quit, and no return popup opens.
        Escape();
        GameObject quit = Find("ClosePopup(Clone)");
        Assert.Equal("KR Quit the game?", quit.GetComponentInChildren<UILabel>().text);
        Assert.Null(Find("ReturnPopup(Clone)"));
        Tap("NoBtn");
        EngineHost.Step();
        Assert.True(quit == null);

        Stages.Load(2);
        Tap("PauseBtn");
        Tap("End_Btn");
        // From the pause menu, End_Btn opens the quit popup over the pause.
        quit = Find("ClosePopup(Clone)");
        // Escape closes only the top popup: the first shuts the quit popup with the pause still
        // on, and the second ends the pause, with no return popup opened.
        Escape();
        Assert.True(quit == null);
        Assert.True(MainSystem._isPause);
        Escape();
        Assert.False(MainSystem._isPause);
        Assert.Null(Find("ReturnPopup(Clone)"));
        Tap("PauseBtn");
        Tap("End_Btn");
        // Yes in the quit popup sets EngineHost's quit request.
        Tap("YesBtn");
        Assert.True(EngineHost.QuitRequested);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ShopShowsTheFirstCatOnOpeningThenBuysAndUpgradesATappedCatUntilGoldRunsOut()
    {
        Field(2);
        MainSystem.m_pAcount.money = 5;
        Tap("InvenBtn");
        // Two frames are stepped after opening before the shop is read.
        EngineHost.Step(2);
        Transform inven = Find("UI_Inven").transform.Find("Inven");
        Transform scroll = inven.Find("Scroll");
        Assert.Equal(new[] { "NPC_2", "NPC_3", "NPC_4", "NPC_5" }, System.Array.ConvertAll(scroll.GetComponentsInChildren<UIButton>(), b => b.name));
        Assert.Equal("KR Cats", inven.Find("BackGround/Text").GetComponent<UILabel>().text);
        // The first cat is shown, not bought; Upgrade on it, not owned, takes no gold.
        EngineHost.Send(inven.Find("UpgradeBtn").gameObject, "OnClick");
        Assert.Empty(MainSystem.m_pAcount.m_ListCats);
        Assert.Equal(new[] { "5", "LV 1" }, new[] { inven.Find("Gold/Label").GetComponent<UILabel>().text, inven.Find("Info/SkillLevel").GetComponent<UILabel>().text });

        // Tapping NPC_3 buys it for 2 gold, 5 to 3, and hides its exclamation mark.
        EngineHost.Send(scroll.Find("NPC_3").gameObject, "OnClick");
        Assert.False(scroll.Find("NPC_3/Exclamation").gameObject.activeSelf);
        Assert.Equal(3, MainSystem.m_pAcount.money);
        // The upgrade costs 2 more, 3 to 1, and shows level 2 with its skill image; a frame later
        // one Animator model sits at CreatePos.
        EngineHost.Send(inven.Find("UpgradeBtn").gameObject, "OnClick");
        Assert.Equal(2, MainSystem.m_pAcount.m_ListCats.Find(c => c.ID == 3).Level);
        Assert.Equal("LV 2", inven.Find("Info/SkillLevel").GetComponent<UILabel>().text);
        Assert.Equal("UI_SKILL_TEAM-HEAL", inven.Find("Info/SkillImg").GetComponent<UISprite>().spriteName);
        EngineHost.Step();
        Assert.Single(inven.Find("Info/CreatePos").GetComponentsInChildren<Animator>());

        // One gold left: no upgrade; the popup says so and its button shuts it.
        EngineHost.Send(inven.Find("UpgradeBtn").gameObject, "OnClick");
        Assert.Equal(2, MainSystem.m_pAcount.m_ListCats.Find(c => c.ID == 3).Level);
        Assert.Equal(1, MainSystem.m_pAcount.money);
        GameObject popup = Find("m_objPopup");
        Assert.Equal("KR No money", popup.transform.Find("BackGround/Title").GetComponent<UILabel>().text);
        EngineHost.Send(popup.transform.Find("LackCost").gameObject, "OnClick");
        EngineHost.Step();
        Assert.True(popup == null);
        // At the level table's last level (5) Upgrade takes no more gold.
        MainSystem.m_pAcount.money = 10;
        // Levels 2 to 5 take three upgrades at 2 gold each, 10 - 6 = 4, and the fourth click takes
        // nothing.
        for (int i = 0; i < 4; i++) EngineHost.Send(inven.Find("UpgradeBtn").gameObject, "OnClick");
        Assert.Equal((5, 4), (MainSystem.m_pAcount.m_ListCats.Find(c => c.ID == 3).Level, MainSystem.m_pAcount.money));

        // The STORY tab relabels the panel and hides Upgrade.
        EngineHost.Send(inven.Find("STORY").gameObject, "OnClick");
        Assert.Equal("KR Story", inven.Find("BackGround/Text").GetComponent<UILabel>().text);
        Assert.False(inven.Find("UpgradeBtn").gameObject.activeSelf);

        // The return button closes the shop and takes it off the Escape stack.
        EngineHost.Send(inven.Find("ReturnBtn").gameObject, "OnClick");
        EngineHost.Step();
        Assert.True(inven == null);
        // With the shop off the Escape stack, Escape opens the return popup.
        Escape();
        Assert.NotNull(Find("ReturnPopup(Clone)"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
