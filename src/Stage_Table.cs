/*
 * Parses the Stage_Table text asset into a lazily created singleton dictionary of StageTableData
 * keyed by StageId. Each data row is split on commas and read strictly left to right through iPos.
 * Column order in the file must therefore match the assignment order below, 22 columns in all.
 * Load must run before pDic is read, and rerunning it clears and replaces the dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Stage_Table
{	
	public Dictionary<int, StageTableData> pDic;
	
	private static Stage_Table instance = null;
	public static Stage_Table Getins
	{
		get
		{
			if( instance == null )
			{
				instance = new Stage_Table( );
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
		
		pDic = new Dictionary<int, StageTableData>();
		
		string _strData = string.Empty;
		TextAsset ta = null;
		
		ta = (TextAsset)Resources.Load( "Table/Stage_Table" );

		_strData = ta.text;
			
		/// 라인별로 잘라낸다
		string[] strLine = _strData.Split('\n');
		System.Collections.ArrayList al = new System.Collections.ArrayList( );
		foreach(string s in strLine)
		{
			al.Add( s );
		}
		
		// Starts at row 2 to skip the two header rows. Short or blank lines are ignored, while a
		// repeated StageId makes Dictionary.Add throw.
		for(int i = 2; i < al.Count; i++ )
		{
			_strData = (string)al[i];
			_strData = _strData.Trim( );
			if( _strData.Length < 3 )	continue;
			
			int iPos = 0;
			
			string[] parseLine = _strData.Split(',');
			
			// ID
			StageTableData pNewData = new StageTableData();
			pNewData.StageId = int.Parse( parseLine[ iPos++] );
			pNewData.KeyItemID = int.Parse( parseLine[ iPos++] );
			pNewData.DoorID = int.Parse( parseLine[ iPos++] );
			pNewData.EnemyID = int.Parse( parseLine[ iPos++] );
			pNewData.EenmyReword = int.Parse( parseLine[ iPos++] );
			pNewData.BossID = int.Parse( parseLine[ iPos++] );
			pNewData.BossReword = int.Parse( parseLine[ iPos++] );
			// This column holds an underscore-separated id list, so 3_7_12 becomes 3, 7 and 12; an
			// empty cell throws because int.Parse gets an empty string.
			string[] ids = parseLine[ iPos ].Split( '_' );
			for(int j = 0; j < ids.Length; j++ )
			{
				pNewData.StageReword.Add( int.Parse( ids[j] ) );
			}
			// iPos is advanced by hand here because the list columns are read without the
			// post-increment used elsewhere.
			iPos++;
			ids = parseLine[ iPos ].Split( '_' );
			for(int j = 0; j < ids.Length; j++ )
			{
				pNewData.StageRewordCharacter.Add( int.Parse( ids[j] ) );
			}
			iPos++;
			pNewData.OpenPrice = int.Parse( parseLine[ iPos++] );
			// Parsed with the invariant culture, so a device using a comma decimal separator reads
			// this column the same.
			pNewData.RewardTime = float.Parse( parseLine[ iPos++], System.Globalization.CultureInfo.InvariantCulture );
			pNewData.IconRes = parseLine[ iPos++];
			pNewData.BGAPrefab = parseLine[ iPos++];
			pNewData.BGAPrefab_forward = parseLine[ iPos++];
			pNewData.lightPrefab = parseLine[ iPos++];
			pNewData.skyBoxMat = parseLine[ iPos++];
			pNewData.stageClear = parseLine[ iPos++];
			pNewData.stageClearID = int.Parse( parseLine[ iPos++] );
			pNewData.mapType = parseLine[ iPos++];
			pNewData.explain = parseLine[ iPos++ ];
			pNewData.explainID = int.Parse( parseLine[ iPos++] );
			pNewData.text = parseLine[ iPos++ ];
			pDic.Add( pNewData.StageId, pNewData );
		}
	}
}
