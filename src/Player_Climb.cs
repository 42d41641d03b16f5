/*
 * A climb runs as a small state machine. StartClimb arms it by setting _isReady, unless a jump is
 * in progress. StateUpdate then walks the player along the stored direction until Player_CheckCol
 * reports a close obstacle, after which it counts time with _isClimb set. While climbing the
 * capsule is a trigger; in the last 0.3 s it turns solid again and drag goes back to 5. After 2.5
 * s, EndClimb resets the state and either starts a crawl under a ceiling or restores the tall
 * collider and stops the player. StateUpdate returns false only on the frame that ends the climb.
 */
using UnityEngine;

public class Player_Climb : MonoBehaviour {

    private static Player_Climb instance = null;

    public static Player_Climb getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = Player_Anim.getIns.gameObject.AddComponent<Player_Climb>();
            }
            return instance;
        }
    }
    private bool _isClimb = false;
    private bool _isReady = false;

    private Vector3 _moveDir;

    private float _curTime = 0;
    private float _endTime = 2.5f;

    private CapsuleCollider _playerCapsule;

	private PlayerDecision _playerDecision;
    
    public bool StateUpdate(Transform player, Vector3 moveDir)
    {
		// Fetched lazily because the player transform only arrives as a parameter.
		if(_playerDecision==null)
			_playerDecision = player.GetComponent<PlayerDecision>();
        if (_isReady)
        {
            if (_isClimb)
            {
                _curTime += Time.deltaTime;

                // With _endTime at 2.5, time from 2.2 to 2.5 takes the middle branch, and earlier
                // time takes the trigger branch.
                if (_curTime > _endTime)
                {
                    EndClimb(player);
                    return false;
                }
                else if(_curTime>_endTime - 0.3f)
                {
                    // Under a ceiling the low collider is set before the capsule stops being a
                    // trigger.
                    if(Player_CheckCol.getInstance.isUpBlock(player))
                        Player_Crawl.getInstance.setLowCol();
                    _playerCapsule.isTrigger = false;

                    player.GetComponent<Rigidbody>().drag = 5f;
                }
                else
                    _playerCapsule.isTrigger = true;
                
            }
            else
            {
                if (Player_CheckCol.getInstance.closeObstacle())
                    _isClimb = true;
                else
                    Player_Move.getInstance.StateUpdate(_moveDir, player);
            }
        }
                
		return true;
    }

    public void EndClimb(Transform player)
    {
		if(_playerDecision==null)
			_playerDecision = player.GetComponent<PlayerDecision>();
        _curTime = 0;
        _isClimb = false;
        _isReady = false;
        
        // The ceiling check decides the exit: blocked leads to a crawl, clear restores the tall
        // collider and stops the player through PlayerDecision.
        if (Player_CheckCol.getInstance.isUpBlock(player))
			Player_Crawl.getInstance.CrawlStart();
        else
        {
            Player_Crawl.getInstance.setUpperCol();
			_playerDecision.Stop();
        }

        // Zeroes speed and acceleration so that movement after the climb starts from rest.
        Player_Move.getInstance.ResetMove();
    }

    public void StartClimb(Transform player, Vector3 moveDir)
    {
        if (!Player_Jump.getInstance.isJump())
        {
            _isReady = true;
            _moveDir = moveDir;
            _playerCapsule = player.GetComponent<CapsuleCollider>();

            // Drag is 0 during the climb; StateUpdate sets it back to 5 near the end.
            player.GetComponent<Rigidbody>().drag = 0f;
        }
    }

    public void Fall()
    {
        // Only disarms the climb; _isClimb and the timer are left unchanged.
        _isReady = false;
    }

    public bool isReady()
    {
        return _isReady;
    }

    public bool isClimb()
    {
        return _isClimb;
    }
}
