/*
 * Loads the UI_Table asset into a singleton dictionary of localized strings keyed by id. GetString
 * returns one of those strings in MainSystem._curLanguage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UI_Table
{	
	public Dictionary<int, UITableData> pDic;
	
	private static UI_Table instance = null;
	public static UI_Table GetIns
	{
		get
		{
			if( instance == null )
			{
				instance = new UI_Table( );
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
		
		pDic = new Dictionary<int, UITableData>();
		
		string _strData = string.Empty;
		TextAsset ta = null;
		
		ta = (TextAsset)Resources.Load( "Table/UI_Table" );

		_strData = ta.text;
			
		/// 라인별로 잘라낸다
		string[] strLine = _strData.Split('\n');
		System.Collections.ArrayList al = new System.Collections.ArrayList( );
		foreach(string s in strLine)
		{
			al.Add( s );
		}
		
		for(int i = 2; i < al.Count; i++ )
		{
			_strData = (string)al[i];
			_strData = _strData.Trim( );
			if( _strData.Length < 3 )	continue;
			
			int iPos = 0;
			
			string[] parseLine = _strData.Split(',');
			
			// ID
			UITableData pNewData = new UITableData();
			pNewData.Id = int.Parse( parseLine[ iPos++] );
			for( int j = 0; j < MainSystem.m_iLanguageNum; j++ )
			{				
				// Column 1 + j holds language j, so with two languages the row 10,A,B gives
				// text[0]=A and text[1]=B; no text can contain a comma.
				pNewData.text[j] = parseLine[ iPos+j ];
			}
			pDic.Add( pNewData.Id, pNewData );
		}
	}
	
	public string GetString( int _index )
	{
		// Logs and returns an empty string both before Load and for an unknown id.
		if( null == pDic || !pDic.ContainsKey( _index ))
		{
			Debug.Log("Not Load Table");
			return string.Empty;
		}
			
		return pDic[_index].text[MainSystem._curLanguage];
	}
}
