/*
 * Plays through stage starts and clears with the UI. Tests load a stage and close story popups
 * with EndStory; Clear picks up the key, waits for the timer text, walks into the door and waits
 * for the StageClear panel. Tap sends OnClick and steps one frame so the handler's follow-up UI
 * exists before the next lookup. Money, stars, best times and owned cats are read back from
 * MainSystem's account, and one test reboots from LogoScene to check they were saved.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageClearTests : World
{
    static GameObject Obj(string name) { return GameObject.Find("CreateScene_" + MainSystem.m_iSelectSceneID + "/Layer_Object/" + name); }
    static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }

    static void Tap(string path)
    {
        EngineHost.Send(GameObject.Find(path), "OnClick");
        EngineHost.Step(1);
    }

    // Taps the story popup until it closes.
    static void EndStory()
    {
        // Five taps bound the loop, so a popup that never closes fails the assert below instead of
        // hanging the test.
        for (int i = 0; i < 5 && GameObject.Find("UI_Popup_Story(Clone)") != null; i++) Tap("UI_Popup_Story(Clone)/Collider");
        Assert.False(MainSystem._isStory);
    }

    // Picks the key, waits until the timer shows the time (if given), enters the door and opens the clear panel.
    static void Clear(string time)
    {
        EndStory();
        Collider player = GameObject.Find("Player").GetComponent<Collider>();
        EngineHost.Send(Obj("Key"), "OnTriggerEnter", player);
        Assert.True(EngineHost.RunUntil(() => MainSystem.m_pAcount.m_bStagePassKey, 30));
        Assert.True(time == null || EngineHost.RunUntil(() => Text("UI Root/TimeAttack") == time, 1000));
        EngineHost.Send(Obj("Door"), "OnTriggerEnter", player);
        // The door sets _stageClear at once; the clear story then plays before the panel appears.
        Assert.True(MainSystem._stageClear);
        EndStory();
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("StageClear(Clone)") != null, 40));
        // Clearing uses up the pass key.
        Assert.False(MainSystem.m_pAcount.m_bStagePassKey);
    }

    [Fact]
    public void StageStartShowsNumberStoryOpeningOrAlarmBoardsAndMask()
    {
        Boot();
        // State left from an earlier run: item 1001, a set pass key and a pending reward; loading
        // must clear the last two.
        MainSystem.m_pAcount.InsertItem(1001);
        MainSystem.m_pAcount.m_bStagePassKey = true;
        MainSystem.m_pListStageClear_Reword.Add(new ItemData());
        // The builder adds a head bone to the player so the mask found below has a place to
        // attach.
        EngineHost.BuildScene = s => { Stages.Build(s); if (s == INI._sStageScene) Stages.Make("Player/Bip001 Head"); };
        Stages.Load(1);
        // The default language gives the KR text; switching to EN and reloading the texts rewrites
        // the label in place.
        Assert.Equal("KR Stage 1", Text("UI Root/StageNumber"));
        MainSystem._curLanguage = (int)Language.EN;
        TextReload.GetIns.Reload();
        Assert.Equal("Stage 1", Text("UI Root/StageNumber"));
        Assert.Empty(MainSystem.m_pListStageClear_Reword);
        Assert.False(MainSystem.m_pAcount.m_bStagePassKey);
        Assert.NotNull(GameObject.Find("Player/Bip001 Head/Mask"));
        for (int i = 0; i < 6; i++)
            Assert.Same(Resources.Load("Images/Tutorial_KR/Tutorial_" + i), ((Material)Resources.Load("Material/board_" + i)).mainTexture);
        Assert.True(MainSystem._isStory);
        Assert.Equal("KR Where am I?", Text("UI_Popup_Story(Clone)/ContentsLabel"));
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("Opening(Clone)") != null, 40));

        EndStory();
        Stages.Load(2);
        // Stage 2 shows the clear alarm instead of the opening and the story; its text is English
        // because the language was switched above.
        Assert.Equal("Find the key and reach the door.", Text("ClearAlarm(Clone)/Label"));
        Assert.Null(GameObject.Find("Opening(Clone)"));
        Assert.Null(GameObject.Find("UI_Popup_Story(Clone)"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TimerCountsOnlyInFreePlayAndTheBarDrainsThroughTheTiers()
    {
        Boot();
        Stage_Table.Getins.pDic[2].RewardTime = 2;   // tiers end at 2, 3 and 4 s
        // Paused during the load so no time is counted before the unpause.
        MainSystem._isPause = true;
        Stages.Load(2);
        UIProgressBar bar = GameObject.Find("UI Root/TimeAttack/Fill").GetComponent<UIProgressBar>();
        MainSystem._isPause = false;
        EngineHost.Step(45);
        // 45 frames are 1.5 s, shown as 00:01 because seconds are truncated.
        Assert.Equal("00:01", Text("UI Root/TimeAttack"));
        Assert.Equal(0.7375f, bar.value, 3);
        // Each flag alone stops the timer for 30 frames, so these 120 frames add nothing to the
        // text or the bar.
        foreach (Action<bool> stop in new Action<bool>[] { b => MainSystem._isPause = b, b => MainSystem._isStory = b, b => MainSystem._isBattle = b, b => MainSystem._stageClear = b })
        {
            stop(true);
            EngineHost.Step(30);
            stop(false);
        }
        Assert.Equal("00:01", Text("UI Root/TimeAttack"));
        Assert.Equal(0.7375f, bar.value, 3);
        EngineHost.Step(30);
        Assert.Equal(0.5f, bar.value, 3);
        EngineHost.Step(30);
        Assert.Equal(0.175f, bar.value, 3);
        // Counted frames are 45 + 30 + 30 + 1860 = 1965, which is 65.5 s, shown as 01:05; by then
        // the bar is empty, long past the last tier.
        EngineHost.Step(1860);
        Assert.Equal("01:05", Text("UI Root/TimeAttack"));
        Assert.Equal(0f, bar.value);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Tiers under 10, 15 and 20 s; each replay goes through the panel's Replay button.
    [Fact]
    public void ClearsUnderEachTierPayStarsOncePerTierAndKeepTheBestTime()
    {
        Boot();
        Stage_Table.Getins.pDic[1].RewardTime = 10;
        Stages.Load(1);
        int money = 0;
        // first clear: first-clear and one-star coins; then the two-star and three-star coins once each; every clear
        // adds the stage's reward coin
        foreach (var run in new[] { Tuple.Create("00:17", "★☆☆", 3), Tuple.Create("00:12", "★★☆", 4), Tuple.Create("00:21", "☆☆☆", 1), Tuple.Create("00:08", "★★★", 6) })
        {
            // The first run follows the load; each later run restarts through Replay and waits for
            // the panel to close and the door to be rebuilt.
            if (run.Item1 != "00:17")
            {
                Tap("StageClear(Clone)/Image/Replay");
                Assert.True(EngineHost.RunUntil(() => GameObject.Find("StageClear(Clone)") == null && Obj("Door") != null, 200));
                Assert.False(MainSystem._stageClear);
            }
            Clear(run.Item1);
            // Coins add up across the runs, 3 + 4 + 1 + 6 = 14, the total checked again after the
            // reboot.
            money += run.Item3;
            Assert.Equal(run.Item2, MainSystem._sStar);
            Assert.Equal(money, MainSystem.m_pAcount.money);
            Assert.Equal("X " + run.Item3, Text("StageClear(Clone)/Scroll View/Res(Clone)/Count"));
            Assert.Equal(run.Item1, Text("StageClear(Clone)/Image/Text/Time"));
            Assert.Equal("KR Clear time", Text("StageClear(Clone)/Image/Text/cleartime_Text"));
            for (int i = 0; i < 3; i++)
                Assert.Equal(run.Item2[i] == '★' ? "UI_ICON_STAR_ON" : "UI_ICON_STAR_OFF", GameObject.Find("StageClear(Clone)/Image/Stars/Star" + i).GetComponent<UISprite>().spriteName);
        }
        // The stage's UI Root panel is hidden while the clear panel is shown.
        Assert.Equal(0f, GameObject.Find("UI Root").GetComponent<UIPanel>().alpha);
        Assert.Empty(EngineHost.Exceptions);

        // Rebooting from LogoScene reloads the saved account, so money, the best time of the
        // fastest run (8 s) and the cats must all have been saved.
        EngineHost.Reset("LogoScene");
        Boot();
        Assert.Equal(14, MainSystem.m_pAcount.money);
        Assert.InRange(MainSystem.m_pAcount.m_pListStageClear[1].BestTime, 8f, 8.1f);
        Assert.Equal(2, Assert.Single(MainSystem.m_pAcount.m_ListCats).ID);
    }

    [Fact]
    public void NextStageRefusesOrBuysTheLockedStageAndReturnMainGoesToTheLobby()
    {
        Boot();
        Stages.Load(1);
        Clear(null);
        // Nine is one short of stage 2's price: the purchase below spends 10 and leaves 0.
        MainSystem.m_pAcount.money = 9;
        Tap("StageClear(Clone)/Image/NextStage");
        Assert.Equal("KR Not enough money.", Text("2/PopupImg/MainText/Text"));
        Tap("2/PopupImg/YesBtn");
        // Yes on the refusal only closes the popup named 2.
        Assert.Null(GameObject.Find("2"));

        MainSystem.m_pAcount.money = 10;
        Tap("StageClear(Clone)/Image/NextStage");
        Assert.Equal("KR Buy this stage?", Text("2/PopupImg/MainText/Text"));
        Tap("2/PopupImg/YesBtn");
        Assert.Equal(0, MainSystem.m_pAcount.money);
        Assert.True(EngineHost.RunUntil(() => Obj("Door") != null && GameObject.Find("CreateScene_2") != null, 200));
        // The purchase is recorded by the time stage 2 is built.
        Assert.True(MainSystem.m_pAcount.m_pListStageClear[2].Buy);

        Clear(null);
        Tap("StageClear(Clone)/Image/ReturnMain");
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == INI._sMainScene, 100));
        // Returning to the lobby resets the clear flag.
        Assert.False(MainSystem._stageClear);
        Assert.Empty(EngineHost.Exceptions);
    }
}
