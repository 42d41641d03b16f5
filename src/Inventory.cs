/*
 * Handles item pickups and a fish counter through a singleton that is created on first access and
 * kept across scenes. setItem maps an item id string to a sound, a pickup effect and an item table
 * index. It then appends the reward to the stage clear list, shows a popup for that item, updates
 * the emotion icon and destroys the picked object. The fish count is static, so it is shared and
 * kept across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class Inventory : MonoBehaviour {
    private const string _sGoodItem = "GoodItem";
    private const string _sBadItem = "BadItem";
    private const string _sKeyItem = "KeyItem";
    private const string _sFish = "X ";
    static Inventory instance;

    private UI_PlayerEmotion _emotionUI; 
    private GameObject _goodPrefab;
    private GameObject _badPrefab;
    private GameObject _keyPrefab;

    /// <summary>
    /// The first access builds the persistent object, and Init loads the effect prefabs before any
    /// setItem call needs them.
    /// </summary>
    public static Inventory getInstance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject();
                instance = obj.AddComponent<Inventory>();
                obj.name = "Inventory";
                DontDestroyOnLoad(obj);
                instance.Init();
                
            }
            return instance;
        }
    }

    public void Init()
    {
        _goodPrefab = Resources.Load("Effects/Fx/GoodItemFx") as GameObject;
        _badPrefab = Resources.Load("Effects/Fx/BadItemFx") as GameObject;
        _keyPrefab = Resources.Load("Effects/Fx/KeyFx") as GameObject;
    }

    static int _myFish = 200;
    public void setItem(GameObject item,string itemID)
    {
        // An unmatched itemID leaves index 0 and skips the sound and effect, yet the reward and
        // popup below still read table entry 0.
        int _itemIndex = 0;
        switch(itemID)
        {
            case _sGoodItem:
                Manager_Sound.getInstance.PlaySFX(7);
                Instantiate(_goodPrefab, MainSystem.m_pFieldPlayer.transform.position + Vector3.up * 0.5f, _goodPrefab.transform.rotation,MainSystem.m_pFieldPlayer.transform);
                _itemIndex = 1;
                break;
            case _sBadItem:        
                Manager_Sound.getInstance.PlaySFX(6);
                Instantiate(_badPrefab, MainSystem.m_pFieldPlayer.transform.position + Vector3.up * 0.5f, _badPrefab.transform.rotation, MainSystem.m_pFieldPlayer.transform);
                _itemIndex = 2;
                break;
            case _sKeyItem:
                Manager_Sound.getInstance.PlaySFX(8);
                Instantiate(_keyPrefab, MainSystem.m_pFieldPlayer.transform.position + Vector3.up * 0.5f, _keyPrefab.transform.rotation, MainSystem.m_pFieldPlayer.transform);
                // The key's index comes from the current stage, and taking the key sets the flag
                // that lets the stage be passed.
                _itemIndex = Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].KeyItemID;
                MainSystem.m_pAcount.m_bStagePassKey = true;
                break;
        }
        ItemData _getItem = new ItemData();
        _getItem.Id = _itemIndex;
        _getItem.Count = Item_Table.Getins.pDic[_itemIndex].Count;
        MainSystem.m_pListStageClear_Reword.Add(_getItem);
        ItemTableData _itmeTable = Item_Table.Getins.pDic[_itemIndex];
        Debug.Log("습득아이템:" + UI_Table.GetIns.GetString(_itmeTable.NameID));

        GameObject _itemUI = Instantiate(Resources.Load("UI/UI_PopupItwm")) as GameObject;
        _itemUI.name = "UI_PopupItwm";
        _itemUI.transform.position = new Vector3(100, 0, 0);
        _itemUI.AddComponent<UI_EventPopup>().Init(0.5f);
        _itemUI.transform.FindChild("Image/Count").GetComponent<UILabel>().text = _itmeTable.Count.ToString();
        _itemUI.transform.FindChild("Image/Title").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(_itmeTable.NameID);
        _itemUI.transform.FindChild("Image/Icon").GetComponent<UISprite>().spriteName = _itmeTable.iConRes;
        UISprite icon = _itemUI.transform.FindChild("Image/Icon").GetComponent<UISprite>();
        icon.MakePixelPerfect();
        // Fixes the icon height at 145 and scales the width by the atlas sprite's ratio, e.g. a
        // 200x100 sprite gives 290x145.
        float Height = 145;
        float aspect = (float)icon.GetAtlasSprite().width / (float)icon.GetAtlasSprite().height;
        icon.SetDimensions((int)(Height * aspect), (int)Height);

        // Looked up by name once and cached, so an object named EmotionIcon must exist at the
        // first pickup.
        if(_emotionUI == null)
        {
            _emotionUI = GameObject.Find("EmotionIcon").GetComponent<UI_PlayerEmotion>();
        }
        _emotionUI.TalkIcon(false, itemID);

        Destroy(item);
    }

    public void setFish(int amount)
    {
        // Negative amounts spend fish and the total is clamped at 0, e.g. 200 plus -250 gives 0.
        _myFish += amount;
        if(_myFish < 0)
        {
            _myFish = 0;
        }
    }

    public int getFish()
    {
        return _myFish;
    }
}
