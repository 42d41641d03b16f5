/*
 * Drives scene changes for a persistent singleton, either asynchronously behind a loading screen
 * or synchronously after a fixed fade. SceneLoadAsync sends every scene except the main one to the
 * stage scene while remembering the requested name. It then runs the LoadScene coroutine, which
 * fades, loads with progress updates, builds the map and swaps lightmaps for the battle scene. The
 * coroutine then either finishes the fade or starts the one load queued by setNextLoad. _isFade
 * keeps a chained load from fading a second time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Manager_SceneLoad : MonoBehaviour
{
    static Manager_SceneLoad instance;


    string        _stageName;
    string        _nextScene = null;
    LoadSceneMode _sceneMode;

    string _addNextScene = null;
    LoadSceneMode _addSceneMode;

    private bool _isFade = false;

    Manager_SceneCreate sceneCreate = null;

    public static Manager_SceneLoad getInstance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject();
                obj.name = "SceneLoadManager";
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<Manager_SceneLoad>();
            }
            return instance;
        }
    }

    public void SceneLoadAsync(string nextScene, LoadSceneMode sceneMode)
    {       
        _nextScene = nextScene;
        _stageName = nextScene;

        if (!nextScene.Equals(INI._sMainScene) )
        {     
            _nextScene = INI._sStageScene;
        }
       
        _sceneMode = sceneMode;

        // A Single load also resets TextReload; additive loads keep its state.
        if(_sceneMode == LoadSceneMode.Single)
        {
            TextReload.GetIns.Reset();
        }

            // Started by name, so renaming LoadScene breaks this call without a compile error.
            StartCoroutine("LoadScene");


    }

    //***********************************************************

    public void setNextLoad(string nextScene, LoadSceneMode sceneMode)
    {
        // One pending slot: a second call before the load finishes replaces the first, and
        // LoadScene clears it once used.
        _addNextScene = nextScene;
        _addSceneMode = sceneMode;
    }

    //***********************************************************

    IEnumerator LoadScene()
    {
        // The second load of a chain starts while _isFade is still true, because StartCoroutine
        // runs it up to its first yield before the flag is reset below, so it skips this fade.
        if(!_isFade)
        {
            _isFade = true ;
            Fade(true, 1);
            yield return new WaitForSeconds(1);
        }


        UI_Loading.getInstance.setUI(true);
        AsyncOperation async = SceneManager.LoadSceneAsync(_nextScene, _sceneMode);
        while (!async.isDone)
        {
            UI_Loading.getInstance.setProgress(async.progress);
            yield return true;
        }

        if (async.isDone)
        {
            Debug.Log(_nextScene + " load is done");
            UI_BackBtn.getInstance.Clear();
            if (!(_nextScene.Equals(INI._sMainScene)) && _nextScene.Equals(INI._sBattleScene) )
            {
                // Builds the map once the battle scene has finished loading; the creator singleton
                // is fetched on first use and cached.
                if (sceneCreate == null)
                {
                    sceneCreate = Manager_SceneCreate.getInstance;
                }
                sceneCreate.LoadMap(_stageName);

            }

            if(_nextScene.Equals(INI._sBattleScene))
            {
                Debug.Log("BattleScene Active");
                SceneManager.SetActiveScene(SceneManager.GetSceneByName(INI._sBattleScene));
                // Every lightmap slot is replaced by one entry whose far map is the night or day
                // texture, picked by the stage's skybox path. The battle scene is made active only
                // for this, and the stage scene is made active afterwards.
                LightmapData[] lightmapArray = LightmapSettings.lightmaps;

                LightmapData mapdata = new LightmapData();
                if(Stage_Table.Getins.pDic[MainSystem.m_iSelectSceneID].skyBoxMat == "Light/skybox_night")
                {
                    mapdata.lightmapFar = Resources.Load("Light/Lightmap_night") as Texture2D;
                }
                else
                {
                    mapdata.lightmapFar = Resources.Load("Light/Lightmap_day") as Texture2D;
                }
                for (int i = 0; i < lightmapArray.Length; i++)
                {
                    lightmapArray[i] = mapdata;
                }
                LightmapSettings.lightmaps = lightmapArray;

                SceneManager.SetActiveScene(SceneManager.GetSceneByName(INI._sStageScene));
                
            }

            if (_addNextScene == null)
            {
                if(UI_Loading.getInstance)
                {
                    Debug.Log("loading");
                    Fade(true, 0.001f);
                    yield return new WaitForSeconds(0.7f);
                    UI_Loading.getInstance.setUI(false);
                    // Stage 1 loading into the stage or battle scene leaves the screen dark; in
                    // this class, EndLoadScene is what fades it back.
                    if (MainSystem.m_iSelectSceneID != 1 || (!_nextScene.Equals(INI._sStageScene) && !_nextScene.Equals(INI._sBattleScene)))
                    {
                        Fade(false, 0.5f);
                    }
                }

            }
            else
            {
                // Runs the queued load next and clears the slot so it runs only once.
                _nextScene = _addNextScene;
                _sceneMode = _addSceneMode;
                _addNextScene = null;
                UI_Fade.getInstance.EndFade();
                StartCoroutine("LoadScene");
            }
            _isFade = false;
        }
        yield return async;
    }

    //***********************************************************

    public void StartSceneLoad(string nextScene, LoadSceneMode sceneMode)
    {

        Fade(true, 1);
        _nextScene = nextScene;
        _sceneMode = sceneMode;

        if (_sceneMode == LoadSceneMode.Single)
        {
            TextReload.GetIns.Reset();
        }

        // Invoked by name after one second, the length of the fade started above.
        Invoke("NextScene", 1f);
    }

    public void Fade(bool fadeIn, float time)
    {
        
        if(fadeIn)
        {
            Debug.Log("FadeIn");
            UI_Fade.getInstance.FadeIn(time,Color.black);
        }

        else
        {
            Debug.Log("FadeOut");
            UI_Fade.getInstance.FadeOut(time, Color.black);
        }
    }

    public void EndLoadScene()
    {
        Fade(false, 1);
        _isFade = false;
    }


    void NextScene()
    {
        UI_Fade.getInstance.EndFade();
        if (_nextScene != null)
        {
            UI_BackBtn.getInstance.Clear();
            SceneManager.LoadScene(_nextScene, _sceneMode);
            Fade(false, 0.3f) ;
        }
    }

    public bool isEndFade()
    {

        return UI_Fade.getInstance.isDark();
    }

    public bool isLoaded(string sceneName)
    {

        return SceneManager.GetSceneByName(sceneName).isLoaded;
    }
}
