/*
 * Runs the tutorial as a per-frame state machine over ESEQ_STATE. Each explanation stage is its
 * own TutorialSequenceBase subclass, which the manager drives through StartLoad, IsLoaded,
 * SetupSequence, StartSequence, Update and Finish. StartTutorial stores the first stage in
 * m_eNextState and enters eSTART_TUTORIAL, which joins two players, waits for the scene and the
 * sequence to load, fades in and switches to that stage. When a stage's Update returns true, the
 * manager fades to the stage from GetNextSequence, or goes straight to eEND in single-stage mode
 * or when that stage is eEND. While a stage runs, a pause screen can freeze Time.timeScale until
 * resume or retire.
 */
using System;
using UnityEngine;

/// <summary>
/// チュートリアル全体進行制御クラス
/// </summary>
public class TutorialManager : ManagerBase<TutorialManager>
{
	/// <summary>
	/// 操作フラグ(ビットMASK)
	/// </summary>
	[FlagsAttribute]
	public enum EPLAYABLE_ACTION_FLAG
	{
		/// <summary>
		/// Bit 0 is its own value, so eNONE is nonzero and is tested like any other action bit.
		/// </summary>
		eNONE					= 1 << 0,	// 操作未許可
		eMOVE					= 1 << 1,	// 移動操作許可
		eNORMAL_PUSH			= 1 << 2,	// 押し込み操作許可
		eSMALL_PUSH				= 1 << 3,	// 小押し込み操作許可
		eMAX_PUSH				= 1 << 4,	// Max押し込み操作許可
		eCREATE_BLOCK			= 1 << 5,	// キューブ生成操作許可
		/// <summary>
		/// 0x3E = 2+4+8+16+32, the union of eMOVE through eCREATE_BLOCK; eNONE's value 1 is not
		/// included.
		/// </summary>
		eALL					= 0x3E,		// 全操作
	}


	/// <summary>
	/// シーケンス
	/// </summary>
	public enum ESEQ_STATE
	{
		eNONE,
		eFADE,				// シーケンス遷移フェード

		eSTART_TUTORIAL,	// チュートリアルスタート

		eUPDATE_MOVE,				// 移動説明
		eUPDATE_PUSH,				// 押し込み説明
		eUPDATE_RESPONSE,			// リスポーン説明
		eUPDATE_CREATE_BLOCK,		// キューブ生成説明
		eUPDATE_LEVEL_UP,			// レベルアップ説明

		eUPDATE_BATTLE,		// バトル説明

		eEND
	}


	/// <summary>
	/// Stage to enter after the current transition. It is set by StartTutorial or from the finished
	/// sequence, and reset to eNONE once the switch is made.
	/// </summary>
	private ESEQ_STATE m_eNextState = ESEQ_STATE.eNONE;

	private UtilSequence<ESEQ_STATE> m_eSeqState = new UtilSequence<ESEQ_STATE>();

	private GameObject m_cReferee = null;

	private EPLAYABLE_ACTION_FLAG m_ePlayableActionFlag = EPLAYABLE_ACTION_FLAG.eNONE;

	/// <summary>
	/// Stage object for the running state; replaced during the fade and set to null in
	/// UpdateTutorialEnd.
	/// </summary>
	private TutorialSequenceBase m_cCurrentSequence = null;

	/// <summary>
	/// When false, the tutorial ends after the first finished stage instead of moving on to the
	/// next one.
	/// </summary>
	private bool m_bStartToLast = true;

	/// <summary>
	/// Input type that was active before the pause screen opened; it is restored when the pause
	/// screen closes.
	/// </summary>
	private EINPUT_TYPE m_ePrevPauseInputType = EINPUT_TYPE.eNONE;



	// 管理取得(識別IDは必ず設定)
	public override EMANAGER_TYPE ManagerType(){ return EMANAGER_TYPE.eTUTORIAL; }


	private void Update()
	{
		// eNONE has no case, so the manager does nothing until StartTutorial changes the state.
		switch( m_eSeqState.GetSequence() )
		{
			case ESEQ_STATE.eFADE:				// シーケンス遷移フェード
				UpdateFade();
				break;
			case ESEQ_STATE.eSTART_TUTORIAL:	// チュートリアルスタート
				UpdateStartTutorial();
				break;
			case ESEQ_STATE.eUPDATE_MOVE:					// 移動説明
			case ESEQ_STATE.eUPDATE_PUSH:					// 押し込み説明
			case ESEQ_STATE.eUPDATE_RESPONSE:				// リスポーン説明
			case ESEQ_STATE.eUPDATE_CREATE_BLOCK:			// キューブ生成説明
			case ESEQ_STATE.eUPDATE_LEVEL_UP:				// レベルアップ説明
			case ESEQ_STATE.eUPDATE_BATTLE:					// バトル説明
				UpdateTutorial();
				break;
			case ESEQ_STATE.eEND:
				UpdateTutorialEnd();
				break;
		}
	}


	// フェードアクション
	private void UpdateFade()
	{
		if( !m_eSeqState.GetSequenceInit() )
		{
			UtilFade.FadeOut( ref GlobalParam.cColorBlack );
			m_eSeqState.SetSequenceInit( true );
		}

		// Step 0 waits for the fade-out to finish before tearing down the old stage, so the swap
		// happens behind a black screen.
		if( m_eSeqState.GetStep() == 0 )
		{
			if( UtilFade.GetFinish() )
			{
				m_cCurrentSequence.Finish();
				TileManager.DestroyField();
				PlayerManager.RestartBattle();

				// GetSequence() is eFADE at this point, because the state has already changed to
				// the fade.
				GameSystemManager.OnEndTutorialNotify( m_eSeqState.GetSequence() );

				// m_eNextState was taken from the finished sequence. It must be one of the six
				// explanation states, otherwise the factory returns null.
				m_cCurrentSequence = GetTutorialSequence( m_eNextState );
				m_cCurrentSequence.StartLoad();

				StageManager.StartCreateStage();

				m_eSeqState.NextStep();
			}
		}
		else if( m_eSeqState.GetStep() == 1 )
		{
			// Step 1 waits for both the stage build and the new sequence's own loading before
			// setup and fade-in.
			if( StageManager.IsLoaded() && m_cCurrentSequence.IsLoaded() )
			{
				m_cCurrentSequence.SetupSequence();

				UtilFade.FadeIn( ref GlobalParam.cColorBlack );

				m_eSeqState.NextStep();
			}
		}
		else if( m_eSeqState.GetStep() == 2 )
		{
			if( UtilFade.GetFinish() )
			{
				// Switching happens before m_eNextState is cleared; UpdateTutorial's init then
				// runs on the next frame.
				m_eSeqState.ChangeSequence( m_eNextState );
				m_eNextState = ESEQ_STATE.eNONE;
			}
		}
	}


	// チュートリアルスタート
	private void UpdateStartTutorial()
	{
		if( !m_eSeqState.GetSequenceInit() )
		{
			// The first stage comes from StartTutorial's argument and must map to a sequence in
			// GetTutorialSequence.
			m_cCurrentSequence = GetTutorialSequence( m_eNextState );
			m_cCurrentSequence.StartLoad();

			PlayerManager.JoinPlayer( ECHARACTER_NO.eNO_1, GamepadInput.GamePad.Index.Min );
			PlayerManager.SetPlayerCharacter( ECHARACTER_NO.eNO_1, Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_MAGNEX );
			PlayerManager.JoinPlayer( ECHARACTER_NO.eNO_2, GamepadInput.GamePad.Index.Two );
			PlayerManager.SetPlayerCharacter( ECHARACTER_NO.eNO_2, Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_SWEEPPROTO );

			// Team indices 0 to 3 put each of the four slots on its own team.
			GameParam.GetPlayerParam( ECHARACTER_NO.eNO_1 ).m_nTeamIndex = 0;
			GameParam.GetPlayerParam( ECHARACTER_NO.eNO_2 ).m_nTeamIndex = 1;
			GameParam.GetPlayerParam( ECHARACTER_NO.eNO_3 ).m_nTeamIndex = 2;
			GameParam.GetPlayerParam( ECHARACTER_NO.eNO_4 ).m_nTeamIndex = 3;

			GameParam.SetBattleMode( EBATTLE_MODE.eSURVIVAL );

			m_eSeqState.SetSequenceInit( true );
		}

		switch( m_eSeqState.GetStep() )
		{
			case 0:
				// Waits until the battle scene reports its tutorial setup and the stage has
				// loaded, then sets it up.
				if( SceneBattle.IsSetupTutorial() && m_cCurrentSequence.IsLoaded() )
				{
					ScrapDollInputManager.SetGamePadOperatorIndex( GamepadInput.GamePad.Index.Min );

					m_cCurrentSequence.SetupSequence();

					// The referee is found by name and placed at a fixed position, turned 180
					// degrees around Y; if no object has that name, Find returns null and the next
					// line throws.
					m_cReferee = GameObject.Find( "chrmd_02_referee_01" );
					m_cReferee.transform.localPosition = new Vector3( 6.0f, 1.5f, 11.0f );
					m_cReferee.transform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );

					UtilFade.FadeIn( ref GlobalParam.cColorBlack );

					m_eSeqState.NextStep();
				}
				break;
			case 1:
				if( UtilFade.GetFinish() )
				{
					m_eSeqState.ChangeSequence( m_eNextState );
					m_eNextState = ESEQ_STATE.eNONE;
				}
				break;
		}
	}


	// チュートリアルシーケンスアップデート
	private void UpdateTutorial()
	{
		if( !m_eSeqState.GetSequenceInit() )
		{
			// Each stage entry switches input to action and withholds all actions (eNONE) before
			// StartSequence, which can then grant them.
			GameSystemManager.OnStartTutorialNotify( m_eNextState );


			ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eACTION );
			SetPlayerPlayableAction( EPLAYABLE_ACTION_FLAG.eNONE );

			m_cCurrentSequence.StartSequence( this );

			m_eSeqState.SetSequenceInit( true );
		}


		// ポーズボタンが押されていればポーズ画面を開く
		if( m_eSeqState.GetStep() == 0 )
		{
			// The pause screen is offered only when the tutorial was started from home; otherwise
			// every frame updates the sequence.
			if( IsStartHome() && ScrapDollInputManager.IsPauseButton() )
			{
				// Time is frozen and the current input type is saved so it can be restored when
				// the pause ends.
				Time.timeScale = 0.0f;
				UIUtility.OpenPauseScreen();

				m_ePrevPauseInputType = ScrapDollInputManager.GetInputType();
				ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eUI );

				SoundManager.PauseBGM( -1 );
				SoundManager.PauseSE( -1 );
				SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_CANCEL );

				GameSystemManager.OnBattlePauseNotify();
		
				m_eSeqState.NextStep();
			}
			else
			{
				// シーケンスアップデート
				if( m_cCurrentSequence.Update( this ) )
				{
					// Input is cleared as a finished stage is left, so no action reaches the
					// transition.
					ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eNONE );

					if( m_bStartToLast )
					{
						m_eNextState = m_cCurrentSequence.GetNextSequence();
						// A stage whose next state is eEND, such as the battle, skips the fade and
						// ends the tutorial at once.
						if( m_eNextState == ESEQ_STATE.eEND )	m_eSeqState.ChangeSequence( ESEQ_STATE.eEND );
						else									m_eSeqState.ChangeSequence( ESEQ_STATE.eFADE );
					}
					else
					{
						// In single-stage mode, any finished stage ends the tutorial.
						m_eSeqState.ChangeSequence( ESEQ_STATE.eEND );
					}
				}
			}
		}
		// ポーズ画面に入っている
		else if( m_eSeqState.GetStep() == 1 )
		{
			// Polled every frame while paused; Update still runs with Time.timeScale at 0.
			EBATTLE_PAUSE_BUTTON_TYPE eType = UIUtility.GetPausePushType();
			switch( eType )
			{
				case EBATTLE_PAUSE_BUTTON_TYPE.eRESUME:
					SoundManager.ResumeBGM( -1 );
					SoundManager.ResumeSE( -1 );

					m_eSeqState.ChangeStep( 0 );
					break;
				case EBATTLE_PAUSE_BUTTON_TYPE.eRETIRE:
					m_eSeqState.ChangeSequence( ESEQ_STATE.eEND );
					break;
				default:
					// No button pushed yet, so return early: time stays frozen and input stays on
					// UI.
					return;
			}

			// Both resume and retire restore time scale and the saved input type.
			Time.timeScale = 1.0f;

			GameSystemManager.OnBattlePauseEndNotify();

			ScrapDollInputManager.ChangeInputType( m_ePrevPauseInputType );
			m_ePrevPauseInputType = EINPUT_TYPE.eNONE;
		}
	}


	// チュートリアル終了
	private void UpdateTutorialEnd()
	{
		if( !m_eSeqState.GetSequenceInit() )
		{
			m_eSeqState.SetSequenceInit( true );
		}

		// This runs in one frame: finish and drop the stage, notify with eEND, record the first
		// clear, then go to eNONE so IsPlaying returns false.
		m_cCurrentSequence.Finish();
		m_cCurrentSequence = null;

		GameSystemManager.OnEndTutorialNotify( m_eSeqState.GetSequence() );
	

		// チュートリアルクリア
		if( GameParam.GetSystemFlag( GameDefine.ESYSTEM_FLAG_ID.eTUTORIAL_CLEAR ) == 0 )
		{
			// The clear flag is written and saved only while it is still 0, so repeat clears do
			// not save again.
			GameParam.SetSystemFlag( GameDefine.ESYSTEM_FLAG_ID.eTUTORIAL_CLEAR, 1 );
			ScrapDollFileSystem.Save();
		}

		m_eSeqState.ChangeSequence( ESEQ_STATE.eNONE );
	}


	// シーケンスファクトリー
	private static TutorialSequenceBase GetTutorialSequence( ESEQ_STATE eState )
	{
		// Returns a new instance on each call; eNONE, eFADE, eSTART_TUTORIAL and eEND give null.
		switch( eState )
		{
			case ESEQ_STATE.eUPDATE_MOVE:			return new TutorialSequenceMove();
			case ESEQ_STATE.eUPDATE_PUSH:			return new TutorialSequencePush();
			case ESEQ_STATE.eUPDATE_RESPONSE:		return new TutorialSequenceResponse();
			case ESEQ_STATE.eUPDATE_CREATE_BLOCK:	return new TutorialSequenceCreateBlock();
			case ESEQ_STATE.eUPDATE_LEVEL_UP:		return new TutorialSequenceLevelup();
			case ESEQ_STATE.eUPDATE_BATTLE:			return new TutorialSequenceBattle();
		}
		return null;
	}



	/// <summary>
	/// チュートリアル開始
	/// </summary>
	public static void StartTutorial( ESEQ_STATE eSeqState = ESEQ_STATE.eUPDATE_MOVE, bool bStartToLast = true, bool bHome = false )
	{
		// Does nothing without an instance. By default it starts at the move stage and runs
		// through every stage in turn.
		if( IsInstance )
		{
			Instance.m_eNextState = eSeqState;
			Instance.m_eSeqState.ChangeSequence( ESEQ_STATE.eSTART_TUTORIAL );
			Instance.m_bStartToLast = bStartToLast;
			GameParam.SetGameMode( GameDefine.EGAME_MODE.eTUTORIAL );
			GameParam.GetGlobalGameParam().m_bTutorialStartHome = bHome;

			GameParam.SetPlayerJoinCount( 1 );
		}
	}


	/// <summary>
	/// チュートリアル実行中？
	/// </summary>
	public static bool IsPlaying()
	{
		if( IsInstance )
		{
			// Any state other than eNONE, including the fade and the end, counts as playing.
			return Instance.m_eSeqState.GetSequence() != ESEQ_STATE.eNONE;
		}

		return false;
	}


	/// <summary>
	/// 現在進行中のシーケンス取得
	/// </summary>
	public static ESEQ_STATE GetCurrentSequence()
	{
		if( IsInstance )
		{
			return Instance.m_eSeqState.GetSequence();
		}

		return ESEQ_STATE.eNONE;
	}


	/// <summary>
	/// プレイヤー操作可能フラグ設定
	/// </summary>
	public static void SetPlayerPlayableAction( EPLAYABLE_ACTION_FLAG eFlag )
	{
		if( IsInstance )
		{
			Instance.m_ePlayableActionFlag = eFlag;
		}
	}


	/// <summary>
	/// プレイヤー操作可能確認
	/// </summary>
	public static bool IsPlayerPlayableAction( EPLAYABLE_ACTION_FLAG eAction )
	{
		if( IsInstance )
		{
			// Bitwise test: with the flag at eALL, 0x3E & eMOVE (0x02) gives 0x02, so true; with
			// the flag at eNONE, 0x01 & 0x02 gives 0, so false.
			return ( Instance.m_ePlayableActionFlag & eAction ) != 0;
		}
		return false;
	}


	/// <summary>
	/// シーケンスを最後まですすめるモード？
	/// </summary>
	public static bool IsStartToLast()
	{
		if( IsInstance )
		{
			return Instance.m_bStartToLast;
		}
		return false;
	}


	/// <summary>
	/// 使用スキンIDの取得
	/// </summary>
	public static Chara.ECHARACTER_SKIN_ID GetCharacterSkinID( ECHARACTER_NO ePlayerNo )
	{
		// Fixed skin per slot; any other value gives eID_NULL.
		switch( ePlayerNo )
		{
			case ECHARACTER_NO.eNO_1:	return Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01;
			case ECHARACTER_NO.eNO_2:	return Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02;
			case ECHARACTER_NO.eNO_3:	return Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03;
			case ECHARACTER_NO.eNO_4:	return Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04;
		}

		return Chara.ECHARACTER_SKIN_ID.eID_NULL;
	}


	/// <summary>
	/// 拠点で開始されたかを判定
	/// </summary>
	public static bool IsStartHome()
	{
		return GameParam.GetGlobalGameParam().m_bTutorialStartHome;
	}


	/// <summary>
	/// チュートリアルを終える
	/// </summary>
	public static void FinishTutorial()
	{
		if( IsInstance )
		{
			// Jumps straight to eEND; the next Update finishes the stage and clears it.
			Instance.m_eSeqState.ChangeSequence( ESEQ_STATE.eEND );
		}
	}
}
