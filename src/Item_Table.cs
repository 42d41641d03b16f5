/*
 * Builds an id-keyed lookup of item rows from a comma-separated text asset, and Getins hands out
 * one shared instance whose pDic stays null until Load has run. Each Load call throws away the
 * previous dictionary and rereads the whole table.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Item_Table{

	public	Dictionary<int, ItemTableData> pDic;
	
	public	Item_Table()
	{
	}
	
	private static Item_Table instance=null;
	public static Item_Table Getins
	{
		get{
			
			if (instance == null) 
			{
				instance = new Item_Table ();
			}	
			return  instance;
		}
	}
    public void Load()
    {
		if(pDic!=null)
		{
			pDic.Clear();
			pDic=null;
		}

		pDic=new Dictionary<int, ItemTableData>();
   
        string strLine = string.Empty;
        TextAsset Resdata = null;

        Resdata = (TextAsset)Resources.Load("Table/Item_Table");
        strLine = Resdata.text;

        string[] aryLine = strLine.Split("\n"[0]);
        ArrayList arrLine = new ArrayList();

        foreach (string wLine in aryLine)
        {
            arrLine.Add(wLine);
        }

        // Starting at index 2 skips two header lines. Trim also removes a trailing carriage
        // return, and lines shorter than three characters, such as blank ones, are skipped.
        for (int i = 2; i < arrLine.Count; i++)
        {

            strLine = (string)arrLine[i];
            strLine = strLine.Trim();


            if (strLine.Length < 3)
                continue;
            int nIndex = 0;
            string[] aryToken = strLine.Split(","[0]);
            ItemTableData data = new ItemTableData();
			
			data.Id         = int.Parse(aryToken[nIndex++]);
			data.type       = (eITEM_TYPE)Enum.Parse(typeof(eITEM_TYPE),aryToken[nIndex++]);
            data.name       = aryToken[nIndex++];
			data.NameID     = int.Parse(aryToken[nIndex++]);
			data.Count      = int.Parse(aryToken[nIndex++]);
			data.prefab	 = aryToken[nIndex++];
			data.iConRes    = aryToken[nIndex++];
			data.dic        = aryToken[nIndex++];
			data.dicid      = int.Parse(aryToken[nIndex++]);
		
			
			// Add throws on a repeated Id, which stops the rest of the load.
			pDic.Add(data.Id, data);
        }
    }
}
