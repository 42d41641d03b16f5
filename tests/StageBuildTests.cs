/*
 * Checks stage building from the map tables. Stages.Load builds a stage by id, and the tests find
 * its pieces under CreateScene_<id>/<layer>/<name> and compare world positions within Near's 0.001
 * tolerance. Some tests edit Tiled_Table's layers before loading, so the build reads the edited
 * tile data. Later steps send trigger and collision messages with the player's collider and step
 * frames to watch items, the moving stone, the removable stone, the waypoint and the death floor
 * react.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StageBuildTests : World
{
    static GameObject Obj(string path) { return GameObject.Find("CreateScene_" + MainSystem.m_iSelectSceneID + "/" + path); }

    static void Near(Vector3 expected, Vector3 actual) { Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual); }

    // Cells are 1.5 units, row 0 at the top of the 4-row map, lifted -0.55 and at z 1 (the object layer at 1.5).
    [Fact]
    public void StageIsBuiltFromTheMapTableAndTheMoveStoneTravelsItsRun()
    {
        Boot();
        Stages.Load(2);
        // Worked from the cell rule above: column 8 × 1.5 = 12, and the bottom row 3 sits at 0,
        // lifted to -0.55; the key in row 2 sits at 1.5 - 0.55 = 0.95.
        Near(new Vector3(12, -0.55f, 1), Obj("Layer_Floor/DeathFloor").transform.position);
        Near(new Vector3(4.5f, 2.45f, 1), Obj("Layer_Collision/RemoveStone").transform.position);
        Near(new Vector3(4.5f, 0.95f, 1.5f), Obj("Layer_Object/Key").transform.position);
        Near(new Vector3(13.5f, 0.95f, 1.5f), Obj("Layer_Object/Door").transform.position);
        // Stage 2 has a key tile, so the pass key starts unset.
        Assert.False(MainSystem.m_pAcount.m_bStagePassKey);

        Transform player = GameObject.Find("Player").transform;
        Assert.Equal(new Vector2(0, 1), new Vector2(player.position.x, player.position.z));
        Near(Vector3.right, player.forward);

        Enemy_Field enemy = Obj("Layer_Enemy/Enemy_Field").GetComponentInChildren<Enemy_Field>();
        Assert.False(enemy._isBoss);
        Near(new Vector3(7.5f, 0.45f, 1), enemy._movePoints[0].position);
        // An enemy run over two tiles puts its patrol points at the run's two ends, 7.5 and 9, one
        // cell apart, at y 0.45.
        Near(new Vector3(9, 0.45f, 1), enemy._movePoints[1].position);

        Transform stone = Obj("Layer_MoveStone/MoveStone").transform.Find("Stone");
        Near(new Vector3(12, 2.9f, 1), stone.position);
        // The stone rests for 60 frames, starts dropping within 15 more, waits low between 1.3 and
        // 1.5, then rises back above 2.8.
        EngineHost.Step(60);
        Near(new Vector3(12, 2.9f, 1), stone.position);
        Assert.True(EngineHost.RunUntil(() => stone.position.y < 2.89f, 15));
        Assert.True(EngineHost.RunUntil(() => stone.position.y < 1.5f, 31));
        EngineHost.Step(85);
        Assert.True(stone.position.y < 1.5f && stone.position.y > 1.3f);
        Assert.True(EngineHost.RunUntil(() => stone.position.y > 2.8f, 40));
        Assert.Empty(EngineHost.Exceptions);
    }

    // Stage 2 with one enemy tile, and one stone tile moved to the last column (x 9).
    [Fact]
    public void LoneEnemyAndStoneTilesStayPutAlsoInTheLastColumn()
    {
        Boot();
        var layers = Tiled_Table.Getins.pDic[2].data;
        layers[eTiled_Layer.Layer_Enemy].RemoveAt(1);
        // With one tile each, the enemy's two patrol points coincide and the stone has no run to
        // travel.
        layers[eTiled_Layer.Layer_MoveStone].RemoveAt(1);
        // Column 9 is the last one; 9 × 1.5 = 13.5 is where the stone stays.
        layers[eTiled_Layer.Layer_MoveStone][0].pos.x = 9;
        Stages.Load(2);
        Enemy_Field enemy = Obj("Layer_Enemy/Enemy_Field").GetComponentInChildren<Enemy_Field>();
        Near(new Vector3(7.5f, 0.45f, 1), enemy._movePoints[0].position);
        Near(new Vector3(7.5f, 0.45f, 1), enemy._movePoints[1].position);
        Transform stone = Obj("Layer_MoveStone/MoveStone").transform.Find("Stone");
        EngineHost.Step(150);
        Near(new Vector3(13.5f, 2.9f, 1), stone.position);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ItemsWaypointDeathFloorAndRemoveStoneReactToThePlayer()
    {
        Boot();
        Stages.Load(2);
        Collider player = GameObject.Find("Player").GetComponent<CapsuleCollider>();
        GameObject good = Obj("Layer_Object/GoodItem");
        EngineHost.Send(good, "OnTriggerEnter", player);
        Assert.Equal("UI_ICON_HEART", GameObject.Find("EmotionIcon").GetComponent<UISprite>().spriteName);
        EngineHost.Step(10);
        // Exiting ten frames after entering leaves the reward list empty.
        EngineHost.Send(good, "OnTriggerExit", player);
        EngineHost.Step(10);
        Assert.Empty(MainSystem.m_pListStageClear_Reword);

        foreach (string item in new[] { "GoodItem", "BadItem", "Key" })
            EngineHost.Send(Obj("Layer_Object/" + item), "OnTriggerEnter", player);
        // After 16 frames all three pickups count: reward ids 1 to 3, the key sets the pass key
        // and its object is removed.
        EngineHost.Step(16);
        List<int> ids = MainSystem.m_pListStageClear_Reword.ConvertAll(i => i.Id);
        ids.Sort();
        Assert.Equal(new[] { 1, 2, 3 }, ids);
        Assert.True(MainSystem.m_pAcount.m_bStagePassKey);
        Assert.Null(Obj("Layer_Object/Key"));
        Assert.Equal(UI_Table.GetIns.GetString(201), GameObject.Find("UI_PopupItwm").transform.Find("Image/Title").GetComponent<UILabel>().text);
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("UI_PopupItwm") == null, 40));
        // A large negative change leaves the fish count at 0, not below it.
        Inventory.getInstance.setFish(-1000000);
        Assert.Equal(0, Inventory.getInstance.getFish());

        GameObject stone = Obj("Layer_Collision/RemoveStone");
        GameObject stoneObj = stone.transform.Find("MyObj").gameObject;
        EngineHost.Send(stone, "OnCollisionEnter", player);
        // 31 frames after contact the stone's visible child is off and its collider is disabled.
        EngineHost.Step(31);
        Assert.False(stoneObj.activeSelf);
        Assert.False(stone.GetComponent<BoxCollider>().enabled);

        GameObject waypoint = Obj("Layer_Object/Waypoint");
        EngineHost.Send(waypoint, "OnTriggerEnter", player);
        // Because the waypoint was touched first, the death floor returns the player to it at z -2
        // and restores the removable stone, and the stage scene stays loaded.
        EngineHost.Send(Obj("Layer_Floor/DeathFloor"), "OnTriggerEnter", player);
        Assert.True(EngineHost.RunUntil(() => stoneObj.activeSelf, 12));
        Near(new Vector3(waypoint.transform.position.x, waypoint.transform.position.y, -2), player.transform.position);
        Assert.True(stone.GetComponent<BoxCollider>().enabled);

        EngineHost.Send(stone, "OnCollisionEnter", player);
        Assert.True(EngineHost.RunUntil(() => !stoneObj.activeSelf, 31));
        // A second contact removes it again, and it comes back on its own within 91 frames.
        Assert.True(EngineHost.RunUntil(() => stoneObj.activeSelf, 91));
        Assert.Equal(INI._sStageScene, SceneManager.GetActiveScene().name);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NightBossStageWithoutKeyOpensTheExitAndAFallWithoutWaypointGoesToMain()
    {
        Boot();
        // Objects with ID 11 are removed from stage 100's object layer before loading.
        Tiled_Table.Getins.pDic[100].data[eTiled_Layer.Layer_Object].RemoveAll(o => o.ID == 11);
        Stages.Load(100);
        // With that edit, the pass key is already set when the stage loads.
        Assert.True(MainSystem.m_pAcount.m_bStagePassKey);
        Assert.True(Obj("Layer_Enemy/Enemy_Field").GetComponentInChildren<Enemy_Field>()._isBoss);
        Assert.Equal(new Color(0.91f, 0.89f, 0.5f), RenderSettings.fogColor);

        EngineHost.Send(Obj("Layer_Object/FallTrap"), "OnTriggerEnter", GameObject.Find("Player").GetComponent<Collider>());
        // With no waypoint touched, the fall sends the game to MainScene.
        Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == INI._sMainScene, 60));
        Assert.Empty(EngineHost.Exceptions);
    }
}
