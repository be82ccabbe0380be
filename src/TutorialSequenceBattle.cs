/*
 * Runs the final tutorial stage: a survival battle on a normal stage with two extra CPU players.
 * StartLoad sets the stage and adds players 3 and 4, and SetupSequence prepares every character
 * and pauses them all. Update walks ESTATE from a start cut-in through three tip dialogs to
 * starting the battle, then reports completion once the battle result ends. GetNextSequence
 * returns eEND, so the manager ends the tutorial right after this stage without a fade.
 */
using System;
using UnityEngine;


/// <summary>
/// チュートリアル本戦
/// </summary>
public class TutorialSequenceBattle : TutorialSequenceBase
{
	public const int TIME_LIMITE_INDEX = 1;
	public const int TIME_LIMITE = 2 * 60;


	enum ESTATE
	{
		eNONE,

		eSTART_CUT,				// 開始カットイン
		eTIPS_FALL_BLOCK,		// 落ち物説明
		eTIPS_EVENT,			// イベント説明
		eTIPS_SUDDEN_DEATH,		// サドンデス説明
		eUPDATE,				// チュートリアルアップデート
		eEND_CUT,				// チュートリアルクリアカットイン
	}
	/// <summary>
	/// Stage-local state machine. StartSequence sets it to eSTART_CUT, and each state uses the init
	/// flag to open its UI only once.
	/// </summary>
	private UtilSequence<ESTATE> m_eState = new UtilSequence<ESTATE>();



	// 次シーケンス取得
	public override TutorialManager.ESEQ_STATE GetNextSequence(){ return TutorialManager.ESEQ_STATE.eEND; }


	// ロード開始
	public override void StartLoad()
	{
		// When this stage is reached through the manager's fade, StartCreateStage runs right after
		// StartLoad, so the stage set here is the one that gets built.
		StageManager.SetStage( Stage.ESTAGE_ID.eID_NORMAL_STAGE_00, CharaAI.ECHARA_AI_ID.eID_AI_ABE_CHILD, 0 );
		BattleManager.RefleshStageID();

		// Players 3 and 4 join only for this stage, adding to the two joined at tutorial start.
		PlayerManager.JoinPlayer( ECHARACTER_NO.eNO_3, GamepadInput.GamePad.Index.Three );
		PlayerManager.SetPlayerCharacter( ECHARACTER_NO.eNO_3, Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_SWEEPPROTO );
		PlayerManager.JoinPlayer( ECHARACTER_NO.eNO_4, GamepadInput.GamePad.Index.Four );
		PlayerManager.SetPlayerCharacter( ECHARACTER_NO.eNO_4, Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_SWEEPPROTO );

		GameParam.SetPlayerMaxHpStock( 3 );
	}


	// シーケンスセットアップ
	public override void SetupSequence()
	{
		PlayerManager.PlayerCharacterData[] arrPlayers = PlayerManager.GetCharacters();
		for( int i = 0 ; i < arrPlayers.Length ; ++i )
		{
			if( arrPlayers[i].m_bCpu )
			{
				// CPU-controlled characters are limited to a single stock.
				arrPlayers[i].m_cCharacter.SetDefaultHpStockCount( 1 );
			}

			// Each player's response box ignores collisions with its own character. The box is
			// then reset and moved to the character's position, and the character is lifted 1000
			// units along GlobalParam.vUp.
			Physics.IgnoreCollision( arrPlayers[i].m_cResponseBox.GetComponentInChildren<Collider>(), arrPlayers[i].m_cCharacter.GetComponentInChildren<Collider>() );

			arrPlayers[i].m_cResponseBox.Reset();
			arrPlayers[i].m_cResponseBox.GetSelfTrans().localPosition = arrPlayers[i].m_cCharacter.GetSelfTrans().localPosition;
			arrPlayers[i].m_cCharacter.GetSelfTrans().localPosition += GlobalParam.vUp * 1000.0f;
		}

		QualitySettings.shadowDistance = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_SHADOW_DISTANCE );

		// This class never unpauses the characters, so the cut-in and tip dialogs run with them
		// paused.
		PlayerManager.SetAllCharacterPause( true );
	}


	// シーケンス開始
	public override void StartSequence( TutorialManager cManager )
	{
		ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eUI );	// バトル開始直前のシーンから入力も制御できるようにUI入力時にしておく
		// Every action bit is granted for the battle, in place of the eNONE the manager set on
		// entry.
		TutorialManager.SetPlayerPlayableAction( TutorialManager.EPLAYABLE_ACTION_FLAG.eALL );

		m_eState.ChangeSequence( ESTATE.eSTART_CUT );
	}


	// アップデート
	public override bool Update( TutorialManager cManager )
	{
		switch( m_eState.GetSequence() )
		{
			case ESTATE.eSTART_CUT:
				if( !m_eState.GetSequenceInit() )
				{
					UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT );
					UIUtility.SetBattleTutorialStartCutText( GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_START_CUT ) );
					m_eState.SetSequenceInit( true );
				}
				// The first tip opens only after the start cut-in has closed.
				if( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT ) )
				{
					m_eState.ChangeSequence( ESTATE.eTIPS_FALL_BLOCK );
				}
				break;
			case ESTATE.eTIPS_FALL_BLOCK:
				if( !m_eState.GetSequenceInit() )
				{
					string szTitle	= GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_TIPS_DIALOG_TITLE_00 );
					string szInfo	= GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_TIPS_DIALOG_INFO_00 );
					UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref szTitle, ref szInfo, UI.EICON_ID.eID_ICON_TUTORIAL_BATTLE_00 );
					UIUtility.DecideIDSet( SoundLabel.ESEID.eID_SE_ENTER0 );

					m_eState.SetSequenceInit( true );
				}
				// Each tip dialog moves to the next only when OK is pushed; any other result keeps
				// polling.
				if( UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK )
				{
					m_eState.ChangeSequence( ESTATE.eTIPS_EVENT );
				}
				break;
			case ESTATE.eTIPS_EVENT:
				if( !m_eState.GetSequenceInit() )
				{
					string szTitle	= GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_TIPS_DIALOG_TITLE_01 );
					string szInfo	= GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_TIPS_DIALOG_INFO_01 );
					UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref szTitle, ref szInfo, UI.EICON_ID.eID_ICON_TUTORIAL_BATTLE_01 );
					UIUtility.DecideIDSet( SoundLabel.ESEID.eID_SE_ENTER0 );

					m_eState.SetSequenceInit( true );
				}
				if( UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK )
				{
					m_eState.ChangeSequence( ESTATE.eTIPS_SUDDEN_DEATH );
				}
				break;
			case ESTATE.eTIPS_SUDDEN_DEATH:
				if( !m_eState.GetSequenceInit() )
				{
					string szTitle	= GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_TIPS_DIALOG_TITLE_02 );
					string szInfo	= GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_TIPS_DIALOG_INFO_02 );
					UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref szTitle, ref szInfo, UI.EICON_ID.eID_ICON_TUTORIAL_BATTLE_02 );
					UIUtility.DecideIDSet( SoundLabel.ESEID.eID_SE_ENTER0 );

					m_eState.SetSequenceInit( true );
				}
				if( UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK )
				{
					m_eState.ChangeSequence( ESTATE.eUPDATE );
				}
				break;
			case ESTATE.eUPDATE:
				if( !m_eState.GetSequenceInit() )
				{
					// eUPDATE waits for the last dialog to close, fades the BGM out over 0.5,
					// switches to action input, starts the battle and moves straight to eEND_CUT.
					if( UIUtility.IsClosed( UI.EUI_PARTS_ID.eID_DIALOG ) )
					{
						SoundManager.StopCurrentBGM( 0.5f );

						ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eACTION );
						BattleManager.StartBattle();

						m_eState.ChangeSequence( ESTATE.eEND_CUT );
						m_eState.SetSequenceInit( true );
					}
				}
				break;
			case ESTATE.eEND_CUT:
				// Returning true hands control back to the manager, which reads eEND from
				// GetNextSequence and ends the tutorial.
				if( BattleResultManager.IsEnd() )
				{
					return true;
				}
				break;
		}

		return false;
	}


	// 終了
	public override void Finish()
	{
		// Only the AI is reset here; the field and players are handled by the manager's end
		// processing.
		AIManager.Reset();
	}
};
