using UnityEngine;
using UnityEngine.UI;

public class Trans_DefaultParam : AI_TransMode
{
	private SelroZa.BehaviorAIInfoMstd m_cInfo = new SelroZa.BehaviorAIInfoMstd();

	// ===============================================================
	// name :Trans_DefaultParam
	// desc :コンストラクタ
	// 
	// prm  :cChara  - AIで動くキャラ
	// prm  :cSearch - AIの検索
	// ret  :None
	// ===============================================================
	public Trans_DefaultParam(ref NPC_Character cChara, ref RootSearch cSearch) : base(ref cChara, ref cSearch)
	{
		m_bChangeFlag = false;

		//初期状態を保存しておく
		//container
		int nContainerIndex = cSearch.m_cBehabiorAI.data.Length;
		// The snapshot is taken once, at construction, so UpdateParam restores the rates the
		// search held at that moment, not any later values. Only success_rate is copied.
		m_cInfo.data = new SelroZa.BehaviorAIInfo[nContainerIndex];
		
		//データ
		for(int ii = 0; ii < cSearch.m_cBehabiorAI.data.Length; ii++)
		{
			m_cInfo.data [ii] 					= new SelroZa.BehaviorAIInfo ();
			m_cInfo.data [ii].success_rate = cSearch.m_cBehabiorAI.data[ii].success_rate;
		}
	}

	// ===============================================================
	// name :CheckTransition
	// desc :遷移のチェック
	// 
	// prm  :None
	// ret  :bool - 遷移可能か？
	// ===============================================================
	public override bool CheckTransition()
	{
		// Always true, so this default mode is eligible whenever it is checked.
		return true;
	}

	// ===============================================================
	// name :UpdateParam
	// desc :デフォルト設定
	// 
	// prm  :None
	// ret  :None
	// ===============================================================
	public override void UpdateParam()
	{
		//成功率に書き戻す
		for(int ii = 0; ii < m_cInfo.data.Length; ii++)
		{
			// Writes back index by index. The search's data array must still be at least as long
			// as the snapshot, or this throws IndexOutOfRangeException.
			m_cSearch.m_cBehabiorAI.data[ii].success_rate = m_cInfo.data[ii].success_rate;
		}
	}
}
