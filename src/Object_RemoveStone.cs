/*
 * Removes a stone one second after the player touches it by hiding its MyObj child and disabling
 * its collider, then restores it three seconds later. _isCol keeps a second touch from starting
 * another timer.
 */
using UnityEngine;
using System.Collections;

public class Object_RemoveStone : MonoBehaviour
{
    const string _sPlayer = "Player";
    GameObject _myObj;
    BoxCollider _myCol;
    float _removeTime = 1.0f;
    float _resetTime = 3.0f;
    bool _isCol;
    
	void Awake()
    {
        _myObj = transform.Find("MyObj").gameObject;
        _myCol = GetComponent<BoxCollider>();
	}

    IEnumerator RemoveStone()
    {
        yield return new WaitForSeconds(_removeTime);

        if (_isCol)
        {
            _myObj.SetActive(false);
            _myCol.enabled = false;

            yield return new WaitForSeconds(_resetTime); 
            Reset();
        }
    }

    public void Reset()
    {
        _isCol = false;
        _myObj.SetActive(true);
        _myCol.enabled = true;
        // The coroutine is stopped by name, which matches how it was started, so a pending removal
        // is cancelled.
        StopCoroutine("RemoveStone");
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag(_sPlayer) && !_isCol)
        {
            _isCol = true;
            StartCoroutine("RemoveStone");
        }
    }
}
