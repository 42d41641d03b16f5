/*
 * Plain field container for one stage entry with no methods; every string starts empty and both
 * lists start as empty, non-null instances, so callers can add to them or iterate them without
 * null checks.
 */
using System.Collections.Generic;

public class StageTableData
{ 
    public int                  StageId;               
    public int                  KeyItemID;           
    public int                  DoorID;              
    /// <summary>
    /// Each instance creates its own lists, so entries added for one stage never show up in
    /// another.
    /// </summary>
    public List<int>            StageReword= new List<int>(); 
    public List<int>            StageRewordCharacter = new List<int>(); 
    public int                  EnemyID;             
    /// <summary>
    /// EenmyReword and BossReword are single ints, unlike the list-valued StageReword.
    /// </summary>
    public int                  EenmyReword;         
    public int                  BossID;              
    public int                  BossReword;          
    public string               IconRes = string.Empty;              
    public string               BGAPrefab = string.Empty;            
    public string               BGAPrefab_forward = string.Empty;    
    public string               lightPrefab = string.Empty;
    public string               skyBoxMat = string.Empty;
    public string               stageClear = string.Empty;               
    public int                  OpenPrice;
    public float                RewardTime;
    public string               mapType = string.Empty;
    public int                  stageClearID;
    public string               explain = string.Empty;               
    public int                  explainID;               
    public string               text = string.Empty;               
}
