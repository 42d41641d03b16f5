/*
 * Walks the Player-tagged object to a floor point picked by a tap, speeding it up and turning it
 * smoothly, and gives its Animator a state and a speed. OnPress sets _targetPos, Move steps toward
 * it each frame and sets _myState, _curSpeed and the idle timer, and MoveSound paces a step sound
 * while moving. Update passes the Animator the values Move left in the previous frame.
 */
using UnityEngine;

public class LobbyTouch : MonoBehaviour {
    const string _sAnimstate = "AnimState";
    const string _sDanceState = "DanceState";
    const string _sMoveSpeed = "MoveSpeed";
    const string _sFloorCol = "FloorCol";

    Vector3 _targetPos;
    float _curSpeed;
    public float _moveSpeed;
    public float _rotSpeed;

    Transform _player;
    Animator _myAnim;
    int _myState;

    float _curTime;
    float _soundTime;

    /// <summary>
    /// Seconds the player must stand at the target before switching to state 1 and turning to face
    /// Vector3.back.
    /// </summary>
    float _maxTime = 2.5f;

    public LobbyTouch() {

    }

    void Awake ()
    {
        _player = GameObject.FindWithTag("Player").transform;
        _myAnim = _player.GetComponentInChildren<Animator>();

        _targetPos = _player.position;
    }

    void Update ()
    {
        _myAnim.SetInteger(_sAnimstate, _myState);
        _myAnim.SetFloat(_sMoveSpeed, _curSpeed);

        Move();
    }

    /// <summary>
    /// Only a release counts; a miss, or a hit on a collider not tagged FloorCol, keeps the old
    /// target.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (!isDown)
        {
            Ray myRay = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit myHit;
            if (Physics.Raycast(myRay, out myHit))
            {
                if (myHit.collider.CompareTag(_sFloorCol))
                {
                    _targetPos = myHit.point;
                }
            }
        }
    }

    void Move()
    {
        //targetPos의 위치 도착
        if (Vector3.Distance(_player.position, _targetPos) > 0.1f)
        {
            //캐릭터 회전
            Vector3 dir = _targetPos - _player.position;
            dir.Normalize();

            //계속 미끄러지는 형태의 이동보이기 때문에 이속을 조절해주는거 버전을 늘려줍니다.  
            _curSpeed += _moveSpeed * Time.deltaTime;
            // Speed rises by _moveSpeed per second and is capped there, so it reaches full speed
            // after one second; at 5 with 0.02 s frames it gains 0.1 per frame.
            if (_curSpeed > _moveSpeed)
                _curSpeed = _moveSpeed;

            _player.position += dir * _curSpeed * Time.deltaTime;

            //보간 구면 선형 보간을 통한 자연스러운 회전
            Vector3 resultDir = Vector3.Slerp(_player.forward, dir, _rotSpeed * Time.deltaTime);
            Quaternion playerQ = Quaternion.LookRotation(resultDir, Vector3.up);
            playerQ.x = 0;
            playerQ.z = 0;
            _player.rotation = playerQ;

            //애니메이션 전환
            _myState = 0;
            _curTime = 0;

            MoveSound();
        }
        //누른 위치에 도착한 경우 Idle 상태 
        else
        {
            _curTime += Time.deltaTime;
            if (_curTime > _maxTime)
            {
                _myState = 1;
                _player.rotation = Quaternion.LookRotation(Vector3.back, Vector3.up);
            }
            else
            {
                _curSpeed = 0;
                _myState = 0;
            }
        }
    }

    void MoveSound()
    {
        // _soundTime starts at zero, so moving plays the sound at once and then again every
        // INI.m_fRunSound seconds.
        _soundTime -= Time.deltaTime;
        if (_soundTime < 0)
        {
            Manager_Sound.getInstance.PlaySFX(15);
            _soundTime = INI.m_fRunSound;
        }
    }

}
