/*
 * Singleton that loads story lines from a CSV table, groups them by story key and plays one group
 * as a click-through popup. Init must run before StartStory, which otherwise returns false.
 * StartStory turns each row's TableId into text through UI_Table, creates the popup, routes its
 * collider to ClickBtn and shows the first line. Each click advances one line; the click after the
 * last line calls EndStory, which restores the flags and runs the callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryManager : MonoBehaviour
{
	private static StoryManager instance = null;
	public static StoryManager ins
	{
		get
		{
			// First access creates a new GameObject to carry the component; Init is still needed
			// after that.
			if (instance == null)
			{
				GameObject obj = new GameObject();
				instance = obj.AddComponent<StoryManager>();
			}
			return instance;
		}
	}

	private Dictionary<string, List<StoryTableData>> m_pDicStory = null;
	private List<string> m_pList = null;
	private int m_iStoryCount = 0;
	private GameObject m_objUI = null;
	private CollBackStory m_pEndCollback;

	//--------------------------------------------------------------
	// 스토리 관련
	//--------------------------------------------------------------
	public void Init()
	{
		if(m_pDicStory != null)
		{
			m_pDicStory.Clear();
			m_pDicStory = null;
		}
		m_pDicStory = new Dictionary<string, List<StoryTableData>>();
		LoadTable();
	}
	private void LoadTable()
	{
		string line = string.Empty;
		TextAsset ta = null;
		ta = (TextAsset)Resources.Load("Table/Story_Table");
		line = ta.text;

		string[] sTokenSplit = line.Split("\n"[0]);

		ArrayList list = new ArrayList();
		foreach (string strValue in sTokenSplit)
		{
			list.Add(strValue);
		}

		// Rows 0 and 1 are skipped as headers, and trimmed lines shorter than 3 characters are
		// skipped too.
		for (int i = 2; i < list.Count; i++)
		{
			line = (string)list[i];
			line = line.Trim();
			if (line.Length < 3)
			{
				continue;
			}

			int iPramCnt = 0;

			// Columns are the story key, the contents and an integer TableId. The split is on
			// plain commas, and int.Parse throws when the third field is not a number.
			string[] sTokenLine = line.Split(',');

			StoryTableData table = new StoryTableData();
			table.index = sTokenLine[iPramCnt]; iPramCnt++;
			table.contents = sTokenLine[iPramCnt++];
			table.TableId = int.Parse(sTokenLine[iPramCnt++]);

			if (!m_pDicStory.ContainsKey(table.index))
			{
				m_pDicStory.Add(table.index, new List<StoryTableData>());
			}
			// Rows sharing a key are appended in file order, which is the order they are shown.
			m_pDicStory[table.index].Add(table);
		}
	}

	/// <summary>
	/// 스토리 시작
	/// </summary>
	/// <param name="_param">스토리 구분자 1~?</param>
	public bool StartStory(string _param, CollBackStory _collBack)
	{
		if (m_pDicStory == null)
		{
			return false;
		}

		if(!m_pDicStory.ContainsKey(_param))// key값이 없으면 무시!
		{
			return false;
		}

		// 초기화
		m_pList = new List<string>();
		for (int i = 0; i < m_pDicStory[_param].Count; i++)
		{
			m_pList.Add(UI_Table.GetIns.GetString(m_pDicStory[_param][i].TableId));
		}

		// ui생성.
		if (m_objUI != null)
		{
			// Replaces any popup still open from an earlier story.
			Destroy(m_objUI);
		}
		m_objUI = Instantiate(Resources.Load("UI/UI_Popup_Story")) as GameObject;
		UIButton ub = m_objUI.transform.FindChild("Collider").GetComponent<UIButton>();
		EventDelegate ev = new EventDelegate(this, "ClickBtn");
		
		// 연출 시작
		MainSystem._isStory = true;
		
		UI_BackBtn.getInstance._canAct = false;

		ub.onClick.Clear();
		ub.onClick.Add(ev);
		m_iStoryCount = 0;

		m_pEndCollback = _collBack;
		ClickBtn();

		return true;
	}

	private void ClickBtn()
	{
		Manager_Sound.getInstance.PlaySFX(19);
		if (m_pList.Count <= m_iStoryCount)
		{
			EndStory();
			return;
		}

		UILabel ul = m_objUI.transform.FindChild("ContentsLabel").GetComponent<UILabel>();
		ul.text = m_pList[m_iStoryCount];
		m_iStoryCount++;
		if (m_pList.Count <= m_iStoryCount)// 끝에임박
		{
			m_objUI.transform.FindChild("End").gameObject.SetActive(true);
			m_objUI.transform.FindChild("Ing").gameObject.SetActive(false);
		}
		else
		{
			m_objUI.transform.FindChild("End").gameObject.SetActive(false);
			m_objUI.transform.FindChild("Ing").gameObject.SetActive(true);
		}
	}

	private void EndStory()
	{
		// 연출 종료
		MainSystem._isStory = false;
		UI_BackBtn.getInstance._canAct = true;

		Destroy(m_objUI);
		m_iStoryCount = 0;
		m_pList = null;

		// Runs after cleanup; a null callback would throw here.
		m_pEndCollback();
	}

}
