/*
 * Counts m_fTime down each frame and, once it reaches zero, invokes the optional callback before
 * destroying its own GameObject; Init sets both the delay and the callback.
 */
using UnityEngine;

public class DestoryObject : MonoBehaviour
{

	//~ Public members ==========================================================
	public CBFunc	m_pCBfunc;
	public float	m_fTime;

	//~ Methods =================================================================
	public void Init( float _time ,CBFunc _cb = null )
	{
		m_fTime = _time;
		m_pCBfunc = _cb;
	}
	void Update( )
	{
		m_fTime -= Time.deltaTime;
		if ( m_fTime <= 0f )
		{
			if ( m_pCBfunc != null )
			{
				m_pCBfunc();
			}
			GameObject.Destroy( gameObject );
		}
	}
}
