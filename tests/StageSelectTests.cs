/*
 * Drives the lobby's stage select and cat select panels through taps. OpenLobby boots, loads
 * MainScene through Lobby and keeps the lobby, stage select and cat select roots; the tests read
 * list items back as the UIButton objects under each panel's scroll view. Account changes that
 * must survive the boot are saved first or made after OpenLobby. Choosing a stage opens either a
 * buy popup named after the stage id or, when the stage can be entered, the cat select. Its Start
 * ends in AssertStageLoads, which checks the requested scene and the StageScene and battleScene
 * loads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Stages;

public class StageSelectTests : World
{
    /// <summary>
    /// Set by OpenLobby from the Scene_Main it loads.
    /// </summary>
    GameObject m_pLobby, m_pStage, m_pCat;

    // Boots, then loads MainScene with the objects Scene_Main is wired to, its two popups among them.
    void OpenLobby(params int[] cats)
    {
        Boot();
        Scene_Main main = Lobby();
        m_pLobby = main.m_UILobby;
        m_pStage = main.m_UIStageSelect;
        m_pCat = main.m_UICatSelect;
        Assert.False(m_pStage.activeSelf);
        // Owned after the lobby's start: its roaming cat models are another job.
        foreach (int id in cats) Utillity.SetCat(id);
    }

    // The shown list items (the hidden template left out).
    List<GameObject> Stages() { return Items(m_pStage, "Select/Scroll/ScrollView"); }
    List<GameObject> Cats() { return Items(m_pCat, "Root/Scroll"); }
    /// <summary>
    /// GetComponentsInChildren skips inactive objects by default, which is what leaves out the
    /// hidden template.
    /// </summary>
    static List<GameObject> Items(GameObject root, string path) { return new List<UIButton>(Obj(root, path).GetComponentsInChildren<UIButton>()).ConvertAll(b => b.gameObject); }

    static string Popup(string name) { return GameObject.Find(name + "/PopupImg/MainText/Text").GetComponent<UILabel>().text; }

    [Fact]
    public void StageSelectListsAreaStagesWithStarsAndFramesAndReturnClosesIt()
    {
        Boot();
        // Bought, with best times against RewardTime 60 (2-star limit 90, 1-star limit 120): 3, 2, 1 and 0 stars.
        float[] best = { 30, 80, 100, 150 };
        for (int i = 0; i < 4; ++i) { MainSystem.m_pAcount.m_pListStageClear[i + 1].BestTime = best[i]; MainSystem.m_pAcount.m_pListStageClear[i + 1].Buy = true; }
        // Saved because OpenLobby boots again and reloads the account.
        Utillity.SaveAcount();
        OpenLobby();

        Tap(m_pLobby, "Main/Btn/Start");
        Assert.True(m_pStage.activeSelf);
        List<GameObject> items = Stages();
        Assert.Equal(20, items.Count);
        int[] stars = { 3, 2, 1, 0, 0 };
        for (int i = 0; i < 20; ++i)
        {
            Assert.Equal((i + 1).ToString(), items[i].name);
            Assert.Equal(items[i].name, Read(items[i], "Label")[0]);
            // Stages 1 to 4 give 3, 2, 1 and 0 stars, and every later stage gives 0.
            Assert.Equal(stars[Math.Min(i, 4)], new List<string> { "Star0", "Star1", "Star2" }.FindAll(s => On(items[i], s)).Count);
            // Three frames split the list: the four bought stages, stages 5 to 10, and stages 11
            // to 20.
            Assert.Equal(i < 4 ? "UI_FRAME_R20IS8S3_275787" : i < 10 ? "UI_FRAME_R20IS10S3_93B5DB" : "UI_FRAME_R20IS10S3_EB96AB", items[i].GetComponent<UISprite>().spriteName);
        }
        Assert.Equal(new[] { "Area1", Ui(637), "UI_MAP_01", "UI_TAB-MENU_ON" }, Read(m_pStage, "Select/{Label0,Label1,Icon,Btn/0}"));

        Tap(m_pStage, "Select/Btn/2");
        // Switching area destroys the old items and builds twenty new ones; tab 2 lists stages 41
        // to 60.
        Assert.True(items[0] == null);
        items = Stages();
        Assert.Equal(new[] { 20, 41, 60 }, new[] { items.Count, int.Parse(items[0].name), int.Parse(items[19].name) });
        Assert.Equal(new[] { "Area3", Ui(639), "UI_TAB-MENU_OFF", "UI_TAB-MENU_ON" }, Read(m_pStage, "Select/{Label0,Label1,Btn/0,Btn/2}"));

        Tap(m_pStage, "Select/Return");
        Assert.False(m_pStage.activeSelf);
        // Return hides the panel and destroys its items.
        Assert.True(items[0] == null);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ClickMapBuysTheStageAfterAClearedRunOrExplainsWhyNot()
    {
        OpenLobby();
        MainSystem.m_pAcount.money = 15;
        Tap(m_pLobby, "Main/Btn/Start");

        // Stage 1 is not cleared yet: stage 2 cannot be bought.
        Tap(Stages()[1]);
        Assert.Equal(Ui(652), Popup("2"));
        Tap(GameObject.Find("2/PopupImg/YesBtn"));
        Assert.Null(GameObject.Find("2/PopupImg"));

        // A best time on stage 1 counts as cleared, which allows stage 2 to be bought.
        MainSystem.m_pAcount.m_pListStageClear[1].BestTime = 50;
        Tap(Stages()[1]);
        Assert.Equal(Ui(651), Popup("2"));
        Tap(GameObject.Find("2/PopupImg/YesBtn"));
        // 15 - 10 = 5. The purchase is also written to StageClear.csv as a line of stage id, best
        // time and bought flag.
        Assert.True(MainSystem.m_pAcount.money == 5 && MainSystem.m_pAcount.m_pListStageClear[2].Buy);
        Assert.Contains("2,0.00,True", File.ReadAllLines(Path.Combine(m_sDataPath, "StageClear.csv")));
        List<GameObject> items = Stages();
        Assert.Equal(20, items.Count);
        // The list is rebuilt, and stage 2 now shows the bought frame.
        Assert.Equal("UI_FRAME_R20IS8S3_275787", items[1].GetComponent<UISprite>().spriteName);

        // Stage 3 follows the bought run but costs 10.
        Tap(items[2]);
        Assert.Equal(Ui(115), Popup("3"));
        // With 5 left, stage 3 is neither bought nor entered.
        Assert.False(MainSystem.m_pAcount.m_pListStageClear[3].Buy);
        Assert.Equal(0, MainSystem.m_iSelectSceneID);
        Assert.Empty(EngineHost.Exceptions);

        // Debug mode enters any stage; with no cats owned, cat select presses Start itself.
        INI.m_bDubugMode = true;
        // Item 7 is stage 7, not bought, and debug mode enters it anyway.
        Tap(items[6]);
        Assert.Equal(7, MainSystem.m_iSelectSceneID);
        Assert.False(On(m_pCat, "Root"));
        AssertStageLoads(7);
    }

    [Fact]
    public void CatSelectKeepsTheTwoNewestCatsAndStartLoadsTheStageWithBattleQueued()
    {
        OpenLobby(2, 3, 4);
        List<CChacter> cats = MainSystem.m_pAcount.m_ListCats;
        Tap(m_pLobby, "Main/Btn/Start");
        Tap(Stages()[0]);
        List<GameObject> items = Cats();
        // Items follow the account's cat order and are named by each cat's uid.
        Assert.Equal(cats.ConvertAll(c => c.m_Uid.ToString()), items.ConvertAll(t => t.name));
        Assert.Equal(new[] { "UI_ICON_CAT_2", "UI_ICON_CAT_3", "UI_ICON_CAT_4" }, items.ConvertAll(t => Read(t, "Icon")[0]));
        Assert.DoesNotContain(items, t => On(t, "Check_Cur") || On(t, "Check_Prev"));
        Assert.Equal(new[] { Ui(648), "", Ui(632) }, Read(m_pCat, "Root/{bg/Text,Cur/Name,Cur/LV}"));

        // The first pick fills the current slot with that cat's name, HP, level 1, skill name and
        // skill icon.
        Tap(items[0]);
        Assert.True(On(items[0], "Check_Cur"));
        Assert.Equal(new[] { Ui(502), cats[0].m_iHP.ToString(), "1", Ui(522), Utillity.SkillImg(eSKILL_TYPE.HEAL) },
            Read(m_pCat, "Root/Cur/{Name,Hp/Label,LV/Label,Skill/Label,SkillIcon}"));
        Tap(items[1]);
        Tap(items[2]);
        Tap(items[1]);
        // Picks 2, 3, 4, 3 keep only the last two distinct picks, older first: 4 becomes previous,
        // 3 current, and cat 2 is dropped.
        Assert.Equal(new[] { 4, 3 }, MainSystem.m_pAcount.m_pSelectCats.ConvertAll(c => c.ID));
        Assert.Equal(new[] { false, true, true }, items.ConvertAll(t => On(t, "Check_Cur") || On(t, "Check_Prev")));
        Assert.True(On(items[2], "Check_Prev") && On(items[1], "Check_Cur"));
        Assert.Equal(new[] { Ui(503), Ui(504) }, Read(m_pCat, "Root/{Cur,Prev}/Name"));

        Tap(m_pCat, "Root/Start");
        // Start disables its own collider once pressed.
        Assert.False(Obj(m_pCat, "Root/Start").GetComponent<BoxCollider>().enabled);
        AssertStageLoads(1);
    }

    // The requested load: StageScene for "Stage_<id>", then battleScene added (its map build is another job).
    void AssertStageLoads(int id)
    {
        // _stageName is private, so it is read by reflection; for stage 1 it must equal
        // INI._sFieldScene + 1.
        Assert.Equal(INI._sFieldScene + id, typeof(Manager_SceneLoad).GetField("_stageName", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Manager_SceneLoad.getInstance));
        // StageScene becomes the active scene first, then battleScene is loaded alongside it.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == INI._sStageScene, 200));
        Assert.Empty(EngineHost.Exceptions);
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetSceneByName(INI._sBattleScene).isLoaded, 200));
    }

    [Fact]
    public void LobbyStartLeadsToStageThenCatSelectAndReturnGoesBackToStageSelect()
    {
        OpenLobby(2, 3);
        Tap(m_pLobby, "Main/Btn/Start");
        Assert.True(m_pStage.activeSelf);
        Tap(Stages()[0]);
        List<GameObject> items = Cats();
        Tap(items[1]);
        Tap(items[0]);
        Assert.True(m_pCat.activeSelf && !m_pStage.activeSelf);

        Tap(m_pCat, "Root/Return");
        // Return clears the selected stage id, and the stage list is rebuilt with twenty items.
        Assert.Equal(0, MainSystem.m_iSelectSceneID);
        Assert.True(m_pStage.activeSelf && !m_pCat.activeSelf);
        Assert.True(items[0] == null);
        Assert.Equal(20, Stages().Count);

        // Chosen again, the cat list comes back with both picks marked, the older one as previous.
        Tap(Stages()[0]);
        items = Cats();
        Assert.True(On(items[1], "Check_Prev") && On(items[0], "Check_Cur"));
        Assert.Empty(EngineHost.Exceptions);
    }
}
