/*
 * Drives rush mode. Each frame in rush mode it handles the one-time special move description
 * dialog, then during a fight adds play time, updates the first player and counts enemies that
 * died since the last check by unique ID. Reaching the current wave's goal advances the wave, may
 * switch the stage and reapplies enemy parameters. Wave parameters are read by current wave,
 * clamped to the last entry, through static getters that fall back to defaults without an
 * instance. FinishRushBattle records the play time and inserts the score into a five-entry ranking
 * in the save data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スクラップラッシュ(ラッシュモード)管理
/// ウェーブごとに目標数の敵を壊すと次のウェーブへ進み、1Pが倒れると終了する
/// </summary>
public class ScrapRushManager : ManagerBase<ScrapRushManager>
{
	/// <summary>
	/// ウェーブのパラメータ
	/// </summary>
	[Serializable]
	public class WaveParam
	{
		/// <summary>
		/// These field defaults are used whenever no wave array entry exists.
		/// </summary>
		public int m_nGoalEnemyDestroyCount = 5;							// 次のウェーブへ進む破壊数
		public int m_nPushPower = 1;										// 敵の押す力
		public int m_nMoveSpeed = 50;										// 敵の移動速度
		public Stage.ECUBE_ID m_eEnemyCreateBlock = Stage.ECUBE_ID.eID_CUBE_001;	// 敵が作るキューブ
		public int m_nChargePush = 0;										// 敵のチャージ押し段階
		public int m_nAttackDistance = 3;									// 敵がプレイヤーを狙う距離
		public float m_fRigorTime = 1.0f;									// 攻撃後の硬直時間
		public float m_fBeforeAttackRigorTime = 0.5f;						// 攻撃前の硬直時間
		public int m_nMoveToPlayerCount = 1;								// プレイヤーを追いかける敵の数
	}

	/// <summary>
	/// ランキングの数
	/// </summary>
	private const int RANKING_COUNT = 5;

	// ウェーブごとのパラメータ(最後のウェーブ以降は最後のものを使う)
	[SerializeField]
	private WaveParam[] m_aWaveParams = new WaveParam[0];

	// パラメータが無い時に使う既定値
	private WaveParam m_cDefaultWaveParam = new WaveParam();

	// 現在のウェーブ(0始まり)
	private int m_nCurrentWave = 0;

	// 現在のウェーブで壊した数
	private int m_nCurrentWaveEnemyDestroyCount = 0;

	// プレイヤーが壊した数
	private int m_nPlayerEnemyDestroyCount = 0;

	// プレイ時間
	private float m_fPlayTime = 0.0f;

	// 終了時のプレイ時間
	private int m_nPlayResultTime = 0;

	// ハイスコア更新したか
	private bool m_bUpdateHighScore = false;

	// 現在のステージ番号(RUSH_STAGE_TABLE)
	private int m_nCurrentStageIndex = 0;

	// 必殺技説明ダイアログ表示中か
	private bool m_bOpenHissatsuDescriptionDialog = false;

	// 倒れている敵(二重に数えないため)
	private HashSet<int> m_setDeadEnemyIDs = new HashSet<int>();

	/// <summary>
	/// 保持マネージャー判定
	/// </summary>
	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eSCRAP_RUSH;
	}

	/// <summary>
	/// ラッシュモードか
	/// </summary>
	public static bool IsRushMode()
	{
		return GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE;
	}

	/// <summary>
	/// オートプレイ(1Pも自動操作)か
	/// </summary>
	public static bool IsAutoMode()
	{
		return IsRushMode() && AutoPlayManager.IsAutoPlaying();
	}

	/// <summary>
	/// ラッシュの読み込み開始(ステージとBGM)
	/// </summary>
	public static void StartRushLoad()
	{
		// BGM and stage loading start before the counters are reset.
		SoundManager.StartReadBGM(StageManager.GetPlayBGMForHash(), true);
		StageManager.StartCreateRushStage();

		if (IsInstance)
		{
			Instance.ResetRush();
		}
	}

	/// <summary>
	/// ラッシュ開始(開始演出からバトルへ)
	/// </summary>
	public static void StartRushBattle()
	{
		if (IsInstance)
		{
			Instance.ResetRush();
			// Counters are reset before every current enemy gets PlusParam for the starting wave.
			Instance.ApplyWaveParam();
		}

		BattleManager.StartBattle();
	}

	/// <summary>
	/// ラッシュのやり直し(最初のステージから)
	/// </summary>
	public static void RestartRushBattle()
	{
		// The battle restarts, the stage is rebuilt from its first entry, then the counters are
		// reset.
		BattleManager.RestartBattle();
		StageManager.RestartCreateRushStage();

		if (IsInstance)
		{
			Instance.ResetRush();
		}
	}

	/// <summary>
	/// ポーズからのやり直し
	/// </summary>
	public static void OnBattlePauseRestart()
	{
		if (!IsInstance)
		{
			return;
		}

		// The dialog is closed first so time scale and action input are restored before the reset.
		Instance.CloseHissatsuDescriptionDialog();
		Instance.ResetRush();
	}

	/// <summary>
	/// ラッシュ終了(結果とハイスコアの記録)
	/// </summary>
	public static void FinishRushBattle()
	{
		if (!IsInstance)
		{
			return;
		}

		Character cPlayer = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
		if (cPlayer != null)
		{
			cPlayer.FinishRush();
		}

		Instance.CloseHissatsuDescriptionDialog();
		// Play time is truncated, e.g. 83.9 seconds records 83; SaveHighScore reads it, so it must
		// be set first.
		Instance.m_nPlayResultTime = (int)Instance.m_fPlayTime;
		Instance.SaveHighScore();
	}

	/// <summary>
	/// ラッシュが終わったか(1Pが倒れた・離脱した)
	/// </summary>
	public static bool IsEndBattle()
	{
		return BattleManager.IsEndBattle();
	}

	/// <summary>
	/// 敵を落下させて復活させる
	/// </summary>
	public static void StartEnemyFall(int nCount)
	{
		List<Character> lstCharacter = TileManager.StartFallEnemy(nCount);
		for (int i = 0; i < lstCharacter.Count; ++i)
		{
			// Only rush characters get PlusParam; other fallen characters are left as they are.
			RushCharacter cRush = lstCharacter[i] as RushCharacter;
			if (cRush != null)
			{
				cRush.PlusParam();
			}
		}
	}

	/// <summary>
	/// 落下物(キューブ・箱・爆発)で敵が壊れた(プレイヤーの破壊数には入れない)
	/// </summary>
	public static void DestroyEnemyFallCube()
	{
		// UpdateEnemyDestroy later adds one for the same death, so a falling-object kill nets zero
		// for the player while still counting toward the wave goal.
		if (!IsInstance)
		{
			return;
		}

		// 倒れたのを数える(Update)より先に呼ばれるので、ここでは 0 未満にもなる
		--Instance.m_nPlayerEnemyDestroyCount;
	}

	/// <summary>
	/// 1Pが必殺技中か
	/// </summary>
	public static bool IsPlayerHissatsuPlaying()
	{
		Character cPlayer = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
		if (cPlayer == null)
		{
			return false;
		}
		return cPlayer.IsRushHissatsu();
	}

	/// <summary>
	/// 必殺技の背景フェードの進み方(0～1)
	/// </summary>
	public static float GetHissatsuFadeDiff(float fRate)
	{
		// Quadratic ease-out on the clamped rate: 0.5 gives 1 - 0.25 = 0.75, and 1 gives 1.
		float fInv = 1.0f - Mathf.Clamp01(fRate);
		return 1.0f - (fInv * fInv);
	}

	/// <summary>
	/// 必殺技説明ダイアログ表示中か
	/// </summary>
	public static bool IsOpenHissatsuDescriptionDialog()
	{
		if (!IsInstance)
		{
			return false;
		}
		return Instance.m_bOpenHissatsuDescriptionDialog;
	}

	/// <summary>
	/// ハイスコアを更新したか
	/// </summary>
	public static bool IsUpdateHighScore()
	{
		if (!IsInstance)
		{
			return false;
		}
		return Instance.m_bUpdateHighScore;
	}

	/// <summary>
	/// Zero-based, and 0 when there is no instance.
	/// </summary>
	public static int GetCurrentWave()
	{
		if (!IsInstance)
		{
			return 0;
		}
		return Instance.m_nCurrentWave;
	}

	public static int GetCurrentWaveEnemyDestroyCount()
	{
		if (!IsInstance)
		{
			return 0;
		}
		return Instance.m_nCurrentWaveEnemyDestroyCount;
	}

	public static int GetGoalEnemyDestroyCount()
	{
		return GetWaveParam().m_nGoalEnemyDestroyCount;
	}

	public static int GetPlayerEnemyDestroyCount()
	{
		if (!IsInstance)
		{
			return 0;
		}
		return Instance.m_nPlayerEnemyDestroyCount;
	}

	/// <summary>
	/// プレイ時間(秒)
	/// </summary>
	public static int GetPlayTime()
	{
		if (!IsInstance)
		{
			return 0;
		}
		return (int)Instance.m_fPlayTime;
	}

	/// <summary>
	/// 終了時のプレイ時間(秒)
	/// </summary>
	public static int GetPlayResultTime()
	{
		if (!IsInstance)
		{
			return 0;
		}
		return Instance.m_nPlayResultTime;
	}

	public static int GetPushPower()
	{
		return GetWaveParam().m_nPushPower;
	}

	public static int GetMoveSpeed()
	{
		return GetWaveParam().m_nMoveSpeed;
	}

	public static Stage.ECUBE_ID GetEnemyCreateBlock()
	{
		return GetWaveParam().m_eEnemyCreateBlock;
	}

	public static int GetChargePush()
	{
		return GetWaveParam().m_nChargePush;
	}

	public static int GetAttackDinstance()
	{
		return GetWaveParam().m_nAttackDistance;
	}

	public static float GetRigorTime()
	{
		return GetWaveParam().m_fRigorTime;
	}

	public static float GetBeforeAttackRigorTime()
	{
		return GetWaveParam().m_fBeforeAttackRigorTime;
	}

	public static int GetMoveToPlayerCount()
	{
		return GetWaveParam().m_nMoveToPlayerCount;
	}

	/// <summary>
	/// 現在のウェーブのパラメータ
	/// </summary>
	private static WaveParam GetWaveParam()
	{
		// Without an instance each call returns a fresh default WaveParam.
		if (!IsInstance)
		{
			return new WaveParam();
		}

		WaveParam[] aParams = Instance.m_aWaveParams;
		if (aParams == null || aParams.Length == 0)
		{
			return Instance.m_cDefaultWaveParam;
		}
		// Waves past the array reuse its last entry; with 3 entries, wave 5 reads index 2.
		return aParams[Mathf.Min(Instance.m_nCurrentWave, aParams.Length - 1)];
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		if (!IsRushMode())
		{
			return;
		}

		// The dialog check runs before the fight check so a closed dialog is still noticed.
		UpdateHissatsuDescriptionDialog();

		if (!BattleManager.IsBattleFight())
		{
			return;
		}

		m_fPlayTime += GlobalParam.s_DeltaTime;

		Character cPlayer = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
		if (cPlayer != null)
		{
			cPlayer.UpdateRush();
		}

		UpdateEnemyDestroy();
	}

	/// <summary>
	/// 敵の破壊を数えて、目標に届いたら次のウェーブへ
	/// </summary>
	private void UpdateEnemyDestroy()
	{
		// m_setDeadEnemyIDs counts each death once; when an enemy is seen alive again its ID is
		// removed so its next death counts anew.
		List<RushCharacter> lstRush = EnemyManager.GetRushCharacters();
		int nDeadCount = 0;
		bool bNewDead = false;
		for (int i = 0; i < lstRush.Count; ++i)
		{
			int nID = lstRush[i].GetUniqueID();
			if (lstRush[i].IsDead())
			{
				++nDeadCount;
				if (m_setDeadEnemyIDs.Add(nID))
				{
					++m_nCurrentWaveEnemyDestroyCount;
					++m_nPlayerEnemyDestroyCount;
					bNewDead = true;
				}
			}
			else
			{
				m_setDeadEnemyIDs.Remove(nID);
			}
		}

		// 倒れた敵は復活ボックスでまた落ちてくる(復活中の敵も数に入る)
		if (bNewDead)
		{
			// Passes every dead enemy, not just new ones; with 2 already dead and 1 new, 3 are
			// requested.
			StartEnemyFall(nDeadCount);
		}

		// The goal is read for the current wave; after NextWave the next check uses the new wave's
		// goal.
		if (GetGoalEnemyDestroyCount() <= m_nCurrentWaveEnemyDestroyCount)
		{
			NextWave();
		}
	}

	/// <summary>
	/// 次のウェーブへ
	/// </summary>
	private void NextWave()
	{
		// The wave number grows without limit, while the stage index below is clamped.
		++m_nCurrentWave;
		m_nCurrentWaveEnemyDestroyCount = 0;

		UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_RUSH_WAVE_CLEAR);

		// ステージはウェーブごとに次へ(最後のステージ以降はそのまま)
		int nStageIndex = Mathf.Min(m_nCurrentWave, StageManager.RUSH_STAGE_TABLE.Length - 1);
		if (nStageIndex != m_nCurrentStageIndex)
		{
			m_nCurrentStageIndex = nStageIndex;
			StageManager.CreateRushStage(nStageIndex);
		}

		// Every current enemy gets PlusParam once per wave.
		ApplyWaveParam();
	}

	/// <summary>
	/// 敵にウェーブのパラメータを反映
	/// </summary>
	private void ApplyWaveParam()
	{
		List<RushCharacter> lstRush = EnemyManager.GetRushCharacters();
		for (int i = 0; i < lstRush.Count; ++i)
		{
			lstRush[i].PlusParam();
		}
	}

	/// <summary>
	/// 必殺ゲージが初めて溜まったら説明ダイアログを出す(表示中は時間を止める)
	/// </summary>
	private void UpdateHissatsuDescriptionDialog()
	{
		// While the dialog is open, the only work is detecting that it closed.
		if (m_bOpenHissatsuDescriptionDialog)
		{
			if (UIUtility.IsClosed(UI.EUI_PARTS_ID.eID_DIALOG))
			{
				CloseHissatsuDescriptionDialog();
			}
			return;
		}

		if (!BattleManager.IsBattleFight() || GameParam.GetSystemFlag(GameDefine.ESYSTEM_FLAG_ID.eRUSH_HISSATSU) != 0)
		{
			return;
		}

		Character cPlayer = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
		if (cPlayer == null || cPlayer.GetRushHissatsuGaugeValue() < 1.0f)
		{
			return;
		}

		// The flag is set before the dialog opens, so it is shown only while the flag is 0.
		GameParam.SetSystemFlag(GameDefine.ESYSTEM_FLAG_ID.eRUSH_HISSATSU, 1);

		string strTitle = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_RUSH_HISSATSU_DETAIL_TITLE);
		string strInfo = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_RUSH_HISSATSU_DETAIL_INFO);
		UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK, ref strTitle, ref strInfo);

		// Time is stopped and input switched to the UI; CloseHissatsuDescriptionDialog reverses
		// both.
		Time.timeScale = 0.0f;
		ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
		m_bOpenHissatsuDescriptionDialog = true;
	}

	/// <summary>
	/// 必殺技説明ダイアログを閉じた後の再開
	/// </summary>
	private void CloseHissatsuDescriptionDialog()
	{
		// With no dialog open this changes nothing, so callers can call it unconditionally.
		if (!m_bOpenHissatsuDescriptionDialog)
		{
			return;
		}

		m_bOpenHissatsuDescriptionDialog = false;
		Time.timeScale = 1.0f;
		ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
	}

	/// <summary>
	/// ラッシュの記録を初期化
	/// </summary>
	private void ResetRush()
	{
		m_nCurrentWave = 0;
		m_nCurrentWaveEnemyDestroyCount = 0;
		m_nPlayerEnemyDestroyCount = 0;
		m_fPlayTime = 0.0f;
		m_nPlayResultTime = 0;
		m_bUpdateHighScore = false;
		m_nCurrentStageIndex = 0;
		m_setDeadEnemyIDs.Clear();

		// The first player's rush enemy points and max combo are cleared with the manager's
		// counters.
		PlayerGameParam cParam = GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1);
		cParam.m_nRushEnemyPoint = 0;
		cParam.m_nRushMaxComboCount = 0;
	}

	/// <summary>
	/// ランキングに記録(1位ならハイスコア)
	/// </summary>
	private void SaveHighScore()
	{
		SaveGameData cSaveData = GameParam.GetSaveData();
		PlayerGameParam cParam = GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1);

		// E.g. wave 3, 20 kills, max combo 5, coefficients 1000, 100 and 50, and 400 enemy points
		// give 3000 + 2000 + 250 + 400 = 5650.
		int nSumPoint = m_nCurrentWave * ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_WAVE_POINT_COEFFICIENT)
					  + m_nPlayerEnemyDestroyCount * ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_DESTROY_POINT_COEFFICIENT)
					  + cParam.m_nRushMaxComboCount * ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_COMBO_POINT_COEFFICIENT)
					  + cParam.m_nRushEnemyPoint;

		int nRank = -1;
		for (int i = 0; i < RANKING_COUNT; ++i)
		{
			// The first entry strictly below the score is taken, so a tie does not displace an
			// entry; this relies on the list being sorted high to low.
			if (cSaveData.m_aRushSumPointScoreList[i] < nSumPoint)
			{
				nRank = i;
				break;
			}
		}

		if (nRank < 0)
		{
			// Off the ranking, nothing is saved and m_bUpdateHighScore stays false.
			return;
		}

		// 下の順位へずらして差し込む
		for (int i = RANKING_COUNT - 1; i > nRank; --i)
		{
			// Shifts from the bottom up, dropping the last entry; for rank 1, entries 3 to 4, 2 to
			// 3 and 1 to 2 move down.
			cSaveData.m_aRushSumPointScoreList[i] = cSaveData.m_aRushSumPointScoreList[i - 1];
			cSaveData.m_aRushWaveScoreList[i] = cSaveData.m_aRushWaveScoreList[i - 1];
			cSaveData.m_aRushScoreDateTimeList[i] = cSaveData.m_aRushScoreDateTimeList[i - 1];
		}

		DateTime cNow = DateTime.UtcNow;
		cSaveData.m_aRushSumPointScoreList[nRank] = nSumPoint;
		cSaveData.m_aRushWaveScoreList[nRank] = m_nCurrentWave;
		// The timestamp is the current UTC time as Unix time.
		cSaveData.m_aRushScoreDateTimeList[nRank] = GameParamUtil.ConvertDateTimeToUnixTime(ref cNow);

		// Only first place also stores kills, play time, max combo and enemy points.
		if (nRank == 0)
		{
			m_bUpdateHighScore = true;
			cSaveData.m_nRushEnemyDestroyCount = m_nPlayerEnemyDestroyCount;
			cSaveData.m_nRushPlayTime = m_nPlayResultTime;
			cSaveData.m_nRushMaxComboCount = cParam.m_nRushMaxComboCount;
			cSaveData.m_nRushEnemyPoint = cParam.m_nRushEnemyPoint;
		}
	}
}
