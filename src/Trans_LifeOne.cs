/*
 * AI transition that fires when the NPC has exactly one HP stock left. Outside boss battles and
 * sudden death, it then sets the escape-from-player priority's success rate to 100 and the chara
 * contact, player attack and player-moved-object rates to 0.
 */
using UnityEngine;

public class Trans_LifeOne : AI_TransMode
{
	public Trans_LifeOne(ref NPC_Character cChara, ref RootSearch cSearch)
	: base(ref cChara, ref cSearch)
	{
		// The change flag is set at construction, so GetChangeFlag reports true from the start.
		m_bChangeFlag = true;
	}

	public override bool CheckTransition()
	{
		// 体力が１なら遷移
		if (m_cChara.GetPlayerHpStock() == 1)
		{
			return true;
		}
		return false;
	}

	public override void UpdateParam()
	{
		// ボスバトルかサドンデスは遷移しない
		if (MissionManager.IsBossBattle() || BattleManager.IsSuddenDeath()) { return; }


		// プレイヤー接近度は徹底的に逃げる
		int nIndex = m_cSearch.GetPriorityIndex(AI_Search.EPRIORITY.eESCAPE_PLAYER);
		m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 100;
		// キャラ隣接度は止める
		nIndex = m_cSearch.GetPriorityIndex(AI_Search.EPRIORITY.eCOL_CHARA);
		m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 0;

		// プレイヤー攻撃度も止める
		nIndex = m_cSearch.GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_ATTACK);
		m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 0;
		// プレイヤーが動かそうとしてるオブジェクト度も止める
		nIndex = m_cSearch.GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_MOVE);
		m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 0;
	}
}
