using UnityEngine;
using UnityEngine.UI;

public class Trans_ThirtyTime : AI_TransMode
{
	// ===============================================================
	// name :Trans_ThirtyTime
	// desc :コンストラクタ
	// 
	// prm  :cChara  - AIで動くキャラ
	// prm  :cSearch - AIの検索
	// ret  :None
	// ===============================================================
	public Trans_ThirtyTime(ref NPC_Character cChara, ref RootSearch cSearch) : base(ref cChara, ref cSearch)
	{
		m_bChangeFlag = true;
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
		// Depends only on BattleManager.IsFerverTime(), with no character or team state involved,
		// so every character using this mode switches together.
		if(BattleManager.IsFerverTime())
		{
			return true;
		}

		return false;
	}

	// ===============================================================
	// name :UpdateParam
	// desc :絶対優先モードに変化する
	// 
	// prm  :None
	// ret  :None
	// ===============================================================
	public override void UpdateParam()
	{
		// The result matches Trans_RankTeamOne: escape at 0, and collision, attack and move at
		// 100. Each index is written once, so the order of these writes does not matter.
		int nIndex = 0;

		//逃げるプレイヤー
		nIndex = m_cSearch.GetPriorityIndex(AI_Search.EPRIORITY.eESCAPE_PLAYER);
		m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 0;

		//衝突判定
		nIndex = m_cSearch.GetPriorityIndex (AI_Search.EPRIORITY.eCOL_CHARA);
		m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 100;

		//プレイヤー攻撃
		nIndex = m_cSearch.GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_ATTACK);
		m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 100;

		//プレイヤー移動
		nIndex = m_cSearch.GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_MOVE);
		m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 100;
	}
}
