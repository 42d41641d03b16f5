/*
 * Wraps an Animator for the player. A state value crossfades to the state of the same name and
 * sets "AnimState"; a direction value is written as the "MoveSpeed" float. SetAnimation can also
 * set a target point, which Update eases the transform toward.
 */
using UnityEngine;

public class Player_Anim_Ocr : MonoBehaviour
{
	public Animator animator;
	
	public eANI_PARAM eCurAni;
	public eANI_DIR_PARAM eCurDir = eANI_DIR_PARAM.MID;

	public bool m_bMoved;
	public float m_aniTime;
	public float m_pAnilength;

	public Vector3 m_vTarget = Vector3.zero;
	public float m_fDis;

	public void Init()
	{
		animator = GetComponent<Animator>();

		PlayAnimation(eCurAni);
		PlayAnimation(eCurDir);
	}

	public void SetAnimation(eANI_PARAM _param, float x = 0, float y = 0, float z = 0, float _aniTime = 0)
	{
		// Returns early for an unchanged state, so the crossfade, timer and target reset only on a
		// real change.
		if (eCurAni == _param)
			return;

		eCurAni = _param;
		PlayAnimation(eCurAni);
		
		#region test
		m_vTarget = Vector3.zero;

		m_aniTime = 0;
		m_pAnilength = _aniTime;

		if (new Vector3(x, y, z).magnitude != 0)
		{
			m_vTarget = new Vector3(x, y, z);
			m_fDis = Vector3.Distance(m_vTarget, transform.position);
		}
		#endregion
	}

	public void PlayAnimation(eANI_DIR_PARAM _param)
	{
		animator.SetFloat("MoveSpeed", (float)_param);
	}


	public void PlayAnimation(eANI_PARAM _param)
	{
		animator.CrossFade(_param.ToString(), 0.1f);
		animator.SetInteger("AnimState", (int)_param);
	}

	public float CurAnimationLength()
	{
		return animator.GetCurrentAnimatorStateInfo(0).length;
	}

	public eANI_DIR_PARAM CurAnimationDirection()
	{
		// Casts the float back to the enum, which matches a direction value only when the float
		// holds that exact number.
		return (eANI_DIR_PARAM)animator.GetFloat("MoveSpeed");
	}

	void Update()
	{
		if (m_vTarget.magnitude != 0)
		{
			m_aniTime += Time.deltaTime;

			float fProgress = (m_aniTime / m_pAnilength);

			// The blend factor grows with elapsed time over m_pAnilength and is scaled by the
			// distance measured when the target was set.
			transform.position = Vector3.Lerp(transform.position, m_vTarget, Time.deltaTime * fProgress * m_fDis);

			Debug.Log(m_pAnilength);
		}

	}
}
