/*
 * Base class for an NPC's tile-based decision step. It builds tables of square rings of tile
 * offsets around the NPC, turns the behaviour data for the current NPC mode into an ordered list
 * of priority entries, and on each service tick takes the first entry whose checks all pass.
 * SetBehabiorParam must run first: it calls Initialize, which calls the derived SetType, and only
 * then builds the entry list, because the list's contents depend on the type SetType chose.
 * OnService scans every entry, while Execute retries only the entry that matches the stored state
 * priority. Entries that need a route call CalcToGoalPos, an A* search capped at 100 expansions,
 * which copies its path into the shared NPC_Param.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 視界情報クラス
/// </summary>
public abstract class RootSearch : Service_Base
{

	//	フィールド
	public ESEARCH_TYPE m_eType = ESEARCH_TYPE.eNONE;       // 探索タイプ
	/// <summary>
	/// Initialize sets this to 2*2+1 = 5, the side length of the square that the first two rings
	/// span (offsets -2..2).
	/// </summary>
	protected	int			m_nCount;						// 視界のTileの数
	/// <summary>
	/// Initialize sets this to 24, the tile count of the first two rings (8 + 16). That is fewer
	/// than the 48 offsets actually stored.
	/// </summary>
	protected	int			m_nViewTileNum;					// 視界のTileの合計数
	/// <summary>
	/// X offsets of each ring tile from the NPC, filled by Calc. The first dimension is always 1.
	/// Ring n takes 8n slots placed after the earlier rings.
	/// </summary>
	protected	int[,]		m_aXValue;						// Tileの索引X
	/// <summary>
	/// Z offsets that pair slot by slot with m_aXValue, so slot k of both arrays gives one tile
	/// offset.
	/// </summary>
	protected	int[,]		m_aZValue;						// Tileの索引Z
	/// <summary>
	/// Visiting order given as slot numbers into m_aXValue/m_aZValue, listed ring by ring from the
	/// innermost.
	/// </summary>
	protected	int[]		m_aIndex;						// チェック順の配列
	/// <summary>
	/// Copy of AIManager.s_nCurrentNPC_Mode taken in Initialize. Every data getter uses it to pick
	/// this mode's block of behaviour data, so a later mode change is only seen after Initialize
	/// runs again.
	/// </summary>
	protected int			m_nNPC_MODE;					// NPCのMODE
	/// <summary>
	/// Entries per mode: the data length divided by 3, so the behaviour data is read as three equal
	/// blocks. Example: 30 entries give 10 per block, and integer division drops any remainder.
	/// </summary>
	protected int			m_nPriprityCount;				// プライオリティの個数

	/// <summary>
	/// Number of rings Initialize builds. The hard-coded m_aIndex table fills 48 slots, which
	/// matches the allocated size only when this is 3 (8+16+24).
	/// </summary>
	protected int m_nSearchNum = 3;                     // 視界のTileの数
	/// <summary>
	/// Pathfinder reused by every CalcToGoalPos call. It is reset on each exit path there, so one
	/// search leaves no open nodes behind for the next.
	/// </summary>
	protected AstarManager m_cAstarManagaer = new AstarManager();
	protected EMOVE_DIRECTION [] m_aTempDirections = new EMOVE_DIRECTION[ 4 ];
	/// <summary>
	/// Priority entries in data order. OnService and Execute scan them front to back, so an earlier
	/// entry that succeeds stops the scan.
	/// </summary>
	protected List<NPC_AI.PriorityList> m_listPriorityList = new List<NPC_AI.PriorityList>();
	/// <summary>
	/// Snapshot of m_cParam taken at the start of OnService. Failed attempts in OnService and
	/// Execute copy it back into m_cParam.
	/// </summary>
	protected NPC_Param m_cBeforeParam = new NPC_Param();

	const int CAPASITY_SIZE = 256;
	/// <summary>
	/// Path buffer reused by CalcToGoalPos and pre-sized to avoid growing. A route is copied out of
	/// it before the next search clears it.
	/// </summary>
	protected List< Vector2 > m_lstTempGoalPos = new List< Vector2 >( CAPASITY_SIZE );

	/// <summary>
	/// Chooses which priority kinds SetPriorityList accepts. With eNONE neither branch there runs,
	/// and the entry list stays empty.
	/// </summary>
	public enum ESEARCH_TYPE
	{
		eNONE = -1,
		eSEARCH_GROUND,
		eSEARCH_USUALLY,
	};

	public enum EHOW_WAY
	{
		eNONE		= -1,
		eTHREE_WAY,
		eFOUR_WAY,
	};

	// コンストラクタ
	public	RootSearch(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cBehabiorAIInfo, float fTime) : base(ref cChara, ref cParam, ref cParent, ref cBehabiorAIInfo, fTime )
	{
	}

	// 初期化
	protected void Initialize()
	{
		// The mode is read once here; see m_nNPC_MODE.
		m_nNPC_MODE		= (int)(AIManager.s_nCurrentNPC_Mode);
		m_nPriprityCount = m_cBehabiorAI.data.Length / 3;
		int nData_Index			= m_nPriprityCount * m_nNPC_MODE;

        // 横に見る個数
        int nVerticalNum = 2;

	    // 被ってるのを削除する
	    int nCheckArea = 0;
	    // Sums 8*i+8 for i = 0 and 1, giving 8 + 16 = 24. Ring n has 8n tiles because a
	    // (2n+1)x(2n+1) square minus the inner (2n-1)x(2n-1) square leaves 8n.
	    for( int i = 0; i < nVerticalNum; ++i )
	    {
	        nCheckArea += 8 * ( i + 1 - 1 ) + 8;
	    }

	    int nCheckAreaAll = 0;
	    // The same sum over all m_nSearchNum rings: 8+16+24 = 48 for the default of 3. This is the
	    // size of both offset tables and of m_aIndex.
	    for( int i = 0; i < m_nSearchNum; ++i )
        {
            nCheckAreaAll += 8 * ( i + 1 - 1 ) + 8;
        }

		// 2*2+1 = 5 tiles across.
		m_nCount		= nVerticalNum * 2 + 1;
		m_nViewTileNum	= nCheckArea;
		int nSquares = 1;
		int nIndex = 0;

		// 添え字確保
		m_aXValue		= new int[ 1, nCheckAreaAll ];
		m_aZValue		= new int[ 1, nCheckAreaAll ];

		// 八方向の配列を作る
		for( int i = 0; i < m_nSearchNum; ++i )
		{
			// Each call appends ring nSquares (1, 2, then 3) and advances nIndex by 8n, so the
			// rings occupy slots 0-7, 8-23 and 24-47.
			Calc( nSquares++, ref nIndex );
		}


		// Traced through Calc, each ring's order starts with the four tiles straight along an
		// axis, visited north, east, south, west (0,2,4,6 in ring 1; 8,12,16,20 in ring 2). The
		// tiles beside them come next, and the four corners come last (10,14,18,22 in ring 2;
		// 27,33,39,45 in ring 3).
		m_aIndex = new int[nCheckAreaAll];
		m_aIndex[0] = 0;
		m_aIndex[1] = 2;
		m_aIndex[2] = 4;
		m_aIndex[3] = 6;
		m_aIndex[4] = 1;
		m_aIndex[5] = 3;
		m_aIndex[6] = 5;
		m_aIndex[7] = 7;
		m_aIndex[8] = 8;
		m_aIndex[9] = 12;
		m_aIndex[10] = 16;
		m_aIndex[11] = 20;
		m_aIndex[12] = 9;
		m_aIndex[13] = 11;
		m_aIndex[14] = 13;
		m_aIndex[15] = 15;
		m_aIndex[16] = 17;
		m_aIndex[17] = 19;
		m_aIndex[18] = 21;
		m_aIndex[19] = 23;
		m_aIndex[20] = 10;
		m_aIndex[21] = 14;
		m_aIndex[22] = 18;
		m_aIndex[23] = 22;
		m_aIndex[24] = 24;
		m_aIndex[25] = 30;
		m_aIndex[26] = 36;
		m_aIndex[27] = 42;
		m_aIndex[28] = 25;
		m_aIndex[29] = 31;
		m_aIndex[30] = 37;
		m_aIndex[31] = 43;
		m_aIndex[32] = 47;
		m_aIndex[33] = 29;
		m_aIndex[34] = 35;
		m_aIndex[35] = 41;
		m_aIndex[36] = 26;
		m_aIndex[37] = 32;
		m_aIndex[38] = 38;
		m_aIndex[39] = 44;
		m_aIndex[40] = 46;
		m_aIndex[41] = 28;
		m_aIndex[42] = 34;
		m_aIndex[43] = 40;
		m_aIndex[44] = 27;
		m_aIndex[45] = 33;
		m_aIndex[46] = 39;
		m_aIndex[47] = 45;

		// SetType runs here, before SetBehabiorParam calls CreatePriorityList, so m_eType is set
		// by the time the entry list is built.
		SetType();
	}

	/// <summary>
	/// Derived types set m_eType here. That value decides which priority kinds SetPriorityList
	/// keeps.
	/// </summary>
	protected abstract void SetType();

	protected abstract bool CheckPriority( AI_Search.EPRIORITY ePripority );

	// calc
	private	void	Calc( int nSquares, ref int nIndex )
	{
		// Writes ring nSquares as a clockwise walk around the square, starting at (0, n) with +X
		// east and +Z north. Example for n=1:
		// (0,1),(1,1),(1,0),(1,-1),(0,-1),(-1,-1),(-1,0),(-1,1). The X and Z passes use separate
		// cursors that both start at nIndex, so their slots line up.
		int		nNum;
		int		nVerticalNum;
		int		i;
		int		nPointX;
		int		nPointZ;
		int		nLocalIndex;

		nNum		= 0;
		// Side length of the ring's square: 3, 5 and 7 for rings 1 to 3.
		nVerticalNum = 2 * nSquares + 1;
		nLocalIndex	= nIndex;

		//	X軸の格納
		nLocalIndex = nIndex;

		nPointX		= 0;

		// Right half of the top edge: X runs 0..n-1 while the Z pass writes n.
		for( i = 0; i < nSquares; i++ )
		{
			m_aXValue[ 0, nLocalIndex++ ] = nPointX++;
		}

		// Right edge: X stays n for 2n+1 tiles while Z runs from n down to -n.
		for( i = 0; i < nVerticalNum; i++ )
		{
			m_aXValue[ 0, nLocalIndex++ ] = nSquares;
		}

		nPointX = nSquares - 1;

		// Bottom edge: X runs from n-1 down to -n+1 (2n-1 tiles) while Z stays -n.
		for( i = 0; i < nVerticalNum - 2; i++ )
		{
			m_aXValue[ 0, nLocalIndex++ ] = nPointX--;
		}

		// Left edge: X stays -n while Z runs from -n back up to n.
		for( i = 0; i < nVerticalNum; i++ )
		{
			m_aXValue[ 0, nLocalIndex++ ] = -nSquares;
		}

		nPointX = -nSquares + 1;

		// Left half of the top edge: X runs -n+1..-1, which is n-1 tiles and none for ring 1. The
		// five runs total n + (2n+1) + (2n-1) + (2n+1) + (n-1) = 8n.
		for( i = 0; i < nSquares - 1; i++ )
		{
			m_aXValue[ 0, nLocalIndex++ ] = nPointX++;
		}

		//	Z軸の格納
		int nLocalIndex_Z = nIndex;

		nPointX		= 0;

		for( i = 0; i < nSquares; i++ )
		{
			// Z pass, written in the same five runs and lengths as the X pass so each slot forms
			// one tile offset.
			m_aZValue[ 0, nLocalIndex_Z++ ] = nSquares;
		}

		nPointZ		= nSquares;

		for( i = 0; i < nVerticalNum; i++ )
		{
			m_aZValue[ 0, nLocalIndex_Z++ ] = nPointZ--;
		}

		for( i = 0; i < nVerticalNum - 2; i++ )
		{
			m_aZValue[ 0, nLocalIndex_Z++ ] = -nSquares;
		}

		nPointZ = -nSquares;

		for( i = 0; i < nVerticalNum; i++ )
		{
			m_aZValue[ 0, nLocalIndex_Z++ ] = nPointZ++;
		}

		for( i = 0; i < nSquares - 1; i++ )
		{
			m_aZValue[ 0, nLocalIndex_Z++ ] = nSquares;
		}

		// Only the X cursor is handed back. The Z cursor advanced by the same 8n, so either would
		// serve.
		nIndex = nLocalIndex;
	}


	#region	プライオリティの行動

	/////////////////////////////////////////
	//
	// オーバーライド
	//
	/////////////////////////////////////////

	public override void OnService()
	{
		// m_cAddress.y holds the NPC's Z tile coordinate. The goal starts at the NPC's own tile
		// and is put back there after each failed entry.
		int nX = m_cSelf.m_cAddress.x;
		int nZ = m_cSelf.m_cAddress.y;

		int nGoalX		= nX;
		int nGoalZ		= nZ;
		EMOVE_DIRECTION eDirection		= EMOVE_DIRECTION.eNONE;

		// Remembers the current priority so any rejected entry can restore it.
		m_cParam.m_eBeforePriority = m_cParam.m_eCurrentPriority;

		// Snapshot used by every full rollback below and by Execute.
		m_cBeforeParam.Set(m_cParam);

		for( int i = 0; i < m_listPriorityList.Count; i++ )
		{
			// 成功率は一度だけ通す
			// そうしないとその分のTickを無駄に使ってしまう
			if( m_listPriorityList[ i ].CheckSuccessRate() == false )
			{
				continue;
			}

			// このプライオリティは実行可能か
			if( m_listPriorityList[ i ].CheckPriprity( ref m_cParam.m_eCurrentPriority ) == false )
			{
				// CheckPriprity can write a new priority into m_eCurrentPriority through the ref.
				// The failure paths below put the remembered one back.
				continue;
			}

			// 各々の条件判定へ
			if( m_listPriorityList[ i ].IsSuccess( ref nGoalX, ref nGoalZ, ref eDirection ) == true )
			{
				// 値のセット
				m_listPriorityList[ i ].Setparam( ref nGoalX, ref nGoalZ, ref eDirection );

				// ヘビーな処理が必要か
				if( m_listPriorityList[ i ].CheckCalcGoalPos() == true )
				{
					// 最終目的地を決める
					if( CalcToGoalPos( m_cParam.m_eSearchState ) == true )
					{
						// 計算結果で実行するか
						// ↑にfalseであってもヘビーな処理しない時があるからここで処理しないとダメ
						// calc_successがfalseであってもヘビーな処理する時があるから計算は成功してから実行
						if( m_listPriorityList[ i ].IsCalc_Rate_Succsess() == true )
						{
							// 全部の条件をクリアしても実行できないよってことで
							if( m_listPriorityList[ i ].Exit() == false )
							{
								m_listPriorityList[i].ResetParam();
							}
							else
							{
								// 状態のセット
								m_listPriorityList[ i ].SetState();
								return;
							}

						}
					}

					// Reached when the route search fails, the rate check fails, or Exit refuses
					// after ResetParam. The priority and the whole param are rolled back, the goal
					// returns to the NPC's tile, and the loop moves on.
					m_cParam.m_eCurrentPriority = m_cParam.m_eBeforePriority;

					m_cParam.Set(m_cBeforeParam);
					nGoalX = nX;
					nGoalZ = nZ;
					eDirection = EMOVE_DIRECTION.eNONE;
				}
				else
				{
					// 計算結果で実行するか
					// ↑にfalseであってもヘビーな処理しない時があるからここで処理しないとダメ
					// calc_successがfalseであってもヘビーな処理する時があるから計算は成功してから実行
					if( m_listPriorityList[ i ].IsCalc_Rate_Succsess() == true )
					{
						// 全部の条件をクリアしても実行できないよってことで
						if( m_listPriorityList[ i ].Exit() == false )
						{
							// In the path without a route search, a refused Exit only calls
							// ResetParam and moves on; m_cParam is not copied back from the
							// snapshot here.
							m_listPriorityList[i].ResetParam();
							continue;
						}
						else
						{
							// 状態のセット
							m_listPriorityList[ i ].SetState();
							return;
						}
					}
					else
					{
						// The rate check failed: full rollback of priority, param, goal and
						// direction before trying the next entry.
						m_cParam.m_eCurrentPriority = m_cParam.m_eBeforePriority;

						m_cParam.Set(m_cBeforeParam);
						nGoalX = nX;
						nGoalZ = nZ;
						eDirection = EMOVE_DIRECTION.eNONE;
						continue;
					}
				}
			}
			else
			{
				// IsSuccess failed: only the priority and goal are rolled back. m_cParam is not
				// restored from the snapshot, and eDirection keeps whatever IsSuccess wrote.
				m_cParam.m_eCurrentPriority = m_cParam.m_eBeforePriority;

				nGoalX = nX;
				nGoalZ = nZ;
			}
		}
	}

    /// <summary>
    /// 実行処理
    /// </summary>
    /// <returns>falseならこのシーケンスを終わり、trueなら続行（シーケンスを廻す）</returns>
    public	bool	Execute()
    {
		// Reads the priority saved in the state param. With none stored there is no action to
		// continue, and returning false ends the sequence.
		AI_Search.EPRIORITY eCurrentPriority = m_cParam.m_cStateParam.m_eCurrentPriority;

		if( eCurrentPriority == AI_Search.EPRIORITY.eNONE ||
			eCurrentPriority == AI_Search.EPRIORITY.eNOT_SET )
		{
			return false;
		}

		int nX = m_cSelf.m_cAddress.x;
		int nZ = m_cSelf.m_cAddress.y;
		int nGoalX		= nX;
		int nGoalZ		= nZ;
		EMOVE_DIRECTION eDirection		= EMOVE_DIRECTION.eNONE;
		// Unlike OnService, m_cBeforeParam is not refreshed here. Rollbacks below restore the
		// snapshot taken by the last OnService.
		m_cParam.m_eBeforePriority = m_cParam.m_eCurrentPriority;

		// Only entries whose priority equals the stored one are retried. The success-rate and
		// CheckPriprity checks are skipped, so a running action is not re-rolled.
		for( int i = 0; i < m_listPriorityList.Count; i++ )
		{
			if( m_listPriorityList[ i ].GetPriority() != eCurrentPriority )
			{
				continue;
			}

			// 各々の条件判定へ
			if( m_listPriorityList[ i ].IsSuccess( ref nGoalX, ref nGoalZ, ref eDirection ) == true )
			{
				// 値のセット
				m_listPriorityList[ i ].Setparam( ref nGoalX, ref nGoalZ, ref eDirection );

				// ヘビーな処理が必要か
				if( m_listPriorityList[ i ].CheckCalcGoalPos() == true )
				{
					// 最終目的地を決める
					if( CalcToGoalPos( m_cParam.m_eSearchState ) == true )
					{
						// 計算結果で実行するか
						// ↑にfalseであってもヘビーな処理しない時があるからここで処理しないとダメ
						// calc_successがfalseであってもヘビーな処理する時があるから計算は成功してから実行
						if( m_listPriorityList[ i ].IsCalc_Rate_Succsess() == true )
						{	
							// 全部の条件をクリアしても実行できないよってことで
							if( m_listPriorityList[ i ].Exit() == false )
							{
								m_listPriorityList[i].ResetParam();
							}
							else
							{
								// 状態のセット
								m_listPriorityList[ i ].SetState();
								return true;
							}
						}
					}

					// Route, rate or Exit failed: roll back priority and param, then reset the
					// goal before any later entry with the same priority.
					m_cParam.m_eCurrentPriority = m_cParam.m_eBeforePriority;

					// ↑のm_eBeforePriority = がアップデートしているから古いパラメータを入れる
					m_cParam.Set(m_cBeforeParam);

					nGoalX		= nX;
					nGoalZ		= nZ;
					eDirection		= EMOVE_DIRECTION.eNONE;
				}
				else
				{
					// 計算結果で実行するか
					// ↑にfalseであってもヘビーな処理しない時があるからここで処理しないとダメ
					// calc_successがfalseであってもヘビーな処理する時があるから計算は成功してから実行
					if( m_listPriorityList[ i ].IsCalc_Rate_Succsess() == true )
					{
						// 全部の条件をクリアしても実行できないよってことで
						if( m_listPriorityList[ i ].Exit() == false )
						{
							// Unlike OnService, a refused Exit here also restores the full param
							// before the loop continues.
							m_listPriorityList[i].ResetParam();

							m_cParam.m_eCurrentPriority = m_cParam.m_eBeforePriority;

							// ↑のm_eBeforePriority = がアップデートしているから古いパラメータを入れる
							m_cParam.Set(m_cBeforeParam);

							nGoalX		= nX;
							nGoalZ		= nZ;
							eDirection		= EMOVE_DIRECTION.eNONE;
						}
						else
						{
							// 状態のセット
							m_listPriorityList[ i ].SetState();
							return true;
						}

					}
					else
					{
						m_cParam.m_eCurrentPriority = m_cParam.m_eBeforePriority;

						// ↑のm_eBeforePriority = がアップデートしているから古いパラメータを入れる
						m_cParam.Set(m_cBeforeParam);

						nGoalX = nX;
						nGoalZ = nZ;
						eDirection = EMOVE_DIRECTION.eNONE;
						continue;
					}
				}
			}
		}

        // No entry with the stored priority was accepted, so the sequence ends.
        return false;
    }

	/// <summary>
	/// 次のステート時の更新処理
	/// </summary>
	public	void	SetNextState()
	{
		// Copies the attack, current and before priority, dodge, exception and move fields saved
		// in m_cStateParam into the live fields. m_eCurrentState and m_eSearchState are left as
		// they are.
		m_cParam.m_eAttackState = m_cParam.m_cStateParam.m_eAttackState;
		m_cParam.m_eCurrentPriority = m_cParam.m_cStateParam.m_eCurrentPriority;
		m_cParam.m_eBeforePriority = m_cParam.m_cStateParam.m_eBeforePriority;
		m_cParam.m_eDodgeState = m_cParam.m_cStateParam.m_eDodgeState;
		m_cParam.m_eExceptionState = m_cParam.m_cStateParam.m_eExceptionState;
		m_cParam.m_eMoveState = m_cParam.m_cStateParam.m_eMoveState;
	}

	// 各ステート時に保存されるデータ

	/// <summary>
	/// ルートクラスステート設定
	/// </summary>
	public	void	SetRootState( NPC_BT.ENPC_STATE eState )
	{
		m_cParam.m_eCurrentState = eState;
	}

	/// <summary>
	/// 攻撃クラスステート設定
	/// </summary>
	public	void	SetAttackState( Com_Attack.ESTATE eState )
	{
		m_cParam.m_eAttackState = eState;
	}

	/// <summary>
	/// 移動クラスのステート設定
	/// </summary>
	public	void	SetMoveState( Com_Move.ESTATE eState )
	{
		m_cParam.m_eMoveState = eState;
	}

	/// <summary>
	/// 例外クラスのステート設定
	/// </summary>
	public	void	SetExceptionState( Com_Exception.ESTATE eState )
	{
		m_cParam.m_eExceptionState = eState;
	}

	/// <summary>
	/// 坂があるかマップを探索するかでAI設定を変える
	/// </summary>
	public	void	SetSearchType( AstarManager.ESTATE eState )
	{
		// OnService and Execute pass this value to CalcToGoalPos, which hands it to the
		// pathfinder.
		m_cParam.m_eSearchState = eState;
	}

	/// <summary>
	/// 確率を実行しない時のやつ
	/// </summary>
	public	void	SetUsuallyFlag()
	{
		m_cParam.m_bUsuallySetParamFlag = true;
	}

	/// <summary>
	/// 立ち止まる
	/// </summary>
	public	virtual	bool	IsNextState()
	{
		// The base predicates here all return false, and the Set...Param hooks further down are
		// empty. Derived search types override the ones they support.
		return	false;
	}


	/// <summary>
	/// どっかのキャラなんかに攻撃されてるか（前提条件）
	/// </summary>
	public	virtual	bool	IsAnyAttack()
	{
		return	false;
	}

	/// <summary>
	/// メテオジャンクにあたってるか (前提条件)
	/// </summary>
	public	virtual	bool	IsMeteorCube()
	{
		return	false;
	}

	/// <summary>
	/// ぶつかった時のメテオジャンク処理
	/// </summary>
	public	virtual	bool	IsMeteorClashed( ref int nX, ref int nZ )
	{
		return false;
	}

	/// <summary>
	/// 一定期間すぎたらイベントキャラになる(前提条件)
	/// </summary>
	public	virtual	bool	IsEventChara()
	{
		return	false;
	}

	/// <summary>
	/// 全部のスタック数が一定値を超えたらクジラになる(前提条件)
	/// </summary>
	public	virtual	bool	IsWhale()
	{
		return	false;
	}

	/// <summary>
	/// ランクのためのイベントキャラ化(前提条件)
	/// </summary>
	public	virtual	bool	IsRank_Change()
	{
		// rankChangeを使ってるNPCで他のやつと関係ないNPCはやらなくていいように変えてるから
		// 最初はfalseが返ってきてもOK

		return	false;
	}

	/// <summary>
	/// 進化(前提条件)
	/// </summary>
	public	virtual	bool	IsEvolution()
	{
		return	false;
	}

	/// <summary>
	/// cubemoveで当たったからcubepushに入るやつ(trueから条件判定開始・前提条件)
	/// </summary>
	public	virtual	bool	IsHitChara()
	{
		return	false;
	}

	/// <summary>
	/// 立ち止まる
	/// </summary>
	public	virtual	bool	IsNotMove()
	{
		return	false;
	}

	/// <summary>
	/// 無敵か
	/// </summary>
	public	virtual	bool	IsInvincible()
	{
		return	false;
	}

	/// <summary>
	/// キャラクターを攻撃する
	/// </summary>
	public	virtual	bool	IsAttack( ref int nX, ref int nZ, int nIndex )
	{
		return	false;
	}

	/// <summary>
	/// プチキャラ(ドロップキャラ)を捕まえる
	/// </summary>
	public	virtual	bool	IsPetit( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// アイテムを回収する
	/// </summary>
	public	virtual	bool	IsItem( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// ジャンクキューブ(パーティクル) を回収する
	/// </summary>
	public	virtual	bool	IsCube( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// ショップを使う
	/// </summary>
	public	virtual	bool	IsShop( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// レアキューブを取る
	/// </summary>
	public	virtual	bool	IsRareJunk( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// プレイヤーを攻撃する
	/// </summary>
	public	virtual	bool	IsPlayerAttack( ref int nX, ref int nZ, ref EMOVE_DIRECTION eDirection, int nIndex )
	{
		return	false;
	}

	/// <summary>
	/// 味方の陣地からポイントを取って輸送する  (ジャンクストック数が多い状態でないといけない)
	/// </summary>
	public	virtual	bool	IsSendPoint_FromAllyArea( ref int nX, ref int nZ, int nIndex )
	{
		return	false;
	}

	/// <summary>
	/// 敵の陣地からポイントを盗む (もちろんジャンクストック数が少なく、ポイントの調整ができてないといけない)
	/// </summary>
	public	virtual	bool	IsStealEnemyPoint( ref int nX, ref int nZ, int nIndex )
	{
		return	false;
	}

	/// <summary>
	/// 味方の陣地にとどまって警護する (自分のTileの中だけにする)
	/// </summary>
	public	virtual	bool	IsAllyArea_StealPoint( ref int nX, ref int nZ, int nIndex )
	{
		return	false;
	}

	/// <summary>
	/// プレイヤーに近づく
	/// </summary>
	public	virtual	bool	IsPlayerMove( ref int nX, ref int nZ, int nIndex )
	{
		return	false;
	}

	/// <summary>
	/// プレイヤーから逃げる
	/// </summary>
	public	virtual	bool	IsEscape( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// 近くのギミックパネルを調べる
	/// </summary>
	public	virtual	bool	IsAroundGimmickPanel( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// 片方向キューブに移動
	/// </summary>
	public	virtual	bool	IsArrowCubeMove( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// すぐ近くのPlayer攻撃(一方方向)
	/// </summary>
	public	virtual	bool	IsArrowPlayerAttack( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// すぐ近くのアイテム取得(一方方向)
	/// </summary>
	public	virtual	bool	IsArrowItem( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// 攻撃用キューブ(パーティクル) を回収する(一方方向)
	/// </summary>
	public	virtual	bool	IsArrowRare( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// プレイヤーに近づくラッシュモード用
	/// </summary>
	public	virtual	bool	IsPlayerMove_RushVer( ref int nX, ref int nZ )
	{
		return	false;
	}

	/// <summary>
	/// プレイヤーに近づいて攻撃用
	/// </summary>
	public	virtual	bool	IsPlayerAttack_RushVer( ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir, int nIndex )
	{
		return	false;
	}

	/// <summary>
	/// プレイヤーから逃げる用
	/// </summary>
	public	virtual	bool	IsPlayerEscape_RushVer( ref int nX, ref int nZ, ref EMOVE_DIRECTION eDir )
	{
		return	false;
	}

	/// <summary>
	/// ショップの間隔チェック用
	/// </summary>
	public virtual	bool	CheckShopInterval()
	{
		return	false;
	}

	/// <summary>
	/// キューブを生成する間隔チェック用
	/// </summary>
	public	virtual	bool	IsCreateCubeInterval()
	{
		return	false;
	}

	/// <summary>
	/// ルートステートが移動か
	/// </summary>
	public	bool	IsMoveState()
	{
		if( m_cParam.m_eCurrentState == NPC_BT.ENPC_STATE.eMOVE )
		{
			return	true;
		}

		return	false;
	}

	/// <summary>
	/// ルートステートが攻撃か
	/// </summary>
	public	bool	IsAttackState()
	{
		if( m_cParam.m_eCurrentState == NPC_BT.ENPC_STATE.eATTACK )
		{
			return	true;
		}

		return	false;
	}
    public	bool	IsNoneState()
    {
		if( m_cParam.m_eCurrentState == NPC_BT.ENPC_STATE.eNONE )
        {
			return true;
        }

        return false;
    }

	//////////////////////////////////////////////ここから下はセットする子供がいる関数

	/// <summary>
	/// メテオジャンクに当たった時のパラメータのセット
	/// </summary>
	public	virtual	void	SetMeteorJunkParam()
	{
	}

	/// <summary>
	/// メテオジャンクに当たった時のパラメータのセット
	/// </summary>
	public	virtual	void	SetClashedMeteorJunkParam( int nX, int nZ )
	{
	}

	/// <summary>
	/// 回収アイテム獲得イベント発生
	/// </summary>
	public	virtual	void	SetWhaleParam()
	{
	}

	/// <summary>
	/// どっかのキャラから攻撃されてるやつ
	/// </summary>
	public	virtual	void	SetAnyAttackParam()
	{
	}
	/// <summary>
	/// どっかにキャラクターとぶつかった時のパラメータのセット
	/// </summary>
	public	virtual	void	SetHitCharaParam()
	{
	}
	/// <summary>
	/// キャラクターを攻撃する
	/// </summary>
	public	virtual	void	SetAttackParam( int nX, int nZ, int nIndex )
	{
	}
	/// <summary>
	/// 待機パラメータ設定
	/// </summary>
	public	virtual	void	SetNotMoveParam()
	{
	}
	/// <summary>
	/// 目標の座標
	/// </summary>
	public	virtual	void	SetMoveParam( int nX, int nZ )
	{
	}
	/// <summary>
	/// キューブ(パーティクル) を潰すやつ
	/// </summary>
	public	virtual	void	SetCubeMoveParam( int nX, int nZ )
	{
	}
	/// <summary>
	/// Playerを攻撃する
	/// </summary>
	public	virtual	void	SetPlayerAttackParam( EMOVE_DIRECTION eDir )
	{
	}
	/// <summary>
	/// 移動パラメータのセット
	/// </summary>
	public	virtual	void	SetRandomParam( int nX, int nZ )
	{
	}
	/// <summary>
	/// ランダム移動
	/// </summary>
	public	virtual	void	SetRandomMove(ref bool IsChange,AstarManager.ESTATE eState = AstarManager.ESTATE.eNORMAL)
	{
	}

	/// <summary>
	/// 味方の陣地からポイント輸送
	/// </summary>
	public	virtual	void	SetAllyAreaMoveParam( int nX, int nZ )
	{
	}

	/// <summary>
	/// 敵の陣地からポイント盗む
	/// </summary>
	public	virtual	void	SetEnemyAreaMoveParam( int nX, int nZ )
	{
	}

	/// <summary>
	/// 味方の陣地で警護する
	/// </summary>
	public	virtual	void	SetDefenceAllyParam( int nX, int nZ )
	{
	}

	/// <summary>
	/// プレイヤーから逃げるパラメータのセット
	/// </summary>
	public	virtual	void	SetEscapeParam( int nX, int nZ )
	{
	}

	/// <summary>
	/// 片方向の素材パーティクル群
	/// </summary>
	public	virtual	void	SetArrowCubeMoveParam( int nX, int nZ )
	{
	}

	/// <summary>
	/// 片方向のアイテムパーティクル群
	/// </summary>
	public	virtual	void	SetArrowItem( int nX, int nZ )
	{
	}

	/// <summary>
	/// 片方向のアイテムパーティクル群
	/// </summary>
	public	virtual	void	SetArrowPlayerAttack( int nX, int nZ )
	{
	}

	/// <summary>
	/// 片方向のレアパーティクル群
	/// </summary>
	public	virtual	void	SetArrowRare( int nX, int nZ )
	{
	}

	/// <summary>
	/// プレイヤー攻撃のラッシュVer
	/// </summary>
	public	virtual	void	SetPlayerAttack_RushVer( EMOVE_DIRECTION eDir )
	{
	}

	/// <summary>
	/// プレイヤーから逃げるラッシュVer
	/// </summary>
	public	virtual	void	SetPlayerEscape_RushVer( int nX, int nZ )
	{
	}

	/// <summary>
	/// 近くのギミックパネルだけ行動する
	/// </summary>
	public	virtual	void	SetAroundGimmickPanel()
	{
	}

	/// <summary>
	/// A* from the NPC's tile to m_vTargetPos. On success the route goes into
	/// m_cParam.m_lstMoveToGoal with the walk index at 0. Returns false when the open list runs
	/// dry, when 100 expansions pass without reaching the target, or when the path has at most one
	/// point. The manager is reset on every exit.
	/// </summary>
	protected	virtual	bool	 CalcToGoalPos( AstarManager.ESTATE eState )
	{
		m_lstTempGoalPos.Clear();

		// The int cast truncates toward zero (3.7 becomes 3). nTargetX/nTargetZ use the same
		// casts, so the goal test matches what the manager was given.
		m_cAstarManagaer.SetParam( (int)m_cParam.m_vTargetPos.x , (int)m_cParam.m_vTargetPos.z , eState );

		int nX = (int)( m_cSelf.m_cAddress.x );
		int nZ = (int)( m_cSelf.m_cAddress.y );
		int nTargetX = (int)m_cParam.m_vTargetPos.x;
		int nTargetZ = (int)m_cParam.m_vTargetPos.z;

		// The start node goes onto the open list so the first pass can take it off and expand
		// around it.
		Astar cStartAstar = m_cAstarManagaer.Open( nX , nZ , 0 , null , true );
		m_cAstarManagaer.AddOpenList( cStartAstar );

		Astar cCheckAstar;
		bool bExit = false;

		// The cap of 100 expansions bounds the work per call. If the target is never reached, the
		// loop ends with the buffer still empty, and the Count check below returns false.
		for( int i = 0 ; i < 100 ; i++ ) {
			// Can only be true on the first pass, when Open returned no start node. Later passes
			// exit through the null check after the minimum search.
			if( cStartAstar == null ) {		// 検索終了

				m_cAstarManagaer.Reset();

				return false;
			}

			// OpenListから取り出してCloseListに入れる
			m_cAstarManagaer.RemoveOpenList( cStartAstar );

			// 周囲のオブジェクトをOpenする
			m_cAstarManagaer.OpenAround( cStartAstar );

			// OpenList内の総合評価値が最小のものを求める
			cStartAstar = m_cAstarManagaer.SeachMinScoreFromOpenList();

			// チェックオブジェクト
			cCheckAstar = cStartAstar;

			if( cCheckAstar == null ) {		// 検索終了

				m_cAstarManagaer.Reset();


				return false;
			}

			// ゴールと同じかチェック
			if( cCheckAstar.GetX() == nTargetX && cCheckAstar.GetZ() == nTargetZ ) {
				// Openをクリーンアップ
				m_cAstarManagaer.RemoveOpenList( cCheckAstar );

				// GetPath fills the buffer from the goal node, and the reverse that follows flips
				// its order before the route is stored.
				cCheckAstar.GetPath( ref m_lstTempGoalPos );

				AI_Utility.ReverseList< Vector2 >( ref m_lstTempGoalPos );

				break;
			}
		}

		bExit = true;

		// A path of 0 or 1 points gives nothing to walk. This also covers the case where all 100
		// passes ran out.
		if( m_lstTempGoalPos.Count <= 1 )
		{
			m_cAstarManagaer.Reset();
			return	false;
		}

		// A new list is made so the shared buffer can be cleared by the next search without
		// changing the stored route.
		m_cParam.m_lstMoveToGoal = new List< Vector2 >( m_lstTempGoalPos );
		m_cParam.m_nMoveToGoalIndex = 0;

		m_cAstarManagaer.Reset();

		return	bExit;
	}

    // プライオリティの数までリストを作る
    private void CreatePriorityList()
	{
		// 作ったプライオリティはリストに保存するようにする
		List< AI_Search.EPRIORITY > listPriority = new List<AI_Search.EPRIORITY>();

		// Same block arithmetic as Initialize. Example: 30 data entries in mode 2 read entries
		// 20..29.
		int nMode		= (int)(AIManager.s_nCurrentNPC_Mode);
		int nPriprityCount = m_cBehabiorAI.data.Length / 3;
		int nData_Index			= nPriprityCount * nMode;

		for( int i = 0; i < nPriprityCount; i++ )
		{
			int nPriority =  m_cBehabiorAI.data[ nData_Index ].priority;
			// IDs that match no enum value become eNONE.
			AI_Search.EPRIORITY ePriority = GetPriority( nPriority );
			listPriority.Add( ePriority );
			nData_Index++;
		}

		SetPriorityList( ref listPriority );
	}

	private AI_Search.EPRIORITY GetPriority( int nHash )
	{
		AI_Search.EPRIORITY ePriority = AI_Search.EPRIORITY.eNONE;

		// Linear scan over every enum value from eNONE up to, but not including, eMAX. An ID
		// outside that range, or equal to eNONE's own value, yields eNONE.
		for( ePriority = AI_Search.EPRIORITY.eNONE; ePriority < AI_Search.EPRIORITY.eMAX; ePriority++ )
		{
			int nEnd = (int)(ePriority);
			if( nEnd == nHash )
			{
				return	ePriority;
			}
		}

		return	AI_Search.EPRIORITY.eNONE;
	}

	private void SetPriorityList( ref List< AI_Search.EPRIORITY > listPriority )
	{
		// Only kinds the current m_eType handles become entries; others are dropped.
		// m_listPriorityList can therefore be shorter than the data block, and its positions need
		// not match data positions. The list is not cleared here, so a second SetBehabiorParam
		// appends more entries.
		if(m_eType == ESEARCH_TYPE.eSEARCH_GROUND)
        {
            //作ったPriorityListを
            for( int i = 0; i < listPriority.Count; i++ )
            {
                switch(listPriority[i])
                {
                    case AI_Search.EPRIORITY.eNEXT_STATE:
                        m_listPriorityList.Add(new NPC_AI.Priority_NextState(this,ref listPriority)) ;
                        break;

                    case AI_Search.EPRIORITY.eCHECK_STATE:
                        m_listPriorityList.Add(new NPC_AI.Priority_CheckState(this, ref listPriority));
                        break;

                    case AI_Search.EPRIORITY.eINVINCIBLE:
						m_listPriorityList.Add(new NPC_AI.Priority_Invincible(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.ePLAYER_ATTACK:
						m_listPriorityList.Add(new NPC_AI.Priority_PlayerAttack(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eRARE:
						m_listPriorityList.Add(new NPC_AI.Priority_Rare(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eITEM:
						m_listPriorityList.Add(new NPC_AI.Priority_Item(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eSHOP:
						m_listPriorityList.Add(new NPC_AI.Priority_Shop(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eCUBE_PUSH:
						m_listPriorityList.Add(new NPC_AI.Priority_CubePush(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eCUBE_MOVE:
						m_listPriorityList.Add(new NPC_AI.Priority_CubeMove(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eRAMDOM_MOVE:
						m_listPriorityList.Add(new NPC_AI.Priority_RandomMove(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eESCAPE_PLAYER:
						m_listPriorityList.Add(new NPC_AI.Priority_EscapeFromPlayer(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eJS_ALLY_DELIVERY:
						m_listPriorityList.Add(new NPC_AI.Priority_JS_AllyDelivery(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eJS_ENEMY_STEAL_POINT:
						m_listPriorityList.Add(new NPC_AI.Priority_JS_EnemySteal(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eJS_DEFENCE_ALLY_AREA:
						m_listPriorityList.Add(new NPC_AI.Priority_JS_DefenceAllyArea(this, ref listPriority));
						break;


					case AI_Search.EPRIORITY.ePLAYER_MOVE:
						m_listPriorityList.Add(new NPC_AI.Priority_MoveToPlayer(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eAROUND_GIMMICK_PANEL:
						m_listPriorityList.Add(new NPC_AI.Priority_AroundGimmickPanel(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eARROW_CUBE_MOVE:
						m_listPriorityList.Add(new NPC_AI.Priority_ArrowCubeMove(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eARROW_ITEM:
						m_listPriorityList.Add(new NPC_AI.Priority_ArrowItem(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eARROW_PLAYER_ATTACK:
						m_listPriorityList.Add(new NPC_AI.Priority_ArrowPlayerAttack(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eARROW_RARE:
						m_listPriorityList.Add(new NPC_AI.Priority_ArrowRare(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.ePLAYER_MOVE_RUSH_MODE_VER:
						m_listPriorityList.Add(new NPC_AI.Priority_MoveToPlayer_RushVer(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.ePLAYER_ATTACK_RUSH_VER:
						m_listPriorityList.Add(new NPC_AI.Priority_PlayerAttack_RushVer(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.ePLAYER_ESCAPE_RUSH_VER:
						m_listPriorityList.Add(new NPC_AI.Priority_PlayerEscape_RushVer(this, ref listPriority));
						break;

                    // In the ground type even eNONE, including IDs GetPriority did not recognise,
                    // produces an entry.
                    case AI_Search.EPRIORITY.eNONE:
                        m_listPriorityList.Add(new NPC_AI.Priority_None(this, ref listPriority));
                        break;

                    default:
                        break;
                }
            }
        }
        else if(m_eType == ESEARCH_TYPE.eSEARCH_USUALLY)
        {
            //作ったPriorityListを
            for( int i = 0; i < listPriority.Count; i++ )
            {
                // In the usual type, eNONE and all ground kinds are dropped, since there is no
                // default branch.
                switch(listPriority[i])
                {
					case AI_Search.EPRIORITY.eATTACK_ANYONE_DODGE_AROUND:
						m_listPriorityList.Add(new NPC_AI.Priority_AttackAnyone_Dodge_Around(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eMETEORJUNK:
						m_listPriorityList.Add(new NPC_AI.Priority_MeteorJunk(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eMETEORJUNK_CLASHED:
						m_listPriorityList.Add(new NPC_AI.Priority_ClashingMeteor(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eEVENT_CHARA:
						m_listPriorityList.Add(new NPC_AI.Priority_EventChara(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eWHALE:
						m_listPriorityList.Add(new NPC_AI.Priority_Whale(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eCOL_CHARA:
						m_listPriorityList.Add(new NPC_AI.Priority_Col_Chara(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eRANK_CHANGE:
						m_listPriorityList.Add(new NPC_AI.Priority_Rank_Change(this, ref listPriority));
						break;

					case AI_Search.EPRIORITY.eEVOLUTION:
						m_listPriorityList.Add(new NPC_AI.Priority_Evolution(this, ref listPriority));
						break;
                }
            }
        }
	}

	public	int		GetPriorityIndex( AI_Search.EPRIORITY ePriority )
	{
		// Asks the first entry for the position, so the list must not be empty. Adding the mode
		// offset turns it into an index into the whole data array. Example: 10 entries per mode,
		// mode 2, local index 4 gives 24.
		int nIndex					= m_listPriorityList[ 0 ].GetPriorityIndex( ePriority );

		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	nIndex;
	}

	public	AI_Search.EPRIORITY		GetBeforePriority()
	{
		return	m_cParam.m_eBeforePriority;
	}

	public	int				GetRate( int nIndex )
	{
		// nIndex is a per-mode position (0 to m_nPriprityCount-1). The same offset as in
		// GetPriorityIndex turns it into a data index.
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	m_cBehabiorAI.data[ nIndex ].success_rate;
	}

	public	int		GetKillPoint( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		// params_int slot 0. Several getters below read the same slot under different names, so
		// its meaning depends on the priority kind of the entry.
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 0 ];
	}

	public	int		GetPlayerAttack_HpStock( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		// params_int slot 2.
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 2 ];
	}

	public	int		GetHow_Way( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	m_cBehabiorAI.data[ nIndex ].how_way;
	}

	public	int		GetPushCount( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		// params_int slot 1, the same slot read by GetCount_One_Chara_IsPushCube and
		// GetPlayerMoveHpStock.
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 1 ];
	}

	public	int		GetChargePushRate( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		AI_Search.EPRIORITY eProority = GetPriority( m_cBehabiorAI.data[nIndex].priority );

		// Returns params_int slot 0 of that entry.
		return	m_cBehabiorAI.data[nIndex].params_int[0];
	}

	public	int		GetCount_One_Chara_IsPushCube( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 1 ];
	}

	public	int		GetSendPoint_FromAllyArea( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 0 ];
	}

	public	int		GetStealPoint_FromEnemyArea( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 0 ];
	}

	public	int		GetDefenceAllyAreaPoint( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 0 ];
	}

	public	int		GetPlayerMovePoint( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 0 ];
	}

	public	int		GetPlayerMoveHpStock( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 1 ];
	}

	public	int		GetPushAttackRange( int nIndex )
	{
		nIndex += m_nNPC_MODE * m_nPriprityCount;
		return	m_cBehabiorAI.data[ nIndex ].params_int[ 0 ];
	}

	//メテオジャンクが落下中か
	public	bool	IsMeteorState( int nX, int nZ )
	{
		// True only when the meteor event is playing, a tile exists at (nX, nZ), and that tile's
		// type is eMETEORJUNK_FALL. Each failed check returns false at once.
		if( TileManager.IsEventJunkMeteorPlaying() == false  )
			return	false;

		TileObject cTile = TileManager.GetTileObject( nX, nZ );
		if( cTile == null )
			return	false;

		if( cTile.GetTileType() != TileObject.ETILE_TYPE.eMETEORJUNK_FALL )
			return	false;

		return	true;
	}

	//ジャンクストックがどんだけあったらギミックパネルを操作できるか
	public	bool	IsGimmickPanelMove()
	{
		int nAllHp = m_cSelf.m_cStatus.GetAllJunkPoint();

		// Needs at least twice the cube creation cost in total junk points. Example: a cost of 5
		// needs 10 or more.
		if( nAllHp >= m_cSelf.GetCreateCubePoint() * 2 )
		{
			return	true;
		}

		return	false;
	}

	/// <summary>
	/// 次の動作のためにパラメータリセット
	/// </summary>
	public	void	ResetState()
	{
		// Both priorities go to eNOT_SET, marking that no priority has been chosen yet.
		m_cParam.m_cStateParam.Reset();
		m_cParam.m_eCurrentPriority = AI_Search.EPRIORITY.eNOT_SET;
		m_cParam.m_eBeforePriority = AI_Search.EPRIORITY.eNOT_SET;
	}

	public	void	UsuallyResetParam( int nIndex )
	{
		// Only move and attack types reset anything. Other types fall through the switch
		// unchanged.
		switch( m_listPriorityList[ nIndex ].GetPriorityType() )
		{
			case NPC_AI.PriorityList.EPRIORITY_TYPE.eMOVE:
				ResetMoveParam();
				break;

			case NPC_AI.PriorityList.EPRIORITY_TYPE.eATTACK:
				ResetAttackParam();
				break;
		}
	}

	private	void	ResetMoveParam()
	{
		// Restarts the walk from the first point of the stored route.
		m_cParam.m_nMoveToGoalIndex = 0;
	}

	private	void	ResetAttackParam()
	{
		// Finishes input action slot 4, so m_cInputActions must hold at least five entries.
		m_cSelf.m_cInputActions[ 4 ].Finish( m_cSelf );
	}

	public	void	SetBehabiorParam( ref SelroZa.BehaviorAIInfoMstd cAI )
	{
		// The order is required: Initialize sets the mode and calls SetType, and
		// CreatePriorityList then reads the new data using m_eType.
		m_cBehabiorAI = cAI;
		Initialize();
		CreatePriorityList();
	}
}

#endregion

//EOF
