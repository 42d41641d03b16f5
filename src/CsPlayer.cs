/*
 * Drives a side-view physics character through a state machine kept in m_eState. Six on-screen
 * InputController buttons call OnPress each frame while held and once on release, and call OnDrag
 * on a vertical swipe. A held press pushes the Rigidbody and picks run, walk or crouched walk. A
 * release, chosen by the last swipe, starts a climb, jump, slide or return to idle. LateUpdate
 * runs the current state's handler, which counts m_fDelayTime down and advances the state when it
 * expires. Ground, wall and ceiling probes are raycasts against the "Collider" layer.
 */
using UnityEngine;

public class CsPlayer : MonoBehaviour 
{
	public InputController rightUp;
	public InputController rightMid;
	public InputController rightDown;
	public InputController leftUp;
	public InputController leftMid; 
	public InputController leftDown;

	/// <summary>
	/// Last vertical swipe reported by OnDrag, read on a button release: MID tries a climb or jump,
	/// DN slides, anything else returns to idle.
	/// </summary>
	public eANI_DIR_PARAM m_eDrag = eANI_DIR_PARAM.MID;
	public eANI_PARAM m_eState = eANI_PARAM.IDLE;
	private Rigidbody m_pRigidBody = null;
	private Player_Anim_Ocr m_pPlayerAnim = null;
	/// <summary>
	/// Per-state countdown in seconds, decremented by the LateUpdate handlers; setting it to
	/// Time.deltaTime means "act again on the next frame".
	/// </summary>
	public float m_fDelayTime = 0.0f;

	private CapsuleCollider m_pCalsule = null;
	/// <summary>
	/// Counted down in LateUpdate while positive; OnPress resets it to 0.2 on an upward-swipe
	/// release and to 0.002 on a jump start.
	/// </summary>
	public float m_fInputDelay = 0.2f;

	/// <summary>
	/// Set by a grounded jump release; tells JUMP that its first expired countdown is the launch
	/// rather than the landing check.
	/// </summary>
	public bool m_bJumpStart = false;
	public float m_fJumpPrevValue = 0.0f;


	// Use this for initialization
	void Start () 
	{
		// The animation helper and the Rigidbody are both added when missing, so the later calls
		// always have a component; Init runs before the first PlayAnimation.
		m_pPlayerAnim = GetComponent<Player_Anim_Ocr>();
		if(m_pPlayerAnim == null)
		{
			m_pPlayerAnim = gameObject.AddComponent<Player_Anim_Ocr>();
		}
		m_pPlayerAnim.Init();
		m_pRigidBody = GetComponent<Rigidbody>();
		if(m_pRigidBody == null)
		{
			m_pRigidBody = gameObject.AddComponent<Rigidbody>();
		}

		m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.MID);

		// All six buttons share the same two callbacks and differ only by the direction they
		// report, which OnPress switches on.
		rightUp.Init(new CBDragFunc(OnDrag), new CBPressFunc(OnPress), eInput_Direction.RIGHT_UP);
		rightMid.Init(new CBDragFunc(OnDrag), new CBPressFunc(OnPress), eInput_Direction.RIGHT_MID);
		rightDown.Init(new CBDragFunc(OnDrag), new CBPressFunc(OnPress), eInput_Direction.RIGHT_DN);
		leftUp.Init(new CBDragFunc(OnDrag), new CBPressFunc(OnPress), eInput_Direction.LEFT_UP);
		leftMid.Init(new CBDragFunc(OnDrag), new CBPressFunc(OnPress), eInput_Direction.LEFT_MID);
		leftDown.Init(new CBDragFunc(OnDrag), new CBPressFunc(OnPress), eInput_Direction.LEFT_DN);

		// Fetched but not added, so SetCollider needs a capsule already on the object.
		m_pCalsule = GetComponent<CapsuleCollider>();
	}// F : Start()

	/// <summary>
	/// Keyboard alternative to the buttons: arrows face and push the body, Space jumps from the
	/// ground, and a frame with no key returns to IDLE unless jumping.
	/// </summary>
	public void DoInput()
	{
		bool bInput = false;
		// -computer
		if( Input.GetKey(KeyCode.LeftArrow) )
		{
			bInput = true;
			transform.rotation = Quaternion.Euler(new Vector3(0.0f ,180.0f ,0.0f));
			if(m_eState == eANI_PARAM.IDLE)
			{
				m_eState = eANI_PARAM.WALK;
				m_fDelayTime = Time.deltaTime;
			}

			// The push is along local right, which the 180° yaw above turns into world left; speed
			// in both directions is bounded by the clamp that follows.
			if(m_pRigidBody.velocity.x < INI.WidthMovePower)
			{
				m_pRigidBody.AddRelativeForce(Vector2.right * INI.WidthMovePower);
			}
		}
		else if( Input.GetKey(KeyCode.RightArrow) )
		{
			bInput = true;
			transform.rotation = Quaternion.Euler(new Vector3(0.0f ,0.0f ,0.0f));
			if(m_eState == eANI_PARAM.IDLE)
			{				
				m_eState = eANI_PARAM.WALK;
				m_fDelayTime = Time.deltaTime;
			}

			if(m_pRigidBody.velocity.x < INI.WidthMovePower)
			{
				m_pRigidBody.AddRelativeForce(Vector2.right * INI.WidthMovePower);
			}
			
		}// E : if

		// Clamps horizontal speed to ±WidthMovePower (±20) whatever pushed it, keeping vertical
		// speed unchanged.
		Vector3 vVelocity = m_pRigidBody.velocity;
		vVelocity.x = Mathf.Clamp(m_pRigidBody.velocity.x, -INI.WidthMovePower, INI.WidthMovePower);
		m_pRigidBody.velocity = vVelocity;
		if( Input.GetKeyDown(KeyCode.Space) )
		{
			// Jumps only when a 0.1-long ray down from the pivot hits the Collider layer, meaning
			// the pivot is on or just above ground.
			if( Physics.Raycast(transform.position, Vector3.down, 0.1f, (1 << LayerMask.NameToLayer("Collider"))) )
			{
				m_pRigidBody.AddForce(Vector2.up * INI.HigthMovePower);
				// A half-strength push along the facing direction gives the jump its forward arc.
				m_pRigidBody.AddForce(transform.right * INI.HigthMovePower/2.0f);
				
				m_eState = eANI_PARAM.JUMP;
				m_pPlayerAnim.SetAnimation(eANI_PARAM.JUMP, 0.0f, 0.0f, 0.0f, 0.0f);
				// m_bJumpStart is not set here, so JUMP waits out the whole jump animation and
				// then goes straight to checking for landing.
				m_fDelayTime = m_pPlayerAnim.CurAnimationLength();
			}
			bInput = true;	
		}// E : if

		// Any frame without a key drops back to IDLE; a jump keeps its state until JUMP finds the
		// ground.
		if( !bInput && m_eState != eANI_PARAM.JUMP )
		{
			m_eState = eANI_PARAM.IDLE;
			m_fDelayTime = Time.deltaTime;
		}
	}// F : DoInput();

	/// <summary>
	/// Runs after input and physics each frame: dispatches the current state's handler, and for the
	/// standing states re-checks for a ceiling so the player crouches under it.
	/// </summary>
	void LateUpdate () 
	{
		switch(m_eState)
		{
		case eANI_PARAM.JUMP:
			JUMP();	
			break;
		case eANI_PARAM.IDLE:
			IDLE();
			HeadUpCheck();
			break;
		case eANI_PARAM.WALK:
			WALK();
			HeadUpCheck();
			break;
		case eANI_PARAM.RUN:
			RUN();
			HeadUpCheck();
			break;
		case eANI_PARAM.CLIMBING:
			CLIMBING();	
			break;
		case eANI_PARAM.SLIDING:
			SLIDING();
			break;
		}// E : switch

		// input time
		if(m_fInputDelay > 0.0f)
		{
			m_fInputDelay -= Time.deltaTime;
		}


		// Draws, for debugging, the same forward wall probe OnPress casts for climbing: it starts
		// at 75% of the capsule's height, a quarter width ahead, and reaches one width forward.
		Vector3 vStart = transform.position;
		vStart.y += GetComponent<CapsuleCollider>().bounds.size.y * 0.75f;
		vStart.x += GetComponent<CapsuleCollider>().bounds.size.x * (transform.rotation.eulerAngles.y == 0.0f ? 0.25f : -0.25f);

		Vector3 vDir = -Vector3.right;
		if(transform.rotation.eulerAngles.y == 0.0f)
		{
			vDir = Vector3.right;
		}
		Vector3 vSize = GetComponent<CapsuleCollider>().bounds.size;
		Debug.DrawRay(vStart, vDir * vSize.x, Color.red);

	}// F : LateUpdate()

	private void SLIDING()
	{
		// Sliding ends once speed drops under 0.3, checked from the frame after the push (whose
		// force moves the body only at the next physics step); the collider then follows the pose
		// again, and the head check can keep the low pose under a ceiling.
		if(m_fDelayTime <= 0.0f && m_pRigidBody.velocity.magnitude < 0.3f)
		{
			m_eState = eANI_PARAM.IDLE;
			m_fDelayTime = Time.deltaTime;
			m_pPlayerAnim.SetAnimation(m_eState, 0.0f, 0.0f, 0.0f, 0.0f);
			SetCollider(m_pPlayerAnim.CurAnimationDirection());
			HeadUpCheck();
		}
		else
		{
			// Counts down the one-frame wait set at slide start; it keeps going negative while the
			// body is still moving.
			m_fDelayTime -= Time.deltaTime;
		}
	}// F : SLIDING()

	/// <summary>
	/// Two-phase jump driven by the countdown expiring: with m_bJumpStart it launches and waits 0.3
	/// s; otherwise it pushes down and forward and tests for ground each frame until landing.
	/// Nothing happens while the countdown is already at or below zero.
	/// </summary>
	private void JUMP()
	{
		if(m_fDelayTime > 0.0f)
		{
			m_fDelayTime -= Time.deltaTime;
			if(m_fDelayTime <= 0.0f)
			{
				if(m_bJumpStart)
				{
					if(transform.rotation.eulerAngles.y == 0.0f)
					{
						// (1,4,0) normalized is about (0.243, 0.970), so with HigthMovePower 650
						// the force is about (158, 631): mostly up, slightly forward.
						m_pRigidBody.AddForce((new Vector3(1.0f, 4.0f, 0.0f)).normalized * INI.HigthMovePower);
					}
					else
					{
						m_pRigidBody.AddForce((new Vector3(-1.0f, 4.0f, 0.0f)).normalized * INI.HigthMovePower);
					}
					m_fDelayTime = 0.3f;
					m_bJumpStart = false;
				}
				else
				{
					// Landing phase, repeated each frame until ground is found.
					Debug.Log("DownForce :" + m_pRigidBody.velocity.y);

					Vector3 vStart = transform.position;
					vStart.y += 0.1f;
					float fLen = 0.5f;
					if(transform.rotation.eulerAngles.y == 0.0f)
					{
						// Scaled by deltaTime, so at 60 fps (0.5,-1) normalized times 650 is about
						// (4.8, -9.7) per frame, a gentle pull down and forward.
						m_pRigidBody.AddForce((new Vector3(0.5f, -1.0f, 0.0f)).normalized * INI.HigthMovePower * Time.deltaTime);
					}
					else
					{
						m_pRigidBody.AddForce((new Vector3(-0.5f, -1.0f, 0.0f)).normalized * INI.HigthMovePower * Time.deltaTime);
					}

					Debug.DrawRay(vStart, Vector3.down * fLen, Color.red);
					// The ray starts 0.1 above the pivot and reaches 0.4 below it, so landing
					// registers slightly before contact.
					if( Physics.Raycast(vStart, Vector3.down, fLen, (1 << LayerMask.NameToLayer("Collider"))) )
					{
						m_pPlayerAnim.SetAnimation(eANI_PARAM.JUMPEND, 0.0f, 0.0f, 0.0f, 0.0f);
						m_eState = eANI_PARAM.IDLE;
						// IDLE then waits out the landing animation before replacing it.
						m_fDelayTime = m_pPlayerAnim.CurAnimationLength();
					}
					else
					{
						// One frame's time, so the countdown expires next frame and the ground
						// check repeats.
						m_fDelayTime = Time.deltaTime;
					}

				}
			}
		}// E : if
	}// F : JUMP()

	/// <summary>
	/// Keeps the current animation until the countdown ends, then sets the animation for m_eState
	/// and re-arms the countdown with one frame's time, so it is refreshed about every frame after
	/// that.
	/// </summary>
	private void IDLE()
	{
		if(m_fDelayTime > 0.0f)
		{
			m_fDelayTime -= Time.deltaTime;
			if(m_fDelayTime > 0.0f)
				return;
		}

		m_pPlayerAnim.SetAnimation(m_eState, 0.0f, 0.0f, 0.0f, 0.0f);
		m_fDelayTime = Time.deltaTime;
	}// F : IDLE()

	
	/// <summary>
	/// Unlike IDLE and RUN it does not re-arm the countdown, so once the countdown expires it sets
	/// the walk animation on every frame.
	/// </summary>
	private void WALK()
	{
		if(m_fDelayTime > 0.0f)
		{
			m_fDelayTime -= Time.deltaTime;
			if(m_fDelayTime > 0.0f)
				return;
		}

		m_pPlayerAnim.SetAnimation(m_eState,0.0f, 0.0f, 0.0f, 0.0f);
	}// F : WALK()

	private void RUN()
	{
		if(m_fDelayTime > 0.0f)
		{
			m_fDelayTime -= Time.deltaTime;
			if(m_fDelayTime > 0.0f)
				return;
		}

		m_pPlayerAnim.SetAnimation(m_eState, 0.0f, 0.0f, 0.0f, 0.0f);
		m_fDelayTime = Time.deltaTime;
	}// F : RUN()


	/// <summary>
	/// Waits out the 3.5 s set when the climb started, then checks for a ceiling, hands the body
	/// back to physics and returns to IDLE.
	/// </summary>
	private void CLIMBING()
	{
		if(m_fDelayTime > 0.0f)
		{
			m_fDelayTime -= Time.deltaTime;
			if(m_fDelayTime > 0.0f)
				return;
		}

		HeadUpCheck();
		m_pRigidBody.isKinematic = false;
		m_eState = eANI_PARAM.IDLE;
		m_pPlayerAnim.SetAnimation(m_eState, 0.0f, 0.0f, 0.0f, 0.0f);
		m_fDelayTime = Time.deltaTime;
	}//  F : CLIMBING()

	/// <summary>
	/// Held input (true) moves the body and sets the walk or run pose; release (false) acts on the
	/// last swipe. Input is ignored entirely while jumping, climbing or sliding, so those states
	/// finish on their own.
	/// </summary>
	public void OnPress( eInput_Direction _eParam, bool _isPress )
	{
		if(m_eState == eANI_PARAM.JUMP || m_eState == eANI_PARAM.CLIMBING || m_eState == eANI_PARAM.SLIDING)
		{
			return ;
		}

		if(_isPress == false)
		{
			bool bRight = false;
			// Facing is read from yaw: 0 means right, any other value (180 here) means left.
			if(transform.rotation.eulerAngles.y == 0.0f)
			{
				bRight = true;
			}

			if(m_eDrag == eANI_DIR_PARAM.MID)
			{
				// - 등반 체크
				Vector3 vStart = transform.position;
				// Wall probe: starts at 75% of capsule height, a quarter width toward the facing
				// side, and reaches one capsule width ahead.
				vStart.y += GetComponent<CapsuleCollider>().bounds.size.y * 0.75f;
				vStart.x += GetComponent<CapsuleCollider>().bounds.size.x * (bRight ? 0.25f : -0.25f);

				Vector3 vDir = -Vector3.right;
				if(bRight)
				{
					vDir = Vector3.right;
				}
				Vector3 vSize = GetComponent<CapsuleCollider>().bounds.size;

				RaycastHit hit;

				int iLayerMask = (1 << LayerMask.NameToLayer("Collider"));

				if( Physics.Raycast( vStart, vDir, out hit, vSize.x, iLayerMask) )
				{
					// Kinematic, so gravity and forces do not move the body while the climb
					// animation runs.
					m_pRigidBody.isKinematic = true;
					m_eState = eANI_PARAM.CLIMBING;

					// 등반 위치 표시
					Vector3 vWall = hit.collider.bounds.center;
					if(bRight)
					{
						vWall.x -= hit.collider.bounds.size.x / 2.0f;
					}
					else
					{
						vWall.x += hit.collider.bounds.size.x / 2.0f;
					}
					vWall.y += hit.collider.bounds.size.y / 2.0f;
					
					// A small cube marks the climb target; its collider is disabled so it blocks
					// nothing.
					GameObject pObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
					pObj.transform.position = vWall;
					pObj.transform.localScale = Vector3.one * 0.2f;
					pObj.GetComponent<BoxCollider>().enabled = false;

					m_pPlayerAnim.SetAnimation(eANI_PARAM.CLIMBING, vWall.x, vWall.y, vWall.z, 2.0f);
					m_fDelayTime = 3.5f;

					m_eDrag = eANI_DIR_PARAM.MID;
					return;
				}// E : if


				// No wall was hit: jump only if a 0.2-long ray from 0.1 above the pivot finds
				// ground within 0.1 below the feet.
				vStart = transform.position;
				vStart.y += 0.1f;
				// - 점프 체크
				if( Physics.Raycast(vStart, Vector3.down, 0.2f, (1 << LayerMask.NameToLayer("Collider"))) )
				{
					// No force is applied here; JUMP applies the launch once this 0.3 s wind-up
					// runs out.
					m_bJumpStart = true;
					m_fDelayTime = 0.3f;
					m_fInputDelay = 0.002f;
					m_eState = eANI_PARAM.JUMP;
					m_pPlayerAnim.SetAnimation(eANI_PARAM.JUMP, 0.0f, 0.0f, 0.0f, 0.0f);
					
					Debug.Log("JumpDelayTime : " + m_fDelayTime);
				}

				m_eDrag = eANI_DIR_PARAM.MID;
				return;
			}
			else if(m_eDrag == eANI_DIR_PARAM.DN)
			{
				//@sliding
			
				m_eDrag = eANI_DIR_PARAM.MID;
				// Slide: low collider plus one push of SlidingPower (500) along the facing
				// direction; SLIDING ends it once the body slows.
				m_eState = eANI_PARAM.SLIDING;
				m_pPlayerAnim.SetAnimation(m_eState, 0.0f, 0.0f, 0.0f, 0.0f);
				SetCollider(eANI_DIR_PARAM.DN);
				m_pRigidBody.AddForce(transform.right * INI.SlidingPower);
				m_fDelayTime = Time.deltaTime;
			}
			else
			{
				m_eState = eANI_PARAM.IDLE;
				m_pPlayerAnim.SetAnimation(eANI_PARAM.IDLE, 0.0f, 0.0f, 0.0f, 0.0f);
				m_fInputDelay = 0.2f;
				m_fDelayTime = Time.deltaTime;
			}

			return;
		}// E : if

		// While held: UP buttons run, MID buttons walk upright, DN buttons walk crouched with the
		// low collider and no ceiling check.
		switch(_eParam)
		{
		case eInput_Direction.LEFT_UP:
			transform.rotation = Quaternion.Euler(new Vector3(0.0f ,180.0f ,0.0f));
			// Vector3.left times a negative power gives local +x, which the 180° yaw turns into
			// world left; the right-side cases use +x with zero yaw.
			SetPower(Vector3.left, -INI.WidthRunPower);
			if(m_eState != eANI_PARAM.JUMP)
			{
				m_eState = eANI_PARAM.RUN;
				m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.MID);
				m_pPlayerAnim.SetAnimation(eANI_PARAM.RUN, 0.0f, 0.0f, 0.0f, 0.0f);
			}
			// Restores standing height first, so HeadUpCheck can drop back to the low pose if
			// there is a ceiling.
			SetCollider(eANI_DIR_PARAM.MID);
			HeadUpCheck();
			m_fDelayTime = Time.deltaTime;
			break;
		case eInput_Direction.LEFT_MID:
			transform.rotation = Quaternion.Euler(new Vector3(0.0f ,180.0f ,0.0f));
			SetPower(Vector3.left, -INI.WidthMovePower);
			if(m_eState != eANI_PARAM.JUMP)
			{
				m_eState = eANI_PARAM.WALK;
				m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.MID);
				m_pPlayerAnim.SetAnimation(eANI_PARAM.WALK, 0.0f, 0.0f, 0.0f, 0.0f);
			}
			SetCollider(eANI_DIR_PARAM.MID);
			HeadUpCheck();
			m_fDelayTime = Time.deltaTime;
			break;
		case eInput_Direction.LEFT_DN:
			transform.rotation = Quaternion.Euler(new Vector3(0.0f ,180.0f ,0.0f));
			SetPower(Vector3.left, -INI.WidthMovePower);
			if(m_eState != eANI_PARAM.JUMP)
			{
				m_eState = eANI_PARAM.WALK;
				m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.DN);
				m_pPlayerAnim.SetAnimation(eANI_PARAM.WALK, 0.0f, 0.0f, 0.0f, 0.0f);
			}
			SetCollider(eANI_DIR_PARAM.DN);
			m_fDelayTime = Time.deltaTime;
			break;
		case eInput_Direction.RIGHT_UP:
			transform.rotation = Quaternion.Euler(new Vector3(0.0f ,0.0f ,0.0f));
			SetPower(Vector3.right, INI.WidthRunPower);
			if(m_eState != eANI_PARAM.JUMP)
			{
				m_eState = eANI_PARAM.RUN;
				m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.MID);
				m_pPlayerAnim.SetAnimation(eANI_PARAM.RUN, 0.0f, 0.0f, 0.0f, 0.0f);
			}
			SetCollider(eANI_DIR_PARAM.MID);
			HeadUpCheck();
			m_fDelayTime = Time.deltaTime;
			break;
		case eInput_Direction.RIGHT_MID:
			transform.rotation = Quaternion.Euler(new Vector3(0.0f ,0.0f ,0.0f));
			SetPower(Vector3.right, INI.WidthMovePower);
			if(m_eState != eANI_PARAM.JUMP)
			{
				m_eState = eANI_PARAM.WALK;
				m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.MID);
				m_pPlayerAnim.SetAnimation(eANI_PARAM.WALK, 0.0f, 0.0f, 0.0f, 0.0f);
			}
			SetCollider(eANI_DIR_PARAM.MID);
			HeadUpCheck();

			m_fDelayTime = Time.deltaTime;
			break;
		case eInput_Direction.RIGHT_DN:
			transform.rotation = Quaternion.Euler(new Vector3(0.0f ,0.0f ,0.0f));
			SetPower(Vector3.right, INI.WidthMovePower);
			if(m_eState != eANI_PARAM.JUMP)
			{
				m_eState = eANI_PARAM.WALK;
				m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.DN);
				m_pPlayerAnim.SetAnimation(eANI_PARAM.WALK, 0.0f, 0.0f, 0.0f, 0.0f);
			}
			SetCollider(eANI_DIR_PARAM.DN);
			m_fDelayTime = Time.deltaTime;
			break;
		}
	}// F : OnPress


	/// <summary>
	/// Records the swipe direction for the next release; swipes during a jump, climb or slide are
	/// dropped.
	/// </summary>
	public void OnDrag(eANI_DIR_PARAM _param)
	{
		if(m_eState == eANI_PARAM.JUMP || m_eState == eANI_PARAM.CLIMBING || m_eState == eANI_PARAM.SLIDING)
		{
			return ;
		}
		m_eDrag = _param;
	}// F : OnDrag

	/// <summary>
	/// Center is half the height, keeping the capsule's base at the pivot: DN gives height 0.5
	/// centered at 0.25, otherwise height 1.5 centered at 0.75.
	/// </summary>
	private void SetCollider(eANI_DIR_PARAM _param)
	{
		if(_param == eANI_DIR_PARAM.DN)
		{
			m_pCalsule.center = new Vector3(0.0f, INI.m_fDownCollider * 0.5f, 0.0f);
			m_pCalsule.height = INI.m_fDownCollider;
		}
		else
		{
			m_pCalsule.center = new Vector3(0.0f, INI.m_fMidCollider * 0.5f, 0.0f);
			m_pCalsule.height = INI.m_fMidCollider;
		}
	}// F : SetCollider()

	/// <summary>
	/// Adds force only while total speed, vertical included, is below |value|/9.81: about 3.06 for
	/// run power 30 and 2.04 for walk power 20.
	/// </summary>
	private void SetPower(Vector3 _dir, float _value)
	{
		float max = Mathf.Abs(_value / 9.81f);
		
		if(m_pRigidBody.velocity.magnitude < max)
		{
			Debug.Log(max);
			m_pRigidBody.AddRelativeForce(_dir * _value);
		}
	}// F : SetPower()

	/// <summary>
	/// Only crouches, never stands up: if the pose is not already DN and an upward ray of
	/// standing-collider length hits, it switches to the DN pose and low collider. Standing back up
	/// is left to callers that call SetCollider(MID) first.
	/// </summary>
	private void HeadUpCheck()
	{
		if(m_pPlayerAnim.CurAnimationDirection() != eANI_DIR_PARAM.DN)
		{
			if( Physics.Raycast(transform.position, Vector3.up, INI.m_fMidCollider * 1.0f, (1 << LayerMask.NameToLayer("Collider"))) )
			{	
				m_pPlayerAnim.PlayAnimation(eANI_DIR_PARAM.DN);
				SetCollider(eANI_DIR_PARAM.DN);
			}	
		}

	}
}// C : CsPlayer
