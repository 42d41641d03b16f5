/*
 * Plain record of integer battle figures keyed by CharID; with no constructor, every value starts
 * at zero.
 */
using UnityEngine;

public class CCharBattleInfo
{
    public int                              CharID;
    public int                              AtkDamage;
    public int                              SkillDamage;
    public int                              MaxHp;
    public int                              Level;
}
