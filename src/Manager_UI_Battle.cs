/*
 * Shows and hides the battle HUD around each battle. Awake registers this object as
 * MainSystem.m_UIBattleHUD, caches the turn banner, the end banner and a child camera, and turns
 * the camera off. StartBattle enables the camera and battle input, Result shows the outcome banner
 * during teardown, and EndBattle hides everything again.
 */
using UnityEngine;

public class Manager_UI_Battle : MonoBehaviour
{
    private const string _sWin = "icon_win";
    private const string _sLose = "icon_gameover";
    private const string _sPlayerTurn = "Player Turn";
    private const string _sEnemyTurn = "Enemy Turn";
    private TouchManager _touchManager;
    private UI_StageScene _uiManager;

    //UI
    private UISprite _turnUI;
    private UILabel _turnText;

    
    //End
    private UISprite _endUI;
    GameObject _endUIObj;

    private Camera _myCamera;

    void Awake ()
    {
        MainSystem.m_UIBattleHUD = this.gameObject;
        _touchManager = GameObject.Find("Manager").GetComponent<TouchManager>();
        _uiManager = GameObject.Find("UI Root").GetComponent<UI_StageScene>();
        _turnUI = GameObject.Find("UI_Turn").GetComponent<UISprite>();

        _turnText = _turnUI.GetComponentInChildren<UILabel>();

        _endUIObj = GameObject.Find("UI_BattleEnd");
        _endUI = _endUIObj.GetComponent<UISprite>();
        _myCamera = GetComponentInChildren<Camera>();
        _myCamera.enabled =false;
    }

    public void StartBattle()
    {
        _myCamera.enabled = true;
        _touchManager.setBattle(true);
        _uiManager.setBattle(true);
        _endUI.alpha = 1;
        _endUIObj.SetActive(false);
        _turnUI.enabled = true;
        _turnText.enabled = true;
    }

    public void Result(bool isWin)
    {
        _endUIObj.SetActive(true);
        Manager_Sound.getInstance.PlaySFX(17);
        // The sprite is assigned only when it differs, so a second win in a row leaves icon_win as
        // it is.
        if (isWin && _endUI.spriteName != _sWin)
        {
            _endUI.spriteName = _sWin;
        }
        else if (!isWin && _endUI.spriteName != _sLose)
        {
            _endUI.spriteName = _sLose;
        }
    }

    public void EndBattle()
    {
        _touchManager.setBattle(false);
        _uiManager.setBattle(false);
        // The end banner is made invisible here; StartBattle sets its alpha back to 1.
        _endUI.alpha = 0;
        _endUIObj.SetActive(false);
        _turnUI.enabled = false;
        _turnText.enabled = false;
        _myCamera.enabled = false;
    }
}
