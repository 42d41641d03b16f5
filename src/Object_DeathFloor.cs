/*
 * Reports the player's death to the scene Manager's Manager_Waypoint whenever a Player-tagged
 * collider enters this trigger.
 */
using UnityEngine;

public class Object_DeathFloor : MonoBehaviour
{
    const string _sPlayer = "Player";
    Manager_Waypoint _waypoints;

	void Awake()
	{
        _waypoints = GameObject.Find("Manager").GetComponent<Manager_Waypoint>();
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(_sPlayer))
        {
            _waypoints.Death();
        }
    }
}
