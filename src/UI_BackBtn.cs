/*
 * Keeps a stack of open popups and routes the Escape key through it. getInstance builds a
 * persistent GameObject on first use and calls Init to create the list. Open pushes a popup, and
 * the two Close overloads pop the top one or remove a given one. The popups remove themselves
 * through Close(gameObject) when they are dismissed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_BackBtn : MonoBehaviour
{
    public bool _canAct  = true;
    private static UI_BackBtn instance;
    private GameObject _exitPrefab;
    private GameObject _returnPrefab;

    private static List<GameObject> _myStack;

    public static UI_BackBtn getInstance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject();
                go.name = "UI_BakcBtn";
                DontDestroyOnLoad(go);
                instance = go.AddComponent<UI_BackBtn>();
                instance.Init();
            }
            return instance;
        }
    }

    public void Init()
    {
        _myStack = new List<GameObject>();
    }

    void Update()
    {
        if (!_canAct)
            return;
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // 게임 첫 시작이 아닐때
            if (MainSystem.m_iSelectSceneID != 0)
            {
                if (_myStack.Count == 0)
                {
                    if (_returnPrefab == null)
                    {
                        _returnPrefab = Resources.Load("UI/ReturnPopup") as GameObject;
                    }

                    // The button state is set on the loaded prefab itself, so each instantiated
                    // copy inherits it; YesBtn stays disabled while stage 1's BestTime is zero.
                    if (MainSystem.m_pAcount.m_pListStageClear[1].BestTime == 0)
                    {
                        _returnPrefab.transform.Find("PopupImg/YesBtn").GetComponent<UIButton>().isEnabled = false;
                    }
                    else
                    {
                        _returnPrefab.transform.Find("PopupImg/YesBtn").GetComponent<UIButton>().isEnabled = true;
                    }
                    Open(Instantiate(_returnPrefab));
                }
                else
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }
    }
    public void Clear()
    {
        _myStack.Clear();
    }
    public void Open(GameObject uiStack)
    {
        _myStack.Add(uiStack);
        Debug.Log("Open : " + uiStack.name);
    }
    public void Close()
    {
        foreach (var it in _myStack)
            Debug.Log("Close : " + it.name);

        if (_myStack.Count != 0)
        {
            // The top is removed before SendMessage, so when the popup's own Close handler removes
            // itself again, nothing is left to remove; by default SendMessage logs an error if no
            // component on the popup has a Close method.
            GameObject top = _myStack[_myStack.Count - 1];
            Close(top);
            top.SendMessage("Close");
        }
        else
        {
            // With nothing open, Escape or any other Close call opens the exit popup; its prefab
            // is loaded from Resources once and then cached.
            if (_exitPrefab == null)
            {
                _exitPrefab = Resources.Load("UI/ClosePopup") as GameObject;
            }
            Open(Instantiate(_exitPrefab));
        }
    }
    public void Close(GameObject uiStack)
    {
        _myStack.Remove(uiStack);
    }

}
