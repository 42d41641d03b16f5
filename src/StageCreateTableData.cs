/// <summary>
/// Plain record with no methods; Name and Prefab start empty, IDValue at 0 and IsDefferent at
/// false.
/// </summary>
public class StageCreateTableData
{ 
    public int                  Id;               
    public string               Name = string.Empty;               
    public string               Prefab = string.Empty;               
    public int                  IDValue;
    public bool                 IsDefferent;
}
