/*
 * At start, letterboxes or pillarboxes the attached camera so its viewport keeps the m_fX:m_fY
 * aspect, then spawns two copies of m_objBackScissor whose cameras fill the leftover bars.
 */
using UnityEngine;

public class MyCameraSeting : MonoBehaviour
{
	public GameObject m_objBackScissor;
	public float m_fX = 16.0f;
	public float m_fY = 9.0f;

	private void Start()
	{
		UpdateResolution();
	}

	private void UpdateResolution()
	{
		Camera t_camera = GetComponent<Camera>();
		if(t_camera == null) return;

		// Pixels per aspect unit on each axis, where the larger value marks the axis with spare
		// room; for example, 2560x1080 at 16:9 gives 160 and 120.
		float t_fSourceRatio = Screen.width/ m_fX;
		float t_fTargetRatio = Screen.height/ m_fY;

		if(t_fSourceRatio > t_fTargetRatio)
		{
			// Fraction of the screen each bar takes: (160-120)*0.5/160 = 0.125, so the camera
			// keeps 0.75 of its width (1920 px, exactly 16:9) and shifts right by 0.125.
			float t_fSize = (t_fSourceRatio - t_fTargetRatio) * 0.5f;

			t_fSize /= t_fSourceRatio;

			t_camera.rect = new Rect(((Screen.width * t_fSize)/Screen.width) + (t_camera.rect.x * (1 - 2 * t_fSize)),
				t_camera.rect.y,
				t_camera.rect.width * (1 - 2 * t_fSize),
				t_camera.rect.height);

			GameObject go = Instantiate(m_objBackScissor);
			go.GetComponent<Camera>().rect = new Rect(0f, 0, (Screen.width * t_fSize)/Screen.width, 1f);

			GameObject go2 = Instantiate(m_objBackScissor);
			go2.GetComponent<Camera>().rect = new Rect((Screen.width - (Screen.width * t_fSize))/Screen.width, 0, (Screen.width * t_fSize)/Screen.width, 1f);
		}
		else if(t_fSourceRatio < t_fTargetRatio)
		{
			float t_fSize = (t_fTargetRatio - t_fSourceRatio) * 0.5f;
			t_fSize /= t_fTargetRatio;

			t_camera.rect = new Rect(t_camera.rect.x,
				((Screen.height* t_fSize) /Screen.height) + (t_camera.rect.y * (1 - 2 * t_fSize)),
				t_camera.rect.width,
				t_camera.rect.height * (1 - 2 * t_fSize));

			GameObject go = Instantiate(m_objBackScissor);
			go.GetComponent<Camera>().rect = new Rect(0f, 0, 1f, (Screen.height* t_fSize)/Screen.height);

			GameObject go2 = Instantiate(m_objBackScissor);
			go2.GetComponent<Camera>().rect = new Rect(0f, (Screen.height - (Screen.height* t_fSize))/Screen.height, 1f, (Screen.height* t_fSize)/Screen.height);
		}
	}
}
