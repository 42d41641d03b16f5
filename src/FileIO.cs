using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads and writes the registries' text files. Saved files live under Application.persistentDataPath;
/// Resources texts are read only. The text is stored as it is: isEncrypt is a flag the callers read,
/// and no encryption is done here.
/// </summary>
public static class FileIO {

	public static bool isEncrypt = false;

	/// <summary>
	/// Loads a text file into data. useDataPath true: the saved file at path, which is made from the
	/// Resources text at referencePath when it does not exist yet. useDataPath false: the Resources
	/// text at path. Returns false, leaving data as it was, when there is no text to read.
	/// </summary>
	public static bool LoadFile(ref string data, string path, string referencePath, bool useDataPath) {
		if(!useDataPath){
			string text=ReadFromResources(path);
			if(text==null){
				return false;
			}
			data=text;
			return true;
		}

		string fullPath=GetDataPath(path);
		if(File.Exists(fullPath)){
			data=File.ReadAllText(fullPath);
			return true;
		}

		// First run: the file starts as a copy of the reference text.
		if(String.IsNullOrEmpty(referencePath)){
			Debug.LogError("[FileIO] LoadFile : Fail : no file and no reference : " + fullPath);
			return false;
		}
		string reference=ReadFromResources(referencePath);
		if(reference==null){
			return false;
		}
		SaveFile(reference, path, true);
		data=reference;
		return true;
	}

	/// <summary>
	/// Writes data to path under the data path, making its folders. Resources can't be written
	/// while the game runs, so useDataPath false writes there too.
	/// </summary>
	public static void SaveFile(string data, string path, bool useDataPath) {
		string fullPath=GetDataPath(path);
		string folder=Path.GetDirectoryName(fullPath);
		if(!String.IsNullOrEmpty(folder)){
			Directory.CreateDirectory(folder);
		}
		File.WriteAllText(fullPath, data ?? string.Empty);
	}

	/// <summary>
	/// Copies the saved file at path to path + ".bak", replacing an older backup. Nothing happens
	/// when the file doesn't exist.
	/// </summary>
	public static void BackupFile(string path) {
		string fullPath=GetDataPath(path);
		if(File.Exists(fullPath)){
			File.Copy(fullPath, fullPath + ".bak", true);
		}
	}

	static string GetDataPath(string path) {
		return Application.persistentDataPath + "/" + path.TrimStart('/');
	}

	/// <summary>
	/// The text of a Resources TextAsset, or null. The path may carry an extension, which
	/// Resources.Load doesn't take.
	/// </summary>
	static string ReadFromResources(string path) {
		string assetPath=path.TrimStart('/');
		if(Path.HasExtension(assetPath)){
			assetPath=assetPath.Substring(0, assetPath.Length - Path.GetExtension(assetPath).Length);
		}
		TextAsset asset=Resources.Load(assetPath) as TextAsset;
		if(asset==null){
			Debug.LogError("[FileIO] ReadFromResources : Fail : " + path);
			return null;
		}
		return asset.text;
	}
}
