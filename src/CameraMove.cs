/*
 * Keeps the camera chasing a target point pinned to the player by the offset measured in Awake,
 * and eases its rotation toward the CameraTarget's starting forward. Each LateUpdate re-pins the
 * target unless _mapOpen is set, moves only while farther than _moveDis, and lerps rotation by
 * _rotSpeed * deltaTime.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour 
{
	//~ Public members ==========================================================
	public float				_moveSpeed;
	public float 				_moveDis;		//	&& 거리차가 얼마나 될때 멈추는지에 대한 여부
	public float				_rotSpeed = 15f;
	private bool				_isMove;
    private bool                _mapOpen;
	
	//~ Private members =========================================================
	private Transform			_player;
	private Transform			_playTarget;
	private Transform 			_target;
	private Vector3				_offset;
	private Vector3				_playerRot;
	private Vector3				_rotTarget = Vector3.forward;

	//~ Contents ================================================================
	void Awake( )
	{
		_player = GameObject.Find( "Player" ).transform;
		_playTarget = GameObject.Find( "Player/CameraTarget" ).transform;
		_target = _playTarget;
		_offset = _target.position - _player.position;
		_playerRot = _playTarget.forward;
		_rotTarget = _playerRot;
	}

    void LateUpdate()
    {
        if (!_mapOpen)
        {
            _target.position = _player.position + _offset;
        }
        CheckDistance();
        if (_isMove == true)
        {
            Move();
        }
        Quaternion lookRot = Quaternion.LookRotation(_rotTarget);
        transform.rotation = Quaternion.Lerp(transform.rotation, lookRot, _rotSpeed * Time.deltaTime);
    }

	void CheckDistance( )
	{
		if( Vector3.Distance( transform.position, _target.position ) < _moveDis )
		{
			_isMove = false;
		}
		else
		{
			_isMove = true;
		}
	}	//	void CheckDistance( )

	/// <summary>
	/// Closes a fraction _moveSpeed * deltaTime of the remaining gap each frame; with 5 and 0.02
	/// that is 10%, so movement slows as it nears the target.
	/// </summary>
	void Move( )
	{
		/* _target의 위치로 Lerp를 통하여 이동 */
		transform.position = Vector3.Lerp( transform.position, _target.position, _moveSpeed * Time.deltaTime );
	}	//	void Move( )
}
