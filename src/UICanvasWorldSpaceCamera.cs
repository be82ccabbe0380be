/*
 * Assigns a Canvas the CameraManager camera, falling back to Camera.main, and caches a camera
 * transform the same way; Update can then make this object follow that camera.
 */
using UnityEngine;

public class UICanvasWorldSpaceCamera : MonoBehaviour
{
	void Start()
	{
		Camera cameras = CameraManager.GetCamera();
		if( null != cameras )
		{
			m_cCanvas.worldCamera = cameras;
		}
		else
		{
			m_cCanvas.worldCamera = Camera.main;
		}

		m_cCameraTrans = CameraManager.GetCameraTrans ();
		if( null == m_cCameraTrans )
			m_cCameraTrans = Camera.main.transform;
			
	}

	void Update()
	{
		if( m_bCameraTrace )
		{
			// Copying position and rotation each frame keeps the canvas locked to the camera's
			// pose.
			this.transform.position = m_cCameraTrans.position;
			this.transform.rotation = m_cCameraTrans.rotation;
		}
	}

	[SerializeField]
	private Canvas		m_cCanvas;
    [SerializeField]
    private bool m_bCameraTrace = false;
    private Transform m_cCameraTrans;
}
