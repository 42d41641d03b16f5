/*
 * Drives a field enemy as a small state machine run from Update. Idle and Patrol alternate on
 * random timers. Touching the player inside the trigger while facing them switches to Chase, and
 * closing within _atkDis switches to Attack. Holding that range for over half a second asks
 * BattleManager to start a battle. _curTime is one timer shared by all states, so transitions
 * reset it. Bosses skip the machine: they stand in Idle and start a boss battle straight from the
 * trigger, while an attacking enemy keeps an exclamation sprite over itself on the NGUI layer.
 */
using UnityEngine;

public class Enemy_Field : MonoBehaviour
{
    public enum NPCState
    {
        Idle,           //대기
        Patrol,         //순찰
        Chase,          //추격
        Attack,         //공격
	    Stay
    }

    const string _sPlayer       = "Player";
    const string _sPath         = "UI/Exclamation";
    Transform _player;                          //Player Transform

    BattleManager _battleManager;               //BattleManager

    /// <summary>
    /// When set, Update runs only Idle, and touching the player starts a boss battle instead of a
    /// chase.
    /// </summary>
    public bool _isBoss;                        //보스체크
    [System.NonSerialized]
    public float _curTime;                      //상태최대값체크시간

    //움직임
    Vector3 _moveDir;                           //이동방향
    public float _moveSpeed;                    //이동속도
    public float _rotSpeed;                     //회전속도
    Transform _targetPos;                       //이동 타겟 Transform

    public Transform[] _movePoints;             //Moving point

    /// <summary>
    /// Index into _movePoints of the point being walked to. Move advances it on arrival and wraps
    /// to 0 after the last.
    /// </summary>
    int _curNum;                                //현재 Moving Point Num
    UISprite _atkUI;                            //발견

    Transform _exclamationPos;                  //기본 Position;
    /// <summary>
    /// Offset of the exclamation anchor from the enemy, taken once in Init so the sprite follows
    /// the body.
    /// </summary>
    Vector3 _offset;                            //Offset Position

    Camera _nguiCamera;
    Enemy_Anim _anim;                           //NPC 애니메이션

    int _stageNum;                              //현재 스테이지
    public NPCState _myState = NPCState.Patrol;    //NPC 기본 상태
    /// <summary>
    /// -1 means no duration has been chosen yet. Idle picks 1 to 3 seconds on first use and sets it
    /// back to -1 when done.
    /// </summary>
    float _idleTime = -1;                       //기본 머무르는 시간
    /// <summary>
    /// -1 means no duration has been chosen yet. Patrol picks 2 to 5 seconds, and Patrol, Move and
    /// the trigger set it back to -1.
    /// </summary>
    float _patrolTime = -1;                     //기본 순찰하는 시간
    /// <summary>
    /// Below this distance Chase turns into Attack; at or above it, Attack falls back to Chase.
    /// </summary>
    float _atkDis = 0.8f;
	
	void Awake()
	{
        Init();
	}

    void Start()
    {
        // _stageNum is already set here because Awake ran Init. Stage 21 also sets up the battle
        // tutorial.
        if (_stageNum == 21)
        {
            Tutorial_Battle_Field.Getins.Init();
        }
    }

    public void Init()
    {
        _anim                       = GetComponent<Enemy_Anim>();
        _player                     = GameObject.Find(_sPlayer).transform;
        _battleManager              = GameObject.Find("Manager").GetComponent<BattleManager>();
        _nguiCamera                 = GameObject.Find("UI Root").GetComponentInChildren<Camera>();
        // Each enemy spawns its own exclamation sprite from Resources. It starts invisible with
        // alpha 0, and Attack shows it.
        _atkUI                      = (Instantiate(Resources.Load(_sPath)) as GameObject).GetComponent<UISprite>();
        _exclamationPos             = transform.Find("Exclamation").transform;
        _offset                     = _exclamationPos.position - transform.position;

        _atkUI.alpha                = 0;
        
        // Inspector-assigned points are replaced by the parent's children Point_0 and Point_1, so
        // patrol goes back and forth between those two.
        _movePoints                 = new Transform[2];
        Transform _parentTransform  = transform.parent;
        for (int i = 0; i < _movePoints.Length; i++)
        {
            _movePoints[i] = _parentTransform.transform.FindChild("Point_" + i).transform;
        }
        _stageNum = MainSystem.m_iSelectSceneID;     //스테이지 설정
        _moveDir = transform.forward;
    }

    void Update()
    {
        if (MainSystem._isPause)
        {
            return;
        }

        // After a stage clear the enemy hides its alert and drops to Idle without running a state,
        // so it stops acting.
        if (MainSystem._stageClear)
        {
            _atkUI.alpha = 0;
            _myState = NPCState.Idle;
            return;
        }

	    if (_isBoss)
	    {
		    Idle();
		    return;
	    }

        // Stay has no case, so an enemy put in Stay through setState does nothing until the
        // trigger or another caller changes its state.
        switch (_myState)
        {
            case NPCState.Idle:
                Idle();
                break;
            case NPCState.Patrol:
                Patrol();
                break;
            case NPCState.Chase:
                Chase();
                break;
            case NPCState.Attack:
                Attack();
                break;
        }

        //포지션 Update
        if (_atkUI.alpha == 1)
        {
            _exclamationPos.position = transform.position + _offset;
            // The world point is projected to screen space with the game camera. It is then turned
            // into a viewport point and, with z cleared, back into world space through the NGUI
            // camera, so the sprite lands on the same screen spot on the UI layer.
            Vector3 screenPos = MainSystem.m_pInGameCamara.WorldToScreenPoint(_exclamationPos.position);
            Vector3 viewportPos = _nguiCamera.ScreenToViewportPoint(screenPos);
            viewportPos.z = 0;
            _atkUI.transform.position = _nguiCamera.ViewportToWorldPoint(viewportPos);
        }
    }

    void Idle()
    {
        _anim.setAnimation(Enemy_Anim.AnimState.Idle);

        if (_idleTime == -1)
        {
            _idleTime = Random.Range(1.0f, 3.0f);
        }

        _curTime += Time.deltaTime;
        if (_curTime > _idleTime)
        {
            _curTime = 0;
            _idleTime = -1;
            _myState = NPCState.Patrol;
        }
    }

    void Patrol()
    {
        if (_patrolTime == -1)
        {
            _patrolTime = Random.Range(2.0f, 5.0f);
        }

        _curTime += Time.deltaTime;
        // The time check comes before the step, so on the frame the time runs out the enemy still
        // moves once, now as Idle and without turning.
        if (_curTime > _patrolTime)
        {
            _curTime = 0;
            _patrolTime = -1;
            _myState = NPCState.Idle;
        }
        _targetPos = _movePoints[_curNum];
        Move();
    }

    void Chase()
    {
        float distance = Vector3.Distance(transform.position, _player.position);

        // The switch to Attack still lets this frame's step toward the player happen.
        if (distance < _atkDis)
        {
            _curTime = 0;
            _myState = NPCState.Attack;
        }

        _targetPos = _player;
        Move();
    }

    public virtual void Attack()
    {
        _atkUI.alpha = 1;

        float distance = Vector3.Distance(transform.position, _player.position);
        _curTime += Time.deltaTime;

        // The battle starts only after more than 0.5 seconds in range. The timer is reset here, so
        // while battleStart() reports true the check repeats every half second.
        if (_curTime > 0.5f && distance < _atkDis)
        {
            _curTime = 0;

            if (!_battleManager.battleStart())
            {
                // Detaches the player from any parent, such as a MoveStone that PlayerDecision
                // parents it to.
                _player.parent = null;
                _atkUI.gameObject.SetActive(false);
				_battleManager.ReadyBattle(gameObject, MainSystem.m_iSelectSceneID, false);
                Manager_Sound.getInstance.PlaySFX(17);
            }
        }
        else if (distance >= _atkDis)
        {
            _curTime = 0;
            _atkUI.alpha = 0;
            _myState = NPCState.Chase;
        }
    }

    /// <summary>
    /// Heads toward _targetPos along x only. Clearing y and z means that after Normalize, _moveDir
    /// is (1,0,0), (-1,0,0), or zero when the enemy is level with the target in x.
    /// </summary>
    void Move()
    {
        _anim.setAnimation(Enemy_Anim.AnimState.Move);
        _moveDir = _targetPos.position - transform.position;
        _moveDir.y = 0;
        _moveDir.z = 0;
        _moveDir.Normalize();

        // Turning is skipped in Idle and Attack, so an enemy that changed state this frame keeps
        // its facing while finishing the step.
        if (_myState != NPCState.Idle && _myState != NPCState.Attack)
        {
            Vector3 lookDir = Vector3.Slerp(transform.forward, _moveDir, _rotSpeed * Time.deltaTime);
            Quaternion rot = Quaternion.LookRotation(lookDir, Vector3.up);

            // Zeroing the x and z parts of the quaternion keeps only the turn about the vertical
            // axis.
            rot.x = 0;
            rot.z = 0;
            transform.rotation = rot;
        }
        transform.position += _moveDir * _moveSpeed * Time.deltaTime;

        // Arrival is measured against the current patrol point whatever the target is. So an enemy
        // chasing across that point also drops to Idle and advances the index (0, 1, 0, ... with
        // two points).
        if (Vector3.Distance(transform.position, _movePoints[_curNum].position) < 0.3f)
        {
            _curTime = 0;
            _patrolTime = -1;
            _myState = NPCState.Idle;
            if (++_curNum >= _movePoints.Length)
            {
                _curNum = 0;
            }
        }
    }

    /// <summary>
    /// True when the player lies on the same side along x as the current move direction. Both
    /// vectors are flattened to x and normalized. With _moveDir (1,0,0), a player at larger x gives
    /// (1,0,0) and matches, while one behind gives (-1,0,0) and does not.
    /// </summary>
    bool IsPlayer(Transform player)
    {
        bool result = false;
        Vector3 playerDir = player.position - transform.position;
        playerDir.y = 0;
        playerDir.z = 0;
        playerDir.Normalize();

        if (playerDir == _moveDir)
        {
            result = true;
        }
        return result;
    }

    public void setState(NPCState state)
    {
        _myState = state;
    }

    /// <summary>
    /// Runs every physics step while the player is inside the trigger. The facing test means an
    /// enemy walking away from the player does not react.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if(other.CompareTag(_sPlayer))
        {
            if (IsPlayer(other.transform))
            {
                if (_isBoss)
				{
					// battleStart() guards against starting a second battle while the player stays
					// in the trigger.
					if (!_battleManager.battleStart())
					{
						_player.parent = null;
						_atkUI.gameObject.SetActive(false);
						_battleManager.ReadyBattle(gameObject, _stageNum, true);
						Manager_Sound.getInstance.PlaySFX(17);
					}
                }
                else if (_myState != NPCState.Attack)
                {
                    // Resetting the timers makes the next Idle or Patrol choose a fresh random
                    // duration; an attack under way keeps its wait.
                    _curTime = 0;
                    _idleTime = -1;
                    _patrolTime = -1;
                    _myState = NPCState.Chase;
                }
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(_sPlayer))
        {
            // Leaving the trigger drops the enemy to Idle from any state, including mid-attack,
            // and hides the alert.
            _curTime = 0;
            _atkUI.alpha = 0;
            _myState = NPCState.Idle;
        }
    }
}
