/*
 * Copies the target's position to the camera each LateUpdate; rotation is left unchanged.
 */
using UnityEngine;

public class MyCamera : MonoBehaviour 
{
	public GameObject m_target = null;

	void Start () 
	{
	}
		
	void LateUpdate ()
	{
		if(m_target == null)
			return;

		transform.position = m_target.transform.position;
	}
}
