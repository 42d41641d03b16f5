/// <summary>
/// Plain field container for one character entry with no methods; strings start as empty strings
/// rather than null, while numbers and enums start at their defaults.
/// </summary>
public class CharacterTableData
{ 
    public int                  Id;               
    public eCHARACTER_TYPE      type;       
    /// <summary>
    /// Name, CharText, SkillName and SkillText each sit beside an integer ...ID field, but nothing
    /// here ties a text to its ID.
    /// </summary>
    public string               Name = string.Empty;               
    public int                  NameID;               
    public int                  price;               
    public string               ResPath = string.Empty;               
    public string               FieldPrefab = string.Empty;               
    public string               IconRes = string.Empty;
    public int                  DefaultLevel;
    public int                  Hp;               
    /// <summary>
    /// Atk and SkillAtk are floats while Hp is an int, so mixing them needs a conversion.
    /// </summary>
    public float                Atk;               
    public string               CharText = string.Empty;               
    public int                  CharTextID;               
    public int                  SkillCoolTime;               
    public int                  SkillLife;               
    public eSKILL_TYPE          eSkill;       
    public string               SkillName = string.Empty;               
    public int                  SkillNameID;               
    public float                SkillAtk;               
    public string               SkillText = string.Empty;
    public int                  SkillTextID;               
    public int                  SkillSound;
    public int                  skillActionPercent;
}
