/*
 * Checks how boot writes and reads the saved files under the data path (settings, account, cats
 * and stage clears) and how they come back after EngineHost.Reset and a second Boot. Each fact
 * sets a value, saves it, resets or overwrites the in-memory copy and boots again, so a match can
 * only come from the file.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests : World
{
    [Fact]
    public void FirstBootWritesSettingsAndNewAccountThenSecondBootReadsItBack()
    {
        Boot();
        // The first boot writes all three files.
        foreach (string f in new[] { "INI.csv", "CatMaskSave.csv", "StageClear.csv" })
            Assert.True(File.Exists(Path.Combine(m_sDataPath, f)), f);
        cAcount acount = MainSystem.m_pAcount;
        Assert.Equal(eCHARACTER_TYPE.PLAYER, acount.m_pPlayerCharacter.eType);
        // A new account has 100 stage entries; only entry 1 is bought, and no cat is owned.
        Assert.Equal(100, acount.m_pListStageClear.Count);
        Assert.True(acount.m_pListStageClear[1].Buy);
        Assert.False(acount.m_pListStageClear[2].Buy);
        Assert.Empty(acount.m_ListCats);
        AudioSource bgm = Manager_Sound.getInstance.GetComponent<AudioSource>();
        Assert.Same(Manager_Sound.getInstance.m_pClip[(int)eBGM.Logo], bgm.clip);
        Assert.Empty(EngineHost.Exceptions);

        acount.money = 7;
        Utillity.SetCat(3);
        acount.m_pListStageClear[1].BestTime = 12.5f;
        Utillity.SaveAcount();

        // Reset followed by Boot reads the files into a new account object.
        EngineHost.Reset("LogoScene");
        Boot();
        Assert.NotSame(acount, MainSystem.m_pAcount);
        Assert.Equal(7, MainSystem.m_pAcount.money);
        CChacter cat = Assert.Single(MainSystem.m_pAcount.m_ListCats);
        // Cat 3 comes back with 50 HP and the player with 100.
        Assert.Equal(new[] { 3, 50, 100 }, new[] { cat.ID, cat.m_iHP, MainSystem.m_pAcount.m_pPlayerCharacter.m_iHP });
        Assert.Equal(12.5f, MainSystem.m_pAcount.m_pListStageClear[1].BestTime);
        Assert.False(MainSystem.m_pAcount.m_pListStageClear[2].Buy);
    }

    [Fact]
    public void BestTimesAndTableDecimalsReadBackUnderACommaDecimalLocale()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        string res = EngineHost.ResourcesPath, dir = Path.Combine(m_sDataPath, "Res");
        // de-DE writes 1234.5 as 1234,5, so values written or parsed with the current culture
        // would not round-trip; the best time and the table decimals must still read back.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Boot();
            MainSystem.m_pAcount.m_pListStageClear[1].BestTime = 1234.5f;
            Utillity.SaveAcount();
            EngineHost.Reset("LogoScene");
            Boot();
            Assert.Equal(1234.5f, MainSystem.m_pAcount.m_pListStageClear[1].BestTime);

            Directory.CreateDirectory(Path.Combine(dir, "Table"));
            // Each table has two header lines before its rows, and the files go to a Res folder
            // that ResourcesPath is then pointed at.
            File.WriteAllText(Path.Combine(dir, "Table/Level_Table.csv"), "h\nh\n1,0,1.5,Lv1\n");
            File.WriteAllText(Path.Combine(dir, "Table/Character_table.csv"), "h\nh\n2,NPC,C,502,10,1,50,2.5,M,M,I,C,512,1,1,HEAL,H,522,0.75,10,0,H,532\n");
            EngineHost.ResourcesPath = dir;
            EngineHost.Reset("LogoScene");
            Level_Table.Getins.Load();
            Character_Table.Getins.Load();
            Assert.Equal(new[] { 1.5f, 2.5f, 0.75f }, new[] { Level_Table.Getins.pDic[1].DamagePer, Character_Table.Getins.pDic[2].Atk, Character_Table.Getins.pDic[2].SkillAtk });
        }
        finally
        {
            // Culture and resource path are put back even on failure, so later facts run under the
            // usual locale and tables.
            CultureInfo.CurrentCulture = culture;
            EngineHost.ResourcesPath = res;
        }
    }

    [Fact]
    public void DebugModeGrantsTwoCatsAndMoney()
    {
        // The flag is saved as true, then cleared in memory, so the true after Boot can only come
        // from INI.csv.
        INI.m_bDubugMode = true;
        Utillity.SaveINI();
        INI.m_bDubugMode = false;
        Boot();
        Assert.True(INI.m_bDubugMode);
        Assert.Equal(new[] { 2, 3 }, MainSystem.m_pAcount.m_ListCats.ConvertAll(c => c.ID));
        Assert.Equal(50, MainSystem.m_pAcount.money);
    }

    [Fact]
    public void SoundSettingsFromIniMuteTheSources()
    {
        INI.m_bBGMPlay = false;
        Utillity.SaveINI();
        INI.m_bBGMPlay = true;
        Boot();
        Assert.True(Manager_Sound.getInstance.GetComponent<AudioSource>().mute);
        // Only the music source is muted; the effect source keeps its default.
        Assert.False(Manager_Sound.getInstance.transform.FindChild("Effect").GetComponent<AudioSource>().mute);
    }
}
