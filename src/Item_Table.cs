using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton holding item rows keyed by Id; pDic stays null until Load runs.
/// </summary>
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
		// Reloading throws away the old table, so references held elsewhere to the earlier pDic
		// keep their stale contents.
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
            string wStr = wLine;
            arrLine.Add(wStr);
        }

        // The first two lines are header rows; data begins on the third line.
        for (int i = 2; i < arrLine.Count; i++)
        {

            strLine = (string)arrLine[i];
            strLine = strLine.Trim();


            // Skips blank or near-blank lines, such as a trailing empty line or one left over from
            // a CRLF ending.
            if (strLine.Length < 3)
                continue;
            int nIndex = 0;
            // Plain comma split with no quoting, so a field that contains a comma shifts every
            // later column.
            string[] aryToken = strLine.Split(","[0]);
            ItemTableData data_tech = new ItemTableData();
			
			data_tech.Id         = int.Parse(aryToken[nIndex++]);
			data_tech.type       = (eITEM_TYPE)Enum.Parse(typeof(eITEM_TYPE),aryToken[nIndex++]);
            data_tech.name       = aryToken[nIndex++];
			data_tech.NameID     = int.Parse(aryToken[nIndex++]);
			data_tech.Count      = int.Parse(aryToken[nIndex++]);
			data_tech.prefab	 = aryToken[nIndex++];
			data_tech.iConRes    = aryToken[nIndex++];
			data_tech.dic        = aryToken[nIndex++];
			data_tech.dicid      = int.Parse(aryToken[nIndex++]);
		
			
			// Add throws ArgumentException when an Id repeats; a parse failure leaves the table
			// partly filled.
			pDic.Add(data_tech.Id, data_tech);
        }
    }
}
