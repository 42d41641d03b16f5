/*
 * Static helpers shared across the game: they turn a stage's map JSON and table rows into reward
 * lists and battle stats, attach equipment prefabs to a character's bones, map skill types to
 * sprite and effect names, and manage the global account held in MainSystem.m_pAcount. Persistence
 * goes through CreateText and LoadText, which write and read whole lines in
 * Application.persistentDataPath. SaveAcount/LoadAcount and SaveINI/LoadINI build and parse
 * comma-separated rows on top of them, and every reader skips the two header rows the writers
 * emit. SetCat, SelectCat and GetCat walk the account lists that LoadAcount creates.
 * WorldToScreenPos depends on the two values SetScreenResolution stores in MainSystem.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

using System.Runtime.InteropServices;
using System.Security.Cryptography;
using JsonFx.Json;

public static class Utillity
{
    /// <summary>
    /// Collects one entry per reward-bearing tile: layer 3 of the map gives 2 for a BadItem tile
    /// and 1 for a GoodItem tile, then layer 2 gives the stage's EenmyReword or BossReword per
    /// enemy tile. Item entries therefore always come before enemy entries. Tile value 0 and ids
    /// absent from StageCreate_Table are skipped. Example: layer 3 = [0, 5, 9] with 5 a GoodItem
    /// and 9 unknown, and layer 2 = [4] with 4 an Enemy_Boss, gives [1, BossReword].
    /// </summary>
    public static ArrayList GetStageReword(int stage, JFxData _json)
    {
        ArrayList _List = new ArrayList();
        StageTableData _StageData = Stage_Table.Getins.pDic[stage];

        object _LayersObj;
        _json.GetData().TryGetValue("layers", out _LayersObj);
        Dictionary<string, object>[] _Layers;
        // The as-cast yields null when "layers" is missing or is not an array of dictionaries.
        _Layers = _LayersObj as Dictionary<string, object>[];

        int[] _Tiles = _Layers[3]["data"] as int[];
        foreach (int i in _Tiles)
        {
            if (i == 0) continue;
            if (!StageCreate_Table.Getins.pDic.ContainsKey(i)) continue;

            if (StageCreate_Table.Getins.pDic[i].Name == "BadItem")
                _List.Add(2);
            else if (StageCreate_Table.Getins.pDic[i].Name == "GoodItem")
                _List.Add(1);
        }

        _Tiles = _Layers[2]["data"] as int[];
        foreach (int i in _Tiles)
        {
            if (i == 0) continue;
            if (!StageCreate_Table.Getins.pDic.ContainsKey(i)) continue;

            if (StageCreate_Table.Getins.pDic[i].Name == "Enemy_Normal")
                _List.Add(_StageData.EenmyReword);
            else if (StageCreate_Table.Getins.pDic[i].Name == "Enemy_Boss")
                _List.Add(_StageData.BossReword);
        }

        return _List;
    }

	public static void EquipItems( GameObject _obj, eEQUIP_ITEM _item  )
    {
        // GetComponentsInChildren includes the root transform itself, so a root named like one of
        // the bones would also be matched.
        Transform[] _Bones = _obj.transform.GetComponentsInChildren<Transform>();
        GameObject _Item = null;

        // Every matching bone gets a fresh instance, so calling this twice for the same item
        // attaches duplicates. SWORD spawns two objects, a sheath on the spine and a weapon on the
        // right finger nub; MASK spawns one on the head.
        foreach (Transform _Bone in _Bones)
        {
			if (_Bone.gameObject.name == "Bip001 Spine1" && _item == eEQUIP_ITEM.SWORD)
            {
                _Item = Object.Instantiate(Resources.Load("Models/Weapon/sheath")) as GameObject;
                _Item.name = "sheath";
                _Item.transform.parent = _Bone;
                // Resetting the local transform after parenting makes the prefab sit exactly at
                // the bone's pivot and take on the bone's orientation and scale.
                _Item.transform.localPosition = Vector3.zero;
                _Item.transform.localRotation = Quaternion.identity;												
                _Item.transform.localScale    = Vector3.one;                       
            }
            if (_Bone.gameObject.name == "Bip001 R Finger1Nub" && _item == eEQUIP_ITEM.SWORD)
            {
                _Item = Object.Instantiate(Resources.Load("Models/Weapon/Weapon")) as GameObject;
                _Item.name = "Weapon";
                _Item.transform.parent = _Bone;
				_Item.transform.localPosition = Vector3.zero;
				_Item.transform.localRotation = Quaternion.identity;												
				_Item.transform.localScale    = Vector3.one;  
            }

			if (_Bone.gameObject.name == "Bip001 Head" && _item == eEQUIP_ITEM.MASK)
            {
                _Item = Object.Instantiate(Resources.Load("Models/Weapon/Mask")) as GameObject;
                _Item.name = "Mask";
                _Item.transform.parent = _Bone;
				_Item.transform.localPosition = Vector3.zero;
				_Item.transform.localRotation = Quaternion.identity;												
				_Item.transform.localScale    = Vector3.one;  
            }
        }        
    }
    
    public static string SkillImg(eSKILL_TYPE type)
    {
        // Types without a case, such as NONE, fall through and return the empty string.
        string _str = string.Empty;

        switch (type)
        {
            case eSKILL_TYPE.ALL_HEAL:
                _str = "UI_SKILL_TEAM-HEAL";
                break;

            case eSKILL_TYPE.ALL_SHOT:
                _str = "UI_SKILL_TORNADO";
                break;

            case eSKILL_TYPE.ATTACK_DN:
                _str = "UI_SKILL_CURSE";
                break;

            case eSKILL_TYPE.ATTACK_UP:
                _str = "UI_SKILL_POWER_UP";
                break;

            case eSKILL_TYPE.HEAL:
                _str = "UI_SKILL_HEAL";
                break;

            case eSKILL_TYPE.SHIELD:
                _str = "UI_SKILL_SHIELD";
                break;

            case eSKILL_TYPE.SHOT:
                _str = "UI_SKILL_PUNCH";
                break;
        }
        return _str;
    }

    public static string SkillEffect(eSKILL_TYPE type)
    {
        // Unlike SkillImg, NONE has its own case here; any other type without a case returns the
        // empty string.
        string _str = string.Empty;

        switch (type)
        {
            case eSKILL_TYPE.ALL_HEAL:
                _str = "SkillEffect_AllHeal";
                break;

            case eSKILL_TYPE.ALL_SHOT:
                _str = "SkillEffect_AllShot";
                break;

            case eSKILL_TYPE.ATTACK_DN:
                _str = "SkillEffect_Debuff_Attack";
                break;

            case eSKILL_TYPE.ATTACK_UP:
                _str = "SkillEffect_Buff_Attack";
                break;

            case eSKILL_TYPE.HEAL:
                _str = "SkillEffect_OneHeal";
                break;

            case eSKILL_TYPE.SHIELD:
                _str = "SkillEffect_Shield";
                break;

            case eSKILL_TYPE.SHOT:
                _str = "SkillEffect_OneShot";
                break;
            case eSKILL_TYPE.NONE:
                _str = "SkillEffect_Normal";
                break;

        }
        return _str;
    }    

    public static CCharBattleInfo BattleInfo(int _id, int _level)
    {
        CCharBattleInfo _CharBattleInfo = new CCharBattleInfo();
        CharacterTableData _Data = Character_Table.Getins.pDic[_id];

        _CharBattleInfo.CharID = _id;
        // Attack, skill attack and max HP are all scaled by the same DamagePer of the level row,
        // and the int cast truncates. Example: Atk 15 and DamagePer 1.5 give 22.5, stored as 22.
        // Both the character id and the level must be table keys, or the dictionary lookup throws.
        _CharBattleInfo.AtkDamage = (int)(_Data.Atk * Level_Table.Getins.pDic[_level].DamagePer);
        _CharBattleInfo.SkillDamage = (int)(_Data.SkillAtk * Level_Table.Getins.pDic[_level].DamagePer);
        _CharBattleInfo.MaxHp = (int)(_Data.Hp * Level_Table.Getins.pDic[_level].DamagePer);
        _CharBattleInfo.Level = _level;

        return _CharBattleInfo;
    }

	public static void SetCat(int id, int level = 0)
    {
        // Owning the ID already makes the call a no-op, so each cat ID appears at most once in
        // m_ListCats through this path.
        foreach (CChacter _ch in MainSystem.m_pAcount.m_ListCats)
        {
            if (_ch.ID == id)
            {
                Debug.Log("해당고양이는 현제있음");
                return;
            }
        }
        CharacterTableData _TableData = Character_Table.Getins.pDic[id];
        CChacter _Cat = new CChacter();

        _Cat.eType = _TableData.type;
        _Cat.ID = _TableData.Id;        
        // A level of 0 (the default) means the table's DefaultLevel is used.
        if (level == 0)
            _Cat.Level = _TableData.DefaultLevel;
        else
            _Cat.Level = level;

        // HP is the table's base Hp, not scaled by level the way BattleInfo scales it.
        _Cat.m_iHP = _TableData.Hp;
        _Cat.m_Uid = MainSystem.GetUID();

        MainSystem.m_pAcount.m_ListCats.Add(_Cat);
    }

    public static void SelectCat(int _catId)
    {
        CChacter _Cat = null;        
        // The loop does not break, so if the same ID occurred twice the last match would be
        // selected.
        foreach (CChacter _crt in MainSystem.m_pAcount.m_ListCats)
        {
            if (_crt.ID == _catId)
            {
                _Cat = _crt;
            }
        }

        // At most two cats stay selected; when full, the oldest (index 0) is dropped first.
        // Example: [A, B] then selecting C gives [B, C].
        if (MainSystem.m_pAcount.m_pSelectCats.Count >= 2)
        {
            MainSystem.m_pAcount.m_pSelectCats.RemoveAt(0);
        }

        MainSystem.m_pAcount.m_pSelectCats.Add(_Cat);
    }

    public static void SaveAcount()
    {
        ArrayList _pAcountList = new ArrayList();

        // The two header rows are written so that LoadAcount, which starts reading at index 2,
        // skips them.
        _pAcountList.Add("int,enum,int,int,Int_StageID,Int_Stage");
        _pAcountList.Add("케릭터ID,타입,레벨,제화,아이템타입,CLEARSTAGE");
        string _Str = string.Empty;

        // The player row has the fields ID, type, level, money, items. Items are written as
        // id|count pairs joined by "_". Example: items (3,2) and (5,1) give "3|2_5|1". With no
        // items the row ends in a comma, so field 4 reads back empty.
        _Str += MainSystem.m_pAcount.m_pPlayerCharacter.ID.ToString() + ",";
        _Str += MainSystem.m_pAcount.m_pPlayerCharacter.eType.ToString() + ",";
        _Str += MainSystem.m_pAcount.m_pPlayerCharacter.Level.ToString() + ",";
        _Str += MainSystem.m_pAcount.money.ToString() + ","; 
        
        for (int i = 0; i < MainSystem.m_pAcount.m_pListItem.Count; i++)
        {
            _Str += MainSystem.m_pAcount.m_pListItem[i].Id.ToString() + "|" + MainSystem.m_pAcount.m_pListItem[i].Count.ToString();
            if (i + 1 < MainSystem.m_pAcount.m_pListItem.Count) _Str += "_";
        }

        _pAcountList.Add(_Str);
        for(int i = 0; i < MainSystem.m_pAcount.m_ListCats.Count; i++ )
        {
            string _CatStr = string.Empty;
            _CatStr += MainSystem.m_pAcount.m_ListCats[i].ID.ToString() + ",";
            _CatStr += MainSystem.m_pAcount.m_ListCats[i].eType.ToString() + ",";
            _CatStr += MainSystem.m_pAcount.m_ListCats[i].Level.ToString() + ",";
            // Cat rows carry a placeholder money of 0 and an empty item field. The extra trailing
            // comma still leaves field 4 empty when split, so LoadAcount skips item parsing for
            // them.
            _CatStr += "0" + ",";
            _CatStr += ",";            
            _pAcountList.Add(_CatStr);
        }

        Utillity.CreateText(_pAcountList, "CatMaskSave.csv");

        ArrayList _pStageClear = new ArrayList();
        _pStageClear.Add("int,float");
        _pStageClear.Add("스테이지ID,시간");
        foreach (StageData _data in MainSystem.m_pAcount.m_pListStageClear.Values)
        {
            _Str = _data.StageId.ToString() + ",";
            // Best time is written with two decimals in the invariant culture so the decimal point
            // survives locales that use a comma, which would otherwise break the comma split on
            // load.
            _Str += _data.BestTime.ToString("F2", System.Globalization.CultureInfo.InvariantCulture) + ",";
            _Str += _data.Buy.ToString();
            _pStageClear.Add(_Str);
        }
        Utillity.CreateText(_pStageClear, "StageClear.csv");
    }
    public static bool LoadINI()
    {
        ArrayList _pList = Utillity.LoadText("INI.csv");

        // An empty list means the file is missing or empty, and false tells the caller no settings
        // were loaded.
        if (_pList.Count == 0) return false;

        Dictionary<eINI, string> _pINIDic = new Dictionary<eINI, string>();
        for(int i = 2; i < _pList.Count; i++)
        {
            string _Value = (string)_pList[i];
            string[] _StrSp = _Value.Split(',');
            // Each row is KEY,Value. An unknown key makes Enum.Parse throw, and a repeated key
            // makes Add throw.
            _pINIDic.Add((eINI)System.Enum.Parse(typeof(eINI), _StrSp[0]), _StrSp[1]);
        }

        // All four keys read below must be present, otherwise the indexer throws
        // KeyNotFoundException.
        Language _Language = (Language)System.Enum.Parse(typeof(Language), _pINIDic[eINI.LANGUAGE]);

        MainSystem._curLanguage = (int)_Language;
        // bool.Parse accepts the "True"/"False" text that SaveINI writes with bool.ToString.
        INI.m_bSFXPlay = bool.Parse(_pINIDic[eINI.SOUND_EFFECT]);
        INI.m_bBGMPlay = bool.Parse(_pINIDic[eINI.BACKGROUND_MUSIC]);
		INI.m_bDubugMode = bool.Parse(_pINIDic[eINI.DEBUG]);        
        return true;
    }

	public static CChacter GetCat(int _id)
    {
        CChacter _Cat = null;
        // Returns the first cat with the ID, or null when the account owns none.
        foreach (CChacter _crt in MainSystem.m_pAcount.m_ListCats)
        {
            if (_crt.ID == _id)
            {
                _Cat = _crt;
                break;
            }
        }
        return _Cat;
    }

    public static void SaveINI()
    {
        ArrayList _List = new ArrayList();

        _List.Add("Index,Value");
        _List.Add("인덱스,값");
        // Writes the same KEY,Value rows after two header rows that LoadINI expects, with the
        // language stored as its enum name.
        _List.Add(eINI.LANGUAGE.ToString() + "," + ((Language)MainSystem._curLanguage).ToString());
        _List.Add(eINI.SOUND_EFFECT.ToString() + "," + INI.m_bSFXPlay.ToString());
        _List.Add(eINI.BACKGROUND_MUSIC.ToString() + "," + INI.m_bBGMPlay.ToString());
        _List.Add(eINI.DEBUG.ToString() + "," + INI.m_bDubugMode.ToString());
        Utillity.CreateText(_List, "INI.csv");
    }

    public static void LoadAcount()
    {
        ArrayList _pAcountList = Utillity.LoadText("CatMaskSave.csv");
        
        // No save file: a fresh account is built and saved at once, so the next start takes the
        // parsing branch.
        if (_pAcountList.Count == 0)
        {            
            cAcount _pAcount = new cAcount();
            _pAcount.money = 0;
            _pAcount.m_pListItem = new List<ItemData>();

            CChacter _Cat = new CChacter();
            CharacterTableData _pPlayer = null;
            // Takes the first PLAYER row in the table's enumeration order as the player character.
            foreach(CharacterTableData _TableData in Character_Table.Getins.pDic.Values )
            {
                if (_TableData.type == eCHARACTER_TYPE.PLAYER )
                {
                    _pPlayer = _TableData;
                    break;
                }
            }
            _Cat.ID = _pPlayer.Id;
            _Cat.Level = _pPlayer.DefaultLevel;
            _Cat.m_iHP = _pPlayer.Hp;
            _Cat.m_Uid = MainSystem.GetUID();
            _Cat.eType = eCHARACTER_TYPE.PLAYER;

            _pAcount.m_pPlayerCharacter = _Cat;
            _pAcount.m_ListCats = new List<CChacter>();
            _pAcount.m_pSelectCats = new List<CChacter>();
            _pAcount.m_pListStageClear = new Dictionary<int, StageData>();

            // Stage ids 1 to 100 are created, so Stage_Table must hold each of those keys. A stage
            // is pre-bought when its OpenPrice is 0 or less.
            for (int i = 0; i < 100; i++)
            { 
                StageData _Data = new StageData();
                _Data.StageId = i + 1;
                _Data.BestTime = 0;

                if (Stage_Table.Getins.pDic[_Data.StageId].OpenPrice > 0) 
                    _Data.Buy = false;
                else
                    _Data.Buy = true;
                

                _pAcount.m_pListStageClear.Add(_Data.StageId, _Data);
            }

            MainSystem.m_pAcount = _pAcount;
            Utillity.SaveAcount();
        }
        else
        {            
            MainSystem.m_pAcount = new cAcount();
            MainSystem.m_pAcount.m_ListCats = new List<CChacter>();
            MainSystem.m_pAcount.m_pSelectCats = new List<CChacter>();

            // Rows from index 2 on are characters. The type column decides the role: the PLAYER
            // row supplies money, items and the player character, and every other row becomes an
            // owned cat whose parsed money and items are discarded.
            for (int i = 2; i < _pAcountList.Count; i++)
            {
                string _Line = (string)_pAcountList[i];
                string[] _SplitValue = _Line.Split(',');
                CChacter _Chacter = new CChacter();
                _Chacter.ID = (int.Parse(_SplitValue[0]));
                _Chacter.eType = (eCHARACTER_TYPE)System.Enum.Parse(typeof(eCHARACTER_TYPE), _SplitValue[1]);
                _Chacter.Level = (int.Parse(_SplitValue[2]));
                // HP is reset to the table's base Hp on load rather than read from the file.
                _Chacter.m_iHP = Character_Table.Getins.pDic[_Chacter.ID].Hp;
                int _Money = (int.Parse(_SplitValue[3]));

                List<ItemData> _pItemList = new List<ItemData>();
                if (_SplitValue[4] != string.Empty)
                {
                    string[] _pSpSplit = _SplitValue[4].Split('_');
                    foreach (string _str in _pSpSplit)
                    {
                        string[] _pSp = _str.Split('|');
                        ItemData _data = new ItemData();
                        _data.Id = int.Parse(_pSp[0]);
                        _data.Count = int.Parse(_pSp[1]);

                        _pItemList.Add(_data);
                    }
                }
                if (_Chacter.eType == eCHARACTER_TYPE.PLAYER)
                {
                    MainSystem.m_pAcount.money = _Money;
                    MainSystem.m_pAcount.m_pListItem = _pItemList;
                    MainSystem.m_pAcount.m_pPlayerCharacter = _Chacter;
                    // UIDs are not saved; each load issues new ones from MainSystem.GetUID.
                    _Chacter.m_Uid = MainSystem.GetUID();
                }
                else
                {
                    MainSystem.m_pAcount.m_ListCats.Add(_Chacter);
                    _Chacter.m_Uid = MainSystem.GetUID();
                }
                
            }

            // If StageClear.csv is missing, LoadText returns an empty list and the account ends up
            // with an empty stage dictionary. A repeated stage id makes Add throw.
            ArrayList _pStageCearList = Utillity.LoadText("StageClear.csv");
            Dictionary<int, StageData> _pStageCleatDic = new Dictionary<int, StageData>();
            for (int i = 2; i < _pStageCearList.Count; i++)
            {
                string _Value = (string)_pStageCearList[i];
                string[] _StrSpt = _Value.Split(',');
                StageData _Data = new StageData();
                _Data.StageId = int.Parse(_StrSpt[0]);
                _Data.BestTime = float.Parse(_StrSpt[1], System.Globalization.CultureInfo.InvariantCulture);
                _Data.Buy = bool.Parse(_StrSpt[2]);
                _pStageCleatDic.Add(_Data.StageId, _Data);
            }
            MainSystem.m_pAcount.m_pListStageClear = _pStageCleatDic;
        }       
    }

    public static void CreateText(ArrayList kArray, string FileName)
    {
        string FilePath = Application.persistentDataPath  + "/" + FileName;
        Debug.Log(FilePath);
        // The append flag is false, so each call replaces the whole file.
        StreamWriter sw = new StreamWriter(FilePath, false, System.Text.Encoding.UTF8);
        
        // Each element must be a string, or the foreach cast throws. Empty strings are not
        // written, which drops no real row because every writer's rows contain at least one comma.
        foreach (string item in kArray)
        {
            if (item != string.Empty)
                sw.WriteLine(item);
        }
        sw.Flush();
        sw.Close();
    }

    public static ArrayList LoadText(string FileName)
    {
        string Line = string.Empty;
        string FilePath = string.Empty;
        FilePath = FilePath + Application.persistentDataPath + "/" + FileName;

        ArrayList list = new ArrayList();

        
        // A missing file yields an empty list rather than an exception, and the callers read Count
        // == 0 as "nothing saved".
        if (!File.Exists(FilePath))
        {
            return list;
        }

        StreamReader sr = new StreamReader(FilePath, Encoding.UTF8);

        while ((Line = sr.ReadLine()) != null)
        {
            list.Add(Line);
        }

        sr.Close();

        return list;
    }

    public static CChacter GetCharacterData(ulong _uid)
    {
        // Searches MainSystem.m_ListCharcters, not the account lists, by the runtime UID. Returns
        // null when no character matches.
        foreach (CChacter _chr in MainSystem.m_ListCharcters)
        {
            if (_chr.m_Uid == _uid)
                return _chr;
        }
        return null;
    }


    public static void SetBtnEvent(GameObject BtnObj, global::EventDelegate BtnEvent, Object BtnParm = null)
    {    
        // Every existing click handler is cleared, so the button ends up with BtnEvent as its only
        // handler.
        UIButton _Btn = BtnObj.GetComponent<UIButton>();
        if ( BtnParm != null )
        {
            // The parameter is written into BtnEvent's own parameters array, so the passed
            // delegate is changed. Its expectedType is the runtime type of BtnParm, and the
            // delegate must already have at least one parameter slot.
            EventDelegate.Parameter _pParm = new EventDelegate.Parameter();
            _pParm.obj = BtnParm;
            _pParm.expectedType = BtnParm.GetType();
            BtnEvent.parameters[0] = _pParm;
            _Btn.onClick.Clear();
            _Btn.onClick.Add(BtnEvent);
        }
        else
        {
            _Btn.onClick.Clear();
            _Btn.onClick.Add(BtnEvent);
        }
    }
    
    // 스크린 해상도대응
	public static void SetScreenResolution(UIRoot _pRoot,Camera _Uicam)   
    {
        float _fWidth = Screen.width;
        float _fHeight = Screen.height;

        // The UI width keeps the root's fixed activeHeight and widens with the screen's aspect
        // ratio. Example: a 1600x800 screen with activeHeight 720 has ratio 2 and a UI width of
        // 1440.
        float _fRatio = _fWidth / _fHeight;

        int _height = _pRoot.activeHeight;
        float _fUIWidth = Mathf.Floor(_height * _fRatio);

        // m_Resoul is the screen centre in pixels and m_ScrRes is UI units per pixel. For the
        // example, m_Resoul = (800, 400, 0) and m_ScrRes = (0.9, 0.9).
        MainSystem.m_Resoul = new Vector3(_fWidth, _fHeight, 0) * 0.5f;
        MainSystem.m_ScrRes = new Vector2(_fUIWidth / _fWidth, _height / _fHeight);

        Debug.Log(MainSystem.m_Resoul);
        Debug.Log(MainSystem.m_ScrRes);
    }
    
    public static Vector3 WorldToScreenPos(Vector3 _worldPos)
    {
        Vector3 _screenPos = Vector3.zero;
        _screenPos = MainSystem.m_pBattleCamera.WorldToScreenPoint(_worldPos);
        // Screen pixels are shifted so the centre is the origin and then scaled into UI units,
        // with depth dropped. With the values above, pixel (1000, 500) becomes (200, 100) and then
        // (180, 90, 0).
        _screenPos -= MainSystem.m_Resoul;
        _screenPos = new Vector3( _screenPos.x * MainSystem.m_ScrRes.x, _screenPos.y * MainSystem.m_ScrRes.y, 0 );

		return _screenPos;
    }

    public static void SetStageRank()
    {
        float _gameTime = MainSystem._clearTime;
        float _rewardTime = Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].RewardTime;
        float _bestTime = MainSystem.m_pAcount.m_pListStageClear[MainSystem.m_iSelectSceneID].BestTime;
        int _nStar = 0;
        int _nCheck = 0;
        Debug.Log("My record : " + _gameTime);
        Debug.Log("My bestTime : " + _bestTime);
        Debug.Log("Stage rewardTime : " + _rewardTime);
        // Three time tiers are tested against rewardTime, rewardTime*timeRate[0] and
        // rewardTime*timeRate[1]. _nCheck takes the value of the first test that passes, in the
        // order 3, 2, 1. A tier's starReward is added only if the previous best had not already
        // beaten it, and a best of 0 means the stage was never cleared.
        if (_gameTime < _rewardTime)
        {
            // The previous-best test uses >= while the new time must be strictly below the
            // threshold, so a best exactly on the threshold still earns that tier.
            if (_bestTime == 0 || _bestTime >= _rewardTime)
            {
                Debug.Log("★★★ Reward");                
                _nStar += INI.starReward[3];
            }
            if (_nCheck == 0) _nCheck = 3;
        }
        if (_gameTime < _rewardTime * INI.timeRate[0])
        {
            if (_bestTime == 0 || _bestTime >= _rewardTime * INI.timeRate[0])
            {
                Debug.Log("★★☆ Reward");
                _nStar += INI.starReward[2];
            }
            if (_nCheck == 0) _nCheck = 2;
        }
        if (_gameTime < _rewardTime * INI.timeRate[1])
        {
            if (_bestTime == 0 || _bestTime >= _rewardTime * INI.timeRate[1])
            {
                Debug.Log("★☆☆ Reward");
                _nStar += INI.starReward[1];
            }
            if (_nCheck == 0) _nCheck = 1;
        }
        // The base reward is given only on the first clear. Example: rewardTime 60, timeRate {1.5,
        // 2}, time 80 and best 0 add starReward[2], starReward[1] and starReward[0], and _nCheck
        // is 2.
        if (_bestTime == 0)
        {
            Debug.Log("☆☆☆ Reward");
            _nStar += INI.starReward[0];
        }
        // _nStar items with Id 1 and Count 1 are appended to the reward list; the list is not
        // cleared here.
        if (_nStar != 0)
        {
            ItemData _Item = new ItemData();
            _Item.Id = 1;
            _Item.Count = 1;
            for (int i = 0; i < _nStar; i++)
            {
                MainSystem.m_pListStageClear_Reword.Add(_Item);
            }
        }
        MainSystem._sStar = string.Empty;
        int j = 0;
        // The display string holds _nCheck filled stars padded with hollow ones to three; _nCheck
        // 2 gives "★★☆".
        for (j = 0; j < _nCheck; j++)
            MainSystem._sStar += "★";
        for (; j < 3; j++)
            MainSystem._sStar += "☆";

        Debug.Log(MainSystem._sStar + " : " + _nStar);
        // The best time is replaced on the first clear or when the new run is faster.
        if (_gameTime < _bestTime || _bestTime == 0)
        {
            MainSystem.m_pAcount.m_pListStageClear[MainSystem.m_iSelectSceneID].BestTime = _gameTime;
        }
        
    }
}
