/*
 * Loading-screen singleton: getInstance instantiates the Loading prefab once, finds this component
 * among its children and keeps it across scenes. The screen is shown or hidden by changing the
 * sprite's color rather than by deactivating objects.
 */
using UnityEngine;

public class UI_Loading : MonoBehaviour {

    private UIProgressBar _progressBar;
    private UISprite _mySprite;
    private Color _alphaZero = new Color(1,1,1,0f);

    private static UI_Loading instance = null;
    public static UI_Loading getInstance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = Instantiate(Resources.Load("UI/Loading") as GameObject);
                instance      = go.GetComponentInChildren<UI_Loading>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }

    void Awake()
    {
        Init();
    }
    void Init()
    {
        _progressBar    = GetComponentInChildren<UIProgressBar>();
        _mySprite       = GetComponent<UISprite>();

        setUI(false);
    }

    public void setUI(bool isEnable)
    {
        // Runs Init here if the sprite has not been cached yet, so setUI also works when called
        // before Awake.
        if( _mySprite == null)
        {
            Init();
        }

        if(isEnable)
        {
            _mySprite.color = Color.white;
        }
        else
        {
            _mySprite.color = _alphaZero;
        }
    }

    public void setProgress(float amount)
    {
        // NGUI progress bars take values from 0 to 1.
        _progressBar.value = amount;      
    }
}
