/*
 * Exit-confirmation popup: on creation it plays sound 24, sets its text from table string 401 and
 * scales in; Close_Game quits, and Close unregisters it from UI_BackBtn and destroys it.
 */
using UnityEngine;

public class UI_ClosePopup : MonoBehaviour
{
    void Awake()
    {
        Manager_Sound.getInstance.PlaySFX(24);
        transform.Find("PopupImg/MainText").GetComponentInChildren<UILabel>().text = UI_Table.GetIns.GetString(401);
        UIEffect.getInstance.OpenScaling(transform.Find("PopupImg").gameObject);
    }

    public void Close_Game()
    {
        Application.Quit();
    }

    public void Close()
    {
        UI_BackBtn.getInstance.Close(this.gameObject);
        Destroy(this.gameObject);
    }
}
