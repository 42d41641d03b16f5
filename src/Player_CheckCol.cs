/*
 * Raycast probes around the player answer questions about ground below, walls and floor-tagged
 * obstacles ahead, and blocks overhead, each by testing the tag of whatever collider a ray hits.
 * The single instance is added lazily to the object behind Player_Anim.getIns, so every caller
 * shares one copy and its fields. isWall and isObstacle each cast two parallel rays, from
 * _upPosOffset and _crawlOffset, so a hit at either height counts. checkObstacle stores the
 * isObstacle result in _closeObstacle, and closeObstacle returns that stored value without casting
 * again. _upPosOffset is public and is rewritten by Player_Crawl when the capsule shrinks or
 * grows, which moves the upper ray.
 */
using UnityEngine;

public class Player_CheckCol : MonoBehaviour {

    private static Player_CheckCol instance = null;

    public static Player_CheckCol getInstance
    {
        get
        {
            if (instance == null)
            {
                // Created on first access as a component on Player_Anim's object; later calls
                // reuse it.
                instance = Player_Anim.getIns.gameObject.AddComponent<Player_CheckCol>();
            }
            return instance;
        }
    }

	private bool _closeObstacle = false;

    public Vector3 _upPosOffset = new Vector3(0, 1f, 0);
    public Vector3 _crawlOffset = new Vector3(0, 0.4f, 0);

    private string _sFloor = "BG_Floor";
    private string _sWall = "BG_Wall";
    private string _sMoveStone = "MoveStone";
	
	public bool isFloor(Transform player){
		RaycastHit hit;

        int layerMask = 1 << LayerMask.NameToLayer("Collider");
        
		// The ray starts 0.5 above the position and reaches 0.55, so it ends 0.05 below the feet.
		// Only the Collider layer is tested, and the result is read from hit, not from the return
		// value.
		Physics.Raycast(player.position + new Vector3(0, 0.5f, 0), -player.up, out hit, 0.55f, layerMask);
		Debug.DrawRay(player.position + new Vector3(0, 0.5f, 0), -player.up, Color.blue, 0.1f);
        
		if (hit.collider != null)
        {
			// Wall and MoveStone tags count as ground here too, so standing on top of either one
			// reports floor.
			if(hit.transform.CompareTag(_sFloor) ||
                hit.transform.CompareTag(_sMoveStone) ||
                hit.transform.CompareTag(_sWall))
                return true;
		}
        
        return false;
    }

    public bool isWall(Transform player, Vector3 moveDir, float dis)
    {
        RaycastHit hitUp,hitDown;
        
        // No layer mask is used here, unlike isFloor, so the first collider on any layer decides
        // the result.
        Physics.Raycast(player.position + _upPosOffset, moveDir, out hitUp, dis);
        Physics.Raycast(player.position + _crawlOffset, moveDir, out hitDown, dis);

        if (hitUp.collider != null)
        {
            if (hitUp.transform.CompareTag(_sWall) || 
                hitUp.transform.CompareTag(_sMoveStone))
                return true;
        }

        if (hitDown.collider != null)
        {
            if (hitDown.transform.CompareTag(_sWall) ||
                hitDown.transform.CompareTag(_sMoveStone))
                return true;
        }

        return false;
    }

    public bool isObstacle(Transform player, Vector3 moveDir, float dis)
    {
        RaycastHit hitUp, hitDown;

        Physics.Raycast(player.position + _upPosOffset, moveDir, out hitUp, dis);
        Physics.Raycast(player.position + _crawlOffset, moveDir, out hitDown, dis);

        if (hitUp.collider != null)
        {
            // Only Floor-tagged hits count, whereas isWall reacts to Wall and MoveStone.
            if (hitUp.transform.CompareTag(_sFloor))
                return true;
        }

        if (hitDown.collider != null)
        {
            if (hitDown.transform.CompareTag(_sFloor))
                return true;
        }

        return false;
    }

    public void checkObstacle(Transform player, Vector3 moveDir, float dis)
    {
        // The cached value is read by Player_Move and Player_Climb on later frames through
        // closeObstacle.
        _closeObstacle = isObstacle(player, moveDir, dis);
    }

    public bool closeObstacle()
    {
        return _closeObstacle;
    }

    public bool isUpBlock(Transform player)
    {
        RaycastHit hit;
        int layerMask = 1 << LayerMask.NameToLayer("Collider");

        // Casts upward from the position itself for 1.55. That is just past the 1.4 standing
        // capsule height that Player_Crawl.setUpperCol sets.
        Physics.Raycast(player.position, player.up, out hit, 1.55f, layerMask);

        if (hit.collider != null)
        {
            if (hit.transform.CompareTag(_sFloor) ||
                hit.transform.CompareTag(_sWall) ||
                hit.transform.CompareTag(_sMoveStone))
                return true;
        }

        return false;
    }

}
