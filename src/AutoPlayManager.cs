/*
 * Keeps a per-instance list of pending auto-play actions and a current auto-play mode behind
 * static accessors that reach the single instance through ManagerBase. Registration stores a
 * delay, a message and a callback as one AutoPlayData entry, but only when IsAutoPlaying reports
 * true and an instance exists. The two setters carry the Conditional attribute, so calls to them
 * are removed at compile time unless GALNOLIN_DEBUG is defined. IsAutoPlaying and GetAutoPlayType
 * return constants (false and eSTOP), so callers always see auto play as stopped. The instance
 * destroys its own GameObject on awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class AutoPlayManager : ManagerBase<AutoPlayManager>
{
	//=============================================================
	//定数
	//=============================================================
	public enum EAUTO_PLAY_TYPE
	{
		eSTOP,
		eBATTLE_MODE,
		eRUSH_MODE,
		eALL_MODE,
	};

	public class AutoPlayData
	{
		/// <summary>
		/// Callback run when this entry starts; m_fStartPlayTime holds the delay passed to
		/// RegisterAutoPlay.
		/// </summary>
		public OnStartAutoPlay m_onStartAutoPlay = null;
		public float m_fStartPlayTime = 0.0f;
		public string m_strMessage = string.Empty;
	}
	
	/// <summary>
	/// メモリ情報
	/// </summary>
	public class MemoryData
	{
		public float total = 0;
		public float texture = 0;
		public float mesh = 0;
		public float audio = 0;
		public float animation = 0;
		public float textAsset = 0;
		public float font = 0;
		public float lighting = 0;
		public float chara = 0;
		public float effect = 0;
		public float ui = 0;
	}
	
	//=============================================================
	//クラス
	//=============================================================
	/// <summary>
	/// オート再生開始時の処理のコールバック
	/// </summary>
	public delegate void OnStartAutoPlay();

	private int m_nBattleLapsCount = 0;

	private EAUTO_PLAY_TYPE m_eAutoPlayType = EAUTO_PLAY_TYPE.eSTOP;
	
	//=============================================================
	//定数
	//=============================================================
	private List<AutoPlayData> m_lstAutoPlayList = new List<AutoPlayData>();
	
	//=============================================================
	//ビヘイビア
	//=============================================================
	protected override void DoAwake()
	{
		// このマネージャはいらない.
		Destroy( gameObject );
	}
	/// <summary>
	/// マネージャタイプの取得
	/// </summary>
	/// <returns></returns>
	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eAUTO_PLAY;
	}
	//=============================================================
	//メソッド
	//=============================================================
	[System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
	/// <summary>
	/// オート再生処理を登録する
	/// </summary>
	public static void RegisterAutoPlay( float fDelayTime, string strMessage, OnStartAutoPlay onCallback )
	{
		// Both conditions must hold before Instance is touched; with IsAutoPlaying returning false
		// as written, nothing is added.
		if ( IsAutoPlaying() && ManagerBase<AutoPlayManager>.IsInstance )
		{
			AutoPlayManager.Instance.m_lstAutoPlayList.Add( new AutoPlayData()
			{
				m_onStartAutoPlay = onCallback,
				m_fStartPlayTime = fDelayTime,
				m_strMessage = strMessage,
			} );
		}
	}
	
	/// <summary>
	/// 現在オート再生中かどうか
	/// </summary>
	public static bool IsAutoPlaying()
	{
		return false;
	}

	[System.Diagnostics.Conditional("GALNOLIN_DEBUG")]
	/// <summary>
	/// オートプレイバトルモードセット
	/// </summary>
	public static void SetAutoPlayType( EAUTO_PLAY_TYPE eType )
	{
		// Without a live instance the requested mode is dropped silently.
		if ( ManagerBase<AutoPlayManager>.IsInstance )
		{
			AutoPlayManager.Instance.m_eAutoPlayType = eType;
		}
	}
	
	/// <summary>
	/// オートプレイバトルモード取得
	/// </summary>
	public static EAUTO_PLAY_TYPE GetAutoPlayType()
	{
		// Returns a constant and does not read m_eAutoPlayType, so values stored by
		// SetAutoPlayType are not visible here.
		return EAUTO_PLAY_TYPE.eSTOP;
	}
}
