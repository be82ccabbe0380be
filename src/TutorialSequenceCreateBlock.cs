/*
 * Runs the cube creation stage. Player 1, given 500 junk points, must create a cube in the tile it
 * faces and then defeat the CPU player 2, whose AI is stopped. Update steps through a start
 * cut-in, paged messages from MESSAGE_TABLE, a wait for that cube, a crush phase that refills junk
 * points until player 2 dies, a clear cut-in, a review message, and a tips dialog whose OK ends
 * the stage. Finish stops player 1's charge and push, all hit stops, every cube's move action and
 * the AI, then resets the state.
 */
using System.Collections.Generic;


/// <summary>
/// チュートリアル キューブ生成説明
/// </summary>
public class TutorialSequenceCreateBlock : TutorialSequenceBase
{
	enum ESTATE
	{
		eNONE,

		eSTART_CUT,				// 開始カットイン
		eMESSAGE_START,			// 操作説明
		eUPDATE_CREATE,			// キューブ生成プレビュー
		eUPDATE_CRUSH,			// クラッシュ
		eEND_CUT,				// クリアカットイン
		eMESSAGE_END,			// 復習
		eTIPS,					// 教え
	}

	// テーブル
	private readonly GameText.EGAMEID[] MESSAGE_TABLE = new GameText.EGAMEID[]
	{
		GameText.EGAMEID.eTUTORIAL_CREATE_BLOCK_00,
		GameText.EGAMEID.eTUTORIAL_CREATE_BLOCK_01,
		GameText.EGAMEID.eTUTORIAL_CREATE_BLOCK_02,
		GameText.EGAMEID.eTUTORIAL_CREATE_BLOCK_03,
	};


	private UtilSequence<ESTATE> m_eState = new UtilSequence<ESTATE>();
	/// <summary>
	/// Index into MESSAGE_TABLE: 0 at setup, 1 after the first decide, 2 once a cube appears, and
	/// Length - 1 = 3 for the review.
	/// </summary>
	private int m_nMessageIndex = 0;


	// 次シーケンス取得
	public override TutorialManager.ESEQ_STATE GetNextSequence(){ return TutorialManager.ESEQ_STATE.eUPDATE_LEVEL_UP; }


	// ロード開始
	public override void StartLoad()
	{
		StageManager.SetStage( Stage.ESTAGE_ID.eID_TUTORIAL_CREATE_BLOCK, CharaAI.ECHARA_AI_ID.eID_AI_ABE_CHILD, 0 );

		// Resets the state so a reloaded stage starts from eNONE until StartSequence sets
		// eSTART_CUT.
		m_eState.ChangeSequence( ESTATE.eNONE );
	}


	// シーケンスセットアップ
	public override void SetupSequence()
	{
		m_nMessageIndex = 0;

		Character cPlayer = PlayerManager.GetCharacter( ECHARACTER_NO.eNO_1 );
		cPlayer.SetDirection( EMOVE_DIRECTION.eMIN, EINPUT_BEHABIOR.eDEFAULT );
		// Player 1 starts with 500 junk points, and the crush phase refills it back to 500.
		cPlayer.m_cStatus.SetDefaultJunkPoint( 500 );

		Character cCpu = PlayerManager.GetCharacter( ECHARACTER_NO.eNO_2 );
		cCpu.SetDirection( EMOVE_DIRECTION.eLEFT, EINPUT_BEHABIOR.eDEFAULT );
		// The CPU gets one stock and a stopped AI, so a single defeat ends the crush phase.
		cCpu.SetDefaultHpStockCount( 1 );

		NPC_BT cBt = cCpu.GetComponent<NPC_BT>();
		cBt.StopAI();
		cCpu.m_cStatus.m_cCurrentLevelParam.m_nCubePushPower = 10;
	}


	// ロード完了
	public override bool IsLoaded()
	{
		return true;
	}


	// シーケンス開始
	public override void StartSequence( TutorialManager cManager )
	{
		TutorialManager.SetPlayerPlayableAction( TutorialManager.EPLAYABLE_ACTION_FLAG.eALL );

		m_eState.ChangeSequence( ESTATE.eSTART_CUT );

		// The tutorial BGM starts with the stage; nothing in this class stops it.
		SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_LP_TUTORIAL );
	}


	// アップデート
	public override bool Update( TutorialManager cManager )
	{
		// Player 1 is fetched every frame because the create and crush states read its position
		// and junk points.
		Character cPlayer = PlayerManager.GetCharacter( ECHARACTER_NO.eNO_1 );

		switch( m_eState.GetSequence() )
		{
			case ESTATE.eSTART_CUT:
				if( !m_eState.GetSequenceInit() )
				{
					UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT );
					UIUtility.SetBattleTutorialStartCutText( GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_CREATE_BLOCK_START_CUT ) );
					m_eState.SetSequenceInit( true );
				}
				if( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT ) )
				{
					m_eState.ChangeSequence( ESTATE.eMESSAGE_START );
				}
				break;
			case ESTATE.eMESSAGE_START:
				if( !m_eState.GetSequenceInit() )
				{
					UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE );
					UIUtility.SetBattleTutorialMessageText( GameTextManager.GetText( MESSAGE_TABLE[m_nMessageIndex] ) );
					// Input is set to UI while messages page, so decide advances the text instead
					// of acting in the field.
					ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eUI );
					m_eState.SetSequenceInit( true );
				}
				if( UIUtility.IsOpend( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE ) && ScrapDollInputManager.IsDecide() )
				{
					// From index 0, one decide moves to 1 and shows the second message; since 1 >=
					// 1, the state goes to eUPDATE_CREATE with the message panel still open.
					++m_nMessageIndex;
					UIUtility.SetBattleTutorialMessageText( GameTextManager.GetText( MESSAGE_TABLE[m_nMessageIndex] ) );

					if( m_nMessageIndex >= 1 )
					{
						m_eState.ChangeSequence( ESTATE.eUPDATE_CREATE );
					}
				}
				break;
			case ESTATE.eUPDATE_CREATE:
				if( !m_eState.GetSequenceInit() )
				{
					ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eACTION );
					PlayerManager.SetAllCharacterPause( false );
					m_eState.SetSequenceInit( true );
				}

				// Takes the tile in front of the player. For example, a position of (2.4, 0, 3.6)
				// with a direction vector of (1, 0, 0) checks tile (3, 4).
				int nTileX	= BattleUtility.RoundToInt( cPlayer.GetSelfTrans().localPosition.x );
				int nTileY	= BattleUtility.RoundToInt( cPlayer.GetSelfTrans().localPosition.z );
				UnityEngine.Vector3	vDir = GlobalParam.vZero;
				EMOVE_DIRECTION		eDir = cPlayer.m_eDirection;
				BattleUtility.GetDirectionVector( ref vDir, eDir );

				NormalCube cTile = TileManager.GetNormalCube( nTileX + (int)vDir.x, nTileY + (int)vDir.z );
				if( cTile != null )
				{
					// A cube found there advances the message to index 2 and starts the crush
					// phase.
					++m_nMessageIndex;
					UIUtility.SetBattleTutorialMessageText( GameTextManager.GetText( MESSAGE_TABLE[m_nMessageIndex] ) );
					m_eState.ChangeSequence( ESTATE.eUPDATE_CRUSH );
				}
				break;
			case ESTATE.eUPDATE_CRUSH:
				if( !m_eState.GetSequenceInit() )
				{
					ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eACTION );
					PlayerManager.SetAllCharacterPause( false );
					m_eState.SetSequenceInit( true );
				}

				SelroZa.CubeInfo cCubeData = StageManager.GetCubeData( Stage.ECUBE_ID.eID_CUBE_001 );
				// Whenever the total drops to or below the cost of cube 001, junk points are reset
				// to 500, so the player can keep creating cubes.
				if( cPlayer.m_cStatus.GetAllJunkPoint() <= cCubeData.create_used_junk_point )
				{
					cPlayer.m_cStatus.SetDefaultJunkPoint( 500 );
				}
				
				Character cChara = PlayerManager.GetCharacter( ECHARACTER_NO.eNO_2 );
				if( cChara.IsDead() )
				{
					// The crush phase ends only when player 2 is dead.
					m_eState.ChangeSequence( ESTATE.eEND_CUT );
				}
				break;
			case ESTATE.eEND_CUT:
				if( !m_eState.GetSequenceInit() )
				{
					UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT );
					m_eState.SetSequenceInit( true );
				}
				if( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_CLEAR_CUT ) )
				{
					m_eState.ChangeSequence( ESTATE.eMESSAGE_END );
				}
				break;
			case ESTATE.eMESSAGE_END:
				if( !m_eState.GetSequenceInit() )
				{
					// Jumps to the last entry (index 3) regardless of where paging stopped.
					m_nMessageIndex = MESSAGE_TABLE.Length - 1;
					UIUtility.SetBattleTutorialMessageText( GameTextManager.GetText( MESSAGE_TABLE[m_nMessageIndex] ) );
					ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eUI );
					m_eState.SetSequenceInit( true );
				}
				if( ScrapDollInputManager.IsDecide() )
				{
					// The message panel is closed only here, after the review is confirmed.
					UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE );
					m_eState.ChangeSequence( ESTATE.eTIPS );
				}
				break;
			case ESTATE.eTIPS:
				if( !m_eState.GetSequenceInit() )
				{
					string szTitle	= GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_CREATE_BLOCK_TIPS_DIALOG_TITLE );
					string szInfo	= GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_CREATE_BLOCK_TIPS_DIALOG_INFO );
					UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref szTitle, ref szInfo, UI.EICON_ID.eID_ICON_TUTORIAL_CREATE_BLOCK );
					UIUtility.DecideIDSet( SoundLabel.ESEID.eID_SE_ENTER0 );

					m_eState.SetSequenceInit( true );
				}
				if( UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK )
				{
					// Confirming the tips dialog completes the stage; GetNextSequence then gives
					// eUPDATE_LEVEL_UP.
					return true;
				}
				break;
		}

		return false;
	}


	// 終了
	public override void Finish()
	{
		Character cPlayer = PlayerManager.GetCharacter( ECHARACTER_NO.eNO_1 );
		cPlayer.FinishCharge();
		cPlayer.StopPushAction();

		HitStopController.StopAllHitStop();

		// Every normal cube's move action is reset so no motion carries over.
		List<NormalCube> list = TileManager.GetNormalCubes();
		for( int i = 0 ; i < list.Count ; ++i )
		{
			list[i].m_cMoveAction.AllReset();
		}

		AIManager.Reset();

		// Returning to eNONE means Update does nothing until StartSequence is called again.
		m_eState.ChangeSequence( ESTATE.eNONE );
	}
};
