/*
 * Popup that asks whether to return to the main menu. Awake plays sound 24, shows table string 400
 * and scales the panel in. ReturnMain clears the battle and stage-clear flags and loads the main
 * scene, and Close unregisters the popup from UI_BackBtn and destroys it.
 */
using UnityEngine;

public class UI_ReturnPopup : MonoBehaviour {

    private bool _isTouch;

    void Awake()
    {
        Manager_Sound.getInstance.PlaySFX(24);
        transform.Find("PopupImg/MainText").GetComponentInChildren<UILabel>().text = UI_Table.GetIns.GetString(400);
        UIEffect.getInstance.OpenScaling(transform.Find("PopupImg").gameObject);
        _isTouch    = false;
    }

    public void ReturnMain()
    {
        // _isTouch stops repeated clicks from starting the scene load more than once.
        if(!_isTouch)
        {
            _isTouch    = true;
            Debug.Log("UI_ReturnPopup.ReturnMain()");
            MainSystem._isBattle = false;
            MainSystem._stageClear = false;
            Manager_Sound.getInstance.PlayBGM(0, true);
            Manager_SceneLoad.getInstance.StartSceneLoad(INI._sMainScene, UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }

    public void Close()
    {
        _isTouch    = false;
        Debug.Log("UI_ReturnPopup.Close()");
        UI_BackBtn.getInstance.Close(this.gameObject);
        Destroy(this.gameObject);
    }
}
