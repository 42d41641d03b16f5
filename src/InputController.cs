/*
 * Turns one on-screen button's press, release and drag messages into calls on the delegates given
 * to Init, which must run before any message arrives. While the button is held, Update repeats the
 * press callback every frame, and release sends it once with false. Vertical drag accumulates, and
 * each time it passes ±DragMoveRange (300) it reports one UP or DN and resets the sum.
 */
using UnityEngine;

public class InputController : MonoBehaviour 
{
	private bool m_bPress = false;
	public Vector2 m_movetPos = Vector3.zero;
	private eInput_Direction m_eDir = eInput_Direction.RIGHT_MID;
	private CBDragFunc m_pDrag;
	private CBPressFunc m_pPress;

	public void Init(CBDragFunc _drag, CBPressFunc _press, eInput_Direction _dir)
	{
		m_pDrag = _drag;
		m_pPress = _press;
		m_eDir = _dir;
	}//F : Init()

	private void OnPress(bool _isDown)
	{
		if(_isDown)
		{
			m_bPress = true;
		}
		
		if(_isDown == false)
		{
			m_movetPos = Vector3.zero;
			m_bPress = false;
			m_pPress(m_eDir, m_bPress);
			m_movetPos = Vector3.zero;	
		}
	}// F : OnPress()

	private void OnDrag(Vector2 _delta)
	{
		m_movetPos += _delta;
		if(m_movetPos.y > INI.DragMoveRange)
		{
			m_pDrag(eANI_DIR_PARAM.UP);
			m_movetPos = Vector3.zero;
		}
		else if(m_movetPos.y < -INI.DragMoveRange)
		{
			m_pDrag(eANI_DIR_PARAM.DN);
			m_movetPos = Vector3.zero;
		}
	}// F : OnDrag

	void Update()
	{
		if(m_bPress)
		{
			m_pPress(m_eDir, m_bPress);
		}
	}// F : Update()
	
}// C : InputController
