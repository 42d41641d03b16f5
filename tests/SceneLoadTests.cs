/*
 * Drives the scene loader end to end. BootToTitle installs a scene builder that gives the title a
 * touch button wired to StartGame. Each test then taps that button or calls Manager_SceneLoad
 * directly, steps frames and reads the active scene, the fade sprite's alpha and the loading bar's
 * alpha. The frame budgets passed to RunUntil pin the timing, so a slower fade or load fails them.
 * Every test ends by checking that the engine host caught no exceptions.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneLoadTests : World
{
    /// <summary>
    /// Set by the title branch of BootToTitle's builder; it stays null until the title scene is
    /// built.
    /// </summary>
    GameObject m_pTitle;

    // The title scene's touch button, wired to StartGame as the scene holds it; the stage scenes from Stages (MainScene
    // left empty: its lobby's own fade-out is not the loader's).
    void BootToTitle()
    {
        EngineHost.BuildScene = name =>
        {
            if (name != INI._sTitleScene) { if (name != INI._sMainScene) Stages.Build(name); return; }
            m_pTitle = Stages.Make("Touch").With<BoxCollider>().With<StartGame>();
            Stages.Make("Touch/Label").With<UILabel>();
            m_pTitle.AddComponent<UIButton>().onClick.Add(new EventDelegate(m_pTitle.GetComponent<StartGame>(), "TouchToStart"));
        };
        Boot();
        // Confirms the title was built and its label took UI table string 0 before any tap.
        Assert.Equal(UI_Table.GetIns.GetString(0), m_pTitle.GetComponentInChildren<UILabel>().text);
    }

    static float FadeAlpha() { return UI_Fade.getInstance.GetComponentInChildren<UISprite>().alpha; }

    static float BarAlpha() { return UI_Loading.getInstance.GetComponent<UISprite>().alpha; }

    [Fact]
    public void FirstTapOnFreshAccountLoadsStageOneThenBattleSceneWithTheMap()
    {
        BootToTitle();
        EngineHost.Send(m_pTitle, "OnClick");
        // The second tap checks that a repeated click starts no second load: the scene log below
        // lists each scene once.
        EngineHost.Send(m_pTitle, "OnClick");
        Assert.True(EngineHost.RunUntil(() => Manager_SceneLoad.getInstance.isLoaded(INI._sBattleScene) && BarAlpha() == 0, 120));

        Assert.Equal(1, MainSystem.m_iSelectSceneID);
        Assert.Equal(INI._sStageScene, SceneManager.GetActiveScene().name);
        foreach (string layer in System.Enum.GetNames(typeof(eTiled_Layer)))
            Assert.NotNull(GameObject.Find("CreateScene_1/" + layer));
        // Stage 1 keeps the screen dark after its load, until its door plays the opening.
        Assert.True(Manager_SceneLoad.getInstance.isEndFade());
        Assert.True(EngineHost.RunUntil(() => FadeAlpha() == 0, 30));
        // The player, set one cell above its tile, has landed on the built floor (tops at y 0.2) and stays there.
        EngineHost.Step(30);
        Assert.True(new Vector3(0, 0.2f, 1) == GameObject.Find("Player").transform.position);
        List<string> loads = EngineHost.Log.FindAll(l => l.StartsWith("[Engine] scene loaded: "));
        // 23 is the length of the log prefix, so only the scene names are left to compare.
        Assert.Equal("TitleScene StageScene battleScene", string.Join(" ", loads.ConvertAll(l => l.Substring(23))));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TapWithStageOneClearedLoadsMainSceneThroughFadeAndLoadingBar()
    {
        BootToTitle();
        // A best time on stage 1 marks it cleared, which sends the tap to MainScene instead of to
        // stage 1.
        MainSystem.m_pAcount.m_pListStageClear[1].BestTime = 30;
        // Registering the button with TextReload lets the test show that the tap empties that list
        // before leaving the title.
        TextReload.GetIns._texts.Add(m_pTitle);
        EngineHost.Send(m_pTitle, "OnClick");
        Assert.Empty(TextReload.GetIns._texts);

        Assert.True(EngineHost.RunUntil(() => Manager_SceneLoad.getInstance.isEndFade(), 31));
        Assert.True(EngineHost.RunUntil(() => BarAlpha() == 1, 2));
        Assert.Equal(INI._sTitleScene, SceneManager.GetActiveScene().name);
        // The bar is shown and half full while the title is still active, so the bar appears
        // before the scene switch.
        Assert.Equal(0.5f, UI_Loading.getInstance.GetComponentInChildren<UIProgressBar>().value);

        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == INI._sMainScene, 3));
        // The new scene arrives under a fully dark screen; the bar fades out first, then the fade
        // sprite.
        Assert.Equal(1f, FadeAlpha());
        Assert.True(EngineHost.RunUntil(() => BarAlpha() == 0, 22));
        Assert.True(EngineHost.RunUntil(() => FadeAlpha() == 0, 16));
        Assert.False(Manager_SceneLoad.getInstance.isLoaded(INI._sTitleScene));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StartSceneLoadWaitsForTheFadeAndLoadsWithoutTheBar()
    {
        BootToTitle();
        Manager_SceneLoad.getInstance.StartSceneLoad(INI._sMainScene, LoadSceneMode.Single);
        // At 29 frames the fade is nearly done but the scene has not switched, because the load
        // waits for the fade to finish.
        EngineHost.Step(29);
        Assert.Equal(INI._sTitleScene, SceneManager.GetActiveScene().name);
        Assert.True(FadeAlpha() > 0.9f);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == INI._sMainScene, 3));
        Assert.True(EngineHost.RunUntil(() => FadeAlpha() == 0, 11));
        // No object named Loading exists, so this path never showed the bar.
        Assert.Null(GameObject.Find("Loading"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
