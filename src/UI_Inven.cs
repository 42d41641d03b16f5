/*
 * Runs the inventory window, which has two tabs. CHARACTER lists cats as 3D models in a scroll
 * row, and STORY lists owned story items as icons. Open waits briefly, then Load builds the UI
 * from Resources, wires its buttons and opens the CHARACTER tab. LoadTab rebuilds the cells and
 * calls ClickBtn, which shows the selected entry's details. Clicking an unowned cat buys it, and
 * the upgrade button raises a level; both spend account money and open a popup when there is too
 * little. selectID and m_eTab hold the shared selection, and an open popup blocks tab switches and
 * upgrades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_Inven : MonoBehaviour {

	GameObject m_objUI;
    GameObject m_objView;
    /// <summary>
    /// Parsed from the number after '_' in a cell's name; for example, "NPC_3" gives 3. It is a
    /// Character_Table key on the CHARACTER tab and an Item_Table key on the STORY tab.
    /// </summary>
    int selectID;
    /// <summary>
    /// Not null only while the not-enough-money popup exists. LoadTab and ClicKUpGrade return early
    /// while it is set.
    /// </summary>
    GameObject m_objPopup;
    eSHOP_UI m_eTab;
    /// <summary>
    /// Local position, rotation and scale for cat (NPC) models placed inside list cells.
    /// </summary>
    Vector3 m_vCatPos = new Vector3(0f, -9f, -16f);
    Vector3 m_vCatRot = new Vector3(6f, 180f, 0f);
    float m_fCatSize = 11f;
    Vector3 m_vPlayerPos = new Vector3(17.15f, -31.3f, -0f);
    Vector3 m_vPlayerRot = new Vector3(0f, 90f, 0f);
    float m_fPlayerSize = 110f;
    /// <summary>
    /// Holds the cells of the current tab in display order. Each LoadTab destroys and clears them,
    /// and index 0 is the entry selected when a tab opens.
    /// </summary>
    ArrayList m_objScrolls = new ArrayList();

    #region 인벤 로드
    /// <summary>
    /// 탭 로드
    /// </summary>
    /// <param name="_tab"></param>
    void LoadTab(GameObject _tab)
    {
        Debug.Log("LoadTab");
        if(m_objPopup != null)
        {
            return;
        }
        // The tab button's GameObject name must match an eSHOP_UI member name exactly, or
        // Enum.Parse throws.
        m_eTab = (eSHOP_UI)System.Enum.Parse(typeof(eSHOP_UI), _tab.name);

        GameObject model = null;


        //탭 명
        UILabel tabName = m_objUI.transform.FindChild("Inven/BackGround/Text").GetComponent<UILabel>();
        // The tab title's string id is 101 plus the enum member's numeric value.
        tabName.text = UI_Table.GetIns.GetString(101 + (int)m_eTab);

        // Removes the detail model of the previous selection, so the STORY tab doesn't keep
        // showing a cat.
        if(m_objView != null)
        {
            Destroy(m_objView);
        }


        m_objUI.transform.FindChild("Inven/Info/CreatePos/Sprite").GetComponent<UISprite>().spriteName = string.Empty;

        //탭 이미지 변환
        GameObject[] tabs = {
                                m_objUI.transform.FindChild("Inven/CHARACTER").gameObject,
                                m_objUI.transform.FindChild("Inven/STORY").gameObject,
                            };

        for (int i = 0; i < tabs.Length; i++)
        {
            UISprite sprite = tabs[i].GetComponent<UISprite>();
            UIButton button = tabs[i].GetComponent<UIButton>();
            // Highlighting uses the same rule as the parse: the tab whose GameObject name equals
            // the enum name gets the yellow sprites.
            if (tabs[i].name == m_eTab.ToString())
            {
                sprite.spriteName = "UI_TAB_H92_ACTIVE_Yellow";
                button.hoverSprite = "UI_TAB_H92_ACTIVE_Yellow";
                button.normalSprite = "UI_TAB_H92_ACTIVE_Yellow";
                button.pressedSprite = "UI_TAB_H92_ACTIVE_Yellow";
            }
            else
            {
                sprite.spriteName = "UI_TAB_H92_DISABLE_PINK";
                button.hoverSprite = "UI_TAB_H92_DISABLE_PINK";
                button.normalSprite = "UI_TAB_H92_DISABLE_PINK";
                button.pressedSprite = "UI_TAB_H92_DISABLE_PINK";
            }
        }


        // Unity destroys objects at the end of the frame, so clearing the list right away is what
        // stops old cells from being reused or destroyed twice.
        foreach (GameObject cell in m_objScrolls)
        {
            Destroy(cell);
        }
        m_objScrolls.Clear();

        // Cell n is placed at x = -530 + 200n; for example, the third cell (n = 2) is at -130.
        float startX = -530;
        int cellIndex = 0;
        if(m_eTab == eSHOP_UI.CHARACTER)
        {
            //고양이 구매
            m_objUI.transform.FindChild("Inven/UpgradeBtn").gameObject.SetActive(true);
            //아이템 리스트 숨기기 
            m_objUI.transform.FindChild("Inven/Info/CreatePos/Sprite").gameObject.SetActive(false);


            GameObject objScroll = m_objUI.transform.FindChild("Inven/Scroll").gameObject;

            foreach(CharacterTableData Data in Character_Table.Getins.pDic.Values)
            {
                if(Data.type == eCHARACTER_TYPE.ENEMY)
                {
                    continue;
                }
                if(Data.type == eCHARACTER_TYPE.PLAYER) // 잠시 판매안함 !!
                {
                    continue;
                }
                bool isOwned = false;
                // The whole owned-cat list is scanned, and a match on Id marks the entry as owned.
                for (int i = 0; i < MainSystem.m_pAcount.m_ListCats.Count; i++)
                {
                    if(Data.Id == MainSystem.m_pAcount.m_ListCats[i].ID)
                    {
                        isOwned = true;
                    }
                }
                if(Data.type == eCHARACTER_TYPE.PLAYER) //플레이어인 경우
                {
                    isOwned = true;
                }

                GameObject cell = (GameObject)Instantiate(Resources.Load("UI/UI_InvenCat"));
                // The Exclamation marker is the purchase state. It is shown for unowned cats, and
                // ClickBtn reads it to decide whether a click is a purchase.
                cell.transform.FindChild("Exclamation").gameObject.SetActive(!isOwned);
                cell.transform.FindChild("Icon").gameObject.SetActive(false);
                // Names take the form TYPE_ID, and ClickBtn reads the id back as the second part
                // after splitting on '_'.
                cell.name = Data.type.ToString() + "_" + Data.Id.ToString();
                cell.transform.parent = objScroll.transform;
                cell.transform.localPosition = new Vector3(startX + 200 * cellIndex, 0,0);
                cell.transform.localScale = Vector3.one;
                GameObject modelPos = cell.transform.FindChild("ModelPos").gameObject;
                Utillity.SetBtnEvent(cell, new EventDelegate(this, "ClickBtn"), cell);

                model = (GameObject)Instantiate(Resources.Load(Data.ResPath));
                model.transform.parent = modelPos.transform;
                // GetComponentsInChildren includes the root, so the model and all its descendants
                // move to the UIObject layer.
                foreach (Transform child in model.transform.GetComponentsInChildren<Transform>())
                {
                    child.gameObject.layer = LayerMask.NameToLayer("UIObject");
                }
                if (Data.type == eCHARACTER_TYPE.NPC)
                {
                    // Turning off the collider and the fire effect keeps the list model inert and
                    // plain. It is then placed using the cat position, rotation and size fields.
                    model.GetComponent<BoxCollider>().enabled = false;
                    model.transform.FindChild("L_Blue_fire").gameObject.SetActive(false);
                    model.transform.localScale = Vector3.one * m_fCatSize;   
                    model.transform.localRotation = Quaternion.Euler(m_vCatRot);
                    model.transform.localPosition = m_vCatPos;
                }
                else if (Data.type == eCHARACTER_TYPE.PLAYER) // 잠시 판매안함 !!
                {
                    model.GetComponent<CapsuleCollider>().enabled = false;
                    model.transform.FindChild("CameraTarget").gameObject.SetActive(false);
                    model.transform.FindChild("TalkUIPos").gameObject.SetActive(false);
                    model.transform.FindChild("L_Blue_fire").gameObject.SetActive(false);
                    model.transform.localScale = Vector3.one * m_fPlayerSize;
                    model.transform.localRotation = Quaternion.Euler(m_vPlayerRot);
                    model.transform.localPosition = m_vPlayerPos;
                }

                cellIndex++;
                m_objScrolls.Add(cell);
            }
            // This throws if no non-enemy, non-player character exists, because index 0 is read
            // without a count check. The first cell is only shown: buying takes the user's own click.
            selectID = int.Parse((m_objScrolls[0] as GameObject).name.Split('_')[1]);
            ClickBtn();
        }
        else
        {
            //스킬 이미지 초기화
            m_objUI.transform.FindChild("Inven/Info/SkillImg").GetComponent<UISprite>().spriteName = string.Empty;
            //레벨 초기화
            m_objUI.transform.FindChild("Inven/Info/SkillLevel").GetComponent<UILabel>().text = string.Empty;
            //설명 초기화
            m_objUI.transform.FindChild("Inven/Info/Explain").GetComponent<UILabel>().text = string.Empty;

            //업그래이드 버튼 숨기기
            m_objUI.transform.FindChild("Inven/UpgradeBtn").gameObject.SetActive(false);
            m_objUI.transform.FindChild("Inven/Info/CreatePos/Sprite").gameObject.SetActive(true);


            foreach (ItemData Data in MainSystem.m_pAcount.m_pListItem)
            {
                // Each owned item's id must exist in Item_Table, or the dictionary lookup throws.
                ItemTableData data = Item_Table.Getins.pDic[Data.Id];

                //무기,스킬인 경우 살수있는 아이템인경우는 탭을 안보여줌
                if (data.type != eITEM_TYPE.STORY)
                {
                    continue;
                }
                GameObject cell = (GameObject)Instantiate(Resources.Load("UI/UI_InvenCat"));
                GameObject objScroll = m_objUI.transform.FindChild("Inven/Scroll").gameObject;

                cell.transform.FindChild("Exclamation").gameObject.SetActive(false);
                cell.transform.parent = objScroll.transform;
                cell.transform.localPosition = new Vector3(startX + 200 * cellIndex, 0, 0);
                cell.transform.localScale = Vector3.one;
                cell.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = data.iConRes;
                // Every cell built here is of type STORY, so names read "STORY_" followed by the
                // item id.
                cell.name = data.type.ToString() + "_" + data.Id.ToString();
                Utillity.SetBtnEvent(cell, new EventDelegate(this, "ClickBtn"), cell);
                cellIndex++;
                m_objScrolls.Add(cell);
            }
            // With no story items, nothing is selected and the cleared detail fields stay empty.
            if(m_objScrolls.Count > 0)
            {
                // Passing the cell sets selectID. On this tab the cell is used only for that, and
                // no purchase logic runs.
                ClickBtn(m_objScrolls[0] as GameObject);
            }
        }
        
    }  
  
    /// <summary>
    /// UI로드
    /// </summary>
    void Load()
    {
        // Load is the only place m_objUI is created, so UpdateMoney, LoadTab and ClickBtn all need
        // Open to have run first.
        m_objUI = (GameObject)Instantiate(Resources.Load("UI/UI_Inven"));
        m_objUI.name = "UI_Inven";
        //뒤로가기 버튼 레이어 조절
        UI_BackBtn.getInstance.Open(this.gameObject);
        
        UIEffect.getInstance.OpenScaling(m_objUI.transform.Find("Inven").gameObject);

        GameObject objButton = null;
        //닫기버튼 이벤트 생성
        objButton = m_objUI.transform.FindChild("Inven/ReturnBtn").gameObject;
        // NGUI EventDelegate binds handlers by method name. Renaming Close, ClicKUpGrade, LoadTab,
        // ClickBtn or ClickPopup breaks these buttons without a compile error.
        Utillity.SetBtnEvent(objButton, new EventDelegate(this, "Close"), null);
        //업그레이드 버튼 이벤트 생성
        objButton = m_objUI.transform.FindChild("Inven/UpgradeBtn").gameObject;
        Utillity.SetBtnEvent(objButton, new EventDelegate(this, "ClicKUpGrade"), null);
       

        //돈 갱신
        UpdateMoney();

        //탭 버튼 이벤트 생성
        objButton = m_objUI.transform.FindChild("Inven/STORY").gameObject;
        Utillity.SetBtnEvent(objButton, new EventDelegate(this, "LoadTab"), objButton);
        objButton = m_objUI.transform.FindChild("Inven/CHARACTER").gameObject;
        Utillity.SetBtnEvent(objButton, new EventDelegate(this, "LoadTab"), objButton);

        // objButton was last set to the CHARACTER tab, so the window always opens on CHARACTER.
        LoadTab(objButton);           
        

    }
    #endregion


    #region 아이템 정보
    /// <summary>
    /// 스크롤 이미지 클릭 
    /// </summary>
    public void ClickBtn(GameObject _obj = null)
    {
        Debug.Log("ClickBtn");
        // A null argument re-shows the current selectID without the purchase check, as after a tab
        // load or an upgrade.
        if (_obj != null)
        {
            selectID = int.Parse(_obj.name.Split('_')[1]);
        }


        //탭이 CHARACTER인 경우
        if (m_eTab == eSHOP_UI.CHARACTER)
        {
            //데이터
            CharacterTableData mData = Character_Table.Getins.pDic[selectID];

            //클릭 한경우
            if(_obj != null)
            {
                // The visible marker is the only ownership test here; hiding it after a purchase
                // is what stops a second click from charging again.
                bool b_exclamation = _obj.transform.FindChild("Exclamation").gameObject.activeSelf;
                //구매를 해야하는 경우
                if (b_exclamation)
                {
                    //돈이 없는 경우
                    if (MainSystem.m_pAcount.money < INI.m_iCatPrice)
                    {
                        ClickPopup();
                        return;
                    }

                    // Money is taken before SetCat records the cat. The marker is then hidden and
                    // the gold label refreshed.
                    MainSystem.m_pAcount.money -= INI.m_iCatPrice;
                    Utillity.SetCat(selectID);
                    _obj.transform.FindChild("Exclamation").gameObject.SetActive(false);
                    //돈 갱신
                    UpdateMoney();
                }
            
            }


            if (m_objView != null)
            {
                Destroy(m_objView);
            }

            GameObject createPos = m_objUI.transform.FindChild("Inven/Info/CreatePos").gameObject;
            // The detail model is built fresh from the table's ResPath, under CreatePos, on the
            // UIObject layer.
            m_objView = (GameObject)Instantiate(Resources.Load(mData.ResPath));
            m_objView.transform.parent = createPos.transform;
            foreach (Transform child in m_objView.transform.GetComponentsInChildren<Transform>())
            {
                child.gameObject.layer = LayerMask.NameToLayer("UIObject");
            }
            #region 사용스킬 이미지, 레벨 갱신
            //사용 스킬 이미지 가져오기
            UILabel label = null;
            // The skill sprite comes from the character's eSkill on both branches below. Only the
            // level text and the model placement differ.
            m_objUI.transform.FindChild("Inven/Info/SkillImg").GetComponent<UISprite>().spriteName = Utillity.SkillImg(mData.eSkill);
            //사용스킬 레벨 적용
            label = m_objUI.transform.FindChild("Inven/Info/SkillLevel").GetComponent<UILabel>();
            //player인경우
            if (mData.type == eCHARACTER_TYPE.PLAYER)
            {
                // The player's level comes from the account's player character instead of the cat
                // list.
                label.text = "LV " + MainSystem.m_pAcount.m_pPlayerCharacter.Level.ToString();
                m_objView.transform.localPosition = new Vector3(-7f, -84f, -40f);
                m_objView.transform.localRotation = Quaternion.Euler(0f, 72f, 0f);
                m_objView.transform.localScale = Vector3.one * 120f;
                m_objView.transform.FindChild("CameraTarget").gameObject.SetActive(false);
                m_objView.transform.FindChild("L_Blue_fire").gameObject.SetActive(false);
                m_objView.transform.FindChild("TalkUIPos").gameObject.SetActive(false);
            }
            else
            {
                //사용스킬 레벨 적용

                CChacter charCat = null;
                // An unowned cat leaves charCat null and shows the table's default level.
                foreach (CChacter pCat in MainSystem.m_pAcount.m_ListCats)
                {
                    if(pCat.ID == mData.Id)
                    {
                        charCat = pCat;
                        break;
                    }
                }

                label.text = "LV " + (charCat != null ? charCat.Level : mData.DefaultLevel).ToString();
                m_objView.transform.FindChild("L_Blue_fire").gameObject.SetActive(false);

                m_objView.transform.localPosition = new Vector3(0f, -55f, -62f);
                m_objView.transform.localRotation = Quaternion.Euler(20f, 180f, 0f);
                m_objView.transform.localScale = Vector3.one * 11f;
            }

            #endregion

        }
        else
        {
            //캐릭터 정보지우기
            if (m_objView != null)
            {
                Destroy(m_objView);
            }

            // On the STORY tab, any cat model is removed first. The icon, name and description
            // then come from the item table.
            ItemTableData mData = Item_Table.Getins.pDic[selectID];

            #region 아이템 이미지, 설명 갱신
            //아이템 이미지 가져오기   
            m_objUI.transform.FindChild("Inven/Info/CreatePos/Sprite").GetComponent<UISprite>().spriteName = mData.iConRes;
            //스킬 이미지 초기화
            m_objUI.transform.FindChild("Inven/Info/SkillImg").GetComponent<UISprite>().spriteName = string.Empty;
            //레벨 초기화
            m_objUI.transform.FindChild("Inven/Info/SkillLevel").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(mData.NameID);
            //설명
            m_objUI.transform.FindChild("Inven/Info/Explain").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(mData.dicid);

            #endregion
        }
        

    }

    /// <summary>
    /// 닫기버튼 클릭 시
    /// </summary>
    public void ClickClose()
    {
        // The cells and the detail model are parented under m_objUI and go with it. The popup is a
        // separate root object and isn't destroyed here.
        Destroy(m_objUI);
        selectID = 0;
    }
    /// <summary>
    /// 닫기버튼 클릭 시
    /// </summary>
    void Close()
    {
        // Close adds restoring the back-button layer to ClickClose; this is the method the return
        // button calls.
        ClickClose();
        //뒤로가기 버튼 레이어 조절
        UI_BackBtn.getInstance.Close(this.gameObject);
    }

    /// <summary>
    /// 업그레이드 버튼 클릭시
    /// </summary>
    void ClicKUpGrade()
    {
        if(m_objPopup != null)
        {
            return;
        }

        // The upgrade button is active only on the CHARACTER tab, so selectID here is a character
        // id.
        CharacterTableData mData = Character_Table.Getins.pDic[selectID];               //선택한 ID 캐릭터 정보
        CChacter pCat = Utillity.GetCat(selectID);
        // A cat not owned has nothing to upgrade, and one at the level table's last level (the
        // lobby's cap) goes no higher, so no gold is taken.
        if (mData.type != eCHARACTER_TYPE.PLAYER && (pCat == null || pCat.Level >= Level_Table.Getins.pDic[Level_Table.Getins.pDic.Count].Level))
        {
            return;
        }
        
        //돈이 없는 경우
        if (MainSystem.m_pAcount.money < INI.m_iCatGrade)
        {
            ClickPopup();
            return;
        }

        MainSystem.m_pAcount.money -= INI.m_iCatGrade;

        if (mData.type == eCHARACTER_TYPE.PLAYER)                       //캐릭터가
        {
            MainSystem.m_pAcount.m_pPlayerCharacter.Level++;         //캐릭터 LEVEL UP
        }
        else
        {
            //ID 일치하는 CAT 찾아서 레벨 갱신
            for (int i = 0; i < MainSystem.m_pAcount.m_ListCats.Count; i++)
            {
                // The loop doesn't stop at the first match, so every owned entry with this id
                // gains a level.
                if(MainSystem.m_pAcount.m_ListCats[i].ID == mData.Id)
                {
                    MainSystem.m_pAcount.m_ListCats[i].Level++;
                }
            }
        }

        UpdateMoney();

        // Calling ClickBtn with no argument refreshes the level label and model for the same
        // selection, without the purchase branch.
        ClickBtn();
    }

    /// <summary>
    /// 돈 없을시 나오는 팝업
    /// </summary>
    void ClickPopup(GameObject _obj = null)
    {
        // ClickPopup toggles the popup. The money checks call it with null to create the popup,
        // and its LackCost button calls it back with the popup, which destroys it. Setting the
        // field back to null lifts the blocks in LoadTab and ClicKUpGrade.
        if (_obj == null)
        {
            m_objPopup = (GameObject)Instantiate(Resources.Load("UI/UI_Inven_Popup"));
            m_objPopup.name = "m_objPopup";
            GameObject objButton = m_objPopup.transform.FindChild("LackCost").gameObject;
            Utillity.SetBtnEvent(objButton, new EventDelegate(this, "ClickPopup"), m_objPopup);

            UILabel label;
            label = m_objPopup.transform.FindChild("BackGround/Title").GetComponent<UILabel>();
            // Strings 103 and 104 are the popup's title and body text.
            label.text = UI_Table.GetIns.GetString(103);
            label = m_objPopup.transform.FindChild("BackGround/Text").GetComponent<UILabel>();
            label.text = UI_Table.GetIns.GetString(104);

        }
        else
        {
            Destroy(m_objPopup);
            m_objPopup = null;
        }
    }
    #endregion

    #region 연출

    public void Open()
    {
        StartCoroutine(OpenAnim());
    }
    IEnumerator OpenAnim()
    {
        // Waits for the length of the last frame's deltaTime, so Load runs about one frame after
        // Open.
        yield return new WaitForSeconds(Time.deltaTime);
        Load();
    }
    #endregion

    /// <summary>
    /// 가지고있는돈 갱신
    /// </summary>
    void UpdateMoney()
    {
        UILabel label;
        //돈 갱신
        label = m_objUI.transform.FindChild("Inven/Gold/Label").GetComponent<UILabel>();
        // Shows the account balance as plain digits. It is called after each purchase or upgrade.
        label.text = MainSystem.m_pAcount.money.ToString();
    }
}
