/*
 * Changes an NPC's behavior weights when the point gap between its team's territory and the
 * enemy's is over 500 and BattleManager.IsOneMinute() holds. CheckTransition computes the gap and
 * stores who leads in m_bIsWin. UpdateParam reads only that stored flag, so it must run after
 * CheckTransition. A leading team favors defence and delivery, and a trailing team favors delivery
 * and point stealing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trans_DiffTerritoryPoint : AI_TransMode
{
	/// <summary>
	/// The gap must strictly exceed this: a gap of 500 does not trigger, but 501 does.
	/// </summary>
	private const int DIFF_POINT = 500;	//ポイント差

	private bool m_bIsWin;				//自分が勝っているか

	// ===============================================================
	// name :Trans_DiffTerritoryPoint
	// desc :コンストラクタ
	// 
	// prm  :cChara  - AIで動くキャラ
	// prm  :cSearch - AIの検索
	// ret  :None
	// ===============================================================
	public Trans_DiffTerritoryPoint(ref NPC_Character cChara, ref RootSearch cSearch) : base(ref cChara, ref cSearch)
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
		Territory cMyTerritory = TileManager.GetTerritory((int)m_cChara.GetTeamID());
		Territory cEnemyTerritory = TileManager.GetEnemyTerritory((int)m_cChara.GetTeamID());

		// The value is positive when this team leads; for example, 300 - 900 = -600 means the team
		// is behind by 600.
		int nDiffPoint = cMyTerritory.GetPoint() - cEnemyTerritory.GetPoint();

		//差分の符号を決める
		if(nDiffPoint < 0)
		{
			// A tie counts as winning, but a gap of 0 never passes the threshold check below.
			m_bIsWin = false;
		}
		else
		{
			m_bIsWin = true;
		}

		//ポイント差より上か下か
		nDiffPoint = Mathf.Abs(nDiffPoint);
		// Both conditions must hold, so a large gap outside the one-minute window returns false.
		if(nDiffPoint > DIFF_POINT && BattleManager.IsOneMinute())
		{
			//ポイント差より上
			return true;
		}
		else
		{
			return false;
		}
	}

	// ===============================================================
	// name :UpdateParam
	// desc :前方防衛モードに変化する
	// 
	// prm  :None
	// ret  :None
	// ===============================================================
	public override void UpdateParam()
	{
		//勝っているならいつもどおりの動き
		//負けているならタイル奪取する
		int nIndex = 0;

		// These writes go straight into the shared m_cBehabiorAI data and remain until another
		// mode overwrites them.
		if(m_bIsWin)		//ディフェンス、ALLY_DELIVERY、ENEMY_STEAL_POINT
		{
			//ディフェンス
			nIndex = m_cSearch.GetPriorityIndex (AI_Search.EPRIORITY.eJS_DEFENCE_ALLY_AREA);
			m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 100;

			//運ぶ
			nIndex = m_cSearch.GetPriorityIndex (AI_Search.EPRIORITY.eJS_ALLY_DELIVERY);
			m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 100;

			//ポイント奪取
			nIndex = m_cSearch.GetPriorityIndex (AI_Search.EPRIORITY.eJS_ENEMY_STEAL_POINT);
			m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 0;
		}
		else				//タイル奪取
		{
			//ディフェンス
			nIndex = m_cSearch.GetPriorityIndex (AI_Search.EPRIORITY.eJS_DEFENCE_ALLY_AREA);
			m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 0;

			//運ぶ
			nIndex = m_cSearch.GetPriorityIndex (AI_Search.EPRIORITY.eJS_ALLY_DELIVERY);
			m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 100;

			//ポイント奪取
			nIndex = m_cSearch.GetPriorityIndex (AI_Search.EPRIORITY.eJS_ENEMY_STEAL_POINT);
			m_cSearch.m_cBehabiorAI.data[nIndex].success_rate = 100;
		}
	}
}
