using UnityEngine;

/// <summary>
/// 画面フェード
/// スクリーンフィルター（UIScreenFilter）を使って画面全体をフェードさせる
/// </summary>
public static class UtilFade
{
	/// <summary>
	/// フェードの状態
	/// </summary>
	public enum ESTATUS
	{
		eLOST,			// フェードなし（画面が見えている）
		eFADE_OUT,		// フェードアウト中（明->暗）
		eCOVER,			// フェードアウト完了（画面が覆われている）
		eFADE_IN,		// フェードイン中（暗->明）
	}

	/// <summary>
	/// 最後に要求したフェードの状態
	/// </summary>
	private static ESTATUS s_eStatus = ESTATUS.eLOST;

	/// <summary>
	/// フェードアウト開始（明->暗）
	/// </summary>
	public static void FadeOut( ref Color cColor, bool bOverlay = false )
	{
		UIUtility.StartFadeOut( ref cColor, bOverlay );
		// The state records only the last request. Calling FadeIn during a fade-out switches it
		// straight to eFADE_IN.
		s_eStatus = ESTATUS.eFADE_OUT;
	}

	/// <summary>
	/// フェードイン開始（暗->明）
	/// </summary>
	public static void FadeIn( ref Color cColor, bool bOverlay = false )
	{
		UIUtility.StartFadeIn( ref cColor, bOverlay );
		s_eStatus = ESTATUS.eFADE_IN;
	}

	/// <summary>
	/// フェードが終わっているか（フェード中でなければtrue）
	/// </summary>
	public static bool GetFinish()
	{
		UpdateStatus();
		// eCOVER also counts as finished, so this returns true while the screen is fully covered.
		return ( s_eStatus == ESTATUS.eLOST || s_eStatus == ESTATUS.eCOVER );
	}

	/// <summary>
	/// フェードの状態取得
	/// </summary>
	public static ESTATUS GetStatus()
	{
		UpdateStatus();
		return s_eStatus;
	}

	/// <summary>
	/// フィルターのフェードが止まっていれば、完了後の状態に移す
	/// </summary>
	private static void UpdateStatus()
	{
		// The state moves on only when it is queried and the filter has stopped. eLOST and eCOVER
		// are never changed here.
		if( !UIUtility.IsFadeStop() )
		{
			return;
		}

		if( s_eStatus == ESTATUS.eFADE_OUT )
		{
			s_eStatus = ESTATUS.eCOVER;
		}
		else if( s_eStatus == ESTATUS.eFADE_IN )
		{
			s_eStatus = ESTATUS.eLOST;
		}
	}
}
