/*
 * Lists the account's cats as clickable slots, lets the player keep up to two selected in
 * MainSystem.m_pAcount.m_pSelectCats, and starts or abandons the stage. Init wires the Start and
 * Return buttons to ClickBtn and must run before Open, which needs m_UIMain to build one slot per
 * owned cat from a hidden template. Clicking a slot calls ClickSelectCat, which updates the
 * selection list, every slot's check marks and the Cur and Prev info panels. ClickBtn hands the
 * pressed button to the callback stored by Open, then either loads the field and battle scenes or
 * tears the slots down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 고양이 선택 화면
/// </summary>
public class UI_Popup_CatSelect : MonoBehaviour
{
    CBObjectFunc m_pCollback;
    GameObject m_UIMain;
    /// <summary>
    /// Slot objects cloned in Open; destroyed when Open rebuilds them and on Return.
    /// </summary>
    ArrayList m_pObjectList;

    void Awake()
    {
        m_pObjectList = new ArrayList();
    }

    public void Init()
    {
        m_UIMain = transform.FindChild("Root").gameObject;

        GameObject btn = transform.FindChild("Root/Start").gameObject;
        Utillity.SetBtnEvent(btn, new EventDelegate(this, "ClickBtn"), btn);

        btn = transform.FindChild("Root/Return").gameObject;
        Utillity.SetBtnEvent(btn, new EventDelegate(this, "ClickBtn"), btn);
    }
    	
    public void Open(CBObjectFunc _collback)
    {
        // With no cats owned, selection is skipped: Start is pressed at once with the given
        // callback and Root is hidden.
        if( MainSystem.m_pAcount.m_ListCats.Count == 0 )
        {
            GameObject btn = transform.FindChild("Root/Start").gameObject;
            m_pCollback = _collback;
            ClickBtn(btn);
            transform.FindChild("Root").gameObject.SetActive( false );            
            return;
        }
        else
            Debug.Log("Open");

        UI_BackBtn.getInstance.Open(gameObject);
        

        m_pCollback = _collback;

        for ( int i = 0; i < m_pObjectList.Count; ++i )
        {
            // Old slots are destroyed before rebuilding so repeated opens don't stack duplicates.
            Destroy( (GameObject)m_pObjectList[i] );
        }

        m_pObjectList.Clear();

        GameObject template = m_UIMain.transform.FindChild("Scroll/Res").gameObject;
        // The template is hidden so only its clones show; each clone is activated again below.
        template.SetActive(false);

        m_UIMain.transform.FindChild("bg/Text").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(648);

        /// Scroll에 보유한 고양이 정보 활성화
        for ( int i = 0; i < MainSystem.m_pAcount.m_ListCats.Count; ++i )
        {
            GameObject obj = GameObject.Instantiate( template );

            obj.SetActive(true);

            obj.transform.parent = m_UIMain.transform.FindChild("Scroll");
            obj.transform.localScale = Vector3.one;
            // Slots sit 248 apart starting at -808, so the third slot (i 2) is at x -312.
            obj.transform.localPosition = new Vector3( -808.0f + i * 248.0f, 0.0f, 0.0f );

            // The slot's name holds the cat's Uid so ClickSelectCat can parse it and find the cat
            // again.
            obj.name = MainSystem.m_pAcount.m_ListCats[i].m_Uid.ToString();

            GameObject checkprev = obj.transform.FindChild("Check_Prev").gameObject;
            checkprev.SetActive(false);

            GameObject checkcur = obj.transform.FindChild("Check_Cur").gameObject;
            checkcur.SetActive(false);

            bool check = false;
            int selectIndex = 0;
            // selectIndex is the cat's position in the selection list, used below to pick its
            // mark.
            for (int j = 0; j < MainSystem.m_pAcount.m_pSelectCats.Count; ++j)
            {
                if (MainSystem.m_pAcount.m_pSelectCats[j].m_Uid == MainSystem.m_pAcount.m_ListCats[i].m_Uid)
                {
                    check = true;
                    selectIndex = j;
                    break;
                }
            }

            if (check)
            {
                // With two selected, the first entry gets the previous mark and the later one the
                // current mark; a single selection is the current one.
                if (selectIndex == 0 && MainSystem.m_pAcount.m_pSelectCats.Count > 1)
                    checkprev.SetActive(true);
                else
                    checkcur.SetActive(true);
            }

            CharacterTableData cd = Character_Table.Getins.pDic[MainSystem.m_pAcount.m_ListCats[i].ID];

            obj.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = cd.IconRes;

            Utillity.SetBtnEvent(obj, new EventDelegate(this, "ClickSelectCat"), obj);

            m_pObjectList.Add(obj);
        }

        // Called with null, this only resets both info panels to their captions; they stay blank
        // until a slot is clicked.
        ClickSelectCat(null);
    }

    void ClickSelectCat( GameObject _obj )
    {
        Debug.Log("ClickSelectCat");

        ArrayList infos = new ArrayList();
        infos.Add(m_UIMain.transform.FindChild("Cur").gameObject);
        infos.Add(m_UIMain.transform.FindChild("Prev").gameObject);

        foreach( GameObject obj in infos )
        {
            obj.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = string.Empty;
            obj.transform.FindChild("SkillIcon").GetComponent<UISprite>().spriteName = string.Empty;
            obj.transform.FindChild("Name").GetComponent<UILabel>().text = string.Empty;
            obj.transform.FindChild("LV").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(632);
            obj.transform.FindChild("LV/Label").GetComponent<UILabel>().text = string.Empty;
            obj.transform.FindChild("Hp").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(635);
            obj.transform.FindChild("Hp/Label").GetComponent<UILabel>().text = string.Empty;
            obj.transform.FindChild("Skill").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(633);
            obj.transform.FindChild("Skill/Label").GetComponent<UILabel>().text = string.Empty;
        }

        if (_obj != null)
        {
            ulong uid = ulong.Parse(_obj.name);
            CChacter select = null;

            foreach( CChacter cat in MainSystem.m_pAcount.m_ListCats )
            {
                if( cat.m_Uid == uid )
                {
                    select = cat;
                    break;
                }
            }

            bool check = false;
            for ( int i = 0; i < MainSystem.m_pAcount.m_pSelectCats.Count; ++i)
            {
                if (MainSystem.m_pAcount.m_pSelectCats[i].m_Uid == select.m_Uid)
                {
                    check = true;
                    break;
                }
            }

            // The list keeps at most two cats, newest last: a reselected cat moves to the end, and
            // the oldest is dropped when a third is added. With [A,B], clicking C gives [B,C] and
            // clicking A gives [B,A]; with [A], clicking A leaves [A].
            if (check)
                MainSystem.m_pAcount.m_pSelectCats.Remove( select );

            if( MainSystem.m_pAcount.m_pSelectCats.Count > 1 )
                MainSystem.m_pAcount.m_pSelectCats.Remove(MainSystem.m_pAcount.m_pSelectCats[0]);

            MainSystem.m_pAcount.m_pSelectCats.Add(select);

            foreach (GameObject obj in m_pObjectList)
            {
                GameObject checkprev = obj.transform.FindChild("Check_Prev").gameObject;
                checkprev.SetActive(false);

                GameObject checkcur = obj.transform.FindChild("Check_Cur").gameObject;
                checkcur.SetActive(false);

                // Marks are rebuilt for every slot from the new list, following the same rule Open
                // uses.
                if ( obj.name == MainSystem.m_pAcount.m_pSelectCats[0].m_Uid.ToString() )
                {
                    if (MainSystem.m_pAcount.m_pSelectCats.Count > 1)
                        checkprev.SetActive(true);
                    else
                        checkcur.SetActive(true);
                }
                else if (MainSystem.m_pAcount.m_pSelectCats.Count > 1 && obj.name == MainSystem.m_pAcount.m_pSelectCats[1].m_Uid.ToString() )
                        checkcur.SetActive(true);
            }

            // infos holds Cur first and then Prev, so the newest entry is shown in Cur and an older
            // one in Prev, as the check marks show them.
            for (int i = 0; i < MainSystem.m_pAcount.m_pSelectCats.Count; ++i)
            {
                // With two selected, i 0 (the older) goes to infos[1], Prev, and i 1 to infos[0],
                // Cur; with one selected, i 0 goes to Cur.
                GameObject obj = (GameObject)infos[MainSystem.m_pAcount.m_pSelectCats.Count - 1 - i];

                CharacterTableData cd = Character_Table.Getins.pDic[MainSystem.m_pAcount.m_pSelectCats[i].ID];
                CChacter ccd = MainSystem.m_pAcount.m_pSelectCats[i];

                obj.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = cd.IconRes;
                obj.transform.FindChild("SkillIcon").GetComponent<UISprite>().spriteName = Utillity.SkillImg(cd.eSkill);
                obj.transform.FindChild("Name").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(cd.NameID);
                obj.transform.FindChild("Hp/Label").GetComponent<UILabel>().text = ccd.m_iHP.ToString();
                obj.transform.FindChild("LV/Label").GetComponent<UILabel>().text = ccd.Level.ToString();
                obj.transform.FindChild("Skill/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(cd.SkillNameID);

            }
		}
	}

    void ClickBtn(GameObject _obj)
    {
        switch (_obj.name)
        {
			case "Start":
				
				// Disabling the collider keeps a second press from starting another load.
				_obj.GetComponent<BoxCollider>().enabled = false;

                // The callback gets the Start button and runs before the scene loads are
                // requested.
                if (m_pCollback != null)
                    m_pCollback(_obj);

                Manager_SceneLoad mgsl = Manager_SceneLoad.getInstance;

                // The field scene name is INI._sFieldScene with MainSystem.m_iSelectSceneID
                // appended, e.g. ID 12 adds "12", loaded in Single mode; then setNextLoad is given
                // the battle scene in Additive mode.
                mgsl.SceneLoadAsync(INI._sFieldScene + MainSystem.m_iSelectSceneID.ToString(), LoadSceneMode.Single);
                mgsl.setNextLoad(INI._sBattleScene, LoadSceneMode.Additive);

                break;
			case "Return":
                for ( int i = 0; i < m_pObjectList.Count; ++i )
                {
                    Destroy((GameObject)m_pObjectList[i]);
                }
                if (m_pCollback != null)
                    m_pCollback(_obj);

                // Resets the stage ID that the stage list set on selection back to 0.
                MainSystem.m_iSelectSceneID = 0;
                break;
        }
    }

    void Close()
    {
        Debug.Log("Catselect Close()");
    }
}
