/*
 * Loads the stage databases at start-up. On request it loads field assets, passes them to
 * TileManager and configures AIManager, with each step driven by a sequence advanced in Update.
 * Start enters eSTAGE_LOAD, which ends in eFINISH once five databases are loaded. StartCreateStage
 * and StartCreateRushStage re-enter the chain through a field load and eAI_LOAD back to eFINISH,
 * so IsLoaded is false while creation runs. Static accessors read m_cCurrentStage, which SetStage,
 * LotteryStage and the rush methods replace, and find rows by linear scans of DatabaseManager
 * tables. Rush mode loads every field in RUSH_STAGE_TABLE up front, so later stages are built from
 * memory.
 */
using UnityEngine;
using Stage;
using System.Collections.Generic;
using SelroZa;

public class StageManager : ManagerBase<StageManager>
{
    #region マップタイプ
    /// <summary>
    /// Values are cast from StageInfo.battle_map and used as indices into BATTLE_MAP_SCENE_NAME, so
    /// their order must match both.
    /// </summary>
    public enum EBATTLE_MAP_TYPE
	{
        eMAP_BULE,
        eMAP_RED,
        eMAP_GREEN,
        eMAP_RUSH,
	}
    /// <summary>
    /// Indexed by EBATTLE_MAP_TYPE, so entry order, not the numeral in each name, decides the
    /// mapping: eMAP_RED at index 1 gives BattleMap02_Scene. The last entry is the one returned in
    /// rush mode.
    /// </summary>
    public static readonly string[] BATTLE_MAP_SCENE_NAME =
    {
        "BattleMap00_Scene",
        "BattleMap02_Scene",
        "BattleMap01_Scene",
        "BattleMapRush_Scene"
    };
    #endregion

    /// <summary>
    /// 戦闘マップモード.
    /// </summary>
    public enum ESTAGE_BATTLE_MODE
    {
        /// <summary>
        /// Cast to int and compared with StageSelectInfo.battle_mode, so these values (0 and 1)
        /// must match the table data.
        /// </summary>
        ePOINT_SURVIVAL,
        eJUNK_STEAL,
    }

	#region シーケンス
	private enum ESEQ_STATE
	{
		eNONE = 0,
		eIDLE,
		eSTAGE_LOAD,
        eFIELD_LOAD,
        eFIELD_RUSH_LOAD,
        eAI_LOAD,
        eFINISH,
	}
	/// <summary>
	/// Holds the current state plus an init flag. Each Update handler runs its one-time setup while
	/// the flag is false, sets the flag and returns, then polls on later frames.
	/// </summary>
	private UtilSequence<ESEQ_STATE> m_eSeqState = new UtilSequence<ESEQ_STATE>();
    #endregion

	#region メンバー変数
    /// <summary>
    /// The selected stage row, null until SetStage, LotteryStage or a rush start assigns it.
    /// StartCreateStage refuses to run while it is null.
    /// </summary>
    private SelroZa.StageInfo m_cCurrentStage;
    private SelroZa.StageSelectInfo m_cCurrentStageSelect;

    // フィールド生成データ.
    private FieldCreatorGameData m_cFieldData;

   //ロードハンドル.
    private AssetLoadHandle m_cLoadHandle;

    // ラッシュ用ロードハンドル配列.
    private AssetLoadHandle[] m_aLoadRushHandle;

    // ラッシュ用ロードしたフィールドデータ配列
    private FieldCreatorGameData[] m_aFieldRushDatas;

    // ラッシュ用ステージ情報テーブル.
    public static readonly Stage.ESTAGE_ID[] RUSH_STAGE_TABLE = new Stage.ESTAGE_ID[]
    {
        Stage.ESTAGE_ID.eID_RUSH_STAGE_01,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_02,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_03,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_04,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_05,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_06,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_07,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_08,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_09,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_10,
        Stage.ESTAGE_ID.eID_RUSH_STAGE_11,
    };
    #endregion

    // 対戦前のマップ.
    SelroZa.StageInfo m_cBeforeStage;

	#region 処理関数
	/// <summary>
    /// このマネージャーが管理するマネージャー種別を返す.
    /// @return : マネージャー種別.
	/// </summary>
	public override EMANAGER_TYPE ManagerType()
    {
        return EMANAGER_TYPE.eSTAGE;
    }

    /// <summary>
    /// Unityフレームワーク:開始処理.
    /// </summary>
    void Start()
    {
        // Begins the database wait only. No field is created until StartCreateStage or
        // StartCreateRushStage is called.
        m_eSeqState.ChangeSequence(ESEQ_STATE.eSTAGE_LOAD);
    }
    /// <summary>
    /// Unityフレームワーク:更新処理.
    /// </summary>
	void Update()
    {
        switch (m_eSeqState.GetSequence())
        {
		case ESEQ_STATE.eIDLE:
			break;
	 	case ESEQ_STATE.eSTAGE_LOAD:
            UpdateStageLoad();
			break;
		case ESEQ_STATE.eFIELD_LOAD:
			UpdateFieldLoad();
			break;
       
        case ESEQ_STATE.eFIELD_RUSH_LOAD:
            UpdateFieldRushLoad();
            break;
        case ESEQ_STATE.eAI_LOAD:
            UpdateAIParam();
            break;
		case ESEQ_STATE.eFINISH:
			break;
		}
    }

    /// <summary>
    /// Updateメソッド：ステージ情報読み込み.
    /// </summary>
    private void UpdateStageLoad()
    {
        // シーケンスが初期化されていないなら初期化.
        if (!m_eSeqState.GetSequenceInit())
        {
            m_eSeqState.SetSequenceInit(true);
        }

        // ロードが全て終わっているか.
        bool bIsEnd = true;
        // Each check is ANDed in, so the state holds until all five tables report loaded,
        // rechecked every frame.
        bIsEnd &= DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_STAGE);
        bIsEnd &= DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_STAGE_SELECT);
        bIsEnd &= DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CUBE);
        bIsEnd &= DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_JUNK);
        bIsEnd &= DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_AUDIENCE);

        // 全てロードが終了してるならシーケンスを次に.
        if (bIsEnd)
        {
            // Goes straight to eFINISH without field or AI loading, so IsLoaded turns true as soon
            // as the databases are ready.
            m_eSeqState.ChangeSequence(ESEQ_STATE.eFINISH);
        }
    }

    /// <summary>
    /// Updateメソッド：ステージ読み込み.
    /// </summary>
    private void UpdateFieldLoad()
    {
        // シーケンス初期化.
        if (!m_eSeqState.GetSequenceInit())
        {
            // アセットロード.
            string strPath = "field_data/" + m_cCurrentStage.field_data_name;
            // The path is field_data/ plus the current stage's field_data_name. StartCreateStage
            // checks that m_cCurrentStage is set before entering this state.
            m_cLoadHandle = AssetLoadManager.Load<FieldCreatorGameData>( strPath, EASSET_LOAD_OWNER.eSTAGE ); // 現状マップを固定ではなく選択したものを開くように変更

            m_eSeqState.SetSequenceInit(true);
            // Returns so the load state is first polled on the next frame.
            return;
        }

        // ロード状態確認.
        if (m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS)
        {   
            // ロードしたアセット参照.
            m_cFieldData = m_cLoadHandle.GetObject<FieldCreatorGameData>();

            // ステージ生成命令.
            TileManager.Create( m_cFieldData );
            
            // 読み込みアセット破棄.
            AssetLoadManager.Unload(ref m_cLoadHandle, EASSET_LOAD_OWNER.eSTAGE);
            // ロード完了.
        }
        else if (m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eFAIL)
        {
            // 失敗なら仕方がないので破棄.
            AssetLoadManager.Unload(ref m_cLoadHandle, EASSET_LOAD_OWNER.eSTAGE);
            // ロード完了.
        }
        else
        {
            // Still loading: stay in this state and poll again next frame.
            return;
        }

        // Reached after success or failure. On failure TileManager.Create is not called, yet the
        // sequence still moves on to AI setup.
        m_eSeqState.ChangeSequence(ESEQ_STATE.eAI_LOAD);
    }

    /// <summary>
    /// Updateメソッド：スクラップラッシュ時ステージ読み込み.
    /// </summary>
    private void UpdateFieldRushLoad()
    {
        if( !m_eSeqState.GetSequenceInit() )
        {
            // Both arrays are sized from RUSH_STAGE_TABLE (11 entries), so handle i and field data
            // i both belong to RUSH_STAGE_TABLE[i].
            m_aLoadRushHandle = new AssetLoadHandle[ RUSH_STAGE_TABLE.Length ];
            m_aFieldRushDatas = new FieldCreatorGameData[ RUSH_STAGE_TABLE.Length ];

            for( int i=0; i<m_aLoadRushHandle.Length; i++ )
            {
                // m_cCurrentStage is overwritten on each pass and ends on the last rush stage. It
                // is set back to the first one when all loads finish.
                m_cCurrentStage = StageManager.GetStageData( RUSH_STAGE_TABLE[ i ] );
                string strPath = "field_data/" + m_cCurrentStage.field_data_name;
                
                // All loads are started in the same frame and then polled together.
                m_aLoadRushHandle[ i ] = AssetLoadManager.Load<FieldCreatorGameData>( strPath, EASSET_LOAD_OWNER.eSTAGE ); // 現状マップを固定ではなく選択したものを開くように変更

            }

            m_eSeqState.SetSequenceInit(true);
            return;
        }

        // 全部ロード終了したかどうか.
        bool bLoadEnd = true;

        // A finished slot is unloaded and nulled, and null slots are skipped. Any slot still
        // non-null at the start of its pass clears bLoadEnd, even one that completes during that
        // pass. Completion is therefore seen on the first frame where every slot is already null:
        // if the last of the 11 loads finishes on frame 5, the field is built on frame 6.
        for( int i=0; i<m_aLoadRushHandle.Length; i++ )
        {
            if( m_aLoadRushHandle[ i ] == null ){ continue; }

            // ロード状態確認.
            if (m_aLoadRushHandle[i].GetLoadState() == EASSET_LOAD_STATE.eSUCCESS)
            {   
                // ロードしたアセット参照.
                m_aFieldRushDatas[i] = m_aLoadRushHandle[i].GetObject<FieldCreatorGameData>();

                // 読み込みアセット破棄.
                AssetLoadManager.Unload(ref m_aLoadRushHandle[i], EASSET_LOAD_OWNER.eSTAGE);
                // The asset was fetched before unloading. Nulling the slot marks it done for later
                // passes.
                m_aLoadRushHandle[ i ] = null;
            }
            else if (m_aLoadRushHandle[i].GetLoadState() == EASSET_LOAD_STATE.eFAIL)
            {
                // 失敗なら仕方がないので破棄.
                AssetLoadManager.Unload(ref m_aLoadRushHandle[i], EASSET_LOAD_OWNER.eSTAGE);
                // A failed slot is nulled too, leaving its m_aFieldRushDatas entry null.
                m_aLoadRushHandle[ i ] = null;
            }

            // 1個でもロードが終わってなければロード途中とみなす.
            bLoadEnd = false;
        }

        // ロードが全部終了したので次へ進める.
        if( bLoadEnd )
        {
            // まずはフィールドは最初の一つだけ生成.
            m_cCurrentStage = StageManager.GetStageData( RUSH_STAGE_TABLE[ 0 ] );  // ステージ番号から持ってきてここで代入.
            // Only the first field is built now. CreateRushStage builds later ones from
            // m_aFieldRushDatas by index.
            TileManager.Create( m_aFieldRushDatas[ 0 ] );
            m_eSeqState.ChangeSequence(ESEQ_STATE.eAI_LOAD);
        }
    }

    /// <summary>
    /// AIパラメーター
    /// </summary>
    private void UpdateAIParam()
    {
        if (!m_eSeqState.GetSequenceInit())
        {
            // Keeping the init flag false makes this branch rerun every frame until AIManager has
            // loaded.
            if (!AIManager.IsLoad())
            {
                m_eSeqState.SetSequenceInit(false);
                return;
            }
            // The behaviour set is chosen from ScrapRushManager's mode at the moment AI loading is
            // seen as complete.
            if (ScrapRushManager.IsRushMode())
            {
                AIManager.SetBehabiorAI_RushVer();
            }
            else
            {
                AIManager.SetBehabiorAI();
            }

            m_eSeqState.SetSequenceInit(true);
            return;
        }

        // Setup and the move to eFINISH happen on separate frames, so eFINISH comes at least one
        // frame after the AI is configured.
        m_eSeqState.ChangeSequence(ESEQ_STATE.eFINISH);
    }
    #endregion 

    #region アクセサ
    /// <summary>
    /// ロード終了したか.
    /// @return : ロード終了したか.
    /// </summary>
    public static bool IsLoaded()
    {
        // False without an instance. Otherwise true only in eFINISH, and false again as soon as a
        // stage creation or rush restart changes the state.
        if (!IsInstance) { return false; }

        return (Instance.m_eSeqState.GetSequence() == ESEQ_STATE.eFINISH);
    }

	/// <summary>
	/// ステージセレクトのステージパック
	/// @param  : ステージパックID
	/// </summary>
	public static void SelectStageSelect( ESTAGE_PACK_ID eID)
    {
        if (!IsInstance) { return; }
        // Takes the first row whose id equals the pack ID. With no match, m_cCurrentStageSelect
        // keeps its previous value.
        for (int i = 0; i < DatabaseManager.s_cStageSelect.data.Length; ++i)
        {
            if (DatabaseManager.s_cStageSelect.data[i].id != (int)eID) { continue; }
            Instance.m_cCurrentStageSelect = DatabaseManager.s_cStageSelect.data[i];
            break;
        }
    }

    /// <summary>
    /// ステージの選択.
    /// @param nHash : ステージハッシュ値. 
    /// </summary>
    public static void SetStage(long nHash)
    {
        if (!IsInstance) { return; }

        // The first row whose label_hash matches wins. No match leaves the current stage
        // unchanged.
        for (int i = 0; i < DatabaseManager.s_cStage.data.Length; ++i)
        {
            if (DatabaseManager.s_cStage.data[i].label_hash != nHash) { continue; }
            Instance.m_cCurrentStage = DatabaseManager.s_cStage.data[i];
            break;
        }
    }

	/// <summary>
	/// ステージの選択.
	/// @param eID : ステージID. 
	/// </summary>
	public static void SetStage(ESTAGE_ID eID)
    {
        if (!IsInstance) { return; }

        // Same scan as the hash overload, matching on id instead.
        for (int i = 0; i < DatabaseManager.s_cStage.data.Length; ++i)
        {
            if (DatabaseManager.s_cStage.data[i].id != (int)eID) { continue; }
            Instance.m_cCurrentStage = DatabaseManager.s_cStage.data[i];
            break;
        }
    }

    /// <summary>
    /// ステージの選択(およびそれに付随する情報の選択)
    /// </summary>
    /// <param name="eID"></param>
    /// <param name="nNPC_MODE"></param>
    public static void SetStage(ESTAGE_ID eID, CharaAI.ECHARA_AI_ID eCharaAIID, int nNPC_MODE = 0)
    {
        if (!IsInstance) { return; }

        // AI settings change only when a stage row matches. An unknown stage ID leaves both stage
        // and AI untouched.
        for (int i = 0; i < DatabaseManager.s_cStage.data.Length; ++i)
        {
            if (DatabaseManager.s_cStage.data[i].id != (int)eID) { continue; }
            Instance.m_cCurrentStage = DatabaseManager.s_cStage.data[i];
            // The AI row is picked by using the enum value as an array index, not by searching
            // ids, so the enum must follow table order.
            AIManager.s_nCurrentUsedAIHash = DatabaseManager.s_cCharaAI.data[(int)eCharaAIID].label_hash;
            AIManager.s_nCurrentNPC_Mode = nNPC_MODE;
            // Every NPC number slot is zeroed for the new stage.
            for (int j = 0; j < AIManager.s_aNPC_Numbers.Length; ++j)
            {
                AIManager.s_aNPC_Numbers[j] = 0;
            }
            break;
        }
    }

    /// <summary>
    /// 対戦ステージ抽選
    /// </summary>
    public static void LotteryStage()
    {
        if (!IsInstance)
        {
            return;
        }

        // Folds EBATTLE_MODE into two map modes: survival and point share one pool, and any mode
        // not listed falls back to junk steal.
        ESTAGE_BATTLE_MODE battle_mode = ESTAGE_BATTLE_MODE.eJUNK_STEAL;
        switch (GameParam.GetBattleMode())
        {
            case EBATTLE_MODE.eJUNK_STEAL: battle_mode = ESTAGE_BATTLE_MODE.eJUNK_STEAL; break;
            case EBATTLE_MODE.eSURVIVAL:
            case EBATTLE_MODE.ePOINT: battle_mode = ESTAGE_BATTLE_MODE.ePOINT_SURVIVAL; break;
        }

        // 現在のステージ以外の候補数.
        int nOtherCount = 0;
        // Index 0 is skipped here and in the draw below. The count covers unlocked rows of this
        // mode whose stage differs from the current one. When it is 0, the draw may pick the
        // current stage again.
        for (int i = 1; i < DatabaseManager.s_cStageSelect.data.Length; ++i)
        {
            StageSelectInfo cInfo = DatabaseManager.s_cStageSelect.data[i];
            if (cInfo.battle_mode != (int)battle_mode) { continue; }
            if (!GameParamUtil.IsUnlockStagePack((ESTAGE_PACK_ID)cInfo.pack)) { continue; }
            if (GetCurrentStageID() != (ESTAGE_ID)GetStageData(cInfo.stage).id) { ++nOtherCount; }
        }

        // Redraws until a row is unlocked and of this mode, and, when another stage exists, not
        // the current stage.
        while (true)
        {
            int length = DatabaseManager.s_cStageSelect.data.Length;
            // Integer Random.Range excludes the maximum, so with 5 rows the index is 1 to 4.
            int index = UnityEngine.Random.Range(1, length);

            StageSelectInfo stageSelect = DatabaseManager.s_cStageSelect.data[index];

            // 未開放
            bool isUnlock = GameParamUtil.IsUnlockStagePack((ESTAGE_PACK_ID)stageSelect.pack);
            if (!isUnlock) { continue; }

            if (stageSelect.battle_mode == (int)battle_mode)
            {
                StageInfo stage = GetStageData(stageSelect.stage);

                if (nOtherCount == 0 || GetCurrentStageID() != (ESTAGE_ID)stage.id)
                {
                    Instance.m_cCurrentStage = stage;

                    long chara_ai = stageSelect.chara_ai;
                    int npc_mode = stageSelect.npc_mode;

                    // Passes the row's AI hash and NPC mode to AIManager. Unlike SetStage with an
                    // AI ID, NPC numbers are not reset here.
                    AIManager.s_nCurrentUsedAIHash = chara_ai;
                    AIManager.s_nCurrentNPC_Mode = npc_mode;

                    break;
                }
            }
        }
    }

    /// <summary>
    /// マップの指定.
    /// @return : 設定が可能か示す値.
    /// </summary>
    public static bool StartCreateStage()
    {
        if (!IsInstance) { return false; }
        // A null stage would leave UpdateFieldLoad without a field name, so the request is refused
        // with false.
        if (Instance.m_cCurrentStage == null) { return false; }

        // Leaving eFINISH makes IsLoaded return false until the field and AI steps complete.
        Instance.m_eSeqState.ChangeSequence(ESEQ_STATE.eFIELD_LOAD);
        return true;
    }

    /// <summary>
    /// ラッシュ用のスクラップステージ生成
    /// </summary>
    /// <returns></returns>
    public static bool StartCreateRushStage()
    {
        if( !IsInstance ){ return false; }

        // Accessors see the first rush stage even while the rush fields are still loading.
        Instance.m_cCurrentStage = StageManager.GetStageData( RUSH_STAGE_TABLE[ 0 ] );
        AIManager.s_nCurrentUsedAIHash = DatabaseManager.s_cCharaAI.data[ 1 ].label_hash; // 1は中級.
        AIManager.s_nCurrentNPC_Mode = 1;
        // Returns true whenever an instance exists. Unlike StartCreateStage, there is no
        // null-stage check.
        Instance.m_eSeqState.ChangeSequence(ESEQ_STATE.eFIELD_RUSH_LOAD );
        return true;
    }

    /// <summary>
    /// Rebuilds the first rush field from m_aFieldRushDatas without loading assets, so a full rush
    /// load must have finished earlier. The sequence goes straight to AI setup.
    /// </summary>
    public static void RestartCreateRushStage()
    {
        if( !IsInstance ){ return; }

        Instance.m_cCurrentStage = StageManager.GetStageData( RUSH_STAGE_TABLE[ 0 ] );
        TileManager.Create( Instance.m_aFieldRushDatas[ 0 ] );
        Instance.m_eSeqState.ChangeSequence(ESEQ_STATE.eAI_LOAD);
    }

    /// <summary>
    /// 戦闘の再開処理
    /// </summary>
    public static void RestartBattle()
    {
        // Tears down the field and resets player, enemy, audience, AI and item state. No new field
        // is created here.
        TileManager.DestroyField();
        PlayerManager.RestartBattle();
        EnemyManager.RestartBattle();
        AudienceManager.ResetParam();
        AIManager.Reset();
        ItemManager.Reset();
    }

    /// <summary>
    /// 戦闘の終了処理
    /// </summary>
    public static void EndBattle()
    {
        // Unlike RestartBattle, player, enemy and item managers are not reset.
        TileManager.DestroyField();
        AIManager.Reset();
        AudienceManager.ResetParam();
    }
    #endregion

    #region ステージ情報アクセサ
    /// <summary>
    /// 現在選択されているステージ情報.
    /// @return : ステージ情報.
    /// </summary>
    public static SelroZa.StageInfo GetCurrentStage()
    {
        if (!IsInstance) { return null; }

        return Instance.m_cCurrentStage;
    }

    /// <summary>
    /// 前回選択されていたステージを記憶.
    /// </summary>
    public static void SetBeforeStage()
    {
        // Stores a reference to the current row, so GetBeforeStage still returns it after the
        // current stage is replaced.
        Instance.m_cBeforeStage = Instance.m_cCurrentStage;
    }

    /// <summary>
    /// 前回選択されていたステージを取得.
    /// </summary>
    public static SelroZa.StageInfo GetBeforeStage()
    {
        if (!IsInstance) { return null; }

        return Instance.m_cBeforeStage;
    }

    /// <summary>
    /// 現在選択されているBGM.
    /// @return : ハッシュ値.
    /// </summary>
    public static long GetPlayBGMForHash()
    {
        // Through GetCurrentStage, this returns 0 when there is no instance or no stage is
        // selected.
        SelroZa.StageInfo cCurrentStage = GetCurrentStage();
        if (cCurrentStage == null) { return 0; }

        return cCurrentStage.bgm;
    }

	/// <summary>
	/// 現在選択されているマップ情報.
    /// note @2016/04/01: battle_map で記録されているのは Field のシーン名の「部分」文字列 (数字) でしかない. このメソッドで完全なシーン名を取得する方法を提供する.
	/// @return : マップ情報.
	/// </summary>
	public static string GetStageMapSceneName()
	{
		if (!IsInstance) { return null; }


        // Rush mode takes precedence over the stage row and returns the last scene name. Otherwise
        // battle_map indexes the table, so battle_map 2 yields BattleMap01_Scene. A stage must be
        // selected on this path, since its field is read directly.
        if (ScrapRushManager.IsRushMode())
        {
            return BATTLE_MAP_SCENE_NAME[ BATTLE_MAP_SCENE_NAME.Length - 1 ];
        }

        // @see doc summary for explanation for the blueprint.
        return BATTLE_MAP_SCENE_NAME[(int)GetCurrentStage().battle_map];
    }

    /// <summary>
    /// Same choice as GetStageMapSceneName but returns the enum: eMAP_BULE without an instance,
    /// eMAP_RUSH in rush mode, otherwise battle_map cast.
    /// </summary>
    public static EBATTLE_MAP_TYPE GetCurrentBattleMapType()
    {
        if (!IsInstance) { return EBATTLE_MAP_TYPE.eMAP_BULE; }

        if (ScrapRushManager.IsRushMode())
        {
            return EBATTLE_MAP_TYPE.eMAP_RUSH;
        }

        return (EBATTLE_MAP_TYPE)GetCurrentStage().battle_map;
    }

    /// <summary>
    /// 現在選択されているステージ.
    /// @return : ステージ.
    /// </summary>
    public static ESTAGE_ID GetCurrentStageID()
    {
        SelroZa.StageInfo cCurrentStage = GetCurrentStage();
        // eID_NULL covers both no instance and no selected stage.
        if (cCurrentStage == null) { return ESTAGE_ID.eID_NULL; }

        return (ESTAGE_ID)cCurrentStage.id;
    }

    /// <summary>
    /// キューブの出現数を取得.
    /// @return : キューブの出現数.
    /// </summary>
    public static int GetCreateCubeNum()
    {
        SelroZa.StageInfo cCurrentStage = GetCurrentStage();
        if (cCurrentStage == null) { return 0; }

        // Fever time switches to the ferver_ minimum and maximum fields.
        if(BattleManager.IsFerverTime())
        {
            return UnityEngine.Random.Range(cCurrentStage.ferver_cube_create_min_num, cCurrentStage.ferver_cube_create_max_num);
        }
        else
        {
            // Integer Random.Range excludes the maximum: min 2 and max 5 give 2, 3 or 4.
            return UnityEngine.Random.Range( cCurrentStage.cube_create_min_num, cCurrentStage.cube_create_max_num );
        }
	}

	/// <summary>
	/// キューブが生成される間隔を取得する.
    /// ステージ毎に生成間隔が異なる.
    /// ※生成間隔はrange
	/// </summary>
	public static float GetCubeCreateIntervalTime()
	{
       float nMinTime = 0.0f;
        float nMaxTime = 0.0f;
        // GetCurrentStage is read without a null check, so a stage must be selected before calling
        // this.
        if(BattleManager.IsFerverTime())
        {
            nMinTime = GetCurrentStage().ferver_cube_create_min_time;
            nMaxTime = GetCurrentStage().ferver_cube_create_max_time;
        }
        else
        {
            nMinTime = GetCurrentStage().cube_create_min_time;
            nMaxTime = GetCurrentStage().cube_create_max_time;
        }

        // Float Random.Range includes both ends: min 1.5 and max 3.0 give any value from 1.5 to
        // 3.0.
        return UnityEngine.Random.Range(nMinTime, nMaxTime);
	}

    /// <summary>
    /// 現在選択されているステージの通常キューブ.
    /// @return : キューブ.
    /// </summary>
    public static ECUBE_ID GetCurrentStageNormalCubeID()
    {
        // Returns eID_NULL while the cube table is still loading.
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_CUBE))
        {
            return ECUBE_ID.eID_NULL;
        }

        // normal_cube holds a label hash, which is resolved to a cube row and then to its id. A
        // hash with no row gives eID_NULL.
        long nTmpHash = GetCurrentStage().normal_cube;

        // idを返す.
        SelroZa.CubeInfo cInfo = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CubeInfo>(DatabaseManager.s_cCube.data, nTmpHash);

        if (cInfo != null)
        {
            return (Stage.ECUBE_ID)cInfo.id;
        }
        return ECUBE_ID.eID_NULL;
    }
        
    /// <summary>
    /// 現在選択されているステージのアイテムショップ.
    /// @return : アイテムショップID.
    /// </summary>
    public static Item.EITEM_SHOP_ID GetCurrentStageItemShopID()
    {
        // eDB_ITEM_SHOP is not among the tables UpdateStageLoad waits for, so this can return
        // eID_NULL even after IsLoaded is true.
        if( !DatabaseManager.IsLoaded( EDB_ID.eDB_ITEM_SHOP ) )
        {
            return Item.EITEM_SHOP_ID.eID_NULL;
        }

        long nTmpHash = 0;
        // item_shop holds one hash per mode: index 0 for survival, 1 for point, 2 for junk steal.
        // Other modes keep hash 0, which is looked up like any hash. The mode comes from
        // BattleManager, whereas LotteryStage reads GameParam.
        switch (BattleManager.GetBattleMode())
        {
            case EBATTLE_MODE.eSURVIVAL:     nTmpHash = GetCurrentStage().item_shop[0];   break;
            case EBATTLE_MODE.ePOINT:        nTmpHash = GetCurrentStage().item_shop[1];   break;
            case EBATTLE_MODE.eJUNK_STEAL:   nTmpHash = GetCurrentStage().item_shop[2];   break;
        }

        // idを返す.
        SelroZa.ItemShopInfo cInfo = DatabaseFile.GetDatabaseInfoForHash<SelroZa.ItemShopInfo>( DatabaseManager.s_cItemShop.data, nTmpHash );
        if( cInfo != null )
        {
            return ( Item.EITEM_SHOP_ID )cInfo.id;
        }
        return Item.EITEM_SHOP_ID.eID_NULL;
    }
    #endregion

    #region データベースアクセサ
    /// <summary>
    /// キューブ情報の取得.
    /// @param eID  : キューブID.
    /// @return     : キューブ情報.
    /// </summary>
    public static SelroZa.CubeInfo GetCubeData( Stage.ECUBE_ID eID )
    {
        // Each lookup in this region returns null while its table is unloaded. Otherwise it
        // returns the first row whose id (or label_hash, in the hash overloads) matches, or null
        // when none does.
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_CUBE)) { return null; }

        for (int i = 0; i < DatabaseManager.s_cCube.data.Length; ++i)
        {
            if (DatabaseManager.s_cCube.data[i].id != (int)eID) { continue; }
            return DatabaseManager.s_cCube.data[i];
        }
        return null;
    }
    /// <summary>
    /// キューブ情報の取得.
    /// @param nHash : キューブハッシュ値.
    /// @return      : キューブ情報.
    /// </summary>
    public static SelroZa.CubeInfo GetCubeData(long nHash)
    {
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_CUBE)) { return null; }

        for (int i = 0; i < DatabaseManager.s_cCube.data.Length; ++i)
        {
            if (DatabaseManager.s_cCube.data[i].label_hash != nHash) { continue; }
            return DatabaseManager.s_cCube.data[i];
        }
        return null;
    }

    /// <summary>
    /// ジャンク情報の取得.
    /// @param eID  : ジャンクID.
    /// @return     : ジャンク情報.
    /// </summary>
    public static SelroZa.JunkInfo GetJunkData(Stage.EJUMK_ID eID)
    {
        // Same id scan over the junk table.
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_JUNK)) { return null; }

        for (int i = 0; i < DatabaseManager.s_cJunk.data.Length; ++i)
        {
            if (DatabaseManager.s_cJunk.data[i].id != (int)eID) { continue; }
            return DatabaseManager.s_cJunk.data[i];
        }
        return null;
    }

	/// <summary>
	/// ステージセレクト情報の取得
	/// @param eID : ステージセレクトID
	/// @return : ステージセレクト情報
	/// </summary>
	public static SelroZa.StageSelectInfo GetStageSelectInfo(Stage.ESTAGE_SELECT_ID eID)
    {
        // Same id scan over the stage-select table.
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_STAGE_SELECT)) { return null; }

        for (int i = 0; i < DatabaseManager.s_cStageSelect.data.Length; ++i)
        {
            if (DatabaseManager.s_cStageSelect.data[i].id != (int)eID) { continue; }
            return DatabaseManager.s_cStageSelect.data[i];
        }
        return null;
    }

	/// <summary>
	/// ステージセレクト情報の取得
	/// @param nHash : ステージセレクトハッシュ値
	/// @return : ステージセレクト情報
	/// </summary>
	public static SelroZa.StageSelectInfo GetStageSelectInfo(long nHash)
    {
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_STAGE_SELECT)) { return null; }

        for (int i = 0; i < DatabaseManager.s_cStageSelect.data.Length; ++i)
        {
            if (DatabaseManager.s_cStageSelect.data[i].label_hash != nHash) { continue; }
            return DatabaseManager.s_cStageSelect.data[i];
        }
        return null;
    }

    /// <summary>
    /// ステージ情報の取得.
    /// @param eID  : ステージID.
    /// @return     : ステージ情報.
    /// </summary>
    public static SelroZa.StageInfo GetStageData(Stage.ESTAGE_ID eID)
    {
        // The rush code passes RUSH_STAGE_TABLE entries here, so a null result leaves
        // m_cCurrentStage null there.
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_STAGE)) { return null; }

        for (int i = 0; i < DatabaseManager.s_cStage.data.Length; ++i)
        {
            if (DatabaseManager.s_cStage.data[i].id != (int)eID) { continue; }
            return DatabaseManager.s_cStage.data[i];
        }
        return null;
    }

    /// <summary>
    /// ステージ情報の取得.
    /// @param nHash : ステージハッシュ値.
    /// @return      : ステージ情報.
    /// </summary>
    public static SelroZa.StageInfo GetStageData(long nHash)
    {
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_STAGE)) { return null; }

        for (int i = 0; i < DatabaseManager.s_cStage.data.Length; ++i)
        {
            if (DatabaseManager.s_cStage.data[i].label_hash != nHash) { continue; }
            return DatabaseManager.s_cStage.data[i];
        }
        return null;
    }

	/// <summary>
	/// ステージパックリストを返却.
	/// @param ePackID : ステージパックID.
	/// @param eMode   : 戦闘マップモード.
	/// @return        : ステージパックリスト.
	/// </summary>
	public static List<SelroZa.StageSelectInfo> GetPackStageList( Stage.ESTAGE_PACK_ID ePackID, StageManager.ESTAGE_BATTLE_MODE eMode )
    {
        // Returns an empty list, never null, when the table is unloaded or nothing matches.
        List<SelroZa.StageSelectInfo> lst = new List<SelroZa.StageSelectInfo>();

        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_STAGE_SELECT)) { return lst; }

        for (int i = 0; i < DatabaseManager.s_cStageSelect.data.Length; ++i)
        {
            // pack is compared as a byte and battle_mode as an int. Both must match, and rows keep
            // table order.
            if( DatabaseManager.s_cStageSelect.data[i].pack == (byte)ePackID && DatabaseManager.s_cStageSelect.data[i].battle_mode == (int)eMode ) {
                lst.Add(DatabaseManager.s_cStageSelect.data[i]);
            }
        }
        return lst;
    }

    /// <summary>
    /// ステージパック情報の取得.
    /// @param nHash : ステージパックハッシュ値.
    /// @return      : ステージパック情報.
    /// </summary>
    public static SelroZa.StagePackInfo GetStagePackData(long nHash)
    {
        // eDB_STAGE_PACK is not among the tables UpdateStageLoad waits for, so this can return
        // null even after IsLoaded is true.
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_STAGE_PACK)) { return null; }

        for (int i = 0; i < DatabaseManager.s_cStagePack.data.Length; ++i)
        {
            if (DatabaseManager.s_cStagePack.data[i].label_hash != nHash) { continue; }
            return DatabaseManager.s_cStagePack.data[i];
        }
        return null;
    }

    /// <summary>
    /// ステージパック情報の取得.
    /// @param eID  : ステージパックID.
    /// @return     : ステージパック情報.
    /// </summary>
    public static SelroZa.StagePackInfo GetStagePackData( Stage.ESTAGE_PACK_ID ePackID )
    {
        if (!DatabaseManager.IsLoaded(EDB_ID.eDB_STAGE_PACK)) { return null; }

        for (int i = 0; i < DatabaseManager.s_cStagePack.data.Length; ++i)
        {
            if (DatabaseManager.s_cStagePack.data[i].id != (int)ePackID) { continue; }
            return DatabaseManager.s_cStagePack.data[i];
        }
        return null;
    }
    #endregion

    #region スクラップラッシュ用
    /// <summary>
    /// ラッシュモード用の次ステージ生成
    /// </summary>
    /// <param name="nStageIndex">
    /// ステージ配列インデックス番号.
    /// </param>
    public static void CreateRushStage( int nStageIndex )
    {
        if( !IsInstance ){ return; }

        // nStageIndex indexes both RUSH_STAGE_TABLE and m_aFieldRushDatas, so it must be 0 to 10
        // and the rush load must have run. A slot whose load failed holds null.
        Instance.m_cCurrentStage = StageManager.GetStageData( RUSH_STAGE_TABLE[ nStageIndex ] );
        // Uses TileManager.CreateNextRushStage rather than Create and leaves the sequence
        // untouched, so IsLoaded is unaffected.
        TileManager.CreateNextRushStage( Instance.m_aFieldRushDatas[ nStageIndex ] );

    }
    #endregion
}
