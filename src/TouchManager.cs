/*
 * During battle, each frame passes touch handling to BattleController, and checks touch 0 only
 * while 1 to maxCount touches are down. setBattle turns off camera movement while battling.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour
{
	private Camera _battleCamera;

	private GameObject _buttons;
	private BattleManager _battleManager;

	public static int maxCount = 5;

	private void Awake()
	{
		Init();
	}

	private void Init()
	{
		_battleCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
		_battleManager = GetComponent<BattleManager>();
	}

	private void Update()
	{
		if (_battleManager.battleStart())
		{
			BattleController.TouchUpdate();
			// With maxCount 5, one to five touches are checked; zero or six or more are skipped.
			if (0 < Input.touchCount && Input.touchCount < maxCount + 1)
			{
				BattleController.TouchCheck(0, _battleCamera);
			}
		}
	}

	public void setBattle(bool isBattle)
	{
		_battleCamera.GetComponent<CameraMove>().enabled = !isBattle;
	}
}
