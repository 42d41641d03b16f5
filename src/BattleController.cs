/*
 * Runs the player-turn command popup of a battle. OnInit wires the four buttons under Center/Imgs
 * to ClickPopup and hides the Center anchor; a released tap on an idle player character opens the
 * popup there, and the chosen button sets m_eTouch. A later tap on an enemy or ally completes the
 * pending attack or skill through the character controllers and resets m_eTouch to NONE.
 * m_SelectUID carries the acting character between these calls, and each character is looked up by
 * the number following the first underscore in its GameObject name.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pending tap action: NONE opens the popup, ATTACK and SKILL_TOENEMY wait for an enemy tap, and
/// SKILL_TOPLAYER waits for an ally tap.
/// </summary>
public enum eTOUCH_STATE
{
    NONE,
    SKILL_TOENEMY,
    SKILL_TOPLAYER,
    ATTACK,
}

public class BattleController : MonoBehaviour
{

	private const string _sPlayer	= "Player";
	private const string _sEnemy	= "Enemy";
    /*==============================================================*/
    private GameObject m_objAncher;
    /// <summary>
    /// UID of the character whose popup was last opened; ClickPopup and the follow-up tap act on
    /// it.
    /// </summary>
    private ulong m_SelectUID;
    public eTOUCH_STATE m_eTouch;

    static SpriteRenderer[] _playerPickIcon;
    static SpriteRenderer _EnemyPickIcon;
    static string _skillTargetTag;

    static BattleManager _battleManager;

    public void OnInit()
    {
        GameObject obj = base.gameObject.transform.FindChild("Center/Imgs/NormalAtk").gameObject;
        Utillity.SetBtnEvent( obj, new EventDelegate( this, "ClickPopup" ), obj );

        obj = base.gameObject.transform.FindChild( "Center/Imgs/SkillAtk" ).gameObject;
        Utillity.SetBtnEvent( obj, new EventDelegate( this, "ClickPopup" ), obj );

        obj = base.gameObject.transform.FindChild( "Center/Imgs/Rest" ).gameObject;
        Utillity.SetBtnEvent( obj, new EventDelegate( this, "ClickPopup" ), obj );

        obj = base.gameObject.transform.FindChild( "Center/Imgs/Return" ).gameObject;
        Utillity.SetBtnEvent( obj, new EventDelegate( this, "ClickPopup" ), obj );

        // Root of the popup; its active state doubles as the open/closed flag that Active toggles.
        m_objAncher = base.transform.FindChild( "Center" ).gameObject;
        m_objAncher.SetActive( false );
    }
    /// <summary>
    /// Toggles the popup: if it is shown it hides it, otherwise it shows it above obj and records
    /// obj's UID. Calls with null, as ClickPopup makes, only work while the popup is shown, because
    /// the opening branch reads obj.
    /// </summary>
    public void Active( GameObject obj  )
    {
        Debug.Log( m_objAncher.activeSelf );

        if ( m_objAncher.activeSelf )
        {
            m_objAncher.SetActive( false );
        }
        else
        {
            m_objAncher.SetActive( true );
            Vector3 v3 = obj.transform.position;
            // Lifts the anchor 0.7 world units above the character's position before converting it
            // to screen space.
            v3.y+=0.7f;
            v3 = Utillity.WorldToScreenPos( v3 );

            m_objAncher.transform.localPosition = v3;

            // A name such as X_12 yields UID 12; a name with no underscore or a non-numeric part
            // makes this line throw.
            m_SelectUID = ulong.Parse( obj.name.Split( '_' )[1]);
        }
    }
    /// <summary>
    /// Handles the four popup buttons by their object names; each branch closes the popup through
    /// Active(null).
    /// </summary>
    public void ClickPopup( GameObject obj )
    {
        Debug.Log( "ClickPopup : " + obj.name );
        switch ( obj.name )
        {
            case "NormalAtk":
                m_eTouch = eTOUCH_STATE.ATTACK;
                Active( null );

                // Shows a pick-colored marker on every enemy to prompt the target tap.
                foreach ( CChacter d in MainSystem.m_ListCharcters )
                {
                    if ( d.eType == eCHARACTER_TYPE.ENEMY )
                    {
                        d.m_pController.m_pColorPoint.gameObject.SetActive( true );
                        d.m_pController.m_pColorPoint.color = INI.m_cPick;
                    }
                }
                break;
            case "SkillAtk":
                CChacter character = Utillity.GetCharacterData( m_SelectUID );

                // A skill that is not ready is only logged; the code below still sets up the
                // skill.
                if ( !character.m_pController.IsSkill() )
                {
                    Debug.Log( "스킬을 쿨이 되지 않았음" );
                }

                if (SkillBase.IsTargetToEnemy( character ) )
                {
                    m_eTouch = eTOUCH_STATE.SKILL_TOENEMY;
                }
                else
                { 
                    // Ally markers are recolored here but, unlike the attack path, not activated.
                    foreach ( CChacter d in MainSystem.m_ListCharcters )
                    {
                        if ( d.eType != eCHARACTER_TYPE.ENEMY )
                        {
                            d.m_pController.m_pColorPoint.color = INI.m_cPick;
                        }
                    }
                    m_eTouch = eTOUCH_STATE.SKILL_TOPLAYER;
                }

                // ALL_HEAL and ALL_SHOT need no target: SetSkill(null) fires at once and the
                // target-tap state set above is cancelled.
                if (  SkillBase.IsNowSkill(character) )
                {
                    character.m_pController.SetSkill( null );
                    m_eTouch = eTOUCH_STATE.NONE;
                }
                Active( null );
                break;
            case "Rest":
                // Setting m_bAttacked makes later taps on this character return early in OnPress,
                // so it can no longer be selected.
                Utillity.GetCharacterData( m_SelectUID ).m_pController.m_bAttacked = true;
                Utillity.GetCharacterData( m_SelectUID ).m_pController.SetSelectUI( false );
                m_eTouch = eTOUCH_STATE.NONE;
                Active( null );
                break;
            case "Return":
                Utillity.GetCharacterData( m_SelectUID ).m_pController.SetSelectUI( false );
                m_eTouch = eTOUCH_STATE.NONE;
                Active( null );
                break;
        }

        Debug.Log( m_eTouch );
    }
	/*==============================================================*/
    void OnPress( bool isDown )
    {
        Debug.Log( "OnPress" );

        // Acts only during BattleState.PlayerTurn and only on release, raycasting from the battle
        // camera at the mouse position and branching on the hit collider's tag and on m_eTouch.
        if ( MainSystem.m_pBattleManager._myState != BattleState.PlayerTurn )
        {
            return;
        }

        if ( !isDown )
        {
            Ray ray = MainSystem.m_pBattleCamera.ScreenPointToRay( Input.mousePosition );
            RaycastHit hit;
            // Only the Player and Default layers take the tap.
            if ( Physics.Raycast( ray, out hit, float.PositiveInfinity, (1 << LayerMask.NameToLayer( _sPlayer )) | (1 << LayerMask.NameToLayer( "Default" )) ) )
            {
                string sTag = hit.collider.tag;
                if ( sTag == BattleController._sPlayer )
                {
                    switch ( m_eTouch )
                    {
                        case eTOUCH_STATE.NONE:
                            ulong uid =  ulong.Parse( hit.transform.gameObject.name.Split( '_' )[1] );

                            CChacter character = Utillity.GetCharacterData( uid );
                            // Characters with m_bAttacked set, as Rest does, or with a target
                            // already chosen cannot reopen the popup.
                            if ( character.m_pController.m_bAttacked )
                            {
                                return;
                            }
                            if ( character.m_pController.m_pTargetData != null )
                            {
                                return;
                            }

                            Active(hit.transform.gameObject);
                            character.m_pController.SetSelectUI(true);
                            break;
                        case eTOUCH_STATE.SKILL_TOPLAYER:
                            // Resets every ally's ground color, then marks the caster's point with
                            // the attack color before applying the skill to the tapped ally.
                            foreach ( CChacter d in MainSystem.m_ListCharcters )
                            {
                                if ( d.eType != eCHARACTER_TYPE.ENEMY )
                                {
                                    d.m_pController.GroundColorDefault();

                                    if ( d.m_Uid == m_SelectUID )
                                    {
                                        d.m_pController.m_pColorPoint.color = INI.m_cAttack;
                                    }
                                }
                            }

                            CChacter caster = Utillity.GetCharacterData( m_SelectUID );
                            CChacter target = Utillity.GetCharacterData( ulong.Parse( hit.transform.gameObject.name.Split( '_' )[1] ) );
                            caster.m_pController.SetSkill( target );
                            caster.m_pController.SetSelectUI( false );

                            m_eTouch = eTOUCH_STATE.NONE;
                            break;
                        case eTOUCH_STATE.ATTACK:
                        // Tapping an ally while an enemy-targeted action is pending is ignored and
                        // m_eTouch is kept, so a later enemy tap still completes it.
                        case eTOUCH_STATE.SKILL_TOENEMY:
                            Debug.Log( "Not " +m_eTouch);
                            break;
                    }
                }
                else if ( sTag == BattleController._sEnemy )
                {
                    switch ( m_eTouch )
                    {
                        case eTOUCH_STATE.NONE:
                            Debug.Log( "Not " + m_eTouch );
                            break;
                        case eTOUCH_STATE.SKILL_TOPLAYER:
                            Debug.Log( "Not " + m_eTouch );
                            break;
                        case eTOUCH_STATE.ATTACK:
                            // Hides the enemy markers shown by NormalAtk.
                            foreach ( CChacter d in MainSystem.m_ListCharcters )
                            {
                                if ( d.eType == eCHARACTER_TYPE.ENEMY )
                                {
                                    d.m_pController.m_pColorPoint.gameObject.SetActive( false );
                                }
                            }

                            CChacter attacker = Utillity.GetCharacterData( m_SelectUID );
                            // State is reset before the HP check, so tapping an enemy with 0 HP
                            // cancels the attack: no target is set but the attacker is still
                            // deselected.
                            m_eTouch = eTOUCH_STATE.NONE;

                            ulong targetUid = ulong.Parse( hit.transform.gameObject.name.Split( '_' )[1] );

                            if ( Utillity.GetCharacterData( targetUid ).m_iHP > 0 )
                            {
                                attacker.m_pController.SetTarget( Utillity.GetCharacterData( targetUid ) );
                            }

                            attacker.m_pController.SetSelectUI( false );
                            break;
                        // Same flow as ATTACK, but the tapped enemy receives the caster's skill.
                        case eTOUCH_STATE.SKILL_TOENEMY:
                            foreach ( CChacter d in MainSystem.m_ListCharcters )
                            {
                                if ( d.eType == eCHARACTER_TYPE.ENEMY )
                                {
                                    d.m_pController.m_pColorPoint.gameObject.SetActive( false );
                                }
                            }

                            CChacter caster = Utillity.GetCharacterData( m_SelectUID );
                            CChacter target = Utillity.GetCharacterData( ulong.Parse( hit.transform.gameObject.name.Split( '_' )[1] ) );
                            m_eTouch = eTOUCH_STATE.NONE;

                            if ( target.m_iHP > 0 )
                            {
                                caster.m_pController.SetSkill( target );
                            }
                            caster.m_pController.SetSelectUI( false );
                            break;
                    }
                }
            }
        }
    }
    
    public static void Init()
    {
    }
    
    public static void TouchUpdate()
    {
    }
    
    public static void TouchCheck(int num, Camera camera)
    {
    }
    
    static void TouchBegan(RaycastHit hit)
    {
    }
    
    static void TouchContinue(RaycastHit hit)
    {
    }
    
    static void TouchMoved(RaycastHit hit)
    {
    }
    
    static void TouchEnded(RaycastHit hit)
    {
    }
}
