/*
 * Holds the boss's shared decision state and the service that picks the boss's next behaviour.
 * BossParam is one object handed by reference to the service, which reads and writes it: current
 * priority, chosen root state, move direction, shot timer and the list of legs to fire from.
 * B_ServiceBase runs OnService from Update. B_SerSetBehaviorType builds its priority entries in
 * CreatePriorityList, asks each entry in list order whether its condition holds, and lets the
 * first passing entry write its parameters and root state. Several condition methods change shared
 * state as they check it, so each call can change what the next one returns.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// パラメータクラス
/// </summary>
[System.Serializable]
public class BossParam
{
	/// <summary>
	/// Set by IsIdle on its first call; while it is false IsIdle returns true, so only that first
	/// call succeeds.
	/// </summary>
	public bool m_bFirstIdleTime = false;

	/// <summary>
	/// Written through SetRootState by whichever priority entry wins in OnService.
	/// </summary>
	public B_ComRoot.EROOT_STATE m_eRootState = B_ComRoot.EROOT_STATE.eNONE;

	/// <summary>
	/// Rank of the behaviour in force. CheckPriprity compares against it and overwrites it, and
	/// Reset sets it to eNOT_SET so any entry may take over.
	/// </summary>
	public BossAI.EPRIORITY m_eCurrentPriority = BossAI.EPRIORITY.eNONE;

	/// <summary>
	/// Direction stored by SetMoveParam from the eDir value that IsMove fills during the same
	/// OnService pass.
	/// </summary>
	public EMOVE_DIRECTION m_eMoveDirection = EMOVE_DIRECTION.eNONE;

	/// <summary>
	/// Legs chosen to fire from. IsShotCube clears and refills it on every call, and
	/// CheckCubeShotTiming does so whenever the timer has run out. IsAllShotCube rebuilds it only
	/// when the alive-enemy count changes to zero; otherwise it keeps whatever an earlier call
	/// left.
	/// </summary>
	public List<BossEnum.ELEG_TYPE> m_lstShotParam = new List<BossEnum.ELEG_TYPE>();

	/// <summary>
	/// Leg recorded by IsLegTailAttack or IsLegPushAttack_Inner for the player they found.
	/// </summary>
	public BossEnum.ELEG_TYPE m_eAttackLegType = BossEnum.ELEG_TYPE.eNONE;

	// ジャンプフラグ
	public bool m_bJumpFlag = false;

	// 弾発射までの残り時間.
	public float m_fShotTimeCount;

	// 生存している敵の数.
	public int m_nEnemyAliveCount;

	// 復活更新フラグ.
	public bool m_bResurrectUpdate;
}

/// <summary>
/// サービスベースクラス
/// </summary>
public abstract class B_ServiceBase
{
	/// <summary>
	/// 更新間隔.
	/// </summary>
	protected float m_fUpdateTime;

	/// <summary>
	/// カウント.
	/// </summary>
	protected float m_fCurrentTime;

	/// <summary>
	/// 事前計算済みのボス本体クラス.
	/// </summary>
	protected BossCharacter m_cBoss;

	/// <summary>
	/// 計算済みのパラメータ.
	/// </summary>
	protected BossParam m_cParam;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="cBoss"></param>
	public B_ServiceBase(ref BossCharacter cBoss, ref BossParam cParam, float fTime)
	{
		// ボス本体取得.
		m_cBoss = cBoss;

		// パラメータ取得.
		m_cParam = cParam;

		// 更新時間設定.
		m_fUpdateTime = fTime;
	}

	/// <summary>
	/// サービス開始.
	/// </summary>
	public abstract void OnService();

	/// <summary>
	/// サービス更新.
	/// </summary>
	public virtual void Update()
	{
		// 更新処理.
		m_fCurrentTime += GlobalParam.s_DeltaTime;

		// The counter holds only this frame's delta, because it is zeroed after every check. With
		// the interval of 0 passed by B_SerSetBehaviorType, OnService therefore runs on every
		// frame with a positive delta.
		if (m_fCurrentTime > m_fUpdateTime)
		{
			// 更新時間になると実行
			OnService();
		}

		// カウント初期化.
		m_fCurrentTime = 0.0f;
	}

	/// <summary>
	/// リセット.
	/// </summary>
	public virtual void Reset()
	{
	}
}

/// <summary>
/// ビヘイビア設定サービスクラス
/// </summary>
public class B_SerSetBehaviorType : B_ServiceBase
{
	/// <summary>
	/// 優先リスト.
	/// </summary>
	public List<BossAI.B_PriorityList> m_lstPriority = new List<BossAI.B_PriorityList>();

	// テンポラリFieldAddress.
	private FieldAddress m_cTempAddress;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="cBoss"></param>
	public B_SerSetBehaviorType( ref BossCharacter cBoss, ref BossParam cParam )
		:base( ref cBoss, ref cParam, 0.0f)
	{
		// Scratch address shared by the leg checks; each check refills it through GetAddress
		// before reading it, so its previous contents never matter.
		m_cTempAddress = new FieldAddress();
	}

	//=================================================
	// private
	//=================================================
	/// <summary>
	/// プライオリティデータを取得.
	/// </summary>
	/// <param name="ePrioity"></param>
	/// <returns></returns>
	private BossAI.B_PriorityList GetPriorityData( BossAI.EPRIORITY ePrioity )
	{
		// Linear search that returns the first entry with the requested priority, or null when
		// none matches.
		for( int i = 0; i < this.m_lstPriority.Count; i++ )
		{
			if( this.m_lstPriority[i].GetPriority() != ePrioity )
			{
				continue;
			}

			return this.m_lstPriority[i];
		}

		return null;
	}

	/// <summary>
	/// サービス.
	/// </summary>
	public override void OnService()
	{
		// 実行移動方向.
		EMOVE_DIRECTION eMoveDir = EMOVE_DIRECTION.eNONE;

		// パラメータ更新.
		this.UpdateParam();

		// 更新順にチェックする.
		for (int i = 0; i < this.m_lstPriority.Count; i++)
		{
			// The checks run left to right and stop at the first false. IsSuccess therefore runs
			// for every entry reached, and its side effects stand even when CheckPriprity then
			// rejects the entry: a consumed jump flag, the first-idle flag, a refilled shot list
			// and a restarted timer. CheckPriprity writes m_eCurrentPriority before
			// IsCalc_Rate_Succsess is asked.
			if ( !m_lstPriority[i].IsSuccess( ref eMoveDir ) ||
				!m_lstPriority[i].CheckPriprity( ref m_cParam.m_eCurrentPriority ) ||
				!m_lstPriority[i].IsCalc_Rate_Succsess()  )
			{
				continue;
			}

			// パラメータ設定.
			m_lstPriority[i].Setparam( ref eMoveDir );

			// ステート設定.
			m_lstPriority[i].SetState();

			// Only the first entry that passes all three checks sets its parameters and state; the
			// entries after it are not asked on this pass.
			break;
		}
	}

	/// <summary>
	/// パラメータ更新.
	/// </summary>
	private void UpdateParam()
	{
		// 弾発射時間経過.
		this.m_cParam.m_fShotTimeCount -= GlobalParam.s_DeltaTime;
	}

	/// <summary>
	/// 待機状態チェック.
	/// </summary>
	/// <returns></returns>
	public bool IsIdle()
	{
		// 初回ステートが待機とステートになるように設定.
		if (!this.m_cParam.m_bFirstIdleTime)
		{
			this.m_cParam.m_bFirstIdleTime = true;

			return true;
		}

		return false;
	}

	/// <summary>
	/// 移動判定.
	/// </summary>
	/// <returns></returns>
	public bool IsMove( ref EMOVE_DIRECTION eDir )
	{
		// 移動する方向を決める.
		int nDir = Random.Range(0, 2);

		// 後ろ足確認.
		LegData cLeg = null;

		// チョイステ.
		switch (nDir)
		{
			// Case 0 tries moving left. It is blocked when the left-back-left leg already stands
			// in the last column (x ≥ s_TileNum_X − 1), and break falls through to the second
			// attempt.
			case 0:
			{
				cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT);
				cLeg.GetAddress(ref m_cTempAddress);

				// 番兵.
				if (m_cTempAddress.x >= TileManager.s_TileNum_X - 1)
				{
					break;
				}

				// 左へ移動.
				eDir = EMOVE_DIRECTION.eLEFT;

				return true;
			}

			case 1:
			{
				// Case 1 tries the other way. It is blocked when the right-back-right leg is in
				// column 0, and it reports the direction as EMOVE_DIRECTION.eMIN.
				cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT);
				cLeg.GetAddress(ref m_cTempAddress);

				// 番兵.
				if (m_cTempAddress.x <= 0)
				{
					break;
				}

				// 右へ移動.
				eDir = EMOVE_DIRECTION.eMIN;

				return true;
			}
		}

		// 次の移動.
		nDir++;

		// Switches to the direction not yet tried: a first pick of 1 becomes 2 and wraps to 0, and
		// a pick of 0 becomes 1. Example: on pick 1 with the right side blocked at x = 0, left is
		// tried next. If both sides are blocked, the method returns false and leaves eDir as
		// passed in.
		if (nDir >= 2)
		{
			nDir = 0;
		}

		// チョイステ.
		switch (nDir)
		{
			case 0:
			{
				cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT);
				cLeg.GetAddress(ref m_cTempAddress);

				// 番兵.
				if (m_cTempAddress.x >= TileManager.s_TileNum_X - 1)
				{
					break;
				}

				//左へ移動.
				eDir = EMOVE_DIRECTION.eLEFT;

				return true;
			}

			case 1:
			{
				cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT);
				cLeg.GetAddress(ref m_cTempAddress);

				// 番兵.
				if (m_cTempAddress.x <= 0)
				{
					break;
				}

				//右へ移動.
				eDir = EMOVE_DIRECTION.eMIN;

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 全部キューブショットチェック.
	/// </summary>
	/// <returns></returns>
	public bool IsAllShotCube()
	{
		// 全部の足を破壊した.
		if ( this.m_cBoss.GetLegBreakCount() < this.m_cBoss.GetBossEnemyInfo().if_all_shot_leg_break_count )
		{
			// Nothing else is checked until at least if_all_shot_leg_break_count legs are broken.
			return false;
		}

		// 生きている本数カウント.
		int nAliveCount = 0;

		// キャラクター取得.
		EnemyManager.EnemyCharacterData[] cEnemys = EnemyManager.GetCharacters();

		// 生きてる敵を探す.
		for (int i = 0; i < cEnemys.Length; i++)
		{
			// Counts living ordinary enemies only; empty slots, both boss kinds and dead
			// characters are skipped.
			if (cEnemys[i].m_bNullCharacter)
			{
				continue;
			}

			if (cEnemys[i].m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
			{
				continue;
			}

			if (cEnemys[i].m_ePlayerNo == ECHARACTER_NO.eBIG_BOSS)
			{
				continue;
			}

			if (cEnemys[i].m_cCharacter.IsDead())
			{
				continue;
			}

			// 生存カウントを増やす.
			nAliveCount++;
		}

		// 生きている本数が変わっていたら判定し直す.
		if (this.m_cParam.m_nEnemyAliveCount != nAliveCount)
		{
			// The list is rebuilt only when the count changes and the new count is 0. If the
			// stored count is already 0, a call that finds no living enemies keeps the existing
			// list. Any other change only updates the stored count.
			this.m_cParam.m_nEnemyAliveCount = nAliveCount;

			// 生きてる敵が０の場合.
			if (nAliveCount == 0)
			{
				// 配列初期化.
				m_cParam.m_lstShotParam.Clear();

				// Collects every intact, idle leg from eRIGHT_FRONT up to, but not including,
				// eMAX; the Contains test keeps each leg once.
				for (BossEnum.ELEG_TYPE eTemp = BossEnum.ELEG_TYPE.eRIGHT_FRONT; eTemp < BossEnum.ELEG_TYPE.eMAX; eTemp++)
				{
					// 足を取得.
					if (m_cBoss.GetLegData(eTemp).IsBreak() ||
						m_cBoss.GetLegData(eTemp).GetState() != LegData.ESTATE.eIDLE ||
						this.m_cParam.m_lstShotParam.Contains(eTemp))
					{
						continue;
					}

					// データ追加.
					m_cParam.m_lstShotParam.Add(eTemp);
				}
			}
		}

		// 足の本数が０の場合.
		if (m_cParam.m_lstShotParam.Count == 0)
		{
			// もう撃てない.
			return false;
		}

		// ショットタイマー.
		float fTimeMin = this.m_cBoss.GetBossEnemyInfo().shot_time_count_min;
		float fTimeMax = this.m_cBoss.GetBossEnemyInfo().shot_time_count_max;
		// Float Random.Range can return either bound, so the next wait lies between
		// shot_time_count_min and shot_time_count_max inclusive. UpdateParam counts it down on
		// each OnService.
		m_cParam.m_fShotTimeCount = Random.Range(fTimeMin, fTimeMax);

		return true;
	}

	/// <summary>
	/// キューブショットチェック.
	/// </summary>
	/// <returns></returns>
	public bool IsShotCube()
	{
		// 配列初期化.
		m_cParam.m_lstShotParam.Clear();

		// 射撃カウントを全部チェック.
		for (BossEnum.ELEG_TYPE eTemp = BossEnum.ELEG_TYPE.eRIGHT_FRONT; eTemp < BossEnum.ELEG_TYPE.eMAX; eTemp++)
		{
			// 足を取得.
			LegData cLeg = m_cBoss.GetLegData(eTemp);

			// A leg qualifies only if it exists, is unbroken and is idle.
			if (cLeg == null)
			{
				continue;
			}

			if (cLeg.IsBreak())
			{
				continue;
			}

			if (cLeg.GetState() != LegData.ESTATE.eIDLE)
			{
				continue;
			}

			cLeg.GetAddress(ref m_cTempAddress);

			// Scans the leg's own column from its row down to row 0, and adds the leg once if any
			// living non-enemy stands there. Example: a leg at (2,3) checks (2,3), (2,2), (2,1)
			// and (2,0).
			for (int y = m_cTempAddress.y; y >= 0; y--)
			{
				// キャラ取得.
				var cList = PlayerManager.GetCharacter(m_cTempAddress.x, y);

				// 生存キャラがいるか.
				for (int i = 0; i < cList.Count; i++)
				{
					if (cList[i].IsDead())
					{
						continue;
					}

					// プレイヤーが生存しているか.
					if (!cList[i].GetIsEnemy() )
					{
						// プレイヤーを見つけたら設定.
						if (!m_cParam.m_lstShotParam.Contains(eTemp) )
						{
							m_cParam.m_lstShotParam.Add(eTemp);
						}
					}
				}
			}
		}

		// With no candidate leg, the list stays empty and the timer keeps its value.
		if (m_cParam.m_lstShotParam.Count == 0)
		{
			// もう撃てない.
			return false;
		}

		// 候補の中からランダムで一つ決める.
		int nShotIndex = Random.Range(0, m_cParam.m_lstShotParam.Count);

		// 決定射撃取得.
		BossEnum.ELEG_TYPE eTempType = this.m_cParam.m_lstShotParam[nShotIndex];

		// 一旦クリア.
		for (int i = this.m_cParam.m_lstShotParam.Count - 1; i >= 0; i--)
		{
			// The list is emptied and refilled with only the chosen leg, so callers see exactly
			// one entry. Integer Random.Range excludes the upper bound: with 3 candidates the
			// index is 0, 1 or 2.
			this.m_cParam.m_lstShotParam.RemoveAt(i);
		}

		// 配列に格納.
		m_cParam.m_lstShotParam.Add(eTempType);

		// ショットタイマー.
		float fTimeMin = this.m_cBoss.GetBossEnemyInfo().shot_time_count_min;
		float fTimeMax = this.m_cBoss.GetBossEnemyInfo().shot_time_count_max;
		m_cParam.m_fShotTimeCount = Random.Range(fTimeMin, fTimeMax);

		return true;
	}

	/// <summary>
	/// キューブショットタイミング.
	/// </summary>
	/// <returns></returns>
	public bool CheckCubeShotTiming(ref bool bAllShot)
	{
		// 全部撃つかのフラグ.
		bAllShot = false;

		// 何か一発は撃ったか.
		bool bShot = false;

		// ショットのタイミングか.
		if (this.m_cParam.m_fShotTimeCount <= 0.0f)
		{
			// 配列初期化.
			this.m_cParam.m_lstShotParam.Clear();

			// 全部撃つまたは決まった数だけ撃つ確率.
			int[] nRateParam = new int[]{
				this.m_cBoss.GetBossEnemyInfo().once_shot_rate,
				this.m_cBoss.GetBossEnemyInfo().all_shot_rate };

			// 抽選取得.
			int nLotteryIndex = GameParamUtil.Lottery(ref nRateParam);

			// 全部撃つか判定.
			if (nLotteryIndex == 1 && this.m_cBoss.GetLegBreakCount() >= this.m_cBoss.GetBossEnemyInfo().if_all_shot_leg_break_count)
			{
				// Reached only once the timer is at or below zero and the list has been cleared.
				// The all-legs branch needs the lottery result to be index 1, the all_shot_rate
				// slot, plus enough broken legs; it then adds every intact idle leg and sets
				// bAllShot.
				for (int i = (int)BossEnum.ELEG_TYPE.eRIGHT_FRONT, nMax = (int)BossEnum.ELEG_TYPE.eMAX; i < nMax; i++)
				{
					// 足を取得.
					if (!m_cBoss.GetLegData((BossEnum.ELEG_TYPE)i).IsBreak() &&
						m_cBoss.GetLegData((BossEnum.ELEG_TYPE)i).GetState() == LegData.ESTATE.eIDLE)
					{
						m_cParam.m_lstShotParam.Add((BossEnum.ELEG_TYPE)i);
						bShot = true;
						bAllShot = true;
					}
				}
			}

			// 全数撃つ判定が失敗したか入る場合.
			if (nLotteryIndex == 0 || m_cParam.m_lstShotParam.Count == 0)
			{
				// 撃つ対象はランダムで抽選する.
				for (int i = 0, nMax = (int)BossEnum.ELEG_TYPE.eMAX - 2; i < nMax; i++)
				{
					// ランダムで発射対象の足を選ぶ.
					int nTempIndex = Random.Range(0, nMax);

					// 足取得.
					BossEnum.ELEG_TYPE eLeg = (BossEnum.ELEG_TYPE)nTempIndex;

					// Fallback when the lottery gave index 0 or no leg qualified. It makes up to
					// eMAX − 2 random picks among enum values 0 to eMAX − 3 and stops at the first
					// intact idle leg. Picks can repeat, so the loop may end without a leg. In
					// that case bShot stays false and the timer stays at or below zero, so the
					// check runs again on the next service.
					if (!m_cBoss.GetLegData(eLeg).IsBreak() && 
						m_cBoss.GetLegData(eLeg).GetState() == LegData.ESTATE.eIDLE)
					{
						m_cParam.m_lstShotParam.Add((BossEnum.ELEG_TYPE)eLeg);
						bShot = true;
						bAllShot = false;
						break;
					}
				}
			}
		}

		// 撃った場合のみ設定.
		if (bShot)
		{
			// ショットタイマー.
			float fTimeMin = this.m_cBoss.GetBossEnemyInfo().shot_time_count_min;
			float fTimeMax = this.m_cBoss.GetBossEnemyInfo().shot_time_count_max;
			// The wait restarts only after a leg was chosen; if the timer had not run out, nothing
			// changes and false is returned.
			m_cParam.m_fShotTimeCount = Random.Range(fTimeMin, fTimeMax);
		}

		return bShot;
	}

	/// <summary>
	/// 足による尻尾攻撃ができるかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsLegTailAttack()
	{
		// 右前足の攻撃範囲にプレイヤーがいるか.
		LegData cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eRIGHT_FRONT);
		// 捜索する行数
		int nCheckYNum = 2;

		// 尻尾攻撃範囲.
		FieldAddress cTempLoopAddress = new FieldAddress();
		// 足の現在位置を取得
		cLeg.GetAddress(ref m_cTempAddress);
		// 足の尻尾攻撃当たり判定のアドレスを取得.
		cLeg.GetTailAddress(ref cTempLoopAddress);
		// 足の現在位置を指定する行から捜索する行数を引きます
		m_cTempAddress.y -= nCheckYNum;

		// 行探索
		for (int y = cTempLoopAddress.x; y < cTempLoopAddress.y; y++)
		{
			// 列探索
			for (int z = -1; z < 1; z++)
			{
				// アドレス指定
				int nAddX = m_cTempAddress.x + y;
				// The tail address's x and y are the start and end of a column-offset range, and z
				// covers the row nCheckYNum behind the leg and the row before it. Example: a leg
				// at (4,6) with tail range (−1,2) checks columns 3, 4 and 5 in rows 3 and 4.
				int nAddZ = m_cTempAddress.y + z;

				// そのアドレスのキャラクター情報を取得
				List<Character> cTempCharacter = PlayerManager.GetCharacter(nAddX, nAddZ);

				// プレイヤーがいるか捜索
				for (int i = 0; i < cTempCharacter.Count; i++)
				{
					// キャラクターが死んでいるなら捜索を続けます
					if (cTempCharacter[i].IsDead())
					{
						continue;
					}

					// 相手が敵だったら捜索を続けます
					if (cTempCharacter[i].GetIsEnemy())
					{
						continue;
					}

					// プレイヤーを見つけたら攻撃する足を記録.
					this.m_cParam.m_eAttackLegType = BossEnum.ELEG_TYPE.eRIGHT_FRONT;
					// The right front leg is searched first, so it wins when both front legs could
					// reach a player.
					return true;
				}
			}
		}

		// 左前足の攻撃範囲にプレイヤーがいるか.
		cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eLEFT_FRONT);
		// Same search for the left front leg; the scratch address is refilled before y is lowered
		// again.
		cLeg.GetAddress(ref m_cTempAddress);
		cLeg.GetTailAddress(ref cTempLoopAddress);

		m_cTempAddress.y -= nCheckYNum;

		// 行探索
		for (int y = cTempLoopAddress.x; y < cTempLoopAddress.y; y++)
		{
			// 列探索
			for (int z = -1; z < 1; z++)
			{
				// アドレス指定
				int nAddX = m_cTempAddress.x + y;
				int nAddZ = m_cTempAddress.y + z;

				// そのアドレスのキャラクター情報を取得
				List<Character> cTempCharacter = PlayerManager.GetCharacter(nAddX, nAddZ);

				// プレイヤーがいるか捜索
				for (int i = 0; i < cTempCharacter.Count; i++)
				{
					// キャラクターが死んでいるなら捜索を続けます
					if (cTempCharacter[i].IsDead())
					{
						continue;
					}

					// 相手が敵だったら捜索を続けます
					if (cTempCharacter[i].GetIsEnemy())
					{
						continue;
					}

					// プレイヤーを見つけたら攻撃する足を記録.
					this.m_cParam.m_eAttackLegType = BossEnum.ELEG_TYPE.eLEFT_FRONT;
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 足がキャラクターを踏みつぶす攻撃が出来るかどうか
	/// </summary>
	/// <returns></returns>
	public bool IsLegPushAttack()
	{
		// 攻撃対象があるか取得.
		LegData cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT);
		// A back leg is searched only when both legs of its pair are broken, and only the first
		// leg of the pair is searched. A front leg needs only itself broken. The order is left
		// back, right back, left front, right front, and the first hit wins.
		LegData cLeg2 = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT);

		// 攻撃を喰らうかチェック.
		if (cLeg.IsBreak() && cLeg2.IsBreak() && this.IsLegPushAttack_Inner(cLeg))
		{
			return true;
		}

		// 攻撃対象があるか取得.
		cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT);
		cLeg2 = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT);

		// 攻撃を喰らうかチェック.
		if (cLeg.IsBreak() && cLeg2.IsBreak() && this.IsLegPushAttack_Inner(cLeg))
		{
			return true;
		}

		// 攻撃対象があるか取得.
		cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eLEFT_FRONT);

		// 攻撃を喰らうかチェック.
		if (cLeg.IsBreak() && this.IsLegPushAttack_Inner(cLeg))
		{
			return true;
		}

		// 攻撃対象があるか取得.
		cLeg = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eRIGHT_FRONT);

		// 攻撃を喰らうかチェック.
		if (cLeg.IsBreak() && this.IsLegPushAttack_Inner(cLeg))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 足で踏みつぶし攻撃判定内部処理.
	/// </summary>
	/// <returns></returns>
	private bool IsLegPushAttack_Inner(LegData cLeg)
	{
		FieldAddress cTempLoopAddress = new FieldAddress();
		cLeg.GetAddress(ref m_cTempAddress);
		// The search below uses the leg's m_cAddress field directly, while GetPanchAddress
		// supplies the area's width (x) and depth (y).
		cLeg.GetPanchAddress(ref cTempLoopAddress);

		// 攻撃を喰らうかチェック.
		for (int y = 0; y < cTempLoopAddress.y; y++)
		{
			for (int x = 0; x < cTempLoopAddress.x; x++)
			{
				// アドレス指定.
				int nAddX = x + cLeg.m_cAddress.x;
				// Columns run right from the leg's x and rows run down from its y. Example: a leg
				// at (3,5) with area (2,2) checks (3,5), (4,5), (3,4) and (4,4). A width or depth
				// of 0 checks no cells.
				int nAddZ = cLeg.m_cAddress.y - y;

				// そのアドレスのキャラクター情報を取得
				List<Character> cTempCharacter = PlayerManager.GetCharacter(nAddX, nAddZ);

				// プレイヤーがいるか捜索
				for (int i = 0; i < cTempCharacter.Count; i++)
				{
					// キャラクターが死んでいるなら捜索を続けます
					if (cTempCharacter[i].IsDead())
					{
						continue;
					}

					// 相手が敵だったら捜索を続けます
					if (cTempCharacter[i].GetIsEnemy())
					{
						continue;
					}

					// プレイヤーを見つけたら攻撃する足を記録.
					this.m_cParam.m_eAttackLegType = cLeg.m_eLegType;
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// ジャンプによる攻撃が出来るかどうか.
	/// </summary>
	/// <returns></returns>
	public bool IsJumpAttack_AroundChara()
	{
		// 指定した場所にいる人を取得（ここではボスの周りの敵を指定）
		for (int x = BossCharacter.CHECK_JUMP_ATTACK_ADDRESS.x; x < TileManager.s_TileNum_X; x++)
		{
			// Scans every cell from CHECK_JUMP_ATTACK_ADDRESS to the far edges of the grid and
			// returns true on the first living non-enemy; no leg or direction is recorded.
			for (int z = BossCharacter.CHECK_JUMP_ATTACK_ADDRESS.y; z < TileManager.s_TileNum_Z; z++)
			{
				// アドレス指定.
				int nAddX = x;
				int nAddZ = z;

				// そのアドレスのキャラクター情報を取得
				List<Character> cTempCharacter = PlayerManager.GetCharacter(nAddX, nAddZ);

				// プレイヤーがいるか捜索
				for (int i = 0; i < cTempCharacter.Count; i++)
				{
					// キャラクターが死んでいるなら捜索を続けます
					if (cTempCharacter[i].IsDead())
					{
						continue;
					}

					// 相手が敵だったら捜索を続けます
					if (cTempCharacter[i].GetIsEnemy())
					{
						continue;
					}

					// プレイヤーを見つけた.
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	///	ジャンプによる攻撃判定-IsBreakConditions
	/// </summary>
	/// <returns></returns>
	public bool IsJumpAttack_BreakConditions()
	{
		// Consumes the jump flag: a raised flag yields true once and is cleared, so later calls
		// return false until the flag is raised again.
		if (this.m_cParam.m_bJumpFlag == true)
		{
			// ジャンプフラグをリセット.
			this.m_cParam.m_bJumpFlag = false;
			return true;
		}

		return false;
	}

	/// <summary>
	/// スタン状態の時のステートの条件になるメソッド.
	/// </summary>
	/// <returns></returns>
	public bool IsStun()
	{
		// スタン状態にする足を配置
		BossEnum.ELEG_TYPE[] eLegArray = {
			BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT,
			BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT,
			BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT,
			BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT,
			BossEnum.ELEG_TYPE.eLEFT_FRONT,
			BossEnum.ELEG_TYPE.eRIGHT_FRONT,};

		// 設定した配列の足が全部破壊されているのかを見ます
		for (int i = 0; i < eLegArray.Length; i++)
		{
			// Returns false at the first unbroken leg among the six listed; it returns true only
			// when all six are broken.
			LegData cLegData = m_cBoss.GetLegData(eLegArray[i]);
			if (cLegData.IsBreak() == false)
			{
				// 全部破壊されていない場合は飛ばす
				return false;
			}
		}

		// 全部破壊されているならtrueになりスタン状態に入る
		return true;
	}

	/// <summary>
	///	ボスが死んでいるのかを見ます（プレイヤーがボスのHpをゼロにしてい
	/// たら死んでいる判定になる）
	/// </summary>
	/// <returns></returns>
	public bool IsDead()
	{
		// ボスが死んでいるならtrue.
		if (m_cBoss.IsDead())
		{
			return true;
		}

		// ボスが死んでいなければfalse
		return false;
	}

	/// <summary>
	/// 次のビヘイビアへ行くかどうかの条件判断
	/// </summary>
	/// <returns></returns>
	public bool IsNextBehavior()
	{
		// Every entry except the regular jump, idle, stun and dead entries requires this before
		// running its own check.
		return m_cBoss.IsNextBehavior();
	}

	/// <summary>
	/// 現在のプライオリティ.
	/// </summary>
	/// <returns></returns>
	public BossAI.EPRIORITY GetCurrentPriority()
	{
		return m_cParam.m_eCurrentPriority;
	}

	/// <summary>
	/// プライオリティリスト生成.
	/// </summary>
	/// <returns></returns>
	public void CreatePriorityList()
	{
		// `this` cannot be passed by ref inside a class, so a local copy of the reference feeds
		// the constructors' ref parameters.
		B_SerSetBehaviorType cSer = this;

		// 優先順位リスト（先頭ほど優先度が高い）.
		var priorityList = new List<BossAI.EPRIORITY>();
		// Position in this list is the rank, with index 0 the highest. Every entry keeps a
		// reference to this same list and looks up its own index in it. Example: eSTUN is 3 and
		// eDEAD is 2, so with stun in force, dead can take over but eINTERVAL_SHOT (4) and
		// everything after it cannot.
		priorityList.Add(BossAI.EPRIORITY.eEC_JUMP_ATTACK);
		priorityList.Add(BossAI.EPRIORITY.eIDLE);
		priorityList.Add(BossAI.EPRIORITY.eDEAD);
		priorityList.Add(BossAI.EPRIORITY.eSTUN);
		priorityList.Add(BossAI.EPRIORITY.eINTERVAL_SHOT);
		priorityList.Add(BossAI.EPRIORITY.eSHOT_CUBE_ALL);
		priorityList.Add(BossAI.EPRIORITY.eATTACK_PUSH);
		priorityList.Add(BossAI.EPRIORITY.eATTACK_TAIL);
		priorityList.Add(BossAI.EPRIORITY.eSHOT_CUBE);
		priorityList.Add(BossAI.EPRIORITY.eATTACK_JUMP);
		priorityList.Add(BossAI.EPRIORITY.eMOVE);

		// 各ビヘイビアごとのプライオリティを生成.
		this.m_lstPriority.Add(new BossAI.Priority_ReglarJunpAttack(ref cSer, ref priorityList));
		// Entries are added in the same order as the ranking, so OnService also checks
		// higher-ranked behaviours first. Calling this method again appends a second set.
		this.m_lstPriority.Add(new BossAI.Priority_Idle(ref cSer, ref priorityList));
		this.m_lstPriority.Add(new BossAI.Priority_Dead(ref cSer, ref priorityList));
		this.m_lstPriority.Add(new BossAI.Priority_Stun(ref cSer, ref priorityList));
		this.m_lstPriority.Add(new BossAI.Priority_CheckIntervalShotCube(ref cSer, ref priorityList));
		this.m_lstPriority.Add(new BossAI.Priority_AllShotCube(ref cSer, ref priorityList));
		this.m_lstPriority.Add(new BossAI.Priority_LegPushAttack(ref cSer, ref priorityList));
		this.m_lstPriority.Add(new BossAI.Priority_LegTailAttack(ref cSer, ref priorityList));
		this.m_lstPriority.Add(new BossAI.Priority_ShotCube(ref cSer, ref priorityList));
		this.m_lstPriority.Add(new BossAI.Priority_JumpAttack_AroundChara(ref cSer, ref priorityList));
		this.m_lstPriority.Add(new BossAI.Priority_Move(ref cSer, ref priorityList));
	}

	/// <summary>
	/// パラメータ設定.ステート.
	/// </summary>
	/// <param name="eState"></param>
	public void SetRootState( B_ComRoot.EROOT_STATE eState )
	{
		m_cParam.m_eRootState = eState;
	}

	/// <summary>
	/// 移動情報
	/// </summary>
	/// <param name="eDir"></param>
	public void SetMoveParam( EMOVE_DIRECTION eDir )
	{
		m_cParam.m_eMoveDirection = eDir;
	}

	/// <summary>
	/// ショット情報
	/// </summary>
	public void SetShotCubeParam()
	{
	}

	/// <summary>
	/// リセット処理.
	/// </summary>
	public override void Reset()
	{
		// With eNOT_SET in force, CheckPriprity accepts any entry, so the next entry whose
		// condition holds wins regardless of rank.
		m_cParam.m_eCurrentPriority = BossAI.EPRIORITY.eNOT_SET;
	}
}
