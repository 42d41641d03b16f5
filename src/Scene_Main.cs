/*
 * Runs the lobby scene: at start it gathers nine switchable panels, binds button events to handler
 * methods by name, builds a cat shop strip and spawns a wandering model for each owned cat.
 * ChangeMainPanel is the hub that every handler uses to show one panel and hide the rest, and it
 * refreshes the money and button labels each time. Buying and upgrading go from a shop icon to a
 * detail panel and then to popups, then change MainSystem.m_pAcount and save it. The Book, Inven
 * and Info pages share m_ScrollObj, and m_objPopup tracks the last popup so later actions can
 * destroy it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Scene_Main : MonoBehaviour
{
	/// <summary>
	/// Model that gets the mask equipped in Start when the inventory holds item 1001.
	/// </summary>
	public GameObject m_pPlayer;

	public GameObject m_UILobby;
	public GameObject m_UICatInfo;
	public GameObject m_UICatSelect;
	public GameObject m_UIStageSelect;

	/// <summary>
	/// Panels that ChangeMainPanel switches between, matched by GameObject name: six lobby children
	/// followed by the three popup roots.
	/// </summary>
	private List<GameObject> m_ListMainPanel;
	/// <summary>
	/// Shop icons built by CreateCatItem; kept so the strip can be destroyed and rebuilt after a
	/// purchase.
	/// </summary>
	private List<GameObject> m_ListCatButton;
	/// <summary>
	/// Cloned entries of whichever page Book, Inven or Info last built; each of those pages
	/// destroys them before filling it again.
	/// </summary>
	private List<GameObject> m_ScrollObj;

	/// <summary>
	/// Spawned lobby models, one per owned cat, added by CreateField.
	/// </summary>
	private List<GameObject> m_ListFieldCat;

	/// <summary>
	/// Box whose position and scale bound both the random spawn point and the movement given to
	/// Main_MoveController.
	/// </summary>
	public GameObject m_colMoveRange;
	/// <summary>
	/// Last popup created by ClickUpgradeAndBuy, destroyed when another cat is clicked or the quit
	/// prompt opens.
	/// </summary>
	private GameObject m_objPopup;


	/// <summary>
	/// The lists are created here because Awake runs before Start, and Start fills them straight
	/// away.
	/// </summary>
	void Awake()
	{
		m_ListMainPanel = new List<GameObject> ();
		m_ListCatButton = new List<GameObject> ();
		m_ScrollObj = new List<GameObject> ();
		m_ListFieldCat = new List<GameObject> ();
	}

	void Start ()
	{
		// Fades the black cover out over half a second as the scene opens.
		UI_Fade.getInstance.FadeOut (0.5f, Color.black);

		GameObject temp = null;

		// Registration order does not matter, because ChangeMainPanel matches panels by name. The
		// names must be unique, or several panels would be shown together.
		m_ListMainPanel.Add (m_UILobby.transform.FindChild ("Quit").gameObject);
		m_ListMainPanel.Add (m_UILobby.transform.FindChild ("Inven").gameObject);
		m_ListMainPanel.Add (m_UILobby.transform.FindChild ("Info").gameObject);
		m_ListMainPanel.Add (m_UILobby.transform.FindChild ("Option").gameObject);
		m_ListMainPanel.Add (m_UILobby.transform.FindChild ("Book").gameObject);
		m_ListMainPanel.Add (m_UILobby.transform.FindChild ("Trans").gameObject);
		
		m_ListMainPanel.Add (m_UICatInfo);
		m_ListMainPanel.Add (m_UICatSelect);
		m_ListMainPanel.Add (m_UIStageSelect);
		
		
		// The cat select popup is initialised before any panel switching, while it is still in its
		// scene state.
		m_UICatSelect.GetComponent<UI_Popup_CatSelect>().Init();
		//@@Main Btn Event
		temp = m_UILobby.transform.FindChild ("Main/Btn/Book").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickMainPanel"), temp);
		temp = m_UILobby.transform.FindChild ("Main/Btn/Inven").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickMainPanel"), temp);
		temp = m_UILobby.transform.FindChild ("Main/Btn/Info").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickMainPanel"), temp);
		temp = m_UILobby.transform.FindChild ("Main/Btn/Start").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickMainPanel"), temp);
		temp = m_UILobby.transform.FindChild ("Main/Btn/Option").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickMainPanel"), temp);
		
		// An empty name matches no panel, so this hides all nine and leaves only the main lobby
		// view.
		ChangeMainPanel (string.Empty);
		
		
		//@@Option Btn Event
		GameObject option = m_UILobby.transform.FindChild ("Option").gameObject;
		// ClickOption also switches on the button name: Bgm, Sfx, Home, Trans, Return or Close.
		temp = option.transform.FindChild ("root/Btn/Bgm").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickOption"), temp);
		temp = option.transform.FindChild ("root/Btn/Sfx").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickOption"), temp);
		temp = option.transform.FindChild ("root/Btn/Home").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickOption"), temp);
		temp = option.transform.FindChild ("root/Btn/Trans").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickOption"), temp);
		temp = option.transform.FindChild ("root/Btn/Return").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickOption"), temp);
		
		temp = option.transform.FindChild ("root/Btn/Close").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickOption"), temp);
		
		
		//@@Trans Panel Btn Event
		for (int index = 0; index < System.Enum.GetNames(typeof(Language)).Length; ++index)
		{
			// Casting index to Language assumes the enum values run from 0 without gaps. Each enum
			// name must also have a child button of the same name, or FindChild returns null and
			// this line throws.
			temp = m_UILobby.transform.FindChild ("Trans/root/Btn/" + ((Language)index).ToString ()).gameObject;
			Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickTrans"), temp);
		}
		
		temp = m_UILobby.transform.FindChild ("Trans/root/Btn/Return").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickTrans"), temp);
		
		
		// Builds the shop strip before the close buttons are wired; it does not depend on them.
		CreateCatItem ();
		
		//@@SetEvent Close Panel
		temp = m_UICatInfo.transform.FindChild ("Detail/Close").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "CloseCatInfo"), temp);
		
		temp = m_UILobby.transform.FindChild ("Inven/Return").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "CloseCatInfo"), temp);
		
		temp = m_UILobby.transform.FindChild ("Book/Return").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "CloseCatInfo"), temp);
		
		
		//@@Quit Procedure
		temp = m_UILobby.transform.FindChild ("Quit/PopupImg/YesBtn").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickQuit"), temp);
		
		temp = m_UILobby.transform.FindChild ("Quit/PopupImg/NoBtn").gameObject;
		Utillity.SetBtnEvent (temp, new EventDelegate (this, "ClickQuit"), temp);
		
		UpdateInfomation ();
			
		// One wandering model is spawned for every cat already owned, in account order.
		for (int index = 0; index < MainSystem.m_pAcount.m_ListCats.Count; ++index)
		{
			CreateField(MainSystem.m_pAcount.m_ListCats[index].ID);
		}

		// Only the first matching item matters, so the loop stops at it.
		foreach (ItemData item in MainSystem.m_pAcount.m_pListItem)
		{
			if( item.Id == 1001 )
			{
				Utillity.EquipItems( m_pPlayer ,eEQUIP_ITEM.MASK );
				break;
			}
		}
	}
	/// <summary>
	/// Writes the account's money and four lobby button labels. ChangeMainPanel calls this on every
	/// switch, so any money change shows after the next switch or an explicit call.
	/// </summary>
	void UpdateInfomation()
	{
		m_UILobby.transform.FindChild ("Main/Money/Label").GetComponent<UILabel> ().text = MainSystem.m_pAcount.money.ToString ();
		
		m_UILobby.transform.FindChild ("Main/Btn/Book/Label").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (622);
		m_UILobby.transform.FindChild ("Main/Btn/Inven/Label").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (623);
		m_UILobby.transform.FindChild ("Main/Btn/Info/Label").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (624);
		m_UILobby.transform.FindChild ("Main/Btn/Start/Label").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (625);
	}
	/// <summary>
	/// Loads the cat's prefab from its table resource path and hides its L_Blue_fire child. Names
	/// the instance after the table id and places it at a random point in m_colMoveRange. For
	/// example, a range at x=0 with scale.x 10 gives an x offset in [-5, 5]; y is left at the
	/// range's own height.
	/// </summary>
	void CreateField(int _id)
	{
		CharacterTableData data = Character_Table.Getins.pDic [_id];
		GameObject temp = ( UnityEngine.GameObject)Instantiate (Resources.Load (data.ResPath));
		temp.transform.FindChild ("L_Blue_fire").gameObject.SetActive (false);
		m_ListFieldCat.Add (temp);
		
		temp.name = data.Id.ToString ();
		
		Vector3 pos = m_colMoveRange.transform.position;
		
		pos.x += Random.Range (-m_colMoveRange.transform.localScale.x / 2.0f, m_colMoveRange.transform.localScale.x / 2.0f);
		pos.z += Random.Range (-m_colMoveRange.transform.localScale.z / 2.0f, m_colMoveRange.transform.localScale.z  / 2.0f);
		temp.transform.position = pos;
		temp.AddComponent<Main_MoveController> ().Init (m_colMoveRange);
		
	}
	/// <summary>
	/// Destroys any previous buttons before rebuilding, which is what allows BuyCat to call this
	/// again.
	/// </summary>
	void CreateCatItem()
	{
		foreach( GameObject button in m_ListCatButton )
		{
			Destroy( button );
		}
		m_ListCatButton.Clear();

		GameObject totalscroll = m_UILobby.transform.FindChild ("Main/CatList/Scroll_View").gameObject;
		// The Icon child is a hidden template; only its clones are shown.
		GameObject icon = totalscroll.transform.FindChild ("Icon").gameObject;
		icon.SetActive (false);

		int index = 0;


		foreach (CharacterTableData data in Character_Table.Getins.pDic.Values)
		{
			// Only table entries of type NPC are offered in the shop.
			if (data.type != eCHARACTER_TYPE.NPC)
				continue;

			GameObject subcharicon = GameObject.Instantiate (icon);
			subcharicon.SetActive (true);
			subcharicon.transform.FindChild ("Icon").GetComponent<UISprite> ().spriteName = data.IconRes;

			GameObject lockobj = subcharicon.transform.FindChild ("Lock").gameObject;
			lockobj.SetActive (true);

			// The lock stays shown unless some owned cat has this table id. The loop does not
			// break, but a match only ever sets the lock inactive.
			for (int loop = 0; loop < MainSystem.m_pAcount.m_ListCats.Count; ++loop)
			{
				if( MainSystem.m_pAcount.m_ListCats[loop].ID == data.Id )
				{
					lockobj.SetActive( false );
				}
			}

			// The button is named by table id so handlers can recover the id with int.Parse.
			subcharicon.name = data.Id.ToString ();
			subcharicon.transform.parent = totalscroll.transform;
			subcharicon.transform.localScale = Vector3.one;
			// Icons are laid out 240 apart starting at -810, so the fourth shown entry (index 3)
			// sits at x = -90. Skipped non-NPC entries take no slot.
			subcharicon.transform.localPosition = new Vector3 (-(810) + index * 240, 0, 0);
			
			m_ListCatButton.Add (subcharicon);
			
			Utillity.SetBtnEvent (subcharicon, new EventDelegate (this, "ClickCatItem"), subcharicon);
			
			++index;

		}
		// Rebuilding can leave the scroll offset stale, so it is reset to the start.
		totalscroll.GetComponent<UIScrollView> ().ResetPosition ();

	}
    /// <summary>
    /// Called by the Yes button of the purchase popup, which ClickUpgradeAndBuy named after the cat
    /// id. Deducts the price, adds the cat at level argument 0 through Utillity.SetCat, and
    /// rebuilds the strip so the lock clears. It then destroys the popup, refreshes the money
    /// label, spawns the new model and saves. The money check happens before the popup is offered,
    /// not here.
    /// </summary>
    void BuyCat(GameObject obj)
    {
        int id = int.Parse(obj.name);

        MainSystem.m_pAcount.money -= Character_Table.Getins.pDic[id].price;
        Utillity.SetCat(id, 0);
        CreateCatItem();
        Destroy(obj);
        UpdateInfomation();
        CreateField(id);
        Utillity.SaveAcount();
    }

	/// <summary>
	/// Used by the No and single OK buttons; it destroys the popup passed in, not necessarily
	/// m_objPopup.
	/// </summary>
	void ClosePopup( GameObject obj )
	{
		Destroy (obj);
	}

	/// <summary>
	/// Opens the detail panel for the clicked shop icon. Unowned cats show stats at the table's
	/// DefaultLevel, and owned cats show stats at their own level.
	/// </summary>
	void ClickCatItem(GameObject _obj)
	{
		Debug.Log ("ClickCatItem :" + _obj.name);
		int iid = int.Parse (_obj.name);
		// Clears any leftover purchase or error popup before the detail panel opens.
		if (m_objPopup != null) {
			Destroy (m_objPopup);
		}
		
		// The returned panel is assumed non-null, so a panel named UI_Popup_LobbyCatInfo must be
		// registered.
		GameObject temp = ChangeMainPanel ("UI_Popup_LobbyCatInfo");
		
		CharacterTableData data = Character_Table.Getins.pDic [iid];
		CChacter cat = Utillity.GetCat(data.Id);
		CCharBattleInfo binfo = null;
		if( cat == null )
		{

			binfo =Utillity.BattleInfo(data.Id, data.DefaultLevel );
		}
		else
		{
			binfo = Utillity.BattleInfo( cat.ID , cat.Level);
		}

		temp.transform.FindChild ("Detail/Icon").GetComponent<UISprite> ().spriteName = data.IconRes;
		temp.transform.FindChild ("Detail/Name").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (data.NameID);
		temp.transform.FindChild ("Detail/Decription").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (data.SkillNameID);
		temp.transform.FindChild ("Detail/Decription/Label").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (633);
		
		
		temp.transform.FindChild ("Detail/Level").GetComponent<UILabel> ().text = binfo.Level.ToString ();
		temp.transform.FindChild ("Detail/Level/Label").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (632);
		
		temp.transform.FindChild ("Detail/Hp").GetComponent<UILabel> ().text = binfo.MaxHp.ToString ();
		temp.transform.FindChild ("Detail/Hp/Label").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (635);
		
		
		// Both action buttons start hidden, and exactly one is shown: Buy for an unowned cat,
		// Upgrade for an owned one.
		temp.transform.FindChild ("Detail/Btn").gameObject.SetActive (false);
		temp.transform.FindChild ("Detail/UpGradeBtn").gameObject.SetActive (false);
		if (cat == null) {
			temp.transform.FindChild ("Detail/Btn").gameObject.SetActive (true);
			temp.transform.FindChild ("Detail/Btn").GetComponent<UILabel> ().text = data.price.ToString ();
			// The shop icon, not the button, is passed as the argument, so ClickUpgradeAndBuy can
			// read the cat id from its name.
			Utillity.SetBtnEvent (temp.transform.FindChild ("Detail/Btn").gameObject, new EventDelegate (this, "ClickUpgradeAndBuy"), _obj);
		}
		else
		{
			temp.transform.FindChild("Detail/UpGradeBtn").gameObject.SetActive(true);
			temp.transform.FindChild ("Detail/UpGradeBtn/Label").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (642);
			// The Level_Table entry keyed by the table's Count is treated as the top level, which
			// assumes keys run 1..Count. At or above it, the cost reads "0" and the coin icon is
			// hidden.
			if( cat.Level >=  Level_Table.Getins.pDic[Level_Table.Getins.pDic.Count].Level)
			{
				temp.transform.FindChild ("Detail/UpGradeBtn").GetComponent<UILabel> ().text = "0";
				temp.transform.FindChild ("Detail/UpGradeBtn/Icon").gameObject.SetActive (false);
			}
			else
			{
				// The next level's price is shown. For example, a level 3 cat shows the money of
				// level entry 4.
				temp.transform.FindChild ("Detail/UpGradeBtn").GetComponent<UILabel> ().text = Level_Table.Getins.GetLevel (binfo.Level + 1).money.ToString ();
				temp.transform.FindChild ("Detail/UpGradeBtn/Icon").gameObject.SetActive (true);
			}

			Utillity.SetBtnEvent( temp.transform.FindChild ("Detail/UpGradeBtn").gameObject, new EventDelegate (this, "ClickUpgradeAndBuy"), _obj);
		}

    }

    /// <summary>
    /// Handles both the Buy and the Upgrade button: it first returns to the lobby, then acts on
    /// whether the account owns the cat.
    /// </summary>
    void ClickUpgradeAndBuy(GameObject _obj)
    {
        int id = int.Parse(_obj.name);
        ChangeMainPanel(string.Empty);
        CChacter cat = Utillity.GetCat(id);
        if (cat == null)
        {
            // With enough money a two-button confirm popup appears, and Yes calls BuyCat;
            // otherwise a one-button notice appears. Either popup is named with the cat id, which
            // BuyCat parses.
            if (MainSystem.m_pAcount.money >= Character_Table.Getins.pDic[id].price)
            { 
                GameObject popup = ( UnityEngine.GameObject)Instantiate (Resources.Load ("UI/UI_Popup_TwoBtn"));
                popup.name = _obj.name;
                popup.transform.position = m_UILobby.transform.position;
                GameObject btn = popup.transform.FindChild ("PopupImg/YesBtn").gameObject;
                Utillity.SetBtnEvent (btn, new EventDelegate (this, "BuyCat"), popup);
                
                btn = popup.transform.FindChild ("PopupImg/NoBtn").gameObject;
                Utillity.SetBtnEvent (btn, new EventDelegate (this, "ClosePopup"), popup);
                
                UILabel maintext = popup.transform.FindChild ("PopupImg/MainText/Text").GetComponent<UILabel> ();
                maintext.text = UI_Table.GetIns.GetString (114);
                m_objPopup = popup;
            } else
            {
                
                GameObject popup = ( UnityEngine.GameObject)Instantiate (Resources.Load ("UI/UI_Popup_OneBtn"));
                popup.name = _obj.name;
                popup.transform.position = m_UILobby.transform.position;
                GameObject btn = popup.transform.FindChild ("PopupImg/YesBtn").gameObject;
                Utillity.SetBtnEvent (btn, new EventDelegate (this, "ClosePopup"), popup);
                
                UILabel maintext = popup.transform.FindChild ("PopupImg/MainText/Text").GetComponent<UILabel> ();
                maintext.text = UI_Table.GetIns.GetString (115);
                m_objPopup = popup;
            }

			return;
		}

		// A cat at the top level ignores the click with no feedback.
		if (Level_Table.Getins.pDic [Level_Table.Getins.pDic.Count].Level <= cat.Level)
						return;
		// The cost is that of the next level. Upgrading from level 3 charges entry 4's money,
		// raises Level to 4 and saves. The money label is refreshed directly because no panel
		// switch follows.
		int money = Level_Table.Getins.pDic [cat.Level + 1].money;
		if (money <= MainSystem.m_pAcount.money) {
						cat.Level++;
						MainSystem.m_pAcount.money -= money;
						UpdateInfomation ();
						Utillity.SaveAcount ();
				} else {
						GameObject popup = ( UnityEngine.GameObject)Instantiate (Resources.Load ("UI/UI_Popup_OneBtn"));
						popup.name = _obj.name;
						popup.transform.position = m_UILobby.transform.position;
						GameObject btn = popup.transform.FindChild ("PopupImg/YesBtn").gameObject;
						Utillity.SetBtnEvent (btn, new EventDelegate (this, "ClosePopup"), popup);
						
						UILabel maintext = popup.transform.FindChild ("PopupImg/MainText/Text").GetComponent<UILabel> ();
						maintext.text = UI_Table.GetIns.GetString (115);
						m_objPopup = popup;
				}

    }
	/// <summary>
	/// Activates every registered panel whose name equals _panelName and deactivates all others. It
	/// returns the last match, or null when nothing matches, as with string.Empty. The money and
	/// labels are refreshed on every call.
	/// </summary>
	GameObject ChangeMainPanel(string _panelName)
	{
		Debug.Log ("CHangeMainPanel :" + _panelName);
		GameObject obj = null;
		for (int index = 0; index < m_ListMainPanel.Count; ++index)
		{
			if (m_ListMainPanel [index].name == _panelName)
			{
				m_ListMainPanel [index].SetActive (true);
				obj = m_ListMainPanel [index];
			}
			else
			{
				m_ListMainPanel [index].SetActive (false);
			}
		}
		UpdateInfomation ();
		return obj;
	}

	/// <summary>
	/// Escape is polled each frame and toggles the quit prompt.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
		{
			CloseGame ();
		}
	}
	/// <summary>
	/// Destroys any open popup first, so the quit prompt is never left behind one.
	/// </summary>
	void CloseGame()
	{
		if (m_objPopup != null) {
						Destroy (m_objPopup);
				}
		ClickMainPanel (m_UILobby.transform.FindChild ("Quit").gameObject);
	}
	/// <summary>
	/// Dispatches on the name of the button or panel passed in. Book, Inven and Info rebuild their
	/// scroll pages from the account, Start opens stage select, Option syncs the sound toggles, and
	/// Quit toggles the quit prompt.
	/// </summary>
	void ClickMainPanel(GameObject _btn)
	{
		Debug.Log (_btn.name);
		
		
		switch (_btn.name)
		{
		case "Book":
		{
			foreach( GameObject obj in m_ScrollObj )
			{
				Destroy( obj );
			}
			m_ScrollObj.Clear();
			
			// The lobby child named like the button is the page being shown.
			GameObject main = ChangeMainPanel(_btn.name);
			GameObject icon = main.transform.FindChild("root/ScrollRoot/Scroll_View/Icon").gameObject;
			icon.SetActive(false);
			GameObject scrollview = main.transform.FindChild("root/ScrollRoot/Scroll_View").gameObject;
			for (int index = 0; index < MainSystem.m_pAcount.m_ListCats.Count; ++index)
			{
				CChacter cat = MainSystem.m_pAcount.m_ListCats[index];
				CharacterTableData data = Character_Table.Getins.pDic[cat.ID];
				GameObject subicon = Instantiate(icon);
				subicon.SetActive(true);
				subicon.transform.parent = scrollview.transform;
				subicon.name = data.Id.ToString();
				subicon.transform.localScale = Vector3.one;
				// Eight icons per row, 220 apart. The tenth cat (index 9) lands at x = -765 + 220
				// = -545 and y = 106 - 220 = -114.
				float xpos = -765f + 220f * (index % 8);
				float ypos = 106f - 220 * (index / 8);
				
				subicon.transform.localPosition = new Vector3(xpos, ypos, 0);
				Utillity.SetBtnEvent(subicon, new EventDelegate(this, "ClickBookItem"), subicon);
				
				
				subicon.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = data.IconRes;
				m_ScrollObj.Add(subicon);
				
			}
			scrollview.GetComponent<UIScrollView>().ResetPosition();
			// Selects the first entry so the detail side is filled. With no cats, null clears the
			// fields instead.
			if( m_ScrollObj.Count > 0 )
			{
				ClickBookItem(m_ScrollObj[0]);
			}
			else
			{
				ClickBookItem(null);
			}
			break;
		}
		case "Inven":
		{
			foreach( GameObject obj in m_ScrollObj )
			{
				Destroy( obj );
			}
			m_ScrollObj.Clear();
			
			GameObject main = ChangeMainPanel(_btn.name);
			
			GameObject icon = main.transform.FindChild("root/ScrollRoot/Scroll_View/Icon").gameObject;
			icon.SetActive(false);
			
			GameObject scrollview = main.transform.FindChild("root/ScrollRoot/Scroll_View").gameObject;
			// Each inventory entry needs a matching Item_Table id, or the dictionary lookup
			// throws.
			for (int index = 0; index < MainSystem.m_pAcount.m_pListItem.Count; ++index)
			{
				int id = MainSystem.m_pAcount.m_pListItem[index].Id;
				ItemTableData data = Item_Table.Getins.pDic[id];
				GameObject subicon = Instantiate(icon);
				subicon.SetActive(true);
				subicon.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = data.iConRes;
				subicon.transform.parent = scrollview.transform;
				subicon.name = data.Id.ToString();
				subicon.transform.localScale = Vector3.one;
				// Five items per row. Index 7 gives x = -435 + 440 = 5 and y = 104 - 200 = -96,
				// using integer division for the row.
				float xpos = -(435) + 220f * (index % 5);
				float ypos = 104 - 200 * (index / 5);
				
				subicon.transform.localPosition = new Vector3(xpos, ypos, 0);
				Utillity.SetBtnEvent(subicon, new EventDelegate(this, "ClickInvenItem"), subicon);
				
				m_ScrollObj.Add(subicon);
				
			}
			if( m_ScrollObj.Count > 0 )
			{
				ClickInvenItem(m_ScrollObj[0]);
			}
			else
			{
				ClickInvenItem(null);
			}
			break;
		}
		case "Info":
		{
			foreach( GameObject obj in m_ScrollObj )
			{
				Destroy( obj );
			}
			m_ScrollObj.Clear();
			
			GameObject main = ChangeMainPanel(_btn.name);
			GameObject scrollview = main.transform.FindChild("ScrollRoot/Scroll_View").gameObject;
			GameObject subinfo = main.transform.FindChild("ScrollRoot/Scroll_View/Res").gameObject;
			subinfo.SetActive(false);
			// Builds five area cards of twenty stages each. Card index covers stage keys
			// index*20+1 through index*20+20, so card 2 covers stages 41 to 60.
			for (int index = 0; index < 5; ++index)
			{
				GameObject temp = Instantiate(subinfo);
				temp.SetActive(true);

				temp.transform.parent = scrollview.transform;
				temp.transform.localScale = Vector3.one;
				// Cards sit 1700 apart horizontally: card 0 at x = -635 and card 1 at x = 1065.
				temp.transform.localPosition = new Vector3 (-(635f - (index * 1700)), 414f, 0);
				temp.name = index.ToString ();
				List<StageTableData>  stageDatas = new List<StageTableData>();
				for (int jndex = index * 20; jndex < index * 20 + 20; ++jndex)
				{
					stageDatas.Add(Stage_Table.Getins.pDic[jndex + 1]);
				}
				temp.transform.FindChild("Story0").gameObject.SetActive(false);
				temp.transform.FindChild("Story1").gameObject.SetActive(false);
				ArrayList items = new ArrayList();
				foreach (StageTableData stage in stageDatas)
				{
					// A stage whose reward list contains any 0 is skipped as a whole when
					// collecting story items.
					if(stage.StageReword.FindAll((n)=>{return n == 0;}).Count > 0)
						continue;

					List<int> item = stage.StageReword.FindAll((n)=>{return Item_Table.Getins.pDic[n].type == eITEM_TYPE.STORY;});
					items.Add(item);
				}

				int storyCount = 0;
				// At most two story slots (Story0, Story1) are filled across the whole card. Once
				// two are used, each remaining inner loop breaks at once.
				foreach (List<int> storyIds in items)
				{
					
					for (int jndex = 0; jndex < storyIds.Count; ++jndex)
					{
						if(storyCount >= 2)
							break;

						ItemTableData storyItem = Item_Table.Getins.pDic[storyIds[jndex]];
						GameObject story = temp.transform.FindChild("Story" + storyCount.ToString()).gameObject;
						story.SetActive(true);
						Debug.Log(UI_Table.GetIns.GetString(storyItem.NameID));
						story.GetComponent<UISprite>().spriteName = storyItem.iConRes;
						story.transform.FindChild("Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(storyItem.NameID);

						++storyCount;
					}
				}
				List<int> pickedCats = new List<int>();
				// With two or more owned cats, two distinct random account indices are drawn. The
				// loop ends because at least two distinct values exist, and the check needs more
				// than one cat.
				if(MainSystem.m_pAcount.m_ListCats.Count > 1)
				{

					while(pickedCats.Count < 2)
					{
						int pick = UnityEngine.Random.Range(0, MainSystem.m_pAcount.m_ListCats.Count);
						bool duplicate = false;
						foreach (int t in pickedCats) {
							if(pick==t)
								duplicate = true;
						}
						if(duplicate == false)
						{
							pickedCats.Add(pick);
						}
					}
				}
				temp.transform.FindChild("DecriptionLabel0").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(stageDatas[0].explainID);
				if(pickedCats.Count > 0)
				{
					temp.transform.FindChild("DecriptionLabel1").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(Character_Table.Getins.pDic[MainSystem.m_pAcount.m_ListCats[pickedCats[0]].ID].CharTextID);
					temp.transform.FindChild("DecriptionLabel2").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(Character_Table.Getins.pDic[MainSystem.m_pAcount.m_ListCats[pickedCats[1]].ID].CharTextID);
				}
				else
				{
					temp.transform.FindChild("DecriptionLabel1").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(stageDatas[1].explainID);
					temp.transform.FindChild("DecriptionLabel2").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(stageDatas[2].explainID);
				}
				int gold = 0;
				int fish = 0;
				// Totals the card's rewards over its twenty stages. Money-type stage rewards,
				// GoodItem and BadItem object tiles, and every Enemy_Normal or Enemy_Boss tile
				// (which adds both the enemy and boss money rewards) all count.
				for (int jndex = index * 20; jndex < index * 20 + 20; ++jndex)
				{
					StageTableData std = Stage_Table.Getins.pDic[ jndex + 1];
					foreach (int rewardId in std.StageReword)
					{
						// A reward id of 0 marks an empty slot and is skipped.
						if(rewardId == 0)
							continue;
						ItemTableData idt = Item_Table.Getins.pDic[rewardId];
						if(idt.type == eITEM_TYPE.MONEY)
						{
							if(idt.Count > 0)
								gold += idt.Count;
							else fish += idt.Count;
						}

					}
					CTiledData ctd = Tiled_Table.Getins.pDic[(jndex + 1)];
					List<CTiledObject> clist = ctd.data[eTiled_Layer.Layer_Object];
					foreach (CTiledObject tile in clist)
					{
						// Tiles whose ID has no StageCreate_Table entry are ignored.
						if(StageCreate_Table.Getins.pDic.ContainsKey(tile.ID) == false)
							continue;

						if(StageCreate_Table.Getins.pDic[tile.ID].Name =="BadItem")
							fish += Item_Table.Getins.pDic[2].Count;
						else if(StageCreate_Table.Getins.pDic[tile.ID].Name =="GoodItem")
							gold += Item_Table.Getins.pDic[1].Count;
					}

					clist = ctd.data[eTiled_Layer.Layer_Enemy];
					foreach (CTiledObject tile in clist)
					{
						if(StageCreate_Table.Getins.pDic.ContainsKey(tile.ID) == false)
							continue;
						if(StageCreate_Table.Getins.pDic[tile.ID].Name =="Enemy_Normal" || StageCreate_Table.Getins.pDic[tile.ID].Name =="Enemy_Boss")
						{
							if(std.EenmyReword != 0 && Item_Table.Getins.pDic[std.EenmyReword].type == eITEM_TYPE.MONEY)
								gold += Item_Table.Getins.pDic[std.EenmyReword].Count;

							if(std.BossReword != 0 && Item_Table.Getins.pDic[std.BossReword].type == eITEM_TYPE.MONEY)
								gold += Item_Table.Getins.pDic[std.BossReword].Count;
						}
					}

				}
				temp.transform.FindChild("Fish0/Label").GetComponent<UILabel>().text = fish.ToString();
				temp.transform.FindChild("Fish1/Label").GetComponent<UILabel>().text = gold.ToString();
				// Counts owned cats whose level differs from their table default. Cat0 shows the
				// remainder, so 6 cats with 2 upgraded display 4 and 2.
				int upgradedCount = 0;
				foreach (CChacter cat in MainSystem.m_pAcount.m_ListCats)
				{
					if( cat.Level != Character_Table.Getins.pDic[cat.ID].DefaultLevel)
					{
						++upgradedCount;
					}
				}
				temp.transform.FindChild("Cat0/Label").GetComponent<UILabel>().text = (MainSystem.m_pAcount.m_ListCats.Count - upgradedCount).ToString();
				temp.transform.FindChild("Cat1/Label").GetComponent<UILabel>().text = upgradedCount.ToString();
				// The title comes from the first stage's mapType; an unlisted type leaves the
				// title label unchanged.
				switch(stageDatas[0].mapType)
				{
				case "CITY":
					temp.transform.FindChild("Title").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(637);
					break;
				case "MOUNTAIN":
					temp.transform.FindChild("Title").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(638);
					break;
				case "HILL":
					temp.transform.FindChild("Title").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(639);
					break;
				case "COAST":
					temp.transform.FindChild("Title").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(640);
					break;
				case "SEA":
					temp.transform.FindChild("Title").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(641);
					break;
				default:
					break;
				}
				
				GameObject btn = temp.transform.FindChild("Return").gameObject;
				Utillity.SetBtnEvent(btn, new EventDelegate (this, "CloseCatInfo"), btn);
				// A stage counts as cleared for each record with its StageId and a nonzero
				// BestTime. For example, 5 of 20 sets the slider to 0.25 and the label to "5 /
				// 20".
				int clearCount = 0;
				foreach (StageTableData stage in stageDatas)
				{
					foreach (StageData record in MainSystem.m_pAcount.m_pListStageClear.Values)
					{
						if(record.StageId == stage.StageId && record.BestTime != 0)
							++clearCount;
					}
				}
				temp.transform.FindChild("Prograss").GetComponent<UISlider>().value = clearCount/(float)stageDatas.Count;
				temp.transform.FindChild("Prograss/Label").GetComponent<UILabel>().text = clearCount.ToString() + " / " + stageDatas.Count.ToString();
				// Card index 0 to 4 maps to sprites UI_MAP_01 to UI_MAP_05.
				temp.transform.FindChild("Photo").GetComponent<UISprite>().spriteName = "UI_MAP_0" + (index + 1).ToString();
				
				m_ScrollObj.Add(temp);
			}
			
			break;
		}
		case "Start":
		{
			GameObject select = ChangeMainPanel("UI_Popup_StageSelect");
			// The stage select popup reports back through CloseStageSelect.
			select.GetComponent<UI_Popup_StageSelect>().Open(new CBObjectFunc(CloseStageSelect));
			break;
		}

		case "Option":
		{
			GameObject option = ChangeMainPanel("Option");
			
			option.transform.FindChild("root/bg/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(105);
			
			// The Off markers show when the matching INI flag is false.
			option.transform.FindChild("root/Btn/Bgm/Off").gameObject.SetActive(!INI.m_bBGMPlay);
			option.transform.FindChild("root/Btn/Sfx/Off").gameObject.SetActive(!INI.m_bSFXPlay);
			
			break;
		}
		case "Quit":
		{
					GameObject quit = m_UILobby.transform.FindChild ("Quit").gameObject;
					quit.transform.FindChild ("PopupImg/MainText/Text").GetComponent<UILabel> ().text = UI_Table.GetIns.GetString (401);
				 
					TweenScale tscale = quit.transform.FindChild ("PopupImg").GetComponent<TweenScale> ();
					tscale.ResetToBeginning ();
					
					// The same entry both opens and closes the prompt: hidden means show it and
					// replay the scale tween, shown means return to the lobby.
					if (quit.activeSelf == false)
					{
							ChangeMainPanel ("Quit");
							tscale.PlayForward ();
					} else
					{
							ChangeMainPanel (string.Empty);
					}

			break;
		}
		}
	}
	
	/// <summary>
	/// Fills the inventory detail from the item whose id is the clicked entry's name. A null
	/// argument leaves every field as an empty string.
	/// </summary>
	void ClickInvenItem(GameObject _obj = null)
	{
		Debug.Log ("ClickInvenItem");
		
		string decription = string.Empty;
		string name = string.Empty;
		string iconres = string.Empty;
				
		if (_obj != null)
		{
			ItemTableData data = Item_Table.Getins.pDic[int.Parse(_obj.name)];
			iconres = data.iConRes;
			name = UI_Table.GetIns.GetString(data.NameID);
			decription = UI_Table.GetIns.GetString(data.dicid);
			iconres = data.iConRes;
		}
		GameObject inven = m_UILobby.transform.FindChild ("Inven").gameObject;
		inven.transform.FindChild ("root/Name").GetComponent<UILabel> ().text = name;
		inven.transform.FindChild ("root/Decription").GetComponent<UILabel> ().text = decription;
		inven.transform.FindChild ("root/Icon").GetComponent<UISprite> ().spriteName = iconres;
	}
	
	/// <summary>
	/// Fills the book detail for a cat id taken from the entry's name. Level and HP come from the
	/// owned cat with that id and stay empty if none is found; null clears all fields.
	/// </summary>
	void ClickBookItem(GameObject _obj = null)
	{
		Debug.Log ("ClickBookItem");
		
		string decription = string.Empty;
		string name = string.Empty;
		string level = string.Empty;
		string texture = string.Empty;
		string explan = string.Empty;
		string hp = string.Empty;
		
		if (_obj != null)
		{
			int id = int.Parse(_obj.name);
			Debug.Log(id);
			CharacterTableData data = Character_Table.Getins.pDic[id];
			
			name = UI_Table.GetIns.GetString(data.NameID);
			
			decription = UI_Table.GetIns.GetString(data.SkillNameID);
			texture = data.IconRes;
			foreach (CChacter cat in MainSystem.m_pAcount.m_ListCats)
			{
				if(cat.ID == data.Id)
				{
					level = cat.Level.ToString();
					hp = cat.m_iHP.ToString();
					break;
				}
			}
			explan = UI_Table.GetIns.GetString(Character_Table.Getins.pDic[id].CharTextID);
		}
		GameObject book = m_UILobby.transform.FindChild ("Book").gameObject;
		
		book.transform.FindChild ("root/Profile").GetComponent<UISprite> ().spriteName = texture;
		book.transform.FindChild ("root/Decription").GetComponent<UILabel> ().text = explan;
		book.transform.FindChild ("root/Name").GetComponent<UILabel> ().text = name;
		book.transform.FindChild("root/Hp").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(635);
		book.transform.FindChild("root/Hp/Label").GetComponent<UILabel>().text = hp;
		book.transform.FindChild("root/LV").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(632);
		
		book.transform.FindChild("root/LV/Label").GetComponent<UILabel>().text = level;
		book.transform.FindChild("root/Skill").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(633);
		book.transform.FindChild("root/Skill/Label").GetComponent<UILabel>().text = decription;
		
	}
	
	
	/// <summary>
	/// A language button sets MainSystem._curLanguage from its name via Enum.Parse. Return keeps
	/// the current language, and both paths close the panel and save the INI.
	/// </summary>
	void ClickTrans(GameObject _obj)
	{
		Debug.Log ("ClickTrans : " + _obj.name);
		if (_obj.name != "Return")
		{
			Language language = (Language)System.Enum.Parse(typeof(Language), _obj.name);
			MainSystem._curLanguage = (int)language;
		}
		
		ChangeMainPanel (string.Empty);
		Utillity.SaveINI ();
	}
	
	void CloseCatInfo(GameObject _obj)
	{
		
		ChangeMainPanel (string.Empty);
	}
	
	void ClickQuit(GameObject _quit)
	{
		
		if (_quit.name == "YesBtn")
		{
			Application.Quit ();
			
		} else
		{
			ChangeMainPanel (string.Empty);
		}
	}
	
	/// <summary>
	/// Only a Return from cat select goes back to stage select, done by replaying the Start
	/// button's case; other names do nothing here.
	/// </summary>
	void CloseCatSelect(GameObject _obj )
	{
		if( _obj.name == "Return" )
		{
			ClickMainPanel(m_UILobby.transform.FindChild("Main/Btn/Start").gameObject );
		}
	}
	/// <summary>
	/// A null result from stage select means back to the lobby; any object moves on to cat select,
	/// which reports through CloseCatSelect.
	/// </summary>
	void CloseStageSelect( GameObject _obj )
	{
		if (_obj == null)
		{
			ChangeMainPanel (string.Empty);
		} else
		{
			GameObject select = ChangeMainPanel ("UI_Popup_CatSelect");
			select.GetComponent<UI_Popup_CatSelect>().Open(new CBObjectFunc(CloseCatSelect));
		}
	}
	
	void ClickOption(GameObject _obj)
	{
		switch (_obj.name)
		{
		case "Bgm":
		{
			// The toggle passes the inverse of the current flag. The Off marker is set from
			// INI.m_bBGMPlay after the call and the save, so it shows the state the sound manager
			// leaves behind. Sfx follows the same order.
			Manager_Sound.getInstance.BGMOn(!INI.m_bBGMPlay);
			Utillity.SaveINI();
			m_UILobby.transform.FindChild("Option/root/Btn/Bgm/Off").gameObject.SetActive(!INI.m_bBGMPlay);
			break;
		}
		case "Sfx":
		{
			Manager_Sound.getInstance.FxOn(!INI.m_bSFXPlay);
			Utillity.SaveINI();
			m_UILobby.transform.FindChild("Option/root/Btn/Sfx/Off").gameObject.SetActive(!INI.m_bSFXPlay);
			break;
		}
		case "Home":
		{
			// Opens the studio's web page in the platform's browser.
			Application.OpenURL("http://www.gamestudio.example");
			break;
		}
		case "Trans":
		{
			// Each language button's label is filled from the UI table when the panel opens.
			GameObject trans = ChangeMainPanel("Trans");
			trans.transform.FindChild("root/Btn/"+ Language.KR.ToString() +"/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(612);
			trans.transform.FindChild("root/Btn/"+Language.EN.ToString()+"/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(613);
			trans.transform.FindChild("root/Btn/"+Language.JP.ToString()+"/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(614);
			trans.transform.FindChild("root/Btn/"+Language.CN.ToString()+"/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(615);
			trans.transform.FindChild("root/Btn/"+Language.ES.ToString()+"/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(616);
			trans.transform.FindChild("root/Btn/"+Language.FR.ToString()+"/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(617);
			trans.transform.FindChild("root/Btn/"+Language.IT.ToString()+"/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(618);
			trans.transform.FindChild("root/Btn/"+Language.TR.ToString()+"/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(619);
			trans.transform.FindChild("root/Btn/"+Language.CN_B.ToString()+"/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(649);
			
			trans.transform.FindChild("root/bg/Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString (621);
			break;
		}
		case "Return":
		{
			ChangeMainPanel(string.Empty);
			break;
		}
		
		// Close behaves like Escape: it destroys any popup and toggles the quit prompt.
		case "Close":
		{
			CloseGame();
			break;
		}
		
		}
	}
}
