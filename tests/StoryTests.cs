/*
 * Each test builds a fresh game world and drives it through EngineHost: it taps objects by sending
 * "OnClick", advances frames, and then checks labels, which pages are active, which sound clip
 * played and the MainSystem flags. The tests cover the story popup, story requests that are
 * refused, cutscene typing and skipping, a line that ends in spaces, the stage 100 ending and
 * credits, and the event popup tweens. Every test finishes by checking that no exceptions were
 * logged. All but the last test first boot the game through the logo scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryTests : World
{
    /// <summary>
    /// The sound assertions use Assert.Same, so the exact clip object from the manager's array must
    /// be the one playing, not just an equal one.
    /// </summary>
    static AudioClip Clip(int i) { return Manager_Sound.getInstance.m_pClip[i]; }

    // The effect source keeps the last one-shot it played (an engine-internal record).
    static AudioClip LastSfx()
    {
        // Only the latest one-shot is kept, so a test must read it right after the action that
        // plays the sound.
        return Manager_Sound.getInstance.transform.FindChild("Effect").GetComponent<AudioSource>().lastOneShot;
    }

    /// <summary>
    /// If the path is missing, Find returns null and GetComponent then throws, which fails the test
    /// at that point.
    /// </summary>
    static UILabel Label(Transform root, string path) { return root.Find(path).GetComponent<UILabel>(); }

    [Fact]
    public void StoryShowsOneLinePerTapThenRunsTheCallback()
    {
        Boot();
        StoryManager.ins.Init();
        int ended = 0;
        // StartStory returns true only once Init has loaded the story table; the callback counts
        // how many times it has run.
        Assert.True(StoryManager.ins.StartStory("STAGE1_START", () => ended++));

        // The popup is found by the "(Clone)" name that Unity gives to an instantiated prefab.
        Transform popup = GameObject.Find("UI_Popup_Story(Clone)").transform;
        GameObject tap = popup.Find("Collider").gameObject;
        Assert.Equal("KR Where am I?", Label(popup, "ContentsLabel").text);
        Assert.True(popup.Find("Ing").gameObject.activeSelf);
        Assert.False(popup.Find("End").gameObject.activeSelf);
        Assert.True(MainSystem._isStory);
        Assert.False(UI_BackBtn.getInstance._canAct);
        Assert.Same(Clip(19), LastSfx());

        // Nothing is stepped between the tap and the text check, so the tap's handler must change
        // the line straight away.
        EngineHost.Send(tap, "OnClick");
        Assert.Equal("KR I must find the key.", Label(popup, "ContentsLabel").text);
        Assert.True(popup.Find("End").gameObject.activeSelf);
        Assert.False(popup.Find("Ing").gameObject.activeSelf);
        Assert.Equal(0, ended);

        EngineHost.Send(tap, "OnClick");
        // A frame is stepped because destroyed objects only go at the end of a frame; popup ==
        // null then relies on Unity's overloaded equality for destroyed objects.
        EngineHost.Step();
        Assert.Equal(1, ended);
        Assert.True(popup == null);
        Assert.False(MainSystem._isStory);
        Assert.True(UI_BackBtn.getInstance._canAct);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void UnknownKeyAndUnloadedTableAreRefused()
    {
        Boot();
        int ended = 0;
        // This call comes before Init, so no table is loaded yet; the next call after Init asks
        // for a key the table doesn't hold.
        Assert.False(StoryManager.ins.StartStory("STAGE1_START", () => ended++));
        StoryManager.ins.Init();
        Assert.False(StoryManager.ins.StartStory("STAGE2_START", () => ended++));
        // A frame is stepped so that any popup created late would exist before the check that none
        // does.
        EngineHost.Step();
        Assert.Null(GameObject.Find("UI_Popup_Story(Clone)"));
        Assert.False(MainSystem._isStory);
        Assert.Equal(0, ended);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CutsceneTypesItsLinesATapFinishesOneAndSkipRunsTheCallback()
    {
        Boot();
        GameObject cut = (GameObject)Object.Instantiate(Resources.Load("UI/CutScene/Opening"));
        int ended = 0;
        cut.GetComponent<Cutscene>().setCallbackFunc(() => ended++);
        GameObject page1 = cut.transform.Find("Page1").gameObject, page2 = cut.transform.Find("Page2").gameObject;
        Assert.True(page1.activeSelf);
        Assert.False(page2.activeSelf);
        Assert.Equal("KR Opening 1", Label(page1.transform, "Texts/Title").text);
        Assert.Equal("KR Skip", Label(cut.transform, "Skip/Label").text);

        UILabel line = Label(page1.transform, "Labels/Line");
        EngineHost.Step(10);
        string typed = line.text;
        // After 10 frames the line should be partly typed: a non-empty proper prefix of the full
        // text. The text is passed as the failure message.
        Assert.True(typed.Length > 0 && typed.Length < "KR Opening 2".Length && "KR Opening 2".StartsWith(typed), typed);
        Assert.Same(Clip(17), LastSfx());

        // A tap during typing must finish the line at once, without waiting for a frame.
        EngineHost.Send(page1, "OnClick");
        Assert.Equal("KR Opening 2", line.text);
        Assert.True(EngineHost.RunUntil(() => page2.activeSelf, 90));
        Assert.False(page1.activeSelf);

        EngineHost.Step(5);
        // Five frames are not enough to finish the second page's line, so the skip below cuts the
        // typing short.
        Assert.NotEqual("KR Opening 3", Label(page2.transform, "Labels/Line").text);
        EngineHost.Send(cut.transform.Find("Skip").gameObject, "OnClick");
        Assert.Same(Clip(19), LastSfx());
        Assert.True(EngineHost.RunUntil(() => ended == 1, 40));
        EngineHost.Step();
        Assert.True(cut == null);
        Assert.Equal(1, ended);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A page of two typed lines, the first ending in two spaces in the loaded table; a tap in the pause after it.
    [Fact]
    public void CutsceneLineEndingInSpacesEndsAndATapInItsEndPauseShowsTheNextLine()
    {
        Boot();
        TextAsset table = (TextAsset)Resources.Load("Table/UI_Table");
        // Two spaces are added to the end of the first line's text, so the typing has to finish a
        // line whose last characters are blanks.
        table.m_sText = table.m_sText.Replace("KR Opening 1,", "KR Opening 1  ,");
        UILabel one = Stages.Make("Page/Labels/One").AddComponent<UILabel>(), two = Stages.Make("Page/Labels/Two").AddComponent<UILabel>();
        GameObject page = GameObject.Find("Page");
        // The page is activated only after _textID and the tap handler are set, so whatever runs
        // when it is enabled sees both.
        page.SetActive(false);
        page.AddComponent<Cutscene_Texts>()._textID = new[] { 951, 952 };
        page.OnClick(page.GetComponent<Cutscene_Texts>(), "Touch");
        page.SetActive(true);
        Assert.True(EngineHost.RunUntil(() => one.text == "KR Opening 1  ", 90));
        // This tap lands in the pause after the first line and must still lead on to the second
        // line.
        EngineHost.Send(page, "OnClick");
        Assert.True(EngineHost.RunUntil(() => two.text == "KR Opening 2", 90));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StageHundredEndingRunsThroughTheCreditsToTheMainScene()
    {
        Boot();
        MainSystem.m_iSelectSceneID = 100;
        // What BattleManager.ResetBattle starts after a won battle on stage 100.
        new GameObject().AddComponent<BattleManager>().StartCoroutine("EndingStart");

        Assert.True(EngineHost.RunUntil(() => GameObject.Find("Ending(Clone)") != null, 60));
        Transform ending = GameObject.Find("Ending(Clone)").transform;
        Assert.True(EngineHost.RunUntil(() => ending.Find("Page3").gameObject.activeSelf, 600));
        Assert.Same(Clip(28), Manager_Sound.getInstance.GetComponent<AudioSource>().clip);

        Assert.True(EngineHost.RunUntil(() => GameObject.Find("UI_Cradit") != null, 300));
        // By the time the credits object exists, the ending object has been destroyed.
        Assert.True(ending == null);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == INI._sMainScene, 900));
        Assert.Same(Clip(0), Manager_Sound.getInstance.GetComponent<AudioSource>().clip);
        Assert.Null(GameObject.Find("UI_Cradit"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EventPopupScalesInStaysItsDelayScalesOutAndGoesWhileOpenScalingOvershoots()
    {
        // There is no Boot here; the popup and its "Image" child are built by hand.
        GameObject popup = new GameObject(), image = new GameObject(), opened = new GameObject();
        image.name = "Image";
        image.transform.parent = popup.transform;
        TweenScale ts = image.AddComponent<TweenScale>();
        ts.from = Vector3.zero;
        ts.duration = 0.3f;
        popup.AddComponent<UI_EventPopup>().Init(0.5f);
        UIEffect.getInstance.OpenScaling(opened);
        Assert.Equal(Vector3.zero, opened.transform.localScale);

        float peak = 0f;
        // While waiting for the image to reach full size, this tracks the largest x scale of the
        // opened object. The peak check below needs it above 1.1, which means the scale overshot
        // before settling.
        Assert.True(EngineHost.RunUntil(() => { peak = System.Math.Max(peak, opened.transform.localScale.x); return image.transform.localScale.x == 1f; }, 30));
        // These frames fall within the popup's 0.5 delay, so the popup must still exist at full
        // size.
        EngineHost.Step(14);
        Assert.True(popup != null && image.transform.localScale.x == 1f);
        Assert.True(peak > 1.1f, peak.ToString());
        Assert.Equal(Vector3.one, opened.transform.localScale);

        EngineHost.Step(5);
        // After five more frames the image has started scaling out, and then the popup is
        // destroyed.
        Assert.True(image.transform.localScale.x < 1f);
        Assert.True(EngineHost.RunUntil(() => popup == null, 30));
        Assert.Empty(EngineHost.Exceptions);
    }
}
