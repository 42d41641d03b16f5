using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds one section/key/value text file in memory, in the plain INI form:
/// "[Section]" lines, then "key=value" lines. Blank lines and lines starting with ';' or '#' are
/// skipped. Values are kept as text: a value is the rest of its line after the first '=', and
/// keys and values are trimmed.
/// </summary>
public class Registry {

	string								m_sFileName;
	string								m_sSourceFile;
	bool								m_bUseDataPath;

	Dictionary<string, Dictionary<string, string>>	m_pData = new Dictionary<string, Dictionary<string, string>>();

	/// <summary>
	/// Loads fileName at once. useDataPath true: the saved file, made from the Resources text
	/// sourceFile when it does not exist yet; false: the Resources text fileName.
	/// </summary>
	public Registry(string fileName, string sourceFile, bool useDataPath){
		m_sFileName=fileName;
		m_sSourceFile=sourceFile;
		m_bUseDataPath=useDataPath;
		LoadFileInResources();
	}

	// The names follow JsonRegistry. Both work on the constructor's file, in the place its
	// useDataPath chose, so what is saved loads back.

	/// <summary>
	/// Saves every section to the file.
	/// </summary>
	public void SaveFileInResources() {
		FileIO.SaveFile(ToText(), m_sFileName, m_bUseDataPath);
	}

	/// <summary>
	/// Replaces the values in memory with the file's.
	/// </summary>
	public void LoadFileInResources() {
		string text=string.Empty;
		FileIO.LoadFile(ref text, m_sFileName, m_sSourceFile, m_bUseDataPath);
		Parse(text);
	}

	/// <summary>
	/// Sets value and returns true when the key exists; otherwise value stays as it was.
	/// </summary>
	public bool GetValue(string section, string key, ref string value) {
		Dictionary<string, string> keys;
		string found;
		if(!m_pData.TryGetValue(section, out keys) || !keys.TryGetValue(key, out found)){
			return false;
		}
		value=found;
		return true;
	}

	/// <summary>
	/// Sets value and returns true when the key exists and holds a whole number.
	/// </summary>
	public bool GetValue(string section, string key, ref int value) {
		string text=null;
		int number;
		if(!GetValue(section, key, ref text) || !int.TryParse(text.Trim(), out number)){
			return false;
		}
		value=number;
		return true;
	}

	public void SetValue(string section, string key, string value) {
		Dictionary<string, string> keys;
		if(!m_pData.TryGetValue(section, out keys)){
			keys=new Dictionary<string, string>();
			m_pData.Add(section, keys);
		}
		keys[key]=value ?? string.Empty;
	}

	public void SetValue(string section, string key, bool value) {
		SetValue(section, key, value ? "true" : "false");
	}

	public void SetValue(string section, string key, int value) {
		SetValue(section, key, value.ToString());
	}

	void Parse(string text) {
		m_pData.Clear();
		string section=string.Empty;
		foreach(string rawLine in text.Split('\n')){
			string line=rawLine.Trim();
			if(line.Length==0 || line.StartsWith(";") || line.StartsWith("#")){
				continue;
			}
			if(line.StartsWith("[") && line.EndsWith("]")){
				section=line.Substring(1, line.Length-2).Trim();
				continue;
			}
			int split=line.IndexOf('=');
			if(split<0){
				continue;
			}
			SetValue(section, line.Substring(0, split).Trim(), line.Substring(split+1).Trim());
		}
	}

	string ToText() {
		StringBuilder text=new StringBuilder();
		foreach(KeyValuePair<string, Dictionary<string, string>> section in m_pData){
			if(text.Length>0){
				text.Append('\n');
			}
			text.Append('[').Append(section.Key).Append("]\n");
			foreach(KeyValuePair<string, string> pair in section.Value){
				text.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
			}
		}
		return text.ToString();
	}
}
