/*
 * Starts the game. It creates the INI file if it can't be loaded, loads sound, every data table
 * and the account, and in debug mode grants two cats and 50 money. It then plays the logo music,
 * keeps the screen from sleeping, and after INI.m_fLogoTime has a DestoryObject call LoadScene to
 * open the title scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene_Logo : MonoBehaviour {

    void Start ()
    {
        //INI 없으면 INI 파일 추가
        if(Utillity.LoadINI() == false)
        {
            Utillity.SaveINI();
        }

        Manager_Sound.getInstance.Load();
        //테이블 초기화
        Item_Table.Getins.Load();
        Character_Table.Getins.Load();
        Stage_Table.Getins.Load();
        StageCreate_Table.Getins.Load();
        UI_Table.GetIns.Load();
        Level_Table.Getins.Load();
        Tiled_Table.Getins.Load();
        Utillity.LoadAcount();

        //디버그 모드 -- 고양이 지급
        if (INI.m_bDubugMode == true)
        {
            Utillity.SetCat(2);
            Utillity.SetCat(3);
            PlayerPrefs.DeleteAll();
            MainSystem.m_pAcount.money = 50;
        }



        //몇초후 넘어갈건지
        gameObject.AddComponent<DestoryObject>().Init(INI.m_fLogoTime, LoadScene);
        Manager_Sound.getInstance.PlayBGM((int)eBGM.Logo, true);


        Screen.sleepTimeout = SleepTimeout.NeverSleep;

    }

    void LoadScene()
    {
        //메인으로 이동
        SceneManager.LoadScene(INI._sTitleScene);
    }

}
