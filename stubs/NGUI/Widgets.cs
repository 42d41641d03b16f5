// Stand-in for NGUI's widgets: UIRect, UIWidget, UIBasicSprite, UISprite, UISpriteData, UILabel, UITexture, UIPanel, UIRoot, UIProgressBar, UISlider, UIScrollView.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public int width = 100;
    public int height = 100;

    public override float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }

    // NGUI sizes the widget from its sprite or texture; without a known size the dimensions stay.
    public virtual void MakePixelPerfect() { }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }
}

public abstract class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally }

    public Flip flip = Flip.Nothing;
    float mFillAmount = 1f;

    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = value < 0f ? 0f : value > 1f ? 1f : value; }
    }
}

public class UISpriteData
{
    public int width;
    public int height;
}

public class UISprite : UIBasicSprite
{
    public string spriteName;

    // There is no atlas: the sprite's size is the widget's own size.
    public UISpriteData GetAtlasSprite()
    {
        if (string.IsNullOrEmpty(spriteName)) return null;
        return new UISpriteData { width = width, height = height };
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;

    public override void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width < 2 ? 2 : mainTexture.width;
        height = mainTexture.height < 2 ? 2 : mainTexture.height;
    }
}

public class UILabel : UIWidget
{
    public string text;
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = value < 0f ? 0f : value > 1f ? 1f : value; }
    }
}

public class UIRoot : MonoBehaviour
{
    public int activeHeight = 720;
}

public class UIProgressBar : MonoBehaviour
{
    float mValue = 1f;

    public float value
    {
        get { return mValue; }
        set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; }
    }
}

public class UISlider : UIProgressBar { }

public class UIScrollView : MonoBehaviour
{
    // Content is not laid out here, so there is no scroll offset to put back.
    public void ResetPosition() { }
}
