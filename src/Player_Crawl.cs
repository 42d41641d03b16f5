/*
 * Switches the player's capsule between a tall shape (height 1.4, centre 0.7) and a low one
 * (height 0.5, centre 0.3), and moves Player_CheckCol's upper ray to match. A crawl starts through
 * CrawlStart or SlideStart. A slide pushes the player along a fixed direction in each StateUpdate
 * and, after 0.8 s, asks CrawlEnd to stand up. CrawlEnd restores the tall shape only when
 * isUpBlock finds nothing overhead, so a crawl under a ceiling stays on until a later call
 * succeeds. Init must run first, because it fetches the capsule that every shape change uses.
 */
using UnityEngine;

public class Player_Crawl : MonoBehaviour {

    private static Player_Crawl instance = null;

    public static Player_Crawl getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = Player_Anim.getIns.gameObject.AddComponent<Player_Crawl>();
            }
            return instance;
        }
    }

    private float _curTime = 0;

    private bool _isCrawl = false;
    private bool _isSliding = false;

    private Vector3 _slideDir;

    public Vector3 _lowCenter = new Vector3(0, 0.3f, 0);

    private CapsuleCollider _playerCapsule;

	public void Init () {
        // Looks the capsule up on the object named Player; setLowCol and setUpperCol both use this
        // reference.
        _playerCapsule = GameObject.Find("Player").GetComponent<CapsuleCollider>();
        _playerCapsule.height = 1.4f;
        _playerCapsule.center = new Vector3(0, 0.7f, 0f);
	}

    public void CrawlStart()
    {
        if (!_isCrawl && !Player_Climb.getInstance.isClimb())
        {
            _isCrawl = true;

            setLowCol();
        }
    }

    public void setLowCol()
    {
        _playerCapsule.height = 0.5f;
        _playerCapsule.center = _lowCenter;
        // The upper probe ray drops to 0.4, matching the crawl offset, so both wall rays sample at
        // crawl height.
        Player_CheckCol.getInstance._upPosOffset = new Vector3(0, 0.4f, 0);
    }

    public void setUpperCol()
    {
        _playerCapsule.height = 1.4f;
        _playerCapsule.center = new Vector3(0, 0.7f, 0);
        Player_CheckCol.getInstance._upPosOffset = new Vector3(0, 1f, 0);
    }

    public void SlideStart(Vector3 moveDir)
    {
        // A slide cannot begin while crawling, jumping, climbing or already sliding.
        if (!isCrawl() && !Player_Jump.getInstance.isJump() && !Player_Climb.getInstance.isClimb() && !_isSliding)
        {
		    _slideDir = moveDir;
		    _isSliding = true;
            CrawlStart();
            Manager_Sound.getInstance.PlaySFX(13);
        }
    }

	public void CrawlEnd (Transform player) {

        if (_isCrawl)
        {
		    
            // The slide flag and timer are cleared even when the ceiling check below keeps the
            // crawl on.
            if(_isSliding)
            {
			    _isSliding = false;
                _curTime = 0;
            }

            if (!Player_CheckCol.getInstance.isUpBlock(player))
            {
                setUpperCol();
                _isCrawl = false;
            }
        }
	}

	public void StateUpdate (Transform player, float speed) {
        if (_isSliding)
        {
            Player_Move.getInstance.StateUpdate(_slideDir, player);
            if (_isCrawl)
            {
                _curTime += Time.deltaTime;

                // Once 0.8 s has passed, CrawlEnd clears _isSliding whether or not it is blocked,
                // so the slide stops here either way and only the crawl may persist.
                if (_curTime > 0.8f)
                {
                    CrawlEnd(player);
                }
            }
        }
	
	}

	public bool isCrawl(){		
		return _isCrawl;
	}
    public bool isSliding()
    {
        return _isSliding;
    }
}
