/*
 * Drops a trap downward at _fallSpeed on every unpaused frame and, every two seconds, snaps it
 * back to a point five units above where it stood at Awake. Touching the player reports a death to
 * Manager_Waypoint. Reset moves the trap to that start point without restarting its timer.
 */
using UnityEngine;

public class Object_FallTrap : MonoBehaviour
{
    const string _sPlayer = "Player";
    Vector3 _firstPos;
    public float _fallSpeed;
    private float _maxTime = 2.0f;
    private float _curTime;
    private Manager_Waypoint _waypoints;

	void Awake()
	{
        _waypoints  = GameObject.Find("Manager").GetComponent<Manager_Waypoint>();
        _firstPos   = transform.position + Vector3.up * 5.0f;
	}

    void Update()
    {
        if (MainSystem._isPause)
        {
            return;
        }

        transform.position += Vector3.down * _fallSpeed * Time.deltaTime;

        _curTime += Time.deltaTime;
        if (_curTime > _maxTime)
        {
            _curTime = 0;
            transform.position = _firstPos;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(_sPlayer))
        {
            _waypoints.Death();
        }
    }

    public void Reset()
    {
        transform.position = _firstPos;
    }
}
