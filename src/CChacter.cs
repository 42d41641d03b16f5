/*
 * Plain record of public fields with no methods; each field keeps its default value until a caller
 * sets it.
 */
using UnityEngine;

public class CChacter
{
    public ulong            m_Uid;
    public int              ID;
    public int              m_iHP;
    public GameObject       m_objResource;
    public eCHARACTER_TYPE eType;
    public Char_Controller  m_pController;
    public int              Level;
}
