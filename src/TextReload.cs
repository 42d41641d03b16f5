/*
 * A non-component singleton, created on first access, that holds GameObjects whose text must be
 * refreshed; Reload sends each a TextLoad message and Reset swaps in an empty list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextReload
{
    private static TextReload instance = null;
    public List<GameObject> _texts = new List<GameObject>();

    public static TextReload GetIns
    {
        get
        {
            if (instance == null)
                instance = new TextReload();
            return instance;
        }
    }

    public void Reset()
    {
        _texts.Clear();
        _texts = null;
        _texts = new List<GameObject>();
    }

    public void Reload()
    {
        foreach (GameObject it in _texts)
            it.SendMessage("TextLoad");
    }
}
