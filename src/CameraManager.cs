/*
 * Holds the UI, home and battle cameras and activates only the home or the battle camera object.
 * ChangeCamera records the current type and toggles the two objects, and DoAwake applies the
 * starting type so the scene begins in a matching state. The static accessors resolve the current
 * main camera from that type. They pass battle requests such as shake, zoom and animation on to
 * the BattleCamera, and each does nothing or returns null when no instance exists.
 */
using UnityEngine;

/// <summary>
/// カメラ管理
/// ホームカメラ・バトルカメラの切り替えとUIカメラの参照を持つ
/// </summary>
public class CameraManager : ManagerBase<CameraManager>
{
	/// <summary>
	/// カメラの種類
	/// </summary>
	public enum ECAMETA_TYPE
	{
		/// <summary>
		/// eMIN shares the value 0 with eHOME, so it names the same camera.
		/// </summary>
		eMIN = 0,
		eHOME = 0,		// ホームカメラ
		eBATTLE,		// バトルカメラ
	}

	[SerializeField]
	private Camera			m_cUICamera			= null;		// UIカメラ
	[SerializeField]
	private Camera			m_cHomeCamera		= null;		// ホームカメラ
	[SerializeField]
	private BattleCamera	m_cBattleCamera		= null;		// バトルカメラ

	/// <summary>
	/// Starts as eHOME, and DoAwake applies it to the camera objects.
	/// </summary>
	private ECAMETA_TYPE	m_eCurrentType		= ECAMETA_TYPE.eHOME;	// 現在のカメラ

	/// <summary>
	/// マネージャータイプの取得
	/// </summary>
	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eCAMERA;
	}

	/// <summary>
	/// アウェイク
	/// </summary>
	protected override void DoAwake()
	{
		ChangeCamera( m_eCurrentType );
	}

	/// <summary>
	/// 現在のメインカメラ取得
	/// </summary>
	public static Camera GetCamera()
	{
		if( !IsInstance )
		{
			return null;
		}

		// In battle, the main camera is the one held inside the BattleCamera rig, not the rig
		// object itself.
		if( Instance.m_eCurrentType == ECAMETA_TYPE.eBATTLE )
		{
			return Instance.m_cBattleCamera.GetMainCamera();
		}
		return Instance.m_cHomeCamera;
	}

	/// <summary>
	/// 現在のメインカメラのトランスフォーム取得
	/// </summary>
	public static Transform GetCameraTrans()
	{
		Camera cCamera = GetCamera();
		if( cCamera == null )
		{
			return null;
		}
		return cCamera.transform;
	}

	/// <summary>
	/// UIカメラ取得
	/// </summary>
	public static Camera GetUICamera()
	{
		if( !IsInstance )
		{
			return null;
		}
		return Instance.m_cUICamera;
	}

	/// <summary>
	/// バトルカメラ取得
	/// </summary>
	public static BattleCamera GetBattleCamera()
	{
		if( !IsInstance )
		{
			return null;
		}
		return Instance.m_cBattleCamera;
	}

	/// <summary>
	/// 現在のカメラの種類取得
	/// </summary>
	public static ECAMETA_TYPE GetCurrentCameraType()
	{
		if( !IsInstance )
		{
			// Because eMIN equals eHOME, a missing instance reports the home camera type.
			return ECAMETA_TYPE.eMIN;
		}
		return Instance.m_eCurrentType;
	}

	/// <summary>
	/// ホームカメラ開始
	/// </summary>
	public static void StartHomeCamera()
	{
		if( IsInstance )
		{
			Instance.ChangeCamera( ECAMETA_TYPE.eHOME );
		}
	}

	/// <summary>
	/// バトルカメラ開始
	/// </summary>
	public static void StartBattleCamera()
	{
		if( IsInstance )
		{
			Instance.ChangeCamera( ECAMETA_TYPE.eBATTLE );
		}
	}

	/// <summary>
	/// バトルカメラを初期位置に戻す
	/// </summary>
	public static void SetBattleCameraDefault()
	{
		if( IsInstance )
		{
			Instance.m_cBattleCamera.SetDefault();
		}
	}

	/// <summary>
	/// バトルカメラを対象にズーム（ヒットストップ演出）
	/// </summary>
	public static void StartBattleCameraZoom( Transform cTarget )
	{
		if( IsInstance )
		{
			Instance.m_cBattleCamera.StartZoom( cTarget );
		}
	}

	/// <summary>
	/// バトルカメラを揺らす
	/// </summary>
	public static void PlayBattleCameraShake()
	{
		if( IsInstance )
		{
			Instance.m_cBattleCamera.PlayShake();
		}
	}

	/// <summary>
	/// バトルカメラのアニメーション再生
	/// </summary>
	public static void PlayAnimation( ref string strClipName, QueueMode eMode )
	{
		if( IsInstance )
		{
			Instance.m_cBattleCamera.PlayAnimation( ref strClipName, eMode );
		}
	}

	/// <summary>
	/// カメラ切り替え（使うカメラだけを有効にする）
	/// </summary>
	private void ChangeCamera( ECAMETA_TYPE eType )
	{
		m_eCurrentType = eType;
		// Both objects are set on every call, so switching to the type already in use just
		// reapplies the same state.
		m_cHomeCamera.gameObject.SetActive( eType == ECAMETA_TYPE.eHOME );
		m_cBattleCamera.gameObject.SetActive( eType == ECAMETA_TYPE.eBATTLE );
	}
}
