/*
 * Holds one lazily built instance whose OpenScaling pops a GameObject in from zero scale with an
 * NGUI TweenScale. The tween waits 0.1 s, then runs for 0.3 s along openCurve. That curve rises to
 * 1.2 at 70% of the time and settles at 1, so the object briefly grows past its full size.
 */
using UnityEngine;

public class UIEffect
{
    private static UIEffect instance = null;
    public static UIEffect getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new UIEffect();
            }
            return instance;
        }
    }

    public void OpenScaling(GameObject obj)
    {
        obj.transform.localScale = Vector3.zero;
        TweenScale tween = TweenScale.Begin(obj, 0.3f, Vector3.one);
        tween.duration = 0.3f;
        tween.delay = 0.1f;
        tween.animationCurve = openCurve;
    }

    AnimationCurve openCurve = new AnimationCurve(
                                        new Keyframe(0,0, 0f,1f),
                                        new Keyframe(0.7f,1.2f, 1f,1f),
                                        new Keyframe(1,1, 1f,1f)
                                        );
}
