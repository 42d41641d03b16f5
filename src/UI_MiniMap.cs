/*
 * Opens and closes the stage map. Open wires up references, pops the texture in and runs OpenAnim.
 * OpenAnim slides the left and right button groups outward for about 0.2 s, then loads the stage
 * image, fits it within 1100 by 600, and places the exit button and frame. While the texture has
 * an image, Update maps the player's world position onto it as a marker. Close slides the buttons
 * back, restores their saved positions and destroys the map; each callback runs once the 0.2 s has
 * passed.
 */
using UnityEngine;
using System.Collections;

public class UI_MiniMap : MonoBehaviour {

    private Texture _curImage;
    private UITexture _myTexture;
    private UISprite _playerPosUI;

	private Transform _player;
    private Vector2 _worldMapSize;

    private Vector2 Max_MapSize = new Vector2(1100, 600);

    private float _maxTime = 0.2f;
    private float _curTime;

    private float _moveSpeed = 4f;

    private GameObject[] _moveBtns;
    private Vector3[] _firstPos;

    private CollBackStory _callFunc;

	private void Init () {
        _myTexture = GetComponentInChildren<UITexture>();
        _playerPosUI = _myTexture.transform.Find("Player").GetComponent<UISprite>();

        // Hidden until OpenAnim finishes, while OpenScaling runs on the texture object.
        _myTexture.alpha = 0;
        _player = MainSystem.m_pFieldPlayer.transform;

        EventDelegate eventDelegate = new EventDelegate();

        eventDelegate.Set(GameObject.Find("UI Root").GetComponent<UI_StageScene>(), "MapUITouch");

        _myTexture.transform.Find("Exit").GetComponent<UIButton>().onClick.Add(eventDelegate);

        _moveBtns = new GameObject[2];
        _moveBtns[0] = GameObject.Find("UI Root/UIs/FieldImg/LeftButtons");
        _moveBtns[1] = GameObject.Find("UI Root/UIs/FieldImg/RightButtons");

        // Saved here so that CloseAnim can put the buttons back exactly instead of only reversing
        // the drift.
        _firstPos = new Vector3[_moveBtns.Length];

        for (int i = 0; i < _firstPos.Length; ++i)
            _firstPos[i] = _moveBtns[i].transform.position;

	}
	
	void Update () {
	    if(_myTexture.mainTexture != null)
            setPlayerPos();
	}

    void setPlayerPos()
    {
        // Gives the player's position as a fraction of the world size, with y raised by 0.55
        // before dividing.
        Vector2 calPlayerPos = new Vector2(_player.position.x / _worldMapSize.x, (_player.position.y + 0.55f) / _worldMapSize.y);

        Vector2 calUIPos = new Vector2(calPlayerPos.x * _myTexture.width, calPlayerPos.y * _myTexture.height + 10);
        // Subtracting half the texture size turns a bottom-left origin into a centred one. For
        // example, a 1000x500 map with fraction (0.5,0.5) gives (500,260) - (500,250) = (0,10).
        _playerPosUI.transform.localPosition = calUIPos - new Vector2(_myTexture.width, _myTexture.height) * 0.5f;
    }

    public void Open(CollBackStory callbackFn)
    {
		Init();
        _callFunc = callbackFn;
        UIEffect.getInstance.OpenScaling(_myTexture.gameObject);
        StartCoroutine("OpenAnim");
    }

    IEnumerator OpenAnim()
    {
        // Each step waits one frame's worth of time and then restarts itself, until _curTime
        // passes 0.2.
        yield return new WaitForSeconds(Time.deltaTime);

        // At speed 4 over about 0.2 s, each group moves roughly 0.8 units.
        _moveBtns[0].transform.position += Vector3.left * Time.deltaTime * _moveSpeed;
        _moveBtns[1].transform.position += Vector3.right * Time.deltaTime * _moveSpeed;

        _curTime += Time.deltaTime;

        if (_curTime > _maxTime)
        {
            _myTexture.alpha = 1;
            _curTime = 0;
			_callFunc();

			_curImage = Resources.Load("UI/Stage_Image/Stage_"+MainSystem.m_iSelectSceneID) as Texture;
            _myTexture.mainTexture = _curImage;
            _myTexture.MakePixelPerfect();

            Vector2 imgSize = new Vector2(_curImage.width, _curImage.height);

            // Height is fitted first, then width, so an image too tall and too wide ends within both
            // 600 and 1100.
            if (imgSize.y > Max_MapSize.y)
            {
                // Example: a 2200x1200 image becomes 1100x600 at this step, and the width check
                // then leaves it alone.
                float ratio = Max_MapSize.y / imgSize.y;

                imgSize.y = Max_MapSize.y;
                imgSize.x = imgSize.x * ratio;
            }
            if (imgSize.x > Max_MapSize.x)
            {
                float ratio = Max_MapSize.x / imgSize.x;

                imgSize.x = Max_MapSize.x;
                imgSize.y = imgSize.y * ratio;
            }

            _myTexture.width = (int)imgSize.x;
            _myTexture.height = (int)imgSize.y;

            // These world extents, taken from MainSystem and scaled by 1.5, are the divisors used
            // in setPlayerPos.
            _worldMapSize = new Vector2(MainSystem._widthNum, MainSystem._heightNum) * 1.5f;
            setPlayerPos();

            // Half the size, measured from the centre, puts Exit at the texture's top-right
            // corner.
            _myTexture.transform.Find("Exit").localPosition = new Vector2(_myTexture.width, _myTexture.height) / 2;

            // The frame is 2.5% larger than the image on each axis.
            float frameScale = 1.025f;
            UISprite frame = _myTexture.transform.Find("Frame").GetComponent<UISprite>();
            frame.width = (int)(_myTexture.width * frameScale);
            frame.height = (int)(_myTexture.height * frameScale);
        }
        else
            StartCoroutine("OpenAnim");
    }

    public void Close(CollBackStory callbackFn)
    {
        _callFunc = callbackFn;
        StartCoroutine("CloseAnim");
    }

    IEnumerator CloseAnim()
    {
        yield return new WaitForSeconds(Time.deltaTime);

        _moveBtns[0].transform.position += Vector3.right * Time.deltaTime * _moveSpeed;
        _moveBtns[1].transform.position += Vector3.left * Time.deltaTime * _moveSpeed;

        _curTime += Time.deltaTime;

        if (_curTime > _maxTime)
        {
            _curTime = 0;
            _callFunc();

            // Restoring the saved positions undoes any drift caused by uneven frame times.
            for (int i = 0; i < _firstPos.Length; ++i)
                _moveBtns[i].transform.position = _firstPos[i];
            

            Destroy(gameObject);
        }
        else
            StartCoroutine("CloseAnim");
    }

}
