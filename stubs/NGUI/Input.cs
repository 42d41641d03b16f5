// Stand-in for NGUI's UIButtonColor, UIButton and UICamera (the host sends OnClick/OnPress to the tapped object and sets UICamera.currentTouch).
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    // As NGUI's UIButton: a button with a collider is enabled while its collider is; without one, while the component is.
    public bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col == null || col.enabled;
        }
        set
        {
            Collider col = GetComponent<Collider>();
            if (col != null) col.enabled = value;
            else enabled = value;
        }
    }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string hoverSprite;
    public string pressedSprite;
    string mNormalSprite;
    bool mPressed;

    // The sprite NGUI swaps; its name at first use is the normal sprite.
    UISprite Sprite()
    {
        UISprite sp = GetComponent<UISprite>();
        if (mNormalSprite == null && sp != null) mNormalSprite = sp.spriteName;
        return sp;
    }

    public string normalSprite
    {
        get { Sprite(); return mNormalSprite; }
        set
        {
            UISprite sp = Sprite();
            bool showing = sp != null && !string.IsNullOrEmpty(mNormalSprite) && sp.spriteName == mNormalSprite;
            mNormalSprite = value;
            if (sp != null && (showing || !mPressed)) sp.spriteName = value;
        }
    }

    internal void OnPress(bool isPressed)
    {
        if (!isEnabled) return;
        UISprite sp = Sprite();
        mPressed = isPressed;
        if (sp == null) return;
        string s = isPressed ? pressedSprite : mNormalSprite;
        if (!string.IsNullOrEmpty(s)) sp.spriteName = s;
    }

    internal void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    public static MouseOrTouch currentTouch = new MouseOrTouch();
}
