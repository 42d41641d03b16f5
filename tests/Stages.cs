using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The scenes' root objects, as the scenes would hold them (scenes have no files): MainScene holds what Scene_Main
/// and its popups find, StageScene what LoadMap and the field scripts find, battleScene what the battle finds.
/// Hook Build into EngineHost.BuildScene.
/// </summary>
public static class Stages
{
    public static void Build(string sceneName)
    {
        if (sceneName == INI._sStageScene)
        {
            Make("UI Root").With<UIPanel>().With<UIRoot>().With<UI_StageScene>();
            Make("UI Root/Camera").With<Camera>().GetComponent<Camera>().orthographic = true;
            Make("UI Root/EmotionIcon").With<UISprite>().With<UI_PlayerEmotion>();
            Make("UI Root/StageNumber").With<UILabel>();
            Make("UI Root/TimeAttack").With<UILabel>().With<UI_TimeAttack>();
            Make("UI Root/TimeAttack/Fill").With<UIProgressBar>();
            Make("UI Root/mapUI").With<UIButton>();
            Make("UI Root/UIs/FieldImg");
            GameObject player = Make("Player").With<Rigidbody>().With<CapsuleCollider>().With<Animator>().With<PlayerDecision>();
            player.tag = "Player";
            // Radius 0.3: the crawl's low capsule, centred at 0.3, rests on the floor.
            player.GetComponent<CapsuleCollider>().radius = 0.3f;
            Transform aim = Make("Player/CameraTarget").transform;
            aim.localPosition = new Vector3(0, 2, -8);
            aim.localRotation = Quaternion.Euler(10, 0, 0);
            GameObject cam = Make("Main Camera").With<Camera>().With<CameraMove>();
            cam.tag = "MainCamera";
            CameraMove follow = cam.GetComponent<CameraMove>();
            follow._moveSpeed = 3;
            follow._moveDis = 0.05f;
            cam.AddComponent<StageResource>().m_pMainCam = cam.GetComponent<Camera>();
            // The six move buttons, three a side (run, walk, crawl), named after their directions.
            foreach (string btn in new[] { "LeftButtons/FBack_Front", "LeftButtons/Back_Front", "LeftButtons/Back_Down",
                "RightButtons/FForward_Front", "RightButtons/Forward_Front", "RightButtons/Forward_Down" })
            {
                SixButton six = Make("UI Root/UIs/FieldImg/" + btn).With<UISprite>().With<BoxCollider2D>().AddComponent<SixButton>();
                string[] dir = six.name.Split('_');
                six._horDir = Enum.Parse<PlayerDecision.HorizontalMove>(dir[0]);
                six._verDir = Enum.Parse<PlayerDecision.VerticalMove>(dir[1]);
            }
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
        else if (sceneName == INI._sMainScene)
        {
            // The lobby and its popups, as Scene_Main's fields and the FindChild paths name them.
            string lobby = "UI_Lobby/", res = lobby + "Info/ScrollRoot/Scroll_View/Res/", info = "UI_Popup_LobbyCatInfo/Detail/",
                stage = "UI_Popup_StageSelect/Select/", cat = "UI_Popup_CatSelect/Root/", lang = string.Join(",", Enum.GetNames(typeof(Language)));
            All<Transform>(lobby + "Main/CatList/Scroll_View/Icon/Lock", lobby + "Option/root/Btn/{Bgm,Sfx}/Off", info + "UpGradeBtn/Icon",
                stage + "Scroll/ScrollView/Res/{Star0,Star1,Star2}", cat + "Scroll/Res/{Check_Prev,Check_Cur}", "Player/Bip001 Head");
            All<UILabel>(lobby + "Main/{Money,Btn/Book,Btn/Inven,Btn/Info,Btn/Start,Btn/Option}/Label", lobby + "Quit/PopupImg/MainText/Text",
                lobby + "{Inven,Book}/root/{Name,Decription}", lobby + "Book/root/{Hp,LV,Skill}{,/Label}", res + "Title", res + "DecriptionLabel{0,1,2}",
                res + "{Story0,Story1,Fish0,Fish1,Cat0,Cat1,Prograss}/Label", lobby + "{Option,Trans}/root/bg/Label", lobby + "Trans/root/Btn/{" + lang + "}/Label",
                info + "{Btn,Name}", info + "{Decription,Level,Hp,UpGradeBtn}{,/Label}", stage + "{Label0,Label1,Scroll/ScrollView/Res/Label}", cat + "bg/Text",
                cat + "{Cur,Prev}/{Name,LV,LV/Label,Hp,Hp/Label,Skill,Skill/Label}");
            All<UISprite>(lobby + "Main/CatList/Scroll_View/Icon/Icon", lobby + "{Inven,Book}/root/ScrollRoot/Scroll_View/Icon/Sprite", lobby + "Inven/root/Icon",
                lobby + "Book/root/Profile", res + "{Story0,Story1,Photo}", info + "Icon", stage + "Btn/{0,1,2,3,4}", stage + "{Scroll/ScrollView/Res,Icon}",
                cat + "Scroll/Res/Icon", cat + "{Cur,Prev}/{Icon,SkillIcon}");
            All<UIButton>(lobby + "Main/Btn/{Book,Inven,Info,Start,Option}", lobby + "Main/CatList/Scroll_View/Icon", lobby + "Quit/PopupImg/{YesBtn,NoBtn}",
                lobby + "{Inven,Book}/{Return,root/ScrollRoot/Scroll_View/Icon}", res + "Return", lobby + "Option/root/Btn/{Bgm,Sfx,Home,Trans,Return,Close}",
                lobby + "Trans/root/Btn/{" + lang + ",Return}", info + "{Close,Btn,UpGradeBtn}", stage + "Btn/{0,1,2,3,4}", stage + "{Return,Scroll/ScrollView/Res}",
                cat + "{Start,Return,Scroll/Res}");
            All<UIScrollView>(lobby + "{Main/CatList,Inven/root/ScrollRoot,Book/root/ScrollRoot}/Scroll_View");
            All<UISlider>(res + "Prograss");
            All<TweenScale>(lobby + "Quit/PopupImg");
            All<BoxCollider>(cat + "Start");
            Scene_Main main = Make("Scene_Main").AddComponent<Scene_Main>();
            main.m_UILobby = Make("UI_Lobby");
            main.m_UICatInfo = Make("UI_Popup_LobbyCatInfo");
            main.m_UIStageSelect = Make("UI_Popup_StageSelect").With<UI_Popup_StageSelect>();
            main.m_UICatSelect = Make("UI_Popup_CatSelect").With<UI_Popup_CatSelect>();
            main.m_pPlayer = Make("Player");
            main.m_colMoveRange = Make("MoveRange");
            main.m_colMoveRange.transform.position = new Vector3(10, 0, 5);
            main.m_colMoveRange.transform.localScale = new Vector3(8, 1, 4);
        }
    }

    /// <summary>After World.Boot(): loads MainScene and runs its first frames; gives its Scene_Main.</summary>
    public static Scene_Main Lobby()
    {
        EngineHost.BuildScene = Build;
        SceneManager.LoadScene(INI._sMainScene);
        EngineHost.Step(2);
        return GameObject.Find("Scene_Main").GetComponent<Scene_Main>();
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

    /// <summary>The paths, "{a,b}" standing for either choice.</summary>
    static IEnumerable<string> Each(string path)
    {
        int a = path.IndexOf('{'), b = path.IndexOf('}');
        if (a < 0) return new[] { path };
        return path.Substring(a + 1, b - a - 1).Split(',').SelectMany(s => Each(path.Substring(0, a) + s + path.Substring(b + 1)));
    }

    /// <summary>Makes the objects at the paths (as in Each), each with a T.</summary>
    static void All<T>(params string[] paths) where T : Component
    {
        foreach (GameObject go in paths.SelectMany(Each).Select(Make))
            if (!go.GetComponent<T>()) go.AddComponent<T>();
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

    public static GameObject Obj(GameObject root, string path) => root.transform.Find(path).gameObject;
    public static bool On(GameObject root, string path) => Obj(root, path).activeSelf;
    public static string Ui(int id) => UI_Table.GetIns.GetString(id);

    /// <summary>A tap on the object (at the path from it), then a frame.</summary>
    public static void Tap(GameObject go, string path = null)
    {
        EngineHost.Send(path == null ? go : Obj(go, path), "OnClick");
        EngineHost.Step();
    }

    /// <summary>The label texts, or else sprite names, at the paths (as in Each) from the root.</summary>
    public static string[] Read(GameObject root, string paths)
    {
        return Each(paths).Select(p => Obj(root, p)).Select(go => go.GetComponent<UILabel>() ? go.GetComponent<UILabel>().text : go.GetComponent<UISprite>().spriteName).ToArray();
    }
}
