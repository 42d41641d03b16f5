/*
 * A pause panel. Open sets MainSystem._isPause, registers the panel with UI_BackBtn and shows the
 * Image child, and Close reverses all three. The two mute icons mirror INI's sound flags: each
 * button asks Manager_Sound to flip its setting, then shows its icon when that sound is off.
 */
using UnityEngine;

public class UI_Pause : MonoBehaviour {

    private GameObject _myImg;
    private UISprite[] _muteImg = new UISprite[2];

    public void Open()
    {
        MainSystem._isPause = true;
        UI_BackBtn.getInstance.Open(gameObject);
        // The first Open only looks up the children; later opens reactivate the image that Close
        // hid.
        if (_myImg == null) {
			_myImg = transform.Find ("Image").gameObject;

			_muteImg [0] = _myImg.transform.Find ("Buttons/Fx_Btn/mute").GetComponent<UISprite> ();
			_muteImg [1] = _myImg.transform.Find ("Buttons/BGM_Btn/mute").GetComponent<UISprite> ();
		}
		else
			_myImg.SetActive (true);

		_muteImg [0].enabled = !INI.m_bSFXPlay;
		_muteImg [1].enabled = !INI.m_bBGMPlay;
	}

    public void Close()
    {
        MainSystem._isPause = false;
        UI_BackBtn.getInstance.Close(gameObject);
        _myImg.SetActive(false);
    }

    public void FxBtn()
    {
        Debug.Log("Pause_FxBtn");
        Manager_Sound.getInstance.FxOn (!INI.m_bSFXPlay);
		// INI is read again after the toggle, so the icon follows whatever state Manager_Sound
		// left.
		_muteImg [0].enabled = !INI.m_bSFXPlay;
    }

	public void BGMBtn()
	{
        Debug.Log("Pause_BGMBtn");
		Manager_Sound.getInstance.BGMOn (!INI.m_bBGMPlay);
		_muteImg [1].enabled = !INI.m_bBGMPlay;
	}

    public void EndGame()
    {
        GameObject obj = Resources.Load("UI/ClosePopup") as GameObject;
        // The close popup is loaded from Resources, instantiated and handed to UI_BackBtn.
        UI_BackBtn.getInstance.Open(Instantiate(obj));
    }

}
