/*
 * Applies inspector settings to a Canvas once at startup: it assigns the UI or main camera from
 * CameraManager, sets the plane distance and sorting layer, then disables itself.
 */
using UnityEngine;

public class UICanvasScreenCamera : MonoBehaviour
{
	public enum ECAMERA_TYPE
	{
		eID_CAMERA = 0,// 2D Camera
		eMAIN_CAMERA = 1,// Main Camera
	}

	private void Start()
	{
		switch (m_eCameraType)
		{
		case ECAMERA_TYPE.eID_CAMERA:
			m_cCanvas.worldCamera = CameraManager.GetUICamera();
			break;
		case ECAMERA_TYPE.eMAIN_CAMERA:
			m_cCanvas.worldCamera = CameraManager.GetCamera();
			break;
		default:
			break;
		}
		
		m_cCanvas.planeDistance = m_nPlaneDistance;
		m_cCanvas.sortingLayerName = strSortingLayers;
		// Setup is one-shot, so the component does nothing after Start.
		this.enabled = false;
	}

	[SerializeField]
	private Canvas		m_cCanvas;
	[SerializeField]
	private ECAMERA_TYPE m_eCameraType = ECAMERA_TYPE.eID_CAMERA;
	[SerializeField]
	private string strSortingLayers = "Default";
	[SerializeField]
	private float		m_nPlaneDistance = 100.0f;
}
