/*
 * Runs a four-step field tutorial that sets MainSystem._isBattle and holds the field enemy in Stay
 * while Click shows the steps one at a time. When the last step appears, it releases the enemy to
 * Chase and removes the tutorial five seconds later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial_Battle_Field : MonoBehaviour 
{
	private static Tutorial_Battle_Field instance = null;
	
	public static Tutorial_Battle_Field Getins
	{
		get
		{	
			if (instance == null)
	       	{
				GameObject go = Instantiate( Resources.Load( "UI/UI_BattleTutorial_Field" ) ) as GameObject;
				go.name = "UI_BattleTutorial_Field";
				instance = go.GetComponent<Tutorial_Battle_Field>();
	        }
			return instance;
		}
	}
	
	public List<GameObject > tutorial;
	private int m_iCount;
	private Enemy_Field _fieldEnemy;
	
	public void Init()
	{
		MainSystem._isBattle = true;
		// Takes the first Enemy_Field found under Layer_Enemy, and that enemy is the one held here
		// and released later.
		_fieldEnemy = GameObject.Find( "Layer_Enemy" ).GetComponentInChildren<Enemy_Field>();
		_fieldEnemy.setState( Enemy_Field.NPCState.Stay );
		tutorial = new List<GameObject>();
		for( int i = 0; i < 4; i++ )
		{
			GameObject stepObj = this.gameObject.transform.FindChild(i.ToString()).gameObject;
			stepObj.SetActive( false );
			tutorial.Add( stepObj );
		}
		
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
		m_iCount++;
		if( tutorial.Count <= m_iCount )
		{
			StartCoroutine( EndTutorial() );
		}
	}
	
	IEnumerator EndTutorial()
	{
		// The enemy switches to Chase before the wait, so it moves while the final step is still
		// on screen.
		_fieldEnemy.setState( Enemy_Field.NPCState.Chase );
		yield return new WaitForSeconds( 5 );
		Destroy( this.gameObject );
	}
}
