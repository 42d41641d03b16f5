/*
 * Holds global tuning values and names as writable static fields that other classes read directly.
 * CsPlayer takes its forces and collider heights from here, and InputController takes its swipe
 * threshold. Because the fields are static and writable, a change at runtime reaches every reader
 * at once.
 */
using UnityEngine;

public static class INI
{
	/// <summary>
	/// player INI
	/// </summary>
	public static float WidthMovePower = 20.0f;
	public static float WidthRunPower = 30.0f;
	public static float whdthCrawlPower = 2.0f;
	public static float HigthMovePower = 650.0f;
	public static float SlidingPower = 500.0f;
	public static float PressKeyTime = 2.0f;
	public static float DragMoveRange = 300.0f;

	/// <summary>
	/// Standing and low capsule heights used by SetCollider; the standing height is also the
	/// ceiling probe length in HeadUpCheck.
	/// </summary>
	public static float m_fMidCollider = 1.5f;
	public static float m_fDownCollider = 0.5f;

	// user value
	public static float m_fWalkSpeed = 1.5f;
	public static float m_fRunSpeed = 3.0f;
	public static float m_fJumpSpeed = 1.0f;
	public static float m_fJumpXSpeed = 5.0f;
	/// <summary>
	/// Half of 9.81.
	/// </summary>
	public static float m_fGravity = 4.905f;
	public static float m_fAIMoveSpeed = 7.5f;

	// Battle color
	public static Color m_cReady = new Color(147.0f/255.0f, 1.0f, 143.0f/255.0f, 1.0f);
	public static Color m_cAttack = new Color(1.0f, 148.0f/255.0f, 145.0f/255.0f, 1.0f);
	public static Color m_cEndAttack = new Color(128/255.0f, 211/255.0f, 1.0f, 1.0f);
	/// <summary>
	/// The three-argument Color constructor leaves alpha at 1.
	/// </summary>
	public static Color m_cPick = new Color(214.0f/255.0f, 42.0f/255.0f, 42.0f/255.0f);

	// Battle
	public static int m_iCatPrice = 2;
	public static int m_iCatGrade = 2;

	public static float m_fLogoTime = 1.0f;
	public static float _slowSpeed = 1.0f;
	public static float _walkSpeed = 2.0f;
	public static float _runSpeed = 5.0f;

	//@sIring
	public static float m_fWalkSound = 1.0f;
	public static float m_fRunSound = 0.38f;
	
	public static int[] starReward = new int[4]{1, 1, 3, 5};
	public static float[] timeRate = new float[2]{1.5f,2.0f};


	// SceneName
	public static string _sFieldScene = "Stage_";
	public static string _sMainScene = "MainScene";
	public static string _sStageScene = "StageScene";
	public static string _sBattleScene = "battleScene";
	public static string _sTitleScene = "TitleScene";

	//option
	public static bool m_bBGMPlay = true;
	public static bool m_bSFXPlay = true;

	//dubug
	public static bool m_bDubugMode = false;

}
