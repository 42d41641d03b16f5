using System;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Holds one JSON object file in memory; call a Load method before saving or reading jfxdata, since
/// jfxdata stays null until then.
/// </summary>
public class JsonRegistry {

	string reg;

	string								saveFilePath;
	
	public JFxData jfxdata;
	
	//When you use it, first Load first please.
	//When you use it, first Load first please.
	//When you use it, first Load first please.
	//If you at first SaveFile-method, you will waste the time that you deserialize a file.
	
	public JsonRegistry(string sourcePath = null, string referencePath = null, bool useDataPath = true){
		if(!String.IsNullOrEmpty(sourcePath)){
			if(useDataPath){
				LoadFileInDataPath(sourcePath,referencePath);
			}else{
				LoadFileInResources(sourcePath);
			}
			
			saveFilePath=sourcePath;
		}
	}
	
	/// <summary>
	/// Gets the whole string.
	/// </summary>
	/// <value>The whole string.</value>
	private string wholeString{
		get{
			return reg;
		}
	}

	/// <summary>
	/// Loads the file in data path with reference path.
	/// </summary>
	/// <param name="sourcePath">Source path.</param>
	/// <param name="referencePath">Reference path.</param>
	public void LoadFileInDataPath(string sourcePath, string referencePath = null) {
		
		// The last argument true selects the data path and false selects Resources; referencePath
		// is passed through only for the data-path case.
		FileIO.LoadFile(ref reg, sourcePath, referencePath, true);

		// The file root must be a JSON object, because deserialization targets
		// Dictionary<string,object>.
		jfxdata=new JFxData(ToObjectJsonFx(reg));
	}	
	/// <summary>
	/// Loads the file in resources.
	/// *It has only sourcePath because you can't change the resource files.
	/// </summary>
	/// <param name="sourcePath">Source path.</param>
	public void LoadFileInResources(string sourcePath) {
		
		FileIO.LoadFile(ref reg, sourcePath, null, false);

		jfxdata=new JFxData(ToObjectJsonFx(reg));
	}
	
	/// <summary>
	/// Saves the file in data path.
	/// </summary>
	/// <param name="targetPath">Target path.</param>
	public void SaveFileInDataPath(string targetPath) {
		// reg is overwritten with the serialized current data, so it always holds the text that
		// was last loaded or saved.
		reg=ToStringJsonFx(jfxdata.GetData());
		FileIO.SaveFile(reg, targetPath, true);
	}
	
	/// <summary>
	/// Saves the file in resources.
	/// It has only targetPath because you can't save in resources.
	/// </summary>
	/// <param name="targetPath">Target path.</param>
	public void SaveFileInResources(string targetPath) {
		reg=ToStringJsonFx(jfxdata.GetData());
		FileIO.SaveFile(reg, targetPath, false);
	}
	
	/// <summary>
	/// Backups the FIle in DataPath to DataPath.
	/// </summary>
	/// <param name="sourcePath">Source path.</param>
	public void BackupFIle(string sourcePath){
		FileIO.BackupFile(sourcePath);
	}

	/// <summary>
	/// Reuses the constructor's path and passes no referencePath.
	/// </summary>
	public void LoadFileInDataPath(){
		LoadFileInDataPath(saveFilePath);
	}
	
	public void LoadFileInResources(){
		LoadFileInResources(saveFilePath);
	}
	
	public void SaveFileInDataPath(){
		SaveFileInDataPath(saveFilePath);
	}
	
	public void SaveFileInResources(){
		SaveFileInResources(saveFilePath);
	}

	/// <summary>
	/// Converts to json string.
	/// </summary>
	/// <returns>The json string.</returns>
	/// <param name="dic">Dic.</param>
	public string ToStringJsonFx (Dictionary<string,object> dic) {
	
		return JsonWriter.Serialize(dic);
	}
	
	/// <summary>
	/// Converts to object. it has Depth-Dic in it.
	/// </summary>
	/// <returns>The object.</returns>
	/// <param name="json">Json.</param>
	public Dictionary<string,object> ToObjectJsonFx (string json){
		
		return JsonReader.Deserialize<Dictionary<string,object>>(json);
	} 

}
