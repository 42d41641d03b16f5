/*
 * Stores settings and game data. Start turns off FileIO encryption and loads the system registry;
 * on the first run (ReadState "none") it writes default values and saves them. The SystemSave and
 * SystemLoad pairs read and write that registry, and each save writes the file at once. The CSV
 * methods fill caller-owned tables through one shared reader and string builder. LoadGameSaveData
 * must run before SaveGameData or gameData are used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class UserData : MonoBehaviour
{
    Registry systemReg;                    // 시스템 설정 데이터 처리
    JsonRegistry gamedataReg;                 // 게임 데이터 저장 처리

    string resourceDataPath = "LocalData/";
    fgCSVReader reader = new fgCSVReader();

    // 1회 사용으로 변경, StringBuilder는 stringBuilder.Length = 0; 을 통해서 초기화 해야한다.
    StringBuilder localsz = new StringBuilder();

    void Start()
    {
        FileIO.isEncrypt = false;
        LoadSystemData();
    }

    void OnApplicationQuit()
    {

    }

    void LoadSystemData()
    {
        string fileName = "systemdata.sav";
        string sourceFile = resourceDataPath + "systemdata_empty.txt";

        systemReg = new Registry(fileName, sourceFile, true);
        if (FileIO.isEncrypt)
        {
            systemReg.SaveFileInResources();
            systemReg.LoadFileInResources();
        }

        string readstate = string.Empty;
        systemReg.GetValue("System", "ReadState", ref readstate);

        // Only the exact value "none" triggers the defaults. Writing "read" keeps later launches
        // from resetting the options.
        if (readstate.Equals("none"))
        {
            systemReg.SetValue("System", "ReadState", "read");
            // The time is stored in the format "yyyy-MM-dd,HH:mm:ss", with a comma between date
            // and time. Both SaveGameTime overloads use the same format.
            systemReg.SetValue("System", "Time", System.DateTime.Now.ToString("yyyy-MM-dd,HH:mm:ss"));

            systemReg.SetValue("Options", "MusicOn", true);
            systemReg.SetValue("Options", "SoundOn", true);

            // Each SystemSave call writes the file, so this first-run block saves three times in
            // all, counting the save at the end.
            SystemSave("GameMode", "SelectedMode", "missions");
            SystemSave("GameMode", "MissionStage", "000");

            systemReg.SaveFileInResources();
        }
    }

    /// <summary>
    /// 현재 시간 저장
    /// </summary>
    public void SaveGameTime()
    {
        // Uses local time from DateTime.Now, not UTC.
        string dateTotime = System.DateTime.Now.ToString("yyyy-MM-dd,HH:mm:ss");

        systemReg.SetValue("System", "Time", dateTotime);
        systemReg.SaveFileInResources();
    }

    /// <summary>
    /// 지정한 시간을 저장
    /// </summary>
    /// <param name="time"></param>
    public void SaveGameTime(System.DateTime time)
    {
        string dateTotime = time.ToString("yyyy-MM-dd,HH:mm:ss");

        systemReg.SetValue("System", "Time", dateTotime);
        systemReg.SaveFileInResources();
    }

    /// <summary>
    /// Writes immediately, so a run of saves costs one file write each.
    /// </summary>
    public void SystemSave(string keyname, string model, int value)
    {
        systemReg.SetValue(keyname, model, value);
        systemReg.SaveFileInResources();
    }
    public void SystemLoad(string keyname, string model, ref int value)
    {
        systemReg.GetValue(keyname, model, ref value);
    }

    public void SystemSave(string keyname, string model, string name)
    {
        systemReg.SetValue(keyname, model, name);
        systemReg.SaveFileInResources();
    }
    public void SystemLoad(string keyname, string model, ref string name)
    {
        systemReg.GetValue(keyname, model, ref name);
    }

    #region 게임 데이터 관련 메소드
    /// <summary>
    /// 캐릭터 커플구성 데이터 읽기
    /// </summary>
    /// <param name="table"></param>
    public void MakeGameCharCoupleTable(List<List<string>> table)
    {
        // The table is filled only while it is empty, so repeat calls with an already loaded table
        // do nothing.
        if (table.Count == 0)
        {
            reader.LoadFromFile("Home/Level/char/charcouple", table);
        }
    }

    /// <summary>
    /// 캐릭터 아이템경험치 지급량 테이블 읽기
    /// </summary>
    /// <param name="table"></param>
    public void MakeGameCharacterItemTable(List<List<string>> table)
    {
        if (table.Count == 0)
        {
            reader.LoadFromFile("Home/Level/char/charitem", table);
        }
    }

    /// <summary>
    /// selectSceneNum 값으로 테이블을 읽는다. (캐릭터, 적 동일 메소드)
    /// </summary>
    /// <param name="table"></param>
    public void MakeGameCharacterTable(List<List<string>> table, string tablename)
    {
        // Resetting Length reuses the builder's buffer. For example, a tablename of "stage1" gives
        // the path "Home/Level/char/stage1".
        localsz.Length = 0;
        reader.LoadFromFile(localsz.AppendFormat("Home/Level/char/{0}", tablename).ToString(), table);
    }

    /// <summary>
    /// selectSceneNum 값으로 테이블을 읽는다. (캐릭터, 적 동일 메소드)
    /// </summary>
    /// <param name="table"></param>
    public void MakeGameEnemyTable(List<List<string>> table, string tablename, string waveName)
    {
        // The wave name is passed as a one-element condition list for the conditional CSV load.
        List<string> list = new List<string>();
        list.Add(waveName);

        localsz.Length = 0;
        reader.LoadFromFileCondition(localsz.AppendFormat("Home/Level/enemy/{0}", tablename).ToString(), table, list);

    }
    #endregion

    public void LoadGameSaveData(string fileName)
    {
        // For example, "slot1" becomes "slot1.json", with "LocalData/catmaskmapdata_empty.json" as
        // the source file.
        string targetFile = fileName + ".json";
        string sourceFile = resourceDataPath + "catmaskmapdata_empty.json";
        gamedataReg = new JsonRegistry(targetFile, sourceFile, true);

        // 파일을 구하지 못한 경우, 암호화 중이라면 
        if (FileIO.isEncrypt)
        {
            gamedataReg.SaveFileInResources();
            gamedataReg.LoadFileInResources();
        }

        // Saves once right after the registry is built, whether or not the encrypted branch ran.
        gamedataReg.SaveFileInResources();
    }

    /// <summary>
    /// Needs LoadGameSaveData to have run first; otherwise gamedataReg is null and this throws a
    /// NullReferenceException.
    /// </summary>
    public void SaveGameData()
    {
        gamedataReg.SaveFileInResources();
    }
    /// <summary>
    /// Like SaveGameData, this reads gamedataReg, so it throws until LoadGameSaveData has run.
    /// </summary>
    public JFxData gameData
    {
        get
        {
            return gamedataReg.jfxdata;
        }
    }
}
