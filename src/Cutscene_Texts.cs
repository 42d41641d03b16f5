/*
 * Types out the lines of one cutscene page character by character, and tells the caller it is done
 * by setting _textPrint to false. Enabling the page looks up its text in UI_Table for the current
 * language, starts the first line's tween and sound, and starts a self-restarting print coroutine.
 * Touch and the coroutine both advance lines through NextLine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cutscene_Texts : MonoBehaviour {
    public int[] _textID;
	private string[] _textStr;
	private UILabel[] _textLabel;
    private UIPlayTween[] _moveObj;
    public bool _fadeOn;

    private float _curTime = 0;
    private int _curLine = 0;
    private int _curChar = 0;
    private float _printSpeed = 0.07f;
    public Color _color=Color.black;
    public bool _textPrint = true;

    public int _soundID=-1;

    private void Init()
    {
        UI_Table.GetIns.Load();

        // One running index walks _textID across both label groups. With two static labels under
        // Texts and three under Labels, IDs 0 and 1 fill the static labels and IDs 2 to 4 become
        // the typed lines.
        int i=0;
        if(transform.Find("Texts")) {
            foreach(var label in transform.Find("Texts").GetComponentsInChildren<UILabel>()) {
                label.text=UI_Table.GetIns.pDic[_textID[i]].text[MainSystem._curLanguage];
                i++;
            }
        }

        _textLabel=transform.Find("Labels").GetComponentsInChildren<UILabel>();
        _textStr=new string[_textLabel.Length];
        for(int j=0;j<_textStr.Length;j++) {
            _textStr[j]=UI_Table.GetIns.pDic[_textID[i]].text[MainSystem._curLanguage];
            // Typed labels start empty and are filled by TextPrint one character at a time.
            _textLabel[j].text=null;
            i++;
        }

        // Tweens are matched to lines by index: line n plays the nth UIPlayTween found in the
        // children, if there is one.
        _moveObj=GetComponentsInChildren<UIPlayTween>();

        _curLine=0;
        _curChar=0;
    }
    void OnEnable() {
        Init();
        if(_moveObj.Length>_curLine) {
            _moveObj[_curLine].Play(true);
            if(_moveObj[_curLine].GetComponent<Cutscene_sound>())
                _moveObj[_curLine].GetComponent<Cutscene_sound>().StartSound();
        }
        StartCoroutine("TextPrint");
    }
    /// <summary>
    /// Completes the current line at once and moves on, without the half-second end-of-line pause.
    /// </summary>
    public void Touch() {
        if(_textPrint) {
            _textLabel[_curLine].text=_textStr[_curLine];
            NextLine();
        }
    }
    private void NextLine() {
        _curLine++;
        if(_curLine>=_textStr.Length) {
            // Turning this off ends the print coroutine and signals Cutscene that the page is
            // finished.
            _textPrint=false;
            if(_soundID!=-1)
                Manager_Sound.getInstance.PlaySFX(_soundID);
        } else {
            _curChar=0;
            if(_moveObj.Length>_curLine) {
                _moveObj[_curLine].Play(true);
                if(_moveObj[_curLine].GetComponent<Cutscene_sound>())
                    _moveObj[_curLine].GetComponent<Cutscene_sound>().StartSound();
            }
        }
    }
    IEnumerator TextPrint() {
        if(_textPrint) {
            _curTime+=Time.deltaTime;
            // One character is added each time the summed frame time passes 0.07 seconds. The
            // counter then restarts from zero, so any time beyond the threshold is dropped.
            if(_curTime>_printSpeed) {
                _curTime=0;
                _textLabel[_curLine].text+=_textStr[_curLine][_curChar++];
                if(_curChar>=_textStr[_curLine].Length) {
                    // Half-second pause at the end of each line before moving on, unless a touch in
                    // the pause has moved on already.
                    int line=_curLine;
                    yield return new WaitForSeconds(0.5f);
                    if(line==_curLine)
                        NextLine();
                } else {
                    // Spaces are appended in the same step so they add no visible delay; the last
                    // character is left to the next step, which ends the line.
                    while(_curChar<_textStr[_curLine].Length-1 && _textStr[_curLine][_curChar]==' ')
                        _textLabel[_curLine].text+=_textStr[_curLine][_curChar++];
                }
            }
            yield return new WaitForSeconds(Time.deltaTime);
            StartCoroutine("TextPrint");
        }
    }
}
