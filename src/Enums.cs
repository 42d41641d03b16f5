/// <summary>
/// Character kind. Parsed by name from Character_table and the save file; names hold no '_' because
/// objects are named "TYPE_uid" and split on '_'.
/// </summary>
public enum eCHARACTER_TYPE
{
    PLAYER,
    NPC,
    ENEMY
}

/// <summary>
/// Item kind, parsed by name from Item_Table; no '_' in names (UI_Inven names items "TYPE_id").
/// </summary>
public enum eITEM_TYPE
{
    MONEY,
    KEY,
    STORY
}

/// <summary>
/// Skill kind, parsed by name from Character_table.
/// </summary>
public enum eSKILL_TYPE
{
    NONE,
    SHOT,
    ALL_SHOT,
    HEAL,
    ALL_HEAL,
    ATTACK_UP,
    ATTACK_DN,
    SHIELD
}

/// <summary>
/// Animator state names (CrossFade by name) and the "AnimState" int. IDLE is 0, the Animator's default.
/// </summary>
public enum eANI_PARAM
{
    IDLE,
    WALK,
    RUN,
    JUMP,
    JUMPEND,
    SLIDING,
    CLIMBING,
    ATTACK,
    DAMAGE,
    DIE
}

/// <summary>
/// Drag direction; its int is the "MoveSpeed" blend value.
/// </summary>
public enum eANI_DIR_PARAM
{
    UP,
    MID,
    DN
}

public enum eInput_Direction
{
    RIGHT_UP,
    RIGHT_MID,
    RIGHT_DN,
    LEFT_UP,
    LEFT_MID,
    LEFT_DN
}

/// <summary>
/// Tiled map layers. Tiled_Table reads one MapText column per member in this order; the names are
/// object names too.
/// </summary>
public enum eTiled_Layer
{
    Layer_Floor,
    Layer_Collision,
    Layer_Object,
    Layer_Enemy,
    Layer_MoveStone
}

/// <summary>
/// Shop tabs ("Inven/CHARACTER", "Inven/STORY"); the title is UI string 101 + value.
/// </summary>
public enum eSHOP_UI
{
    CHARACTER = 0,
    STORY = 1
}

public enum eEQUIP_ITEM
{
    SWORD,
    MASK
}

/// <summary>
/// INI.csv keys, by name.
/// </summary>
public enum eINI
{
    LANGUAGE,
    SOUND_EFFECT,
    BACKGROUND_MUSIC,
    DEBUG
}

/// <summary>
/// The int is the UI_Table text column and MainSystem._curLanguage; the names are button names, INI
/// values and "Images/Tutorial_&lt;name&gt;".
/// </summary>
public enum Language
{
    KR,
    EN,
    JP,
    CN,
    ES,
    FR,
    IT,
    TR,
    CN_B
}

/// <summary>
/// Music clip indices of Manager_Sound. The logo plays the title/main music (slot 0).
/// </summary>
public enum eBGM
{
    Logo = 0
}

/// <summary>
/// Effect clip indices of Manager_Sound for the player's steps.
/// </summary>
public enum SoundName
{
    PLAYER_WALK = 9,
    PLAYER_RUN = 10
}

/// <summary>
/// UI_Table string ids.
/// </summary>
public enum Text_List
{
    STAGE_NUMBER = 700
}
