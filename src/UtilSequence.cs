/// <summary>
/// シーケンス管理クラス
/// 列挙型の状態と、状態ごとの初期化フラグ・ステップ数を管理する
/// </summary>
public class UtilSequence<T> where T : struct
{
	/// <summary>
	/// 現在のシーケンス
	/// </summary>
	private T m_eSequence;
	/// <summary>
	/// シーケンス初期化済みフラグ
	/// </summary>
	private bool m_bSequenceInit = false;
	/// <summary>
	/// シーケンス内のステップ
	/// </summary>
	private int m_nStep = 0;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UtilSequence()
	{
		// For an enum, this is the member whose value is zero.
		m_eSequence = default( T );
	}

	/// <summary>
	/// コンストラクタ（初期シーケンス指定）
	/// </summary>
	public UtilSequence( T eSequence )
	{
		m_eSequence = eSequence;
	}

	/// <summary>
	/// シーケンス変更（初期化フラグとステップはリセット）
	/// </summary>
	public void ChangeSequence( T eSequence )
	{
		// Resetting the flag and the step lets the new sequence run its one-time setup from step
		// 0. This happens even when the same sequence is set again.
		m_eSequence = eSequence;
		m_bSequenceInit = false;
		m_nStep = 0;
	}

	/// <summary>
	/// 現在のシーケンス取得
	/// </summary>
	public T GetSequence()
	{
		return m_eSequence;
	}

	/// <summary>
	/// シーケンス初期化済みか
	/// </summary>
	public bool GetSequenceInit()
	{
		return m_bSequenceInit;
	}

	/// <summary>
	/// シーケンス初期化済みフラグ設定
	/// </summary>
	public void SetSequenceInit( bool bInit = true )
	{
		// Callers set this after the first-pass setup so that it runs only once per
		// ChangeSequence.
		m_bSequenceInit = bInit;
	}

	/// <summary>
	/// 現在のステップ取得
	/// </summary>
	public int GetStep()
	{
		return m_nStep;
	}

	/// <summary>
	/// 次のステップへ
	/// </summary>
	public void NextStep()
	{
		// There is no upper limit. The caller decides what each step means.
		m_nStep++;
	}

	/// <summary>
	/// ステップ変更
	/// </summary>
	public void ChangeStep( int nStep )
	{
		m_nStep = nStep;
	}
}
