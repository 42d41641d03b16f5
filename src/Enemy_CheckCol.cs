using UnityEngine;


public class Enemy_CheckCol : MonoBehaviour {

	//~ Private members =========================================================
	private const string		_sFloor				= "BG_Floor";
	private const string		_sWall				= "BG_Wall";
	private const string		_sPlayer			= "Player";

	//~ Methods =================================================================
	/* [이동]을 담당하는 클래스들에서 사용할 변수들 */
	/* [오브젝트의 어떤 transform, 어떤 방향, 얼마의길이] */
	public static bool IsPlayer( Transform obj, Vector3 dir, float dis )
	{
		bool playerCheck = false;

		RaycastHit hit;
		Physics.Raycast( obj.position, dir.normalized, out hit, dis );
		// The debug ray is drawn one unit long whatever dis is.
		Debug.DrawRay( obj.position, dir.normalized, Color.blue, 0.2f );
        if (hit.collider != null && hit.transform.CompareTag(_sPlayer))
        { 
            playerCheck = true;
        }
		return playerCheck;
	}	//	public static bool IsPlayer(  
}
