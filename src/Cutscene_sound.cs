/*
 * Plays each _soundID entry once, after its matching _delayTime in seconds counted from
 * StartSound. PlaySound yields before touching _isPlay, so the array allocated just after
 * StartCoroutine exists by its first pass. The coroutine stops once every sound has played.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Cutscene_sound : MonoBehaviour {
    public int[] _soundID;
    public float[] _delayTime;
    private bool[] _isPlay;
    private float _curTime=0;

    public void StartSound() {
        StartCoroutine("PlaySound");
        _isPlay = new bool[_soundID.Length];
    }

    IEnumerator PlaySound() {
        yield return new WaitForSeconds(Time.deltaTime);
        _curTime += Time.deltaTime;
        bool isEnd = true;
        for(int i=0; i<_soundID.Length; i++) {
            if(!_isPlay[i] && _curTime > _delayTime[i]) {
                Manager_Sound.getInstance.PlaySFX(_soundID[i]);
                _isPlay[i] = true;
            }
            if(!_isPlay[i]) isEnd=false;
        }
        if(!isEnd)
            StartCoroutine("PlaySound");
    }
}
