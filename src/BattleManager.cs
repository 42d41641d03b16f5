/*
 * Runs a turn-based battle as a state machine driven from LateUpdate. ReadyBattle records the
 * stage and enemy, shows a loading overlay and loads or fades in the battle scene. The state then
 * moves through Wait, Start, PlayerTurn and EnemyTurn to End. StartBattle spawns the player, the
 * selected cats and one boss or three enemies at the scene's position markers and adds them to
 * MainSystem.m_ListCharcters, which both turn methods scan for living units. The End state waits,
 * then shows a result screen; clicking it runs ClearData, which grants the reward, removes the
 * battle and returns to Ready.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;

public class BattleManager : MonoBehaviour {
    private const string _sPlayer = "Player";
    private const string _sEnemy = "Enemy";

    /// <summary>
    /// Current phase, dispatched by LateUpdate every frame; since Ready is the first enum value, a
    /// fresh manager starts in Ready, and battleStart reports true for every other value.
    /// </summary>
    public BattleState _myState;

    private Manager_UI_Battle _battleUI;
    private Vector3 _playerPos;
    public GameObject _weapon;

    /// <summary>
    /// While true, LateUpdate forces the End state every frame, whatever state was set;
    /// ResetBattle(false) clears it and isEnd reports it.
    /// </summary>
    private bool _battleEnd;
    /// <summary>
    /// Outcome set by MakeBattleEnd; it picks the result sprite and the reward, whether the ending
    /// sequence starts, and whether the field enemy is destroyed or reactivated.
    /// </summary>
    private bool _isWin;
    
    private Vector3 _firstCameraPos;

    /// <summary>
    /// Filled in the Wait state from the Positions object; GetComponentsInChildren includes the
    /// parent's own Transform at index 0, so index 2 is the player slot, 1 and 3 the cat slots and
    /// 4 to 6 the enemy slots.
    /// </summary>
    private Transform[] _pos;
    
    public GameObject m_objResult;
    
    /// <summary>
    /// Controllers of the side that is acting; the player turn ends when each of them reports
    /// completion, the enemy turn when none is left unattacked.
    /// </summary>
    public List<Char_Controller> m_pUnit = new List<Char_Controller>();
    /// <summary>
    /// The enemy currently carrying out its action; EnemyTurn picks the next enemy only after this
    /// is cleared, which happens once its controller sets m_bAttacked.
    /// </summary>
    public CChacter m_pTrackingEnemy;

    /// <summary>
    /// Lets the Start state run StartBattle once per battle; ClearData sets it back to false.
    /// </summary>
    public bool m_bInitBattle = false;

    public StageTableData m_pStageTableData;

    /// <summary>
    /// Damage message objects that ClearData destroys at teardown; this class only reads the list.
    /// </summary>
    public List<GameObject> m_objDamageMsg = new List<GameObject>();

    public bool m_bBoss;

    /// <summary>
    /// Loading overlay created by ReadyBattle and destroyed by the second LoadingEnd call; the
    /// Start state waits on it.
    /// </summary>
    public GameObject m_objLoading = null;

    /// <summary>
    /// False until the overlay's first tween has finished; LoadingEnd sets it true on its first
    /// call and false again when it destroys the overlay.
    /// </summary>
    public bool m_bLoadingFirst = false;

    /// <summary>
    /// Seconds spent in the End state so far, compared against m_fEndDerayTime; ClearData resets it
    /// to 0.
    /// </summary>
    public float m_ftime = 0;

    public float m_fEndDerayTime = 2f;
    public Vector3 m_PrevCamPos = Vector3.zero;
    public Quaternion m_PrevCamRot = Quaternion.identity;
    // Use this for initialization
	void Start () {
        // Loads the character table that StartBattle reads, and publishes this manager and the
        // main HUD through MainSystem for other components.
        Character_Table.Getins.Load();
        MainSystem.m_pBattleManager = this;
        MainSystem.m_UIMainHUD = GameObject.Find("UI Root");
	}

    void LateUpdate()
    {
        // Checked before the switch so a raised end flag overrides whatever state the battle is
        // in.
        if (_battleEnd)
        {
            _myState = BattleState.End;
        }
        switch (_myState)
        {
            case BattleState.Wait:
                {
                    // Wait holds until the battle scene's Positions object exists and the scene
                    // loader's fade has finished, which covers both the additive load and the
                    // fade-only path taken by ReadyBattle.
                    if (GameObject.Find("Positions") && Manager_SceneLoad.getInstance.isEndFade())
                    {
                        _pos = GameObject.Find("Positions").GetComponentsInChildren<Transform>();

                        _myState = BattleState.Start;
                        // Reverses the fade quickly and switches the field systems into battle
                        // mode through ResetBattle(true).
                        Manager_SceneLoad.getInstance.Fade(false ,0.01f);
                        ResetBattle(true);
                    }
                }
                break;
            case BattleState.Start:
                {
                    // Start holds while the loading overlay exists but its first tween has not yet
                    // called LoadingEnd.
                    if (m_objLoading != null && !m_bLoadingFirst)
                        return;
                    if (!m_bInitBattle)
                    {
                        StartBattle();
                        // StartBattle has already set PlayerTurn; if the tutorial is playing, the
                        // state is put back to Start, the tutorial is initialised and the turn
                        // label is set, so turns do not begin from here. m_bInitBattle is then
                        // forced true either way so StartBattle is not called again.
                        m_bInitBattle = Tutorial_Battle.IsPlay();
                        if (m_bInitBattle)
                        {
                            _myState = BattleState.Start;
                            Tutorial_Battle.Getins.Init();
                            MainSystem.m_UIBattleHUD.transform.FindChild("UI_Turn/UI_Turn_Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(300);
                            Debug.Log(UI_Table.GetIns.GetString(300));
                        }
                        m_bInitBattle = true;
                        // Plays the overlay's Root tween with whatever tween group LoadingEnd
                        // chose; the Blackout tween's finish is wired to LoadingEnd for its second
                        // call.
                        UIPlayTween pTween = m_objLoading.transform.FindChild("Root").GetComponent<UIPlayTween>();                        
                        pTween.Play(true);

                    }
                }
                break;

            case BattleState.PlayerTurn:
                {
                    PlayerTurn();
                }
                break;

            case BattleState.EnemyTurn:
                {
                    EnemyTurn();
                }
                break;

            case BattleState.End:
                {

                    // Delays the result screen; with the default 2 seconds at 60 frames per
                    // second, about 120 frames pass before it is built.
                    if(m_ftime < m_fEndDerayTime)
                    {
                        m_ftime += Time.deltaTime;
                        return;
                    }
                    // Built once per battle; later End frames skip this block because m_objResult
                    // is set.
                    if (m_objResult == null)
                    {
                        MainSystem.m_UIBattleHUD.SetActive(false);
                        m_objResult = GameObject.Instantiate(Resources.Load("UI/UI_Battle_Result")) as GameObject;
                        GameObject ResultObj = m_objResult.transform.FindChild("Root/TouchBtn").gameObject;
                        // Clicking the result's touch button calls ClickResult, which starts the
                        // teardown.
                        Utillity.SetBtnEvent(ResultObj, new EventDelegate(this, "ClickResult"), ResultObj);
                        UISprite ResultText = m_objResult.transform.FindChild("Root/Image/title/textImg").GetComponent<UISprite>();
                        if (_isWin)
                        {
                            ResultText.spriteName = "UI_FONT_WINNER";
                            string text = string.Empty;
                            string icon = null;
                            // The shown reward comes from the stage row, BossReword for a boss
                            // battle and EenmyReword otherwise. The label is the item name, the
                            // count in parentheses, UI string 305, a line break and UI string 306,
                            // e.g. a count of 3 gives "name ( 3 ) " followed by those strings.
                            if (m_bBoss)
                            {
                                if (m_pStageTableData.BossReword != 0)
                                {
                                    
                                    icon = Item_Table.Getins.pDic[m_pStageTableData.BossReword].iConRes;
                                    text += UI_Table.GetIns.GetString(Item_Table.Getins.pDic[m_pStageTableData.BossReword].NameID);  
                                    text = text + " ( " + Item_Table.Getins.pDic[m_pStageTableData.BossReword].Count.ToString() + " ) ";
                                    text = text + UI_Table.GetIns.GetString(305) + "\n";
                                    text += UI_Table.GetIns.GetString(306);
                                }
                            }
                            else
                            {
                                if (m_pStageTableData.EenmyReword != 0)
                                {
                                    icon = Item_Table.Getins.pDic[m_pStageTableData.EenmyReword].iConRes;
                                    text += UI_Table.GetIns.GetString(Item_Table.Getins.pDic[m_pStageTableData.EenmyReword].NameID);
                                    text = text + " ( " + Item_Table.Getins.pDic[m_pStageTableData.EenmyReword].Count.ToString() + " ) ";
                                    text = text + UI_Table.GetIns.GetString(305) + "\n";
                                    text += UI_Table.GetIns.GetString(306);
                                }
                            }
                            m_objResult.transform.FindChild("Root/Item/Icon").GetComponent<UISprite>().spriteName = icon;
                            m_objResult.transform.FindChild("Root/Item/Label").GetComponent<UILabel>().text = text;
                        }
                        else
                        {
                            // A loss shows the loser sprite and clears both the item icon and the
                            // label.
                            ResultText.spriteName = "UI_FONT_LOSER";
                            m_objResult.transform.FindChild("Root/Item/Icon").GetComponent<UISprite>().spriteName = string.Empty;
                            m_objResult.transform.FindChild("Root/Item/Label").GetComponent<UILabel>().text = string.Empty;
                        }
                        ResultText.MakePixelPerfect();
                        Manager_Sound.getInstance.PlaySFX(5);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Called twice per battle through tween callbacks. The first call comes from the Image
    /// position tween set in ReadyBattle: it switches the overlay to tween group 1 and arms the
    /// Blackout alpha tween to call back here. The second call comes from that Blackout tween and
    /// destroys the overlay.
    /// </summary>
    public void LoadingEnd()
    {
        if(!m_bLoadingFirst)
        {
            UIPlayTween pTween = m_objLoading.transform.FindChild("Root").GetComponent<UIPlayTween>();
            Debug.Log("LoadingEnd");
            pTween.tweenGroup = 1;
            TweenAlpha pAlpha = m_objLoading.transform.FindChild("Root/Blackout").GetComponent<TweenAlpha>();
            pAlpha.gameObject.SetActive(true);
            // Clearing before adding leaves exactly one LoadingEnd callback on the Blackout tween.
            pAlpha.onFinished.Clear();
            pAlpha.onFinished.Add(new EventDelegate(this, "LoadingEnd"));
            m_bLoadingFirst = true;
        }
        else
        {
            Debug.Log("LoadingEnd");
            Destroy(m_objLoading);
            m_bLoadingFirst = false;
            m_objLoading = null;
        }
    }
    /// <summary>
    /// Records the outcome and jumps straight to End; the turn methods call it when one side has no
    /// living units, and the End state shows the result after its delay.
    /// </summary>
    public void MakeBattleEnd ( bool win )
    {
        _isWin = win;
        _myState = BattleState.End;
    }

    /// <summary>
    /// Disables the button's collider so another tap cannot queue ClearData again, then fades in
    /// the result's Black overlay and runs ClearData when the fade finishes.
    /// </summary>
    void ClickResult(GameObject _obj)
    {
        Debug.Log("ClickResult");
        _obj.GetComponent<BoxCollider>().enabled = false;
        
        TweenAlpha pAlpha = m_objResult.transform.FindChild("Black").GetComponent<TweenAlpha>();
        pAlpha.onFinished.Add(new EventDelegate(this,"ClearData"));
        pAlpha.PlayForward();
    }
    /// <summary>
    /// Tears the battle down. ResetBattle(false) restores the field, the result screen is removed,
    /// the battle UI shows the outcome and the state returns to Ready. Then the reward is queued,
    /// the spawned characters and their controller state are cleared and the battle camera is
    /// destroyed.
    /// </summary>
    void ClearData()
    {
        ResetBattle(false);
        Destroy(m_objResult);
        
        _battleUI.Result(_isWin);

        _myState = BattleState.Ready;
        // A reward id of 0 means no item, as on the result screen.
        if (_isWin)
        {
            int id = 0;
            if (m_bBoss)
            {
                id = m_pStageTableData.BossReword;
            }
            else
            {
                id = m_pStageTableData.EenmyReword;
            }

            if (id != 0)
            {
                ItemData data = new ItemData();
                data.Id = id;
                data.Count = Item_Table.Getins.pDic[id].Count;
                MainSystem.m_pListStageClear_Reword.Add(data);
            }

        }
        // Clearing the enemy id and the shared character list leaves the next ReadyBattle and
        // StartBattle an empty roster.
        MainSystem.m_iBattleEnemyID = 0;
        // The player and cat CChacter objects belong to the account and are spawned again next
        // battle, so besides destroying each model this resets the controller's queues, flags and
        // counters.
        foreach (CChacter chact in MainSystem.m_ListCharcters)
        {
            Destroy(chact.m_objResource);
            chact.m_pController.m_pDamageQueue.Clear();
            chact.m_pController.m_pSkill.Clear();
            chact.m_pController.m_bAttacked = false;
            chact.m_pController.m_fDamageMsgTime = 0;
            chact.m_pController.m_iShild = 0;
            chact.m_pController.m_iAttack = 0;
        }
        MainSystem.m_ListCharcters.Clear();
        foreach(GameObject obj in m_objDamageMsg)
        {
            Destroy(obj);
        }
        m_ftime = 0;
        m_bInitBattle = false;
        m_pUnit.Clear();
        m_pTrackingEnemy = null;
        // Destroys the camera that StartBattle instantiated.
        Destroy(MainSystem.m_pBattleCamera.gameObject);

    }

    /// <summary>
    /// Entry point from the field. An unknown stage id returns with nothing changed. Otherwise it
    /// marks MainSystem as in battle, shows the loading overlay, records the boss or normal enemy
    /// id and the stage row, closes the minimap and sets Wait.
    /// </summary>
    public void ReadyBattle(GameObject enemy,int _stage, bool _isboss)
    {
        if (Stage_Table.Getins.pDic.ContainsKey(_stage) == false)
        {
            Debug.Log("해당씬이 없습니다.");
            return;
        }
        
        MainSystem._isBattle = true;
        m_objLoading = GameObject.Instantiate(Resources.Load("UI/UI_BattleLoading")) as GameObject;
        m_objLoading.name = "UI_BattleLoading";
        UIPlayTween pTween = m_objLoading.transform.FindChild("Root").GetComponent<UIPlayTween>();
        pTween.tweenGroup = 0;
        TweenPosition pTweenPos = m_objLoading.transform.FindChild("Root/Image").GetComponent<TweenPosition>();
        pTweenPos.onFinished.Clear();
        // First of the two LoadingEnd callbacks; the second is armed inside LoadingEnd.
        pTweenPos.onFinished.Add(new EventDelegate(this, "LoadingEnd"));
        pTween.Play(true);


        StageTableData stageData = Stage_Table.Getins.pDic[_stage];
        if (_isboss)
        {
            // The enemy id chosen here is read by StartBattle to spawn enemies and by ResetBattle
            // to choose the music.
            MainSystem.m_iBattleEnemyID = stageData.BossID;
        }
        else
        {
            MainSystem.m_iBattleEnemyID = stageData.EnemyID;
        }
        m_pStageTableData = stageData;
        m_bBoss = _isboss;
        MainSystem.m_UIMainHUD.GetComponent<UI_StageScene>().minimapClose();
        // Kept so StartBattle can hide it and ResetBattle can destroy it after a win or reactivate
        // it after a loss.
        MainSystem.m_pFieldEnemy = enemy;
        _myState = BattleState.Wait;

        // The battle scene is loaded additively the first time and only faded in when it is
        // already loaded; either way the Wait state waits for the fade to end.
        if (!Manager_SceneLoad.getInstance.isLoaded(INI._sBattleScene))
        {
            Manager_SceneLoad.getInstance.StartSceneLoad(INI._sBattleScene, LoadSceneMode.Additive);
        }
        else
        {
            Manager_SceneLoad.getInstance.Fade(true, 1f);
        }
            
    }
    
    /// <summary>
    /// Builds the battle once the scene is ready. It creates the battle camera at CameraPos and
    /// spawns the player, the selected cats and the enemies. Each gets a Char_Controller with its
    /// pick marker and HP bar, and the battle starts in PlayerTurn with every PLAYER and NPC
    /// controller in m_pUnit.
    /// </summary>
    void StartBattle()
    {
        MainSystem.m_UIBattleHUD.SetActive(true);
        Transform CameraPos = GameObject.Find("CameraPos").transform;
        GameObject obj = GameObject.Instantiate(Resources.Load("GamePrefabs/BattleCamara")) as GameObject;
        obj.name = "BattleCamara";
        MainSystem.m_pBattleCamera = obj.GetComponent<Camera>();
        MainSystem.m_pBattleCamera.transform.position = CameraPos.position;
        MainSystem.m_pBattleCamera.transform.rotation = CameraPos.rotation;

        
        GameObject battleDummy = GameObject.Find("PlayerPick").gameObject;
        UIRoot uiBattleRoot = GameObject.Find("UI Root Battle").GetComponent<UIRoot>();
        Utillity.SetScreenResolution(uiBattleRoot, MainSystem.m_pBattleCamera);

        MainSystem.m_battleControll = MainSystem.m_UIBattleHUD.transform.FindChild("UI_Select").GetComponent<BattleController>();
        MainSystem.m_battleControll.OnInit();

        //플레이어블 캐릭터 생성
        CharacterTableData tableData = null;
        // The player's HP and model come from the first PLAYER row in the table's iteration order.
        foreach (CharacterTableData table in Character_Table.Getins.pDic.Values)
        {
                if (table.type == eCHARACTER_TYPE.PLAYER)
                {
                    tableData = table;
                    break;
                }
        }
        CChacter player = MainSystem.m_pAcount.m_pPlayerCharacter;
        player.m_iHP = tableData.Hp;
        player.m_objResource = GameObject.Instantiate(Resources.Load(tableData.ResPath)) as GameObject;
        player.m_objResource.name = tableData.type.ToString() + "_" + player.m_Uid.ToString();
        // Resets the model's Render child rotation before placing the player at _pos[2].
        player.m_objResource.transform.FindChild("Render").localRotation = Quaternion.identity;
        player.m_objResource.transform.position = _pos[2].position;
        player.m_objResource.transform.rotation = _pos[2].rotation;
        GameObject pSkillMent = battleDummy.transform.FindChild("PickImage (1)").gameObject;
        MainSystem.m_ListCharcters.Add(player);
        player.m_pController = player.m_objResource.AddComponent<Char_Controller>();
        GameObject hpbar = MainSystem.m_UIBattleHUD.transform.FindChild("CharInfo/UI_HPBar_Player").gameObject;
        player.m_pController.Init(player, pSkillMent, hpbar);

        // Both cat HP bars start hidden; the loop below shows only those of selected cats, so a
        // party of one cat leaves the second bar off.
        for (int i = 0; i < 2; i++)
        {
            hpbar = MainSystem.m_UIBattleHUD.transform.FindChild("CharInfo/UI_HPBar_Cat_" + i.ToString()).gameObject;
            hpbar.SetActive(false);
        }


        // Cat slots sit either side of the player, the first at _pos[1] and the second at _pos[3];
        // the cat loop expects at most two selected cats to match these two slots and markers.
        Transform[] pCatPos = new Transform[2] { _pos[1], _pos[3] };

        Transform [] pBattleDammyPos = new Transform[2] ;
        pBattleDammyPos [0] = battleDummy.transform.FindChild("PickImage");
        pBattleDammyPos [1] = battleDummy.transform.FindChild("PickImage (2)");

        // Both cat pick markers start inactive.
        for (int i = 0; i < pBattleDammyPos.Length; i++)
        {
            pBattleDammyPos[i].gameObject.SetActive(false);
        }
        for(int i = 0; i < MainSystem.m_pAcount.m_pSelectCats.Count;++i)
        {
            CChacter cat = MainSystem.m_pAcount.m_pSelectCats[i];
            CharacterTableData table = Character_Table.Getins.pDic[cat.ID];
            cat.m_iHP = table.Hp;
            cat.m_objResource = GameObject.Instantiate(Resources.Load(table.ResPath)) as GameObject;
            cat.m_objResource.transform.position = pCatPos[i].position;
            cat.m_objResource.transform.rotation = pCatPos[i].rotation;
            cat.m_pController = cat.m_objResource.AddComponent<Char_Controller>();
            hpbar = MainSystem.m_UIBattleHUD.transform.FindChild("CharInfo/UI_HPBar_Cat_" + i.ToString()).gameObject;
            Debug.Log(hpbar.name);
            hpbar.SetActive(true);
            UISprite skillImg = hpbar.transform.FindChild("Images/SkillImg").GetComponent<UISprite>();
            skillImg.enabled = true;
            skillImg.spriteName = Utillity.SkillImg(Character_Table.Getins.pDic[cat.ID].eSkill);
            cat.m_pController.Init(cat, pBattleDammyPos[i].gameObject, hpbar);
            cat.m_objResource.name = table.type.ToString() + "_" + cat.m_Uid.ToString();
            MainSystem.m_ListCharcters.Add(cat);
            
        }

        MainSystem.m_pFieldPlayer.SetActive(false);
        MainSystem.m_pFieldEnemy.SetActive(false);
        
        //몬스터 연동

        pBattleDammyPos = new Transform[3]{ 
            battleDummy.transform.FindChild("EnemyPick"),
            battleDummy.transform.FindChild("EnemyPick (1)"),
            battleDummy.transform.FindChild("EnemyPick (2)"),
        };

        GameObject pPrefab = null;

        Debug.Log("BattleEnemy:" + MainSystem.m_iBattleEnemyID);
        // Every enemy in this battle is built from this one table row.
        CharacterTableData enemyTable= Character_Table.Getins.pDic[MainSystem.m_iBattleEnemyID];

        for (int i = 0; i < pBattleDammyPos.Length; i++)
        {
            pBattleDammyPos[i].gameObject.SetActive(false);
        }

        // A boss battle spawns one enemy and a normal battle three; enemy i goes to _pos[i + 4]
        // and pick marker i, so slots 4 to 6 are used.
        int enemynum = 0;
        if (m_bBoss)
        {
            enemynum = 1;
            Debug.Log("Boss Create");
        }
        else
        {
            enemynum = 3;
            Debug.Log("NormalEnemy Create");
        }
        for (int i = 0; i < enemynum; i++ )
        {
            // Each enemy is a new CChacter with a fresh uid from MainSystem, so names and ids stay
            // distinct even though all copies share the same table id.
            CChacter enemy = new CChacter();
            enemy.ID = enemyTable.Id;
            enemy.m_Uid = MainSystem.GetUID();
            enemy.Level = enemyTable.DefaultLevel;
            enemy.eType = enemyTable.type;
            enemy.m_iHP =  enemyTable.Hp;
            
            pPrefab = GameObject.Instantiate(Resources.Load(enemyTable.ResPath)) as GameObject;
            pPrefab.name = enemyTable.type.ToString() + "_" + enemy.m_Uid.ToString();
            pPrefab.transform.position = _pos[i + 4].position;
            pPrefab.transform.rotation = _pos[i + 4].rotation;
            enemy.m_objResource = pPrefab;
            enemy.m_pController = pPrefab.AddComponent<Char_Controller>();
            // Enemy HP bars are instantiated per enemy under CharInfo, whereas the player and cat
            // bars are fixed HUD objects.
            hpbar = GameObject.Instantiate(Resources.Load("UI/UI_HPBar")) as GameObject;
            hpbar.transform.parent = MainSystem.m_UIBattleHUD.transform.FindChild("CharInfo");
            hpbar.transform.position = Vector3.zero;
            hpbar.transform.localScale = Vector3.one;
            enemy.m_pController.Init(enemy, pBattleDammyPos[i].gameObject, hpbar);
            MainSystem.m_ListCharcters.Add(enemy);
        }

        // Turns begin with the player side.
        _myState = BattleState.PlayerTurn;


        // Every character gets IsTurnUpdate(true), but only PLAYER and NPC controllers go into
        // m_pUnit for the first turn.
        foreach (CChacter pChar in MainSystem.m_ListCharcters)
        {
            if(pChar.eType == eCHARACTER_TYPE.PLAYER || pChar.eType == eCHARACTER_TYPE.NPC)
            {
                m_pUnit.Add(pChar.m_pController);
            }

            pChar.m_pController.IsTurnUpdate(true);
        }

    }

    /// <summary>
    /// With true, puts the field into battle mode: it hides the main HUD, stops the field player's
    /// jump, crawl and physics, swaps the music and disables the field camera. With false, it
    /// leaves battle mode and restores the field. After a win while m_iSelectSceneID is 100, it
    /// starts the ending sequence instead and skips the rest of the restore.
    /// </summary>
    void ResetBattle(bool isBattleStart)
    {
        if (isBattleStart)
        {
            if (_battleUI == null)
            {
                _battleUI = GameObject.Find("UI Root Battle")
                                      .GetComponent<Manager_UI_Battle>();
            }
            
            _battleUI.StartBattle();
            MainSystem.m_UIMainHUD.GetComponent<UIPanel>().alpha = 0;
            Player_Jump.getInstance.JumpStop();
            Player_Crawl.getInstance.CrawlEnd(MainSystem.m_pFieldPlayer.transform);
            MainSystem.m_pFieldPlayer.GetComponent<Rigidbody>().Sleep();
            Manager_Sound.getInstance.StopBGM();
            // The music track depends on the enemy id set in ReadyBattle: 201 selects track 27,
            // while 200 selects track 1.
            if (MainSystem.m_iBattleEnemyID > 200)
            {
                Manager_Sound.getInstance.PlayBGM(27, true);
            }
            else
            {
                Manager_Sound.getInstance.PlayBGM(1, true);
            }

            MainSystem.m_pInGameCamara.enabled = false;
        }
        else
        {
            MainSystem._isBattle = false;
            if (_isWin == true && MainSystem.m_iSelectSceneID == 100)
            {
                StartCoroutine("EndingStart");
                return;
            }
            Manager_Sound.getInstance.StopBGM();
            Manager_Sound.getInstance.PlayBGM(0, true);
        _battleUI.EndBattle();
        _battleEnd = false;
        Manager_SceneLoad.getInstance.EndLoadScene();
        MainSystem.m_pInGameCamara.enabled = true;

            MainSystem.m_pFieldPlayer.SetActive(true);
            MainSystem.m_UIMainHUD.GetComponent<UIPanel>().alpha = 1;
            
            // After a win the field enemy is destroyed; after a loss the waypoint manager moves
            // the player back and the enemy is shown again.
            if (_isWin)
            {
                Destroy(MainSystem.m_pFieldEnemy);
                
            }
            else
            {
                
                GameObject.Find("Manager").GetComponent<Manager_Waypoint>().ResetPos();
                MainSystem.m_pFieldEnemy.SetActive(true);
            }
        }
    }



    /// <summary>
    /// Fades to black and waits 1.2 seconds, longer than the 1-second fade. It then spawns the
    /// ending cutscene with EndCutscene as its callback and fades back in.
    /// </summary>
    IEnumerator EndingStart()
    {
        UI_Fade.getInstance.FadeIn(1f, Color.black);
        yield return new WaitForSeconds(1.2f);
        UnityEngine.Object.Instantiate(Resources.Load("UI/CutScene/Ending") as GameObject).GetComponent<Cutscene>().setCallbackFunc(EndCutscene);
        UI_Fade.getInstance.FadeOut(0.3f, Color.black);
    }

    /// <summary>
    /// Runs when the cutscene calls back, and opens the credits with EndCredit as their finish
    /// callback.
    /// </summary>
    void EndCutscene()
    {
        UI_Cradit.Getins.Load(new EventDelegate(EndCredit));
    }

    /// <summary>
    /// Last step of the ending chain: it restores music track 0 and loads the main scene in Single
    /// mode, which unloads the field and battle scenes.
    /// </summary>
    void EndCredit()
    {
        Debug.Log("End Credit");
        Manager_Sound.getInstance.StopBGM();
        Manager_Sound.getInstance.PlayBGM(0, true);
        Manager_SceneLoad.getInstance.SceneLoadAsync( INI._sMainScene , LoadSceneMode.Single );
    }
    /// <summary>
    /// Runs every frame of the player turn. When every controller in m_pUnit reports its turn
    /// complete, it clears the attack flags, refills m_pUnit with living enemies and switches to
    /// EnemyTurn. Separately, if no enemy has HP left, the battle ends as a win.
    /// </summary>
    public void PlayerTurn()
    {
        MainSystem.m_UIBattleHUD.transform.FindChild("UI_Turn/UI_Turn_Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(300);
        int turnCount = 0;
        for(int i = 0;i < m_pUnit.Count;i++)
        {
            if(m_pUnit[i].IsTurnComplate())
            {
                turnCount++;
            }
        }

        // With the player and two cats in m_pUnit, nothing happens until all three report
        // complete; an empty m_pUnit also matches, since 0 equals 0.
        if(turnCount == m_pUnit.Count)
        {
            //비비턴 끝나면 초기화
            foreach(CChacter pChar in MainSystem.m_ListCharcters)
            {
                pChar.m_pController.m_bAttacked = false;
            }

            m_pUnit.Clear();

            foreach (CChacter enemy in MainSystem.m_ListCharcters)
            {
                if (enemy.eType == eCHARACTER_TYPE.ENEMY && enemy.m_iHP > 0)
                {
                    m_pUnit.Add(enemy.m_pController);
                    enemy.m_pController.IsTurnUpdate(false);
                }
                else
                {
                    // Dead enemies and every non-enemy character have their colour point hidden
                    // while the enemies act.
                    enemy.m_pController.m_pColorPoint.gameObject.SetActive(false);
                }
            }

            _myState = BattleState.EnemyTurn;
            // The turn banner is mirrored during the enemy turn; EnemyTurn sets it back to
            // unflipped.
            MainSystem.m_UIBattleHUD.transform.FindChild("UI_Turn").GetComponent<UISprite>().flip = UIBasicSprite.Flip.Horizontally;

            Manager_Sound.getInstance.PlaySFX(23);
            //enemyTurn
            if (m_pUnit.Count == 0)
            {
                MakeBattleEnd(true);
            }
        }

        // Runs on every frame of the player turn, so killing the last enemy ends the battle before
        // the player side has finished.
        bool enemyAlive = false;
        foreach (CChacter enemy in MainSystem.m_ListCharcters)
        {
            if (enemy.eType == eCHARACTER_TYPE.ENEMY && enemy.m_iHP > 0)
            {
                enemyAlive = true;
                break;
            }
        }
        if (!enemyAlive)
        {
            MakeBattleEnd(true);
        }
    }

    /// <summary>
    /// Makes the enemies act one at a time. With no enemy acting, it picks the first enemy in
    /// m_pUnit that has not attacked, chooses a random living PLAYER or NPC target and orders a
    /// skill or a normal attack. It then waits until that enemy's controller sets m_bAttacked and
    /// clears the tracker for the next enemy. When no enemy is left to act, the turn passes back to
    /// the players.
    /// </summary>
    void EnemyTurn()
    {
        MainSystem.m_UIBattleHUD.transform.FindChild("UI_Turn/UI_Turn_Label").GetComponent<UILabel>().text = UI_Table.GetIns.GetString(301);
        if (m_pTrackingEnemy == null)
        {
            foreach (Char_Controller pChar in m_pUnit)
            {
                if (pChar.m_pCharData.eType == eCHARACTER_TYPE.ENEMY)
                {
                    if(pChar.m_bAttacked == false)
                    {
                        m_pTrackingEnemy = pChar.m_pCharData;
                        //타겟을 잡는다.
                        List<CChacter> ListTarget = new List<CChacter>();
                        foreach (CChacter chact in MainSystem.m_ListCharcters)
                        {
                            if (chact.eType == eCHARACTER_TYPE.PLAYER || chact.eType == eCHARACTER_TYPE.NPC)
                            {
                                if (chact.m_iHP > 0)
                                {
                                    ListTarget.Add(chact);
                                }
                            }
                        }
                        // No living player-side target means the player side has lost.
                        if (ListTarget.Count <= 0)
                        {
                            MakeBattleEnd(false);
                        }
                        else
                        {
                            // The skill is used when randpercent (0 to 99) is below
                            // skillActionPercent; a value of 100 or more means a skill is always
                            // used when it is available.
                            int randpercent = UnityEngine.Random.Range(0, 100);
                            // Each living target is equally likely; with two targets the index is
                            // 0 or 1.
                            CChacter target = ListTarget[UnityEngine.Random.Range(0, ListTarget.Count) % ListTarget.Count];
                            if (m_pTrackingEnemy.m_pController.IsSkill() && randpercent < pChar.m_pTable.skillActionPercent)
                            {
                                m_pTrackingEnemy.m_pController.SetSkill(target);
                            }
                            else
                            {    
                                m_pTrackingEnemy.m_pController.SetTarget(target);
                            }
                        }
                        break;
                    }
                }
            }

            // The tracker is still null only when no enemy in m_pUnit is left unattacked, which
            // ends the enemy turn.
            if (m_pTrackingEnemy == null)
            {
                _myState = BattleState.PlayerTurn;
                MainSystem.m_UIBattleHUD.transform.FindChild("UI_Turn").GetComponent<UISprite>().flip = UIBasicSprite.Flip.Nothing;
                Manager_Sound.getInstance.PlaySFX(22);
                m_pUnit.Clear();
                // Resets every attack flag and refills m_pUnit with living PLAYER and NPC
                // controllers, showing their colour points again and restoring the default ground
                // colour.
                foreach (CChacter pChar in MainSystem.m_ListCharcters)
                {
                    pChar.m_pController.m_bAttacked = false;
                    if(pChar.eType == eCHARACTER_TYPE.PLAYER || pChar.eType == eCHARACTER_TYPE.NPC)
                    {
                        if (pChar.m_iHP > 0)
                        {
                            m_pUnit.Add(pChar.m_pController);
                            pChar.m_pController.m_pColorPoint.gameObject.SetActive(true);
                            pChar.m_pController.GroundColorDefault();
                            pChar.m_pController.IsTurnUpdate(false);
                        }
                    }
                }
                //PlayerTurn
                if (m_pUnit.Count == 0)
                {
                    MakeBattleEnd(false);
                }
            }
        }
        else if (m_pTrackingEnemy.m_pController.m_bAttacked)
        {
            // Releasing the tracker lets the next frame choose the next enemy that has not
            // attacked.
            m_pTrackingEnemy = null;
        }
    }
    public bool isEnd()
    {
        return _battleEnd;
    }
    public bool isWin()
    {
        return _isWin;
    }

    /// <summary>
    /// True in every state but Ready, including Wait while the battle scene is still loading.
    /// </summary>
    public bool battleStart()
    {
        return _myState == BattleState.Ready ? false : true;
    }

    public void EndBattle()
    {
    }
}

/// <summary>
/// Phases in the order LateUpdate moves through them; Ready is the idle state between battles,
/// which ClearData sets.
/// </summary>
public enum BattleState
{
    Ready,
    Wait,
    Start,
    PlayerTurn,
    EnemyTurn,
    End
}
