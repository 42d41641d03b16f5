/*
 * Handles the title screen. On Awake, every child label is set to UI string 0. The first call to
 * TouchToStart starts exactly one scene load, and later touches are ignored through _isTouch. A
 * stage-1 record with a BestTime of 0 sends the player to field scene 1 with the battle scene
 * queued additively; every other case opens the main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour {
    Manager_SceneLoad _sceneManager;

    bool _isFirst;
    bool _isTouch;

    void Awake()
    {
        _sceneManager = Manager_SceneLoad.getInstance;

        //글씨 일본어 수정
        UILabel[] labels = GetComponentsInChildren<UILabel>();

        for(int i = 0; i < labels.Length; i++)
        {
            labels[i].text = UI_Table.GetIns.GetString(0);
        }       
    }

    public void TouchToStart()
    {
        _isFirst = false;
        // With no stage-1 record at all, _isFirst stays false and the main scene is loaded.
        if(MainSystem.m_pAcount.m_pListStageClear.ContainsKey(1))
        {
            _isFirst = MainSystem.m_pAcount.m_pListStageClear[1].BestTime == 0;
        }

        if (!_isTouch)
        {
            _isTouch = true;

            if(_isFirst)
            {
                MainSystem.m_iSelectSceneID = 1;

                // The field scene name is built by appending the stage number, so stage 1 uses
                // INI._sFieldScene followed by "1".
                _sceneManager.SceneLoadAsync(INI._sFieldScene + 1, LoadSceneMode.Single);
                _sceneManager.setNextLoad(INI._sBattleScene, LoadSceneMode.Additive);
            }
            else
            {
                _sceneManager.SceneLoadAsync(INI._sMainScene, LoadSceneMode.Single);
            }
        }
    }
}
