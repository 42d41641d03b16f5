/*
 * Full-screen fade overlay driven by an NGUI TweenAlpha on a child sprite. getInstance
 * instantiates the FadePanel prefab once and keeps it across scenes, and Awake caches the tween
 * and disables it. FadeIn tints the sprite and tweens alpha from 0 to 1, and FadeOut tweens it
 * from 1 to 0.
 */
using UnityEngine;

public class UI_Fade : MonoBehaviour {

    private TweenAlpha _fadeImg;
    private bool _isStart    = false;
    private static UI_Fade instance = null;

    public static UI_Fade getInstance
    {
        get
        {
            if (instance == null)
            {
                GameObject go   = Instantiate(Resources.Load("UI/FadePanel") as GameObject);
                DontDestroyOnLoad(go);
                instance        = go.GetComponent<UI_Fade>();
            }

            return instance;
        }
        
    }

    void Awake()
    {
        _fadeImg            = GetComponentInChildren<TweenAlpha>();
        _fadeImg.enabled    = false;
    }

    public void FadeIn(float duration, Color color)
    {
        // _isStart turns repeated FadeIn calls into no-ops until FadeOut or EndFade clears it, so
        // a running fade-in is not restarted.
        if( !_isStart )
        {
            _isStart = true;
            _fadeImg.GetComponent<UISprite>().color = color;
            _fadeImg.enabled            = true;
            _fadeImg.value              = 0;
            _fadeImg.from               = 0;
            _fadeImg.to                 = 1;
            _fadeImg.duration           = duration;
            _fadeImg.ResetToBeginning();
            _fadeImg.PlayForward();
        }
    }

    public void FadeOut(float duration, Color color)
    {
        _isStart = false;
        _fadeImg.GetComponent<UISprite>().color = color;
        _fadeImg.enabled            = true;
        _fadeImg.value              = 0;
        _fadeImg.from               = 1;
        _fadeImg.to                 = 0;
        _fadeImg.duration           = duration;
        _fadeImg.ResetToBeginning();
        _fadeImg.PlayForward();
    }
    public void EndFade()
    {
        _isStart = false;
    }

    public bool isDark()
    {
        // The comparison is exact, so this is true only once the tween value has reached 1, as at
        // the end of FadeIn, and not partway through.
        return (_fadeImg.value == 1);
    }
}
