/// <summary>
/// Plain field container for one item entry with no methods; strings start empty, while numbers and
/// type start at their defaults.
/// </summary>
public class ItemTableData
{ 
    public int                  Id;               
    public eITEM_TYPE           type;
    public int                  NameID;
    public string               name = string.Empty;               
    public string               prefab = string.Empty;               
    public int                  Count;               
    public string               iConRes = string.Empty;               
    public string               dic = string.Empty;
    public int                  dicid;               
}
