/*
 * Loads per-level rows from a comma-separated text asset into a dictionary keyed by level, through
 * one shared instance, and answers lookups by level. Load must run before GetLevel, because
 * GetLevel reads pDic directly.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class Level_Table{

	public	Dictionary<int, LevelTableData> pDic;
	
	public	Level_Table()
	{
	}
	
	private static Level_Table instance=null;
	public static Level_Table Getins
	{
		get{
			
			if (instance == null) 
			{
				instance = new Level_Table ();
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

		pDic=new Dictionary<int, LevelTableData>();
   
        string strLine = string.Empty;
        TextAsset Resdata = null;

        Resdata = (TextAsset)Resources.Load("Table/Level_Table");
        strLine = Resdata.text;

        string[] aryLine = strLine.Split("\n"[0]);
        ArrayList arrLine = new ArrayList();

        foreach (string wLine in aryLine)
        {
            arrLine.Add(wLine);
        }

        // Rows start at the third line. Each row needs at least four columns in the order Level,
        // money, DamagePer, text; fewer columns make the aryToken indexing throw.
        for (int i = 2; i < arrLine.Count; i++)
        {

            strLine = (string)arrLine[i];
            strLine = strLine.Trim();


            if (strLine.Length < 3)
                continue;
            int nIndex = 0;
            string[] aryToken = strLine.Split(","[0]);
            LevelTableData data = new LevelTableData();
			
			data.Level					= int.Parse(aryToken[nIndex++]);
			data.money					= int.Parse(aryToken[nIndex++]);		
			// Parsed with the invariant culture, so the table's decimal point reads the same under
			// every locale.
			data.DamagePer				= float.Parse(aryToken[nIndex++], System.Globalization.CultureInfo.InvariantCulture);		
			data.text    				= aryToken[nIndex++];		
		
			// A repeated Level makes Add throw partway through the table.
			pDic.Add(data.Level, data);
        }
    }
	
	/// <summary>
	/// When the level is absent, this logs a message and returns null instead of throwing, so
	/// callers must check the result.
	/// </summary>
	public LevelTableData GetLevel(int level)
    {
		if(pDic.ContainsKey(level))
			return pDic[level];
		Debug.Log("해당키가 없음");
		return null;
	}
}
