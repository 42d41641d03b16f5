/*
 * Drives the player's Animator from one lazily created instance that persists across scenes. It
 * freezes animation and physics while the game is paused and sets the MoveSpeed and AnimState
 * parameters each frame from jump, crawl, climb and clear state. It also plays footstep sounds
 * while the player is on the ground.
 */
using UnityEngine;

public class Player_Anim : MonoBehaviour
{
    //애니메이션
    const string _sAnimNum      = "AnimState";      //애니메이션 이름
    const string _sAnimSpeed    = "MoveSpeed";      //달리기 속도
    Animator _playerAnim;
    bool _isPause;
    float _curTime;

	static Player_Anim instance = null;
	
	/// <summary>
	/// First access creates a Player_State object that is kept across scene loads and adds this
	/// component to it.
	/// </summary>
	public static Player_Anim getIns
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject();
				go.name = "Player_State";
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Player_Anim>();
			}
			
			return instance;
		}
	}

	public void Init()
	{
		_playerAnim = GameObject.Find("Player").GetComponentInChildren<Animator>();
	}

	public void AnimUpdate(float moveSpeed)
	{
		// The Animator is looked up again whenever the reference is null, such as after the Player
		// it belonged to was destroyed.
		if(_playerAnim == null)
		{
			Init();
		}

        //스톱일때 애니메이션 종료(예외 처리)
        if (MainSystem._isPause)
        {
            // _isPause records the freeze, so waking the body and leaving playback happen once, on
            // the first unpaused frame.
            _isPause = true;
            _playerAnim.GetComponent<Rigidbody>().Sleep();
            _playerAnim.StartPlayback();
            return;
        }
        else
        {
            if (_isPause)
            {
                _isPause = false;
                _playerAnim.GetComponent<Rigidbody>().WakeUp();
                _playerAnim.StopPlayback();
            }
        }

        _playerAnim.SetFloat(_sAnimSpeed, Mathf.Abs(moveSpeed));

		//애니메이션 체크 부분
		if (MainSystem._stageClear)
		{
		  _playerAnim.SetInteger(_sAnimNum, (int)Player_Jump.AnimState.Victory);
		}
		else if (Player_Jump.getInstance.isJump())
		{
			_playerAnim.SetInteger(_sAnimNum, Player_Jump.getInstance.getJumpState());
		}
		else if (Player_Crawl.getInstance.isCrawl() || Player_Crawl.getInstance.isSliding())
		{
			_playerAnim.SetInteger(_sAnimNum, (int)Player_Jump.AnimState.Crawl);
		}
		else if (Player_Climb.getInstance.isClimb())
		{
			_playerAnim.SetInteger(_sAnimNum, (int)Player_Jump.AnimState.Climb);
		}
		else
		{
            _playerAnim.SetInteger(_sAnimNum, (int)Player_Jump.AnimState.Ground);
			MoveSound(moveSpeed);
		}
	}

	void MoveSound(float moveSpeed)
	{
        // _curTime counts down to the next footstep. It is 0 when movement starts, so the first
        // step sounds at once. A run sound plays above INI._walkSpeed and a walk sound otherwise,
        // each setting its own interval.
        if (moveSpeed == 0)
        {
            _curTime = 0;
            return;
        }

        _curTime -= Time.deltaTime;
        if (_curTime < 0)
        {
            if (!Player_Jump.getInstance.isJump())
            {
                if ( Mathf.Abs(moveSpeed) > INI._walkSpeed )
                {
                    Manager_Sound.getInstance.PlaySFX((int)SoundName.PLAYER_RUN);
                    _curTime = INI.m_fRunSound;
                }
                else
                {
                    Manager_Sound.getInstance.PlaySFX((int)SoundName.PLAYER_WALK);
                    _curTime = INI.m_fWalkSound;
                }
            }
        }
	}
}
