/*
 * Moves the object along dir at _speed and destroys it once _time runs out. Awake starts Move and
 * plays _soundID unless it is -1.
 */
using UnityEngine;
using System.Collections;

public class AwakeRemove : MonoBehaviour {
    public float _time;
    public int _soundID = -1;
    public Vector3 dir = Vector3.zero;
    public float _speed = 1f;

    void Awake()
    {
        StartCoroutine("Move");
        if (_soundID != -1)
        {
            Manager_Sound.getInstance.PlaySFX(_soundID);
        }
    }

    IEnumerator Move()
    {
        if (dir != Vector3.zero)
        {
            transform.localPosition += dir * _speed * Time.deltaTime;
        }

        _time -= Time.deltaTime;
        if (_time < 0)
        {
            Destroy(gameObject);
        }
        else
        {
            // Each pass waits about one frame, then starts a fresh Move that repeats the step.
            yield return new WaitForSeconds(Time.deltaTime);
            StartCoroutine("Move");
        }
    }
}
