/*
 * Represents one cast skill that lives in its target's m_pSkill list. Action binds caster and
 * target, enlists the instance and loads SkillCoolTime as the tick count; each UpdateCollTime call
 * decrements the count, applies the effect once and drops the instance when the count reaches 0,
 * so a cool time of 3 applies it three times. The static helpers classify a character's skill from
 * Character_Table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkillBase
{
    private CChacter           m_pCharacter;
    private CharacterTableData m_pTableData;
    private CChacter           m_pTarget;
    private int                m_iCount;

    /// <summary>
    /// True for ALL_HEAL and ALL_SHOT, which BattleController fires without a target tap.
    /// </summary>
    public static bool IsNowSkill(CChacter _pchar)
    {
        eSKILL_TYPE skillType = Character_Table.Getins.pDic[_pchar.ID].eSkill;
        if ( skillType == eSKILL_TYPE.ALL_HEAL ||
             skillType == eSKILL_TYPE.ALL_SHOT )
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Scans the table values for the matching Id; HEAL, ATTACK_UP, ALL_HEAL and SHIELD target
    /// allies and return false, and every other skill targets enemies.
    /// </summary>
    public static bool IsTargetToEnemy( CChacter _pchar )
    {
        CharacterTableData data = null;

        foreach ( CharacterTableData d in Character_Table.Getins.pDic.Values )
        {
            if ( d.Id == _pchar.ID )
            {
                data = d;
                break;
            }
        }

        if ( data.eSkill == eSKILL_TYPE.HEAL ||
             data.eSkill == eSKILL_TYPE.ATTACK_UP ||
             data.eSkill == eSKILL_TYPE.ALL_HEAL ||
             data.eSkill == eSKILL_TYPE.SHIELD
            )
        {
            return false;
        }

        return true;
    }

    public void Action( CChacter _pchar, CChacter _target )
    {
        m_pCharacter = _pchar;
        m_pTarget = _target;
        m_pTableData = Character_Table.Getins.pDic[_pchar.ID];
        m_pTarget.m_pController.m_pSkill.Add( this );

        // With SkillCoolTime 0 the first tick drops the count to -1, still applies the effect
        // once, and removes the instance.
        m_iCount = m_pTableData.SkillCoolTime;
    }

    public void UpdateCollTime()
    {
        // The count is decremented before ATTACK runs, so ATTACK sees 0 on the last tick, which is
        // when the buff and debuff branches undo themselves.
        m_iCount--;

        ATTACK();

        if ( m_iCount <= 0f)
        {
            m_pTarget.m_pController.m_pSkill.Remove( this );
        }
    }
    void ATTACK()
    {
        float                  fatk = m_pTableData.SkillAtk;

        Debug.Log( m_pCharacter.m_objResource.name + "||" + fatk );
        // Effect prefab path under Resources, spawned at whichever character the branch affects.
        string effectname = "Effects/Skill/" + Utillity.SkillEffect( m_pTableData.eSkill );

        switch ( m_pTableData.eSkill )
        {
            case eSKILL_TYPE.ALL_HEAL:
                m_pTarget.m_pController.m_pCharData.m_iHP += (int)fatk;
                GameObject.Instantiate( Resources.Load( effectname ), m_pTarget.m_objResource.transform.position, m_pTarget.m_objResource.transform.rotation );
                break;
            case eSKILL_TYPE.ALL_SHOT:
                m_pTarget.m_pController.SetDamage( (int)m_pTableData.SkillAtk );
                GameObject.Instantiate( Resources.Load( effectname ), m_pTarget.m_objResource.transform.position, m_pTarget.m_objResource.transform.rotation );
                break;
            case eSKILL_TYPE.ATTACK_DN:
                m_pTarget.m_pController.m_iAttack -= (int)fatk;

                // On the last tick fatk * SkillCoolTime is given back; with fatk 5 and cool time
                // 3, -5-5-5+15 nets to 0.
                if ( m_iCount <= 0 )
                {
                    m_pTarget.m_pController.m_iAttack += (int)fatk * m_pTableData.SkillCoolTime;
                }

                // The floor at 0 is applied after any restoration on the same tick.
                if ( m_pTarget.m_pController.m_iAttack <0 )
                {
                    m_pTarget.m_pController.m_iAttack = 0;
                }

                GameObject.Instantiate( Resources.Load( effectname ), m_pTarget.m_objResource.transform.position, m_pTarget.m_objResource.transform.rotation );
                break;
            case eSKILL_TYPE.ATTACK_UP:
                // ATTACK_UP buffs the caster, not the target, and takes back fatk * SkillCoolTime
                // on the last tick, mirroring ATTACK_DN.
                m_pCharacter.m_pController.m_iAttack += (int)fatk;

                if ( m_iCount <= 0 )
                {
                    m_pCharacter.m_pController.m_iAttack -= (int)fatk * m_pTableData.SkillCoolTime;
                }

                GameObject.Instantiate( Resources.Load( effectname ), m_pCharacter.m_objResource.transform.position, m_pCharacter.m_objResource.transform.rotation );
                break;
            case eSKILL_TYPE.HEAL:
                m_pTarget.m_pController.m_pCharData.m_iHP += (int)fatk;
                // HEAL removes itself from the target's list on its first tick.
                m_pTarget.m_pController.m_pSkill.Remove(this);
                GameObject.Instantiate( Resources.Load( effectname ), m_pTarget.m_objResource.transform.position, m_pTarget.m_objResource.transform.rotation );
                break;
            case eSKILL_TYPE.SHIELD:
                // Shield is added on every tick and nothing here takes it back.
                m_pTarget.m_pController.m_iShild += (int)fatk;
                GameObject.Instantiate( Resources.Load( effectname ), m_pTarget.m_objResource.transform.position, m_pTarget.m_objResource.transform.rotation );
                break;
            case eSKILL_TYPE.SHOT:
                m_pTarget.m_pController.SetDamage( (int)fatk );
                GameObject.Instantiate( Resources.Load( effectname ), m_pTarget.m_objResource.transform.position, m_pTarget.m_objResource.transform.rotation );
                break;
        }
    }

}
