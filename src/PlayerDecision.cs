/*
 * Per-frame controller for the field player. Update freezes on pause, and after a stage clear it
 * faces the player toward the camera side and idles. Otherwise it checks obstacles, falls when no
 * floor is found, steps the jump state, reads the six control buttons into a move direction unless
 * a story runs or a climb is ready, and finally feeds the current speed to the animator. The work
 * is handed to singleton helpers: Player_Move, Player_Jump, Player_Crawl, Player_Climb,
 * Player_CheckCol and Player_Anim. Floor contact combines collision callbacks with
 * Player_CheckCol's own floor test.
 */
using UnityEngine;

public class PlayerDecision : MonoBehaviour
{
    public enum HorizontalMove
    {
        FBack,          //조금 뒤
        Back,           //뒤
        Stop,           //제자리
        Forward,        //전진
        FForward        //조금 전진
    }

    public enum VerticalMove
    {
        Up,             //위쪽
        Front,          //정면
        Down,           //아래쪽
    }

    const string _sMoveStone    = "MoveStone";
    const string _sFloor        = "BG_Floor";
    const string _sWall         = "BG_Wall";

    //움직이는데 필요한 변수
    float _mySpeed;                         //캐릭터 속도
    /// <summary>
    /// Static, so it is shared by every PlayerDecision. It keeps the last input while jumping or
    /// sliding, and FallStart reuses that value.
    /// </summary>
    static Vector3 _moveDir;                //캐릭터 바라보는 방향
    SixButton[] _controlButtons;            //조작 버튼

    //조건 변수
    bool _isFloor;                          //땅이니?
    bool _isObstacle;                       //장애물이니?

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        _controlButtons = GameObject.Find("FieldImg").GetComponentsInChildren<SixButton>();

        Player_Anim.getIns.Init();
        Player_Jump.getInstance.Init();
        Player_Crawl.getInstance.Init();

        // Registers this object as the field player, whose position Object_Door uses for the clear
        // effect.
        MainSystem.m_pFieldPlayer = gameObject;
    }

    void Update()
    {
        if (MainSystem._isPause)
        {
            Player_Anim.getIns.AnimUpdate(0);
            return;
        }

        // After a clear, once landed, the player is turned to face -z using yaw only, and the
        // animator gets speed 0.
        if (MainSystem._stageClear && Player_Jump.getInstance.isJump() == false)
        {
            Quaternion rot = Quaternion.LookRotation(-Vector3.forward, Vector3.up);
            rot.x = 0;
            rot.z = 0;
            transform.rotation = rot;

            Player_Anim.getIns.AnimUpdate(0);
            return;
        }

        if (_isObstacle)
        {
            ObstacleCheck();
        }
        else
        {
            // Looks 1.5 units ahead along _moveDir. Once an obstacle is seen, later frames go
            // through ObstacleCheck instead.
            if (Player_CheckCol.getInstance.isObstacle(transform, _moveDir, 1.5f))
            {
                _isObstacle = true;
            }

            if (Player_Crawl.getInstance.isCrawl() || Player_Crawl.getInstance.isSliding())
            {
                Player_Crawl.getInstance.StateUpdate(transform, _mySpeed);
            }
        }

        // Without a floor, the obstacle state is dropped and climb and jump start falling in the
        // last move direction.
        if (!isFloor())
        {
            _isObstacle = false;
            Player_Climb.getInstance.Fall();
            Player_Jump.getInstance.FallStart(_moveDir);
        }

        Player_Jump.getInstance.StateUpdate();

        // Input is ignored during a story or while a climb is ready.
        if (!MainSystem._isStory && !Player_Climb.getInstance.isReady())
        {
            MoveDecision();
        }

        Player_Anim.getIns.AnimUpdate(Player_Move.getInstance.getCurSpeed());
    }
    
    void MoveDecision()
    {
        Vector3 moveDir = Vector3.zero;
        // Input is read only when not jumping or sliding. The button directions are summed, so two
        // pressed buttons add together.
        if (!Player_Jump.getInstance.isJump() && !Player_Crawl.getInstance.isSliding())
        {
            //조이스틱 입력값 받아오기.
            for (int i = 0; i < _controlButtons.Length; i++)
            {
                moveDir += _controlButtons[i].getMoveDir();
            }
            _moveDir = moveDir;

            Player_Move.getInstance.StateUpdate(_moveDir, transform);
        }
    }

    void ObstacleCheck()
    {
        // The length of _moveDir serves as the crawl speed.
        float _mag = Vector3.Distance(Vector3.zero, _moveDir);

        // While a climb is ready, the climb update alone decides whether the obstacle state
        // continues, and the look-ahead check is skipped.
        if (Player_Climb.getInstance.isReady())
        {
            _isObstacle = Player_Climb.getInstance.StateUpdate(transform, _moveDir);
            return;
        }
        else if (Player_Crawl.getInstance.isCrawl())
        {
            Player_Crawl.getInstance.StateUpdate(transform, _mag);
        }

        _isObstacle = Player_CheckCol.getInstance.isObstacle(transform, _moveDir, 1.5f);
    }

    public void setMoveSpeed(float speed)
    {
        _mySpeed = speed;
    }

    public float getMoveSpeed()
    {
        return _mySpeed;
    }

    void OnCollisionStay(Collision other)
    {
        if (other.transform.CompareTag(_sFloor) || other.transform.CompareTag(_sWall) || other.transform.CompareTag(_sMoveStone))
        {
            // On a moving stone, if the head is blocked or the player is lower than the stone's
            // origin, crawling starts and the floor flag is left as it was. Otherwise the player
            // is parented to the stone to ride it.
            if (other.transform.CompareTag(_sMoveStone))
            {
                if (Player_CheckCol.getInstance.isUpBlock(transform) || transform.position.y < other.transform.position.y)
                {
                    Player_Crawl.getInstance.CrawlStart();
                    return;
                }
                else
                {
                    transform.parent = other.transform;
                }
            }

            if (Player_CheckCol.getInstance.isFloor(transform))
            {
                _isFloor = true;
            }
            else
            {
                _isFloor = false;
            }
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.transform.CompareTag(_sFloor) || other.transform.CompareTag(_sWall) || other.transform.CompareTag(_sMoveStone))
        {
            _isFloor = false;
        }

        // Leaving the stone removes the parent, so the player no longer moves with it.
        if (other.transform.CompareTag(_sMoveStone))
        {
            transform.parent = null;
        }
    }

    public void Stop()
    {
        // A slide in progress keeps its crawl state and direction.
        if (!Player_Crawl.getInstance.isSliding())
        {
            Player_Crawl.getInstance.CrawlEnd(transform);
            _moveDir = Vector3.zero;
        }
    }

    /// <summary>
    /// Climbing counts as floor. Otherwise both Player_CheckCol's floor test and the contact flag
    /// must be true.
    /// </summary>
    public bool isFloor()
    {
        if (Player_Climb.getInstance.isClimb())
        {
            return true;
        }
        else if(!Player_CheckCol.getInstance.isFloor(transform))
        {
            return false;
        }

        return _isFloor;
    }

    public bool isObstacle()
    {
        return _isObstacle;
    }
}
