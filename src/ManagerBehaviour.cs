using UnityEngine;

/// <summary>
/// マネージャー基本クラス
/// </summary>
public class ManagerBehaviour : MonoBehaviour
{
	/// <summary>
	/// マネージャー用のタイプ
	/// </summary>
	private EMANAGER_TYPE m_eManagerType;

	/// <summary>
	/// セットアップ
	/// </summary>
	protected void SetupManager( EMANAGER_TYPE eType )
	{
		// Derived managers call this during setup; until then GetManagerType returns the enum's
		// default value.
		m_eManagerType = eType;
	}

	/// <summary>
	/// マネージャータイプの取得
	/// </summary>
	public EMANAGER_TYPE GetManagerType()
	{
		return m_eManagerType;
	}

	/// <summary>
	/// リロード通知
	/// </summary>
	protected virtual void NotifyHotReload( SelroZa.EDB_ID eID )
	{
	}

	/// <summary>
	/// マネージャー用のリロード通知
	/// </summary>
	public static void AllNotifyHotReload( SelroZa.EDB_ID eID )
	{
		// This relies on EMANAGER_TYPE being contiguous from eNONE up to but excluding eMAX.
		for (EMANAGER_TYPE i = EMANAGER_TYPE.eNONE; i < EMANAGER_TYPE.eMAX; ++i)
		{
			// The null-conditional skips any type with no manager, so every registered one is
			// notified regardless of order.
			GameSystemManager.GetManagerBehaviour( i )?.NotifyHotReload( eID );
		}
	}

	/// <summary>
	/// フィーバータイム通知
	/// </summary>
	public virtual void OnBattleFerverTimeNotify()
	{
	}

	/// <summary>
	/// 制限時間半分通知
	/// </summary>
	public virtual void OnHalfTimeNotify()
	{
	}

	/// <summary>
	/// バトルポーズ通知
	/// </summary>
	public virtual void OnBattlePauseNotify()
	{
	}

	/// <summary>
	/// バトルポーズ終了通知
	/// </summary>
	public virtual void OnBattlePauseEndNotify()
	{
	}

	/// <summary>
	///チュートリアル開始通知
	/// </summary>
	public virtual void OnStartTutorialNotify( TutorialManager.ESEQ_STATE eSequence )
	{
	}

	/// <summary>
	/// チュートリアル終了通知
	/// </summary>
	public virtual void OnEndTutorialNotify( TutorialManager.ESEQ_STATE eSequence )
	{
	}

	/// <summary>
	/// ゲームクリア開始前通知
	/// </summary>
	public virtual void OnStartBattleResultNotify()
	{
	}

	/// <summary>
	/// ゲーム開始通知
	/// </summary>
	public virtual void OnStartBattleNotify()
	{
	}

	/// <summary>
	/// ゲーム終了通知
	/// </summary>
	public virtual void OnFinishBattleNotify()
	{
	}

	/// <summary>
	/// ゲームシーン終了通知
	/// </summary>
	public virtual void OnEndBattleSceneNotify()
	{
	}

	/// <summary>
	/// ゲームシーン再生成通知
	/// </summary>
	public virtual void OnRestartBattleSceneNotify()
	{
	}

	/// <summary>
	/// ホームシーン初期化通知
	/// </summary>
	public virtual void OnHomeSceneLoadedNotify()
	{
	}

	/// <summary>
	/// インゲーム開始通知
	/// </summary>
	public virtual void OnBattleFightNotify()
	{
	}
}
