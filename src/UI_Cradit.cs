/*
 * Shows a credits prefab loaded from Resources on first access and destroys it when its tween
 * ends.
 */
using UnityEngine;

public class UI_Cradit : MonoBehaviour {
    private static UI_Cradit instance = null;

    public static UI_Cradit Getins
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = Instantiate(Resources.Load("UI/UI_Cradit")) as GameObject;
                obj.name = "UI_Cradit";
                instance = obj.AddComponent<UI_Cradit>();
            }

            return instance;
        }
    }

    public void Load(EventDelegate _callback)
    {
        TweenPosition twp = transform.FindChild("Cradit").GetComponent<TweenPosition>();

        twp.onFinished.Clear();
        twp.AddOnFinished(_callback);
        // Added after the caller's callback, so that runs before the object is destroyed; the next
        // Getins then builds a new one.
        twp.AddOnFinished(new EventDelegate(this, "DestoryObject"));
    }

    void DestoryObject()
    {
        Destroy(gameObject);
    }
}
