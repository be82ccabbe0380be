/*
 * Tracks the mission run the player has chosen and keeps its progress in the save data. A
 * per-frame sequence waits in eLOAD until the mission database has loaded, then moves to eUPDATE.
 * SelectMissionType builds the stage list for one mission type and cycle. StartMission then sets
 * up the stage picked by the saved index: battle mode, enemy AI statics, stage, bonus points and
 * continue count. ClearMission, FailureMission, EndMission and RetireMission advance or reset the
 * saved progress, and each ends by saving the file. Most static methods go through the singleton
 * and return defaults or do nothing when IsInstance is false.
 */
using SelroZa;
using System.Collections.Generic;

public class MissionManager : ManagerBase<MissionManager>
{
    //---------------------------------------------------------------------------------------------
    // 定数宣言.
    //---------------------------------------------------------------------------------------------
    public const int DEFAULT_PLAYER_LIFE = 3;

    /// <summary>
    /// The numeric values index the save arrays m_aMissionClearCount and m_aClearMissionIndex and
    /// are compared with each database row's type field, so eID_NORMAL (1) and eID_HARD (2) must
    /// keep their positions.
    /// </summary>
    public enum EMISSION_TYPE
    {
        eID_NULL = 0,
        eID_NORMAL,
        eID_HARD,
        eMAX
    }

    public enum EREWARD_TYPE
    {
        eID_NULL = 0,
        eID_SKIN,
        eID_CHARACTER,
        eID_CUBE,

        eMAX
    }

    //---------------------------------------------------------------------------------------------
    // 列挙型宣言.
    //---------------------------------------------------------------------------------------------
    private enum ESEQ_STATE
    {
        eNONE = 0,
        eLOAD,
        eUPDATE,
        eEND,
    }

    //---------------------------------------------------------------------------------------------
    // メンバ変数.
    //---------------------------------------------------------------------------------------------
    MissionInfo m_cCurrentMission;
    /// <summary>
    /// Set by SelectMissionType and put back to eID_NULL by OnEndBattleSceneNotify; StartMission
    /// and ClearMission read it to choose the save slot.
    /// </summary>
    MissionManager.EMISSION_TYPE m_eCurrentMissionType;

    /// <summary>
    /// Holds the stage rows for the current type and cycle, in database order. SelectMissionType
    /// rebuilds it, SelectMission indexes it with the saved stage index, and its count sets the
    /// completion threshold in IsCompleted.
    /// </summary>
    List<MissionInfo> m_lstMissionList = new List<MissionInfo>();

    //---------------------------------------------------------------------------------------------
    // 処理の流れを制御.
    //---------------------------------------------------------------------------------------------
    private UtilSequence<ESEQ_STATE> m_eSeqState = new UtilSequence<ESEQ_STATE>();

    public override EMANAGER_TYPE ManagerType()
    {
        return EMANAGER_TYPE.eMISSION;
    }

    // Use this for initialization
    void Start()
    {
        // Starts the sequence in eLOAD; Update then runs UpdateLoad each frame until the mission
        // database reports loaded.
        m_eSeqState.ChangeSequence(ESEQ_STATE.eLOAD);
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_eSeqState.GetSequence())
        {
            case ESEQ_STATE.eLOAD:
                {
                    UpdateLoad();
                }
                break;
            case ESEQ_STATE.eUPDATE:
                {
                    UpdateExecute();
                }
                break;
            case ESEQ_STATE.eEND:
                {
                    UpdateEnd();
                }
                break;
        }
    }

    //読み込み待ち.
    private void UpdateLoad()
    {
        if (!m_eSeqState.GetSequenceInit())
        {
            // シーケンスの初期化が終わったことを記録
            m_eSeqState.SetSequenceInit(true);
        }

        // Stays in eLOAD and checks every frame until the mission table is loaded; UpdateExecute
        // and UpdateEnd only mark their step as initialised.
        if (DatabaseManager.IsLoaded(EDB_ID.eDB_MISSION))
        {
            m_eSeqState.ChangeSequence(ESEQ_STATE.eUPDATE);
        }
    }

    // 毎フレーム処理.
    private void UpdateExecute()
    {
        if (!m_eSeqState.GetSequenceInit())
        {
            // シーケンスの初期化が終わったことを記録
            m_eSeqState.SetSequenceInit(true);
        }
    }

    //アプリ終了時.
    private void UpdateEnd()
    {
        if (!m_eSeqState.GetSequenceInit())
        {
            // シーケンスの初期化が終わったことを記録
            m_eSeqState.SetSequenceInit(true);
        }
    }

    //選択ミッションを設定する.
    public static void SelectMission(int nIndex)
    {
        if (MissionManager.IsInstance == true)
        {
            // nIndex is not range-checked, so it must lie within the list built by the last
            // SelectMissionType call.
            MissionManager.Instance.m_cCurrentMission = MissionManager.Instance.m_lstMissionList[nIndex];
        }
    }

    //選択ミッションタイプを設定する.
    public static void SelectMissionType(EMISSION_TYPE eType)
    {
        if (MissionManager.IsInstance == true)
        {
            //ミッションタイプを登録する.
            int nMissionType = (int)eType;
            MissionManager.Instance.m_eCurrentMissionType = eType;

            //現在の周回数を取得する.
            int nCycleIndex = GameParam.GetSaveData().m_nMissionStageCycleIndex;
            // A cycle index of 0 means no run is in progress, so a new cycle is chosen; otherwise
            // the saved cycle is reused, so a resumed run keeps the same stage set.
            bool isStart = nCycleIndex == 0;
            if (isStart)
            {
                //周回数を進める.
                nCycleIndex = GameParam.GetSaveData().m_aMissionClearCount[nMissionType] + 1;
                // The cycle follows the clear count until it passes 2, then it is picked at
                // random; Random.Range with int bounds excludes the upper bound, so the result is
                // 1 or 2. For example, 0 clears give cycle 1, 1 clear gives cycle 2, and 2 or more
                // clears give 1 or 2 at random.
                if (nCycleIndex > 2)
                {
                    nCycleIndex = UnityEngine.Random.Range(1, 3);
                }
                GameParam.GetSaveData().m_nMissionStageCycleIndex = nCycleIndex;

            }

            //選択したミッションタイプのリストを作成する.
            MissionManager.Instance.m_lstMissionList.Clear();
            int nMissionDataNum = DatabaseManager.s_cMission.data.Length;
            // Starts at 1, so row 0 of the mission table is never added; a row is kept only when
            // both its type and its cycle match.
            for (int nIndex = 1; nIndex < nMissionDataNum; nIndex++)
            {
                //ミッションの種類が一致するかチェック.
                if (DatabaseManager.s_cMission.data[nIndex].type != nMissionType)
                {
                    continue;
                }

                //周回数が一致するかチェック.
                if (DatabaseManager.s_cMission.data[nIndex].cycle != nCycleIndex)
                {
                    continue;
                }

                //ミッションリストに登録する.
                MissionManager.Instance.m_lstMissionList.Add(DatabaseManager.s_cMission.data[nIndex]);
            }

            // At least one row must match the type and cycle, because the first entry is read
            // without a count check; it stays current until StartMission calls SelectMission.
            MissionManager.Instance.m_cCurrentMission = MissionManager.Instance.m_lstMissionList[0];

        }
    }


    //現在のミッションタイプを取得する.
    public static MissionManager.EMISSION_TYPE GetCurrentMissionType()
    {
        if (MissionManager.IsInstance == true)
        {
            return MissionManager.Instance.m_eCurrentMissionType;
        }

        return MissionManager.EMISSION_TYPE.eID_NULL;
    }

    //現在のミッションリストを取得する.
    public static List<MissionInfo> GetMissionList()
    {
        if (MissionManager.IsInstance == true)
        {
            return MissionManager.Instance.m_lstMissionList;
        }

        return null;
    }

    //現在のミッションを取得する.
    public static MissionInfo GetCurrentMissionInfo()
    {
        if (MissionManager.IsInstance == true)
        {
            return MissionManager.Instance.m_cCurrentMission;
        }

        return null;
    }

    //現在のミッションのステージ数を取得する.
    public static int GetCurrentMissionStageCount()
    {
        // Turns the zero-based saved stage index into a one-based stage number, so index 0 gives
        // 1; it reads only save data and does not need an instance.
        return (GameParam.GetSaveData().m_nSelectMissionIndex + 1);
    }

    //ミッションスタート.
    public static void StartMission()
    {
        if (MissionManager.IsInstance == true)
        {
            //ミッションを初めから遊ぶかチェック.
            bool isStartGame = GameParamUtil.IsNewMissionGame();

            //ミッションを初めから遊ぶかチェック.
            if (isStartGame)
            {
                //プレイヤー補正データを初期化.
                for (int nPlayerIndex = 0; nPlayerIndex < 4; nPlayerIndex++)
                {
                    // On a new run the saved powerups of all four player slots are zeroed, so the
                    // copy into the player params below starts everyone from nothing.
                    GameParam.GetSaveData().m_aItemMoveSpeedPowerupList[nPlayerIndex] = 0;
                    GameParam.GetSaveData().m_aItemPushPowerupList[nPlayerIndex] = 0;
                    GameParam.GetSaveData().m_aItemSuctionPowerupList[nPlayerIndex] = 0;
                }

                //ミッションのタイプ.
                int nMissionType = (int)MissionManager.Instance.m_eCurrentMissionType;

                //ミッションのクリア情報を初期化.
                GameParam.GetSaveData().m_aClearMissionIndex[nMissionType] = -1;

                // The -1 set above means no stage of this type is cleared yet. The continue
                // allowance comes from the value table: normal uses its own entry, and any other
                // type, hard included, uses the hard entry.
                switch (MissionManager.Instance.m_eCurrentMissionType)
                {
                    case MissionManager.EMISSION_TYPE.eID_NORMAL:
                        GameParam.GetSaveData().m_nRemainContinueCount = ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.MISSION_NORMAL_CONTINUE_COUNT);
                        break;
                    default:
                        GameParam.GetSaveData().m_nRemainContinueCount = ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.MISSION_HARD_CONTINUE_COUNT);
                        break;
                }

            }

            // Applied on every start, whether or not it is a new run.
            GameParam.SetPlayerMaxHpStock(MissionManager.DEFAULT_PLAYER_LIFE);

            for (int nPlayerIndex = 0; nPlayerIndex < 4; nPlayerIndex++)
            {
                PlayerGameParam cPlayerParam = GameParam.GetPlayerParam((ECHARACTER_NO)nPlayerIndex);

                // Copies the saved powerups into each slot's player params, so bonuses stored by
                // ClearMission after earlier stages carry into this one.
                cPlayerParam.m_nItemMoveSpeedPowerup = GameParam.GetSaveData().m_aItemMoveSpeedPowerupList[nPlayerIndex];
                cPlayerParam.m_nItemPushPowerup = GameParam.GetSaveData().m_aItemPushPowerupList[nPlayerIndex];
                cPlayerParam.m_nItemSuctionPowerup = GameParam.GetSaveData().m_aItemSuctionPowerupList[nPlayerIndex];
            }

            //選択中のミッションを適用.
            SelectMission(GameParam.GetSaveData().m_nSelectMissionIndex);

            //バトルモードを設定.
            GameParam.SetBattleMode((EBATTLE_MODE)MissionManager.Instance.m_cCurrentMission.mode);

            //敵を生成する.
            {
                //使用するAI番号
                long nAI_Number = MissionManager.Instance.m_cCurrentMission.chara_ai;
                //敵表示モード取得
                int nEnemyMode = MissionManager.Instance.m_cCurrentMission.npc_mode;
                //表示する場合はどの敵を出すか
                long[] a_nEnemyNumbers = MissionManager.Instance.m_cCurrentMission.npc_number;
                // The stage chosen by SelectMission above supplies the AI hash, the enemy display
                // mode and the enemy numbers, which are handed to AIManager through static fields.
                AIManager.s_aNPC_Numbers = a_nEnemyNumbers;
                AIManager.s_nCurrentNPC_Mode = nEnemyMode;
                AIManager.s_nCurrentUsedAIHash = nAI_Number;
            }

            //ステージの設定.
            StageManager.SetStage(MissionManager.Instance.m_cCurrentMission.stage);

            //ボーナス報酬の設定
            GameParam.GetGlobalGameParam().m_nBonusJunkPoint = MissionManager.Instance.m_cCurrentMission.reward_point;

            //前回のミッションをクリアしていなければ残りのコンティニュー回数を減らす.
            if ((GameParam.GetSaveData().m_bExistsMissionBattleData == true) && (GameParam.GetSaveData().m_bClearMission == false))
            {
                // The flags tested here are left from the previous StartMission and its outcome,
                // so this test must run before they are reset below. A stage that was started but
                // not cleared costs one continue, for example a retry after FailureMission
                // returned early with continues left.
                GameParam.GetSaveData().m_nRemainContinueCount--;
            }

            //ミッションクリアフラグを初期化.
            GameParam.GetSaveData().m_bClearMission = false;
            // Marks a stage as in progress. ClearMission sets the clear flag and the reset paths
            // clear this one, and together they decide whether the next start spends a continue.
            GameParam.GetSaveData().m_bExistsMissionBattleData = true;

            //セーブファイル上書き.
            ScrapDollFileSystem.Save();
        }
    }

    //バトルシーンの終了時.
    public override void OnEndBattleSceneNotify()
    {
        // Afterwards GetCurrentMissionType returns eID_NULL, so ClearMission, which uses the
        // current type as a save index and for IsCompleted, must run before this notification.
        MissionManager.Instance.m_cCurrentMission = null;
        MissionManager.Instance.m_eCurrentMissionType = MissionManager.EMISSION_TYPE.eID_NULL;
    }

    //ミッションをクリアしました.
    public static void ClearMission()
    {
        // Records the selected stage as the highest cleared for this type, then either finishes
        // the run or moves on to the next stage.
        if (MissionManager.IsInstance == false) return;

        //現在のミッションタイプ.
        int nMissionType = (int)MissionManager.Instance.m_eCurrentMissionType;

        //ミッションのクリア情報を更新.
        GameParam.GetSaveData().m_aClearMissionIndex[nMissionType] = GameParam.GetSaveData().m_nSelectMissionIndex;
        GameParam.GetSaveData().m_bClearMission = true;

        //クリアしたかチェック.
        if (MissionManager.IsCompleted(MissionManager.GetCurrentMissionType()))
        {
            //ミッションの進行状況を初期化.
            GameParam.GetSaveData().m_bExistsMissionBattleData = false;
            // Setting the cycle back to 0 makes the next SelectMissionType choose a fresh cycle
            // from the updated clear count.
            GameParam.GetSaveData().m_nSelectMissionIndex = 0;
            GameParam.GetSaveData().m_nMissionStageCycleIndex = 0;

            //ローカル参加者数を調べる.
            int nLocalPlayerNum = 0;
            // Counts the slots not in CPU mode across the four player slots while resetting each
            // slot's powerup data.
            for (int nPlayerIndex = 0; nPlayerIndex < 4; nPlayerIndex++)
            {
                //プレイヤー補正データを初期化.
                GameParamUtil.InitPlayerPowerupItemData((ECHARACTER_NO)nPlayerIndex);

                //プレイヤーの種類をチェック.
                if (PlayerManager.IsCpuMode((ECHARACTER_NO)nPlayerIndex) == false)
                {
                    nLocalPlayerNum++;
                }
            }

            //クリアした回数を増やす.
            GameParam.GetSaveData().m_aMissionClearCount[nMissionType]++;

            //ミッションがハードであれば連続クリア回数を増加.
            if ((MissionManager.EMISSION_TYPE.eID_HARD == MissionManager.Instance.m_eCurrentMissionType) && (nLocalPlayerNum == 1))
            {
                // The one-person hard count rises only when exactly one local player finished a
                // hard run.
                GameParam.GetSaveData().m_nMissionHardOnePersonClearCount++;
            }
        }
        else
        {
            //次のステージに移動.
            GameParam.GetSaveData().m_nSelectMissionIndex++;
        }

        //パワーアップアイテム情報を登録.
        for (int nPlayerIndex = 0; nPlayerIndex < 4; nPlayerIndex++)
        {
            // Runs on both branches and writes this stage's powerups to the save so the next
            // StartMission restores them; on completion the values are whatever
            // InitPlayerPowerupItemData left in the params.
            PlayerGameParam cPlayerParam = GameParam.GetPlayerParam((ECHARACTER_NO)nPlayerIndex);

            GameParam.GetSaveData().m_aItemMoveSpeedPowerupList[nPlayerIndex] = cPlayerParam.m_nItemMoveSpeedPowerup;
            GameParam.GetSaveData().m_aItemPushPowerupList[nPlayerIndex] = cPlayerParam.m_nItemPushPowerup;
            GameParam.GetSaveData().m_aItemSuctionPowerupList[nPlayerIndex] = cPlayerParam.m_nItemSuctionPowerup;
        }

        //セーブファイル上書き.
        ScrapDollFileSystem.Save();
    }

    //ミッションに失敗しました.
    public static void FailureMission()
    {
        // With continues left the progress is kept, so a later StartMission replays the same stage
        // and spends a continue; only at zero is the run reset.
        if (MissionManager.IsInstance == false) return;

        //コンティニュー出来るか.
        if (MissionManager.GetRemainContinueCount() > 0) return;

        //ジャンクポイント獲得数を初期化.
        GameParam.GetGlobalGameParam().m_nBonusJunkPoint = 0;

        //ミッションの進行状況を初期化.
        GameParam.GetSaveData().m_bExistsMissionBattleData = false;
        GameParam.GetSaveData().m_nSelectMissionIndex = 0;
        GameParam.GetSaveData().m_bClearMission = false;
        GameParam.GetSaveData().m_nMissionStageCycleIndex = 0;

        //セーブファイル上書き.
        ScrapDollFileSystem.Save();
    }

    //ミッションが最後まで行いました.
    public static void EndMission()
    {
        // EndMission and RetireMission do the same reset and also zero the continue count; unlike
        // FailureMission, they do not check for remaining continues.
        if (MissionManager.IsInstance == false) return;

        //ジャンクポイント獲得数を初期化.
        GameParam.GetGlobalGameParam().m_nBonusJunkPoint = 0;

        //ミッションの残りコンティニュー回数を初期化.
        GameParam.GetSaveData().m_bExistsMissionBattleData = false;
        GameParam.GetSaveData().m_nSelectMissionIndex = 0;
        GameParam.GetSaveData().m_nRemainContinueCount = 0;
        GameParam.GetSaveData().m_bClearMission = false;
        GameParam.GetSaveData().m_nMissionStageCycleIndex = 0;

        //セーブファイル上書き.
        ScrapDollFileSystem.Save();
    }

    //ミッションをリタイアしました.
    public static void RetireMission()
    {
        if (MissionManager.IsInstance == false) return;

        //ジャンクポイント獲得数を初期化.
        GameParam.GetGlobalGameParam().m_nBonusJunkPoint = 0;

        //ミッションの残りコンティニュー回数を初期化.
        GameParam.GetSaveData().m_bExistsMissionBattleData = false;
        GameParam.GetSaveData().m_nSelectMissionIndex = 0;
        GameParam.GetSaveData().m_nRemainContinueCount = 0;
        GameParam.GetSaveData().m_bClearMission = false;
        GameParam.GetSaveData().m_nMissionStageCycleIndex = 0;

        //セーブファイル上書き.
        ScrapDollFileSystem.Save();
    }

    //ミッションをクリアしたかチェック.
    public static bool IsClearMission()
    {
        if (MissionManager.IsInstance == true)
        {
            return GameParam.GetSaveData().m_bClearMission;
        }

        return false;
    }

    //すべてのミッションをクリアしたかチェック.
    public static bool IsAllCompleted()
    {
        //ミッションノーマルをクリアしたか.
        {
            // True only when both normal and hard have each been fully cleared at least once;
            // ClearMission raises these counts in its completion branch.
            int nMissionType = (int)MissionManager.EMISSION_TYPE.eID_NORMAL;
            int nClearCount = GameParam.GetSaveData().m_aMissionClearCount[nMissionType];

            if (nClearCount == 0) return false;
        }

        //ミッションハードをクリアしたか.
        {
            int nMissionType = (int)MissionManager.EMISSION_TYPE.eID_HARD;
            int nClearCount = GameParam.GetSaveData().m_aMissionClearCount[nMissionType];

            if (nClearCount == 0) return false;
        }

        return true;
    }

    //指定したミッションはクリアしたかチェック.
    public static bool IsCompleted(MissionManager.EMISSION_TYPE eType)
    {
        //現在のクリア位置.
        int nMissionType = 0;
        int nClearMissionIndex = 0;

        //現在のクリアインデックスを取得.
        {
            nMissionType = (int)eType;
            // Uses Instance without an IsInstance check, and the threshold comes from the list
            // built by the last SelectMissionType call, whatever type is passed in.
            nClearMissionIndex = GameParam.GetSaveData().m_aClearMissionIndex[nMissionType];
        }

        //クリアしたかチェック.
        if (nClearMissionIndex >= (MissionManager.Instance.m_lstMissionList.Count - 1))
        {
            // The last list index counts as the final stage. With 5 stages, a clear index of 4
            // returns true, while the -1 set at the start of a run returns false unless the list
            // is empty.
            return true;
        }

        return false;
    }

    //指定したミッションのクリア回数を取得.
    public static int GetClearCount(MissionManager.EMISSION_TYPE eType)
    {
        int nMissionType = (int)eType;

        return GameParam.GetSaveData().m_aMissionClearCount[nMissionType];
    }

    //ボスバトルであるかチェック.
    public static bool IsBossBattle()
    {
        return (GameParam.GetBattleMode() == EBATTLE_MODE.eBOSS);
    }

    // 敵を生成するかチェック
    public static bool IsCreateEnemy(int nIndex)
    {
        // プレイヤー（敵以外）の参加人数
        int nJoinPlayerNum = PlayerManager.GetJoinNum();

        // 敵の参加可能数の最小値、最大値
        int nMinCount = MissionManager.Instance.m_cCurrentMission.min_enemy_count;
        // Decides whether enemy slot nIndex is filled. Slots up to min_enemy_count always appear
        // and slots above max_enemy_count never do. In between, the limit grows by one for each
        // joined player beyond the first, capped at max minus min. Uses Instance without an
        // IsInstance check.
        int nMaxCount = MissionManager.Instance.m_cCurrentMission.max_enemy_count;

        // 最大参加可能数は最小参加可能数{ 参加人数-1 }の間かどうか調べる
        // 参加人数から自身以外を引く
        int nCheckEnemyNum = nMaxCount - nMinCount;

        // 最大参加可能数を超えたら生成しない
        if (nMaxCount < nIndex)
        {
            return false;
        }

        // 最小参加可能数以内なら生成する
        if (nMinCount >= nIndex)
        {
            return true;
        }

        // 最大値と最小値の人数が同じなら下を通らない
        if (nCheckEnemyNum != 0)
        {
            // 最大人数から人間以外を引く
            if (nJoinPlayerNum - 1 < nCheckEnemyNum)
            {
                // Example: with min 1, max 3 and two joined players, extra is min(1, 2) = 1, so
                // the limit is 2 and slot 2 appears but slot 3 does not. With four joined players,
                // extra is min(3, 2) = 2 and slot 3 appears.
                nMinCount += nJoinPlayerNum - 1;
            }
            else
            {
                nMinCount += nCheckEnemyNum;
            }

            if (nMinCount >= nIndex)
            {
                return true;
            }
        }

        return false;
    }

    //残りのコンティニュー回数を取得.
    public static int GetRemainContinueCount()
    {
        return GameParam.GetSaveData().m_nRemainContinueCount;
    }

    //ミッションの制限時間のインデックスを取得.
    public static int GetCurrentMissionLimiteTimeIndex()
    {
        // Maps the current mission's battle time to an index: 60 gives 0, 120 gives 1, 180 gives
        // 2, and any other value falls back to 0. A current mission must exist, since the result
        // of GetCurrentMissionInfo is dereferenced.
        switch (GetCurrentMissionInfo().battle_time)
        {
            case 180:
                return 2;
            case 120:
                return 1;
            case 60:
                return 0;
        }

        return 0;
    }
}
