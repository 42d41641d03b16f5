/*
 * Holds global game state as static fields that any script can read or write: the account, battle
 * and scene objects, cameras, HUD roots, the field player and enemy, the stage and enemy ids,
 * stage-clear rewards and flags for battle, pause, story and clear. Nothing here resets these
 * values, so they persist until some other code overwrites them.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MainSystem
{
    public static int _widthNum = 0;
    public static int _heightNum = 0;

    public static cAcount m_pAcount = null;

    public static BattleManager m_pBattleManager = null;

    public static Scene_Main m_pMainScene = null;

    public static BattleController m_battleControll = null;

    public static GameObject m_pFieldPlayer = null;

    public static List<ItemData> m_pListStageClear_Reword = new List<ItemData>();

    public static GameObject m_pFieldEnemy = null;

    public static int m_iBattleEnemyID = 0;

    public static int m_iStageID = 0;

    public static Vector3 m_Resoul = Vector3.zero;

    public static Vector3 m_ScrRes = Vector3.zero;

    public static Camera m_pInGameCamara = null;

    public static Camera m_pBattleCamera = null;

    public static GameObject m_UIBattleHUD = null;
    public static GameObject m_UIMainHUD = null;

    /// <summary>
    /// Returns the counter's current value and then increments it, so successive calls yield 1, 2,
    /// 3 and so on, provided nothing else writes the public m_UIDCount.
    /// </summary>
    public static ulong GetUID()
    {
        ulong temp = m_UIDCount;

        m_UIDCount += 1;

        return temp;
    }

    /// <summary>
    /// Starts at 1, so the first id issued is 1 and 0 is never handed out by GetUID.
    /// </summary>
    public static ulong m_UIDCount = 1;

    public static List<CChacter> m_ListCharcters = new List<CChacter>();

    public static bool _isBattle = false;
    public static bool _isPause = false;
    public static bool _isStory = false;
    public static bool _stageClear = false;

    public static int m_iSelectSceneID = 0;
    public static int _curLanguage = 0;
    public static int m_iLanguageNum = 10;
    public static string _sStar = string.Empty;
    public static float _clearTime = 0.0f;
}
