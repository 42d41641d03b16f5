/*
 * Shows stage buttons for one of five area tabs, with stars earned from best times, and lets the
 * player enter a bought stage or buy the next one. Open wires the tabs, the Return button and tab
 * 0, then CreateItem rebuilds the grid of up to twenty stages for a tab. ClickMap either sets
 * MainSystem.m_iSelectSceneID and passes the chosen item to the callback from Open, or shows a
 * purchase or notice popup; ClickBuyStage spends the money, saves the account and reopens the
 * screen. Close passes null to the same callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// StageSelect 화면
/// </summary>
public class UI_Popup_StageSelect : MonoBehaviour
{
    GameObject m_UIMain;
    CBObjectFunc m_pReturnCallBack;
    /// <summary>
    /// Stage items built by CreateItem; destroyed on each rebuild and in Close.
    /// </summary>
    List<GameObject> m_ListScroll = new List<GameObject>();
    List<GameObject> m_ListBtn = new List<GameObject>();

    void Awake()
    {

    }
    public void Open(CBObjectFunc _collback)
    {
        // Cleared first because Open runs again after a purchase and would otherwise add the five
        // tabs twice.
        m_ListBtn.Clear();

        Debug.Log(SceneManager.GetActiveScene().name);
        // The back button is registered in every scene but the main scene.
        if (SceneManager.GetActiveScene().name != INI._sMainScene)
        {
            UI_BackBtn.getInstance.Open(gameObject);     
        }

        m_pReturnCallBack = _collback;

        m_UIMain = transform.FindChild("Select").gameObject;
        m_UIMain.SetActive(true);

        GameObject renderbtn = null;

        for (int i = 0; i < 5; ++i)
        {
            renderbtn = m_UIMain.transform.FindChild("Btn/" + i.ToString()).gameObject;

            Utillity.SetBtnEvent(renderbtn, new EventDelegate(this, "CreateItem"), renderbtn);

            m_ListBtn.Add(renderbtn);
        }

        // Every open starts on tab 0, including the reopen after a purchase.
        CreateItem(m_UIMain.transform.FindChild("Btn/0").gameObject);

        renderbtn = m_UIMain.transform.FindChild("Return").gameObject;

        Utillity.SetBtnEvent(renderbtn, new EventDelegate(this, "Close"), null);
    }

    void CreateItem(GameObject _obj)
    {
        // The tab's name is its area index, 0 to 4.
        int area = int.Parse( _obj.name );

        Debug.Log("CreateItem" + _obj.name);

        for (int j = 0; j < m_ListScroll.Count; ++j)
        {
            Destroy(m_ListScroll[j]);
        }
        m_ListScroll.Clear();

        for ( int i = 0; i < m_ListBtn.Count; ++i )
        {
            UISprite sprite = m_ListBtn[i].GetComponent<UISprite>();
            UIButton button = m_ListBtn[i].GetComponent<UIButton>();

            sprite.spriteName = "UI_TAB-MENU_OFF";

            button.normalSprite = "UI_TAB-MENU_OFF";

            if (m_ListBtn[i] == _obj)
            {
                sprite.spriteName = "UI_TAB-MENU_ON";

                button.normalSprite = "UI_TAB-MENU_ON";
            }

        }

        // Stages are chosen by their position in pDic's enumeration, not by StageId: area 2 takes
        // positions 40 to 59.
        int iBaseID = int.Parse(_obj.name) * 20;
        int iMaxID = iBaseID + 20;

        GameObject renderItem = m_UIMain.transform.FindChild("Scroll/ScrollView/Res").gameObject;
        GameObject scrollView = m_UIMain.transform.FindChild("Scroll/ScrollView").gameObject;

        renderItem.SetActive(false);

        int idOrder = 0;

        int count = 0;
        foreach (StageTableData stage in Stage_Table.Getins.pDic.Values)
        {
            if (idOrder >= iBaseID && idOrder < iMaxID)
            {
                float Besttime = MainSystem.m_pAcount.m_pListStageClear[stage.StageId].BestTime;

                int stars = 0;
                // Zero best time means never cleared; a smaller time earns more stars, with
                // timeRate[0] as the 2-star limit and timeRate[1] as the 1-star limit.
                if (Besttime == 0)
                {
                    stars = 0;
                }
                else if (Besttime < stage.RewardTime)
                {
                    // For example, RewardTime 60 and best time 45 gives 3; a best time not under
                    // RewardTime times timeRate[1] keeps 0, the same as never cleared.
                    stars = 3;
                }
                else if (Besttime < stage.RewardTime * INI.timeRate[0])
                {
                    stars = 2;
                }
                else if (Besttime < stage.RewardTime * INI.timeRate[1])
                {
                    stars = 1;
                }

                GameObject item = GameObject.Instantiate(renderItem);
                item.SetActive(true);

                Debug.Log(stars);
                for (int i = 0; i < 3; ++i)
                {
                    GameObject star = item.transform.FindChild("Star" + i).gameObject;
                    star.SetActive(false);

                    if (stars != 0)
                    {
                        // Star i shows when i is below stars, so 2 stars lights Star0 and Star1.
                        if (stars - 1 >= i)
                        {
                            star.SetActive(true);
                        }
                    }
                }

                item.transform.FindChild("Label").GetComponent<UILabel>().text = stage.StageId.ToString();
                item.name = stage.StageId.ToString();

                // Five columns 200 apart and rows 178 apart: the item with count 7 sits at column
                // 2, row 1, at (33, 98).
                float posX = -367.0f + 200.0f * (count % 5);
                float posY = 276.0f - 178.0f * (count / 5);
                item.transform.parent = scrollView.transform;
                item.transform.localPosition = new Vector3(posX, posY, 0);
                item.transform.localScale = Vector3.one;

                m_ListScroll.Add(item);
                // count is raised before the frame choice below, so count > 10 picks the 11th item
                // onward.
                ++count;

                // Bought stages get one frame; unbought items get a second frame for the first ten
                // and a third from the 11th on.
                if (MainSystem.m_pAcount.m_pListStageClear[stage.StageId].Buy)
                    item.GetComponent<UISprite>().spriteName = "UI_FRAME_R20IS8S3_275787";
                else if (count > 10)
                    item.GetComponent<UISprite>().spriteName = "UI_FRAME_R20IS10S3_EB96AB";
                else
                    item.GetComponent<UISprite>().spriteName = "UI_FRAME_R20IS10S3_93B5DB";

                Utillity.SetBtnEvent(item, new EventDelegate(this, "ClickMap"), item);
            }
            ++idOrder;
        }

        m_UIMain.transform.FindChild("Label0").GetComponent<UILabel>().text = "Area" + (area + 1).ToString();

        UILabel label1 = m_UIMain.transform.FindChild("Label1").GetComponent<UILabel>();

        m_UIMain.transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "UI_MAP_0" + (area + 1).ToString();
        // The map type is read from the stage keyed iBaseID + 1, e.g. 21 for area 1; a type not
        // listed here leaves Label1 unchanged.
        switch (Stage_Table.Getins.pDic[iBaseID + 1].mapType)
        {
            case "CITY":
                label1.text = UI_Table.GetIns.GetString(637);
                break;
            case "MOUNTAIN":
                label1.text = UI_Table.GetIns.GetString(638);
                break;
            case "HILL":
                label1.text = UI_Table.GetIns.GetString(639);
                break;
            case "COAST":
                label1.text = UI_Table.GetIns.GetString(640);
                break;
            case "SEA":
                label1.text = UI_Table.GetIns.GetString(641);
                break;
        }
    }

    void Close()
    {
        for (int j = 0; j < m_ListScroll.Count; ++j)
        {
            Destroy(m_ListScroll[j]);
        }
        m_ListScroll.Clear();

        m_UIMain.SetActive(false);
        // null tells the callback the screen was closed, whereas ClickMap passes the chosen item.
        m_pReturnCallBack(null);
    }

    void ClickMap(GameObject _obj)
    {
        int StageId = int.Parse(_obj.name);

        // Debug mode lets any stage be entered without buying it.
        if (MainSystem.m_pAcount.m_pListStageClear[StageId].Buy || INI.m_bDubugMode)
        {
            Debug.Log("ClickMap:" + _obj.name);

            MainSystem.m_iSelectSceneID = int.Parse(_obj.name);
            m_pReturnCallBack(_obj);
        }
        else
        {
            if (Stage_Table.Getins.pDic[StageId].OpenPrice <= MainSystem.m_pAcount.money )
            {
                int prevId = 0;
                // prevId ends at the last bought stage of the leading run of bought stages in
                // enumeration order; the first unbought one stops the scan.
                foreach (StageData sd in MainSystem.m_pAcount.m_pListStageClear.Values)
                {
                    if (sd.Buy)
                        prevId = sd.StageId;
                    else
                        break;
                }

                // Only the stage right after that run can be bought, and only once the last bought
                // stage has a nonzero best time: with 1 to 3 bought and 3 cleared, 4 gets the
                // Yes/No popup and 5 the notice popup.
                if (StageId == prevId + 1 && MainSystem.m_pAcount.m_pListStageClear[prevId].BestTime != 0)
                {
                    GameObject popup = GameObject.Instantiate(Resources.Load("UI/UI_Popup_TwoBtn")) as GameObject;
                    // Naming the popup after the stage lets ClickBuyStage parse the ID back.
                    popup.name = _obj.name;
                    popup.transform.position = new Vector3(100, 0, 0);

                    GameObject openbtn = popup.transform.FindChild("PopupImg/YesBtn").gameObject;
                    Utillity.SetBtnEvent(openbtn, new EventDelegate(this, "ClickBuyStage"), popup);

                    openbtn = popup.transform.FindChild("PopupImg/NoBtn").gameObject;
                    Utillity.SetBtnEvent(openbtn, new EventDelegate(this, "ClosePopup"), popup);

                    UILabel label = popup.transform.FindChild("PopupImg/MainText/Text").GetComponent<UILabel>();
                    label.text = UI_Table.GetIns.GetString(651);

                }
                else
                {
                    GameObject popup = GameObject.Instantiate(Resources.Load("UI/UI_Popup_OneBtn")) as GameObject;
                    popup.name = _obj.name;
                    popup.transform.position = new Vector3(100, 0, 0);

                    GameObject openbtn = popup.transform.FindChild("PopupImg/YesBtn").gameObject;
                    Utillity.SetBtnEvent(openbtn, new EventDelegate(this, "ClosePopup"), popup);

                    UILabel label = popup.transform.FindChild("PopupImg/MainText/Text").GetComponent<UILabel>();
                    label.text = UI_Table.GetIns.GetString(652);
                }

               

            }
            else
            {
                // Not enough money: a one-button notice.
                GameObject popup = GameObject.Instantiate(Resources.Load("UI/UI_Popup_OneBtn")) as GameObject;
                popup.name = _obj.name;
                popup.transform.position = new Vector3(100, 0, 0);

                GameObject openbtn = popup.transform.FindChild("PopupImg/YesBtn").gameObject;
                Utillity.SetBtnEvent(openbtn, new EventDelegate(this, "ClosePopup"), popup);

                UILabel label = popup.transform.FindChild("PopupImg/MainText/Text").GetComponent<UILabel>();

                label.text = UI_Table.GetIns.GetString(115);
            }
        }
    }

    void ClickBuyStage(GameObject _obj)
    {
        int StageId = int.Parse(_obj.name);

        // The price is taken and the stage marked bought before saving, so both changes are
        // written together.
        MainSystem.m_pAcount.money -= Stage_Table.Getins.pDic[StageId].OpenPrice;
        MainSystem.m_pAcount.m_pListStageClear[StageId].Buy = true;

        Destroy(_obj);
        Utillity.SaveAcount();

        // Reopening rebuilds the grid so the new frame shows, going back to tab 0.
        Open(m_pReturnCallBack);
    }

    void ClosePopup(GameObject _obj)
    {
        // Destroys the popup handed over as the button's parameter.
        Destroy(_obj);
    }
}
