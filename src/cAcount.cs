/*
 * Holds one player's account data: money, story items, cats and stage clears. InsertItem looks the
 * id up in the item table and applies it by type: money is added and floored at zero, a story item
 * is stored once with its count, a key sets the pass flag, and unknown ids are logged and ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class cAcount 
{
	public CChacter m_pPlayerCharacter = null;
	public int money = 0;
	public bool m_bStagePassKey = false;

	public List<ItemData> m_pListItem = new List<ItemData>();
	public List<CChacter> m_pSelectCats = new List<CChacter>();
	public List<CChacter> m_ListCats = new List<CChacter>();
	public Dictionary<int, StageData> m_pListStageClear = new Dictionary<int, StageData>();

	

	public cAcount()
	{
	}

	public void InsertItem(int _id)
	{
		if(!Item_Table.Getins.pDic.ContainsKey(_id))
		{
			Debug.Log("TableNot Index");
			return;
		}
		ItemTableData pItemTableData = Item_Table.Getins.pDic[_id];

		Debug.Log("아이템 삽입 : " + pItemTableData.type.ToString() + "//갯수 :" + pItemTableData.Count.ToString());
		switch(pItemTableData.type)
		{
		case eITEM_TYPE.MONEY:
			money += pItemTableData.Count;
			// Negative counts subtract; for example, 5 plus -8 ends at 0.
			if(money < 0)
				money = 0;
			break;
		case eITEM_TYPE.STORY:
		{
			bool bFind = false;
			foreach(ItemData pData in m_pListItem)
			{
				if(pData.Id == _id)
				{
					bFind = true;
					break;
				}
			}
			if( bFind == false )
			{
				ItemData pNew = new ItemData();
				pNew.Id = _id;
				pNew.Count = pItemTableData.Count;
				if(pNew.Count < 0)
					pNew.Count = 0;
				m_pListItem.Add(pNew);
			}
			break;
		}
		case eITEM_TYPE.KEY:
			m_bStagePassKey = true;
			break;
		}
	}


}
