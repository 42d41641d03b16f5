/*
 * Moves the field player back to the last registered waypoint after a lost battle or a death, and
 * resets the remove-stones registered through InStone. Death fades to black, and MoveInit polls
 * each frame until the screen is dark before resetting and fading back in. When no waypoint is
 * registered, ResetPos leaves battle and stage-clear mode and reloads the main scene instead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class Manager_Waypoint : MonoBehaviour
{
    //최근 배틀 마친 스테이지로 리셋하기 위한 코드;
    private ArrayList _removeStones;
    private Object_Waypoint _curWaypoint;
    private Transform _player;
    
    void Awake ()
    {
        _removeStones = new ArrayList();

        _player = GameObject.Find("Player").transform;
    }
    
    public void InStone(GameObject stone)
    {
        _removeStones.Add(stone);
    }
    public void CurWaypoint(Object_Waypoint waypoint)
    {
        _curWaypoint = waypoint;
    }

    public void ResetPos()
    {
        if (_curWaypoint == null)
        {
            MainSystem._isBattle = false;
            MainSystem._stageClear = false;
            Manager_SceneLoad.getInstance.StartSceneLoad(INI._sMainScene, LoadSceneMode.Single);
            return;
        }

        Vector3 pos = _curWaypoint.transform.position;
        // The depth is fixed at -2 whatever the waypoint's own z is.
        pos.z = -2f;
        _player.transform.position = pos;

        Player_Jump.getInstance.JumpStop();
        Player_Jump.getInstance.FallStart(Vector3.zero);
    }

    public void Death()
    {
        UI_Fade.getInstance.FadeIn(0.3f, Color.black);
        StartCoroutine("MoveInit");
    }

    private IEnumerator MoveInit()
    {
        //UI 처리
        if (!UI_Fade.getInstance.isDark())
        {
            // Waits one frame, then restarts itself, polling until the fade reports dark.
            yield return null;
            StartCoroutine("MoveInit");
        }
        else
        {
            ResetPos();
            foreach (GameObject stone in _removeStones)
            {
                stone.GetComponentInChildren<Object_RemoveStone>().Reset();
            }


            UI_Fade.getInstance.FadeOut(0.01f, Color.black);
            yield return null;
        }
    }
}
