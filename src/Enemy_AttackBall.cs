/*
 * Flies along the direction given to Init at _moveSpeed units per second and latches a crash flag
 * when it enters a Player-tagged trigger; nothing in this class clears the flag.
 */
using UnityEngine;

public class Enemy_AttackBall : MonoBehaviour {

	//~ Public members ==========================================================
	public float			_moveSpeed	= 6f;

	//~ Private members =========================================================
	private const string	_sPlayer	= "Player";
	private Vector3			_moveDir;
	private bool			_isCrash;

	public void Init( Vector3 moveDir )
	{
		_moveDir = moveDir;
		_moveDir.Normalize( );
	}
	void Update( )
	{
		transform.position += _moveDir * _moveSpeed * Time.deltaTime;
	}

	void OnTriggerEnter( Collider other )
	{
		if( other.CompareTag( _sPlayer ) )
		{
			_isCrash = true;
		}
	}

	//	누군가랑 충돌하였는지의 여부를 반환한다..
	public bool isCrash( )
	{
		return _isCrash;
	}	//	public bool isCrash( )
}
