/*
 * Drives the battle camera rig: a parent transform that shakes and a child main camera that moves
 * toward a target during hit-stop. Awake records the default poses and field of view. LateUpdate
 * advances the shake and then the zoom each frame. SetDefault stops both, stops the camera
 * animation and restores the recorded values. The shake moves the parent's local position while
 * the zoom moves the child's world position, so the two stack; the class also exposes the main
 * camera and swaps post-processing profiles on the main and map cameras.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

/// <summary>
/// バトルカメラ
/// 揺れ・ヒットストップ時のズーム・カメラアニメーションとポストエフェクトを扱う
/// </summary>
public class BattleCamera : MonoBehaviour
{
	[SerializeField]
	private Camera					m_cMainCamera					= null;		// メインカメラ
	[SerializeField]
	private PostProcessingBehaviour	m_cMainCameraPostProcessing		= null;		// メインカメラのポストエフェクト
	[SerializeField]
	private PostProcessingBehaviour	m_cMapCameraPostProcessing		= null;		// マップカメラのポストエフェクト
	[SerializeField]
	private Animation				m_cAnimation					= null;		// カメラアニメーション

	/// <summary>
	/// Cached in Awake; the shake offsets this transform, not the camera itself.
	/// </summary>
	private Transform	m_cTrans				= null;		// 揺らす親（自身）
	private Transform	m_cCameraTrans			= null;		// メインカメラ
	/// <summary>
	/// Captured once in Awake; SetDefault and the end of each shake return to these values.
	/// </summary>
	private Vector3		m_vDefaultPos			= GlobalParam.vZero;
	private Quaternion	m_qDefaultRot			= Quaternion.identity;
	private Vector3		m_vCameraDefaultPos		= GlobalParam.vZero;
	private Quaternion	m_qCameraDefaultRot		= Quaternion.identity;
	private float		m_fDefaultFov			= 0.0f;

	// 揺れ
	private float		m_fShakeTime			= 0.0f;		// 揺れ経過時間
	private float		m_fShakeDuration		= 0.0f;		// 揺れ時間
	private float		m_fShakeStrength		= 0.0f;		// 揺れ幅
	private int			m_nShakeVibration		= 0;		// 揺れ回数
	/// <summary>
	/// Starting at -1 forces a new direction on the first frame, because step 0 always differs from
	/// it.
	/// </summary>
	private int			m_nShakeStep			= -1;		// 現在の揺れ番号
	private Vector3		m_vShakeDir				= GlobalParam.vZero;	// 現在の揺れ方向

	// ズーム
	private bool		m_bZoom					= false;
	private float		m_fZoomTime				= 0.0f;		// ズーム経過時間
	private float		m_fZoomDuration			= 0.0f;		// ズーム時間
	private float		m_fZoomOffset			= 0.0f;		// 対象からの距離
	private Vector3		m_vZoomStartPos			= GlobalParam.vZero;
	private Transform	m_cZoomTarget			= null;

	/// <summary>
	/// アウェイク（初期位置を覚えておく）
	/// </summary>
	private void Awake()
	{
		m_cTrans			= transform;
		// The main camera must be assigned in the inspector, since its transform and field of view
		// are read here at once.
		m_cCameraTrans		= m_cMainCamera.transform;
		m_vDefaultPos		= m_cTrans.localPosition;
		m_qDefaultRot		= m_cTrans.localRotation;
		m_vCameraDefaultPos	= m_cCameraTrans.localPosition;
		m_qCameraDefaultRot	= m_cCameraTrans.localRotation;
		m_fDefaultFov		= m_cMainCamera.fieldOfView;
	}

	/// <summary>
	/// 後更新
	/// </summary>
	private void LateUpdate()
	{
		UpdateShake();
		UpdateZoom();
	}

	/// <summary>
	/// メインカメラ取得
	/// </summary>
	public Camera GetMainCamera()
	{
		return m_cMainCamera;
	}

	/// <summary>
	/// メインカメラのポストエフェクト取得
	/// </summary>
	public PostProcessingBehaviour GetMainCameraPostProcessingBehaviour()
	{
		return m_cMainCameraPostProcessing;
	}

	/// <summary>
	/// メインカメラのポストエフェクト設定
	/// </summary>
	public void SetMainCameraPostProcessingProfile( PostProcessingProfile cProfile )
	{
		m_cMainCameraPostProcessing.profile = cProfile;
	}

	/// <summary>
	/// マップカメラのポストエフェクト設定
	/// </summary>
	public void SetMapCameraPostProcessingProfile( PostProcessingProfile cProfile )
	{
		m_cMapCameraPostProcessing.profile = cProfile;
	}

	/// <summary>
	/// 初期状態に戻す（揺れ・ズーム・アニメーションを止める）
	/// </summary>
	public void SetDefault()
	{
		// A zero duration is what UpdateShake treats as not shaking.
		m_fShakeDuration	= 0.0f;
		m_bZoom				= false;
		m_cZoomTarget		= null;
		m_cAnimation.Stop();

		m_cTrans.localPosition			= m_vDefaultPos;
		m_cTrans.localRotation			= m_qDefaultRot;
		m_cCameraTrans.localPosition	= m_vCameraDefaultPos;
		m_cCameraTrans.localRotation	= m_qCameraDefaultRot;
		m_cMainCamera.fieldOfView		= m_fDefaultFov;
	}

	/// <summary>
	/// 揺れ開始
	/// </summary>
	public void PlayShake()
	{
		m_fShakeTime		= 0.0f;
		m_fShakeDuration	= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.CAMERA_SHAKE_DURATION );
		m_fShakeStrength	= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.CAMERA_SHAKE_STREANGTH );
		// Clamped so there is always at least one direction window per shake.
		m_nShakeVibration	= Mathf.Max( 1, ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.CAMERA_SHAKE_VIBRATION ) );
		m_nShakeStep		= -1;
	}

	/// <summary>
	/// 対象へのズーム開始
	/// </summary>
	public void StartZoom( Transform cTarget )
	{
		if( cTarget == null )
		{
			return;
		}

		m_bZoom				= true;
		m_fZoomTime			= 0.0f;
		m_fZoomDuration		= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.CAMERA_HITSTOP_ZOOM_TIME );
		m_fZoomOffset		= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.CAMERA_HITSTOP_ZOOM_OFFSET );
		// The lerp always starts from this world position, even if the target moves afterwards.
		m_vZoomStartPos		= m_cCameraTrans.position;
		m_cZoomTarget		= cTarget;
	}

	/// <summary>
	/// アニメーション再生
	/// </summary>
	public void PlayAnimation( ref string strClipName, QueueMode eMode )
	{
		m_cAnimation.PlayQueued( strClipName, eMode );
	}

	/// <summary>
	/// 揺れ更新（揺れ回数ごとに向きを変え、時間とともに弱める）
	/// </summary>
	private void UpdateShake()
	{
		if( m_fShakeDuration <= 0.0f )
		{
			return;
		}

		m_fShakeTime += Time.deltaTime;
		// When the duration is reached, the parent snaps back to its default position and the
		// shake stops.
		if( m_fShakeTime >= m_fShakeDuration )
		{
			m_fShakeDuration		= 0.0f;
			m_cTrans.localPosition	= m_vDefaultPos;
			return;
		}

		float fRate = m_fShakeTime / m_fShakeDuration;
		// Example: with a duration of 0.5 and a vibration of 5, at 0.12 seconds fRate is 0.24 and
		// the step is 1, so a new direction is picked every tenth of a second.
		int nStep = (int)( fRate * m_nShakeVibration );
		if( nStep != m_nShakeStep )
		{
			m_nShakeStep	= nStep;
			// Each axis is random in -1..1, so the direction is not normalized and its length
			// varies from step to step.
			m_vShakeDir		= new Vector3( Random.Range( -1.0f, 1.0f ), Random.Range( -1.0f, 1.0f ), Random.Range( -1.0f, 1.0f ) );
		}

		// The amplitude fades linearly; at fRate 0.24 the offset is 76 percent of the strength
		// along the current direction.
		m_cTrans.localPosition = m_vDefaultPos + m_vShakeDir * ( m_fShakeStrength * ( 1.0f - fRate ) );
	}

	/// <summary>
	/// ズーム更新（ヒットストップ中も進むように実時間で動かす）
	/// </summary>
	private void UpdateZoom()
	{
		if( !m_bZoom || m_cZoomTarget == null )
		{
			return;
		}

		// Unscaled time keeps the zoom moving while Time.timeScale is lowered or zero for
		// hit-stop. The shake uses scaled time instead.
		m_fZoomTime += Time.unscaledDeltaTime;
		float fRate = 1.0f;
		// A non-positive duration jumps straight to the end position.
		if( m_fZoomDuration > 0.0f )
		{
			fRate = Mathf.Clamp01( m_fZoomTime / m_fZoomDuration );
		}

		// The end point is recomputed every frame from the target's current position, set back
		// along the camera's forward axis. After fRate reaches 1 the camera keeps following the
		// target until SetDefault clears the zoom.
		Vector3 vEndPos = m_cZoomTarget.position - m_cCameraTrans.forward * m_fZoomOffset;
		m_cCameraTrans.position = Vector3.Lerp( m_vZoomStartPos, vEndPos, fRate );
	}
}
