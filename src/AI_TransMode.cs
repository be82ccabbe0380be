using UnityEngine;

/// <summary>
/// 遷移条件のベースクラス
/// </summary>
public abstract class AI_TransMode
{
	protected NPC_Character m_cChara;
	protected RootSearch m_cSearch;

	/// <summary>
	/// The base class never writes this flag, so it stays false unless a subclass sets it.
	/// </summary>
	protected bool m_bChangeFlag;

	public AI_TransMode(ref NPC_Character cChara, ref RootSearch cSearch)
	{
		m_cChara = cChara;
		m_cSearch = cSearch;
	}

	/// <summary>
	/// 更新関数
	/// </summary>
	/// <returns>遷移したかどうか</returns>
	public virtual bool Update()
	{
		// UpdateParam runs only on calls where CheckTransition passes, and only then does Update
		// report true.
		if (CheckTransition())
		{
			UpdateParam();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 変更フラグを取得する関数
	/// </summary>
	public bool GetChangeFlag() { return m_bChangeFlag; }

	/// <summary>
	/// 遷移すべきかどうかチェックする関数
	/// </summary>
	/// <returns>チェックの結果、遷移すべきかを返す</returns>
	public abstract bool CheckTransition();

	/// <summary>
	/// 遷移時にパラメータを更新する関数
	/// </summary>
	public abstract void UpdateParam();



}
