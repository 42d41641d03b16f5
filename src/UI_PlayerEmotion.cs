/*
 * Floats an icon beside the player. Each frame, a point offset (1.1, 1.2) from the player is
 * projected through the in-game camera to the screen, then back into world space through the NGUI
 * camera, so the sprite tracks the player on the UI layer. TalkIcon shows or hides the icon by
 * alpha and picks its sprite from the item tag.
 */
using UnityEngine;

public class UI_PlayerEmotion : MonoBehaviour {

    private const string _sGoodItem = "GoodItem";
    private const string _sBadItem = "BadItem";
    private const string _sKeyItem = "KeyItem";

    private const string _sGoodItemName = "UI_ICON_HEART";
    private const string _sBadItemName = "UI_ICON_CRACK";
    private const string _sKeyItemName = "UI_ICON_NOTE";

    private UISprite _myImg;

    private Transform _playerPos;

    private Camera _nguiCam;

    void Awake()
    {
        _myImg = GetComponent<UISprite>();
        // The NGUI camera must be a sibling named Camera under the same parent.
        _nguiCam = transform.parent.Find("Camera").GetComponent<Camera>();
        _playerPos = GameObject.FindWithTag("Player").transform;
        _myImg.alpha = 0;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 screenPos = MainSystem.m_pInGameCamara.WorldToScreenPoint(_playerPos.transform.position + new Vector3(1.1f, 1.2f, 0));
        Vector3 viewportPos = _nguiCam.ScreenToViewportPoint(screenPos);
        // A z of 0 places the result at zero distance from the NGUI camera.
        viewportPos.z = 0;
        transform.position = _nguiCam.ViewportToWorldPoint(viewportPos);
    }

    public void TalkIcon(bool isOn, string iconID)
    {
        if (isOn)
        {
            _myImg.alpha = 1;
            // Any ID other than GoodItem or KeyItem, null included, falls through to the crack
            // sprite.
            if(iconID == _sGoodItem)
                _myImg.spriteName = _sGoodItemName;
            else if(iconID == _sKeyItem)
                _myImg.spriteName = _sKeyItemName;
            else
                _myImg.spriteName = _sBadItemName;
        }
        else
            _myImg.alpha = 0;
    }
}
