/*
 * Stage-clear result panel. Open runs Init, which copies the selected stage, the clear time and
 * the star string from MainSystem into labels and sprites, and then scales the panel in. The
 * buttons return to the main scene, replay the stage or go on to the next one. Going on to a stage
 * that has not been bought first shows a purchase popup or a one-button popup, and buying calls
 * NextStage again.
 */
using UnityEngine;

public class UI_StageClear : MonoBehaviour {

    private Manager_SceneLoad _sceneManager;
    private bool _isTouch;
    private GameObject m_objPopup;

    private int _stageNum;

    void Init()
    {
        _sceneManager   = Manager_SceneLoad.getInstance;
        _stageNum       = MainSystem.m_iSelectSceneID;

        transform.Find("Image/Text/cleartime_Text").GetComponent<UILabel>().text
            = UI_Table.GetIns.pDic[202].text[MainSystem._curLanguage];


        // Example: a clear time of 125.7 seconds truncates to 125, giving min 2 and sec 5, which
        // the padding below turns into "02:05".
        int min         = (int)MainSystem._clearTime / 60;
        int sec         = (int)MainSystem._clearTime % 60;

        string strMin   = min.ToString();
        string strSec   = sec.ToString();

        if (min < 10)    
            strMin = '0' + min.ToString();        
        if (sec < 10)    
            strSec = '0' + sec.ToString();
        
       
        transform.Find("Image/Text/Time").GetComponent<UILabel>().text =
            strMin + ':' + strSec;


        var starSpr = transform.Find("Image/Stars").GetComponentsInChildren<UISprite>();
        
        // Needs at least three characters in _sStar and three star sprites; a '★' at position i
        // lights star i.
        for(int i = 0; i < 3; i++)
        {
            if (MainSystem._sStar[i] == '★')
                starSpr[i].spriteName   = "UI_ICON_STAR_ON";
            else
                starSpr[i].spriteName   = "UI_ICON_STAR_OFF";
        }
    }

    #region Active
    public void Open()
    {
        Init();

        UIEffect.getInstance.OpenScaling(this.gameObject);
    }
    #endregion

    #region OnClick
    public void ReturnMain()
    {

        if( !_isTouch )
        {
            _isTouch = true;
            Manager_Sound.getInstance.PlaySFX(21);
            MainSystem._stageClear  = false;
            _sceneManager.SceneLoadAsync(INI._sMainScene, UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }
    public void Replay()
    {

        if( !_isTouch )
        {
            _isTouch = true;
            Manager_Sound.getInstance.PlaySFX(21);
            MainSystem.m_iSelectSceneID = _stageNum;
            // The field scene name is the prefix plus the stage number, so stage 3 gives
            // _sFieldScene followed by "3"; the battle scene is then queued to load additively.
            _sceneManager.SceneLoadAsync(INI._sFieldScene+_stageNum, UnityEngine.SceneManagement.LoadSceneMode.Single);
            _sceneManager.setNextLoad(INI._sBattleScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            MainSystem._stageClear = false; 
        }
    }
    public void NextStage()
    {
        int iNextStage              = _stageNum + 1;
        // The selected stage changes before any check, so it already points at the next stage even
        // when this method returns early.
        MainSystem.m_iSelectSceneID = iNextStage;

        if (MainSystem.m_pAcount.m_pListStageClear.ContainsKey(iNextStage))
        {
            if (MainSystem.m_pAcount.m_pListStageClear[iNextStage].Buy == false)
            {
                // Example: with 500 money and an OpenPrice of 300, the two-button purchase popup
                // appears; with 200 money, the one-button popup shows string 115 instead.
                if (MainSystem.m_pAcount.money >= Stage_Table.Getins.pDic[iNextStage].OpenPrice)
                {
                    var popup       = Instantiate(Resources.Load("UI/UI_Popup_TwoBtn")) as GameObject;
                    // The popup is named after the stage id so that ClickBuyPopup can parse it
                    // back from the object passed to the button event.
                    popup.name      = iNextStage.ToString();
                    popup.transform.position = Vector3.zero;

                    GameObject go       = popup.transform.FindChild("PopupImg/YesBtn").gameObject;
                    Utillity.SetBtnEvent(go, new EventDelegate(this, "ClickBuyPopup"), popup);
                    go                  = popup.transform.FindChild("PopupImg/NoBtn").gameObject;
                    Utillity.SetBtnEvent(go, new EventDelegate(this, "ClickClosePopup"), popup);

                    UILabel popupText   = popup.transform.FindChild("PopupImg/MainText/Text")
                                                            .GetComponent<UILabel>();
                    popupText.text      = UI_Table.GetIns.GetString(651);

                    m_objPopup          = popup;
                }
                else
                {
                    var popup       = Instantiate(Resources.Load("UI/UI_Popup_OneBtn")) as GameObject;
                    popup.name      = iNextStage.ToString();
                    popup.transform.position = Vector3.zero;

                    GameObject go       = popup.transform.FindChild("PopupImg/YesBtn").gameObject;
                    Utillity.SetBtnEvent(go, new EventDelegate(this, "ClickClosePopup"), popup);

                    UILabel popupText   = popup.transform.FindChild("PopupImg/MainText/Text")
                                                            .GetComponent<UILabel>();
                    popupText.text      = UI_Table.GetIns.GetString(115);

                    m_objPopup          = popup;
                }
                return;
            }
        }
        else
            return;

        // Reached only when the next stage exists and has been bought; it then loads that stage
        // the same way Replay does.
        if( !_isTouch)
        {
            _isTouch = true;
            Manager_Sound.getInstance.PlaySFX(21);

            MainSystem.m_iSelectSceneID = _stageNum + 1;
            _sceneManager.SceneLoadAsync( INI._sFieldScene + (_stageNum + 1), UnityEngine.SceneManagement.LoadSceneMode.Single);
            _sceneManager.setNextLoad( INI._sBattleScene, UnityEngine.SceneManagement.LoadSceneMode.Additive);

            MainSystem._stageClear = false;
        }
    }

    void ClickBuyPopup(GameObject obj)
    {
        // Deducts the price, marks the stage as bought and saves before calling NextStage, which
        // now passes the Buy check and starts the load; the popup is then destroyed through
        // m_objPopup.
        int stageId     = int.Parse(obj.name);
        MainSystem.m_pAcount.money  -= Stage_Table.Getins.pDic[stageId].OpenPrice;
        MainSystem.m_pAcount.m_pListStageClear[stageId].Buy = true;
        Utillity.SaveAcount();
        NextStage();
        Destroy(m_objPopup);
    }
    void ClickClosePopup(GameObject obj)
    {
        Destroy(m_objPopup);
    }
    #endregion
}
