/*
 * On Awake, publishes this scene's main camera through MainSystem.
 */
using UnityEngine;

public class StageResource : MonoBehaviour
{
    public GameObject m_UIMain;
    public Camera m_pMainCam;
    
	void Awake()
	{
        MainSystem.m_pInGameCamara = m_pMainCam;
    }

}
