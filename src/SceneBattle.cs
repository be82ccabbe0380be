/*
 * Runs the battle scene as a frame-driven state machine. Update dispatches on m_eState to one
 * handler per state; each handler does its setup while the sequence's init flag is false, sets the
 * flag, and then polls managers each frame until it switches state. The normal path loads the map
 * and resources, waits for BattleManager to be ready, branches by game mode into tutorial, rush,
 * mission boss event or plain battle, then runs finish, result, a fade-out end wait and a
 * coroutine back to the home scene. Restarts re-enter eSTART_RESTART through the static
 * RestartScene; m_strLoadedMapSceneName lets a restart swap map scenes, and m_bRestartFromResult
 * tells it whether a result screen must be closed first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// バトルシーン(ゲームシーン)
/// </summary>
public class SceneBattle : SceneObject
{
    /// <summary>
    /// 再戦時フェードアウト時間
    /// </summary>
    const float RESTART_OPEN_TIME = 2.0f; // 再戦時フェードアウト開始後にUIを非表示にするまでの時間

	/// <summary>
	/// Debug objects hidden in OnLoadedScene; the array may be null, but every element it holds is
	/// dereferenced.
	/// </summary>
	[SerializeField]
	private GameObject[] m_aDebugObject;
	//--------------------------------------
	
	// シーケンス
	private enum ESEQ_STATE : int
	{
		/// <summary>
		/// Declaration order matters: IsBattlePlaying compares numerically against eSTART_BATTLE,
		/// so every state from eSTART_BATTLE to eEND counts as playing, while eNONE, the ready
		/// states and the restart states do not.
		/// </summary>
		eNONE = 0,
		eSTART_READY,		// 準備開始
		eREADY_WAIT,		// 準備待機
		eSTART_RESTART,     // リスタート開始
		eRESTART_WAIT,      // リスタート待機
		eSTART_BATTLE,		// バトル開始
		eUPDATE_BATTLE,		// バトル実行
		eFINISH_BATTLE,		// バトル終了
		eSTART_RUSH_BATTLE, // ラッシュバトル開始
		eUPDATE_RUSH_BATTLE,// ラッシュバトル実行
		eFINISH_RUSH_BATTLE,// ラッシュバトル終了
		eSTART_BOSS_EVENT,	// ボスイベント開始
		eUPDATE_BOSS_EVENT,	// ボスイベント実行
		eFINISH_BOSS_EVENT,	// ボスイベント終了
		eSTART_TUTORIAL,    // チュートリアル開始
		eUPDATE_TUTORIAL,   // チュートリアル実行
		eFINISH_TUTORIAL,   // チュートリアル終了
		eSTART_RESULT,		// 結果発表開始
		eUPDATE_RESULT,		// 結果発表実行
		eEND_WAIT,			// 終了待ち
		eEND,				// 終了
	}


    /// <summary>
    /// Current state, plus the per-state init flag and step counter that the handlers read and
    /// advance.
    /// </summary>
    UtilSequence< ESEQ_STATE > m_eState = new UtilSequence<ESEQ_STATE>();

    /// <summary>
    /// Seconds since the restart began. It is reset in UpdateStartRestart and accumulated in
    /// UpdateRestartWait, so fade and load time count toward RESTART_OPEN_TIME.
    /// </summary>
    private float m_fElapsedTime = 0.0f;
    /// <summary>
    /// 再戦フロー中に結果画面を経由したか
    /// </summary>
    private bool m_bRestartFromResult = false;
    /// <summary>
    /// Name of the map scene loaded additively. It is used to activate that scene, and a restart
    /// unloads it when the stage's map name has changed.
    /// </summary>
    private string m_strLoadedMapSceneName = string.Empty;

    //------------------------------------------

    //--------------------------------------

    /// <summary>
    /// シーンのビルド単位でロードが終わったらコール
    /// </summary>
    public override void OnLoadedScene()
    {
		if (m_aDebugObject != null){
			for(int ii = 0 ; ii < m_aDebugObject.Length ; ++ii)
			{
				m_aDebugObject[ii].SetActive(false);
			}
		}

        // Loading starts on the next Update through UpdateStartReady; until then the state has no
        // case in Update and nothing runs.
        m_eState.ChangeSequence(ESEQ_STATE.eSTART_READY);
        RuntimeMisc.GcCollect();
    }

    /// <summary>
    /// シーン終了時に呼び出されます(シーン破棄前)
    /// </summary>
    public override void OnReleaseScene()
    {
    }

    //------------------------------------------

	//========================================================================
	// メイン
	//========================================================================

	private void Update()
	{
		// States with no case here, such as eNONE, do nothing for that frame.
		switch (m_eState.GetSequence())
		{
		////////////////////////////////////
        // 開始
        ////////////////////////////////////
		case ESEQ_STATE.eSTART_READY:
			UpdateStartReady();
			break;
		case ESEQ_STATE.eREADY_WAIT:
			UpdateReadyWait();
			break;
        case ESEQ_STATE.eSTART_RESTART:
            UpdateStartRestart();
            break;
        case ESEQ_STATE.eRESTART_WAIT:
            UpdateRestartWait();
            break;

        ////////////////////////////////////
        // バトル
        ////////////////////////////////////
        case ESEQ_STATE.eSTART_BATTLE:
			UpdateStartBattle();
			break;
		case ESEQ_STATE.eUPDATE_BATTLE:
			UpdateBattle();
			break;
        case ESEQ_STATE.eFINISH_BATTLE:
            UpdateFinishBattle();
            break;

        ////////////////////////////////////
        // ラッシュ(チュートリアルバトル)
        ////////////////////////////////////
        case ESEQ_STATE.eSTART_RUSH_BATTLE:
            UpdateStartRushBattle();
            break;
        case ESEQ_STATE.eUPDATE_RUSH_BATTLE:
            UpdateRushBattle();
            break;
        case ESEQ_STATE.eFINISH_RUSH_BATTLE:
            UpdateFinishRushBattle();
            break;

        ////////////////////////////////////
        // ボスイベント(ミッション)
        ////////////////////////////////////
        case ESEQ_STATE.eSTART_BOSS_EVENT:
            UpdateStartMissionBossEvent();
            break;
        case ESEQ_STATE.eUPDATE_BOSS_EVENT:
            UpdateMissionBossEvent();
            break;
        case ESEQ_STATE.eFINISH_BOSS_EVENT:
            UpdateFinishMissionBossEvent();
            break;

        ////////////////////////////////////
        // チュートリアル
        ////////////////////////////////////
        case ESEQ_STATE.eSTART_TUTORIAL:
            UpdateStartTutorial();
            break;
        case ESEQ_STATE.eUPDATE_TUTORIAL:
            UpdateTutorial();
            break;
        case ESEQ_STATE.eFINISH_TUTORIAL:
            UpdateFinishTutorial();
            break;

        ////////////////////////////////////
        // 結果発表
        ////////////////////////////////////
		case ESEQ_STATE.eSTART_RESULT:
			UpdateStartResult();
			break;
		case ESEQ_STATE.eUPDATE_RESULT:
			UpdateResult();
			break;

        ////////////////////////////////////
        // 終了待ち
        ////////////////////////////////////
        case ESEQ_STATE.eEND_WAIT:
			UpdateEndWait();
			break;

		////////////////////////////////////
		// 終了
		////////////////////////////////////
		case ESEQ_STATE.eEND:
			UpdateEnd();
			break;
		}
	}

	//--------------------------------------

	private void UpdateStartReady()
	{
		// The first frame starts the mission (mission mode only) and requests the asynchronous
		// loads; later frames poll them.
		if (m_eState.GetSequenceInit() == false)
		{
            // ゲームモード
            if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
            {
                MissionManager.StartMission();
            }

            // ステージ読み込み
            m_strLoadedMapSceneName = StageManager.GetStageMapSceneName();
            ScrapDollSceneManager.AdditiveLoad(m_strLoadedMapSceneName, true);

            // アイコンリソース読み込み
            UIManager.RequestLoadCategory(EICON_CATEGORY.eBATTLE);

            // EffectManager読み込み開始
            EffectManager.LoadStartEffect(EffectManager.EEFFECT_KIND.eBATTLE);


            m_eState.SetSequenceInit(true);
		}
		else
		{
            // Every loader must report ready in the same frame; IsLoading() being false means the
            // additive map load has finished.
            if (StageManager.IsLoaded()
             && ItemManager.IsLoaded()
             && PlayerManager.IsCharacterLoaded()
             && ScrapDollSceneManager.IsLoading() == false
             && UIManager.IsIconLoaded()
             && EffectManager.IsLoadEnd()
             && TimelineEventManager.IsLoaded()
             )
			{
                // カメラを起動
                ScrapDollSceneManager.SetActiveScene(m_strLoadedMapSceneName);
                // The map scene is made active first, then the camera, object pool and battle map
                // are set up in this order before the battle data load begins.
                CameraManager.StartBattleCamera();
				ManagerBase<ObjectPoolManager>.Instance.gameObject.SetActive (true);

				// プレイヤーとステージの設定
				BattleManager.SetupBattleMap();

                // プレイヤー情報が最後になったのでBattleManagerを呼んで始める
                if (ScrapRushManager.IsRushMode())
                {
                    // Rush mode loads through ScrapRushManager instead of BattleManager.StartLoad.
                    ScrapRushManager.StartRushLoad();
                }
                else
                {
				    BattleManager.StartLoad();
                }

                // すぐ次に進む
                m_eState.ChangeSequence(ESEQ_STATE.eREADY_WAIT);
			}
		}
	}

	private void UpdateReadyWait()
	{
		// The init flag stays false until CanStartBattle returns true, so the readiness check
		// repeats each frame. On the following frame the loading icon is closed and the next state
		// is picked in this order: tutorial, rush, mission boss battle, otherwise a normal battle.
		if (m_eState.GetSequenceInit() == false)
		{
			// 準備完了出来ているか
			if (BattleManager.CanStartBattle() == false )
			{
				// Keeps the flag false so the readiness check runs again next frame.
				m_eState.SetSequenceInit (false);
				return;
			}

            m_eState.SetSequenceInit(true);
        }
		else
		{
            UIUtility.UILoadingIconFinish();

            // The mode is read again for each check; only the first match changes state, and the
            // return stops the later checks.
            if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL)
            {
                m_eState.ChangeSequence(ESEQ_STATE.eSTART_TUTORIAL);
                return;
            }

            if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
            {
                m_eState.ChangeSequence(ESEQ_STATE.eSTART_RUSH_BATTLE);
                return;
            }

            if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION && MissionManager.IsBossBattle())
            {
                m_eState.ChangeSequence(ESEQ_STATE.eSTART_BOSS_EVENT);
                return;
            }

            m_eState.ChangeSequence(ESEQ_STATE.eSTART_BATTLE);
        }
    }

    //--------------------------------------

    private void UpdateStartRestart()
    {
        // The setup block does not return, so the step-0 fade check also runs on the frame the
        // fade-out is requested.
        if (m_eState.GetSequenceInit() == false)
        {
            m_fElapsedTime = 0.0f;
            UtilFade.FadeOut(ref GlobalParam.cColorBlack, false);

            m_eState.SetSequenceInit(true);
        }

        // Step 0 waits for the black fade-out and then resets the battle. Rush mode goes straight
        // to eRESTART_WAIT; other modes move to step 1 to wait for a possible map reload.
        if (m_eState.GetStep() == 0)
        {
            // フェードアウト完了
            if (UtilFade.GetFinish())
            {
                // 結果画面からの再戦であれば結果処理を終了する
                if (m_bRestartFromResult)
                {
                    // Only a restart chosen on the result screen has a result scene to end; the
                    // flag is cleared so a later restart does not end it again.
                    BattleResultManager.EndResultScene();
                    m_bRestartFromResult = false;
                }

                RuntimeMisc.GcCollect();

                // ゲームモード
                if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
                {
                    MissionManager.StartMission();
                }

                if (ScrapRushManager.IsRushMode())
                {
                    ScrapRushManager.RestartRushBattle();

                    m_eState.ChangeSequence(ESEQ_STATE.eRESTART_WAIT);
                }
                else
                {
                    // プレイヤー初期化
                    BattleManager.RestartBattle();

                    // 新しいステージであればステージの破棄とロード
                    if (m_strLoadedMapSceneName.GetHashCode() != StageManager.GetStageMapSceneName().GetHashCode())
                    {
                        ScrapDollSceneManager.UnloadScene(m_strLoadedMapSceneName);
                        m_strLoadedMapSceneName = StageManager.GetStageMapSceneName();
                        ScrapDollSceneManager.AdditiveLoad(m_strLoadedMapSceneName, true);
                    }

                    // Step 1 waits for the map load before rebuilding the battle map.
                    m_eState.NextStep();
                }
            }
        }
        else
        {
            // Rebuilds the same way as the first load: the map is activated, the battle map set
            // up, and then stage creation starts.
            if (ScrapDollSceneManager.IsLoading() == false)
            {
                ScrapDollSceneManager.SetActiveScene(m_strLoadedMapSceneName);

                // プレイヤーとステージの設定
                BattleManager.SetupBattleMap();

                StageManager.StartCreateStage();

                m_eState.ChangeSequence(ESEQ_STATE.eRESTART_WAIT);
            }
        }
    }

    private void UpdateRestartWait()
    {
        // GlobalParam.s_DeltaTime is added each frame. At 60 frames per second (about 0.0167 s)
        // the two-second gate opens after about 120 frames counted from the restart's start.
        m_fElapsedTime += GlobalParam.s_DeltaTime;

        // Past the gate, the state still waits for CanStartBattle, then branches by mode exactly
        // as UpdateReadyWait does.
        if (m_fElapsedTime >= RESTART_OPEN_TIME)
        {
            // UIが表示するまでの時間を過ぎたら、表示側が準備できていればOK
            if(BattleManager.CanStartBattle())
            {
                UIUtility.UILoadingIconFinish();

                if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL)
                {
                    m_eState.ChangeSequence(ESEQ_STATE.eSTART_TUTORIAL);
                    return;
                }

                if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
                {
                    m_eState.ChangeSequence(ESEQ_STATE.eSTART_RUSH_BATTLE);
                    return;
                }

                if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION && MissionManager.IsBossBattle())
                {
                    m_eState.ChangeSequence(ESEQ_STATE.eSTART_BOSS_EVENT);
                    return;
                }

                m_eState.ChangeSequence(ESEQ_STATE.eSTART_BATTLE);
            }
        }
    }
    //--------------------------------------

	private void UpdateStartBattle()
	{
		if (m_eState.GetSequenceInit() == false)
		{
            // The fade-in and the battle start are requested together; later frames only wait for
            // the fade to finish.
            UtilFade.FadeIn(ref GlobalParam.cColorBlack, false);
			BattleManager.StartBattle();

            m_eState.SetSequenceInit(true);
		}
        else
        {
            // フェードイン終了
            if (UtilFade.GetFinish())
                m_eState.ChangeSequence(ESEQ_STATE.eUPDATE_BATTLE);
        }
    }

	private void UpdateBattle()
	{
		// Polls BattleManager every frame until the battle reports that it has ended.
		if (m_eState.GetSequenceInit() == false)
		{
			m_eState.SetSequenceInit (true);
		}

        // バトルはそのうち終わる
        if (BattleManager.IsEndBattle ())
        {
            m_eState.ChangeSequence (ESEQ_STATE.eFINISH_BATTLE);
        }
	}

    //--------------------------------------

    private void UpdateStartRushBattle()
    {
        // Same shape as UpdateStartBattle, but starts the battle through ScrapRushManager.
        if (m_eState.GetSequenceInit() == false)
        {
            UtilFade.FadeIn(ref GlobalParam.cColorBlack, false);
            ScrapRushManager.StartRushBattle();

            m_eState.SetSequenceInit(true);
        }
        else
        {
            // フェードイン終了
            if (UtilFade.GetFinish())
                m_eState.ChangeSequence(ESEQ_STATE.eUPDATE_RUSH_BATTLE);
        }
    }

    /// <summary>
    /// Polls ScrapRushManager for the end of the rush battle.
    /// </summary>
    private void UpdateRushBattle()
    {
        if (m_eState.GetSequenceInit() == false)
        {
            m_eState.SetSequenceInit(true);
        }

        // バトルはそのうち終わる
        if (ScrapRushManager.IsEndBattle())
        {
            m_eState.ChangeSequence(ESEQ_STATE.eFINISH_RUSH_BATTLE);
        }
    }

    /// <summary>
    /// 強制終了
    /// </summary>
    private void UpdateFinishRushBattle()
    {
        // Opens the battle-finish UI once; later frames wait until it reports open, then leave.
        if (m_eState.GetSequenceInit() == false)
        {
            ScrapRushManager.FinishRushBattle();

            // リザルトへ
            UIUtility.Open(UI.EUI_PARTS_ID.eID_BATTLE_FINISH);

            m_eState.SetSequenceInit(true);
        }

        if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eID_BATTLE_FINISH))
        {
            // A retire skips the result and goes straight to the end fade; otherwise the result
            // flow runs.
            if (BattleManager.IsRetire())
            {
                // 離脱した場合はすぐ終わる(ラッシュ用)
                m_eState.ChangeSequence(ESEQ_STATE.eEND_WAIT);
            }
            else
            {
                // 結果発表
                m_eState.ChangeSequence(ESEQ_STATE.eSTART_RESULT);
            }
        }
    }

    /// <summary>
    /// ボスイベントの準備と開始演出
    /// </summary>
    private void UpdateStartMissionBossEvent()
    {
        // Setup runs on one frame and returns; the next frame plays the opening timeline.
        if (m_eState.GetSequenceInit() == false)
        {
            // コックピット生成
            for(int i = 0; i < 4; i++)
            {
                // Four cockpit characters use matching offsets from three enums. For example, i =
                // 2 gives id eID_ENEMY_BOSS + 2, skin eID_SKIN_DOLL_01_01 + 2 and type
                // (EEMENY_TYPE)2, so these enums must keep their order.
                EnemyManager.CreateTimelineEventCharacter(
                    (int)EnemyManager.ECHARA_ID.eID_ENEMY_BOSS + i, 
                    Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01 + i, 
                    (EnemyManager.EEMENY_TYPE)i);
            }

            // ロボ生成
            EnemyManager.CreateTimelineEventBossRobot((int)EnemyManager.ECHARA_ID.eID_ENEMY_BOSS_ROBO);

            //　コックピット内のミライ
            EnemyManager.CreateTimelineEventCharacter(
                (int)EnemyManager.ECHARA_ID.eID_ENEMY_SMALL_BOSS,
                Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09, 
                EnemyManager.EEMENY_TYPE.eSMALL_BOSS);

            // Three normal enemies: ids eID_ENEMY_NORMAL + 0..2, types eENEMY_1 + 0..2, all with
            // one shared skin.
            for (int i = 0; i < 3; i++)
            {
                EnemyManager.EEMENY_TYPE eType = EnemyManager.EEMENY_TYPE.eENEMY_1 + i;

                EnemyManager.CreateTimelineEventCharacter(
                    (int)EnemyManager.ECHARA_ID.eID_ENEMY_NORMAL + i,
                    Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_ENEMY_01,
                    eType);
            }

            // プレイヤーの待機アニメ設定
            PlayerManager.PlayerCharacterData[] roPlayerCharacters = PlayerManager.GetCharacters();
            // Null-character slots are skipped, but the pose index still uses the slot index i. A
            // player in slot 2 gets eCONTROL_POSE_STANDBY + 2 even if slot 1 is empty.
            for (int i = 0; i < roPlayerCharacters.Length; ++i)
            {
                if(roPlayerCharacters[i].m_bNullCharacter)
                {
                    continue;
                }
                roPlayerCharacters[i].m_cCharacter.SetPause(true);
                roPlayerCharacters[i].m_cCharacter.GetTimelineActor().PlayableActor((int)TimelineController.ECONTROL_ACTOR.eCONTROL_POSE_STANDBY + i);
            }

            // キューブ無効
            var lsNormalCubes = TileManager.GetNormalCubes();
            // Normal cubes are hidden during the event; UpdateFinishMissionBossEvent turns them
            // back on.
            for(int i = 0; i < lsNormalCubes.Count;i++)
            {
                lsNormalCubes[i].gameObject.SetActive(false);
            }

            m_eState.SetSequenceInit(true);

            return;
        }
        else
        {
            // 開始演出
            Vector3 vZero = GlobalParam.vZero;

            // Input switches to UI so UpdateMissionBossEvent can read start or back presses as a
            // skip.
            TimelineEventManager.PlayEvent(ref vZero, "lanrolia_mission_boss_start", true);
            m_eState.ChangeSequence(ESEQ_STATE.eUPDATE_BOSS_EVENT);
            ScrapDollInputManager.ChangeInputType(EINPUT_TYPE.eUI);
        }
    }

    /// <summary>
    /// ラスボスバトル始まり演出
    /// </summary>
    private void UpdateMissionBossEvent()
    {
        // Step 0 waits for the timeline to end or a skip. Step 1 waits for the skip fade-out and
        // then stops the event. Step 2 moves to the finish state. A natural end jumps from step 0
        // to step 2 with no fade.
        if (m_eState.GetSequenceInit() == false)
        {
            m_eState.SetSequenceInit(true);
        }

        if(m_eState.GetStep() == 0)
        {
            // 演出が終わったら次へ
            if(TimelineEventManager.IsPlaying() == false)
            {
                m_eState.ChangeStep(2);
                return;
            }

            // スキップ処理チェック
            if (ScrapDollInputManager.IsStart() || ScrapDollInputManager.IsBack())
            {
                m_eState.NextStep();

                // Fade開始
                if(UtilFade.GetStatus() == UtilFade.ESTATUS.eLOST)
                {
                    UtilFade.FadeOut(ref GlobalParam.cColorBlack, false);
                }
                else if (UtilFade.GetFinish() == true)
                {
                    // フェードアウトしてる最中ならそのまま続ける
                    UtilFade.FadeOut(ref GlobalParam.cColorBlack, false);
                }
            }
        }
        else if(m_eState.GetStep() == 1)
        {
            // フェード中
            if(UtilFade.GetFinish() == true)
            {
                // The event is stopped only after the screen is fully black, so the cut is not
                // seen.
                m_eState.NextStep();

                // もし演出が終わっていなければ強制終了
                TimelineEventManager.StopEvent();
            }
        }
        else if(m_eState.GetStep() == 2)
        {
            m_eState.ChangeSequence(ESEQ_STATE.eFINISH_BOSS_EVENT);
        }
    }

    private void UpdateFinishMissionBossEvent()
    {
        if (m_eState.GetSequenceInit() == false)
        {
            // After the timeline ends, the boss is put into its battle pose: yaw 180 at (5.5, 0,
            // 7.5). The small boss is re-parented into the boss's cockpit node with a local offset
            // and a 90-degree roll, its animator is reinitialised, and its behaviour AI is
            // stopped.
            EnemyManager.FinishTimelineEvent();
            // 戦闘用のボスキャラをリセット
            BossCharacter boss = EnemyManager.GetBossCharcter();
            Character smallBoss = EnemyManager.GetSmallBossCharacter();

            boss.GetSelfTransform().localEulerAngles = new Vector3(0, 180f, 0);
            boss.GetSelfTransform().localPosition = new Vector3(5.5f, 0f, 7.5f);

            smallBoss.GetSelfTrans().SetParent(boss.GetNodeTransfrom(Character.ECHARA_TRANSFORM.eCOCKPIT));
            smallBoss.GetSelfTrans().localPosition = new Vector3(-0.345f, 0f, 0f);
            smallBoss.GetSelfTrans().localEulerAngles = new Vector3(0f, 0f, 90f);

            smallBoss.InitAnimator();

            EnemyCharacter enemy = smallBoss as EnemyCharacter;
            enemy.m_cBT.StopAI();
            // ゲームシーンの準備

            // キューブ有効
            var lsNormalCubes = TileManager.GetNormalCubes();
            for (int i = 0; i < lsNormalCubes.Count; i++)
            {
                lsNormalCubes[i].gameObject.SetActive(true);
            }

            m_eState.SetSequenceInit(true);
        }

        // This runs on every call, not only after setup, so this state lasts a single frame before
        // eSTART_BATTLE fades in.
        m_eState.ChangeSequence(ESEQ_STATE.eSTART_BATTLE);
    }

    //--------------------------------------

    private void UpdateStartTutorial()
    {
        // A battle is started and a fade-in requested only in sudden death; otherwise the state
        // just waits for whatever fade state UtilFade reports.
        if (m_eState.GetSequenceInit() == false)
        {
            if (BattleManager.IsSuddenDeath())
            {
                UtilFade.FadeIn(ref GlobalParam.cColorBlack, false);
                BattleManager.StartBattle();
            }

            m_eState.SetSequenceInit(true);
        }
        else
        {
            // フェードイン終了
            if (UtilFade.GetFinish())
                m_eState.ChangeSequence(ESEQ_STATE.eUPDATE_TUTORIAL);
        }
    }

    /// <summary>
    /// While the tutorial runs, this state watches for the battle inside it to end. When the
    /// tutorial stops, a battle still in its battle step is forced to finish and the scene moves to
    /// eFINISH_TUTORIAL.
    /// </summary>
    private void UpdateTutorial()
    {
        if (m_eState.GetSequenceInit() == false)
        {
            m_eState.SetSequenceInit(true);
        }

        // もしバトル中のチュートリアルが終了していたら強制でバトルを終了する
        if (TutorialManager.IsPlaying() == false)
        {
            if (TutorialManager.GetCurrentSequence() == TutorialManager.ESEQ_STATE.eUPDATE_BATTLE)
            {
                BattleManager.ForciblyBattleFinish();
            }

            // リザルトへ
            m_eState.ChangeSequence(ESEQ_STATE.eFINISH_TUTORIAL);
        }
        else
        {
            // バトルの終了処理を回付ける.
            // チュートリアル早送りでも終わるように
            if (TutorialManager.GetCurrentSequence() == TutorialManager.ESEQ_STATE.eUPDATE_BATTLE && BattleManager.IsEndBattle())
            {
                // A win by team A is rewarded once: the save-data flag blocks repeats. The reward
                // value becomes m_nBonusJunkPoint and is added to the user's junk points. A later
                // clear, or a loss, adds nothing here.
                GameDefine.ETEAM_TYPE eWinTeamID = BattleUtility.GetAliveTeamID();
                if (eWinTeamID == GameDefine.ETEAM_TYPE.eTEAM_A && !GameParam.GetSaveData().m_bCompleteTutorial)
                {
                    GameParam.GetSaveData().m_bCompleteTutorial = true;
                    GameParam.GetGlobalGameParam().m_nBonusJunkPoint = ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.TUTORIAL_CLEAR_REWARD);
                    GameParamUtil.AddUserDataJunkPoint(GameParam.GetGlobalGameParam().m_nBonusJunkPoint);
                }
                // The tutorial battle goes through the normal finish and result flow; the result's
                // eFINISH_TUTORIAL transition brings it back to eFINISH_TUTORIAL.
                m_eState.ChangeSequence(ESEQ_STATE.eFINISH_BATTLE);
            }
        }
    }

    /// <summary>
    /// TransitionTutorialScreen is called on every frame where IsStartHome is true. The scene ends
    /// only when the tutorial's own sequence returns to eNONE.
    /// </summary>
    private void UpdateFinishTutorial()
    {
        if (m_eState.GetSequenceInit() == false)
        {
            m_eState.SetSequenceInit(true);
        }

        // ホームへ遷移
        if (TutorialManager.IsStartHome())
        {
            SceneHome.TransitionTutorialScreen();
        }
        // バトルシーンの終了
        if (TutorialManager.GetCurrentSequence() == TutorialManager.ESEQ_STATE.eNONE)
        {
            m_eState.ChangeSequence(ESEQ_STATE.eEND_WAIT);
        }
    }


    //--------------------------------------

    /// <summary>
    /// トータルバトル演出
    /// </summary>
    private void UpdateFinishBattle()
	{
		// The finish UI opens once. When it reports open, the outcome is resolved. A retire ends
		// at once, failing the mission in mission mode. Sudden death either fails the mission or
		// restarts the scene directly, skipping the result. Mission battles are scored as win or
		// fail, and the rest go to the result.
		if (m_eState.GetSequenceInit() == false)
		{
            // リザルトへ
            UIUtility.Open(UI.EUI_PARTS_ID.eID_BATTLE_FINISH);

			m_eState.SetSequenceInit (true);
		}

        if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eID_BATTLE_FINISH))
        {
            if (BattleManager.IsRetire())
            {
                if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
                {
                    MissionManager.RetireMission();
                }

                // 離脱した場合はすぐ終わる
                m_eState.ChangeSequence(ESEQ_STATE.eEND_WAIT);
            }
            else
            {
                // ミッション以外のサバイバルならサドンデスの対象プレイヤーを設定
                if (
                    GameParam.GetGameMode() != GameDefine.EGAME_MODE.eMISSION && BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL)
                {
                    // In survival outside mission mode this sets who is in sudden death; the
                    // IsSuddenDeath check below then decides whether a restart happens.
                    BattleManager.SetSuddenDeathPlayer();
                }

                if (BattleManager.IsSuddenDeath())
                {
                    // ミッションの場合はサドンデスを解除してミッション再挑戦にする
                    if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
                    {
                        BattleManager.CancelSuddenDeath();

                        MissionManager.FailureMission();
                    }
                    else
                    {
                        // The restart skips the result screen, so m_bRestartFromResult is set
                        // false and UpdateStartRestart does not end a result scene.
                        RestartScene();

                        m_bRestartFromResult = false;

                        return;
                    }
                }
                else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
                {
                    bool isWin = false;
                    // How a win is decided depends on the battle mode. In point and junk-steal
                    // modes team A must be the only top team; in other modes team A must be the
                    // surviving team.
                    if (GameParam.GetBattleMode() == EBATTLE_MODE.ePOINT)
                    {
                        List<GameDefine.ETEAM_TYPE> loWinner = new List<GameDefine.ETEAM_TYPE>();
                        BattleUtility.GetMostPointTeamID(ref loWinner, true);
                        // A tie matters here: if teams A and B share the highest points, loWinner
                        // has two entries and the mission counts as failed.
                        if(loWinner.Count == 1 && loWinner[0] == GameDefine.ETEAM_TYPE.eTEAM_A)
                        {
                            isWin = true;
                        }
                    }
                    else if(GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
                    {
                        List<GameDefine.ETEAM_TYPE> loWinner = new List<GameDefine.ETEAM_TYPE>();
                        BattleUtility.GetMostTerritoryPointTeamID(ref loWinner);
                        if (loWinner.Count == 1 && loWinner[0] == GameDefine.ETEAM_TYPE.eTEAM_A)
                        {
                            isWin = true;
                        }
                    }
                    else
                    {
                        GameDefine.ETEAM_TYPE eTeamType = BattleUtility.GetAliveTeamID();
                        isWin = (eTeamType == GameDefine.ETEAM_TYPE.eTEAM_A);
                    }

                    if (isWin)
                    {
                        MissionManager.ClearMission();
                        // A clear adds whatever bonus is currently stored in m_nBonusJunkPoint to
                        // the user's junk points.
                        GameParamUtil.AddUserDataJunkPoint(GameParam.GetGlobalGameParam().m_nBonusJunkPoint);
                    }
                    else
                    {
                        MissionManager.FailureMission();
                    }
                }

                // 結果発表
                m_eState.ChangeSequence(ESEQ_STATE.eSTART_RESULT);
            }
		}
	}

	private void UpdateStartResult()
	{
		// Opens the transition fade and returns; the result scene starts only after that UI
		// reports open on a later frame.
		if (m_eState.GetSequenceInit() == false)
		{
            // リザルトトランジションを行うようにするので、フェードを挟む
            UIUtility.Open(UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE);
            m_eState.SetSequenceInit(true);
            return;
		}

        if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE))
        {
            // 再生中のSEを止める
            SoundManager.StopSE(-1);

            // リザルトシーン初期化処理
            BattleResultManager.StartResultScene();
            m_eState.ChangeSequence(ESEQ_STATE.eUPDATE_RESULT);
		}
	}

	private void UpdateResult()
	{
		// Waits for the result scene to end, then routes on its chosen transition.
		if (m_eState.GetSequenceInit() == false)
        {
            m_eState.SetSequenceInit(true);
        }

        if(BattleResultManager.IsEnd() == true)
        {
            // Cleared first so that only the restart branches below leave it true;
            // UpdateStartRestart then ends the result scene.
            m_bRestartFromResult = false;

            switch(BattleResultManager.GetEndTransitionType())
            {
                case BattleResultManager.EEND_TRANSITION_TYPE.eBATTLE_PREPARE:
                    // End branches go through eEND_WAIT, which ends the result scene after the
                    // fade-out unless the player retired.
                    m_eState.ChangeSequence(ESEQ_STATE.eEND_WAIT);
                    SceneHome.TransitionBattlePrepareScreen();
                    break;
                case BattleResultManager.EEND_TRANSITION_TYPE.eMODE_SELECT:
                    // シーン終了
                    m_eState.ChangeSequence(ESEQ_STATE.eEND_WAIT);
                    break;
                case BattleResultManager.EEND_TRANSITION_TYPE.eRESTART:
                    // シーンリスタート
                    RestartScene();

                    // Set after RestartScene, which only changes state, so the flag is ready when
                    // UpdateStartRestart reads it on the next frame.
                    m_bRestartFromResult = true;
                    break;
                case BattleResultManager.EEND_TRANSITION_TYPE.eSTAGE_SELECT:
                    // シーン終了
                    m_eState.ChangeSequence(ESEQ_STATE.eEND_WAIT);

                    // ホームへ遷移
                    SceneHome.TransitionStageSelectScreen();
                    break;
                case BattleResultManager.EEND_TRANSITION_TYPE.eMISSION_NEXT:
                case BattleResultManager.EEND_TRANSITION_TYPE.eMISSION_CONTINUE:
                    // シーンリスタート
                    RestartScene();

                    m_bRestartFromResult = true;
                    break;
                case BattleResultManager.EEND_TRANSITION_TYPE.eMISSION_END:
                    {
                        MissionManager.EndMission();

                        // シーン終了
                        m_eState.ChangeSequence(ESEQ_STATE.eEND_WAIT);
                    }
                    break;
                case BattleResultManager.EEND_TRANSITION_TYPE.eFINISH_TUTORIAL:
                    m_eState.ChangeSequence(ESEQ_STATE.eFINISH_TUTORIAL);
                    break;
                case BattleResultManager.EEND_TRANSITION_TYPE.eTUTORIAL_FAILURE:
                    // The tutorial is restarted at its battle step with its current start-to-last
                    // and start-home options, and the battle scene reloads.
                    TutorialManager.StartTutorial(TutorialManager.ESEQ_STATE.eUPDATE_BATTLE, TutorialManager.IsStartToLast(), TutorialManager.IsStartHome());
                    RestartScene();

                    m_bRestartFromResult = true;
                    break;
            }
        }
    }

    //--------------------------------------

    private void UpdateEndWait()
	{
		// A black fade-out is requested once. When it finishes, the result scene is closed unless
		// the player retired, since a retire skipped the result. The loading icon is then
		// requested before eEND.
		if (m_eState.GetSequenceInit() == false)
		{
            UtilFade.FadeOut(ref GlobalParam.cColorBlack, false);

			m_eState.SetSequenceInit(true);
		}
		else
		{
            // フェードアウト完了
            if (UtilFade.GetFinish())
            {
                if (BattleManager.IsRetire() == false)
                {
                    // Resultの終了処理
                    BattleResultManager.EndResultScene();
                }
                // SceneHomeへ戻る用意を始める
                UIUtility.UILoadingIconStart(false);

                m_eState.ChangeSequence(ESEQ_STATE.eEND);
            }
		}
	}

	/// <summary>
	/// Returns until the loading icon UI reports open. Then, once only, BGM and SE volumes are set
	/// to 0 and the home-change coroutine starts.
	/// </summary>
	private void UpdateEnd()
	{
        // ローディングアイコンが表示されているなら待つ.
        if (UIUtility.IsOpend(UI.EUI_PARTS_ID.eID_LOADING_ICON) == false)
        {
            return;
        }

        if (m_eState.GetSequenceInit() == false)
        {
            // ホームへ戻る間は音量を0にしておく
            SoundManager.SetVolumeBGM(0);
            SoundManager.SetVolumeSE(0);
            StartCoroutine(ChangeHomeScene());

            m_eState.SetSequenceInit(true);
        }
		
	}

    /// <summary>
    /// Waits 2 seconds of scaled game time through WaitForSeconds. It then ends the battle,
    /// releases the battle icon category and changes to the home scene, in that order.
    /// </summary>
    IEnumerator ChangeHomeScene()
    {
        yield return new WaitForSeconds(2f);

        // Battle直前にキャラクター生成していたので削除処理
        BattleManager.EndBattle();

        // バトル用アイコンの解放
        UIManager.ReleaseCategory(EICON_CATEGORY.eBATTLE);

        // 必ずHomeScreenの準備が整ったタイミングでいかなければならない
        ScrapDollSceneManager.ChangeScene(SceneDefine.ESCENE.eHOME, false);
    }
	//--------------------------------------

	/// <summary> このシーンの再開(ロードしまくるので遅い) </summary>
	static public void RestartScene()
	{
        // Must only be called while a SceneBattle is the current scene; otherwise the as-cast
        // yields null and the next line throws NullReferenceException.
        var cBattleScene = ScrapDollSceneManager.GetCurrentSceneObject() as SceneBattle;

		cBattleScene.m_eState.ChangeSequence (ESEQ_STATE.eSTART_RESTART);
    }

    /// <summary> バトルしてるか? </summary>
    static public bool IsBattlePlaying()
    {
        var cBattleScene = ScrapDollSceneManager.GetCurrentSceneObject() as SceneBattle;

        if(cBattleScene != null)
        {
            // Uses the numeric order of ESEQ_STATE: the battle, rush, boss-event, tutorial, result
            // and end states all return true.
            return (int)cBattleScene.m_eState.GetSequence() >= (int)ESEQ_STATE.eSTART_BATTLE;
        }

        return false;
    }

    /// <summary>
    /// チュートリアルのシーケンスに移行しているか
    /// </summary>
    /// <returns></returns>
    static public bool IsSetupTutorial()
    {
        var cBattleScene = ScrapDollSceneManager.GetCurrentSceneObject() as SceneBattle;

        if (cBattleScene != null)
        {
            // True only during the single eSTART_TUTORIAL state, not the tutorial states after it.
            return (cBattleScene.m_eState.GetSequence() == ESEQ_STATE.eSTART_TUTORIAL);
        }

        return false;
    }
}
