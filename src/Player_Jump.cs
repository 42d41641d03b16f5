/*
 * Moves the player vertically by hand on each frame where _jumpStart is set. JumpStart gives an
 * upward speed of 3.5, while FallStart begins at zero speed with full downward acceleration.
 * StateUpdate integrates both values, clamps them and writes the new y into the transform.
 * Horizontal motion is handed to Player_Move with the direction captured at the start. The jump
 * ends once the player is moving down and PlayerDecision.isFloor reports ground; a ceiling hit
 * while rising turns the jump into a fall.
 */
using UnityEngine;

public class Player_Jump : MonoBehaviour {
    /// <summary>
    /// Ground is 0 and Crawl starts at 3, leaving 1 and 2 for the rising and falling values that
    /// StateUpdate sets directly.
    /// </summary>
    public enum AnimState { Ground, Crawl = 3, Climb, Victory }

    private static Player_Jump instance = null;

    public static Player_Jump getInstance
    {
        get
        {
            if (instance == null)
            {
                instance = Player_Anim.getIns.gameObject.AddComponent<Player_Jump>();
            }
            return instance;
        }
    }

	private PlayerDecision _player;

	private float _jumpAmount = 0;
	private float FirstAmount = 3.5f;
    private float _accel = 0;
    private float maxAccel = -30f;

	private bool _jumpStart = false;

    private Vector3 _moveDir;

    private int _animNum = 0;
	
	public void Init () {
		_player = GameObject.Find("Player").GetComponent<PlayerDecision>();
	}

    public void JumpStart(Vector3 movedir)
    {
		if (!_jumpStart && !Player_Crawl.getInstance.isCrawl() && !Player_Climb.getInstance.isClimb()) {
			_jumpStart = true;
			_jumpAmount = FirstAmount;
            _accel = 0;
            _moveDir = movedir;
            Manager_Sound.getInstance.PlaySFX(14);
		}
	}

    public void FallStart(Vector3 movedir)
    {
        if (!_jumpStart)
        {
            _jumpStart = true;
            _jumpAmount = 0;
            _accel = maxAccel;
            _moveDir = movedir;
            // A fall also ends any crawl, where the ceiling allows it.
            Player_Crawl.getInstance.CrawlEnd(_player.transform);
        }
    }

    public void JumpStop()
    {
        _jumpStart = false;
        _jumpAmount = 0;
        _accel = 0;
        _moveDir = Vector3.zero;
    }
	
	public void StateUpdate () {
		if (_jumpStart) {

            Player_Move.getInstance.StateUpdate(_moveDir, _player.transform);

            Vector3 playerPos = _player.transform.position;

            // maxAccel is negative, so this subtracts 30 per second. After 0.5 s _accel is -15,
            // and from 1 s on it stays clamped at -30.
            _accel -= -maxAccel * Time.deltaTime;

            if (_accel < maxAccel)
                _accel = maxAccel;

            // _jumpAmount acts as a vertical speed. Starting from 3.5 it follows about 3.5 - 15t²,
            // crosses zero near 0.48 s and reaches the -3.5 clamp near 0.68 s.
            _jumpAmount += _accel * Time.deltaTime;

            if (_jumpAmount < -FirstAmount)
                _jumpAmount = -FirstAmount;

			playerPos.y += _jumpAmount * Time.deltaTime ;
			_player.transform.position = playerPos;

			if(_jumpAmount<0){
                // On each falling frame the player is first stood up from a crawl if there is
                // room, then PlayerDecision is asked whether there is ground underneath.
                Player_Crawl.getInstance.CrawlEnd(_player.transform);
				_jumpStart = !_player.isFloor();
                if (_jumpStart)
                {
                    _animNum = 2;
                }
                else
                {
                    _animNum = (int)AnimState.Ground;
                    Manager_Sound.getInstance.PlaySFX(15);
                }
            }
            else
            {
                _animNum = 1;
                if (Player_CheckCol.getInstance.isUpBlock(_player.transform))
                {
                    // Cleared first because FallStart does nothing while _jumpStart is still set.
                    _jumpStart = false;
                    FallStart(_moveDir);
                }
            }
		}
        else
        {
            _animNum = (int)AnimState.Ground;
        }
	}

	public bool isJump(){		
		return _jumpStart;
    }

    public int getJumpState()
    {
        return _animNum;
    }
}
