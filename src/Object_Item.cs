/*
 * Spins a pickup while unpaused. When the player enters, it shows the talk icon and starts a
 * timer. Staying more than 0.5 seconds hands this object and its tag to Inventory.setItem once.
 * Leaving earlier cancels the timer and hides the icon.
 */
using UnityEngine;

public class Object_Item : MonoBehaviour
{
    const string _sPlayer = "Player";
    public float _rotateSpeed;
    private float _maxTime = 0.5f;
    private float _curTime;
    private bool _isTrigger;
    UI_PlayerEmotion _emotionUI;

    void Awake()
    {
        _emotionUI = GameObject.Find("EmotionIcon").GetComponent<UI_PlayerEmotion>();
    }

    void Update()
    {
        if (MainSystem._isPause)
        {
            return;
        }
        transform.Rotate(0, _rotateSpeed * Time.deltaTime, 0);

        if (_isTrigger)
        {
            _curTime += Time.deltaTime;
            if (_curTime > _maxTime)
            {
                _curTime = 0;
                _isTrigger = false;
                // _isTrigger is cleared first, so the pickup is handed over once per entry.
                Inventory.getInstance.setItem(gameObject, transform.tag);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == _sPlayer)
        {
            _isTrigger = true;
            _emotionUI.TalkIcon(true, transform.tag);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == _sPlayer)
        {
            _isTrigger = false;
            _curTime = 0;
            _emotionUI.TalkIcon(false, transform.tag);
        }
    }
}
