/*
 * Loads the StageCreate_Table text asset into a lazily created singleton dictionary keyed by the
 * first column. Load must run before pDic is read, and calling it again clears the old dictionary
 * and builds a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class StageCreate_Table
{	
	public Dictionary<int, StageCreateTableData> pDic;
	
	private static StageCreate_Table instance = null;
	public static StageCreate_Table Getins
	{
		get
		{
			if( instance == null )
			{
				instance = new StageCreate_Table( );
			}
			return instance;
		}
	}
	
	public void Load()
	{
		if( pDic != null )
		{
			pDic.Clear();
			pDic = null;
		}
		
		pDic = new Dictionary<int, StageCreateTableData>();
		
		string _strData = string.Empty;
		TextAsset ta = null;
		
		ta = (TextAsset)Resources.Load( "Table/StageCreate_Table" );

		_strData = ta.text;
			
		/// 라인별로 잘라낸다
		string[] strLine = _strData.Split('\n');
		System.Collections.ArrayList al = new System.Collections.ArrayList( );
		foreach(string s in strLine)
		{
			al.Add( s );
		}
		
		// Rows 0 and 1 are header rows and are skipped, and so are trimmed lines under three
		// characters, such as blank trailing lines.
		for(int i = 2; i < al.Count; i++ )
		{
			_strData = (string)al[i];
			_strData = _strData.Trim( );
			if( _strData.Length < 3 )	continue;
			
			int iPos = 0;
			
			string[] parseLine = _strData.Split(',');
			
			// ID
			StageCreateTableData pNewData = new StageCreateTableData();
			pNewData.Id = int.Parse( parseLine[ iPos++] );
			pNewData.IDValue = int.Parse( parseLine[ iPos++] );
			// Convert.ToBoolean accepts only true or false text, in any letter case, so a 0 or 1
			// in this column throws.
			pNewData.IsDefferent = System.Convert.ToBoolean( parseLine[ iPos++] );
			pNewData.Name = parseLine[ iPos++];
			pNewData.Prefab = parseLine[ iPos++];
			
			pDic.Add( pNewData.Id, pNewData );
		}
	}
}
