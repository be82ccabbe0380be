/*
 * Manages the NPC behaviour trees: it loads behaviour-AI data for each NPC slot, applies
 * per-character parameter overrides, hands the data to the trees and passes game events on to
 * every tree. IsLoad is polled until it returns true, trees are registered with AddBT, and then
 * SetBehabiorAI or SetBehabiorAI_RushVer assigns the data. Slot i of m_listBTrees is paired with
 * m_aBehaviorAI[i] and s_aNPC_Numbers[i], so the order in which trees are registered decides which
 * data and overrides each one gets. In rush mode, Update also picks enemies to chase the player
 * each frame and builds leader/follower chains of adjacent enemies in m_dicEnemyChainDatas. Reset
 * clears this state between battles.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// AIを管理。生成/生成のタイミング/使うパラメータ・・
/// </summary>
public class AIManager : ManagerBase<AIManager>
{
	/// <summary>
	/// 何もリストにいれなければ、途中参加にしない。
	/// </summary>
	public enum ENAME_HASH_LIST : int
	{
		/// <summary>
		/// Values index m_aNameHashs through GetNameHash, so each one must match the position of
		/// its name in m_aNames.
		/// </summary>
		eNONE = -1,			///< 失敗
			eNORMAL_MOVE = 0,	///< 移動するBT 
			eCUBE_MOVE = 1,		///< 移動するBT
			eMAX,
	}

	[Header("識別名一覧")]
	public string[] m_aNames = new string[]
	{
		"Move [0]",
		"Cube Move [1]",
	};
	/// <summary>
	/// Filled in DoAwake with the GetHashCode of each m_aNames entry, so callers can compare hashes
	/// instead of strings.
	/// </summary>
	[HideInInspector]
	public int[] m_aNameHashs = new int[3];

	// AI ヘッダ・hash値
	public static long s_nCurrentUsedAIHash = 0;

	// 使われているcharaAIの設定値
	public static int s_nCurrentNPC_Mode = 0;

	/// <summary>
	/// Database hash of the NPC_NumberInfo record for each NPC slot; SettingAIParam reads entry i
	/// for tree i.
	/// </summary>
	public static long[] s_aNPC_Numbers = new long[MAX_NPC_COUNT];

	/// <summary>
	/// Registered behaviour trees in AddBT order; the index of a tree here is its slot in
	/// m_aBehaviorAI.
	/// </summary>
	List<NPC_BT>			m_listBTrees				= new List<NPC_BT>(MAX_NPC_COUNT);							///< AIツリーリスト

	const int MAX_NPC_COUNT						= 10;		//!< キャラの最大数
	//フィールド範囲
	int[]				m_aXValue;
	int[]				m_aZValue;

	/// <summary>
	/// One follower in a chain: the follower itself, the character it follows, and the follower's
	/// type, copied when the entry is created.
	/// </summary>
	[System.Serializable]
	public class ChainEnemyData
	{
		public RushCharacter		m_cSelf;
		public RushCharacter		m_cLeadChara;

		public EnemyManager.EEMENY_TYPE		m_eType = EnemyManager.EEMENY_TYPE.eNONE;

		public ChainEnemyData( ref RushCharacter cSelf , ref RushCharacter cLead )
		{
			this.m_cSelf = cSelf;
			this.m_cLeadChara = cLead;

			// The type is copied here, so RemoveChainChara and the duplicate check in
			// SetLeadCharacter compare against the type the follower had when it joined.
			this.m_eType = cSelf.m_eType;
		}
	}
	/// <summary>
	/// Last character that was alone in first place; Update notifies the trees only when this
	/// changes.
	/// </summary>
	ECHARACTER_NO m_eRankFirst_PlayerNo = ECHARACTER_NO.eNONE;
	/// <summary>
	/// One load handle and one deserialized data set per NPC slot; IsLoad fills both, and Reset
	/// clears the data.
	/// </summary>
	AssetLoadHandle[]	m_aHandle				= new AssetLoadHandle[MAX_NPC_COUNT];
	SelroZa.BehaviorAIInfoMstd[]	m_aBehaviorAI			= new SelroZa.BehaviorAIInfoMstd[MAX_NPC_COUNT];
	/// <summary>
	/// Enemies currently told to chase the player in rush mode; its size is kept up to
	/// ScrapRushManager.GetMoveToPlayerCount.
	/// </summary>
	List<EnemyCharacter>	m_lstPlayerMoveCharas	= new List<EnemyCharacter>();
	/// <summary>
	/// Chains keyed by the leader's enemy type cast to int; each list holds that leader's followers
	/// in the order they joined.
	/// </summary>
	Dictionary<int , List<ChainEnemyData> >	m_dicEnemyChainDatas	= new Dictionary<int , List<ChainEnemyData>>( MAX_CHAIN_COUNT );
	/// <summary>
	/// Data and tree used for the auto-play character in rush mode, loaded only when auto mode is
	/// on.
	/// </summary>
	SelroZa.BehaviorAIInfoMstd m_cAutoBehaviorAI		= new SelroZa.BehaviorAIInfoMstd();
	NPC_BT			m_cRushAutoBT			= null;
	bool						m_bLoadFlag				= false;			//!< ロードを開始したか
	float						m_fDeltaTime			= 0.0f;
	AssetLoadHandle				m_cAutoHandle			= new AssetLoadHandle();
	const int					MAX_CHAIN_COUNT			= 10;

	//	m_aName 初期化
	protected override void DoAwake()
	{
		//	identifierのハッシュ化(毎フレーム計算は軽く
		for( int i = 0 ; i < m_aNames.Length ; i++ )
		{
			// Runs for every entry of m_aNames, so m_aNameHashs must be at least as long as
			// m_aNames.
			m_aNameHashs[ i ] = m_aNames[ i ].GetHashCode();
		}

		for( int i = 0 ; i < m_aBehaviorAI.Length; i++ )
		{
			m_aBehaviorAI[ i ] = null;
			m_aHandle[ i ] = null;
		}

		//最大回数 * 4 * X
		const int BASE_VALUE = 2;	//!< 3×3マスを基準とし、＋×番目のマスを見たいとき BASE_VALUE = X
		int nSize = 0;				//!< 配列サイズ
		for( int i = 0; i < BASE_VALUE; i++ )
		{
			nSize += 8 * ( (i+1) - 1) + 8;
		}

		//最大回数 * 8 * Y
		const int MAX_RANGE = 3; //!< 除外するマス＋ＡＩで取得できるマス　の合技応
		int nGetSize = 0;		//!< 配列サイズ
		// Ring n holds 8n cells, so with MAX_RANGE 3 the size is 8 + 16 + 24 = 48, enough for
		// rings 1 to 3.
		for( int i = 0; i < MAX_RANGE; i++ )
		{
			nGetSize += 8 * ( (i+1) - 1) + 8;
		}
		int nSquares = 1;		//!< 3×3から開始するため、nSquaresは初期値：1。以降＋１していく。
		int nIndex = 0;

		m_aXValue = new int[ nGetSize ];
		m_aZValue = new int[ nGetSize ];

		// Builds ring 1, then 2, then 3; nIndex carries the write position from one ring to the
		// next.
		for( int i = 0 ; i < MAX_RANGE ; i ++ )
		{
			Calc( nSquares , ref nIndex );
			nSquares++;
		}
	}

	/// <summary>
	/// Writes the 8 * nSquares cells of one square ring of radius nSquares, walking around it
	/// clockwise from (0, nSquares). X and Z are written by two separate passes with the same
	/// segment lengths: n + (2n+1) + (2n-1) + (2n+1) + (n-1) = 8n. For nSquares 1 the (X, Z) pairs
	/// come out as (0,1) (1,1) (1,0) (1,-1) (0,-1) (-1,-1) (-1,0) (-1,1).
	/// </summary>
	void Calc( int nSquares , ref int nIndex )
	{
		int before = 0;				//!< 前回の値を記録しておくため。
		int nLineMax = 2 * nSquares + 1;	//!< ライン数
		int cnt = nIndex;			//!< indexをまとめて増加する用。
		int cnt2 = nIndex;			//!< indexをまとめて増加する用。

		before = 0;
		// Top edge from the centre column to the right, X = 0 .. n-1 while Z stays at n.
		for( int j = 0 ; j < nSquares ; j ++ )
		{
			m_aXValue[ cnt ++ ] = before ++;
		}

		// Right edge, X = n while Z runs down from n to -n.
		for( int j = 0 ; j < nLineMax ; j ++ )
		{
			m_aXValue[ cnt ++ ] = nSquares;
		}
		
		before = nSquares - 1;
		// Bottom edge without its two corners, X = n-1 down to -(n-1) while Z = -n.
		for( int j = 0 ; j < nLineMax - 2 ; j ++ )
		{
			m_aXValue[ cnt ++ ] = before --;
		}

		// Left edge, X = -n while Z runs up from -n to n.
		for( int j = 0 ; j < nLineMax ; j ++ )
		{
			m_aXValue[ cnt ++ ] = -nSquares;
		}
		
		before = -nSquares + 1;
		// Remaining top-left part of the top edge, X = -(n-1) .. -1, which closes the ring just
		// before (0, n).
		for( int j = 0 ; j < nSquares - 1 ; j ++ )
		{
			m_aXValue[ cnt ++ ] = before ++;
		}
		//////////////////////////////////////////////
		before = 0;
		for( int j = 0 ; j < nSquares ; j ++ )
		{
			m_aZValue[ cnt2 ++ ] = nSquares;
		}
		
		before = nSquares;
		for( int j = 0 ; j < nLineMax ; j ++ )
		{
			m_aZValue[ cnt2 ++ ] = before --;
		}
		
		for( int j = 0 ; j < nLineMax - 2 ; j ++ )
		{
			m_aZValue[ cnt2 ++ ] = -nSquares;
		}
		
		before = -nSquares;
		for( int j = 0 ; j < nLineMax ; j ++ )
		{
			m_aZValue[ cnt2 ++ ] = before ++;
		}
		
		for( int j = 0 ; j < nSquares - 1 ; j ++ )
		{
			m_aZValue[ cnt2 ++ ] = nSquares;
		}

		// The X and Z passes write the same number of cells, so cnt and cnt2 end equal and either
		// can advance the index.
		nIndex = cnt;
	}

	public override EMANAGER_TYPE ManagerType(){ return EMANAGER_TYPE.eAIMANAGER; }

	// ロード終了したか?
	public static bool IsLoad()
	{
		AIManager cAIMgr = AIManager.Instance;

		// Called repeatedly. The first call only starts the loads and returns false, and later
		// calls poll them, so the loads start once until Reset clears m_bLoadFlag.
		if( AIManager.Instance.m_bLoadFlag == false )
		{
			// All NPC slots load the same file, named by the CharaAI record for
			// s_nCurrentUsedAIHash under the "ai/" path.
			long nUsedAI_Hash = AIManager.s_nCurrentUsedAIHash;
			SelroZa.CharaAIInfo cUseAI = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharaAIInfo>( DatabaseManager.s_cCharaAI.data , nUsedAI_Hash );
			string strFileName = cUseAI.file_data_name;
	
			for( int i = 0 ; i < cAIMgr.m_aHandle.Length ; i ++ )
			{
				AIManager.Instance.m_aHandle[ i ] = AssetLoadManager.Load<TextAsset>( "ai/" + strFileName , EASSET_LOAD_OWNER.eAI);
			}
			if( ScrapRushManager.IsAutoMode() )
			{
				AIManager.Instance.m_cAutoHandle = AssetLoadManager.Load<TextAsset>( "ai/" + strFileName , EASSET_LOAD_OWNER.eAI);
			}

			AIManager.Instance.m_bLoadFlag = true;
			return false;
		}

		bool bFlag = true;
		// Returns true only when every slot handle, plus the auto handle in auto mode, reports
		// success on this call; one slot still loading keeps the result false.
		for( int i = 0 ; i < cAIMgr.m_aHandle.Length; i ++ )
		{
			if( cAIMgr.m_aHandle[ i ].GetLoadState() == EASSET_LOAD_STATE.eSUCCESS )
			{
				// The null check deserializes each slot only once, even if the handle still
				// reports success on later polls.
				if( cAIMgr.m_aBehaviorAI[ i ] == null )
				{
					cAIMgr.m_aBehaviorAI[ i ] = UtilMsgPack.Deserialize< SelroZa.BehaviorAIInfoMstd >( cAIMgr.m_aHandle[ i ].GetObject<TextAsset>().bytes );
				}
				// The raw asset is released right after deserialization; only the deserialized
				// data is kept.
				AssetLoadManager.Unload( ref cAIMgr.m_aHandle[ i ] , EASSET_LOAD_OWNER.eAI );
			}
			else
			{
				bFlag = false;
			}
		}

		// In auto mode the auto-play data is deserialized again on every successful poll, with no
		// null check.
		if( ScrapRushManager.IsAutoMode() )
		{
			if( cAIMgr.m_cAutoHandle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS )
			{
				cAIMgr.m_cAutoBehaviorAI = UtilMsgPack.Deserialize<SelroZa.BehaviorAIInfoMstd>( cAIMgr.m_cAutoHandle.GetObject<TextAsset>().bytes );

				AssetLoadManager.Unload( ref cAIMgr.m_cAutoHandle , EASSET_LOAD_OWNER.eAI );
			}
			else
			{
				bFlag = false;
			}
		}
		if( bFlag )
		{
			return true;
		}

		return false;
	}
	/// <summary>
	/// BehaviourAIにBehaviourAIMstを設定する
	/// </summary>
	public static void SetBehabiorAI()
	{
		// Needs IsLoad to have returned true, because tree i takes m_aBehaviorAI[i]; overrides are
		// applied to that data before it is handed over.
		List<NPC_BT> aNPCs = AIManager.Instance.m_listBTrees;
		for( int i = 0 ; i < aNPCs.Count ; i ++ )
		{
			AIManager.Instance.SettingAIParam( i );
			aNPCs[i].SetBehaviorAI( ref AIManager.Instance.m_aBehaviorAI[i] );
		}

		// In sudden death, the sudden-death parameters are applied when a team battle has no
		// surviving players, or when every participant is a CPU.
		if( BattleManager.IsSuddenDeath() )
		{
			bool bSet = false;
			if( BattleUtility.IsTeamBattle() && BattleUtility.GetSurvivalPlayerAliveCount() == 0 )
			{// チームバトルでプレイヤー全滅。
				bSet = true;
			}
			if( BattleUtility.IsAllCpu() )
			{// CPUのみ。
				bSet = true;
			}
			if( bSet )
			{
				for( int i = 0 ; i < aNPCs.Count ; i ++ )
				{
					aNPCs[i].SetSuddenDeathParam();
				}
			}
		}
	}

	//ラッシュ用
	public static void SetBehabiorAI_RushVer()
	{
		// Same pairing as SetBehabiorAI, followed by the auto-play tree when auto play is on, then
		// the rush start parameters for every tree.
		AIManager cAIMgr = AIManager.Instance;
		List<NPC_BT> aNPCs = cAIMgr.m_listBTrees;
		for( int i = 0 ; i < aNPCs.Count ; i ++ )
		{
			cAIMgr.SettingAIParam( i );
			aNPCs[i].SetBehaviorAI( ref AIManager.Instance.m_aBehaviorAI[i] );
		}

		// m_cRushAutoBT must have been registered through AddAutoBT before this runs while auto
		// play is active.
		if( AutoPlayManager.IsAutoPlaying() )
		{
			cAIMgr.m_cRushAutoBT.SetBehaviorAI( ref AIManager.Instance.m_cAutoBehaviorAI );
			cAIMgr.m_cRushAutoBT.SetInitAutoRushParam();
		}
		
		cAIMgr.SettingRushParam();
	}

	/// <summary>
	/// スクラップラッシュ用
	/// </summary>
	void SettingRushParam()
	{
		List<NPC_BT> aNPCs = AIManager.Instance.m_listBTrees;
		for( int i = 0 ; i < aNPCs.Count ; i ++ )
		{
			aNPCs[i].SetInitRushParam();
		}
	}
	/// <summary>
	/// AIの値を設定います
	/// </summary>
	/// <param name="nIndex">NPCのインデックス. </param>
	public void SettingAIParam( int nIndex )
	{
		// Slots past the size of s_aNPC_Numbers keep their loaded data unchanged.
		if( s_aNPC_Numbers.Length <= nIndex )
		{
			return;
		}

		AIManager cMgr = AIManager.Instance;
		List<AI_Search.EPRIORITY>	aPriorityList = new List<AI_Search.EPRIORITY>( );

		// モード
		int nModeIndex = s_nCurrentNPC_Mode;

		// 優先度の数
		int nCountPriority = AIManager.Instance.m_aBehaviorAI[nIndex].data.Length / 3;
		// 現在設定されているデータの位置。 3モードがそれぞれ同じ数だけデータがある前提
		// ただし、優先度はモードごとに設定がバラバラになっている。
		int nMinIndex = nCountPriority * nModeIndex;

		// 優先度の一覧を作る
		for( int i = 0 ; i < nCountPriority ; i ++ )
		{
			// The data array is split into three equal blocks, one per mode. For example, 30
			// entries give 10 per mode, and mode 2 starts at entry 20. This loop collects the
			// priorities of the current mode's block in order, so the position of a priority in
			// aPriorityList is its offset inside that block.
			int nPriority = m_aBehaviorAI[ nIndex ].data[ nMinIndex ].priority;
			AI_Search.EPRIORITY ep = (AI_Search.EPRIORITY)nPriority;
			aPriorityList.Add( ep );

			nMinIndex ++;
		}



		// キャラ設定値の内容。
		long nDBIndex = s_aNPC_Numbers[ nIndex ];
		// Overrides come from the NPC_NumberInfo record for this slot; with no record, the loaded
		// data is used as it is.
		SelroZa.NPC_NumberInfo cInfo = DatabaseFile.GetDatabaseInfoForHash< SelroZa.NPC_NumberInfo >(  DatabaseManager.s_cNPC_Number.data ,  nDBIndex );
		if( cInfo != null)
		{
            // 隠し味
            if (cInfo.id == 7 && GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
            {
                // For record id 7 in local battle, entries of ePLAYER_ATTACK in the record's
                // priority list are replaced with eCUBE_PUSH before the overrides run.
                for (int i = 0; i < cInfo.priority_list.Length; i++)
                {
                    if (cInfo.priority_list[i] == (int)AI_Search.EPRIORITY.ePLAYER_ATTACK)
                        cInfo.priority_list[i] = (int)AI_Search.EPRIORITY.eCUBE_PUSH;
                }
            }

            // 変更箇所を
            for ( int i = 0 ; i < cInfo.priority_list.Length ; i ++ )
			{
				AI_Search.EPRIORITY epPriority = (AI_Search.EPRIORITY)cInfo.priority_list[ i ];
				// eNOT_SET entries are placeholders in the override table and change nothing.
				if( epPriority == AI_Search.EPRIORITY.eNOT_SET )
				{
					continue;
				}

				// The priority names the entry to change; its offset in the mode block plus the
				// block start gives the index into data.
				int nDataIndex = aPriorityList.IndexOf( epPriority );
				AI_Param.EPARAM_TYPE epType = (AI_Param.EPARAM_TYPE)cInfo.change_column[ i ];
				int nAIIndex = nDataIndex + nCountPriority * nModeIndex;

				
				// change_column picks the field to overwrite, and the parallel param string holds
				// the new value as text.
				switch( epType )
				{
				case AI_Param.EPARAM_TYPE.eNONE:
					break;
				case AI_Param.EPARAM_TYPE.eRATE:
					m_aBehaviorAI[ nIndex ].data[ nAIIndex ].success_rate = int.Parse( cInfo.param[ i ] );
					break;
				case AI_Param.EPARAM_TYPE.ePARAM_INT_00:
					m_aBehaviorAI[ nIndex ].data[ nAIIndex ].params_int[0] = int.Parse(cInfo.param[i]);
					break;
				case AI_Param.EPARAM_TYPE.ePARAM_INT_01:
					m_aBehaviorAI[ nIndex ].data[ nAIIndex ].params_int[1] =  int.Parse(cInfo.param[i]);
					break;
				case AI_Param.EPARAM_TYPE.ePARAM_INT_02:
					m_aBehaviorAI[ nIndex ].data[ nAIIndex ].params_int[2] = int.Parse(cInfo.param[i]);
					break;
				case AI_Param.EPARAM_TYPE.ePARAM_FLOAT_00:
					m_aBehaviorAI[ nIndex ].data[ nAIIndex ].params_float[0] = float.Parse(cInfo.param[i]);
					break;
				case AI_Param.EPARAM_TYPE.ePARAM_FLOAT_01:
					m_aBehaviorAI[ nIndex ].data[ nAIIndex ].params_float[1] = float.Parse(cInfo.param[i]);
					break;
				case AI_Param.EPARAM_TYPE.ePARAM_FLOAT_02:
					m_aBehaviorAI[ nIndex ].data[ nAIIndex ].params_float[2] = float.Parse(cInfo.param[i]);
					break;
				case AI_Param.EPARAM_TYPE.eTRANSITION_MODE:
					// Uses the single character before and after the first comma. For example,
					// "2,1" sets transition_mode[2] to 1.
					int nIndexFirst = cInfo.param[i].IndexOf(",");
					int nMode_0 = int.Parse( cInfo.param[i].Substring(nIndexFirst-1 , 1) ) ;
					int nMode_1 = int.Parse( cInfo.param[i].Substring(nIndexFirst+1 , 1) ) ;

					m_aBehaviorAI[ nIndex ].data[ nAIIndex ].transition_mode[ nMode_0 ] = (byte)nMode_1;
					break;
				}
			}
		}
	}

	public static void SetBehabiorAI(ECHARACTER_NO eNo, ref NPC_BT cBT)
	{
		// A tree already registered under this character number gets the data of its own slot
		// again.
		List<NPC_BT> aNPCs = AIManager.Instance.m_listBTrees;
		for (int i = 0; i < aNPCs.Count; i++)
		{
			if (eNo == aNPCs[i].GetNo())
			{
				aNPCs[i].SetBehaviorAI(ref AIManager.Instance.m_aBehaviorAI[i]);
				return;
			}
		}

		// An unregistered character is appended, and takes the data slot matching its new last
		// index.
		if (eNo != ECHARACTER_NO.eNONE)
		{
			AddBT(cBT);
			int nIndex = AIManager.Instance.m_listBTrees.Count - 1;
			cBT.SetBehaviorAI(ref AIManager.Instance.m_aBehaviorAI[nIndex] );
		}
	}

	void Update()
	{
		// 1位の人を確認。
		List<Character>	first = BattleManager.GetMostPointCharacter();
		// Runs only when exactly one character leads; a tie for first place leaves the recorded
		// leader unchanged.
		if( first.Count == 1 )
		{
			if( m_eRankFirst_PlayerNo != first[0].m_ePlayerNo )
			{
				m_eRankFirst_PlayerNo = first[0].m_ePlayerNo;
				OnChangeRank( first[0] );
			}
		}

		//ラッシュ使用時のUpdate追加分
		if( GameParam.GetGameMode() != GameDefine.EGAME_MODE.eRUSH_MODE )
		{
			return;
		}

		// Everything below runs only in rush mode while the battle is in play.
		if( BattleManager.IsBattleFight() == false )	//プレイ中のみ行う
		{
			return;
		}

		//追っていたプレイヤーが移動していたら追従をやめさせる
		for( int i = 0 ; i < m_lstPlayerMoveCharas.Count ; i ++ )
		{
			// Each current chaser re-checks its chase, because the player may have moved.
			m_lstPlayerMoveCharas[ i ].m_cBT.OnPlayerMove_RushVer();
		}

		int nMaxMoveToPlayer = ScrapRushManager.GetMoveToPlayerCount();
		// Only a positive shortfall adds chasers, since the loop below does not run for a zero or
		// negative count.
		int nEnableCount = nMaxMoveToPlayer - m_lstPlayerMoveCharas.Count;
		if( nEnableCount != 0 )
		{
			//全滅していなければ何体か追いかけさせる
			for( int i = 0 ; i < nEnableCount ; i ++ )
			{
				// Up to 10 random picks per missing chaser; a pick that is already chasing is
				// retried, and after 10 misses that slot stays unfilled this frame.
				for( int j = 10 ; j > 0 ; j -- )
				{
					int nRandomID = Random.Range( 0 , m_listBTrees.Count );
					EnemyCharacter cEnemyChara = m_listBTrees[ nRandomID ].GetChara() as EnemyCharacter;

					if( m_lstPlayerMoveCharas.Contains( cEnemyChara ) == false )
					{// リストに入っていなければ設定
						m_listBTrees[ nRandomID ].OnPlayerMove_RushVer();
						m_lstPlayerMoveCharas.Add( cEnemyChara );
						break;
					}
				}
			}
		}

		List<EnemyManager.EnemyCharacterData>	cList = new List<EnemyManager.EnemyCharacterData>();
		// Every ordered pair of active enemies is checked; each enemy's field address is refreshed
		// first so CalcCost uses the current cell.
		CharacterUtil.GetActiveEnemyData( ref cList );

		for( int i = 0 ; i < cList.Count ; i ++ )
		{
			cList[i].m_cCharacter.UpdateFieldAddress();

			for( int j = 0 ; j < cList.Count ; j ++ )
			{
				if( i == j ) continue;

				int nCost = AI_Utility.CalcCost( ref cList[i].m_cCharacter.m_cAddress ,  ref cList[j].m_cCharacter.m_cAddress );
	
				// Only enemies at cost 0 or 1 from each other that move in the same direction can
				// be linked.
				if( nCost == 1 || nCost == 0 )
				{
	
					EMOVE_DIRECTION eBaseDirec = cList[i].m_cCharacter.m_eDirection;
					int nDicKey = 0;
					if( eBaseDirec == cList[j].m_cCharacter.m_eDirection )
					{
						RushCharacter	cParent = null;
	
						// For each direction, i becomes the parent and j the child if i's address
						// is past j's on the axis of that direction. Otherwise, including equal
						// addresses, the direction from i's local position to j's decides: i
						// becomes the parent only if that direction equals the shared movement
						// direction.
						switch( eBaseDirec )
						{
						case EMOVE_DIRECTION.eMIN:				///< マイナス方向
							if( cList[i].m_cCharacter.m_cAddress.x > cList[j].m_cCharacter.m_cAddress.x )
							{
								cParent = cList[i].m_cCharacter as RushCharacter;
								nDicKey = j;
							}
							else
							{
								Vector3 vBase = cList[i].m_cCharacter.GetSelfTrans().localPosition;
								Vector3 vTarget = cList[j].m_cCharacter.GetSelfTrans().localPosition;
	
								EMOVE_DIRECTION eDirection = EMOVE_DIRECTION.eNONE;
								BattleUtility.CheckDistance_ToDirection( ref eDirection , ref vBase , ref vTarget );
								if( eDirection == EMOVE_DIRECTION.eMIN )
								{
									cParent = cList[i].m_cCharacter as RushCharacter;
									nDicKey = j;
								}
							}
							break;
						case EMOVE_DIRECTION.eLEFT:				///< 横(MIN)
							if( cList[i].m_cCharacter.m_cAddress.x < cList[j].m_cCharacter.m_cAddress.x )
							{
								cParent = cList[i].m_cCharacter as RushCharacter;
								nDicKey = j;
							}
							else
							{
								Vector3 vBase = cList[i].m_cCharacter.GetSelfTrans().localPosition;
								Vector3 vTarget = cList[j].m_cCharacter.GetSelfTrans().localPosition;
	
								EMOVE_DIRECTION eDirection = EMOVE_DIRECTION.eNONE;
								BattleUtility.CheckDistance_ToDirection( ref eDirection , ref vBase , ref vTarget );
								if( eDirection == EMOVE_DIRECTION.eLEFT )
								{
									cParent = cList[i].m_cCharacter as RushCharacter;
									nDicKey = j;
								}
							}
							break;
						case EMOVE_DIRECTION.eTOP:				///< 縦(MAX)
							if( cList[i].m_cCharacter.m_cAddress.y > cList[j].m_cCharacter.m_cAddress.y )
							{
								cParent = cList[i].m_cCharacter as RushCharacter;
								nDicKey = j;
							}
							else
							{
								Vector3 vBase = cList[i].m_cCharacter.GetSelfTrans().localPosition;
								Vector3 vTarget = cList[j].m_cCharacter.GetSelfTrans().localPosition;
	
								EMOVE_DIRECTION eDirection = EMOVE_DIRECTION.eNONE;
								BattleUtility.CheckDistance_ToDirection( ref eDirection , ref vBase , ref vTarget );
								if( eDirection == EMOVE_DIRECTION.eTOP )
								{
									cParent = cList[i].m_cCharacter as RushCharacter;
									nDicKey = j;
								}
							}
							break;
						case EMOVE_DIRECTION.eBOTTOM:				///< 縦(MAX)
							if( cList[i].m_cCharacter.m_cAddress.y < cList[j].m_cCharacter.m_cAddress.y )
							{
								cParent = cList[i].m_cCharacter as RushCharacter;
								nDicKey = j;
							}
							else
							{
								Vector3 vBase = cList[i].m_cCharacter.GetSelfTrans().localPosition;
								Vector3 vTarget = cList[j].m_cCharacter.GetSelfTrans().localPosition;
	
								EMOVE_DIRECTION eDirection = EMOVE_DIRECTION.eNONE;
								BattleUtility.CheckDistance_ToDirection( ref eDirection , ref vBase , ref vTarget );
								if( eDirection == EMOVE_DIRECTION.eBOTTOM )
								{
									cParent = cList[i].m_cCharacter as RushCharacter;
									nDicKey = j;
								}
							}
							break;
						}
	
						// When no case picked a parent, cParent stays null and nothing is linked
						// for this pair.
						if( cParent != null )
						{
							RushCharacter cChild = cList[nDicKey].m_cCharacter as RushCharacter;
		
							SetLeadCharacter( ref cParent , ref cChild );
						}
					}
				}
			}//j

			//指定したキャラクターと線上にいる方向に動いているキャラクターを検索
		}//i

		

		// 連鎖を考慮し、親子を見る
		Vector3 vCurPos = GlobalParam.vZero;
		// For each chain, the leader's type is the key; a follower counts as near its chain when a
		// nearby character has that type or is led by it.
		Dictionary< int , List< ChainEnemyData > >.Enumerator kEnum = m_dicEnemyChainDatas.GetEnumerator();
		while( kEnum.MoveNext() )
		{
			EnemyManager.EEMENY_TYPE eLaunchType = (EnemyManager.EEMENY_TYPE)kEnum.Current.Key;
			List<ChainEnemyData>	aList = kEnum.Current.Value;

			// Within the wide radius of 1.5625 with no such character, the follower is started.
			// Within the narrow radius of 0.5625 with one, it is stopped. Between the two radii
			// neither call is made, so the follower keeps its current state.
			for( int i = aList.Count - 1 ; i >= 0 ; --i )
			{
				vCurPos = aList[i].m_cSelf.GetSelfTrans().localPosition;
				EnemyManager.EEMENY_TYPE eMyType = aList[i].m_cSelf.m_eType;

				// 半径近く。
				List<RushCharacter> cBTs = EnemyManager.GetAroundRushCharacter( ref vCurPos , eMyType , 1.5625f );
				bool bIsLeadChara = false;
				for( int j = 0 ; j < cBTs.Count ; j ++ )
				{
					if( cBTs[j].m_eLeadType == eLaunchType )
					{
						bIsLeadChara = true;
					}
					if( cBTs[j].m_eType == eLaunchType )
					{
						bIsLeadChara = true;
					}
				}

				if( bIsLeadChara == false )
				{
					aList[i].m_cSelf.OnStartState();
				}

				// 基本的なサイズ。
				cBTs = EnemyManager.GetAroundRushCharacter( ref vCurPos , eMyType ,0.5625f);
				bIsLeadChara = false;
				for( int j = 0 ; j < cBTs.Count ; j ++ )
				{
					if( cBTs[j].m_eLeadType == eLaunchType )
					{
						bIsLeadChara = true;
					}
					if( cBTs[j].m_eType == eLaunchType )
					{
						bIsLeadChara = true;
					}
				}

				if( bIsLeadChara )
				{
					aList[i].m_cSelf.OnStopState();
				}


			}//i
		}//foreach

	}

	void SetLeadCharacter(ref RushCharacter cParent , ref RushCharacter cChild )
	{
		// Links the child behind the parent, but only if either of them is chasing the player;
		// both are then put into the chase.
		EnemyManager.EEMENY_TYPE eLaunchType = cParent.m_eType;

		if( cParent.m_cBT.GetPlayerMoveFlag() || cChild.m_cBT.GetPlayerMoveFlag() )
		{
			cParent.m_cBT.OnPlayerMove_RushVer();
			cChild.m_cBT.OnPlayerMove_RushVer();
		}
		else
		{
			return;
		}

		// A child that leads a chain of its own has that chain dissolved first, and it leaves any
		// chain it was in, so it belongs to at most one chain.
		if( cChild.m_bIsLeadFlag == true )
		{
			RemoveLeadChara( cChild.m_eType );
		}

		RemoveChainChara( cChild.m_eType );
		// If the parent leads no chain but follows someone, the chain root found by GetRealParent
		// becomes the key. A parent that follows no one becomes a new leader with an empty list.
		if(m_dicEnemyChainDatas.ContainsKey( (int)cParent.m_eType ) == false)
		{
			if(cParent.m_eLeadType != EnemyManager.EEMENY_TYPE.eNONE)
			{
				cParent = GetRealParent(ref cParent);
				eLaunchType = cParent.m_eType;
			}
			else
			{
				cParent.SetLead();
				m_dicEnemyChainDatas.Add( (int)cParent.m_eType , new List<ChainEnemyData>() );
			}
		}

		// A child of a type already in the list is not added twice.
		bool bSet = true;
		List<ChainEnemyData>	aList = m_dicEnemyChainDatas[ (int)eLaunchType ];
		for(int i = 0 ; i < aList.Count ; i ++)
		{
			if( aList[i].m_eType == cChild.m_eType )
			{
				bSet = false;
			}
		}
		
		if( bSet == true )
		{
			// The child is appended at the end of the list, which GetTailPosition reads as the
			// tail.
			aList.Add( new ChainEnemyData( ref cChild , ref cParent ) );
			cChild.SetChainParam( ref cParent );
		}
	}
	
	RushCharacter GetRealParent(ref RushCharacter cBase)
	{
		// Follows the m_eLeadType links until it reaches a character that follows no one.
		if(cBase.m_eLeadType == EnemyManager.EEMENY_TYPE.eNONE)
			return cBase;

		RushCharacter cNext = EnemyManager.GetEnemyCharacter(cBase.m_eLeadType) as RushCharacter;
		return GetRealParent( ref cNext );
	}

	public static void AddBT( NPC_BT cBT )
	{
		AIManager.Instance.m_listBTrees.Add( cBT );
	}
	public static void AddAutoBT( NPC_BT cBT)
	{
		// Only one auto-play tree is kept; a later call replaces the earlier one.
		AIManager.Instance.m_cRushAutoBT = cBT;
	}


	/// <summary>
	/// どこかのキャラが突撃開始した
	/// </summary>
	public static void StartChargeAnyone(Character cChara)
	{
		AIManager cAIMgr = AIManager.Instance;
	}
	
	/// <summary>
	/// どこかのキャラが突撃終了した
	/// </summary>
	public static void FinishChargeAnyone(Character cChara)
	{
		AIManager cAIMgr = AIManager.Instance;
	}
	/// <summary>
	/// どこかのキャラが攻撃した
	/// </summary>
	public static void OnAttackAnyone(Character cChara)
	{
		AIManager cAIMgr = AIManager.Instance;
		// Each of the following event methods passes the event to every registered tree in
		// registration order.
		for( int i = 0 ; i < cAIMgr.m_listBTrees.Count ; i ++ )
		{
			cAIMgr.m_listBTrees[i].OnAnyAttacked( cChara );
		}
	}
	/// <summary>
	/// どこかのキャラが1位に
	/// </summary>
	public static void OnChangeRank(Character cChara)
	{
		AIManager cAIMgr = AIManager.Instance;
		for( int i = 0 ; i < cAIMgr.m_listBTrees.Count ; i ++ )
		{
			cAIMgr.m_listBTrees[i].OnRankChange( cChara );
		}
	}
	public static void OnEvolution(Character cChara)
	{
		AIManager cAIMgr = AIManager.Instance;
		for( int i = 0 ; i < cAIMgr.m_listBTrees.Count ; i ++ )
		{
			cAIMgr.m_listBTrees[i].OnEvolution( cChara );
		}
	}

	public static void OnAppearJunkMeteor()
	{
		AIManager cAIMgr = AIManager.Instance;
		for (int i = 0; i < cAIMgr.m_listBTrees.Count; i++)
		{
			cAIMgr.m_listBTrees[i].OnAppearJunkMeteor();
		}
	}

	public static void OnClashingJunkMeteor()
	{
		AIManager cAIMgr = AIManager.Instance;
		for (int i = 0; i < cAIMgr.m_listBTrees.Count; i++)
		{
			cAIMgr.m_listBTrees[i].OnClashingJunkMeteor();
		}
	}


    public static void OnAppearEventChara()
    {
        AIManager cAIMgr = AIManager.Instance;
        for (int i = 0; i < cAIMgr.m_listBTrees.Count; i++)
        {
            cAIMgr.m_listBTrees[i].OnEventCharacter();
        }
    }

    public static void OnAppearWhale()
    {
        AIManager cAIMgr = AIManager.Instance;
        for (int i = 0; i < cAIMgr.m_listBTrees.Count; i++)
        {
            cAIMgr.m_listBTrees[i].OnWhale();
        }
    }
	/// <summary>
	/// どこかのキャラが他人のスクラップの中に落ちた
	/// </summary>
	public static void OnStealPoint(int nTeamID , Character cTargetChara)
	{
		// Collects the trees of the given team together with copies of their current addresses.
		List<NPC_BT>				cBTList = new List<NPC_BT>();
		List<FieldAddress>			cAddrsList = new List<FieldAddress>();

		AIManager cAIMgr = AIManager.Instance;
		for( int i = 0 ; i < cAIMgr.m_listBTrees.Count ; i ++ )
		{
			int nCurTeamID = (int)cAIMgr.m_listBTrees[i].GetChara().GetTeamID();
			if( nTeamID == nCurTeamID )
			{
				NPC_Character cCurChara = cAIMgr.m_listBTrees[i].GetChara();
				cBTList.Add( cAIMgr.m_listBTrees[i] );
				cAddrsList.Add( new FieldAddress( cCurChara.m_cAddress.x , cCurChara.m_cAddress.y ) );
			}
		}

		// The tree with the lowest CalcCost to the team's territory is chosen; on a tie the
		// earlier tree wins. With no territory, the first tree of the team is used.
		int nMin = 999;
		int nMinIndex_BT = 0;

		Territory cTerriotry = TileManager.GetTerritory( nTeamID );
		// スクラップチームとの一番近いアドレスに持っていく
		if( cTerriotry != null )
		{
			FieldAddress cTeamAddr = cTerriotry.GetFieldAddress();
			for( int i = 0 ; i < cAddrsList.Count ;i ++ )
			{
				FieldAddress cTargetAddr = cAddrsList[i];
				int nCost = AI_Utility.CalcCost( ref cTeamAddr , ref cTargetAddr );
				if( nMin > nCost )
				{
					nMin = nCost;
					nMinIndex_BT = i;
				}
			}
		}

		// Only that one tree is sent to its own territory to deal with cTargetChara.
		cBTList[ nMinIndex_BT ].OnGoAllyTerritory( cTargetChara );
	}

	public static void StopAI( bool bChange , bool bAniationReset = true)
	{
		// bChange true stops every tree, passing on the animation-reset flag; false starts every
		// tree again.
		AIManager cAIMgr = AIManager.Instance;
		if( bChange )
		{
			for( int i = 0 ; i < cAIMgr.m_listBTrees.Count ; i ++ )
			{
				cAIMgr.m_listBTrees[i].StopAI( bAniationReset );
			}
		}
		else
		{
			for( int i = 0 ; i < cAIMgr.m_listBTrees.Count ; i ++ )
			{
				cAIMgr.m_listBTrees[i].StartAI();
			}
		}
	}

	public static void Reset()
	{
		AIManager ins = AIManager.Instance;
		// Clearing the load flag makes the next IsLoad call start new loads; the auto-play data,
		// the auto-play tree and the recorded leader are left as they are.
		ins.m_listBTrees.Clear();
		ins.m_bLoadFlag = false;

		for( int i = 0 ; i < ins.m_aBehaviorAI.Length ; i ++ )
		{
			ins.m_aBehaviorAI[i] = null;
		}
		ins.m_lstPlayerMoveCharas.Clear();
		ins.m_dicEnemyChainDatas.Clear();
	}

	/// <summary>
	/// NO.が設定されているか
	/// </summary>
	public static bool IsSetBT()
	{
		// Returns false only while no tree is registered and a joined player has mode index 1; in
		// every other case it returns true.
		if( AIManager.Instance.m_listBTrees.Count == 0 )
		{
			for( ECHARACTER_NO eNO = ECHARACTER_NO.eNO_1 ; eNO < ECHARACTER_NO.eMAX ; eNO ++ )
			{
				// ゲーム参加していない人がいたら、処理しない。
				if( PlayerManager.IsJoinPlayer( eNO ) == false )
				{
					continue;
				}
	
				PlayerGameParam cParam = GameParam.GetPlayerParam( eNO );
				if( cParam.m_nModeIndex == 1 )
				{// モードが1つでも1だったらセットしない
					return false;
				}
			}
		}
		return true;
	}

	public static int GetNameHash( ENAME_HASH_LIST eList )
	{
		return AIManager.Instance.m_aNameHashs[(int)eList ];
	}

	public static List<NPC_BT> GetNPC_BTs()
	{
		return AIManager.Instance.m_listBTrees;
	}

	public static Character[] GetCharacters()
	{
		// The array follows the order of m_listBTrees, so entry i is the character of tree i.
		Character[] aCharacters = new Character[ AIManager.Instance.m_listBTrees.Count ];
		for( int i = 0 ; i < aCharacters.Length ; i ++ )
		{
			aCharacters[i] = AIManager.Instance.m_listBTrees[i].GetChara();
		}
		return aCharacters;
	}

	public static int[] GetValueX()
	{
		// Returns the arrays themselves, so a caller that writes to them changes the offsets for
		// everyone.
		return AIManager.Instance.m_aXValue;
	}

	public static int[] GetValueZ()
	{
		return AIManager.Instance.m_aZValue;
	}

	public static void RemoveAI( NPC_BT cBT )
	{
		AIManager.Instance.m_listBTrees.Remove( cBT );
	}
	public static void RemovePlayerMove( EnemyCharacter cChara )
	{
		AIManager.Instance.m_lstPlayerMoveCharas.Remove( cChara );
	}

	public static void RemoveChainChara( EnemyManager.EEMENY_TYPE eType )
	{
		Dictionary<int , List< ChainEnemyData> > dicEnemys = AIManager.Instance.m_dicEnemyChainDatas;
		// Removes the entries of this type from every chain; a list left empty keeps its leader
		// key.
		foreach( KeyValuePair< int , List<ChainEnemyData> > cData in dicEnemys )
		{
			for( int i = cData.Value.Count - 1 ; i >= 0 ; --i )
			{
				if( cData.Value[i].m_cSelf.m_eType == eType )
				{
					cData.Value.RemoveAt( i );
				}
			}

		}
	}

	public static void RemoveLeadChara( EnemyManager.EEMENY_TYPE eType )
	{
		// Resets each follower of this leader, then drops the leader's key, so IsChainChara
		// returns false for it afterwards.
		int nKey = (int)eType;
		if( AIManager.Instance.m_dicEnemyChainDatas.ContainsKey(nKey) )
		{
			List<ChainEnemyData> aChild = AIManager.Instance.m_dicEnemyChainDatas[nKey];

			for(int i = aChild.Count - 1 ; i >= 0 ; i --)
			{
				aChild[i].m_cSelf.ResetChainParam();
				aChild.RemoveAt(i);
			}
			AIManager.Instance.m_dicEnemyChainDatas.Remove(nKey);
		}
	}

	public static Dictionary<int , List<ChainEnemyData> > GetDic()
	{
		return AIManager.Instance.m_dicEnemyChainDatas;
	}

	public static FieldAddress GetTailPosition(EnemyManager.EEMENY_TYPE eType)
	{
		RushCharacter cBase = EnemyManager.GetRushCharacter( eType );
		// With no enemy of this type, (-999, -999) marks the result as absent unless a chain entry
		// replaces it.
		FieldAddress cAddress = new FieldAddress(-999 , -999);
		if(cBase != null)
		{
			cAddress.Set( cBase.m_cAddress.x , cBase.m_cAddress.y);
		}

		int nKey = (int)eType;
		if( AIManager.Instance.m_dicEnemyChainDatas.ContainsKey(nKey) )
		{
			List<ChainEnemyData> aChild = AIManager.Instance.m_dicEnemyChainDatas[nKey];
			int nCount = aChild.Count;

			// A leader with no followers is its own tail; otherwise the address of the last
			// follower added is returned.
			if( nCount == 0)
				return cAddress;

			List<ChainEnemyData> aChild2 = AIManager.Instance.m_dicEnemyChainDatas[nKey];
			cAddress = aChild2[nCount -1].m_cSelf.m_cAddress;
		}

		return cAddress;
	}

	public static bool IsChainChara(EnemyManager.EEMENY_TYPE eType)
	{
		int nKey = (int)eType;
		// True only for a leader key whose list still holds at least one follower.
		if( AIManager.Instance.m_dicEnemyChainDatas.ContainsKey( nKey ) )
		{
			List<ChainEnemyData> aChild = AIManager.Instance.m_dicEnemyChainDatas[nKey];
			int nCount = aChild.Count;

			if(nCount != 0)
			{
				return true;
			}
		}
		return false;
	}

	public static void SendToEscape(EnemyManager.EEMENY_TYPE eType , int nX , int nZ)
	{
		Dictionary<int , List<ChainEnemyData> > dicEnemys = AIManager.Instance.m_dicEnemyChainDatas;

		int nEnemyType = (int)eType;
		// Does nothing for a type that leads no chain.
		if( dicEnemys.ContainsKey( nEnemyType ) == false )
		{
			return;
		}

		foreach( KeyValuePair< int , List<ChainEnemyData> > cData in dicEnemys )
		{
			if( cData.Key != nEnemyType )
			{
				continue;
			}
			for( int i = 0 ; i < cData.Value.Count ; i ++ )
			{
				// Only the followers are told to escape toward (nX, nZ); the leader itself is not
				// called here.
				cData.Value[i].m_cSelf.PlayerEscape(nX , nZ);
			}
		}
	}
}
