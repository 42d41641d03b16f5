/*
 * Stage-scene HUD: hides the stage images and map button during battle, toggles the minimap open
 * and closed, and opens option and pause popups. A touch lock stays set until the minimap's open
 * or close callback releases it.
 */
using UnityEngine;

public class UI_StageScene : MonoBehaviour
{
	private const string _sLeftTalkbox		= "UI_SPEECH-BUBBLE_LEFT";
	private const string _sRightTalkbox	= "UI_SPEECH-BUBBLE_RIGHT";
	private const string _sMiddleTalkbox	= "UI_SPEECH-BUBBLE_CENTER";

	private const string _sDoorImage		= "UI_ICON_ESCAPE";

	private UIButton _mapUI;

	private GameObject _UIImages;

	UI_MiniMap _miniMap;

	private bool _isTouch = false;
	private bool _isMapOpen = false;

	private Color _onColor = Color.white;

	private UI_Pause _pauseObj;


	private void Start()
	{
		_UIImages = GameObject.Find("UIs");
		_mapUI = GameObject.Find("mapUI").GetComponent<UIButton>();
	}
	
	public void setBattle(bool isBattle)
	{
		_UIImages.SetActive(!isBattle);
		_mapUI.isEnabled = !isBattle;
	}

	public void MapUITouch()
	{
		// Taps while the minimap animates are ignored until EndTouch runs.
		if (!_isTouch){
			_isTouch = true;
			if (_miniMap == null)
			{
				_miniMap = Instantiate(Resources.Load("UI/MiniMap") as GameObject).GetComponent<UI_MiniMap>();
			}

			if (!_isMapOpen)
			{
				_miniMap.Open(new CollBackStory(EndTouch));
			}
			else
			{
				_miniMap.Close(new CollBackStory(EndTouch));
			}
			_isMapOpen = !_isMapOpen;
			Manager_Sound.getInstance.PlaySFX(18);
		}
	}

	public void minimapClose()
	{
		if(_isMapOpen)
			_miniMap.Close(new CollBackStory(EndTouch));
		// Forces the closed state; when the map is already closed, no Close call is made.
		_isMapOpen = false;
	}

	private void EndTouch()
	{
		_isTouch = false;
	}

	public void OptionOpen()
	{
		GameObject option = Instantiate(Resources.Load("UI/Option") as GameObject);
	}

	public void Pause()
	{
		// The pause popup is created once and reused.
		if (_pauseObj == null)
			_pauseObj = Instantiate(Resources.Load("UI/Pause") as GameObject).GetComponent<UI_Pause>();
		
		_pauseObj.Open();		
	}

}
