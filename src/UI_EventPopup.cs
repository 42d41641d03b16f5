/*
 * Shows a popup by scaling its Image child forward, holds it for the delay passed to Init, then
 * plays the scale in reverse and destroys the object. One ClickEnd callback serves both tween
 * ends: bEndDirection, set just before the reverse starts, tells it whether to begin the wait or
 * to destroy.
 */
using UnityEngine;
using System.Collections;

public class UI_EventPopup : MonoBehaviour {

    private TweenScale pTweenScale;

    private float fDelayTime;
    private bool bEndDirection;

	//초기화
	public void Init (float _delay) {
        pTweenScale = transform.FindChild("Image").GetComponent<TweenScale>();
        fDelayTime = _delay;
        // Clearing first means the tween keeps only this one ClickEnd callback.
        pTweenScale.onFinished.Clear();
        pTweenScale.AddOnFinished(new EventDelegate(this, "ClickEnd"));

        pTweenScale.PlayForward();
	}

    //시작시 스타트 애니 끝났을 경우
    public void ClickEnd()
    {
        if (!bEndDirection)
        {
            StartCoroutine("End");
        }
        else
            Destroy(gameObject);
    }

    IEnumerator End()
    {
        yield return new WaitForSeconds(fDelayTime);
        bEndDirection = true;
        pTweenScale.PlayReverse();
        // The callback is re-added after the reverse begins, so the destroy branch runs when the
        // reverse finishes.
        pTweenScale.onFinished.Clear();
        pTweenScale.AddOnFinished(new EventDelegate(this, "ClickEnd"));
    }
}
