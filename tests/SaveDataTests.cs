/*
 * Checks the save and table layer: UserData's system registry and game data across an
 * EngineHost.Reset, the level tables, the CSV reader, stage rewards counted from a tile-map JSON,
 * cat selection and a dungeon builder's default markers. StartUserData takes the UserData from the
 * scene-create manager and steps one frame so its Start runs before the test calls it. The restart
 * tests call it again after Reset, because the old reference belongs to the previous scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DungeonArchitect.Builders;
using DungeonArchitect.Builders.Grid;
using UnityEngine;
using Xunit;

public class SaveDataTests : World
{
    // UserData rides on the scene-create manager, as the game adds it; Start loads the system registry.
    static UserData StartUserData()
    {
        UserData data = Manager_SceneCreate.getInstance.GetComponent<UserData>();
        EngineHost.Step(1);
        return data;
    }

    [Fact]
    public void SystemRegistryFirstRunDefaultsAndSavedValuesSurviveARestart()
    {
        UserData data = StartUserData();
        // The first start writes systemdata.sav.
        Assert.True(File.Exists(Path.Combine(m_sDataPath, "systemdata.sav")));
        data.SystemSave("GameMode", "SelectedMode", "story");
        data.SystemSave("GameMode", "Stage", 7);
        data.SaveGameTime(new DateTime(2020, 1, 2, 3, 4, 5));

        EngineHost.Reset("LogoScene");
        data = StartUserData();
        string mode = null, stage = null, time = null, music = null, state = null;
        int number = 0;
        data.SystemLoad("GameMode", "SelectedMode", ref mode);
        data.SystemLoad("GameMode", "MissionStage", ref stage);
        data.SystemLoad("GameMode", "Stage", ref number);
        data.SystemLoad("System", "Time", ref time);
        data.SystemLoad("Options", "MusicOn", ref music);
        data.SystemLoad("System", "ReadState", ref state);
        // MissionStage, MusicOn and ReadState were never saved and come back as the values the
        // registry starts with; the saved time reads back as year-month-day, a comma, then
        // hours:minutes:seconds.
        Assert.Equal(new[] { "story", "000", "2020-01-02,03:04:05", "true", "read" }, new[] { mode, stage, time, music, state });
        Assert.Equal(7, number);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GameDataStartsFromTheTemplateAndReloadsWhatWasSaved()
    {
        UserData data = StartUserData();
        data.LoadGameSaveData("catmaskmapdata");
        // A fresh save starts with no entries.
        Assert.Empty(data.gameData.GetData());
        data.gameData.AddStr("Name", "Tom");
        data.gameData.AddList("Cats", new[] { "2", "3" });
        data.gameData.AddDic("Stage", new Dictionary<string, object> { { "Best", "12" } });
        // Strings, lists and nested dictionaries all come back after a restart.
        data.SaveGameData();

        EngineHost.Reset("LogoScene");
        data = StartUserData();
        data.LoadGameSaveData("catmaskmapdata");
        Assert.Equal("Tom", data.gameData.Str("Name"));
        Assert.Equal(new[] { "2", "3" }, data.gameData.List("Cats"));
        Assert.Equal("12", data.gameData.Dic("Stage").Str("Best"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LevelTablesReadTheirRowsAndTheEnemyTableOnlyTheWave()
    {
        UserData data = StartUserData();
        List<List<string>> couple = new List<List<string>>(), item = new List<List<string>>();
        List<List<string>> chars = new List<List<string>>(), enemy = new List<List<string>>();
        data.MakeGameCharCoupleTable(couple);
        // After a second call the table still has three rows.
        data.MakeGameCharCoupleTable(couple);
        data.MakeGameCharacterItemTable(item);
        data.MakeGameCharacterTable(chars, "1");
        // Only the wave2 row of stage 1's enemy table is read.
        data.MakeGameEnemyTable(enemy, "1", "wave2");

        Assert.Equal(new[] { "2", "3" }, couple[0]);
        Assert.Equal(new[] { "4", "5" }, couple[1]);
        Assert.Equal(3, couple.Count);
        Assert.Equal(new[] { "2", "20" }, item[1]);
        Assert.Equal(new[] { "3", "1" }, chars[1]);
        Assert.Equal(new[] { "wave2", "101", "201" }, Assert.Single(enemy));
    }

    [Fact]
    public void CsvReaderKeepsTheLastFieldOfAFileWithNoFinalNewline()
    {
        List<List<string>> rows = new List<List<string>>(), wave = new List<List<string>>();
        // The last field is quoted and has no final newline, yet it is still read and its quotes
        // are dropped.
        new fgCSVReader().LoadFromString("a,b\nc,\"d\"", rows);
        new fgCSVReader().LoadFromStringCondition("wave1,1\nwave2,2", wave, new List<string> { "wave2" });
        Assert.Equal(new[] { "a,b", "c,d" }, rows.ConvertAll(r => string.Join(",", r)));
        Assert.Equal(new[] { "wave2", "2" }, Assert.Single(wave));
    }

    [Fact]
    public void StageRewardsCountItemsOfLayerThreeAndEnemiesOfLayerTwo()
    {
        Stage_Table.Getins.Load();
        StageCreate_Table.Getins.Load();
        // Layers count from 0: layer 2 is Layer_Enemy with 3, 0, 4 and layer 3 is Layer_Object
        // with 5, 6, 99, over three cells.
        string map = "{\"width\":3,\"height\":1,\"layers\":[{\"name\":\"Layer_Floor\",\"data\":[8,8,8]},"
            + "{\"name\":\"Layer_Collision\",\"data\":[0,0,0]},{\"name\":\"Layer_Enemy\",\"data\":[3,0,4]},"
            + "{\"name\":\"Layer_Object\",\"data\":[5,6,99]}]}";
        ArrayList rewards = Utillity.GetStageReword(1, new JFxData(new JsonRegistry().ToObjectJsonFx(map)));
        StageTableData stage = Stage_Table.Getins.pDic[1];
        Assert.Equal(new object[] { 1, 2, stage.EenmyReword, stage.BossReword }, rewards.ToArray());
    }

    [Fact]
    public void SelectCatKeepsTheTwoLatest()
    {
        Boot();
        // Selecting 2, 3 and 4 in turn keeps only 3 and 4, in that order.
        foreach (int id in new[] { 2, 3, 4 }) Utillity.SetCat(id);
        foreach (int id in new[] { 2, 3, 4 }) Utillity.SelectCat(id);
        Assert.Equal(new[] { 3, 4 }, MainSystem.m_pAcount.m_pSelectCats.ConvertAll(c => c.ID));
    }

    [Fact]
    public void DefaultMarkersForABuilderAndNoneForAnUnknownType()
    {
        DungeonBuilderDefaultMarkers markers = new DungeonBuilderDefaultMarkers();
        string[] grid = markers.GetDefaultMarkers(typeof(GridDungeonBuilder));
        Assert.Equal(10, grid.Length);
        Assert.Equal(new[] { "Ground", "Wall" }, grid[..2]);
        // A type that is not a builder gets an empty array.
        Assert.Empty(markers.GetDefaultMarkers(typeof(string)));
    }
}
