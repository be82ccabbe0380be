/*
 * Holds one character's level, carried junk points, item power-ups and rush combo, and derives
 * push power, charge time and dropped junk from them. Initialize must set the owning character
 * before any point change. Every change goes through AddJunkPoint, which reads that owner to
 * mirror the points into the player's battle total unless the owner is CPU-controlled. Head parts
 * and rare junk keep their own point totals and histories and never enter the carried points.
 * DecreaseJunkFunc turns a lost share of points into junk IDs drawn from DROP_JUNK_TABLE.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクターのステータス(レベル・ジャンクポイント・パワーアップ)
/// </summary>
[System.Serializable]
public class Chara_Status
{
	/// <summary>
	/// 進化レベル(モデル番号と同じ並び)
	/// </summary>
	public enum ELEVEL
	{
		/// <summary>
		/// eNONE marks an unknown level in head history entries.
		/// </summary>
		eNONE = -1,
		eLEVEL_1 = 0,	// 進化前
		/// <summary>
		/// The highest real level; LevelUp and the level-up gauge both treat it as the cap.
		/// </summary>
		eLEVEL_3,		// 進化後(最大)
		eMAX,
	}

	/// <summary>
	/// 現在レベルの押す力
	/// </summary>
	[System.Serializable]
	public class LevelParam
	{
		public int m_nCubePushPower = 0;	// キューブを押す力
		public int m_nCharaPushPower = 0;	// キャラクターを押す力
	}

	/// <summary>
	/// 取得したヘッドパーツの履歴
	/// </summary>
	public class CharaHeadHistoryData
	{
		public ECHARACTER_NO m_ePlayerNo = ECHARACTER_NO.eNONE;	// ヘッドの持ち主
		public ELEVEL m_eLevel = ELEVEL.eNONE;					// 持ち主のレベル
	}

	/// <summary>
	/// 落とすジャンク(ポイントの大きい順)
	/// </summary>
	private static readonly Stage.EJUMK_ID[] DROP_JUNK_TABLE =
	{
		Stage.EJUMK_ID.eID_JUNK_TV,
		Stage.EJUMK_ID.eID_JUNK_SCREW,
		Stage.EJUMK_ID.eID_JUNK_NUT,
	};

	/// <summary>
	/// Nothing in this class writes its values; GetGrowthCubePushPower and GetCharaPushPower read
	/// them as the base powers.
	/// </summary>
	public LevelParam m_cCurrentLevelParam = new LevelParam();
	public ELEVEL m_eCurrentLevel = ELEVEL.eLEVEL_1;

	// アイテムによるパワーアップ値
	public int m_nCubePushPowerUp = 0;
	public float m_fMoveSpeedPowerUp = 0.0f;
	public float m_fJunkSuctionPowerUp = 0.0f;

	// 敵破壊コンボ数(ラッシュ)
	public int m_nEnemyDestroyCombo = 0;

	private Character m_cSelfCharacter = null;

	// 所持ポイント
	private int m_nJunkPoint = 0;
	private int m_nRareJunkPoint = 0;
	private int m_nHeadJunkPoint = 0;

	// レベルパラメータ
	private int m_nMaxCubePushPower = 0;
	/// <summary>
	/// Points needed to level up; zero or less makes the gauge read as full.
	/// </summary>
	private int m_nLevelUpJunkCount = 0;
	/// <summary>
	/// Percentage of carried points lost on death; for example, 30 means 30 percent.
	/// </summary>
	private int m_nJunkReductionRate = 0;

	// 取得履歴
	private List<Stage.EJUMK_ID> m_lstRareJunkHistory = new List<Stage.EJUMK_ID>();
	private List<CharaHeadHistoryData> m_lstHeadJunkHistory = new List<CharaHeadHistoryData>();

	// 落とすジャンクの作業用
	private List<Stage.EJUMK_ID> m_lstDropJunk = new List<Stage.EJUMK_ID>();

	/// <summary>
	/// 持ち主の設定(モード切替時も同じステータスを引き継ぐ)
	/// </summary>
	public void Initialize(Character cChara)
	{
		m_cSelfCharacter = cChara;
	}

	/// <summary>
	/// 持ち主
	/// </summary>
	public Character GetSelfCharacter()
	{
		return m_cSelfCharacter;
	}

	/// <summary>
	/// レベルパラメータ設定
	/// </summary>
	public void SetLevelParam(int nMaxCubePushPower, int nLevelUpJunkCount, int nJunkReductionRate)
	{
		m_nMaxCubePushPower = nMaxCubePushPower;
		m_nLevelUpJunkCount = nLevelUpJunkCount;
		m_nJunkReductionRate = nJunkReductionRate;
	}

	/// <summary>
	/// 開始時のジャンクポイント設定(取得履歴もリセット)
	/// </summary>
	public void SetDefaultJunkPoint(int nPoint)
	{
		m_nJunkPoint = nPoint;
		m_nRareJunkPoint = 0;
		m_nHeadJunkPoint = 0;
		m_nEnemyDestroyCombo = 0;
		m_lstRareJunkHistory.Clear();
		m_lstHeadJunkHistory.Clear();
	}

	/// <summary>
	/// 現在のレベル
	/// </summary>
	public ELEVEL GetCurrentLevel()
	{
		return m_eCurrentLevel;
	}

	/// <summary>
	/// レベルアップまでの溜まり具合(0～1、最大レベルは1)
	/// </summary>
	public float GetNeedLevelupJunkCountNormalized()
	{
		if (m_eCurrentLevel == ELEVEL.eLEVEL_3 || m_nLevelUpJunkCount <= 0)
		{
			return 1.0f;
		}
		// Example: 45 points toward 60 needed gives 0.75; anything over 60 is clamped to 1.
		return Mathf.Clamp01((float)m_nJunkPoint / m_nLevelUpJunkCount);
	}

	/// <summary>
	/// レベルを1上げる(最大はeLEVEL_3)
	/// </summary>
	public void LevelUp()
	{
		if (m_eCurrentLevel < ELEVEL.eLEVEL_3)
		{
			++m_eCurrentLevel;
		}
	}

	/// <summary>
	/// キューブを押す力(レベル＋アイテム、限界値まで)
	/// </summary>
	public int GetCubePushPower()
	{
		int nPower = GetGrowthCubePushPower();
		// A limit of zero or less means no cap; for example, growth power 7 with a limit of 5
		// returns 5.
		if (0 < m_nMaxCubePushPower && m_nMaxCubePushPower < nPower)
		{
			nPower = m_nMaxCubePushPower;
		}
		return nPower;
	}

	/// <summary>
	/// キューブを押す力(チャージ完了時は限界値を超えられる)
	/// </summary>
	public int GetCubePushPower(bool bChargeFinish)
	{
		if (bChargeFinish)
		{
			return GetGrowthCubePushPower();
		}
		return GetCubePushPower();
	}

	/// <summary>
	/// キャラクターを押す力(チャージ段階の加算はInputAction_Push側)
	/// </summary>
	public int GetCharaPushPower(bool bChargeFinish)
	{
		return m_cCurrentLevelParam.m_nCharaPushPower;
	}

	/// <summary>
	/// 成長分を含むキューブを押す力(ラッシュではコンボ数でも上がる)
	/// </summary>
	private int GetGrowthCubePushPower()
	{
		int nPower = m_cCurrentLevelParam.m_nCubePushPower + m_nCubePushPowerUp;

		if (ScrapRushManager.IsRushMode())
		{
			int nComboCount = ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_POWER_COMBO_COUNT);
			if (0 < nComboCount)
			{
				// Integer division: 7 kills with a combo count of 3 adds 2 power.
				nPower += m_nEnemyDestroyCombo / nComboCount;
			}
		}

		return nPower;
	}

	/// <summary>
	/// チャージ時間の調整(ラッシュではコンボ数で短くなる)
	/// </summary>
	public float GetPushChargeTime(float fChargeTime)
	{
		if (ScrapRushManager.IsRushMode())
		{
			int nComboCount = ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_CHARGE_TIME_COMBO_COUNT);
			if (0 < nComboCount)
			{
				// 減少率は％
				float fRate = ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_CHARGE_TIME_REDUCTION_RATE);
				int nStep = m_nEnemyDestroyCombo / nComboCount;
				// Example: 10 percent per step, 7 kills and a combo count of 3 give step 2 and a
				// factor of 0.8. Large steps clamp the factor to 0, never below it.
				fChargeTime *= Mathf.Max(0.0f, 1.0f - (fRate * nStep * 0.01f));
			}
		}

		return Mathf.Max(0.0f, fChargeTime);
	}

	/// <summary>
	/// ジャンク取得(ヘッドパーツは履歴も残す)
	/// </summary>
	public void GetJunkFunc(JunkObject cJunk)
	{
		if (cJunk.IsHeadJunk())
		{
			CharaHeadHistoryData cData = new CharaHeadHistoryData();
			CharaHeadJunkObject cHead = cJunk as CharaHeadJunkObject;
			// The owner may be missing, which leaves the player number as eNONE.
			if (cHead != null && cHead.GetHeadOwnerCharacter() != null)
			{
				cData.m_ePlayerNo = cHead.GetHeadOwnerCharacter().m_ePlayerNo;
			}
			// Only the LV3 head ID records level 3; any other head ID records level 1.
			cData.m_eLevel = (cJunk.GetID() == Stage.EJUMK_ID.eID_JUNK_CHARA_HEAD_LV3) ? ELEVEL.eLEVEL_3 : ELEVEL.eLEVEL_1;
			m_lstHeadJunkHistory.Add(cData);
			// Head points go to their own total and do not pass through AddJunkPoint.
			m_nHeadJunkPoint += cJunk.GetJunkPoint();
			return;
		}

		AddJunkPoint(cJunk.GetJunkPoint());
	}

	/// <summary>
	/// レアジャンク取得
	/// </summary>
	public void GetRareJunk(JunkObject cJunk)
	{
		m_lstRareJunkHistory.Add(cJunk.GetID());
		m_nRareJunkPoint += cJunk.GetJunkPoint();
	}

	/// <summary>
	/// 死亡時のジャンク減少(落とすジャンクを返す)
	/// </summary>
	public Stage.EJUMK_ID[] DecreaseJunkFunc()
	{
		return DecreaseJunkFunc(m_nJunkReductionRate * 0.01f);
	}

	/// <summary>
	/// 指定割合のジャンク減少(落とすジャンクを返す)
	/// </summary>
	public Stage.EJUMK_ID[] DecreaseJunkFunc(float fDecRate)
	{
		m_lstDropJunk.Clear();

		// The loss is truncated; for example, 30 percent of 55 points is 16.
		int nLosePoint = (int)(m_nJunkPoint * Mathf.Clamp01(fDecRate));

		// 大きいジャンクから順に落とすポイント分を組み立てる
		for (int i = 0; i < DROP_JUNK_TABLE.Length; ++i)
		{
			int nJunkPoint = JunkManager.GetJunkPoint(DROP_JUNK_TABLE[i]);
			if (nJunkPoint <= 0)
			{
				continue;
			}

			// Fills the loss greedily from the largest entry. If the table points were 10, 5 and
			// 1, a loss of 16 would drop one of each. Any remainder smaller than every entry is
			// never deducted.
			while (nJunkPoint <= nLosePoint)
			{
				m_lstDropJunk.Add(DROP_JUNK_TABLE[i]);
				nLosePoint -= nJunkPoint;
				// Each piece is deducted as it is added, so carried points fall by exactly the
				// points of the returned junk.
				AddJunkPoint(-nJunkPoint);
			}
		}

		// The working list is reused between calls, so a separate array is returned.
		return m_lstDropJunk.ToArray();
	}

	/// <summary>
	/// キューブ生成などでポイントを使う
	/// </summary>
	public void UsedJunkPoint(int nPoint)
	{
		// Never deducts more than is carried, so the points cannot go negative here.
		AddJunkPoint(-Mathf.Min(m_nJunkPoint, nPoint));
	}

	/// <summary>
	/// 陣地へ納品
	/// </summary>
	public void DeliveryPoint(int nPoint)
	{
		AddJunkPoint(-Mathf.Min(m_nJunkPoint, nPoint));
	}

	/// <summary>
	/// 陣地から盗む
	/// </summary>
	public void StealPoint(int nPoint)
	{
		// Stolen points are added without any upper limit.
		AddJunkPoint(nPoint);
	}

	/// <summary>
	/// 所持ポイントの増減(操作しているプレイヤーはバトルで貯めたゴミポイントにも)
	/// </summary>
	private void AddJunkPoint(int nPoint)
	{
		m_nJunkPoint += nPoint;
		// The owner must already be set by Initialize; a CPU-controlled owner changes only its own
		// count.
		if (PlayerManager.IsCpuMode(m_cSelfCharacter.m_ePlayerNo) == false)
		{
			GameParamUtil.AddPlayerJunkPoint(m_cSelfCharacter.m_ePlayerNo, nPoint);
		}
	}

	/// <summary>
	/// 所持ジャンクポイント
	/// </summary>
	public int GetAllJunkPoint()
	{
		return m_nJunkPoint;
	}

	/// <summary>
	/// 所持レアジャンクポイント
	/// </summary>
	public int GetAllRareJunkPoint()
	{
		return m_nRareJunkPoint;
	}

	/// <summary>
	/// 所持ヘッドパーツポイント
	/// </summary>
	public int GetAllHeadJunkPoint()
	{
		return m_nHeadJunkPoint;
	}

	/// <summary>
	/// 取得したレアジャンク数
	/// </summary>
	public int GetRareJunkCount()
	{
		return m_lstRareJunkHistory.Count;
	}

	/// <summary>
	/// 取得したレアジャンクの履歴
	/// </summary>
	public List<Stage.EJUMK_ID> GetRareJunkHistoryList()
	{
		// Returns the live internal list, so callers see later additions and the clear done by
		// SetDefaultJunkPoint.
		return m_lstRareJunkHistory;
	}

	/// <summary>
	/// 取得したヘッドパーツの履歴
	/// </summary>
	public List<CharaHeadHistoryData> GetHeadJunkHistoryList()
	{
		return m_lstHeadJunkHistory;
	}
}
