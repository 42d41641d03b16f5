/*
 * Plays a cutscene built from child Cutscene_Texts pages, showing them one at a time and then
 * running an end sequence. Awake hides every page and starts a self-restarting coroutine. That
 * coroutine activates the current page, waits until the page reports it has finished printing,
 * then advances. After the last page, or when SkipFunc is called, the screen fades to black, the
 * registered callback runs and the object destroys itself. _isEnd keeps these two paths from both
 * ending the cutscene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Cutscene : MonoBehaviour {
    private Cutscene_Texts[] _textObj;
    private int _curImage = 0;
    private bool _isEnd=false;
    private CallBack _callbackFunc;
    void Awake() {
        _textObj=GetComponentsInChildren<Cutscene_Texts>();
        for(int i=0; i<_textObj.Length; i++)
            _textObj[i].gameObject.SetActive(false);
        // Started by name so that SkipFunc can stop it with StopCoroutine("StartImage"). At least
        // one child page is expected, since the coroutine indexes page 0 at once.
        StartCoroutine("StartImage");
    }
    public void setCallbackFunc(CallBack callbackFunc) {
        _callbackFunc=callbackFunc;
    }
    public void SkipFunc() {
        // A skip stops the page sequence and is ignored once the end has begun, so the end runs
        // only once.
        if(_isEnd) return;
        _isEnd=true;
        StopCoroutine("StartImage");
        StartCoroutine("SkipCoroutine");
    }
    private void EndFunc() {
        if(_callbackFunc!=null) _callbackFunc();
        if(MainSystem.m_iSelectSceneID==1) {
            GameObject _clear=Instantiate(Resources.Load("UI/ClearAlarm") as GameObject);
            var label=_clear.GetComponentInChildren<UILabel>();
            StageTableData stage=Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID];
            label.text=UI_Table.GetIns.GetString(stage.stageClearID);
        }
        Destroy(gameObject);
    }
    IEnumerator SkipCoroutine() {
        UI_Fade.getInstance.FadeIn(1f, Color.black);
        yield return new WaitForSeconds(1f);
        UI_Fade.getInstance.FadeOut(0f, Color.black);
        EndFunc();
    }
    IEnumerator StartImage() {
        if(!_isEnd) {
            if(_textObj[_curImage].gameObject.activeSelf) {
                if(!_textObj[_curImage]._textPrint) {
                    if(_textObj[_curImage]._fadeOn)
                        UI_Fade.getInstance.FadeIn(1.5f, _textObj[_curImage]._color);
                    yield return new WaitForSeconds(2f);
                    _curImage++;
                    if(MainSystem.m_iSelectSceneID==100 && _curImage==2) {
                        Manager_Sound.getInstance.StopBGM();
                        Manager_Sound.getInstance.PlayBGM(28, true);
                    }
                    // With three pages, _curImage reaches 3 here after the third page finishes, so
                    // the page at index 2 is the one hidden once the fade ends.
                    if(_curImage>=_textObj.Length) {
                        _isEnd=true;
                        UI_Fade.getInstance.FadeIn(1f, Color.black);
                        yield return new WaitForSeconds(1f);
                        UI_Fade.getInstance.FadeOut(0f, Color.black);
                        _textObj[_curImage-1].gameObject.SetActive(false);
                        EndFunc();
                    } else if(_textObj[_curImage-1]._fadeOn)
                        UI_Fade.getInstance.FadeOut(0.1f, Color.black);
                }
            } else {
                // Activating a page starts its own text printing through its OnEnable. Later
                // passes then wait for its _textPrint to turn false before timing the 2-second
                // hold.
                _textObj[_curImage].gameObject.SetActive(true);
                if(_curImage!=0)
                    _textObj[_curImage-1].gameObject.SetActive(false);
            }
            yield return new WaitForSeconds(Time.deltaTime);
            StartCoroutine("StartImage");
        }
    }
}
