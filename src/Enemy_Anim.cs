/*
 * Drives the Animator integer parameter "animation" from AnimState values, fetching the Animator
 * lazily. Damage locks out every other state for _hitAnimTime: the Hit coroutine adds deltaTime
 * once per frame, restarting itself, then clears the lock and returns to Idle.
 */
using UnityEngine;
using System.Collections;

public class Enemy_Anim : MonoBehaviour {

	//~ Public members ==========================================================
	public float				_hitAnimTime= 0.2f;

	//~ Private members =========================================================
	private const string		_sAnimName	= "animation";
	private float				_curTime;
	private bool				_isHit;

	//~ Components ==============================================================
	private Animator			_myAnim;

	/* 애니메이션 */
	public enum AnimState
	{
		Idle,
		Move,
		Atk,
		Damage,
		Die
	};
	public void setAnimation( AnimState state )
	{
		int nState = (int)state;
		// While the lock holds, calls are dropped, including Die.
		if( _isHit == true )
		{
			return ;
		}
		if( _myAnim == null )
		{
			_myAnim = GetComponentInChildren<Animator>( );
		}
		if( nState == (int)AnimState.Damage )
		{
			_isHit = true;
			StartCoroutine( "Hit" );
		}

		_myAnim.SetInteger( _sAnimName, nState );
	}	//	public void setAnimation( AnimState state )

	IEnumerator Hit()
	{
		_curTime += Time.deltaTime;
		if( _curTime > _hitAnimTime )
		{
			_isHit = false;
			_curTime = 0f;
			
			setAnimation( AnimState.Idle );
		}
		else
		{
			yield return null;

			StartCoroutine( "Hit" );
		}
	}	//	IEnumerator Hit()
}
