/*
 * Makes this the current waypoint in Manager_Waypoint when the player enters, and spawns the
 * WaypointFx effect under it.
 */
using UnityEngine;

public class Object_Waypoint : MonoBehaviour
{
    const string _sPlayer = "Player";
    GameObject _effectPrefab;
    Manager_Waypoint _waypoints;

	void Awake()
	{
        _waypoints      = GameObject.Find("Manager").GetComponent<Manager_Waypoint>();
        _effectPrefab   = Resources.Load("Effects/Fx/WaypointFx") as GameObject;
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(_sPlayer))
        {
            _waypoints.CurWaypoint(this);
            GameObject childObj = Instantiate(_effectPrefab, transform);
            // The prefab's own position is used as the local offset from the waypoint.
            childObj.transform.localPosition = _effectPrefab.transform.position;
        }
    }
}
