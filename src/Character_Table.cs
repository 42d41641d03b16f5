/*
 * Builds a lookup of character rows keyed by Id from a comma-separated text resource, and exposes
 * it through one lazily created shared instance. Load must run before pDic is read, because pDic
 * stays null until then. Calling Load again throws the old dictionary away and parses the resource
 * anew.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Character_Table 
{
	/// <summary>
	/// Filled only by Load. A repeated Id in the resource makes Dictionary.Add throw, which stops
	/// the load partway.
	/// </summary>
	public Dictionary<int, CharacterTableData> pDic;
	
	private static Character_Table instance = null;
	
	public static Character_Table Getins 
	{
		get 
		{
			if (instance == null) 
			{
				instance = new Character_Table ();
			}
	
			return instance;
		}
	}

	public void Load()
	{
		if (pDic != null)
		{
			pDic.Clear();
			pDic = null;
		}

		pDic = new Dictionary<int, CharacterTableData>();

		string strCSV = string.Empty;

		TextAsset txt = null;
		
		txt = (TextAsset)Resources.Load("Table/Character_table");

		strCSV = txt.text;
		
		char[] delimiterChars = {'\n'};
		
		string[] words;
		
		words = strCSV.Split(delimiterChars);

		ArrayList listBuffer = new ArrayList();
		
		foreach (string item in words)
		{
			listBuffer.Add(item);
		}
		
		// Parsing starts at index 2, so the first two lines of the resource are never read as
		// data.
		for (int i = 2; i < listBuffer.Count; ++i)
		{
			strCSV = (string)listBuffer[i];
			
			strCSV = strCSV.Trim();
			
			// After trimming, lines under three characters are skipped, such as blank lines or the
			// empty piece after a final newline.
			if (strCSV.Length < 3)
			{
				continue;
			}
			
			int iBufferNum = 0;
			
			// Fields are taken by position, 23 per row, splitting on every comma. A short row
			// throws IndexOutOfRangeException, and an unknown enum name makes Enum.Parse throw.
			words = strCSV.Split(',');

			CharacterTableData tdataCell = new CharacterTableData();


			tdataCell.Id 			= int.Parse(words[iBufferNum++]);
			tdataCell.type 			= (eCHARACTER_TYPE)Enum.Parse(typeof(eCHARACTER_TYPE), words[iBufferNum++]);
			tdataCell.Name 			= words[iBufferNum++];
			tdataCell.NameID		= int.Parse(words[iBufferNum++]);
			tdataCell.price			= int.Parse(words[iBufferNum++]);
			tdataCell.DefaultLevel	= int.Parse(words[iBufferNum++]);
			tdataCell.Hp			= int.Parse(words[iBufferNum++]);
			// Invariant culture keeps '.' as the decimal separator whatever the device locale, so
			// 1.5 reads as one and a half everywhere.
			tdataCell.Atk			= float.Parse(words[iBufferNum++], System.Globalization.CultureInfo.InvariantCulture);
			tdataCell.ResPath		= words[iBufferNum++];
			tdataCell.FieldPrefab	= words[iBufferNum++];
			tdataCell.IconRes		= words[iBufferNum++];
			tdataCell.CharText		= words[iBufferNum++];	
			tdataCell.CharTextID	= int.Parse(words[iBufferNum++]);
			tdataCell.SkillCoolTime	= int.Parse(words[iBufferNum++]);
			tdataCell.SkillLife		= int.Parse(words[iBufferNum++]);
			tdataCell.eSkill		= (eSKILL_TYPE)Enum.Parse(typeof(eSKILL_TYPE), words[iBufferNum++]);;
			tdataCell.SkillName		= words[iBufferNum++];
			tdataCell.SkillNameID	= int.Parse(words[iBufferNum++]);
			tdataCell.SkillAtk		= float.Parse(words[iBufferNum++], System.Globalization.CultureInfo.InvariantCulture);
			tdataCell.SkillSound	= int.Parse(words[iBufferNum++]);
			tdataCell.skillActionPercent	= int.Parse(words[iBufferNum++]);
			tdataCell.SkillText		= words[iBufferNum++];
			tdataCell.SkillTextID	= int.Parse(words[iBufferNum++]);	
			
			pDic.Add(tdataCell.Id, tdataCell);
		}
	}
}
