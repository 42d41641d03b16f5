/*
 * Loads the MapText asset into a singleton dictionary of CTiledData keyed by stage number. Each
 * row holds stage, width and height, then one column per eTiled_Layer value in enum order, and
 * each of those columns lists that layer's tiles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Tiled_Table
{	
	public Dictionary<int, CTiledData> pDic;
	
	private static Tiled_Table instance = null;
	public static Tiled_Table Getins
	{
		get
		{
			if( instance == null )
			{
				instance = new Tiled_Table( );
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
		
		pDic = new Dictionary<int, CTiledData>();
		
		string _strData = string.Empty;
		TextAsset ta = null;
		
		ta = (TextAsset)Resources.Load( "Table/MapText" );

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
			CTiledData pNewData = new CTiledData();
			pNewData.Stage = int.Parse( parseLine[ iPos++] );
			pNewData.width = int.Parse( parseLine[ iPos++] );
			pNewData.height = int.Parse( parseLine[ iPos++] );
			pNewData.data = new Dictionary<eTiled_Layer, List<CTiledObject>>();
			
			// Columns are matched to layers by position, with the loop index cast to eTiled_Layer,
			// so the file needs a column for every enum name, in order.
			for( int t_k=0; t_k<System.Enum.GetNames(typeof(eTiled_Layer)).Length; t_k++ )
			{
				string[] t_entries = parseLine[ iPos ].Split( '_' );
				List<CTiledObject> t_ListTiledObject = new List<CTiledObject>();
				foreach( string t_entry in t_entries )
				{
					// Entries are separated by underscores. An empty column or a doubled
					// underscore yields an empty string, which is skipped, so that layer can end
					// up with an empty list.
					if( t_entry == string.Empty )	continue;
					
					CTiledObject t_tiled_data = new CTiledObject();
					// Each entry has the form ID|x|y, so 5|1.5|2 gives tile 5 at (1.5, 2).
					string[] t_fields = t_entry.Split( '|' );
					t_tiled_data.ID = int.Parse( t_fields[0] );
					t_tiled_data.pos = new Vector2(float.Parse( t_fields[1]), float.Parse( t_fields[2] ) );
					t_ListTiledObject.Add(t_tiled_data);
				}
				pNewData.data.Add( (eTiled_Layer)t_k, t_ListTiledObject );
				iPos++;
			}
			
			pDic.Add( pNewData.Stage, pNewData );
		}
	}
}
