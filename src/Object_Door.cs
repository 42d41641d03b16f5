/*
 * Runs a stage's exit door along with the stage's start and end flow. Awake sets up the stage UI
 * and resets clear rewards and the pass key, then plays the start story and equips the mask if the
 * account holds item 1001. Reaching the door with the pass key marks the stage cleared and plays
 * the end story, whose callback EndFunc runs ClearUI; EndFunc is also called directly when no
 * story starts. ClearUI grants reward characters and items, shows up to three item icons, plays
 * clear sounds and saves the account.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Object_Door : MonoBehaviour
{
    enum AnimState
    {
        Idle,
        Trigger
    }

    const string _sAnim = "animation";
    const string _sPlayer = "Player";
    const string _sStage = "STAGE";
    const string _sStartStory = "_START";
    const string _sEndStory = "_END";
    GameObject _clearUIPrefab;
    UI_StageClear _clearUI;
    GameObject _effectPrefab;
    UI_TimeAttack _timeAtk;

    /// <summary>
    /// Clear sound ids. ClearUI plays one of the first three at random and then the last one.
    /// </summary>
    int[] _clearSoundID = { 2, 3, 4, 5 };

	void Awake()
	{

        // Init runs first because it initializes StoryManager before the start story is requested.
        Init();
        // The story key is STAGE plus the scene id plus _START, e.g. STAGE3_START for scene 3, and
        // StartFunc is its callback.
        StoryManager.ins.StartStory(_sStage + MainSystem.m_iSelectSceneID + _sStartStory, StartFunc);
        foreach (ItemData itemData in MainSystem.m_pAcount.m_pListItem)
        {
            if (itemData.Id == 1001) // 1001 == 방독면 착용!
            {
                Utillity.EquipItems(GameObject.Find(_sPlayer), eEQUIP_ITEM.MASK);
                break;
            }
        }
        
	}

    public virtual void Init()
    {
        _clearUIPrefab = Resources.Load("UI/StageClear") as GameObject;
        _effectPrefab = Resources.Load("Effects/Fx/ClearFx") as GameObject;

        //스테이지 넘버 및 텍스트 다시 불러오기
        TextLoad();
        TextReload.GetIns._texts.Add(this.gameObject);

        StoryManager.ins.Init();

        // Scene 1 plays the opening cutscene instead of the clear-goal alarm. Other scenes show
        // their stageClearID text from Stage_Table.
        if (MainSystem.m_iSelectSceneID == 1)
        {
            StartCoroutine("OpeningStart");
        }
        else
        {
            Instantiate(Resources.Load("UI/ClearAlarm") as GameObject).GetComponentInChildren<UILabel>().text = UI_Table.GetIns.GetString(Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].stageClearID);
        }

        // Rewards and the pass key left from a previous stage are cleared, so the door stays shut
        // until this stage's key is gained.
        MainSystem.m_pListStageClear_Reword.Clear();
        MainSystem.m_pAcount.m_bStagePassKey = false;


        //타임어택 가져오기
        _timeAtk = GameObject.Find("UI Root/TimeAttack").GetComponent<UI_TimeAttack>();

        Tutorial();
    }

    // TextReload.Reload sends this after a language change.
    void TextLoad()
    {
        // The label shows the localized stage-number text followed by the scene id.
        GameObject.Find("UI Root/StageNumber").GetComponent<UILabel>().text = UI_Table.GetIns.GetString((int)Text_List.STAGE_NUMBER) + MainSystem.m_iSelectSceneID;
    }

    IEnumerator OpeningStart()
    {
        // Waits one second, starts a 0.3 second black fade out and spawns the opening cutscene.
        yield return new WaitForSeconds(1f);
        UI_Fade.getInstance.FadeOut(0.3f, Color.black);
        Instantiate(Resources.Load("UI/CutScene/Opening") as GameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        // _stageClear is set by EndEvent, which keeps the end flow from running twice.
        if (!MainSystem._stageClear)
        {
            if (other.CompareTag(_sPlayer) && MainSystem.m_pAcount.m_bStagePassKey == true)
            {
                EndEvent();
            }
        }
    }

    void Tutorial()
    {
        // Six board materials from Resources get the textures for the current language, Tutorial_0
        // to Tutorial_5, with material i taking texture i. The loaded material assets themselves
        // change, so every renderer using them shows the new texture.
        Material[] tutorialMat = new Material[6];


        //텍스쳐 수정할 수 있게 변경
        for (int i = 0; i < tutorialMat.Length; i++)
        {
            tutorialMat[i] = Resources.Load("Material/board_" + i) as Material;
        }

        Texture[] tutorialTexture = new Texture[tutorialMat.Length];
        for (int i = 0; i < tutorialTexture.Length; i++)
        {
            tutorialTexture[i] = Resources.Load("Images/Tutorial_"+(Language)MainSystem._curLanguage+"/Tutorial_" + i) as Texture;
        }

        for (int i = 0; i < tutorialMat.Length; i++)
        {
            tutorialMat[i].mainTexture = tutorialTexture[i];
        }
    }

    void EndEvent()
    {
		// The clear effect appears two units above the field player.
		Instantiate(_effectPrefab, MainSystem.m_pFieldPlayer.transform.position + Vector3.up * 2, _effectPrefab.transform.rotation);
        MainSystem._stageClear = true;
        _timeAtk.EndStage();
        // When StartStory returns false, EndFunc is called here so the clear still finishes.
        if (!StoryManager.ins.StartStory(_sStage + MainSystem.m_iSelectSceneID + _sEndStory, EndFunc))
        {
            EndFunc();
        }
    }

    public virtual void StartFunc()
    { 
    }

    public virtual void EndFunc()
    {
        StartCoroutine("ClearUI");
        // Hides the main HUD panel while the clear sequence plays.
        MainSystem.m_UIMainHUD.GetComponent<UIPanel>().alpha = 0.0f;
    }

    IEnumerator ClearUI()
    {
        yield return new WaitForSeconds(1);

        //클리어이벤트.
        _clearUI = Instantiate(_clearUIPrefab).GetComponentInChildren<UI_StageClear>();

        //캐릭터 인벤에 업데이트
        int nowStage = MainSystem.m_iSelectSceneID;
        bool isOwned = false;
        // Each reward character id known to Character_Table is granted only if the account holds
        // no cat with that id. Unknown ids are skipped.
        for (int i = 0; i < Stage_Table.Getins.pDic[nowStage].StageRewordCharacter.Count; i++)
        {
            if (!Character_Table.Getins.pDic.ContainsKey(Stage_Table.Getins.pDic[nowStage].StageRewordCharacter[i]))
                continue;

            isOwned = false;
            foreach (CChacter character in MainSystem.m_pAcount.m_ListCats)
            {
                if(character.ID == Stage_Table.Getins.pDic[nowStage].StageRewordCharacter[i])
                {
                    isOwned = true;
                }
            }
            if (!isOwned)
            {
                Utillity.SetCat(Stage_Table.Getins.pDic[nowStage].StageRewordCharacter[i], 0);
            }
        }

        //스테이지 보상 정보 넣기.
        for(int i = 0; i < Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].StageReword.Count; i++)
        {
            int id = Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].StageReword[i];
			// Reward id 0 is skipped.
			if( id == 0 )
				continue;
            ItemData item = new ItemData();
            item.Id = id;
            item.Count = 1;
            MainSystem.m_pListStageClear_Reword.Add(item);
        }

        GameObject scroll = _clearUI.transform.FindChild("Scroll View").gameObject;
        GameObject resPref = scroll.transform.FindChild("Res").gameObject;
        // Res is a template that is hidden and cloned once per shown item.
        resPref.SetActive(false);

        //획득 아이템 중복 정리
        Dictionary<int, ItemData> itemDic = new Dictionary<int, ItemData>();
        foreach (ItemData data in MainSystem.m_pListStageClear_Reword)
        {
            Debug.Log(data.Id);
            if (Item_Table.Getins.pDic[data.Id].type == eITEM_TYPE.KEY)
            {
                //키이면 넘어감
                continue;
            }
            else
            {
                if (itemDic.ContainsKey(data.Id))
                {
                    itemDic[data.Id].Count += 1;
                }
                else
                {
                    itemDic.Add(data.Id, data);
                }
            }
        }


        //아이템 프리팹 뿌리기
        int cnt = 0;
        foreach (ItemData data in itemDic.Values)
        {
            // Only the first three entries get icons, placed at x = -171, 14 and 199, which are
            // 185 apart.
            if (cnt < 3)
            {
                GameObject child = GameObject.Instantiate(resPref);
                child.SetActive(true);
                child.transform.parent = scroll.transform;
                child.transform.localScale = Vector3.one;
                child.transform.localPosition = new Vector3(-171 + cnt * 185, 13, 0);
                Debug.Log(data.Count);
                child.transform.FindChild("Count").GetComponent<UILabel>().text = "X " + data.Count.ToString(); ;
                child.GetComponent<UISprite>().spriteName = Item_Table.Getins.pDic[data.Id].iConRes;
                cnt++;
            }
        }

        // Integer Random.Range excludes the max, so with four ids this picks index 0, 1 or 2, and
        // index 3 is played after it.
        int sound = Random.Range(0, _clearSoundID.Length - 1);
        Manager_Sound.getInstance.PlaySFX(_clearSoundID[sound]);
        Manager_Sound.getInstance.PlaySFX(_clearSoundID[_clearSoundID.Length - 1]);

        // Every list entry is inserted, keys and repeats included, so rewards 7, 7 add item 7
        // twice.
        for (int i = 0; i < MainSystem.m_pListStageClear_Reword.Count; i++)
        {
            MainSystem.m_pAcount.InsertItem(MainSystem.m_pListStageClear_Reword[i].Id);
            Debug.Log("습득한아이템:" + MainSystem.m_pListStageClear_Reword[i].Id);
        }
        //나갈 수 있는 키를 팔았을 때.클리어를 했기 때문에, 초기화해줌
        MainSystem.m_pAcount.m_bStagePassKey = false;

        _clearUI.Open();

        Debug.Log("StageClear");
        // The list is emptied after granting, and the account is saved with the new items.
        MainSystem.m_pListStageClear_Reword.Clear();
        Utillity.SaveAcount();
    }
}
