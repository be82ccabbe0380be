/// <summary>
/// チュートリアルシーケンス基本クラス
/// </summary>
public class TutorialSequenceBase
{
	// ロード開始
	public virtual void StartLoad(){ return; }

	// ロード完了確認
	public virtual bool IsLoaded(){ return true; }

	// シーケンスセットアップ
	public virtual void SetupSequence(){ return; }

	// シーケンス開始
	public virtual void StartSequence( TutorialManager cManager ){ return; }

	// アップデート
	public virtual bool Update( TutorialManager cManager ){ return true; }

	// 終了コール
	public virtual void Finish(){ return; }

	// 次のシーケンスの取得
	public virtual TutorialManager.ESEQ_STATE GetNextSequence(){ return TutorialManager.ESEQ_STATE.eNONE; }
};
