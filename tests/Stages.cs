using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The stage scenes' root objects, as the scenes would hold them (scenes have no files): StageScene holds what
/// LoadMap and the field scripts find, battleScene what the battle finds. Hook Build into EngineHost.BuildScene.
/// </summary>
public static class Stages
{
    public static void Build(string sceneName)
    {
        if (sceneName == INI._sStageScene)
        {
            Make("UI Root").With<UIPanel>().With<UIRoot>().With<UI_StageScene>();
            Make("UI Root/Camera").With<Camera>();
            Make("UI Root/EmotionIcon").With<UISprite>().With<UI_PlayerEmotion>();
            Make("UI Root/StageNumber").With<UILabel>();
            Make("UI Root/TimeAttack").With<UILabel>().With<UI_TimeAttack>();
            Make("UI Root/TimeAttack/Fill").With<UIProgressBar>();
            Make("UI Root/mapUI").With<UIButton>();
            Make("UI Root/UIs/FieldImg");
            Make("Player").With<Rigidbody>().With<CapsuleCollider>().With<Animator>().With<PlayerDecision>().tag = "Player";
            Make("Player/CameraTarget");
            GameObject cam = Make("Main Camera").With<Camera>().With<CameraMove>();
            cam.AddComponent<StageResource>().m_pMainCam = cam.GetComponent<Camera>();
            Make("Manager").With<Manager_Waypoint>().With<BattleManager>().With<TouchManager>();
            // The HUD's field buttons, wired as the scene's inspector does.
            UI_StageScene hud = GameObject.Find("UI Root").GetComponent<UI_StageScene>();
            Make("UI Root/mapUI").OnClick(hud, "MapUITouch");
            Make("UI Root/UIs/FieldImg/LeftButtons/PauseBtn").OnClick(hud, "Pause");
            Make("UI Root/UIs/FieldImg/LeftButtons/OptionBtn").OnClick(hud, "OptionOpen");
            GameObject inven = Make("UI Root/UIs/FieldImg/RightButtons/InvenBtn");
            inven.OnClick(inven.AddComponent<UI_Inven>(), "Open");
        }
        else if (sceneName == INI._sBattleScene)
        {
            // Allies' spots on the left, enemies' on the right, in the camera's view, away from the field.
            for (int i = 0; i < 6; i++) Make("Positions/Pos_" + i).transform.position = new Vector3(i < 3 ? -3 : 3, -50, (i % 3 - 1) * 3);
            Make("CameraPos").transform.position = new Vector3(0, -45, -12);
            Make("CameraPos").transform.LookAt(new Vector3(0, -50, 0));
            foreach (string pick in new[] { "PickImage", "PickImage (1)", "PickImage (2)", "EnemyPick", "EnemyPick (1)", "EnemyPick (2)" })
                Make("PlayerPick/" + pick).With<SpriteRenderer>();
            Make("UI Root Battle").With<UIRoot>().With<Manager_UI_Battle>();
            Make("UI Root Battle/Camera").With<Camera>();
            Make("UI Root Battle/UI_Turn").With<UISprite>();
            Make("UI Root Battle/UI_Turn/UI_Turn_Label").With<UILabel>();
            Make("UI Root Battle/UI_BattleEnd").With<UISprite>();
            Make("UI Root Battle/UI_Select").With<BattleController>();
            foreach (string btn in new[] { "NormalAtk", "SkillAtk", "Rest", "Return" })
                Make("UI Root Battle/UI_Select/Center/Imgs/" + btn).With<UIButton>();
            foreach (string bar in new[] { "UI_HPBar_Player", "UI_HPBar_Cat_0", "UI_HPBar_Cat_1" })
                foreach (string img in new[] { "HP", "Shiled", "Select", "SkillImg" })
                    Make("UI Root Battle/CharInfo/" + bar + "/Images/" + img).With<UISprite>();
        }
    }

    /// <summary>
    /// After World.Boot(): loads stage n as the cat select does (StageScene, then battleScene and the map) and
    /// runs frames until the loading bar is hidden.
    /// </summary>
    public static void Load(int stage)
    {
        if (EngineHost.BuildScene == null) EngineHost.BuildScene = Build;
        MainSystem.m_iSelectSceneID = stage;
        Manager_SceneLoad.getInstance.SceneLoadAsync(INI._sFieldScene + stage, LoadSceneMode.Single);
        Manager_SceneLoad.getInstance.setNextLoad(INI._sBattleScene, LoadSceneMode.Additive);
        Assert.True(EngineHost.RunUntil(() => GameObject.Find("CreateScene_" + stage) != null && UI_Loading.getInstance.GetComponent<UISprite>().alpha == 0, 300));
    }

    /// <summary>The object at a path of names from a root, made with its parents where missing.</summary>
    public static GameObject Make(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go != null) return go;
        int slash = path.LastIndexOf('/');
        go = new GameObject();
        go.name = path.Substring(slash + 1);
        if (slash > 0) go.transform.parent = Make(path.Substring(0, slash)).transform;
        return go;
    }

    public static GameObject With<T>(this GameObject go) where T : Component
    {
        go.AddComponent<T>();
        return go;
    }

    /// <summary>A tap on the object runs the target's method (a UIButton's onClick, as set in the inspector).</summary>
    public static GameObject OnClick(this GameObject go, MonoBehaviour target, string method)
    {
        (go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>()).onClick.Add(new EventDelegate(target, method));
        return go;
    }
}
