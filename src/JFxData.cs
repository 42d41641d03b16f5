using System.Collections.Generic;

/// <summary>
/// Wraps a dictionary by reference, so every Add and every Dic() child edits the same underlying
/// data that GetData returns.
/// </summary>
public class JFxData {

	private Dictionary<string, object> m_data;

	public JFxData(Dictionary<string,object> value){
		m_data=value;
	}

	/// <summary>
	/// Add the key and value.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void AddStr(string key,string value){
		m_data[key]=value;
	}

	/// <summary>
	/// Add the list.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void AddList(string key,string[] value){
		m_data[key]=value;
	}

	/// <summary>
	/// Add the dic.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	public void AddDic(string key,Dictionary<string,object> value){
		m_data[key]=value;
	}
	
	/// <summary>
	/// Gets the data of dictionary type.
	/// </summary>
	/// <returns>The dic.</returns>
	/// <param name="key">Key.</param>
	public JFxData Dic(string key){
		// Throws KeyNotFoundException on a missing key; a value that is not a
		// Dictionary<string,object> yields a wrapper around null.
		return new JFxData(m_data[key] as Dictionary<string,object>);
	}

	/// <summary>
	/// Gets the data of list type.
	/// </summary>
	/// <returns>The list.</returns>
	/// <param name="key">Key.</param>
	public string[] List(string key){
		// "as" gives null when the stored value is not a string[], such as an object[] produced by
		// the JSON reader.
		return m_data[key] as string[];
	}

	/// <summary>
	/// Gets the data of string type.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="key">Key.</param>
	public string Str(string key){
		// Direct cast, so a non-string value throws InvalidCastException instead of returning
		// null.
		return (string)m_data[key];
	}

	/// <summary>
	/// Gets the data.
	/// </summary>
	/// <returns>The data.</returns>
	public Dictionary<string,object> GetData(){
		return m_data;
	}
}
