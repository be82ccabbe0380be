/*
 * Runs one battle as a state machine kept in m_eState, which Update reads each frame to call the
 * handler for the current state. Static calls from outside move the singleton instance through the
 * stages: StartLoad, then StartBattle, then the start announcement, the fight, and a result or
 * retire state. EndBattle and RestartBattle tear a battle down. During the fight the manager
 * counts down the time, fires half-time and fever, and runs random stage events. It also tracks
 * the point leaders for vibration, updates the junk-steal territory advantage, and watches for
 * pause requests and lost gamepads. Survival battles end through a hit stop requested from
 * outside, and a sudden-death list records who carries on into a restarted battle. Most static
 * getters return neutral values when no instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Video;
using UnityEngine.EventSystems;

using System;
using System.Collections.Generic;

//----------------------------------------
/// <summary>
/// バトルマネージャー
/// </summary>
public class BattleManager : ManagerBase<BattleManager>
{
    //------------
    public enum ESEQ_STATE
    {
        /// <summary>
        /// Update only has handlers for eLOAD, eANNOUNCE_UPDATE, eBATTLE_UPDATE,
        /// eBATTLE_LAST_HITSTOP, eBATTLE_PAUSE and eCONTROLLER_DISCONNECT. In the other states the
        /// manager does nothing each frame and waits for an outside call to change the sequence.
        /// </summary>
        eNONE = 0,
        eLOAD,
        /// <summary>
        /// Reached after loading, after a restart from the pause menu, from RestartBattle or from
        /// SetBattleWaitState; only StartBattle moves on from here.
        /// </summary>
        eBATTLE_WAIT,   // バトル開始待機
        eANNOUNCE_UPDATE,
        eBATTLE_UPDATE,
        eBATTLE_PAUSE,   // バトルポーズ中

        /// <summary>
        /// Entered from StartSurvivalLastHitStop while fighting; left through FinishBattle once
        /// HitStopController reports that the hit stop has ended.
        /// </summary>
        eBATTLE_LAST_HITSTOP, // サバイバル終了直前のヒットストップ中

        /// <summary>
        /// IsEndBattle treats this state and eRETIRE as ended; RestartBattle or SetBattleWaitState
        /// take the sequence out of them again.
        /// </summary>
        eRESULT,
        eRETIRE,

        /// <summary>
        /// Time scale is held at 0 in this state until at least one controller counts as connected
        /// again.
        /// </summary>
        eCONTROLLER_DISCONNECT, // コントローラー接続を外した際のUpdate
    }

    // 特殊エネミー生成ステート
    public enum EEVENT_TYPE {
        /// <summary>
        /// eNONE is -1 so that the lottery's int result can be cast directly: 0 becomes
        /// eJUNK_METEOR, 1 eRECYCLE_WHALE and 2 eEVENT_CHARACTER.
        /// </summary>
        eNONE = -1,
        eJUNK_METEOR,
        eRECYCLE_WHALE,
        eEVENT_CHARACTER,
    }

    /// <summary>
    /// Sizes m_aConnectDatas, which SetConnenctType indexes by the player number cast to int.
    /// </summary>
    public const int PLAYER_MAX_JOIN_COUNT = 4;
    //-------------------------------------
    private class SuddenDeathPlayerData {
        /// <summary>
        /// Snapshot of one alive player taken by SetSuddenDeathPlayer_Inner, looked up by player
        /// number in GetSuddenDeathPlayerLife and GetSuddenDeathPlayerResultParam.
        /// </summary>
        public ECHARACTER_NO        m_ePlayerNo;
        /// <summary>
        /// 1 if the player still had HP stock when sudden death was set up, otherwise 0; no other
        /// value is ever stored.
        /// </summary>
        public int                  m_nRestLife;
        public BattleResultPlayerGameParam m_cResultParam;
    }
    /// <summary>
    /// Per-player connection setting written by SetConnenctType; m_eType is eCPU for an NPC and
    /// ePLAYER otherwise.
    /// </summary>
    private class ConnectData {
        public PlayerGameParam.EMODE_TYPE m_eType;
        public bool m_bChangeMode;
    }
    /// <summary>
    /// Drives the start announcement: StartBattle begins it, UpdateBattleAnnounce polls IsEnd, and
    /// EndBattle and RestartBattle reset it.
    /// </summary>
    [SerializeField]
    private BattleStartController m_cBattleStartController;
    /// <summary>
    /// Template instantiated under the player character root each time the eEVENT_CHARACTER event
    /// fires; RestartBattle ends and destroys every copy.
    /// </summary>
    [SerializeField]
    private GameObject m_cEventCharacterObject;
    //------------
    [SerializeField]
    private Transform m_cObjectRoot;
    //-----------------
    private float m_fCurrentTime;
    /// <summary>
    /// Set once the remaining time reaches the stage's fever start time, or at once in sudden
    /// death. While it is set, UpdateBattle stops testing the threshold and instead watches for the
    /// fever warning UI, so the fever entry runs only once per battle.
    /// </summary>
    private bool m_bFerverTime;
    /// <summary>
    /// Follows the pause notifications rather than the state machine; IsPause returns it.
    /// </summary>
    private bool m_bPause;
    /// <summary>
    /// True only when SetSuddenDeathPlayer_Inner found at least two alive players with HP stock.
    /// Finishing, retiring, restarting from the pause menu and CancelSuddenDeath all clear it.
    /// </summary>
    private bool m_bSuddenDeath;
    //-----------------
    private float m_fStartEventTime;
    /// <summary>
    /// True once the current event has fired or when no event is due, as when the stage's first
    /// threshold is negative or the battle is in sudden death.
    /// </summary>
    private bool m_bEventPlayed;
    /// <summary>
    /// Set when the second-event lottery succeeds, so the second firing reuses m_eEventType without
    /// a new draw and cannot chain a third.
    /// </summary>
    private bool m_bEventSecondTime;
    /// <summary>
    /// Latched once per battle by UpdateBattle; only RestartBattle clears this flag and
    /// m_bIsOneMinute.
    /// </summary>
    private bool m_bIsHalfTime;
    private bool m_bIsOneMinute;
    //-----------------
    // ここからステートで記録を甘え変化させるもの
    private UtilSequence<ESEQ_STATE> m_eState  = new UtilSequence<ESEQ_STATE>();
    /// <summary>
    /// Stage recorded when loading began. RestartBattle sets it again as the stage unless sudden
    /// death picks a map, and EndBattle resets it to eID_NULL.
    /// </summary>
    private Stage.ESTAGE_ID m_eCurrentStageID;
    //-------------------------
    private List<Character>         m_lstMostPointCharacters = new List<Character>();
    /// <summary>
    /// Previous frame's leaders, compared by m_nUuID so that only players who newly took the lead
    /// get a rank-change vibration.
    /// </summary>
    private List<Character>         m_lstOldMostPointCharacters = new List<Character>();
    /// <summary>
    /// Filled only by FinishBattle and RetireBattle, from BattleUtility.GetMostPointTeamID, for use
    /// by the result.
    /// </summary>
    private List<GameDefine.ETEAM_TYPE>    m_lstMostPointTeamID = new List<GameDefine.ETEAM_TYPE>();
    /// <summary>
    /// eMAX means no survival winner is decided yet; SetSuddenDeathPlayer_Inner only examines the
    /// survivors while it is still eMAX.
    /// </summary>
    private GameDefine.ETEAM_TYPE m_eSurvivalVictoryTeamID = GameDefine.ETEAM_TYPE.eMAX;
    /// <summary>
    /// Entries are added only by SetSuddenDeathPlayer_Inner; every finish, retire, cancel and pause
    /// restart empties the list.
    /// </summary>
    private List<SuddenDeathPlayerData> m_lstSuddenDeathPlayerList = new List<SuddenDeathPlayerData>();
    //-------------------------
    private EEVENT_TYPE m_eEventType = EEVENT_TYPE.eNONE;
    /// <summary>
    /// Set by SetupBattleMap only when a BattleMapObject is found, so it keeps its previous value
    /// otherwise.
    /// </summary>
    private BattleMapObject         m_cBattleMapObject;
    /// <summary>
    /// Starts with two empty slots, but StartBattle replaces it with every RecycleWhale found in
    /// the scene, so its length follows the scene; the IsEventPlaying checks query only index 0.
    /// </summary>
    private RecycleWhale[]          m_acRecycleWhaleList = new RecycleWhale[ 2 ];
    /// <summary>
    /// Event characters spawned this battle, kept so that RestartBattle can end and destroy them.
    /// </summary>
    private List<EventCharacter>    m_lstEventCharacters = new List<EventCharacter>();
    //-------------------------
    // ジャンクスティール用
    private int                     m_nTerritoryAdvantageEffectHandle = -1;
    // 現在の有利になっているチームID
    private GameDefine.ETEAM_TYPE      m_eJunkSteamAdvantageTeamID = GameDefine.ETEAM_TYPE.eMAX;
    //-------------------------
    private ConnectData[]           m_aConnectDatas = new ConnectData[ PLAYER_MAX_JOIN_COUNT ];
    //-------------------------------------------------------
    /// <summary>
    /// マネージャータイプ取得
    /// </summary>
    public override EMANAGER_TYPE   ManagerType() { return EMANAGER_TYPE.eBATTLE;}
    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        // サウンドバトルロード中はバトルメインの更新を行わない
        switch( m_eState.GetSequence() ) {
        // Only these states have per-frame work, so in any state missing from this switch Update
        // returns at once.
        case ESEQ_STATE.eLOAD:
            UpdateLoad();
            break;
        // バトルアナウンス中
        case ESEQ_STATE.eANNOUNCE_UPDATE:
            UpdateBattleAnnounce();
            break;
        case ESEQ_STATE.eBATTLE_UPDATE:
            UpdateBattle();
            break;
        case ESEQ_STATE.eBATTLE_LAST_HITSTOP:
            UpdateSurvivalLastHitStop();
            break;
        // バトル中ポーズシーケンス
        case ESEQ_STATE.eBATTLE_PAUSE:
            UpdateBattlePause();
            break;
        case ESEQ_STATE.eCONTROLLER_DISCONNECT:
            UpdateControllerDisconnect();
            break;
        }
    }
    //---------------------------------
    /// <summary>
    /// ロード待機中更新
    /// </summary>
    private void UpdateLoad() {
        // When eLOAD is entered with the init flag unset, the first frame only sets the flag and
        // the next frame moves on, so loading spends at least two frames here.
        if (!m_eState.GetSequenceInit()) {
            m_eState.SetSequenceInit(true);
            return;
        }
        // eBATTLE_WAIT has no handler; the battle stays there until StartBattle is called, and
        // CanStartBattle reports whether the stage and BGM are ready for that.
        m_eState.ChangeSequence(ESEQ_STATE.eBATTLE_WAIT);
    }
    //---------------------------------
    /// <summary>
    /// バトル開始演出Update
    /// </summary>
    private void UpdateBattleAnnounce()
    {
        // StartBattleFight switches the sequence to eBATTLE_UPDATE, so this polling stops on the
        // frame the announcement ends.
        if( m_cBattleStartController.IsEnd() )
        {
            StartBattleFight();
            return;
        }
    }
    //---------------------------------
    /// <summary>
    /// バトル中Update
    /// </summary>
    private void UpdateBattle()
    {
        // The first frame in the fight state only sets the init flag; the timer, events and pause
        // checks start on the next frame.
        if( !m_eState.GetSequenceInit() )
        {
            m_eState.SetSequenceInit( true );
            return;
        }

        // ボス戦は残り時間制限なし
        if(!MissionManager.IsBossBattle() && !ScrapRushManager.IsRushMode())
        {
            // バトル中の最大時間
            m_fCurrentTime -= GlobalParam.s_DeltaTime;
            // At zero the timer is clamped. Outside sudden death the battle ends here. In sudden
            // death the frame goes on with the timer held at 0, although point mode still finishes
            // below on the same condition.
            if( m_fCurrentTime <= 0.0f )
            {
                m_fCurrentTime = 0.0f;
                if( !IsSuddenDeath() )
                {
                    FinishBattle();
                    return;
                }
            }
            if (!m_bIsHalfTime) {
                // Half of the time limit using integer division: a limit of 180 gives 90, and 175
                // gives 87, so half time fires when the float timer reaches 87.0.
                int halfTimeLimite = GameParam.GetBattleRuleParam(GameParam.GetBattleMode()).m_nLimiteTime / 2;
                if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION )
                {
                    // In missions the mission's battle_time replaces the rule limit, halved the
                    // same way.
                    halfTimeLimite = MissionManager.GetCurrentMissionInfo().battle_time / 2;
                }

                if (m_fCurrentTime <= halfTimeLimite) {
                    GameSystemManager.OnHalfTimeNotify();
                    m_bIsHalfTime = true;
                }
            }
            // Latched the first time the remaining time is 60 seconds or less; IsOneMinute reports
            // it.
            if(!m_bIsOneMinute && m_fCurrentTime <= 60.0f) {
                m_bIsOneMinute = true;
            }
            if ( !m_bFerverTime ) {
                // Index into the stage's fever_start_time table: the rule's UI time-limit index by
                // default, the mission's own index in missions, and a fixed 1 in the tutorial.
                int index = GameParam.GetBattleRuleParam(GameParam.GetBattleMode()).m_nUILimiteTimeIndex;
                if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION ) {
                    index = MissionManager.GetCurrentMissionLimiteTimeIndex();
                } else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL) {
                    index = 1;
                }
                float feverTime = StageManager.GetCurrentStage().fever_start_time[index];
                // Entering fever freezes the game: BGM and SE pause, time scale becomes 0 and
                // input switches to UI while the warning is open. The return skips the pause and
                // event checks for this frame.
                if (m_fCurrentTime <= feverTime) {
                    m_bFerverTime = true;
                    GameSystemManager.OnBattleFerverTimeNotify();
                    // サウンドの停止
                    SoundManager.PauseBGM(-1);
                    SoundManager.PauseSE(-1);
                    Time.timeScale = 0.0f;
                    ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
                    // フィーバーUI表示
                    UIUtility.Open(UI.EUI_PARTS_ID.eID_BATTLE_TIME_WARNING);
                    return;
                }
            } else
            // フィーバー時の処理終了
            if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eID_BATTLE_TIME_WARNING)) {
                
                // サウンドの再生
                SoundManager.ResumeBGM(-1);
                SoundManager.ResumeSE(-1);

                // フィーバーBGMへ
                SoundManager.PlayBGM(SoundLabel.EBGMID.eID_SND_BGM_BATTLE_BGM_001, 0.0f, 0.0f, true, false);
                // フィーバーUI閉じる
                PlayerManager.OnFerverUIEndCallback();
                EnemyManager.OnFerverUIEndCallback();
                // Reverses what fever entry set, restoring time scale 1 and action input, before
                // the warning UI is closed, so this branch runs once per fever.
                Time.timeScale = 1.0f;
                ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
                UIUtility.Close(UI.EUI_PARTS_ID.eID_BATTLE_TIME_WARNING);
            }

            // The UI shows whole seconds by truncation, so 59.9 remaining displays as 59.
            UIUtility.SetBattleTime((int)m_fCurrentTime);
        }

        // Pause and reconnect checks are skipped in the tutorial, and in rush mode while the
        // special-move description dialog is open.
        bool connectCheckEnable = true;
        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL )
        {
            connectCheckEnable = false;
        } else
        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE )
        {
            if(ScrapRushManager.IsOpenHissatsuDescriptionDialog())
            {
                connectCheckEnable = false;
            }
        }
        if( connectCheckEnable )
        {
            // Each pad index from 0 up to the player count becomes the current operator in turn,
            // so the pause and connection queries below read that pad; the first pad that reports
            // a request pauses the battle.
            for( int i = 0; i < PlayerManager.GetPlayerCount(); i++ )
            {
                GamepadInput.GamePad.Index inputNo = ( GamepadInput.GamePad.Index )i;
                ScrapDollInputManager.SetGamePadOperatorIndex( inputNo );

                // A pause button press, a change in the connected-controller count or the Steam
                // pause flag all lead to the same pause entry.
                if( ScrapDollInputManager.IsPauseButton() || ScrapDollInputManager.IsConnectingCountChange() || SteamManager.GetPauseFlag() )
                {
                    // ポーズ更新に変更
                    Time.timeScale = 0.0f;
                    UIUtility.OpenPauseScreen();
                    ScrapDollInputManager.ResetConnectingCount();
                    ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eUI );
                    // The state changes before sound is paused and listeners are notified, and the
                    // return stops the rest of this frame's battle updates.
                    m_eState.ChangeSequence( ESEQ_STATE.eBATTLE_PAUSE );
                    // サウンドの一時停止
                    SoundManager.PauseBGM( -1 );
                    SoundManager.PauseSE( -1 );
                    SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL, 0.0f);
                    GameSystemManager.OnBattlePauseNotify();
                    return;
                }
            }
        }

        // 時間切れ
        if( GetBattleMode() == EBATTLE_MODE.ePOINT )
        {
            // Reached even in sudden death, so point battles end when the timer is at 0 whatever
            // the sudden-death flag says.
            if( m_fCurrentTime <= 0.0f )
            {
                FinishBattle();
                return;
            }

            // ジャンクポイントのランキングによるヴァイブレーション
            {
                // Recomputes the junk point ranking, then refills m_lstMostPointCharacters with
                // the current leaders.
                BattleUtility.UpdateCalcJunkPointRank();
                BattleUtility.GetMostPointCharacter( ref m_lstMostPointCharacters );
                // 前回のキャラクターと違ういたらVib
                for( int i = 0; i < m_lstMostPointCharacters.Count; ++i )
                {
                    // A leader counts as new when no character in the previous list has the same
                    // m_nUuID. For example, leaders {A, B} after {B} vibrate only A's pad, and
                    // only if A is not CPU-controlled.
                    bool bDifferntChara = true;
                    for( int j = 0; j < m_lstOldMostPointCharacters.Count; ++j )
                    {
                        if( m_lstMostPointCharacters[ i ].m_nUuID == m_lstOldMostPointCharacters[ j ].m_nUuID ) {
                            bDifferntChara = false;
                            break;
                        }
                    }
                    if( bDifferntChara && !PlayerManager.IsCpuMode( m_lstMostPointCharacters[ i ].m_ePlayerNo ) ) {
                        VibrationManager.EasyPlayVibration( InputVib.EVIBRATION_ID.eID_RANK_CHANGE, m_lstMostPointCharacters[ i ].m_eGamePadIndex, true );
                    }
                }
                // The previous list is rebuilt by copying entries, not by sharing the reference,
                // so the two lists stay separate objects for the next frame's comparison.
                m_lstOldMostPointCharacters.Clear();
                for( int i = 0; i < m_lstMostPointCharacters.Count; ++i ) {
                    m_lstOldMostPointCharacters.Add( m_lstMostPointCharacters[ i ] );
                }
            }
        }

        if( GetBattleMode() == EBATTLE_MODE.eSURVIVAL )
        {
        }

        // Junk steal re-evaluates the territory advantage on every fight frame.
        if( GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL )
        {
            UpdateJunkSteal();
        }

        // The event fires on the first frame the timer is at or below m_fStartEventTime; with a
        // threshold of 90 it fires as soon as 90.0 or less remains.
        if( !m_bEventPlayed )
        {
            // 特殊イベント再生
            if( m_fCurrentTime <= m_fStartEventTime )
            {
                // 2回目ならルーレットしないで決定
                if (!m_bEventSecondTime) {
                    // イベントを振り分け
                    int[] rate = StageManager.GetCurrentStage().event_appear_rate;
                    // Draws an event from the stage's event_appear_rate table; only the first
                    // firing draws, and a second firing keeps the earlier type.
                    int lottery = GameParamUtil.Lottery(ref rate);
                    m_eEventType = (EEVENT_TYPE)lottery;
                }

                // A whale event starts every whale in the array, a meteor event is handed to
                // TileManager, and a character event spawns a new event character.
                switch (m_eEventType) {
                    case EEVENT_TYPE.eJUNK_METEOR:
                        TileManager.StartEventJunkMeteor();
                        break;
                    case EEVENT_TYPE.eRECYCLE_WHALE:
                        for( int i = 0; i < m_acRecycleWhaleList.Length; ++i )
                        {
                            m_acRecycleWhaleList[ i ].StartEvent();
                        }
                        break;
                    case EEVENT_TYPE.eEVENT_CHARACTER:
                        // Spawned under the player character root at a fixed local position, and
                        // recorded so that RestartBattle can end and destroy it.
                        GameObject eventCharacter = Instantiate<GameObject>(m_cEventCharacterObject, PlayerManager.GetCharacterRoot());
                        EventCharacter cc = eventCharacter.GetComponent<EventCharacter>();
                        cc.transform.localPosition = new Vector3(6, 7, 12.5f);
                        cc.StartEvent();
                        m_lstEventCharacters.Add(cc);
                        break;
                    // An unknown type returns without marking the event played, so the same check
                    // runs again next frame.
                    default:
                        return;
                }
                // Marked played before the second-event lottery, which may clear the flag again.
                m_bEventPlayed = true;
                UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_BONUS_TIME_NOTICE);

                // 2回目に突入するかルーレット
                if (!m_bEventSecondTime) {
                    // The second threshold comes from event_start_time_01, indexed by the rule's
                    // index or by the mission's index in missions; this choice has no tutorial
                    // override.
                    int index = GameParam.GetBattleRuleParam(GameParam.GetBattleMode()).m_nUILimiteTimeIndex;
                    if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION) {
                        index = MissionManager.GetCurrentMissionLimiteTimeIndex();
                    }
                    m_fStartEventTime = StageManager.GetCurrentStage().event_start_time_01[ index ];
                    // A second event needs a positive threshold and a successful second-event
                    // lottery. m_bEventPlayed is then cleared so the check above runs again
                    // against the new threshold. Because m_bEventSecondTime is now set, at most
                    // two events fire per battle.
                    if (m_fStartEventTime > 0.0f) {
                        bool secondEvent = GameParamUtil.Lottery(StageManager.GetCurrentStage().event_second_rate);
                        if (secondEvent) {
                            m_bEventPlayed = false;
                            m_bEventSecondTime = true;
                        }

                    }
                }
            }
        }

        // Only alive human players are checked for a lost gamepad; empty slots, dead characters
        // and CPUs are skipped, and in survival so are players with no HP stock left.
        PlayerManager.PlayerCharacterData[] playerCharacterDatas = PlayerManager.GetCharacters();
        for( int i = 0; i < playerCharacterDatas.Length; ++i )
        {
            if( playerCharacterDatas[ i ].m_bNullCharacter ) continue;
            if( !playerCharacterDatas[ i ].m_bIsAlive ) continue;

            if( !playerCharacterDatas[ i ].m_bCpu )
            {
                // サバイバルのHPストック０はチェック外し
                if( GetBattleMode() == EBATTLE_MODE.eSURVIVAL && playerCharacterDatas[ i ].m_cCharacter.IsNotHpStock() ) {
                    continue;
                }
                // 切断されたら接続待機モードへ
                if( !ScrapDollInputManager.EasyGetPadEnable( playerCharacterDatas[ i ].m_eGamePadIndex ) )
                {
                    // One missing pad is enough to stop the loop and move the whole battle into
                    // the reconnect wait.
                    m_eState.ChangeSequence( ESEQ_STATE.eCONTROLLER_DISCONNECT );
                    break;
                }
            }
        }
    }
    /// <summary>
    /// ジャンクスティールの更新
    /// </summary>
    private void UpdateJunkSteal()
    {
        // Compares the two territories' points and moves the advantage effect and material to the
        // leader. m_eJunkSteamAdvantageTeamID makes the effect and material work happen only when
        // the leading side changes, not every frame.
        Territory[] territorys = new Territory[2];
        territorys[0] = TileManager.GetTerritory( 0 );
        territorys[1] = TileManager.GetTerritory( 1 );
        // On a tie the effect is stopped and both materials reset, but only if one team held the
        // advantage before.
        if( territorys[0].GetPoint() == territorys[1].GetPoint() ) 
        {
            if (m_eJunkSteamAdvantageTeamID != GameDefine.ETEAM_TYPE.eMAX) {
                EffectManager.StopEffect( ref m_nTerritoryAdvantageEffectHandle );
                m_eJunkSteamAdvantageTeamID = GameDefine.ETEAM_TYPE.eMAX;
                // マテリアルの変更
                territorys[ 0 ].ChangeAdvantageMaterial( false );
                territorys[ 1 ].ChangeAdvantageMaterial( false );
            }
        } else
        if( territorys[0].GetPoint() > territorys[1].GetPoint() )
        {
            // Team A leads: any previous effect is stopped before a new one is played on territory
            // 0, so only one advantage effect handle is kept.
            if (m_eJunkSteamAdvantageTeamID != GameDefine.ETEAM_TYPE.eTEAM_A) {
                EffectManager.StopEffect(ref m_nTerritoryAdvantageEffectHandle);
                Vector3 vOffset = GlobalParam.vZero;
                Transform location = territorys[0].transform;
                m_nTerritoryAdvantageEffectHandle = EffectManager.PlayEffect( Effect.EEFFECTID.eID_ADVANTAGE_TERRITORY_01, ref location, ref vOffset, true, true );
                m_eJunkSteamAdvantageTeamID = GameDefine.ETEAM_TYPE.eTEAM_A;
                // マテリアルの変更
                territorys[ 0 ].ChangeAdvantageMaterial( true );
                territorys[ 1 ].ChangeAdvantageMaterial( false );
            }
        } else
        {
            // Territory 1 has more points, so team B gets the advantage effect on its territory
            // and the matching material swap.
            if (m_eJunkSteamAdvantageTeamID != GameDefine.ETEAM_TYPE.eTEAM_B) {
                EffectManager.StopEffect(ref m_nTerritoryAdvantageEffectHandle);
                Vector3 vOffset = GlobalParam.vZero;
                Transform location = territorys[1].transform;
                m_nTerritoryAdvantageEffectHandle = EffectManager.PlayEffect( Effect.EEFFECTID.eID_ADVANTAGE_TERRITORY_02, ref location, ref vOffset, true, true );
                m_eJunkSteamAdvantageTeamID = GameDefine.ETEAM_TYPE.eTEAM_B;
                // マテリアルの変更
                territorys[ 0 ].ChangeAdvantageMaterial( false );
                territorys[ 1 ].ChangeAdvantageMaterial( true );
            }
        }
    }
    /// <summary>
    /// ポーズ中Update
    /// </summary>
    private void UpdateBattlePause()
    {
        //----------------------------------------------
        switch (UIUtility.GetPausePushType()) {
            // GetPausePushType reports the pause menu choice; with no choice the default case
            // returns with time still frozen, so the menu is polled again next frame.
            case EBATTLE_PAUSE_BUTTON_TYPE.eRESUME:
                m_eState.ChangeSequence( ESEQ_STATE.eBATTLE_UPDATE );
                // サウンドの再生
                SoundManager.ResumeBGM( -1 );
                SoundManager.ResumeSE( -1 );
                break;
            // RetireBattle sets eRETIRE and UI input, and then the shared lines after the switch
            // set time scale 1 and eACTION input, so the later setting is the one left in place.
            case EBATTLE_PAUSE_BUTTON_TYPE.eRETIRE:
                RetireBattle();
                break;
            // Sudden-death data is cleared before SceneBattle.RestartScene, so the restarted scene
            // does not see the old sudden-death flag or player list.
            case EBATTLE_PAUSE_BUTTON_TYPE.eRESTART:
                // 入力受付を再開
                m_eState.ChangeSequence( ESEQ_STATE.eBATTLE_WAIT );
                if(ScrapRushManager.IsRushMode()) {
                    ScrapRushManager.OnBattlePauseRestart();
                }

                // ゲームパラメータのリセット
                m_bSuddenDeath = false;
                m_lstSuddenDeathPlayerList.Clear();
                SceneBattle.RestartScene();
                break;
            default:
                return;
        }

        //----------------------------------------------
        Time.timeScale = 1.0f;
        GameSystemManager.OnBattlePauseEndNotify();
        ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eACTION );
        // ポーズ終了
    }
    /// <summary>
    /// コントローラーが外れた時の接続待機モードの更新
    /// </summary>
    private void UpdateControllerDisconnect() {
        // On entry, time is frozen and the handler returns; step 0 then moves to step 1 on the
        // following frame.
        if( !m_eState.GetSequenceInit() ) {
            // 時間停止
            Time.timeScale = 0.0f;
            m_eState.SetSequenceInit(true);
            return;
        }

        if(m_eState.GetStep() == 0 ) {  // 接続されている場合は再接続してバトルへ復帰
            m_eState.NextStep();
        }else if(m_eState.GetStep() == 1) {
            // 接続されているコントローラーの数だけ
            int nConnctControllerCount = ScrapDollInputManager.GetControllerConnectingCount();
            // １つ以上あったら再接続
            if(nConnctControllerCount > 0) {
                // With n pads connected, player numbers 0 to n-1 are reconnected and n to 3 are
                // marked not connected. For example, 2 pads reconnect players 0 and 1 and
                // disconnect 2 and 3, assigned by count rather than by which pad was lost.
                for(int pid=0; pid < nConnctControllerCount; pid++ ) {
                    PlayerManager.ReConnectPlayer((ECHARACTER_NO)pid );
                }
                for(int pid = nConnctControllerCount; pid<=3;pid++) {
                    PlayerManager.NoConnectedPlayer((ECHARACTER_NO)pid);
                }
                m_eState.ChangeSequence(ESEQ_STATE.eBATTLE_UPDATE);
                Time.timeScale = 1.0f;
            } else {
                // With no pads connected the step drops back to 0, which advances to 1 again next
                // frame, so the count is checked every other frame.
                m_eState.ChangeStep(0);
            }
        }
    }
    //---------------------------------------------
    /// <summary>
    /// サバイバルでラストヒットストップに入れるかチェック
    /// </summary>
    public static bool CheckSurvivalLastHitStop( Character cDeadChara ) {
        // In rush mode only the loss of player 1 can start the last hit stop.
        if (ScrapRushManager.IsRushMode() && cDeadChara.m_ePlayerNo != ECHARACTER_NO.eNO_1) {
            return false;
        }

        // サバイバルアニメーション中はTrueを返す
        if( !IsInstance ) return false;
        // Outside the fight state a death never starts the hit stop, including while one is
        // already running.
        if( Instance.m_eState.GetSequence() != ESEQ_STATE.eBATTLE_UPDATE ) return false;

        // 全滅チームの確認
        GameDefine.ETEAM_TYPE eAliveID = GameDefine.ETEAM_TYPE.eMIN;
        // Any team ID other than eMAX from GetAliveTeamID gives true; eMAX gives false.
        eAliveID = BattleUtility.GetAliveTeamID( cDeadChara );
        if( eAliveID != GameDefine.ETEAM_TYPE.eMAX )
        {
            // 生きているチームがいる場合はtrue
            return true;
        }

        return false;
    }
    /// <summary>
    /// サバイバルでラストヒットストップに入れるかチェック
    /// </summary>
    public static bool CheckSurvivalLastHitStop( ref List<Character> lstDeadCharas ) {
        // In rush mode the list must contain player 1, otherwise the result is false.
        if (ScrapRushManager.IsRushMode()) {
            bool destroyOwn = true;
            for (int i=0; i<lstDeadCharas.Count; i++) {
                if (lstDeadCharas[i].m_ePlayerNo == ECHARACTER_NO.eNO_1) {
                    destroyOwn = false;
                }
            }
            if (destroyOwn) {
                return false;
            }
        }

        // サバイバルアニメーション中はTrueを返す
        if( !IsInstance ) return false;
        // Same state guard as the single-character overload.
        if( Instance.m_eState.GetSequence() != ESEQ_STATE.eBATTLE_UPDATE ) return false;
        // 全滅チームの確認
        bool bTeamAllDead = false;
        GameDefine.ETEAM_TYPE eAliveID = GameDefine.ETEAM_TYPE.eMIN;
        // True for an alive team ID other than eMAX, and also when the same call sets
        // bTeamAllDead.
        eAliveID = BattleUtility.GetAliveTeamID( ref lstDeadCharas, ref bTeamAllDead );
        if( eAliveID != GameDefine.ETEAM_TYPE.eMAX ) {
            // 生きているチームがいる場合はtrue
            return true;
        }

        // A whole team being wiped out starts the hit stop even when GetAliveTeamID returned eMAX.
        if( bTeamAllDead )
        {
            // チーム全滅
            return true;
        }

        return false;
    }
    /// <summary>
    /// サバイバルでラストヒットストップを開始のリクエスト
    /// </summary>
    public static void StartSurvivalLastHitStop( Character cDestroyChara, Character cPushChara = null )
    {
        // Requests outside the fight state are ignored, so a second request during the hit stop
        // does nothing.
        if( !IsInstance ) return;
        if( Instance.m_eState.GetSequence() != ESEQ_STATE.eBATTLE_UPDATE ) return;

        CameraManager.StartBattleCameraZoom( cDestroyChara.GetSelfTrans() );

        // Duration and time scale of the hit stop come from the value table, and the sequence
        // switches so that UpdateSurvivalLastHitStop waits for it to end.
        float fHitStopTime = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_SURVIVAL_LAST_HITSTOP_TIME );
        float fHitStopScale = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_SURVIVAL_LAST_HITSTOP_TIMESCALE );
        HitStopController.StartHitStop( fHitStopTime, fHitStopScale );
        Instance.m_eState.ChangeSequence( ESEQ_STATE.eBATTLE_LAST_HITSTOP );
        // The winner is chosen in this order: the first team still alive after cDestroyChara is
        // removed; otherwise team B in missions; otherwise team B when nobody pushed; otherwise
        // the pusher's team.
        List<GameDefine.ETEAM_TYPE> aliveTeamIDs = BattleUtility.GetAliveTeamIDs( cDestroyChara );
        if (aliveTeamIDs.Count > 0) {
            Instance.m_eSurvivalVictoryTeamID = aliveTeamIDs[0];
        } else
        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION )
        {
            Instance.m_eSurvivalVictoryTeamID = GameDefine.ETEAM_TYPE.eTEAM_B;
        } else
        if( cPushChara == null ) {
            // 突き落とされたキャラいない場合はチームB勝利
            Instance.m_eSurvivalVictoryTeamID = GameDefine.ETEAM_TYPE.eTEAM_B;
        } else {
            // キャラが落ちていった時押した奴のチームが勝者
            Instance.m_eSurvivalVictoryTeamID = cPushChara.GetTeamID();
        }
    }
    /// <summary>
    /// サドンデスプレイヤーのセットを要求
    /// </summary>
    public static void SetSuddenDeathPlayer()
    {
        // Calls without an instance are ignored.
        if( !IsInstance ) return;
        Instance.SetSuddenDeathPlayer_Inner();
    }
    /// <summary>
    /// サドンデスのリクエストをキャンセル
    /// </summary>
    public static void CancelSuddenDeath()
    {
        // Clears only the flag and the list; the survival winner and the global sudden-death flag
        // are left unchanged.
        if( !IsInstance ) return;
        Instance.m_bSuddenDeath = false;
        Instance.m_lstSuddenDeathPlayerList.Clear();
    }
    /// <summary>
    /// ラストヒットストップ中のUpdate
    /// </summary>
    private void UpdateSurvivalLastHitStop()
    {
        // The first frame closes the item shop UI; after that each frame waits for
        // HitStopController to report the hit stop finished, then calls FinishBattle.
        if( !m_eState.GetSequenceInit() )
        {
            UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_ITEM_SHOP );
            m_eState.SetSequenceInit( true );
            return;
        }
        // FinishBattle switches to eRESULT, so this handler stops running after that frame.
        if( !HitStopController.IsHitStopPlaying() )
        {
            FinishBattle();
        }
        return;
    }
    //----
    /// <summary>
    /// バトル中ポーズ開始時に通知
    /// </summary>
    public override void   OnBattlePauseNotify()
    {
        // Set by the pause notification and cleared by OnBattlePauseEndNotify; the state machine
        // does not read it.
        m_bPause = true;
    }
    /// <summary>
    /// バトル中ポーズ終了時に通知
    /// </summary>
    public override void   OnBattlePauseEndNotify()
    {
        m_bPause = false;
    }
    //-------------------------------------------------
    /// <summary>
    /// バトルを開始する。
    /// </summary>
    private void StartBattleFight() {
        // Starts the stage BGM, the cube fall and action input, then enters the fight state.
        SoundManager.PlayBGM( StageManager.GetPlayBGMForHash(), 0.5f, 0.0f, true, false );
        // キューブの落下開始
        TileManager.StartFallCube();
        ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eACTION);
        ScrapDollInputManager.ResetConnectingCount();
        m_eState.ChangeSequence( ESEQ_STATE.eBATTLE_UPDATE );
        // サドンデスルールならフィーバーから
        if (IsSuddenDeath()) {
            m_bFerverTime = true;
            m_bEventPlayed = true;
            GameSystemManager.OnBattleFerverTimeNotify();
        } else {
            // The same index rules as the fever threshold pick the first event threshold from
            // event_start_time_00.
            int index = GameParam.GetBattleRuleParam(GetBattleMode()).m_nUILimiteTimeIndex;
            if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION) {
                index = MissionManager.GetCurrentMissionLimiteTimeIndex();
            } else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL) {
                index = 1;        // ルール上は時間無制限の為、限定モードから流用
            }
            // 発生イベントの抽選
            m_fStartEventTime = StageManager.GetCurrentStage().event_start_time_00[ index ];
            // A negative threshold means the stage has no event this battle; zero or more arms the
            // event check in UpdateBattle.
            if (m_fStartEventTime < 0.0f) {
                m_bEventPlayed = true;
            } else {
                m_bEventPlayed = false;
            }
        }

        // Players and enemies are unpaused together as the fight begins.
        PlayerManager.SetAllCharacterPause(false);
        EnemyManager.SetAllCharacterPause(false);

        if( MissionManager.IsBossBattle() )
        {
            // In a boss battle the small boss is paused again right after every enemy was
            // unpaused.
            SmallBossCharacter cCharacter = EnemyManager.GetSmallBossCharacter() as SmallBossCharacter;
            cCharacter.SetPause( true );
        }
        GameSystemManager.OnBattleFightNotify();
    }
    /// <summary>
    /// バトルを終了する
    /// </summary>
    private void FinishBattle() {
        // Sudden-death state is cleared first, then the top-scoring teams are recorded for the
        // result.
        m_bSuddenDeath = false;
        m_lstSuddenDeathPlayerList.Clear();
        m_lstMostPointTeamID.Clear();
        // The list is cleared before the call, so it holds only this battle's leading teams.
        BattleUtility.GetMostPointTeamID( ref m_lstMostPointTeamID, false );

        // 壊されたキューブが生成を始めているはずの場所で止まるのを防ぐ
        DOTweenManager.AllStopTweenPosition();
        PlayerManager.SetAllCharacterPause( true );
        VibrationManager.EasyStopVibration( GamepadInput.GamePad.Index.Min );

        ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eUI );

        // リザルトへ
        m_eState.ChangeSequence( ESEQ_STATE.eRESULT );

        // The state is already eRESULT when listeners are notified, so IsEndBattle returns true
        // during the notification.
        GameSystemManager.OnFinishBattleNotify();
    }
    /// <summary>
    /// バトルを途中棄権
    /// </summary>
    private void RetireBattle()
    {
        // Same teardown as FinishBattle, but the finish notification goes out before the switch to
        // eRETIRE, so IsEndBattle still returns false while it is handled.
        m_bSuddenDeath = false;
        m_lstSuddenDeathPlayerList.Clear();
        m_lstMostPointTeamID.Clear();
        BattleUtility.GetMostPointTeamID( ref m_lstMostPointTeamID, false );

        // 壊されたキューブが生成を始めているはずの場所で止まるのを防ぐ
        DOTweenManager.AllStopTweenPosition();
        PlayerManager.SetAllCharacterPause( true );
        VibrationManager.EasyStopVibration( GamepadInput.GamePad.Index.Min );

        ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eUI );

        // 終了通知を発行
        GameSystemManager.OnFinishBattleNotify();

        m_eState.ChangeSequence( ESEQ_STATE.eRETIRE );
    }
    /// <summary>
    /// サドンデスのプレイヤーをセットする
    /// </summary>
    private void SetSuddenDeathPlayer_Inner()
    {
        // 一旦クリア
        m_lstSuddenDeathPlayerList.Clear();
        // Every call rebuilds the list from scratch, so calling it again only replaces the
        // previous snapshot.
        m_bSuddenDeath = false;

        // The survivors are examined only while no survival winner has been set.
        if( m_eSurvivalVictoryTeamID == GameDefine.ETEAM_TYPE.eMAX )
        {
            // 生きているプレイヤーの数が０でなければ
            int nLiveMax = 0;
            int nLiveCnt = 0;
            PlayerManager.PlayerCharacterData[] aCharacters = PlayerManager.GetCharacters();

            // Each alive character is recorded with rest life 1 if it has HP stock and 0 if not.
            // nLiveMax tracks the largest stock and nLiveCnt counts players with stock.
            for( int i = 0; i < aCharacters.Length; i++ )
            {
                if( aCharacters[ i ].m_bIsAlive )
                {
                    // 復活待機していたキャラクターの取得
                    bool bLive = aCharacters[ i ].m_cCharacter.GetPlayerHpStock() > 0;
                    // サドンデスで復活するプレイヤー情報を保存
                    m_lstSuddenDeathPlayerList.Add( new SuddenDeathPlayerData() {
                        m_ePlayerNo    = aCharacters[ i ].m_ePlayerNo,
                        m_nRestLife    = bLive ? 1 : 0,
                        m_cResultParam = aCharacters[ i ].m_cCharacter.m_cResultParam,
                    } );
                    if( bLive )
                    {
                        if( nLiveMax < aCharacters[ i ].m_cCharacter.GetPlayerHpStock() ) nLiveMax = aCharacters[ i ].m_cCharacter.GetPlayerHpStock();
                        nLiveCnt++;
                    }
                }
            }
            // Two or more players with stock start sudden death; stocks 2, 1 and 0 give nLiveCnt 2
            // and nLiveMax 2, so sudden death starts.
            m_bSuddenDeath = nLiveCnt >= 2;

            bool bCheckSuviver = false;
            // In a non-team battle with no survival players alive, the winner is picked from the
            // snapshot instead of starting sudden death.
            if( BattleUtility.GetSurvivalPlayerAliveCount() == 0 && !BattleUtility.IsTeamBattle() )
            {
                bCheckSuviver = true;
            }
            // The list is kept only when sudden death starts or when the winner must still be
            // picked from it below.
            if( !m_bSuddenDeath && !bCheckSuviver )
            {
                m_lstSuddenDeathPlayerList.Clear();
            }

            if( bCheckSuviver )
            {
                // サドンデスのプレイヤーが確定したらそのプレイヤーのいるチームをサバイバルで最後まで生きていたチームに指定
                for( int i = 0; i < m_lstSuddenDeathPlayerList.Count; i++ )
                {
                    if( m_lstSuddenDeathPlayerList[ i ].m_nRestLife > 0 )
                    {
                        Character cSuviver = PlayerManager.GetCharacter( m_lstSuddenDeathPlayerList[ i ].m_ePlayerNo );
                        // Ties at nLiveMax are settled by list order: the last matching player in
                        // the list decides the winning team.
                        if( cSuviver.GetPlayerHpStock() == nLiveMax )
                        {
                            m_eSurvivalVictoryTeamID = BattleUtility.GetTeamID( m_lstSuddenDeathPlayerList[ i ].m_ePlayerNo );
                        }
                    }
                }
                // Once a winner is chosen, sudden death and its player list are dropped.
                m_bSuddenDeath = false;
                m_lstSuddenDeathPlayerList.Clear();
            }
        }

        // When sudden death starts, each character's result junk points are reset to its current
        // junk total.
        if(m_bSuddenDeath)
        {
            // サドンデスが発動タイミングでジャンク獲得系統の情報を変更する
            PlayerManager.PlayerCharacterData[] aCharacters = PlayerManager.GetCharacters();
            for( int i = 0; i < aCharacters.Length; i++ )
            {
                if( aCharacters[ i ].m_bNullCharacter ) continue;
                Character cChara = aCharacters[ i ].m_cCharacter;
                // GetAllHeadJunkPoint plus GetAllJunkPoint, truncated to int; m_nAllJunkPoint is
                // then set to the same value.
                cChara.m_cResultParam.m_nJunkPoint = ( int )( cChara.m_cStatus.GetAllHeadJunkPoint() + cChara.m_cStatus.GetAllJunkPoint() );
                cChara.m_cResultParam.m_nAllJunkPoint = cChara.m_cResultParam.m_nJunkPoint;
            }
        }
    }
    /// <summary>
    /// バトルマップオブジェクトの取得
    /// </summary>
    public static void SetupBattleMap()
    {
        // Finds one BattleMapObject in the scene; if there is none, camera profiles, the tile root
        // and the cached map object stay unchanged.
        BattleMapObject cBattleMapObject = GameObject.FindObjectOfType<BattleMapObject>();
        if( cBattleMapObject != null )
        {
            // カメラ
            CameraManager.GetBattleCamera().SetMainCameraPostProcessingProfile( cBattleMapObject.GetMainCameraPostProcessingProfile() );
            // Both camera post-processing profiles come from the map object before the tile root
            // is handed to TileManager.
            CameraManager.GetBattleCamera().SetMapCameraPostProcessingProfile( cBattleMapObject.GetMapCameraPostProcessingProfile() );
            // タイル
            TileManager.SetTileRoot( cBattleMapObject.GetTileRoot() );

            Instance.m_cBattleMapObject = cBattleMapObject;
        }
    }
    /// <summary>
    /// バトルの読み込み
    /// </summary>
    public static void StartLoad()
    {
        // BGM reading starts before the stage is created; CanStartBattle later waits for both.
        SoundManager.StartReadBGM(StageManager.GetPlayBGMForHash(), true);
        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE )
        {
            // ゲームモードではパラメータを変更
            int nMaxPlayerHpStock = GameParam.GetBattleRuleParam(GameParam.GetBattleMode()).m_nPlayerLife;
            GameParam.SetPlayerMaxHpStock( nMaxPlayerHpStock );
        }

        // If StageManager refuses the request, the sequence is not changed and no stage ID is
        // recorded.
        bool bStartStageReq = StageManager.StartCreateStage();
        if( !bStartStageReq )
        {
            return;
        }
        // 最初に設定されていたステージを記録
        Instance.m_eCurrentStageID = StageManager.GetCurrentStageID();
        // The recorded stage ID is what RestartBattle returns to outside sudden death.
        Instance.m_eState.ChangeSequence( ESEQ_STATE.eLOAD );
    }
    /// <summary>
    /// バトルを開始する。
    /// </summary>
    public static void StartBattle() {
        // Replaces the whale array with every RecycleWhale found in the scene.
        Instance.m_acRecycleWhaleList = GameObject.FindObjectsOfType<RecycleWhale>();

        QualitySettings.shadowDistance = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_SHADOW_DISTANCE );
        Instance.m_cBattleStartController.StartBattleAnnounce();
        // The announcement plays in eANNOUNCE_UPDATE, which calls StartBattleFight when the
        // controller reports it has ended.
        Instance.m_eState.ChangeSequence( ESEQ_STATE.eANNOUNCE_UPDATE );
        
        PlayerManager.StartBattle();
        CameraManager.SetBattleCameraDefault();

        // No input during the announcement; StartBattleFight switches to action input.
        ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eNONE);

        GameSystemManager.OnStartBattleNotify();

        // Seeds Unity's random generator with the whole seconds elapsed since local midnight.
        UnityEngine.Random.InitState((int)DateTime.Now.TimeOfDay.TotalSeconds);

        // ジャングルモードかを考慮した表示をする。
        UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_NOT_CREATE_CUBE);

        UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_REMAIN_CHARA_LIFE_COUNT);

        UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_RESPORN_CHARA_ICON );
        UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_ITEM_SHOP );
        // ジャンク表示UI
        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION )
        {
            // In missions, point and junk-steal battles show the enemy junk points, and survival
            // and boss battles show the enemy life count.
            switch( GetBattleMode() )
            {
                case EBATTLE_MODE.ePOINT:
                case EBATTLE_MODE.eJUNK_STEAL:
                    {
                        UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_ENEMY_JUNK_POINT );
                    }
                    break;
                case EBATTLE_MODE.eSURVIVAL:
                case EBATTLE_MODE.eBOSS:
                    {
                        UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_ENEMY_LIFE_COUNT );
                    }
                    break;
            }
        }

        // Time limit: the mission's battle_time in missions, a fixed 120 seconds in the tutorial,
        // otherwise the rule's m_nLimiteTime.
        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION )
        {
            int missionTime = MissionManager.GetCurrentMissionInfo().battle_time;
            Instance.m_fCurrentTime = missionTime;
        } else
        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL )
        {
            Instance.m_fCurrentTime = 120.0f;
        } else
        {
            Instance.m_fCurrentTime = GameParam.GetBattleRuleParam(GameParam.GetBattleMode()).m_nLimiteTime;
        }
        // Shows the starting time, truncated to whole seconds, before the first fight frame.
        UIUtility.SetBattleTime( ( int )Instance.m_fCurrentTime );
    }
    /// <summary>
    /// バトル終了。シーンを抜ける時点での処理はここで※ロビーに戻る場合は呼ばれない。
    /// </summary>
    public static void EndBattle() {

        // Listeners are notified before sound, hit stops, effects and the battle UI are shut down.
        GameSystemManager.OnEndBattleSceneNotify();

        SoundManager.StopCurrentBGM(0.5f);

        // Active hit stops are stopped before effects and UI are shut down.
        HitStopController.StopAllHitStop(); 

        EffectManager.StopAllEffect();

        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_TEAM_EMBLEM );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_NOT_CREATE_CUBE );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_REMAIN_CHARA_LIFE_COUNT );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESPORN_CHARA_ICON );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_ENEMY_JUNK_POINT );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_ENEMY_LIFE_COUNT );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_TEAM_SCORE );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_PLAYER_RUSH_MODE_INFO );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_ENEMY_DESTROY_COMBO );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_ITEM_SHOP );
        UIUtility.ClearCharaEvolution();

        UIBattleController.ClosePlayerUI();

        // ジャンクスティール
        if( GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL )
        {
            // Stops the advantage effect and forgets the leader, so the next junk-steal battle
            // starts without one.
            EffectManager.StopEffect( ref Instance.m_nTerritoryAdvantageEffectHandle );
            Instance.m_eJunkSteamAdvantageTeamID = GameDefine.ETEAM_TYPE.eMAX;
        }

        // Resetting the start controller lets a later StartBattle play the announcement again.
        Instance.m_cBattleStartController.Reset();
        StageManager.EndBattle();
        PlayerManager.EndBattle();

        VibrationManager.EasyStopVibration(GamepadInput.GamePad.Index.Min);

        // eID_NULL marks that no battle stage is recorded any more.
        Instance.m_eCurrentStageID = Stage.ESTAGE_ID.eID_NULL;

        // The global sudden-death marker set by RestartBattle is cleared when the battle scene
        // ends.
        GameParam.GetGlobalGameParam().m_bSuddenDeathBattlePlayed = false;
    }
    /// <summary>
    /// バトルの再開
    /// </summary>
    public static void RestartBattle() {
        // Resets per-battle flags and events, closes the battle UI and restores the stage, then
        // waits in eBATTLE_WAIT; the battle starts again only when StartBattle is called.
        EffectManager.StopAllEffect();

        GameSystemManager.OnRestartBattleResultNotify();

        HitStopController.StopAllHitStop(); 

        // m_bSuddenDeath and its player list are not reset here; the flag decides the map below
        // and is copied to the global parameter at the end.
        Instance.m_bFerverTime                  = false;
        Instance.m_bPause                       = false;
        // eMAX lets SetSuddenDeathPlayer_Inner examine survivors again in the next battle.
        Instance.m_eSurvivalVictoryTeamID       = GameDefine.ETEAM_TYPE.eMAX;
        Instance.m_lstMostPointCharacters.Clear();
        Instance.m_lstMostPointTeamID.Clear();
        Instance.m_bEventPlayed                 = false;
        Instance.m_bEventSecondTime             = false;
        Instance.m_bIsHalfTime                  = false;
        Instance.m_bIsOneMinute                 = false;
        Instance.m_cBattleStartController.Reset();

        // ジャンクスティール
        if( GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL )
        {
            // The advantage is reset and both territory materials are set back, with each
            // territory skipped if TileManager returns null.
            EffectManager.StopEffect( ref Instance.m_nTerritoryAdvantageEffectHandle );
            Instance.m_eJunkSteamAdvantageTeamID = GameDefine.ETEAM_TYPE.eMAX;

            // ジャンクスティール終了のため、テリトリーのアドバンテージを解除
            Territory cTeam01Territory = TileManager.GetTerritory(0);
            Territory cTeam02Territory = TileManager.GetTerritory(1);
            if(cTeam01Territory != null) {
                cTeam01Territory.ChangeAdvantageMaterial(false);
            }
            if(cTeam02Territory != null) {
                cTeam02Territory.ChangeAdvantageMaterial(false);
            }
        }


        // Ends whichever event fired last; the meteor event needs no cleanup in this switch.
        switch( Instance.m_eEventType ) {
            case EEVENT_TYPE.eEVENT_CHARACTER:
                for( int i = 0; i < Instance.m_lstEventCharacters.Count; ++i )
                {
                    Instance.m_lstEventCharacters[ i ].EndEvent();
                    Destroy( Instance.m_lstEventCharacters[ i ].gameObject );
                }
                Instance.m_lstEventCharacters.Clear();
                break;
            case EEVENT_TYPE.eJUNK_METEOR:
                break;
            case EEVENT_TYPE.eRECYCLE_WHALE:
                for( int i = 0; i < Instance.m_acRecycleWhaleList.Length; ++i )
                {
                    Instance.m_acRecycleWhaleList[ i ].EndEvent();
                }
                break;
        }
        // eNONE means no event type is held, so IsEventPlaying returns false until a new event is
        // drawn.
        Instance.m_eEventType = EEVENT_TYPE.eNONE;

        // The finish UI is both closed and deactivated.
        UIUtility.Close( UI.EUI_PARTS_ID.eID_BATTLE_FINISH );
        // プレイヤーUI
        UIUtility.SetActive( UI.EUI_PARTS_ID.eID_BATTLE_FINISH, false );
        UIUtility.Close( UI.EUI_PARTS_ID.eID_TIME_LIMITE );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_TEAM_EMBLEM );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_NOT_CREATE_CUBE );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_REMAIN_CHARA_LIFE_COUNT );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESPORN_CHARA_ICON );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_ENEMY_JUNK_POINT );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_ENEMY_LIFE_COUNT );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_TEAM_SCORE );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_REFEREE_COMMENT );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_PLAYER_RUSH_MODE_INFO );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_ENEMY_DESTROY_COMBO );
        UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_ITEM_SHOP );
        // Which result UI is closed depends on rush mode, and it is closed only if an instance of
        // it exists.
        if(ScrapRushManager.IsRushMode()) {
            if(UIUtility.IsInstance(UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH)) {
                UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH);
            }
        }else {
            if(UIUtility.IsInstance( UI.EUI_PARTS_ID.eBATTLE_RESULT )) {
                UIUtility.Close(UI.EUI_PARTS_ID.eBATTLE_RESULT);
            }
        }
        UIUtility.ClearCharaEvolution();

        UIBattleController.ClosePlayerUI();

        // 再生成
        StageManager.RestartBattle();
        // 音はストップ
        SoundManager.StopCurrentBGM(0.5f);
        // BGM fades out over 0.5 and all SE stop before the stage is chosen again.
        SoundManager.StopSE(-1);

        // シーンを再度作り直す。① ローカルバトルであれば、メインゲームを起動してステージをリストア
        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE
        || GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL) {
            // サドンデスならマップをランダムで再度選ぶ。
            if(IsSuddenDeath()) {

                // In sudden death the previous stage is restored first, and the map type it
                // reports then picks a replacement stage.
                StageManager.SetBeforeStage();

                // Blue maps switch to stage 01, red to 03 and green to 02; any other map type
                // leaves the stage from SetBeforeStage.
                switch(StageManager.GetCurrentBattleMapType()) {
                case StageManager.EBATTLE_MAP_TYPE.eMAP_BULE: StageManager.SetStage(Stage.ESTAGE_ID.eID_SIMPLE_STAGE_01); break;
                case StageManager.EBATTLE_MAP_TYPE.eMAP_RED: StageManager.SetStage(Stage.ESTAGE_ID.eID_SIMPLE_STAGE_03); break;
                case StageManager.EBATTLE_MAP_TYPE.eMAP_GREEN: StageManager.SetStage(Stage.ESTAGE_ID.eID_SIMPLE_STAGE_02); break;
                }
            }
            else {
                // Outside sudden death the stage recorded by StartLoad or RefleshStageID is set
                // again.
                StageManager.SetStage(Instance.m_eCurrentStageID);
            }
        }

        // Input stays off until StartBattle and the announcement hand over to StartBattleFight.
        ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eNONE);

        Instance.m_eState.ChangeSequence( ESEQ_STATE.eBATTLE_WAIT );

        // カメラのデフォルト化
        CameraManager.SetBattleCameraDefault();

        // Reading the new stage's BGM starts here, and CanStartBattle waits for it to finish.
        SoundManager.StartReadBGM( StageManager.GetPlayBGMForHash(), true );
        // Records whether the replayed battle is a sudden-death one; EndBattle clears it.
        GameParam.GetGlobalGameParam().m_bSuddenDeathBattlePlayed = Instance.m_bSuddenDeath;
    }
    /// <summary>
    /// リザルト開始時に行う処理
    /// </summary>
    /// カウントなど
    public override void    OnStartBattleResultNotify()
    {
        // Boss battles skip the play count and the high-score update.
        if (GameParam.GetBattleMode() == EBATTLE_MODE.eBOSS)
        {
            return;
        }
        // The play count is added before the junk point high score is updated.
        GameParamUtil.AddBattlePlayedCount();    // とりあえずカウント
        GameParamUtil.UpdateJunkPointHighScore();
    }
    /// <summary>
    /// バトルの継続待ち
    /// </summary>
    public static void SetBattleWaitState()
    {
        // Without an instance the call does nothing.
        if( IsInstance ) Instance.m_eState.ChangeSequence( ESEQ_STATE.eBATTLE_WAIT );
    }
    /// <summary>
    /// バトルの開始が可能かどうか
    /// </summary>
    /// <returns></returns>
    public static bool CanStartBattle() {
        // Both the stage and the BGM must be loaded before a battle can start.
        if(StageManager.IsLoaded() == false) {
            return false;
        }
        if(SoundManager.IsReadBGM() == false) {
            return false;
        }
        return true;
    }
    /// <summary>
    /// バトル終了済みか
    /// </summary>
    public static bool IsEndBattle()
    {
        // With no instance the battle counts as ended, and IsRetire likewise returns true.
        if( !IsInstance ) return true;
        return Instance.m_eState.GetSequence() == ESEQ_STATE.eRESULT || Instance.m_eState.GetSequence() == ESEQ_STATE.eRETIRE;
    }
    public static bool IsRetire()
    {
        // True only for a retire, not for a normal finish.
        if(!IsInstance) return true;
        return Instance.m_eState.GetSequence() == ESEQ_STATE.eRETIRE;
    }
    /// <summary>
    /// バトル開始済みかどうか
    /// </summary>
    /// <returns></returns>
    public static bool IsBattleFight()
    {
        if( !IsInstance ) return false;
        // True only in the fight state, so the announcement, pause and hit stop all return false.
        return Instance.m_eState.GetSequence() == ESEQ_STATE.eBATTLE_UPDATE;
    }
    /// <summary>
    /// フィーバータイムかどうか
    /// </summary>
    public static bool IsFerverTime()
    {
        if( !IsInstance ) return false;
        // Stays true from fever entry until RestartBattle.
        return Instance.m_bFerverTime;
    }
    // 獲得ポイントが最大の人を取得
    public static List<Character> GetMostPointCharacter()
    {
        if( !IsInstance ) {
            return new List<Character>();
        }
        // Returns the manager's own list object rather than a copy; a new empty list is created
        // only when there is no instance.
        return Instance.m_lstMostPointCharacters;
    }
    // 獲得ポイントが最大の人が所属しているチームを取得
    public static List<GameDefine.ETEAM_TYPE> GetMostPointTeamID()
    {
        if( !IsInstance ) {
            return new List<GameDefine.ETEAM_TYPE>();
        }
        // Holds values only after FinishBattle or RetireBattle, and is cleared by RestartBattle.
        return Instance.m_lstMostPointTeamID;
    }
    // サバイバルルールの際、最後に残ったプレイヤーを獲得
    public static GameDefine.ETEAM_TYPE GetSurvivalVictoryTeamID()
    {
        if( !IsInstance ) {
            return GameDefine.ETEAM_TYPE.eMAX;
        }
        // eMAX means no winner has been decided yet, or that there is no instance.
        return Instance.m_eSurvivalVictoryTeamID;
    }
    /// <summary>
    /// バトルモードを取得
    /// </summary>
    /// <returns></returns>
    public static EBATTLE_MODE GetBattleMode()
    {
        // Reads straight from GameParam, so it works without an instance.
        return GameParam.GetBattleMode( );
    }
    /// <summary>
    /// プレイヤーの生存数を取得
    /// </summary>
    public static int GetMaxPlayerHpStock()
    {
        // Returns the maximum stock from GameParam, which StartLoad sets for local battles.
        return GameParam.GetPlayerMaxHpStock();
    }
    /// <summary>
    /// ポーズ中？
    /// </summary>
    public static bool IsPause()
    {
        if( !IsInstance ) return false;
        return Instance.m_bPause;
    }
    public static bool IsSuddenDeath()
    {
        if( !IsInstance ) return false;
        // False without an instance; otherwise the flag set by SetSuddenDeathPlayer_Inner.
        return Instance.m_bSuddenDeath;
    }
    /// <summary>
    /// サドンデス中プレイヤーのライフを取得
    /// </summary>
    public static int GetSuddenDeathPlayerLife( ECHARACTER_NO ePlayerNo )
    {
        if( !IsInstance ) return 0;
        // Linear search by player number; returns 0 for players not in the list or when there is
        // no instance.
        for( int i = 0; i < Instance.m_lstSuddenDeathPlayerList.Count; i++ )
        {
            if( Instance.m_lstSuddenDeathPlayerList[ i ].m_ePlayerNo == ePlayerNo )
            {
                return Instance.m_lstSuddenDeathPlayerList[ i ].m_nRestLife;
            }
        }
        return 0;
    }
    /// <summary>
    /// サドンデスのプレイヤー設定を取得
    /// </summary>
    public static BattleResultPlayerGameParam GetSuddenDeathPlayerResultParam( ECHARACTER_NO ePlayerNo )
    {
        // A new default parameter object is returned when there is no instance or the player is
        // not in the list.
        if( !IsInstance ) return new BattleResultPlayerGameParam();
        for( int i = 0; i < Instance.m_lstSuddenDeathPlayerList.Count; i++ )
        {
            if( Instance.m_lstSuddenDeathPlayerList[ i ].m_ePlayerNo == ePlayerNo )
            {
                return Instance.m_lstSuddenDeathPlayerList[ i ].m_cResultParam;
            }
        }
        return new BattleResultPlayerGameParam();
    }    
    /// <summary>
    /// バトル残り時間を取得
    /// </summary>
    public static float GetCurrentRestTime()
    {
        if( !IsInstance ) return 0.0f;
        // Remaining time in seconds as a float, clamped at 0 only while counting down in
        // UpdateBattle.
        return Instance.m_fCurrentTime;
    }
    /// <summary>
    /// イベントで落ちてきたキャラクターリストを取得
    /// </summary>
    public static List<EventCharacter> GetEventCharacters()
    {
        // Returns null without an instance, unlike the list getters above, which return empty
        // lists.
        if( !IsInstance ) return null;
        return Instance.m_lstEventCharacters;
    }
    public static bool IsEventPlaying()
    {
        if( !IsInstance ) return false;
        // Only whale and meteor events are checked, so the event character type always reports
        // false; for whales only the first array entry is queried.
        switch( Instance.m_eEventType ) {
        case EEVENT_TYPE.eRECYCLE_WHALE:
            if( Instance.m_acRecycleWhaleList[ 0 ].IsPlaying() )
            {
                return true;
            }
            break;
        case EEVENT_TYPE.eJUNK_METEOR:
            if( TileManager.IsEventJunkMeteorPlaying() )
            {
                return true;
            }
            break;
        }
        return false;
    }
    public static bool IsEventPlaying( EEVENT_TYPE eType )
    {
        if( !IsInstance ) return false;
        // Same check limited to the given type; a type other than the current one gives false.
        if( Instance.m_eEventType == eType ) {
		switch( Instance.m_eEventType ) {
		case EEVENT_TYPE.eRECYCLE_WHALE:
				if( Instance.m_acRecycleWhaleList[ 0 ].IsPlaying() )
				{
					return true;
				}
				break;
		case EEVENT_TYPE.eJUNK_METEOR:
				if( TileManager.IsEventJunkMeteorPlaying() )
				{
					return true;
				}
				break;
		}
        }
        return false;
    }
    public static bool IsSurvivalLastHitStop()
    {
        if( !IsInstance ) return false;
        // True from StartSurvivalLastHitStop until FinishBattle changes the state.
        return Instance.m_eState.GetSequence() == ESEQ_STATE.eBATTLE_LAST_HITSTOP;
    }
    public static void ForciblyBattleFinish()
    {
        // Runs FinishBattle whatever the current state is.
        if( IsInstance ) Instance.FinishBattle();
    }
    public static Transform GetObjectRoot()
    {
        // Null when there is no instance; otherwise the serialized object root.
        if( IsInstance ) return Instance.m_cObjectRoot;
        return null;
    }
    public static bool IsHalfTime()
    {
        // Latched by UpdateBattle and cleared by RestartBattle.
        return Instance.m_bIsHalfTime;
    }
    public static bool IsMostPointChara( int nID )
    {
        // Matches GetUniqueID against the current leaders from the last point-mode update.
        BattleManager cInst = Instance;
        for( int i = 0; i < cInst.m_lstMostPointCharacters.Count; i++ )
        {
            if( cInst.m_lstMostPointCharacters[ i ].GetUniqueID() == nID )
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 一定以上のポイントを持つキャラクターが、指定のチームにいるかを調べる
    /// </summary>
    public static bool IsMostPointChara_FromTeam( GameDefine.ETEAM_TYPE eTeamID )
    {
        BattleManager cInst = Instance;
        for( int i = 0; i < cInst.m_lstMostPointCharacters.Count; i++ )
        {
            // True if any current leader belongs to the given team.
            if( cInst.m_lstMostPointCharacters[ i ].GetTeamID() == eTeamID)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 残り１分経過したかを調べる
    /// </summary>
    /// <returns>TRUE：経過した</returns>
    public static bool IsOneMinute()
    {
        if(!IsInstance) {
            return false;
        }
        // False without an instance; otherwise latched by UpdateBattle at 60 seconds left.
        return Instance.m_bIsOneMinute;
    }

    /// <summary>
    /// バトルマップオブジェクトの取得。
    /// </summary>
    public static BattleMapObject GetBattleMapObject()
    {
        // Null without an instance or when SetupBattleMap found no map object.
        if( IsInstance ) return Instance.m_cBattleMapObject;
        return null;
    }
    /// <summary>
    /// ステージIDをリフレッシュする。復帰時に使用
    /// </summary>
    public static void RefleshStageID()
    {
        // Records the current stage so that RestartBattle returns to it.
        if( IsInstance ) Instance.m_eCurrentStageID = StageManager.GetCurrentStageID();
    }
    //---------
    /// <summary>
    /// 接続設定の記録
    /// </summary>
    public static void SetConnenctType(ECHARACTER_NO eNo, bool bNPC )
    {
        // Player numbers above eNO_4 are ignored; the slot's ConnectData is created on first use
        // and only m_eType is written.
        if (eNo > ECHARACTER_NO.eNO_4) return;
        if( Instance.m_aConnectDatas[ (int)eNo ] == null ) {
            Instance.m_aConnectDatas[ (int)eNo ] = new ConnectData();
        }
        // 切り替え前のデータを確保してから、次回に引き継がないと上書きしてしまう。
        if( bNPC ) {
            // NPC slots are stored as eCPU and all others as ePLAYER, overwriting the previous
            // value.
            Instance.m_aConnectDatas[(int)eNo].m_eType = PlayerGameParam.EMODE_TYPE.eCPU;
        } else {
            Instance.m_aConnectDatas[ (int)eNo ].m_eType = PlayerGameParam.EMODE_TYPE.ePLAYER;
        }
    }
}
