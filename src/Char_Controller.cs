/*
 * Runs one battle character's turn as a timer-driven state machine. m_eState chooses a handler
 * (ATTACK, IDLE, DIE, RUN, DAMAGE), and LateUpdate calls it once when m_fDelayTime counts down
 * past zero. Each handler sets the next state and re-arms the timer, usually for one frame or for
 * the current animation's length. SetTarget or SetSkill starts an action: RUN walks to the target,
 * ATTACK deals damage through the target's SetDamage or fires the skill, and RUN returns home and
 * sets m_bAttacked. Init must run first, because every frame reads the character data, table row,
 * animator and HP bar sprites it sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Char_Controller : MonoBehaviour
{
	public CChacter m_pCharData = null;
	public CChacter m_pTargetData = null;
	private eANI_PARAM m_eState;
	private Player_Anim_Ocr m_pAniController = null;

	/// <summary>
	/// Countdown in seconds. The state handler runs only on the frame this drops from above zero to
	/// zero or below. Setting it to Time.deltaTime runs the handler on the next frame; at zero or
	/// below, the machine waits until something sets it positive.
	/// </summary>
	public float m_fDelayTime;
	/// <summary>
	/// True once this character has acted this turn. IsTurnComplate and GroundColorDefault read it;
	/// Skill and the end of the return run set it.
	/// </summary>
	public bool m_bAttacked;

	private Vector3 m_vDefaultPos = Vector3.zero;
	private Quaternion m_qDefaultRot = Quaternion.identity;
	private Vector3 m_vTargetPos = Vector3.zero;

	public GameObject m_objHpBar = null;
	public UISprite m_pHpSprite = null;
	public UISprite m_pShiled = null;

	public CharacterTableData m_pTable = null;

	public int m_iAttack;
	/// <summary>
	/// Absorbs damage before HP in SetDamage and is drawn stacked on the HP fill.
	/// </summary>
	public int m_iShild;

	public eSKILL_TYPE m_eSkill = eSKILL_TYPE.NONE;// 스킬 사용
	/// <summary>
	/// Turns counted since the last skill; IsSkill compares it with the table's SkillCoolTime and
	/// Skill resets it to 0.
	/// </summary>
	public int m_iSkillCool;
	public int m_iSkillLife;

	public SpriteRenderer m_pColorPoint = null;
	public List<SkillBase> m_pSkill;


	/// <summary>
	/// Damage amounts waiting to be shown; DamageMSG removes one per second.
	/// </summary>
	public Queue m_pDamageQueue = new Queue();
	public float m_fDamageMsgTime;
	public void Init(CChacter _pChar, GameObject _pPoint, GameObject _HpBar)
	{

		m_objHpBar = _HpBar;

		_pPoint.SetActive(true);
		m_pColorPoint = _pPoint.GetComponent<SpriteRenderer>();

		m_pSkill = new List<SkillBase>();
		Debug.Log(_pChar.eType.ToString() + "_" + _pChar.m_Uid );
		m_vDefaultPos = transform.position;
		m_qDefaultRot = transform.rotation;

		m_pCharData = _pChar;
		m_bAttacked = false;

		m_pAniController = gameObject.AddComponent<Player_Anim_Ocr>();
		m_pAniController.Init();
		
		// One-frame delay so the handler for the current m_eState runs on the first LateUpdate.
		m_fDelayTime = Time.deltaTime;

		// Linear scan for this character's table row. If no row matches, m_pTable stays null and
		// reading SkillLife throws.
		foreach(CharacterTableData data in Character_Table.Getins.pDic.Values)
		{
			if(data.Id == _pChar.ID)
			{
				m_pTable = data;
				break;
			}
		}


		m_iSkillLife = m_pTable.SkillLife;


		GroundColorDefault();
		// The HP bar object must contain "Images/Shiled" and "Images/HP" children; the found
		// transforms are used without a null check.
		m_pShiled = m_objHpBar.transform.FindChild("Images/Shiled").GetComponent<UISprite>();
		m_pHpSprite = m_objHpBar.transform.FindChild("Images/HP").GetComponent<UISprite>();
		UpdateHpBar();
	}


	public void SetSelectUI(bool _isActive)
	{
		UISprite _pSelect = m_objHpBar.transform.FindChild("Images/Select").GetComponent<UISprite>();
		if (_isActive)
		{
			_pSelect.spriteName = "UI_CIRCLE_CH-INFO_134X134";
		}
		else
		{
			_pSelect.spriteName = "UI_CIRCLE_SELECT_100X100";
		}
	}

	/// <summary>
	/// A dead character is always done; a living one is done only when idle after acting. For
	/// example, IDLE with m_bAttacked false is still waiting, and DAMAGE returns false until the
	/// DAMAGE handler switches back to IDLE.
	/// </summary>
	public bool IsTurnComplate()
	{
		if(m_eState == eANI_PARAM.IDLE || m_eState == eANI_PARAM.DIE)
		{
			if(m_bAttacked == true || m_eState == eANI_PARAM.DIE)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Allies show a ready or finished colour. Enemies hide their marker, and SetTarget shows it
	/// again while they are targeted.
	/// </summary>
	public void GroundColorDefault()
	{
		if (m_pCharData.eType != eCHARACTER_TYPE.ENEMY)
		{
			if (m_bAttacked)
			{
				m_pColorPoint.color = INI.m_cEndAttack;
			}
			else
			{
				m_pColorPoint.color = INI.m_cReady;
			}
		}
		else
		{
			m_pColorPoint.gameObject.SetActive(false);
		}
	}

	private void InitHpBar()
	{
		if (m_pCharData.eType == eCHARACTER_TYPE.ENEMY)
		{
			if (m_objHpBar == null)
			{
				m_objHpBar = Instantiate(Resources.Load("UI/UI_HPBar")) as GameObject;

				m_objHpBar.transform.parent = MainSystem.m_UIBattleHUD.transform.FindChild("CharInfo");
				m_objHpBar.transform.position = Vector3.zero;
				m_objHpBar.transform.localScale = Vector3.one;
				m_pHpSprite = m_objHpBar.transform.FindChild("Images/HP").GetComponent<UISprite>();
				m_pShiled = m_objHpBar.transform.FindChild("Images/Shiled").GetComponent<UISprite>();
			}
			
		}
		// 내카메의 경우
		else if (m_pCharData.eType == eCHARACTER_TYPE.NPC)
		{
			// The slot follows the cat's index in the selected list: index 0 uses UI_HPBar_Cat0
			// and index 1 uses UI_HPBar_Cat1. Only two slot names exist.
			string[] objList = { "UI_HPBar_Cat0", "UI_HPBar_Cat1" };
			for( int i=0;i<MainSystem.m_pAcount.m_pSelectCats.Count;++i)
			{
				if(m_pCharData.m_Uid == MainSystem.m_pAcount.m_pSelectCats[i].m_Uid)
				{
					GameObject obj = MainSystem.m_UIBattleHUD.transform.FindChild("CharInfo/" + objList[i]).gameObject;
					
					obj.SetActive(true);
					m_objHpBar = obj;
					m_pHpSprite = m_objHpBar.transform.FindChild("Images/HP").GetComponent<UISprite>();
					m_pShiled = m_objHpBar.transform.FindChild("Images/Shiled").GetComponent<UISprite>();

					UISprite sp = m_objHpBar.transform.FindChild("Images/SkillImg").GetComponent<UISprite>();
					sp.enabled = true;
					sp.spriteName = Utillity.SkillImg((Character_Table.Getins.pDic[m_pCharData.ID]).eSkill);
					break;
				}
			}

		}
		else if (m_pCharData.eType == eCHARACTER_TYPE.PLAYER)
		{
			m_objHpBar = MainSystem.m_UIBattleHUD.transform.FindChild("CharInfo/UI_HPBar_Player").gameObject;
			m_pHpSprite = m_objHpBar.transform.FindChild("Images/HP").GetComponent<UISprite>();
			m_pShiled = m_objHpBar.transform.FindChild("Images/Shiled").GetComponent<UISprite>();
		}
		UpdateHpBar();
	}

	private void UpdateHpBar()
	{
		// 적ui의 경우 따로 업데이트한다.
		if (m_pCharData.eType == eCHARACTER_TYPE.ENEMY)
		{
			// 위치업데이트
			Vector3 pos = m_pCharData.m_objResource.transform.position;
			// Enemy bars follow the model: a point 0.7 units above it is converted to screen space
			// each frame.
			pos.y += 0.7f;
			pos = Utillity.WorldToScreenPos(pos);
			m_objHpBar.transform.localPosition = pos;
		}

		// HP fraction of the table maximum, e.g. 30 / 120 gives 0.25.
		float fHp = (float)m_pCharData.m_iHP / (float)m_pTable.Hp;
		m_pHpSprite.fillAmount = fHp;

		if (m_pShiled != null)
		{
			// The shield fill is drawn on top of HP, so its visible part begins where HP ends:
			// shield 24 with max 120 adds 0.2, giving a fill of 0.45.
			float fShiled = (float)m_iShild / (float)m_pTable.Hp;
			m_pShiled.fillAmount = fHp + fShiled;
		}
	}

	private void LateUpdate()
	{
		if (m_fDelayTime > 0)
		{
			m_fDelayTime -= Time.deltaTime;
			if (m_fDelayTime <= 0)
			{
				switch (m_eState)
				{
					case eANI_PARAM.ATTACK:			ATTACK();					break;
					case eANI_PARAM.IDLE:			IDLE();						break;
					case eANI_PARAM.DIE:			DIE();						break;
					case eANI_PARAM.RUN:			RUN();						break;
					case eANI_PARAM.DAMAGE:			DAMAGE();					break;
				}
			}
		}
		// The HP bar and the damage text update every frame, whether or not the timer fired.
		UpdateHpBar();

		DamageMSG();
	}

	/// <summary>
	/// The optional target becomes the run goal. SHOT runs in like a normal attack with m_eSkill
	/// set, so ATTACK fires the skill on arrival. Every other skill applies at once, plays the
	/// attack animation and settles into IDLE. With pChar null, m_pTargetData must already be set
	/// for the SHOT branch and for single-target skills.
	/// </summary>
	public void SetSkill(CChacter pChar = null)
	{
		Debug.Log("SetSkill : " +m_pTable.eSkill );

		if (pChar != null)
		{
			m_pTargetData = pChar;
			m_vTargetPos = pChar.m_objResource.transform.position;
			
			// 표식
			if (m_pTargetData.eType == eCHARACTER_TYPE.ENEMY)
			{
				m_pTargetData.m_pController.m_pColorPoint.gameObject.SetActive(false);
			}
		}

		switch(m_pTable.eSkill)
		{
			case eSKILL_TYPE.SHOT:
				m_eSkill = eSKILL_TYPE.SHOT;
				m_eState = eANI_PARAM.RUN;
				m_pAniController.SetAnimation(m_eState, 0,0,0,0);
				if (m_pTargetData.eType == eCHARACTER_TYPE.ENEMY)
				{
					// For SHOT, the marker hidden just above is shown again while the character
					// runs in; for instant skills it stays hidden.
					m_pTargetData.m_pController.m_pColorPoint.gameObject.SetActive(true);
				}
				break;
			default:
				Skill();
				m_pAniController.SetAnimation(eANI_PARAM.ATTACK, 0, 0, 0, 0);
				// Overrides the one-frame delay Skill set, so the IDLE handler waits until the
				// attack animation ends.
				m_fDelayTime = m_pAniController.CurAnimationLength() + Time.deltaTime;
				m_eState = eANI_PARAM.IDLE;
				m_pColorPoint.color = INI.m_cEndAttack;
				break;
		}

		Manager_Sound.getInstance.PlaySFX(m_pTable.SkillSound);
	}
	/// <summary>
	/// Resets the cooldown and applies a new SkillBase to each chosen target. IsSkill then
	/// refreshes the fire effect, and the method marks the turn done and clears the target and the
	/// skill.
	/// </summary>
	private void Skill()
	{
		m_iSkillCool = 0;

		// 스킬 발동
		switch (m_pTable.eSkill)
		{
			#region 샷 어택 다운
			case eSKILL_TYPE.SHOT:
			case eSKILL_TYPE.ATTACK_DN:
				// The single-target kinds find the target by Uid in the global list; only SHOT
				// also calls UpdateCollTime on its SkillBase.
				foreach (CChacter pTarget in MainSystem.m_ListCharcters)
				{
					if (m_pTargetData.m_Uid == pTarget.m_Uid)
					{
						SkillBase skill = new SkillBase();
						skill.Action(m_pCharData, m_pTargetData);

						if (m_pTable.eSkill == eSKILL_TYPE.SHOT)
						{
							skill.UpdateCollTime();
						}
					}
				}
				break;
			#endregion

			#region 단체 공격
			// An enemy caster hits every living NPC and PLAYER; an ally caster hits every living
			// enemy.
			case eSKILL_TYPE.ALL_SHOT:
				// 내가 적일때
				if (m_pCharData.eType == eCHARACTER_TYPE.ENEMY)
				{
					// 살아있는 팀원들에게 그냥 적용.
					foreach (CChacter pTarget in MainSystem.m_ListCharcters)
					{
						if (pTarget.m_iHP > 0)
						{
							// 팀원일때만
							if (pTarget.eType == eCHARACTER_TYPE.NPC || pTarget.eType == eCHARACTER_TYPE.PLAYER)
							{
								// 스킬 Update
								SkillBase skill = new SkillBase();
								skill.Action(m_pCharData, pTarget);
								skill.UpdateCollTime();
								Debug.Log(pTarget.m_objResource.name);
							}
						}
					}
				}
				else
				{
					foreach (CChacter pTarget in MainSystem.m_ListCharcters)
					{
						if (pTarget.m_iHP > 0)
						{
							if (pTarget.eType == eCHARACTER_TYPE.ENEMY)
							{
								// 스킬 Update
								Debug.Log(pTarget.m_objResource.name);
								
								SkillBase skill = new SkillBase();
								skill.Action(m_pCharData, pTarget);
								skill.UpdateCollTime();
								
							}
						}
					}
				}
				break;
				#endregion

			#region 단체 지원
			case eSKILL_TYPE.ALL_HEAL:
			case eSKILL_TYPE.ATTACK_UP:
				// Support skills mirror this: an ally caster covers its living allies, and an
				// enemy caster covers living enemies.
				if (m_pCharData.eType == eCHARACTER_TYPE.PLAYER || m_pCharData.eType == eCHARACTER_TYPE.NPC)
				{
					// 살아있는 팀원들에게 그냥 적용.
					foreach (CChacter pTarget in MainSystem.m_ListCharcters)
					{
						if (pTarget.m_iHP > 0)
						{
							// 팀원일때만
							if (pTarget.eType == eCHARACTER_TYPE.NPC || pTarget.eType == eCHARACTER_TYPE.PLAYER)
							{
								// 스킬 Update
								SkillBase skill = new SkillBase();
								skill.Action(m_pCharData, pTarget);
								skill.UpdateCollTime();
							}
						}
					}
				}
				else
				{
					foreach (CChacter pTarget in MainSystem.m_ListCharcters)
					{
						if (pTarget.m_iHP > 0)
						{
							if (pTarget.eType == eCHARACTER_TYPE.ENEMY)
							{
								// 스킬 Update
								SkillBase skill = new SkillBase();
								skill.Action(m_pCharData, pTarget);
								skill.UpdateCollTime();
							}
						}
					}
				}
				break;
				#endregion

			#region 팀원 버프
			case eSKILL_TYPE.HEAL:
			case eSKILL_TYPE.SHIELD:
				// HEAL and SHIELD go to the one target picked by Uid.
				foreach (CChacter pTarget in MainSystem.m_ListCharcters)
				{
					if (m_pTargetData.m_Uid == pTarget.m_Uid)
					{
						SkillBase skill = new SkillBase();
						skill.Action(m_pCharData, pTarget);
						skill.UpdateCollTime();
					}
				}
				break;
			#endregion
		}

		IsSkill();

		m_bAttacked = true;
		// One-frame delay so the state set before Skill resumes on the next frame; for SHOT that
		// is RUN back home.
		m_fDelayTime = Time.deltaTime;
		m_pTargetData = null;
		m_eSkill = eSKILL_TYPE.NONE;
	}

	/// <summary>
	/// The timer decreases every frame, even below zero, so the first queued hit shows at once.
	/// After that, one floating label (shown negated, rising at 80 for 1 s) appears per second;
	/// three hits in one frame show over about two seconds.
	/// </summary>
	public void DamageMSG()
	{
		m_fDamageMsgTime -= Time.deltaTime;
		if (m_fDamageMsgTime > 0)
			return;

		if ( m_pDamageQueue.Count > 0 )
		{
			int damage = (int)m_pDamageQueue.Dequeue();
			GameObject pMsg = Instantiate(Resources.Load("UI/UI_DamageMSG")) as GameObject;
			pMsg.name = "damage";
			pMsg.transform.parent = MainSystem.m_UIBattleHUD.transform;
			pMsg.transform.localScale = Vector3.one;

			Vector3 pos = m_pCharData.m_objResource.transform.position;
			pos.y += 0.7f;
			pos = Utillity.WorldToScreenPos(pos);
			pMsg.transform.localPosition = pos;
			pMsg.GetComponent<AwakeRemove>().dir = Vector3.up;
			pMsg.GetComponent<AwakeRemove>()._time = 1.0f;
			pMsg.GetComponent<AwakeRemove>()._speed = 80.0f;
			pMsg.transform.FindChild("Label").GetComponent<UILabel>().text = (-damage) .ToString();
			MainSystem.m_pBattleManager.m_objDamageMsg.Add(pMsg);
			m_fDamageMsgTime = 1.0f;
		}
	}

	/// <summary>
	/// Picks the red fire effect for enemies and the blue one otherwise, and shows it only while
	/// the cooldown is ready. For example, with SkillCoolTime 3, three non-first IsTurnUpdate calls
	/// after a reset turn it on.
	/// </summary>
	public bool IsSkill()
	{
		GameObject skillFx = null;
		if (m_pCharData.eType == eCHARACTER_TYPE.ENEMY)
		{
			skillFx = m_pCharData.m_objResource.transform.FindChild("L_Red_fire").gameObject;
		}
		else
		{
			skillFx = m_pCharData.m_objResource.transform.FindChild("L_Blue_fire").gameObject;
		}

		if (m_iSkillCool >= m_pTable.SkillCoolTime)
		{
			skillFx.SetActive(true);
			return true;
		}
		skillFx.SetActive(false);
		return false;
	}

	public void IsTurnUpdate(bool isFirst = false)
	{
		// 처음에는 +1하지 않음..
		if (!isFirst)
		{
			m_iSkillCool++;
		}

		// Walks m_pSkill from the last entry to the first, calling UpdateCollTime on each.
		for( int i=m_pSkill.Count-1;i>=0;--i)
		{
			m_pSkill[i].UpdateCollTime();
		}

		IsSkill();
	}

	private void DAMAGE()
	{
		m_eState = eANI_PARAM.IDLE;
		m_pAniController.SetAnimation(m_eState, 0, 0, 0, 0);
		m_fDelayTime = Time.deltaTime;
	}

	/// <summary>
	/// Moves toward m_vTargetPos at INI.m_fAIMoveSpeed units per second and re-arms every frame.
	/// Within 0.2 units it either starts the attack, when a target is held, or snaps to the home
	/// position and rotation and ends the turn.
	/// </summary>
	private void RUN()
	{
		Vector3 toTarget = m_vTargetPos - transform.position;
		transform.position += toTarget.normalized * INI.m_fAIMoveSpeed * Time.deltaTime;
		
		float dis = Vector3.Distance(m_vTargetPos, transform.position);

		m_fDelayTime = Time.deltaTime;
		
		if( dis < 0.2f)
		{
			// 공격
			if(m_pTargetData != null)
			{
				m_pAniController.SetAnimation(eANI_PARAM.IDLE, 0, 0, 0, 0);
				m_eState = eANI_PARAM.ATTACK;
				m_pAniController.SetAnimation(m_eState, 0, 0, 0, 0);
				m_pAniController.PlayAnimation(m_eState);
				// The ATTACK handler fires when the attack animation finishes.
				m_fDelayTime = m_pAniController.CurAnimationLength() + Time.deltaTime;
			}
			// 공격자 위치로 돌아감.
			else
			{
				transform.position = m_vDefaultPos;
				transform.rotation = m_qDefaultRot;
				m_vTargetPos = Vector3.zero;
				m_eState = eANI_PARAM.IDLE;
				m_pAniController.SetAnimation(m_eState, 0, 0, 0, 0);
				m_fDelayTime = Time.deltaTime;
				m_bAttacked = true;
				if (m_pCharData.eType != eCHARACTER_TYPE.ENEMY)
				{
					m_pColorPoint.color = INI.m_cEndAttack;
				}
				else
				{
					m_pColorPoint.gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// For a normal attack, damage is table Atk × Level, e.g. Atk 12 at level 3 gives 36. The
	/// target takes it, an effect spawns at the target, and the character turns to run home.
	/// </summary>
	private void ATTACK()
	{
		if( m_eSkill == eSKILL_TYPE.NONE)
		{

			// 데미지 계산
			int damage = 0;
			foreach(CharacterTableData data in Character_Table.Getins.pDic.Values)
			{
				if(data.Id == m_pCharData.ID)
				{
					damage = (int)data.Atk * m_pCharData.Level;
					break;
				}
			}
			// 데미지 주기.
			m_pTargetData.m_objResource.GetComponent<Char_Controller>().SetDamage(damage);


			Vector3 pos = m_pTargetData.m_objResource.transform.position;
			Quaternion rot = m_pTargetData.m_objResource.transform.rotation;

			Instantiate(Resources.Load("Effects/Skill/" + Utillity.SkillEffect(m_eSkill)),
				pos, rot);

			m_fDelayTime = Time.deltaTime;
			m_vTargetPos = m_vDefaultPos;
			transform.LookAt(m_vDefaultPos);
			m_eState = eANI_PARAM.RUN;

			m_pTargetData.m_pController.m_pColorPoint.gameObject.SetActive(false);
			m_pTargetData = null;

			m_pAniController.SetAnimation(m_eState, 0, 0, 0, 0);
		}
		else
		{
			// 발사체면 ㄱ
			if (m_eSkill == eSKILL_TYPE.SHOT)
			{
				m_vTargetPos = m_vDefaultPos;
				transform.LookAt(m_vDefaultPos);
				m_eState = eANI_PARAM.RUN;
				m_pAniController.SetAnimation(m_eState, 0, 0, 0, 0);
				// The marker must be hidden here, because Skill below clears m_pTargetData.
				m_pTargetData.m_pController.m_pColorPoint.gameObject.SetActive(false);
			}
			else
			{
				// Skills that are not SHOT stay in place and idle.
				m_eState = eANI_PARAM.IDLE;
				m_pAniController.SetAnimation(m_eState, 0, 0, 0, 0);
			}
			Skill();
		}
	}

	private void IDLE()
	{
		m_pAniController.SetAnimation(eANI_PARAM.IDLE, 0, 0, 0, 0);
		// Re-arms every frame, so IDLE keeps reapplying its animation.
		m_fDelayTime = Time.deltaTime;
	}

	private void DIE()
	{
		m_pColorPoint.gameObject.SetActive(false);
		// Re-arms every frame, so a dead character stays in DIE.
		m_fDelayTime = Time.deltaTime;
	}


	public void SetTarget(CChacter _pTarget)
	{
		m_pTargetData = _pTarget;
		m_eState = eANI_PARAM.RUN;
		m_pAniController.SetAnimation(m_eState, 0,0,0,0);
		m_vTargetPos = _pTarget.m_objResource.transform.position;
		transform.LookAt(m_vTargetPos);
		// 0.2 s passes before the first RUN step.
		m_fDelayTime = 0.2f;

		// 표식
		if (m_pTargetData.eType == eCHARACTER_TYPE.ENEMY)
		{
			m_pTargetData.m_pController.m_pColorPoint.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Damage comes off the shield first, and any overflow comes off HP: shield 10 and damage 25
	/// leave shield at -15, so HP drops by 15 and the shield is set to 0. At HP 0 or below, HP is
	/// clamped to 0 and DIE is set. This interrupts the current state until the hurt or death
	/// animation ends.
	/// </summary>
	public void SetDamage(int Damage)
	{
		Debug.Log("SetDamage" + Damage + "||" + gameObject.name);
		m_pDamageQueue.Enqueue(Damage);
		// 쉴드가 있다면
		m_iShild -= Damage;


		if (m_iShild < 0)
		{
			m_pCharData.m_iHP += m_iShild;
			m_iShild = 0;
		}


		Debug.Log(m_pCharData.m_iHP);
		if ( m_pCharData.m_iHP <= 0)
		{
			m_pCharData.m_iHP = 0;
			m_eState = eANI_PARAM.DIE;
		}
		else
		{
			m_eState = eANI_PARAM.DAMAGE;
		}

		m_pAniController.SetAnimation(m_eState, 0, 0, 0, 0);
		m_pAniController.PlayAnimation(m_eState);
		m_fDelayTime = m_pAniController.CurAnimationLength() + Time.deltaTime;
	}

}
