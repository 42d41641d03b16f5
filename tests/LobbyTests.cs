/*
 * Opens the main lobby with a chosen account, taps its NGUI widgets by path, and checks labels,
 * visibility, the fielded cats, popups and the saved CSV files. OpenLobby writes money, cats and
 * items into MainSystem.m_pAcount before Lobby loads the scene, so the scene starts from that
 * account; m_pLobby and m_pCatInfo are the panels later taps go to. Private Scene_Main fields are
 * read by reflection through Field. A path given to Read may contain a {a,b} group that expands
 * into several paths, read in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static Stages;

public class LobbyTests : World
{
    /// <summary>
    /// Every Language name, in enum order; the options test turns it into one Btn/ path per
    /// language.
    /// </summary>
    static readonly string s_sLang = string.Join(",", Enum.GetNames(typeof(Language)));

    Scene_Main m_pMain;
    GameObject m_pLobby, m_pCatInfo;

    // Boots, gives the account money, cats (id, level pairs) and items, and loads MainScene.
    void OpenLobby(int money, int[] cats, params int[] items)
    {
        Boot();
        MainSystem.m_pAcount.money = money;
        // cats is flat id, level pairs: {2, 0, 3, 5} gives cat 2 at level 0 and cat 3 at level 5.
        for (int i = 0; i < cats.Length; i += 2) Utillity.SetCat(cats[i], cats[i + 1]);
        // Each item id is added with count 1.
        foreach (int id in items) MainSystem.m_pAcount.m_pListItem.Add(new ItemData { Id = id, Count = 1 });
        m_pMain = Lobby();
        m_pLobby = m_pMain.m_UILobby;
        m_pCatInfo = m_pMain.m_UICatInfo;
    }

    static string[] Str(params int[] ids) => Array.ConvertAll(ids, Ui);
    /// <summary>
    /// GetField returns null for an unknown name, so a wrong name fails on the GetValue call.
    /// </summary>
    T Field<T>(string name) => (T)typeof(Scene_Main).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m_pMain);
    string Saved(string file) => File.ReadAllText(Path.Combine(m_sDataPath, file));
    string Popup() => Read(Field<GameObject>("m_objPopup"), "PopupImg/MainText/Text")[0];
    /// <summary>
    /// Tapping a cat's entry in the strip opens the info panel; a non-null btn then taps that
    /// Detail button.
    /// </summary>
    void TapCat(int id, string btn) { Tap(m_pLobby, "Main/CatList/Scroll_View/" + id); if (btn != null) Tap(m_pCatInfo, "Detail/" + btn); }

    [Fact]
    public void StartHidesPanelsSetsLabelsListsTheCatsAndSpawnsTheOwnedOnes()
    {
        // Cats 2 and 3 owned at level 0, plus item 1001.
        OpenLobby(25, new[] { 2, 0, 3, 0 }, 1001);
        Assert.False(m_pCatInfo.activeSelf || m_pMain.m_UICatSelect.activeSelf || m_pMain.m_UIStageSelect.activeSelf);
        foreach (string p in new[] { "Quit", "Inven", "Info", "Option", "Book", "Trans" }) Assert.False(On(m_pLobby, p), p);
        Assert.Equal(new[] { "25" }.Concat(Str(622, 623, 624, 625)),
            Read(m_pLobby, "Main/{Money,Btn/Book,Btn/Inven,Btn/Info,Btn/Start}/Label"));
        // The strip lists ids 2 to 5, each with its icon, and shows the lock only on the unowned 4
        // and 5.
        foreach (int id in new[] { 2, 3, 4, 5 })
            Assert.Equal(("UI_ICON_CAT_" + id, id > 3), (Read(m_pLobby, "Main/CatList/Scroll_View/" + id + "/Icon")[0], On(m_pLobby, "Main/CatList/Scroll_View/" + id + "/Lock")));

        List<GameObject> cats = Field<List<GameObject>>("m_ListFieldCat");
        // Only owned cats are fielded, named by id.
        Assert.Equal(new[] { "2", "3" }, cats.ConvertAll(c => c.name));
        List<Vector3> start = cats.ConvertAll(c => c.transform.position);
        // After 90 frames every cat must have moved from its start and still be inside x 6 to 14,
        // z 3 to 7.
        EngineHost.Step(90);
        for (int i = 0; i < cats.Count; i++)
        {
            Vector3 p = cats[i].transform.position;
            Assert.False(On(cats[i], "L_Blue_fire"));
            Assert.NotEqual(start[i], p);
            Assert.True(p.x >= 6 && p.x <= 14 && p.z >= 3 && p.z <= 7, p.ToString());
        }
        Assert.NotNull(m_pMain.m_pPlayer.transform.FindChild("Bip001 Head/Mask"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CatStripTapShowsInfoWithBuyPriceOrUpgradeCost()
    {
        OpenLobby(0, new[] { 2, 0, 3, 5 });
        // Unowned cat 4 shows level 1, its level-1 max HP, price 30 and no upgrade button.
        TapCat(4, null);
        Assert.True(m_pCatInfo.activeSelf && !On(m_pCatInfo, "Detail/UpGradeBtn"));
        Assert.Equal(new[] { "1", Utillity.BattleInfo(4, 1).MaxHp.ToString(), Ui(504), Ui(524), "30" },
            Read(m_pCatInfo, "Detail/{Level,Hp,Name,Decription,Btn}"));
        // Owned cat 2 at level 0 hides the buy button and shows upgrade cost 5 with an icon.
        TapCat(2, null);
        Assert.False(On(m_pCatInfo, "Detail/Btn"));
        Assert.True(On(m_pCatInfo, "Detail/UpGradeBtn/Icon"));
        Assert.Equal("5", Read(m_pCatInfo, "Detail/UpGradeBtn")[0]);
        // Cat 3 at level 5 shows HP 250 and upgrade cost 0 with no icon, and afterwards the player
        // model has no Mask child.
        TapCat(3, null);
        Assert.Equal(new[] { "5", "250", "0" }, Read(m_pCatInfo, "Detail/{Level,Hp,UpGradeBtn}"));
        Assert.False(On(m_pCatInfo, "Detail/UpGradeBtn/Icon"));
        Assert.Null(m_pMain.m_pPlayer.transform.FindChild("Bip001 Head/Mask"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BuyAndUpgradeTakeMoneyAndSaveOrOpenTheOneButtonPopup()
    {
        // With 37 money cat 5 cannot be bought and gets popup Ui(115); cat 4 at 30 is bought with
        // popup Ui(114), leaving 37 - 30 = 7.
        OpenLobby(37, new[] { 2, 0 });
        TapCat(5, "Btn");
        GameObject popup = Field<GameObject>("m_objPopup");
        Assert.Equal(Ui(115), Popup());
        Tap(popup, "PopupImg/YesBtn");
        // YesBtn destroys the popup, and Unity's overloaded == makes a destroyed object compare
        // equal to null.
        Assert.True(popup == null);

        TapCat(4, "Btn");
        popup = Field<GameObject>("m_objPopup");
        Assert.Equal(Ui(114), Popup());
        Tap(popup, "PopupImg/YesBtn");
        Assert.True(popup == null);
        Assert.Equal("7", Read(m_pLobby, "Main/Money/Label")[0]);
        Assert.False(On(m_pLobby, "Main/CatList/Scroll_View/4/Lock"));
        Assert.Equal("4", Field<List<GameObject>>("m_ListFieldCat")[1].name);
        // The PLAYER row carries the new money, 7, and cats 2 and 4 follow as NPC rows.
        Assert.Matches("\n1,PLAYER,1,7,.*\n2,NPC,1,.*\n4,NPC,1,", Saved("CatMaskSave.csv"));

        // The first upgrade of cat 2 costs 5 and leaves 2 money; the second cannot be paid, so
        // Level stays 2 and popup Ui(115) opens.
        TapCat(2, "UpGradeBtn");
        Assert.Matches("\n1,PLAYER,1,2,.*\n2,NPC,2,", Saved("CatMaskSave.csv"));
        TapCat(2, "UpGradeBtn");
        Assert.Equal(2, Utillity.GetCat(2).Level);
        Assert.Equal(Ui(115), Popup());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BookInventoryAndRegionInfoListWhatTheAccountHolds()
    {
        // Cat 3 owned at level 3, items 1001 and 3, and best times on stage clears 1 and 2.
        OpenLobby(0, new[] { 2, 0, 3, 3 }, 1001, 3);
        MainSystem.m_pAcount.m_pListStageClear[1].BestTime = 30;
        MainSystem.m_pAcount.m_pListStageClear[2].BestTime = 40;
        Tap(m_pLobby, "Main/Btn/Book");
        GameObject book = Obj(m_pLobby, "Book/root");
        // Book entries sit at fixed local positions; entry 3 is at (-545, 106).
        Assert.Equal(new Vector3(-545, 106, 0), Obj(book, "ScrollRoot/Scroll_View/3").transform.localPosition);
        Assert.Equal("UI_ICON_CAT_3", Read(book, "ScrollRoot/Scroll_View/3/Sprite")[0]);
        Assert.Equal(new[] { Ui(502), "1", "50", Ui(522), Ui(512) }, Read(book, "{Name,LV/Label,Hp/Label,Skill/Label,Decription}"));

        Tap(m_pLobby, "Main/Btn/Inven");
        Assert.False(On(m_pLobby, "Book"));
        // Opening the inventory hides the book and removes its entries.
        Assert.Null(book.transform.FindChild("ScrollRoot/Scroll_View/3"));
        GameObject inven = Obj(m_pLobby, "Inven/root");
        Assert.Equal(new Vector3(-215, 104, 0), Obj(inven, "ScrollRoot/Scroll_View/3").transform.localPosition);
        Assert.Equal(Str(211, 231), Read(inven, "{Name,Decription}"));
        Assert.Equal("UI_ICON_STORY_1", Read(inven, "Icon")[0]);

        Tap(m_pLobby, "Main/Btn/Info");
        GameObject info = Obj(m_pLobby, "Info/ScrollRoot/Scroll_View");
        // Five region pages; only the first page's Prograss slider reads 0.1, matching its label 2
        // / 20.
        for (int i = 0; i < 5; i++)
        {
            GameObject page = Obj(info, i.ToString());
            Assert.Equal(new[] { Ui(637 + i), Ui(211 + i), "-20", "480", "1", "1", Ui(811 + i) },
                Read(page, "{Title,Story0/Label,Fish0/Label,Fish1/Label,Cat0/Label,Cat1/Label,DecriptionLabel0}"));
            Assert.False(On(page, "Story1"));
            Assert.Equal(i == 0 ? 0.1f : 0f, Obj(page, "Prograss").GetComponent<UISlider>().value, 3);
        }
        Assert.Equal("2 / 20", Read(info, "0/Prograss/Label")[0]);
        // Return closes the whole info panel.
        Tap(info, "0/Return");
        Assert.False(On(m_pLobby, "Info"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void OptionsToggleSoundSaveLanguageAndTheQuitPopupQuits()
    {
        OpenLobby(0, new int[0]);
        Tap(m_pLobby, "Main/Btn/Option");
        GameObject option = Obj(m_pLobby, "Option");
        Assert.Equal(Str(105), Read(option, "root/bg/Label"));
        // Each toggle mutes its AudioSource, shows its Off marker and writes False to INI.csv.
        Tap(option, "root/Btn/Bgm");
        Tap(option, "root/Btn/Sfx");
        Assert.True(Manager_Sound.getInstance.GetComponent<AudioSource>().mute && Obj(Manager_Sound.getInstance.gameObject, "Effect").GetComponent<AudioSource>().mute);
        Assert.True(On(option, "root/Btn/Bgm/Off") && On(option, "root/Btn/Sfx/Off"));
        Assert.Contains("SOUND_EFFECT,False\nBACKGROUND_MUSIC,False", Saved("INI.csv"));
        // Home only shows up as an OpenURL line in the host log.
        Tap(option, "root/Btn/Home");
        Assert.Contains(EngineHost.Log, l => l.Contains("OpenURL http://"));

        Tap(option, "root/Btn/Trans");
        GameObject trans = Obj(m_pLobby, "Trans");
        Assert.True(trans.activeSelf && !option.activeSelf);
        // One label per language button plus the background label, so the expected ids must track
        // the Language enum's members and order.
        Assert.Equal(Str(612, 613, 614, 615, 616, 617, 618, 619, 649, 621), Read(trans, "root/{Btn/" + s_sLang.Replace(",", ",Btn/") + ",bg}/Label"));
        // Choosing EN sets the current language, closes the panel and saves the choice.
        Tap(trans, "root/Btn/EN");
        Assert.Equal((int)Language.EN, MainSystem._curLanguage);
        Assert.False(trans.activeSelf);
        Assert.Contains("LANGUAGE,EN", Saved("INI.csv"));

        Tap(m_pLobby, "Main/Btn/Option");
        // Close on the options panel opens the Quit popup.
        Tap(option, "root/Btn/Close");
        GameObject quit = Obj(m_pLobby, "Quit");
        Assert.True(quit.activeSelf && !option.activeSelf);
        Assert.Equal(Str(401), Read(quit, "PopupImg/MainText/Text"));
        // Escape is pressed and released around a single step: the first press hides the popup and
        // the second shows it again.
        for (int i = 0; i < 2; i++)
        {
            EngineHost.SetKey(KeyCode.Escape, true);
            EngineHost.Step(1);
            EngineHost.SetKey(KeyCode.Escape, false);
            Assert.Equal(i == 1, quit.activeSelf);
        }
        Tap(quit, "PopupImg/YesBtn");
        Assert.True(EngineHost.QuitRequested);
        Assert.Empty(EngineHost.Exceptions);
    }
}
