/*
 * Drives a side-view character with a small state machine. Six InputController buttons call
 * OnPress and OnDrag, which set the facing and pick the state. Each frame, Update runs the handler
 * for the current state. The handlers move the transform directly, using raycasts against the
 * "Collider" layer to find ground, walls and ceilings. Animation goes through Player_Anim_Ocr, and
 * speeds and gravity are read from INI. Start must run before any input, because it registers the
 * button callbacks and fetches the CapsuleCollider that every probe sizes itself by.
 */
using UnityEngine;

public class PlayerController_Ocr : MonoBehaviour
{
	public InputController rightUp;
	public InputController rightMid;
	public InputController rightDown;

	public InputController leftUp;
	public InputController leftMid;
	public InputController leftDown;

	CapsuleCollider m_pCollider;

	Player_Anim_Ocr m_pPlayerAnim;

	public eANI_PARAM m_eState;
	public eANI_DIR_PARAM m_eDrag = eANI_DIR_PARAM.MID;

	public float m_fPower;
	public float m_fDelayTime;
	public bool m_bRight;
	public bool m_bDrag;

	public Vector3 m_vTarget = Vector3.zero;

	void Start()
	{
		m_pPlayerAnim = GetComponent<Player_Anim_Ocr>();

		if (m_pPlayerAnim == null)
		{
			m_pPlayerAnim = gameObject.AddComponent<Player_Anim_Ocr>();
		}

		m_pPlayerAnim.Init();

		m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.MID);

		rightUp.Init(OnDrag, OnPress, eInput_Direction.RIGHT_UP);
		rightMid.Init(OnDrag, OnPress, eInput_Direction.RIGHT_MID);
		rightDown.Init(OnDrag, OnPress, eInput_Direction.RIGHT_DN);

		leftUp.Init(OnDrag, OnPress, eInput_Direction.LEFT_UP);
		leftMid.Init(OnDrag, OnPress, eInput_Direction.LEFT_MID);
		leftDown.Init(OnDrag, OnPress, eInput_Direction.LEFT_DN);

		m_pCollider = GetComponent<CapsuleCollider>();

		// Identity rotation means facing +x; any other start rotation leaves m_bRight at its
		// serialized value.
		if (transform.rotation == Quaternion.Euler(new Vector3(0, 0, 0)))
			m_bRight = true;
	}

	void Update()
	{
		// Space starts a jump in any state without checking for ground, unlike the drag-down
		// release in OnPress.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			m_fPower = INI.m_fJumpSpeed;
			m_eState = eANI_PARAM.JUMP;

			m_pPlayerAnim.SetAnimation(m_eState, 0, 0, 0);
			m_pPlayerAnim.PlayAnimation(eANI_PARAM.JUMP);
		}

		// CLIMBING has an empty handler, and states not listed here do nothing, so the character
		// stays still in them.
		switch (m_eState)
		{
			case eANI_PARAM.JUMP:
				JUMP();
				break;
			case eANI_PARAM.IDLE:
				IDLE();
				break;
			case eANI_PARAM.WALK:
				WALK();
				break;
			case eANI_PARAM.RUN:
				RUN();
				break;
			case eANI_PARAM.CLIMBING:
				CLIMBING();
				break;
		}

		MakeUp();
	}


	/// <summary>
	/// Casts upward from the feet over the collider's full height; anything overhead sets the
	/// animation direction to DN, so the body is lowered under ceilings every frame after the state
	/// handler.
	/// </summary>
	void MakeUp()
	{
		int layerMask = 1 << LayerMask.NameToLayer("Collider");
		Vector3 vPos = transform.position;

		if (Physics.Raycast(vPos, Vector3.up, m_pCollider.bounds.size.y, layerMask))
		{
			m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.DN);

		}

		Debug.DrawRay(vPos, Vector3.up * 0.2f, Color.red);

	}

	void FixedUpdate()
	{
		
	}

	/// <summary>
	/// m_fPower is the vertical step per frame, added to the position without scaling by deltaTime;
	/// gravity scaled by deltaTime is taken off it every frame. Example: power 0.3 with gravity
	/// step 0.05 rises 0.25 this frame and leaves power 0.25.
	/// </summary>
	void JUMP()
	{
		int layerMask = 1 << LayerMask.NameToLayer("Collider");
		Vector3 vPos = transform.position;
		vPos.y += 0.1f;

		Vector3 MoveVec = Vector3.zero;

		float fGravity = INI.m_fGravity * Time.deltaTime;

		MoveVec.y = m_fPower - fGravity;
		MoveVec.x = (transform.right * Time.deltaTime * INI.m_fJumpXSpeed).x;

		m_fPower -= fGravity;


		Vector3 tempVec = transform.position;
		tempVec.y += m_pCollider.bounds.size.y - 0.1f;

		// -Vector3.down points up, so this probes from just under the collider top over this
		// frame's rise; a ceiling hit zeroes the power so the fall begins.
		if (Physics.Raycast(tempVec, -Vector3.down, MoveVec.y, layerMask))
			m_fPower = 0.0f;

		// As in RUN, a wall within this frame's sideways step stops the sideways move.
		tempVec = transform.position;
		tempVec.y += m_pCollider.bounds.size.y * 0.75f;
		tempVec.x += (transform.right * m_pCollider.bounds.size.x * 0.5f).x;
		if (Physics.Raycast(tempVec, transform.right, Mathf.Abs(MoveVec.x), layerMask))
			MoveVec.x = 0.0f;

		RaycastHit hit;

		// Landing is tested only once the power has turned non-positive, casting down from 0.1
		// above the feet over the fall distance; on a hit the character snaps onto the hit point
		// and returns to IDLE.
		if (m_fPower <= 0.0f && Physics.Raycast(vPos, Vector3.down, out hit, -MoveVec.y, layerMask))
		{
			Debug.DrawRay(vPos, Vector3.down * -MoveVec.y, Color.red);

			m_eState = eANI_PARAM.IDLE;

			transform.position = hit.point;

			m_pPlayerAnim.PlayAnimation(eANI_PARAM.JUMPEND);
			m_fDelayTime = m_pPlayerAnim.CurAnimationLength();

			m_fPower = 0.0f;

		}
		else
		{
			transform.position += MoveVec;

		}
	}

	void CLIMBING()
	{

	}

	/// <summary>
	/// Moves one run step along the facing. If the destination has no ground within 0.2 below, it
	/// moves there anyway and hands over to JUMP, which then falls from whatever m_fPower holds.
	/// Otherwise, a wall within the step at 75% height stops the move and sets IDLE.
	/// </summary>
	void RUN()
	{
		Vector3 vPos = transform.position;

		float fMoveStep = Time.deltaTime * INI.m_fRunSpeed;

		vPos += transform.right * fMoveStep;

		Vector3 tempVec = vPos;
		tempVec.y += 0.1f;

		Debug.DrawRay(tempVec, Vector3.down * 0.2f, Color.red);

		int layerMask = 1 << LayerMask.NameToLayer("Collider");


		if (!Physics.Raycast(tempVec, Vector3.down, 0.2f, layerMask))
		{
			//레이어 마스크가 일치할 때만 충돌. 

			m_eState = eANI_PARAM.JUMP;
			transform.position = vPos;
			
			return;
		}

		
		tempVec = transform.position;
		tempVec.y += m_pCollider.bounds.size.y * 0.75f;
		tempVec.x += (transform.right * m_pCollider.bounds.size.x * 0.5f).x;

		Debug.DrawRay(tempVec, transform.right * fMoveStep, Color.red);

		RaycastHit hit;

		if (Physics.Raycast(tempVec, transform.right, out hit, fMoveStep, layerMask))
		{
			m_eState = eANI_PARAM.IDLE;
		}
		else
		{
			transform.position = vPos;
		}
	}

	/// <summary>
	/// Runs every frame while idle. SetAnimation returns early once the state already matches, but
	/// both PlayAnimation calls repeat each frame.
	/// </summary>
	void IDLE()
	{
		m_eState = eANI_PARAM.IDLE;

		m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.MID);
		m_pPlayerAnim.SetAnimation(m_eState, 0, 0, 0);
		m_pPlayerAnim.PlayAnimation(m_eState);

	}

	/// <summary>
	/// Same ground and wall probes as RUN, but uses walk speed and lowers the wall probe when
	/// crouched.
	/// </summary>
	void WALK()
	{
		Vector3 vPos = transform.position;

		float fMoveStep = Time.deltaTime * INI.m_fWalkSpeed;

		vPos += transform.right * fMoveStep;

		Vector3 tempVec = vPos;
		tempVec.y += 0.1f;

		Debug.DrawRay(tempVec, Vector3.down * 0.2f, Color.red);

		int layerMask = 1 << LayerMask.NameToLayer("Collider");


		if (!Physics.Raycast(tempVec, Vector3.down, 0.2f, layerMask))
		{
			//레이어 마스크가 일치할 때만 충돌. 

			m_eState = eANI_PARAM.JUMP;
			transform.position = vPos;
			
			return;
		}

		tempVec = Vector3.zero;
		tempVec.x = (transform.right * m_pCollider.bounds.size.x * 0.5f).x;
		tempVec.y = m_pCollider.bounds.size.y * 0.75f;

		// When crouched (direction DN), the wall probe drops to 30% of the height to match the
		// lowered body.
		if (m_pPlayerAnim.CurAnimationDirection() == eANI_DIR_PARAM.DN)
		{
			tempVec.y = m_pCollider.bounds.size.y * 0.3f;
		}

		tempVec += transform.position;

		Debug.DrawRay(tempVec, transform.right * fMoveStep, Color.red);

		RaycastHit hit;

		if (Physics.Raycast(tempVec, transform.right, out hit, fMoveStep, layerMask))
		{
			m_eState = eANI_PARAM.IDLE;
		}
		else
		{
			transform.position = vPos;
		}
	}

	/// <summary>
	/// Records the drag direction for use on release, ignoring drags while airborne or climbing.
	/// </summary>
	public void OnDrag(eANI_DIR_PARAM _dir)
	{
		if (m_eState == eANI_PARAM.JUMP || m_eState == eANI_PARAM.CLIMBING)
			return;

		m_eDrag = _dir;
	}



	/// <summary>
	/// Every press or release first turns the character toward the button's side. Left buttons
	/// rotate 180° about Y, so transform.right points to -x for the movement code. This happens
	/// even mid-jump.
	/// </summary>
	public void OnPress(eInput_Direction _eParam, bool _isPress)
	{
		if (_eParam == eInput_Direction.LEFT_DN || _eParam == eInput_Direction.LEFT_MID || _eParam == eInput_Direction.LEFT_UP)
		{
			transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
			m_bRight = false;
		}
		else
		{
			transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
			m_bRight = true;
		}




		// On release, a MID drag stops movement unless jumping, and a DN drag jumps only when
		// ground lies within 0.2 below. Any other drag value just resets to MID.
		if (_isPress == false)
		{
			if (m_eDrag == eANI_DIR_PARAM.MID)
			{
				if (m_eState != eANI_PARAM.JUMP)
				{
					m_eState = eANI_PARAM.IDLE;
				}
			}
			else if(m_eDrag == eANI_DIR_PARAM.DN)
			{
				Vector3 vPos = transform.position;

				vPos.y += 0.1f;

				Debug.DrawRay(vPos, Vector3.down * 0.2f, Color.red);

				int layerMask = 1 << LayerMask.NameToLayer("Collider");


				if (Physics.Raycast(vPos, Vector3.down, 0.2f, layerMask))
				{
					m_fPower = INI.m_fJumpSpeed;
					m_eState = eANI_PARAM.JUMP;

					m_pPlayerAnim.SetAnimation(m_eState, 0, 0, 0);
					m_pPlayerAnim.PlayAnimation(eANI_PARAM.JUMP);
				}
			}

			m_eDrag = eANI_DIR_PARAM.MID;
		}
		else
		{
			// On press, DN buttons walk crouched, MID buttons walk upright and UP buttons run. All
			// three are ignored while jumping.
			switch (_eParam)
			{
				case eInput_Direction.LEFT_DN:
				case eInput_Direction.RIGHT_DN:

					if (m_eState != eANI_PARAM.JUMP)
					{
						m_eState = eANI_PARAM.WALK;

						m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.DN);
						m_pPlayerAnim.SetAnimation(m_eState, 0, 0, 0);
						m_pPlayerAnim.PlayAnimation(m_eState);
					}

					break;

				case eInput_Direction.LEFT_MID:
				case eInput_Direction.RIGHT_MID:
					if (m_eState != eANI_PARAM.JUMP)
					{
						m_eState = eANI_PARAM.WALK;

						m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.MID);
						m_pPlayerAnim.SetAnimation(m_eState, 0, 0, 0);
						m_pPlayerAnim.PlayAnimation(m_eState);
					}

					break;

				case eInput_Direction.LEFT_UP:
				case eInput_Direction.RIGHT_UP:
					if (m_eState != eANI_PARAM.JUMP)
					{
						m_eState = eANI_PARAM.RUN;

						m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.MID);
						m_pPlayerAnim.SetAnimation(m_eState, 0, 0, 0);
						m_pPlayerAnim.PlayAnimation(m_eState);
					}

					break;
			}
		}
	}
}
