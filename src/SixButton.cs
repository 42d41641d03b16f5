/*
 * Turns presses and vertical swipes on one on-screen movement button into player actions, each
 * button configured by _verDir and _horDir. Pressing marks the button held and starts a crawl for
 * Down buttons, releasing or ending a drag stops the player, and a swipe of DragSensitivity up
 * jumps or climbs while one down slides. getMoveDir reports the held button's velocity, and Update
 * shuts the button off once the stage is cleared.
 */
using UnityEngine;

/* 플레이어의 이동을 담당하는 버튼 */
public class SixButton : MonoBehaviour {

	//~ Public members ==========================================================
	//	HOME페이지에서 각각의 버튼의 방향을 선언하는 변수들...
	public PlayerDecision.VerticalMove		_verDir;
	public PlayerDecision.HorizontalMove	_horDir;

	//~ Contents ================================================================
    private const float DragSensitivity = 100f;

	private const string	_sNormal	= "BTN_180X180_BLACK";
	private const string	_sClicked	= "BTN_180X180_PURPLE";
	private UISprite		_myImage;

    private BoxCollider2D   _myCol;

    /// <summary>
    /// _firstPos is the swipe baseline and _curPos the baseline plus drag deltas in y; a gap of
    /// DragSensitivity (100) either way fires one swipe and resets the baseline, so a long drag can
    /// fire several.
    /// </summary>
    private float           _firstPos;
    private float           _curPos;

	private bool			_isMoved;

	private PlayerDecision	_playerDecision;

	void Awake( )
	{
		_playerDecision = GameObject.Find( "Player" ).GetComponent<PlayerDecision>();
		_myImage = GetComponent<UISprite>( );
        _myCol = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        // Runs every frame after stage clear; the _isMoved check inside OnDragEnd keeps Stop from
        // being repeated.
        if (MainSystem._stageClear && _myCol)
        {
            _myCol.enabled = false;
            OnDragEnd();
        }
    }

	void OnPress( bool isDown )
	{
        if (isDown) {
            // Only the first press records the baseline and plays sound 20, so repeated press
            // events while held do not reset an ongoing swipe.
            if (!_isMoved)
            {
                _firstPos = UICamera.currentTouch.pos.y;
                _curPos = _firstPos;

                Manager_Sound.getInstance.PlaySFX(20);
            }
            if (_verDir == PlayerDecision.VerticalMove.Down)
            {
                Player_Crawl.getInstance.CrawlStart();
            }

            _isMoved = true;
			_myImage.spriteName = _sClicked;
		}
		else
		{
            if (_isMoved)
            {
                _isMoved = false;
				_playerDecision.Stop ();
				_myImage.spriteName = _sNormal;
            }
		}
	}	//	void OnPress( bool isDown )

    void OnDrag(Vector2 delta)
    {
        _curPos += delta.y;

        if (_curPos > (_firstPos + DragSensitivity))
        {
            // The baseline restarts from the current touch position rather than from _curPos.
            _firstPos = UICamera.currentTouch.pos.y;
            _curPos = _firstPos;

            Vector3 speed = Vector3.zero;
            // Walk or run speed by direction, leftward for back and rightward for forward; any
            // other direction leaves speed zero.
            switch (_horDir)
            {
                case PlayerDecision.HorizontalMove.Back:
                    speed = Vector3.left * INI._walkSpeed;
                    break;
                case PlayerDecision.HorizontalMove.FBack:
                    speed = Vector3.left * INI._runSpeed;
                    break;
                case PlayerDecision.HorizontalMove.Forward:
                    speed = Vector3.right * INI._walkSpeed;
                    break;
                case PlayerDecision.HorizontalMove.FForward:
                    speed = Vector3.right * INI._runSpeed;
                    break;
                default:
                    break;
            }

            // When isObstacle reports true the swipe becomes a climb instead of a jump.
            if (_playerDecision.isObstacle())
            {
                Player_Climb.getInstance.StartClimb(_playerDecision.transform, speed);
            }
            else
            {
                Player_Jump.getInstance.JumpStart(speed);
            }
        }
        else if (_curPos < (_firstPos - DragSensitivity))
        {
            _firstPos = UICamera.currentTouch.pos.y;
            _curPos = _firstPos;

            // Walking buttons ignore downward swipes; slide speed is run speed plus 2, so a run
            // speed of 6 slides at 8.
            if (_horDir != PlayerDecision.HorizontalMove.Back &&
                _horDir != PlayerDecision.HorizontalMove.Forward)
            {
                Vector3 speed = Vector3.zero;
                float slideSpeed = INI._runSpeed + 2f;
                switch (_horDir)
                {
                    case PlayerDecision.HorizontalMove.FBack:
                        speed = Vector3.left * slideSpeed;
                        break;
                    case PlayerDecision.HorizontalMove.FForward:
                        speed = Vector3.right * slideSpeed;
                        break;
                    default:
                        break;
                }

                Player_Crawl.getInstance.SlideStart(speed);
            }
        }
    }

    void OnDragEnd()
    {
        _myImage.spriteName = _sNormal;

        if (_isMoved)
        {
            _isMoved = false;
            _playerDecision.Stop();
        }
    }

    /// <summary>
    /// Velocity for the held button, zero when not held. Front buttons qualify whenever held; Down
    /// buttons only while crawling.
    /// </summary>
    public Vector3 getMoveDir()
    {
        Vector3 moveDir = Vector3.zero;
        if (_isMoved)
        {
            if (_verDir == PlayerDecision.VerticalMove.Front || ((_verDir == PlayerDecision.VerticalMove.Down) && Player_Crawl.getInstance.isCrawl()))
            {
                switch (_horDir)
                {
                    case PlayerDecision.HorizontalMove.Back:
                        moveDir = Vector3.left * INI._walkSpeed;
                        break;
                    case PlayerDecision.HorizontalMove.FBack:
                        moveDir = Vector3.left * INI._runSpeed;
                        break;
                    case PlayerDecision.HorizontalMove.Forward:
                        moveDir = Vector3.right * INI._walkSpeed;
                        break;
                    case PlayerDecision.HorizontalMove.FForward:
                        moveDir = Vector3.right * INI._runSpeed;
                        break;
                    default:
                        break;
                }

                // While crawling but not sliding, a non-Down button with isUpBlock false ends the
                // crawl and keeps full speed this frame; otherwise the direction is kept and the
                // magnitude becomes _slowSpeed, e.g. right * runSpeed becomes right * _slowSpeed.
                if (Player_Crawl.getInstance.isCrawl() && !Player_Crawl.getInstance.isSliding())
                {
                    if (_verDir != PlayerDecision.VerticalMove.Down && !Player_CheckCol.getInstance.isUpBlock(_playerDecision.transform))
                    {
                        Player_Crawl.getInstance.CrawlEnd(_playerDecision.transform);
                    }
                    else
                    {
                        moveDir = moveDir.normalized * INI._slowSpeed;
                    }
                }
            }

        }
        return moveDir;
    }	//	public void getMoveDir( )
}
