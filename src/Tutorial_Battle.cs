/*
 * Runs the seven-step battle tutorial: each Click shows the next step's child object and hides the
 * rest. After the last step, a coroutine waits, removes the tutorial and hands the turn to the
 * enemies. Init must be called once before Click, because it builds the step list and shows the
 * first step. Completion is stored in PlayerPrefs, which IsPlay reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial_Battle : MonoBehaviour 
{
	private static Tutorial_Battle instance = null;
	
	public static Tutorial_Battle Getins
	{
		get
		{	
			// Destroyed Unity objects compare equal to null, so after EndTutorial destroys the
			// tutorial, the next access loads a fresh copy of the prefab.
			if (null == instance)
	       	{
				GameObject go = Instantiate( Resources.Load( "UI/UI_BattleTutorial" ) ) as GameObject;
				go.name = "UI_BattleTutorial";
				instance = go.GetComponent<Tutorial_Battle>();
	        }
			return instance;
		}
	}
	
	public static bool IsPlay()
	{
		// GetInt returns 0 when the key is absent, so the tutorial plays until EndTutorial stores
		// 1.
		return !System.Convert.ToBoolean( PlayerPrefs.GetInt( "BattleTutorial" ) );
	}
	
	public List<GameObject > tutorial;
	private int m_iCount;	
	
	public void Init()
	{
		tutorial = new List<GameObject>();
		for( int i = 0; i < 7; i++ )
		{
			GameObject stepObj = this.gameObject.transform.FindChild(i.ToString()).gameObject;
			stepObj.SetActive( false );
			tutorial.Add( stepObj );
			// The step with index 4 has its two attack buttons wired to ClickUnit, which advances
			// the tutorial.
			if( 4 == i )
			{
				GameObject atkBtn = stepObj.transform.FindChild( "UI_Select (1)/Center/Imgs/NormalAtk" ).gameObject;
				Utillity.SetBtnEvent(atkBtn, new EventDelegate( this, "ClickUnit"), atkBtn);
				atkBtn = stepObj.transform.FindChild( "UI_Select (1)/Center/Imgs/SkillAtk" ).gameObject;
				Utillity.SetBtnEvent(atkBtn, new EventDelegate( this, "ClickUnit"), atkBtn);
			}
		}
		
		Click();
	}
	
	public void ClickEnemy()
	{
		Debug.Log("ClickEnemy");
		RaycastHit hit ;
		Ray ray = MainSystem.m_pBattleCamera.ScreenPointToRay( Input.mousePosition );
		Debug.DrawRay( ray.origin, ray.direction * 1000000, Color.red );
		if( Physics.Raycast( ray , out hit ) )
		{
			if( hit.transform.tag == "Enemy" )
			{				
				// The enemy's id is the second underscore-separated part of its object name, so
				// Enemy_42 gives 42.
				ulong ID = ulong.Parse( hit.transform.gameObject.name.Split('_')[1] );
				MainSystem.m_pAcount.m_pPlayerCharacter.m_pController.SetTarget( Utillity.GetCharacterData( ID ) );
				Click();
			}
		}
	}
	
	public void ClickUnit(GameObject obj)
	{	
		Click();
	}
	public void Click()
	{	
		if( tutorial.Count <= m_iCount )
		{
			return;
		}
				
		Manager_Sound.getInstance.PlaySFX( 19 );
		
		for( int i=0; i< tutorial.Count; i++ )
		{
			if( i == m_iCount )
			{
				tutorial[i].SetActive(true);
			}
			else
			{
				tutorial[i].SetActive(false);
			}
		}
		// Once the counter passes the last step, later clicks return at the top, so EndTutorial
		// starts only once.
		m_iCount++;
		if( tutorial.Count <= m_iCount )
		{
			StartCoroutine( EndTutorial() );
		}
	}
	
	IEnumerator EndTutorial()
	{
		yield return new WaitForSeconds( 5 );
		
		// Destroy takes effect at the end of the frame, so the rest of this coroutine still runs.
		Destroy( this.gameObject );
		MainSystem.m_pBattleManager._myState = BattleState.EnemyTurn;
		foreach( CChacter pchars in MainSystem.m_ListCharcters )
		{
			pchars.m_pController.m_bAttacked = false;
		}
		MainSystem.m_pBattleManager.m_pUnit.Clear();
		foreach( CChacter pchars in MainSystem.m_ListCharcters )
		{
			if( pchars.eType == eCHARACTER_TYPE.ENEMY && pchars.m_iHP > 0 )
			{
				MainSystem.m_pBattleManager.m_pUnit.Add(pchars.m_pController);
				pchars.m_pController.IsTurnUpdate( false );
			}
			else
			{
				pchars.m_pController.m_pColorPoint.gameObject.SetActive(false);
			}
		}
		
		PlayerPrefs.SetInt( "BattleTutorial", 1 );
		MainSystem.m_UIBattleHUD.transform.FindChild("UI_Turn").GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;
		MainSystem.m_UIBattleHUD.transform.FindChild("UI_Turn/UI_Turn_Label").GetComponent<UILabel>().text = BattleState.EnemyTurn.ToString();		

	}
}
