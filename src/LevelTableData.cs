/// <summary>
/// Plain record for one level entry; DamagePer is a float and text starts empty.
/// </summary>
public class LevelTableData
{ 
    public int                  Level;               
    public int                  money;               
    public float                DamagePer;
    public string               text = string.Empty;                
}
