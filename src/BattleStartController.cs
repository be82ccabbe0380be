/*
 * Runs the pre-battle opening as a per-frame state machine. StartBattleAnnounce picks the normal
 * or boss entry state, and Update dispatches on the current state. Each Update* method does its
 * setup once while the sequence's init flag is unset, then moves on by step counters, timers or
 * animation progress. The normal path seals each living player and enemy in a response box, plays
 * the ready-go UI while the guests turn, shows any first-time rule dialogs, crashes two cubes into
 * nut junk, flies or skips the referee, turns the guests away and opens the player UI. The boss
 * path goes from its own ready-go straight to the rule dialogs and the player UI. In every state,
 * Update also counts down armed response boxes and releases their characters, and the stages share
 * the timers m_fStartTime and m_fElapsedTime, resetting them in their setup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//バトルスタート演出コントローラー.
public class BattleStartController : MonoBehaviour {
	//--------------------------------------------------------------------------------
	//スタートのキューブ情報.
	private class CubeData {
		public NormalCube m_cCube;
		/// <summary>
		/// Spawn position set in UpdateInit. UpdateCubeMove lerps each cube toward the other cube's
		/// start position, so these two values are both ends of the crash path.
		/// </summary>
		public Vector3 m_vStartPos = Vector3.zero;
		public Transform m_cTrans;
	}
	//--------------------------------------------------------------------------------
	//ゲスト情報
	[System.Serializable]
	private class GuestCharaData {
		public Transform m_cTrans;
		public Animator m_cAnimator;
		[System.NonSerialized]
		public Vector3 m_vStart = Vector3.zero;
		[System.NonSerialized]
		public Vector3 m_vEnd = Vector3.zero;
	}
	//応答器の箱情報
	private class ResponseBoxData {
		public Transform					m_cTrans;
		/// <summary>
		/// Set once StartOpen has been called. While set, Update waits for IsOpend before clearing
		/// both flags; while clear, reaching zero opens the box.
		/// </summary>
		public bool							m_bDestroy;
		/// <summary>
		/// Seconds left before opening, counted down in Update by the global delta time.
		/// </summary>
		public float						m_fOpenTime;
		/// <summary>
		/// Arms the countdown. UpdateReadyGo sets it only for slots that have a controller, and
		/// Update clears it when the box reports opened.
		/// </summary>
		public bool							m_bOpenActive;
		public ResponseBoxController		m_cController;
	}
	//シーケンス状態
	private enum ESEQ_STATE {
		/// <summary>
		/// Normal runs enter at eINIT and boss runs at eINIT_BOSS; both end at eFINISH. eNONE has
		/// no case in Update, so nothing runs for it.
		/// </summary>
		eNONE				= 0,
		eINIT				= 1,
		eINIT_BOSS			= 2,
		eCHARA_ACTION		= 3,
		eREADY_GO			= 4,
		eREADY_GO_BOSS		= 5,
		eRULE_DESCRIPTION	= 6,
		eCUBE_MOVE			= 7,
		eREFEREE_FLY		= 8,
		eREFEREE_DONT_FLY	= 9,
		eGUEST_EXIT			= 10,
		eSUDDEN_DEATH		= 11,
		eFINISH				= 12,
	}
	//--------------------------------------------------------------------------------
	[SerializeField]
	private Transform					m_cCharaTrans;					//キャラクターのTrans
	[SerializeField]
	private Animation					m_cUIReadyGoAnimation;			//バトルスタート「レディゴー」演出Animation
	[SerializeField]
	private AnimationCurve				m_cRefereeFlyAnimationCurve;	//レフェリー飛んで来る移動アニメーションカーブ
	[SerializeField]
	private GuestCharaData				m_cGuestCharaLeft;				//ゲスト左
	[SerializeField]
	private GuestCharaData				m_cGuestCharaRight;				//ゲスト右
	/// <summary>
	/// Two cube transforms: in Start, index 0 becomes the left cube and index 1 the right, so both
	/// entries must be assigned.
	/// </summary>
	[SerializeField]
	private Transform[]					m_aCubeList				= new Transform[2];
	[SerializeField]
	private Animation					m_cPlayerUIAnimation;			//プレイヤーUIのAnimation
	[SerializeField]
	private Text						m_cMissionText;					//ミッションのテキスト
	[SerializeField]
	private Text						m_cMissionStageCountText;		//ミッションのステージカウントテキスト

	/// <summary>
	/// Progress handle for the legacy Animation the current stage waits on: the ready-go UI clip,
	/// the referee dodge, or the player UI open clip checked in eFINISH.
	/// </summary>
	private AnimationState				m_cAnimationState;

	private Animator					m_cCharaAnimator;
	private Animation					m_cCharaAnimation;				//キャラクターのAnimation

	private RefereeCharacter			m_cRefereeChara;				//レフェリー

	/// <summary>
	/// Holds the current state plus the per-state init flag and step counter that the Update*
	/// methods read.
	/// </summary>
	private UtilSequence<ESEQ_STATE>	m_eSeqState								= new UtilSequence<ESEQ_STATE>();

	private CubeData					m_cCubeLeftObject						= new CubeData();
	private CubeData					m_cCubeRightObject						= new CubeData();

	/// <summary>
	/// Fixed pool of 14 slots, filled in order by UpdateInit. Players and enemies that get a box
	/// must number at most 14 in total, or the index runs past the array.
	/// </summary>
	private ResponseBoxData[]			m_aResponseBoxList						= new ResponseBoxData[14];

	/// <summary>
	/// Timestamp from GlobalParam.s_Time used to compute normalized progress. Ready-go, cube move
	/// step 1, referee fly and guest exit each set it again.
	/// </summary>
	private float						m_fStartTime;
	/// <summary>
	/// Delta-time accumulator shared by the character-action wait, the cube-move delay and the
	/// referee fall.
	/// </summary>
	private float						m_fElapsedTime;
	/// <summary>
	/// Referee flight endpoints, captured in UpdateRefereeFly's setup.
	/// </summary>
	private Vector3						m_vStartPos								= Vector3.zero;
	private Vector3						m_vEndPos								= Vector3.zero;
	/// <summary>
	/// Referee fall speed in units per second. It grows by a fixed parameter each frame rather than
	/// each second, so the fall accelerates faster at higher frame rates.
	/// </summary>
	private float						m_fVelocity								= 0.0f;
	
	/// <summary>
	/// Returned by IsEnd. StartBattleAnnounce clears it, and the rule-description stage sets it
	/// when it lets the battle start.
	/// </summary>
	private bool						m_bStartBattle;
	/// <summary>
	/// Set only in the special mission case in UpdateCubeMove, and tells EndBattleAnnounce to leave
	/// the referee in place. EndBattleAnnounce and Reset clear it.
	/// </summary>
	private bool						m_bIsDontFly							= false;

	/// <summary>
	/// Static slot for the first live instance. s_bSelf marks that one is registered, so later
	/// instances shut themselves down in Awake.
	/// </summary>
	private static BattleStartController	s_cThis								= null;
	private static bool						s_bSelf								= false;

	//--------------------------------------------------------------------------
	///<summary>
	///実行中判定
	///</sumamry>
	private void Awake() {
		//インスタンス重複判定
		if( true == s_bSelf ) {
			// A second instance, arriving while one is registered, disables its component and
			// deactivates its GameObject, so only the first instance runs the sequence.
			this.enabled = false;
			this.gameObject.SetActive( false );
			return;
		}
		s_cThis = this;
		// s_bSelf becomes true here, because s_cThis was just assigned.
		s_bSelf = (s_cThis != null);
	}

	//--------------------------------------------------------------------------
	///<summary>
	///破棄時
	///</sumamry>
	private void OnDestroy() {
		//使い回しでインスタンスが破棄されても、新しいInstanceと入れ替わるため参照を無くす
		s_cThis = null;
		// Clearing both statics lets the next instance, created after this one is destroyed,
		// register itself in Awake.
		s_bSelf = false;
	}

	//--------------------------------------------------------------------------
	///<summary>
	///開始
	///</sumamry>
	private void Start() {
		// Allocates every pool slot up front, before the first Update reads their flags.
		for( int i = 0; i < m_aResponseBoxList.Length; ++i ) {
			m_aResponseBoxList[i] = new ResponseBoxData();
		}

		// The referee transform must carry RefereeCharacter, Animator and Animation components.
		// The legacy Animation plays the dodge clip, while the Animator plays Idle and
		// Battle_ReadyGo.
		m_cRefereeChara		= m_cCharaTrans.GetComponent<RefereeCharacter>();
		m_cCharaAnimator	= m_cCharaTrans.GetComponent<Animator>();

		m_cCharaAnimation	= m_cCharaTrans.GetComponent<Animation>();

		//キャラクター非アクティブ
		m_cCharaTrans.localPosition				= GlobalParam.s_vDisablePos3;
		
		// The left and right cube records take their transforms from the serialized list;
		// UpdateInit then positions them.
		m_cCubeLeftObject.m_cTrans	= m_aCubeList[0].transform;
		m_cCubeRightObject.m_cTrans	= m_aCubeList[1].transform;
	}

	//--------------------------------------------------------------------------
	///<summary>
	///更新
	///</summary>
	private void Update() {
		// One stage method handles each frame and may change state for the next frame.
		switch( m_eSeqState.GetSequence() ) {
			case ESEQ_STATE.eINIT:					UpdateInit();					break;
			case ESEQ_STATE.eSUDDEN_DEATH:			UpdateSuddenDeathUI();			break;
			case ESEQ_STATE.eCHARA_ACTION:			UpdateCharaAction();			break;
			case ESEQ_STATE.eREADY_GO:				UpdateReadyGo();				break;
			case ESEQ_STATE.eRULE_DESCRIPTION:		UpdateRuleDescription();		break;
			case ESEQ_STATE.eCUBE_MOVE:				UpdateCubeMove();				break;
			case ESEQ_STATE.eREFEREE_FLY:			UpdateRefereeFly();				break;
			case ESEQ_STATE.eREFEREE_DONT_FLY:		UpdateDontRefereeFly();			break;
			case ESEQ_STATE.eGUEST_EXIT:			UpdateGuestExit();				break;
			case ESEQ_STATE.eINIT_BOSS:				UpdateInitBoss();				break;
			case ESEQ_STATE.eREADY_GO_BOSS:			UpdateReadyGoBoss();			break;
			// eFINISH only waits for the player UI open clip to reach its end and then stops it. A
			// null handle means there is nothing left to wait for.
			case ESEQ_STATE.eFINISH:
				if( null != m_cAnimationState && 1.0f <= m_cAnimationState.normalizedTime ) {
					m_cAnimationState = null;
					m_cPlayerUIAnimation.Stop();
				}
				break;
			default:break;
		}

		//応答ボックスの待機処理
		for( int i = 0; i < m_aResponseBoxList.Length; ++i ) {
			// The box countdown runs in every state, so boxes armed during ready-go keep opening
			// through the later stages.
			if( false == m_aResponseBoxList[i].m_bOpenActive ) continue;

			// Example: a box armed with 1.2 s, at 60 fps (delta about 0.0167 s), reaches zero
			// after about 72 frames.
			m_aResponseBoxList[i].m_fOpenTime -= GlobalParam.s_DeltaTime;
			if( 0.0f >= m_aResponseBoxList[i].m_fOpenTime ) {
				// Second phase: StartOpen has already run. The timer stays at or below zero, so
				// this branch is retried each frame until IsOpend returns true, and then the slot
				// is disarmed.
				if( true == m_aResponseBoxList[i].m_bDestroy ) {
					if( true == m_aResponseBoxList[i].m_cController.IsOpend() ) {
						m_aResponseBoxList[i].m_bDestroy		= false;
						m_aResponseBoxList[i].m_bOpenActive		= false;
					}
				} else {
					//箱の開封
					m_aResponseBoxList[i].m_cController.StartOpen();
					m_aResponseBoxList[i].m_bDestroy			= true;
					//キャラクターをアクティブ
					Character cCharacter = m_aResponseBoxList[i].m_cController.GetCharacter();
					// The boxed character gets its physics and collider back and is placed on the
					// box's spot at y -0.5, the height UpdateInit gave the box. The rigidbody
					// constraints set in UpdateInit are not changed here.
					if( null != cCharacter ) {
						cCharacter.m_cRigidBody.isKinematic = false;
						cCharacter.GetCollider().enabled	= true;

						Transform	cCharaTrans	= cCharacter.GetSelfTrans();
						if( null != cCharaTrans ) {
							Vector3 vPos = m_aResponseBoxList[i].m_cTrans.localPosition;
							vPos.y = -0.5f;
							cCharaTrans.localPosition = vPos;
						}
					}
				}
			}
		}
	}
	//--------------------------------------------------------------------------
	///<summary>
	///初期化
	///</summary>
	private void UpdateInit() {
		if( false == m_eSeqState.GetSequenceInit() ) {
			// The IsBossBattle guard skips all placement and boxes if a boss battle reaches this
			// state.
			if( false == MissionManager.IsBossBattle() ) {
				// Both cubes sit on the far row. With s_TileNum_X 9, the right cube starts at x 7
				// and the left at x 1.
				m_cCubeRightObject.m_vStartPos				= new Vector3( TileManager.s_TileNum_X - 2, 2.0f, TileManager.s_TileNum_Z );
				m_cCubeRightObject.m_cTrans.localPosition	= m_cCubeRightObject.m_vStartPos;
			
				m_cCubeLeftObject.m_vStartPos				= new Vector3( 1, 2.0f, TileManager.s_TileNum_Z );
				m_cCubeLeftObject.m_cTrans.localPosition	= m_cCubeLeftObject.m_vStartPos;

				int iStageCharacterIndex	= 0;	//ステージの配置キャラクターIndex

				// Mathf.RoundToInt rounds halves to even: s_TileNum_X 9 gives 4.5, which rounds to
				// 4; 11 gives 5.5, which rounds to 6; 10 gives 5.
				float fSetPosX				= Mathf.RoundToInt( TileManager.s_TileNum_X / 2.0f );
				float fSetPosZ				= TileManager.s_TileNum_Z;
				float fSetPosY				= 1.5f;

				m_cCharaTrans.localPosition					= new Vector3( fSetPosX, fSetPosY, fSetPosZ );
				m_cCharaTrans.localEulerAngles				= new Vector3( 0.0f, 180.0f, 0.0f );

				// The guests flank the referee at x 0 and x s_TileNum_X - 1, both yawed to 190
				// degrees. UpdateReadyGo turns them from here.
				m_cGuestCharaLeft.m_cTrans.localPosition	= new Vector3( 0.0f, fSetPosY, fSetPosZ );
				m_cGuestCharaLeft.m_cTrans.localEulerAngles	= new Vector3( 0.0f, 190.0f, 0.0f );
				m_cGuestCharaRight.m_cTrans.localPosition	= new Vector3( TileManager.s_TileNum_X - 1.0f, fSetPosY, fSetPosZ );
				m_cGuestCharaRight.m_cTrans.localEulerAngles	= new Vector3( 0.0f, 190.0f, 0.0f );

				m_cCharaAnimator.Play( "Idle" );

				//プレイヤーキャラ用の応答ボックス初期化
				for( int i = 0; i < PlayerManager.GetCharacters().Length; ++i ) {
					PlayerManager.PlayerCharacterData cCharacterData	= PlayerManager.GetCharacters()[i];
					if( true == cCharacterData.m_bNullCharacter ) { continue; }
					if( false == cCharacterData.m_bIsAlive ) { continue; }

					Vector3	vCharaPos	= GlobalParam.vZero;
					// The position is captured before the character moves to the disable position,
					// with y forced to -0.5 for the box.
					vCharaPos			= cCharacterData.m_cCharacter.transform.localPosition;
					vCharaPos.y			= -0.5f;

					//キャラクターを非アクティブ
					cCharacterData.m_cCharacter.GetSelfTrans().localPosition	= GlobalParam.s_vDisablePos3;
					cCharacterData.m_cCharacter.m_cRigidBody.constraints		= RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
					cCharacterData.m_cCharacter.m_cRigidBody.isKinematic		= true;
					cCharacterData.m_cCharacter.GetCollider().enabled			= false;

					m_aResponseBoxList[iStageCharacterIndex].m_cController		= PlayerManager.GetResponseBox( cCharacterData.m_ePlayerNo );
					// Reset clears the box before Create binds it to this character.
					m_aResponseBoxList[iStageCharacterIndex].m_cController.Reset();
					m_aResponseBoxList[iStageCharacterIndex].m_cController.Create( cCharacterData.m_cCharacter );
					m_aResponseBoxList[iStageCharacterIndex].m_cTrans			= m_aResponseBoxList[iStageCharacterIndex].m_cController.transform;
					Collider	cBoxCollider									= m_aResponseBoxList[iStageCharacterIndex].m_cController.GetComponentInChildren<Collider>();
					Collider	cCharaCollider									= cCharacterData.m_cCharacter.GetComponentInChildren<Collider>();
					// The box and its occupant ignore each other's colliders, so the released
					// character does not hit its own box.
					Physics.IgnoreCollision( cBoxCollider, cCharaCollider );
					m_aResponseBoxList[iStageCharacterIndex].m_cTrans.localPosition	= vCharaPos;
					m_aResponseBoxList[iStageCharacterIndex].m_bOpenActive		= false;
					m_aResponseBoxList[iStageCharacterIndex].m_bDestroy			= false;
					// Players take the low slots in list order and enemies continue from the next
					// index. This sets the opening order in UpdateReadyGo.
					++iStageCharacterIndex;
				}

				//敵キャラ用の応答ボックス初期化
				for( int i = 0; i < EnemyManager.GetCharacters().Length; ++i ) {
					EnemyManager.EnemyCharacterData cCharacterData	= EnemyManager.GetCharacters()[i];
					if( true == cCharacterData.m_bNullCharacter ) { continue; }
					if( false == cCharacterData.m_bIsAlive ) { continue; }
					if( true == cCharacterData.m_cCharacter.IsDead() ) { continue; }

					Vector3	vCharaPos	= GlobalParam.vZero;
					vCharaPos			= cCharacterData.m_cCharacter.transform.localPosition;
					vCharaPos.y			= -0.5f;

					//キャラクターを非アクティブ
					cCharacterData.m_cCharacter.GetSelfTrans().localPosition	= GlobalParam.s_vDisablePos3;
					cCharacterData.m_cCharacter.m_cRigidBody.constraints		= RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
					cCharacterData.m_cCharacter.m_cRigidBody.isKinematic		= true;
					cCharacterData.m_cCharacter.GetCollider().enabled			= false;

					m_aResponseBoxList[iStageCharacterIndex].m_cController	= EnemyManager.GetResponseBox( cCharacterData.m_eType );
					m_aResponseBoxList[iStageCharacterIndex].m_cController.Reset();
					m_aResponseBoxList[iStageCharacterIndex].m_cController.Create( cCharacterData.m_cCharacter );
					m_aResponseBoxList[iStageCharacterIndex].m_cTrans			= m_aResponseBoxList[iStageCharacterIndex].m_cController.transform;
					Collider	cBoxCollider									= m_aResponseBoxList[iStageCharacterIndex].m_cController.GetComponentInChildren<Collider>();
					Collider	cCharaCollider									= cCharacterData.m_cCharacter.GetComponentInChildren<Collider>();
					Physics.IgnoreCollision( cBoxCollider, cCharaCollider );
					m_aResponseBoxList[iStageCharacterIndex].m_cTrans.localPosition	= vCharaPos;
					m_aResponseBoxList[iStageCharacterIndex].m_bOpenActive		= false;
					m_aResponseBoxList[iStageCharacterIndex].m_bDestroy			= false;
					++iStageCharacterIndex;
				}
			}
			m_eSeqState.SetSequenceInit( true );
		}

		// With sudden death, the banner is shown first; otherwise the sequence goes straight to
		// the character-action wait.
		if( true == BattleManager.IsSuddenDeath() ) {
			m_eSeqState.ChangeSequence( ESEQ_STATE.eSUDDEN_DEATH );
		} else {
			m_eSeqState.ChangeSequence( ESEQ_STATE.eCHARA_ACTION );
		}
	}

	//--------------------------------------------------------------------------
	///<summary>
	///初期化(ボス戦ユニーク)
	///</summary>
	private void UpdateInitBoss() {
		if( false == m_eSeqState.GetSequenceInit() ) {
			// Boss setup hides the referee at the disable position instead of placing it, and
			// places the guests as in the normal path. No response boxes are set up.
			float fSetPosX						= BattleUtility.RoundToInt( TileManager.s_TileNum_X / 2.0f );
			float fSetPosZ						= TileManager.s_TileNum_Z;
			float fSetPosY						= 1.5f;

			m_cCharaTrans.localPosition			= GlobalParam.s_vDisablePos3;
			m_cCharaTrans.localEulerAngles		= new Vector3( 0.0f, 180.0f, 0.0f );
			m_cGuestCharaLeft.m_cTrans.localPosition		= new Vector3( 0.0f, fSetPosY, fSetPosZ );
			m_cGuestCharaLeft.m_cTrans.localEulerAngles		= new Vector3( 0.0f, 190.0f, 0.0f );

			m_cGuestCharaRight.m_cTrans.localPosition		= new Vector3( TileManager.s_TileNum_X - 1.0f, fSetPosY, fSetPosZ );
			m_cGuestCharaRight.m_cTrans.localEulerAngles	= new Vector3( 0.0f, 190.0f, 0.0f );
			m_eSeqState.SetSequenceInit( true );
		}

		// The boss path skips sudden death and the character action and goes straight to its own
		// ready-go.
		m_eSeqState.ChangeSequence( ESEQ_STATE.eREADY_GO_BOSS );
	}

	//--------------------------------------------------------------------------
	///<summary>
	///サドンデスの表示を待つ
	///</summary>
	private void UpdateSuddenDeathUI() {
		if( false == m_eSeqState.GetSequenceInit() ) {
			// The first frame opens the banner and returns; later frames wait until the UI reports
			// it closed.
			UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_SUDDEN_DEATH );
			m_eSeqState.SetSequenceInit( true );
			return;
		}
		//サドンデスアニメーションが終了したら、キャラアニメーションへ移行
		if( true == UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_SUDDEN_DEATH ) ) {
			m_eSeqState.ChangeSequence( ESEQ_STATE.eCHARA_ACTION );
		}
	}

	//--------------------------------------------------------------------------
	///<summary>
	///キャラの初期アクション
	///</summary>
	private void UpdateCharaAction() {
		if( false == m_eSeqState.GetSequenceInit() ) {
			// A fixed 2-second pause before ready-go, summed from the global delta time.
			m_fElapsedTime		= 0.0f;
			m_eSeqState.SetSequenceInit( true );
			return;
		}

		m_fElapsedTime		+= GlobalParam.s_DeltaTime;
		if( 2.0f <= m_fElapsedTime ) {
			m_eSeqState.ChangeSequence( ESEQ_STATE.eREADY_GO );
		}
	}

	//--------------------------------------------------------------------------
	///<summary>
	///「ReadyGo」演出
	///</summary>
	private void UpdateReadyGo() {
		if( false == m_eSeqState.GetSequenceInit() ) {
			// Local battle, rush and tutorial share one ready-go clip. Mission mode fills the
			// title and stage-count texts and uses the mission clip. PlayNow starts the clip at
			// once, and step 1 polls the returned state.
			if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE || GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE || GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL ) {
				m_cAnimationState		= m_cUIReadyGoAnimation.PlayQueued("uianim_battle_start_readygo_localbattle_open",QueueMode.PlayNow );
			} else if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION ) {
				m_cMissionText.text = GameTextManager.GetText( MissionManager.GetCurrentMissionInfo().title );
				m_cMissionStageCountText.text = string.Format( GameTextManager.GetText( GameText.EGAMEID.eBATTLE_STAGE_COUNT ), MissionManager.GetCurrentMissionStageCount() );
				m_cAnimationState		= m_cUIReadyGoAnimation.PlayQueued( "uianim_battle_start_readygo_mission_open", QueueMode.PlayNow );
			}
			// Playing Battle_ReadyGo on layer 0 from time 0 makes its normalizedTime count from
			// zero for the step 1 check.
			m_cCharaAnimator.Play( "Battle_ReadyGo" , 0, 0 );

			m_fStartTime			= GlobalParam.s_Time;

			m_cGuestCharaLeft.m_vStart	= m_cGuestCharaLeft.m_cTrans.localEulerAngles;
			m_cGuestCharaRight.m_vStart	= m_cGuestCharaRight.m_cTrans.localEulerAngles;
			
			m_cGuestCharaLeft.m_vEnd	= new Vector3( 0.0f, 90.0f, 0.0f );
			m_cGuestCharaRight.m_vEnd 	= new Vector3( 0.0f, -90.0f, 0.0f );

			//応答ボックスを開封
			float fIntervalTime			= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_RESPONSE_BOX_OPEN_INTERVAL_TIME );
			float fDelayTime			= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_RESPONSE_BOX_OPEN_DELAY_TIME );
			for( int i = 0; i < m_aResponseBoxList.Length; ++i ) {
				if( null != m_aResponseBoxList[i].m_cController ) {
					m_aResponseBoxList[i].m_bOpenActive	= true;
					m_aResponseBoxList[i].m_fOpenTime	= i * fIntervalTime + fDelayTime;
				}
			}
			m_eSeqState.SetSequenceInit( true );
		}

		if( 0 == m_eSeqState.GetStep() ) {
			// Step 0 turns both guests over 0.5 s. LerpAngle clamps the progress to 1 and takes
			// the shorter arc, so the left guest turns from 190 to 90 and the right from 190 to
			// 270 (-90).
			float fDistance		= (GlobalParam.s_Time - m_fStartTime) / 0.5f;
			Vector3	vLocalAngle	= m_cGuestCharaLeft.m_cTrans.localEulerAngles;
			vLocalAngle.y		= Mathf.LerpAngle( m_cGuestCharaLeft.m_vStart.y, m_cGuestCharaLeft.m_vEnd.y, fDistance );
			m_cGuestCharaLeft.m_cTrans.localEulerAngles	= vLocalAngle;

			vLocalAngle			= m_cGuestCharaRight.m_cTrans.localEulerAngles;
			vLocalAngle.y		= Mathf.LerpAngle( m_cGuestCharaRight.m_vStart.y, m_cGuestCharaRight.m_vEnd.y, fDistance );
			m_cGuestCharaRight.m_cTrans.localEulerAngles = vLocalAngle;
			//ゲストの方向転換
			if( 1.0f <= fDistance ) {
				m_eSeqState.NextStep();
			}
		} else if( 1 == m_eSeqState.GetStep() ) {
			//演出アニメーションが終わったら
			if( 1.0f <= m_cCharaAnimator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime && 1.0f <= m_cAnimationState.normalizedTime ) {
				m_cUIReadyGoAnimation.Stop();

				m_eSeqState.ChangeSequence( ESEQ_STATE.eRULE_DESCRIPTION );
			}
		}
	}
	
	//--------------------------------------------------------------------------
	///<summary>
	///「ReadyGo」演出(ボス戦ユニーク)
	///</summary>
	private void UpdateReadyGoBoss() {
		if( false == m_eSeqState.GetSequenceInit() ) {
			m_cMissionText.text = GameTextManager.GetText( MissionManager.GetCurrentMissionInfo().title );
			m_cMissionStageCountText.text = string.Empty;
			m_cAnimationState		= m_cUIReadyGoAnimation.PlayQueued( "uianim_battle_start_readygo_mission_open", QueueMode.PlayNow );
			m_eSeqState.SetSequenceInit( true );

			return;
		}
		//演出アニメーションが終わったら
		if( 1.0f <= m_cAnimationState.normalizedTime ) {
			m_cUIReadyGoAnimation.Stop();

			m_eSeqState.ChangeSequence( ESEQ_STATE.eRULE_DESCRIPTION );
		}
	}
	
	//--------------------------------------------------------------------------
	///<summary>
	///「ルール説明」処理
	///</summary>
	private void UpdateRuleDescription() {
		bool	bStart					= false;

		if( false == m_eSeqState.GetSequenceInit() ) {
			// bStart is true only when no dialog was opened. A shown dialog holds the sequence
			// here until it is dismissed.
			bStart							= !OpenRuleDescriptionDialog();
			m_eSeqState.SetSequenceInit( true );
		}
		//ダイアログが問題なく進んだらスキップ
		if( EDIALOGPUSHTYPE.ePUSH_OK == UIUtility.GetPushDialogType() && UIUtility.IsClosed( UI.EUI_PARTS_ID.eID_DIALOG ) ) { bStart = !OpenRuleDescriptionDialog(); }

		if( true == bStart ) {
			// Boss battles open the player UI here and finish directly. Other battles go on to the
			// cube crash, which opens the UI itself.
			if( true == MissionManager.IsBossBattle() ) {
				m_cAnimationState	= m_cPlayerUIAnimation.PlayQueued( "uianim_battle_playerui_open" );

				UIBattleController.OpenPlayerUI();
			
				EndBattleAnnounce();
				
				m_eSeqState.ChangeSequence( ESEQ_STATE.eFINISH );
			} else {
				m_eSeqState.ChangeSequence( ESEQ_STATE.eCUBE_MOVE );
			}
			// Set in both branches, so IsEnd turns true here even though later stages still
			// animate.
			m_bStartBattle					= true;

		}
	}

	//--------------------------------------------------------------------------
	///<summary>
	///	「ルール説明」ダイアログ表示
	///</summary>
	private bool OpenRuleDescriptionDialog() {
		// Only mission mode shows dialogs. Any other mode returns false at once, and the battle
		// starts without waiting.
		if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION ) { 
			GameDefine.ESYSTEM_FLAG_ID eFlagID		= GameDefine.ESYSTEM_FLAG_ID.eMAX;
			string					strTitle 		= string.Empty;
			string					strInfo 		= string.Empty;
			UI.EICON_ID				eIconID			= UI.EICON_ID.eID_NULL;
			if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION ) { 
				eFlagID				= GameDefine.ESYSTEM_FLAG_ID.eMISSION_RULE;
				strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_MISSION_RULE_TITLE );
				strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_MISSION_RULE_INFO );
				eIconID				= UI.EICON_ID.eID_ICON_BAT_MISSION_RULE_DESCRIPTION;
				//フラグが立っていなければダイアログ表示、遷移しない場合フラグを立てる
				if( 0 == GameParam.GetSystemFlag( eFlagID ) ) { 
					GameParam.SetSystemFlag( eFlagID, 1 );
					UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref strTitle, ref strInfo, eIconID );
					return true;
				}
			}

			// Battle modes not listed keep the mission-rule flag set above, which is already 1 by
			// this point, so nothing is shown for them.
			switch( GameParam.GetBattleMode() ) {
				case EBATTLE_MODE.eJUNK_STEAL:
					eFlagID				= GameDefine.ESYSTEM_FLAG_ID.eBATTLE_RULE_JUNK_STEAL;
					strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RULE_JUNK_STEAL_TITLE );
					strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RULE_JUNK_STEAL_INFO );
					eIconID				= UI.EICON_ID.eID_ICON_BAT_RULE_DESCRIPTION_JUNK_STEAL;
					break;
				case EBATTLE_MODE.eSURVIVAL:
					eFlagID				= GameDefine.ESYSTEM_FLAG_ID.eBATTLE_RULE_SURVIVAL;
					strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RULE_SURVIVAL_TITLE );
					strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RULE_SURVIVAL_INFO );
					eIconID				= UI.EICON_ID.eID_ICON_BAT_RULE_DESCRIPTION_SURIVAL;
					break;
				case EBATTLE_MODE.ePOINT:
					eFlagID				= GameDefine.ESYSTEM_FLAG_ID.eBATTLE_RULE_POINT;
					strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RULE_POINT_TITLE );
					strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RULE_POINT_INFO );
					eIconID				= UI.EICON_ID.eID_ICON_BAT_RULE_DESCRIPTION_POINT;
					break;
				case EBATTLE_MODE.eBOSS:
					eFlagID				= GameDefine.ESYSTEM_FLAG_ID.eBATTLE_RULE_BOSS;
					strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RULE_BOSS_TITLE );
					strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RULE_BOSS_INFO );
					eIconID				= UI.EICON_ID.eID_ICON_BAT_RULE_DESCRIPTION_BOSS;
					break;
				default:
					break;
			}
			//フラグが立っていなければダイアログ表示、遷移しない場合フラグを立てる
			if( eFlagID != GameDefine.ESYSTEM_FLAG_ID.eMAX && 0 == GameParam.GetSystemFlag( eFlagID ) ) { 
				GameParam.SetSystemFlag( eFlagID, 1 );
				UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref strTitle, ref strInfo, eIconID );
				return true;
			}

			//パネルにわりあてられたID
			eFlagID				= GameDefine.ESYSTEM_FLAG_ID.eMAX;
			List<ItemObject> cGimmickObjectList		= TileManager.GetGimmickPanelObjects();
			// Panels are checked in list order. An unrecognized item keeps the previous item's
			// flag, which must already be set or the method would have returned, so nothing
			// repeats.
			for( int i = 0; i < cGimmickObjectList.Count; ++i ) {
				switch( cGimmickObjectList[i].GetItemID() ) {
					case Item.EITEM_ID.eID_ARROW_PANEL_UP:
					case Item.EITEM_ID.eID_ARROW_PANEL_DOWN:
					case Item.EITEM_ID.eID_ARROW_PANEL_LEFT:
					case Item.EITEM_ID.eID_ARROW_PANEL_RIGHT:
						eFlagID				= GameDefine.ESYSTEM_FLAG_ID.ePANEL_ARROW;
						strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_ARROW_TITLE );
						strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_ARROW_INFO );
						eIconID				= UI.EICON_ID.eID_ICON_BAT_RULE_DESCRIPTION_ARROW_PANEL;
						break;

					case Item.EITEM_ID.eID_BOMB_PANEL:
						eFlagID				= GameDefine.ESYSTEM_FLAG_ID.ePANEL_ARROW;
						strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_BOMB_TITLE );
						strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_BOMB_INFO );
						eIconID				= UI.EICON_ID.eID_ICON_BAT_RULE_DESCRIPTION_BOMB_PANEL;
						break;

					case Item.EITEM_ID.eID_DECELERATION_PANEL:
						eFlagID				= GameDefine.ESYSTEM_FLAG_ID.ePANEL_SLOW;
						strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_SLOW_TITLE );
						strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_SLOW_INFO );
						eIconID				= UI.EICON_ID.eID_ICON_BAT_RULE_DESCRIPTION_SLOW_PANEL;
						break;

					case Item.EITEM_ID.eID_LOST_PANEL:
						eFlagID				= GameDefine.ESYSTEM_FLAG_ID.ePANEL_LOST;
						strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_LOST_TITLE );
						strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_LOST_INFO );
						eIconID				= UI.EICON_ID.eID_ICON_BAT_RULE_DESCRIPTION_LOST_PANEL;
						break;

					case Item.EITEM_ID.eID_TELEPORT_PANEL:
						eFlagID				= GameDefine.ESYSTEM_FLAG_ID.ePANEL_WARP;
						strTitle			= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_WARP_TITLE );
						strInfo				= GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_PANEL_RULE_WARP_INFO );
						eIconID				= UI.EICON_ID.eID_ICON_BAT_RULE_DESCRIPTION_WARP_PANEL;
						break;

					default:
						break;
				}
				//フラグが立っていなければダイアログ表示、遷移しない場合フラグを立てる
				if( eFlagID != GameDefine.ESYSTEM_FLAG_ID.eMAX && 0 == GameParam.GetSystemFlag( eFlagID ) ) { 
					GameParam.SetSystemFlag( eFlagID, 1 );
					UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref strTitle, ref strInfo, eIconID );
					return true;
				}
			}
		}
		return false;
	}

	//--------------------------------------------------------------------------
	///<summary>
	///キューブ移動
	///</summary>
	private void UpdateCubeMove() {
		if( false == m_eSeqState.GetSequenceInit() ) {
			// Both guests play Attack as the cube sequence begins.
			m_cGuestCharaRight.m_cAnimator.Play( "Attack" );
			m_cGuestCharaLeft.m_cAnimator.Play( "Attack" );

			m_fElapsedTime		= 0.0f;
			m_eSeqState.SetSequenceInit( true );
		}

		if( 0 == m_eSeqState.GetStep() ) {
			m_fElapsedTime		+= GlobalParam.s_DeltaTime;
			// A 0.3 s hold after the attack starts before the cubes move; the start time is taken
			// at that moment.
			if( 0.3f <= m_fElapsedTime ) {
				m_fStartTime			= GlobalParam.s_Time;
				m_eSeqState.NextStep();
			}
		} else if( 1 == m_eSeqState.GetStep() ) {
			float fDistance		= (GlobalParam.s_Time - m_fStartTime) / ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_CUBE_MOVE_TIME );

			// Each cube heads for the other's start point, so they meet at the midpoint when
			// fDistance reaches 0.5.
			m_cCubeRightObject.m_cTrans.localPosition	= Vector3.Lerp( m_cCubeRightObject.m_vStartPos, m_cCubeLeftObject.m_vStartPos, fDistance );
			m_cCubeLeftObject.m_cTrans.localPosition	= Vector3.Lerp( m_cCubeLeftObject.m_vStartPos, m_cCubeRightObject.m_vStartPos, fDistance );
			//キューブぶつかったので消去
			if( 0.45f <= fDistance ) {
				// The right cube's world position at impact becomes the spawn point for the nuts.
				Vector3		vPos						= m_cCubeRightObject.m_cTrans.position;
				
				SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_BATTLE_SATRT_CUBE_BREAK );

				//キューブをゴミ(ネジ)のソース元に置く
				SelroZa.CubeInfo			cCubeInfo				= StageManager.GetCubeData( Stage.ECUBE_ID.eID_CUBE_001 );
				int eSize			= ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_CREATE_JUNK_COUNT);
				float fAliveTime	= ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_CREATE_JUNK_ALIVE_TIME);

				// Spawns the configured number of nuts using the cube type's power ranges. Each
				// nut is time-limited and marked as not pickable.
				for( int i = 0; i < eSize; ++i ) {
					JunkObject			cJunkObject			= JunkManager.CreateJunk( EOBJECT_TYPE.eJUNK_NUT, ref vPos,
																						  cCubeInfo.junk_min_power, cCubeInfo.junk_max_power,
																						  cCubeInfo.junk_up_min_power, cCubeInfo.junk_up_max_power );
					cJunkObject.SetAliveTime(fAliveTime);
					cJunkObject.SetNotPickup();
				}
				//キューブ削除
				m_cCubeRightObject.m_cTrans.localPosition = GlobalParam.s_vDisablePos3;
				m_cCubeLeftObject.m_cTrans.localPosition	= GlobalParam.s_vDisablePos3;

				//共通の1面目は特殊処理
				bool	bSpecialMission		= false;
				// Special case: mission mode, stage count 7 and no normal-mission clears. The
				// referee then dodges instead of flying in, and stays visible afterwards.
				if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION
				&&	MissionManager.GetCurrentMissionStageCount() == 7
				&&	MissionManager.GetClearCount( MissionManager.EMISSION_TYPE.eID_NORMAL ) == 0 ) {
					bSpecialMission		= true;
				}

				if( bSpecialMission ) {
					m_bIsDontFly				= true;
					m_eSeqState.ChangeSequence( ESEQ_STATE.eREFEREE_DONT_FLY );
				} else {
					m_eSeqState.ChangeSequence( ESEQ_STATE.eREFEREE_FLY );
				}

				// Outside rush mode, the player UI, time limit and team panels open now; rush mode
				// opens only its own info panel. eFINISH waits on the player UI clip's state.
				if( false == ScrapRushManager.IsRushMode() ) {
					m_cAnimationState	= m_cPlayerUIAnimation.PlayQueued( "uianim_battle_playerui_open" );

					UIBattleController.OpenPlayerUI();

					UIUtility.Open( UI.EUI_PARTS_ID.eID_TIME_LIMITE );
					
					if( BattleUtility.IsTeamBattle() ) {
						//ボスバトル以外は
						if( false == MissionManager.IsBossBattle() ) {
							//チームバトルのスコアを表示
							UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_TEAM_SCORE );
						}

						//ローカル対戦モードは味方絵柄表示
						if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE ) {
							UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_TEAM_EMBLEM );
						}
					}
				} else {
					//ラッシュモードのタイマーは特殊処理
					UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_PLAYER_RUSH_MODE_INFO );
				}
			}
		}
	}

	//--------------------------------------------------------------------------
	///<summary>
	///レフェリー登場
	///</summary>
	public void UpdateRefereeFly() {
		Transform		cCamera	= CameraManager.GetCameraTrans();
		if( false == m_eSeqState.GetSequenceInit() ) {
			// Setup captures the referee's current position and builds the end point from one
			// parameter's three values: min as x, max as y, init as z.
			float fSetPosX						= BattleUtility.RoundToInt( TileManager.s_TileNum_X / 2.0f );
			m_vStartPos							= m_cCharaTrans.localPosition;

			float fSetPosY						= ValueDefineManager.GetMinValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_POSITION);
			float fSetPosZ						= ValueDefineManager.GetMaxValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_POSITION);
			float fSetPosX2						= ValueDefineManager.GetInitValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_POSITION);
			m_vEndPos							= new Vector3( fSetPosY, fSetPosZ, fSetPosX2 );
			m_fStartTime						= GlobalParam.s_Time;
			m_eSeqState.SetSequenceInit( true );
		} else if( 0 == m_eSeqState.GetStep() ) {
			// Flight progress is elapsed time over the configured fly time, shaped by the curve.
			// Vector3.Lerp clamps the curve value to 0..1.
			float fDistance			= (GlobalParam.s_Time - m_fStartTime) / ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_FLY_TIME );
			float fCurve				= m_cRefereeFlyAnimationCurve.Evaluate( fDistance );

			m_cCharaTrans.localPosition		= Vector3.Lerp( m_vStartPos, m_vEndPos, fCurve );

			// The referee's angle is built from the angle parameter the same way (min as x, max as
			// y, init as z) and set on every frame of the flight.
			float fAngleX				= ValueDefineManager.GetMinValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_ANGLE);
			float fAngleY				= ValueDefineManager.GetMaxValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_ANGLE);
			float fAngleZ				= ValueDefineManager.GetInitValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_ANGLE);
			Vector3		vLocalAngle		= new Vector3( fAngleX, fAngleY, fAngleZ );

			m_cCharaTrans.localEulerAngles	= vLocalAngle;
			// When the flight ends, a landing effect plays at the end point, and the fall step
			// starts with zero velocity and a fresh timer.
			if( 1.0f <= fDistance ) {
				//着陸
				Vector3		vCubeLandingPos	= m_vEndPos;

				EffectManager.PlayEffect( Effect.EEFFECTID.eID_CUBE_LANDING, ref vCubeLandingPos, true, true );

				m_eSeqState.NextStep();
				m_fElapsedTime = 0;
				m_fVelocity							= 0;
			}
		} else if( 1 == m_eSeqState.GetStep() ) {
			//落下
			m_cCharaTrans.localPosition		-= GlobalParam.vUp * m_fVelocity * GlobalParam.s_DeltaTime;
			m_fVelocity += ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_REFEREE_FALL_SPEED);

			m_fElapsedTime += GlobalParam.s_DeltaTime;
			// The guest exit starts after the configured wait, wherever the referee has fallen to.
			if(m_fElapsedTime >= ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.BATTLE_START_GUEST_EXIT_WAIT_TIME))
			{
				m_eSeqState.ChangeSequence( ESEQ_STATE.eGUEST_EXIT );
			}
		}
	}

	//--------------------------------------------------------------------------
	///<summary>
	///レフェリー不登場
	///</summary>
	private void UpdateDontRefereeFly() {
		if( false == m_eSeqState.GetSequenceInit() ) {
			// The dodge clip plays on the legacy Animation. A null state from PlayQueued skips the
			// wait below.
			m_cAnimationState = m_cCharaAnimation.PlayQueued( "dodge", QueueMode.PlayNow );
			m_eSeqState.SetSequenceInit( true );
		}
		else if( 0 == m_eSeqState.GetStep() ) {
			if( null == m_cAnimationState || 1.0f <= m_cAnimationState.normalizedTime ) {
				// Once the dodge ends, the referee returns to Idle and is initialized and set to
				// appear before the guests leave.
				m_cCharaAnimator.Play("Idle");

				m_cRefereeChara.Initialze();
				m_cRefereeChara.SetAppear();
				m_eSeqState.ChangeSequence( ESEQ_STATE.eGUEST_EXIT );
			}
		}
	}

	//--------------------------------------------------------------------------
	///<summary>
	///ゲスト退場
	///</summary>
	private void UpdateGuestExit() {
		if( false == m_eSeqState.GetSequenceInit() ) {
			// Each guest turns a further 90 degrees from its current yaw over 0.5 s: the left from
			// 90 to 180, and the right from 270 to 180 by the short arc.
			m_cGuestCharaLeft.m_vStart 	= m_cGuestCharaLeft.m_cTrans.localEulerAngles;
			m_cGuestCharaLeft.m_vEnd	= new Vector3( 0.0f, m_cGuestCharaLeft.m_vStart.y + 90.0f, 0.0f );
			m_cGuestCharaRight.m_vStart = m_cGuestCharaRight.m_cTrans.localEulerAngles;
			m_cGuestCharaRight.m_vEnd	= new Vector3( 0.0f, m_cGuestCharaRight.m_vStart.y - 90.0f, 0.0f );

			m_fStartTime				= GlobalParam.s_Time;
			m_eSeqState.SetSequenceInit( true );
		}

		if( 0 == m_eSeqState.GetStep() ) {
			float fDistance				= (GlobalParam.s_Time - m_fStartTime) / 0.5f;
			Vector3	vLocalAngle			= m_cGuestCharaLeft.m_cTrans.localEulerAngles;
			vLocalAngle.y				= Mathf.LerpAngle( m_cGuestCharaLeft.m_vStart.y, m_cGuestCharaLeft.m_vEnd.y, fDistance );
			m_cGuestCharaLeft.m_cTrans.localEulerAngles = vLocalAngle;

			vLocalAngle					= m_cGuestCharaRight.m_cTrans.localEulerAngles;
			vLocalAngle.y				= Mathf.LerpAngle( m_cGuestCharaRight.m_vStart.y, m_cGuestCharaRight.m_vEnd.y, fDistance );
			m_cGuestCharaRight.m_cTrans.localEulerAngles = vLocalAngle;
			//ゲストの方向転換
			if( 1.0f <= fDistance ) {
				m_eSeqState.NextStep();
			}
		} else if( 1 == m_eSeqState.GetStep() ) {
			// Step 1 runs one frame after the turn completes, then ends the announce and moves to
			// eFINISH.
			EndBattleAnnounce();
			
			m_eSeqState.ChangeSequence( ESEQ_STATE.eFINISH );
		}
	}

	//--------------------------------------------------------------------------
	///<summary>
	///バトルアナウンスショットバトル
	///</summary>
	public void StartBattleAnnounce() {
		// Public entry point: clears the end flag and picks the entry state by battle type.
		m_bStartBattle				= false;
		if(MissionManager.IsBossBattle()) {
			m_eSeqState.ChangeSequence( ESEQ_STATE.eINIT_BOSS );
		}
		else {
			m_eSeqState.ChangeSequence( ESEQ_STATE.eINIT );
		}
	}

	//--------------------------------------------------------------------------
	///<summary>
	///バトルアナウンス終了
	///</summary>
	private void EndBattleAnnounce() {
		//ボス戦以外は
		if( false == MissionManager.IsBossBattle() ) {
			//レフェリーが登場したなら非表示にする(登場しない系ミッションは除外)
			if( m_bIsDontFly == false )
			{
				// Hides the referee after a normal start, unless the special mission set
				// m_bIsDontFly.
				m_cCharaTrans.localPosition				= GlobalParam.s_vDisablePos3;
			}
		}
		// Cleared in every case, so the next battle has the referee fly in unless the special case
		// applies again.
		m_bIsDontFly										= false;
	}

	//--------------------------------------------------------------------------
	///<summary>
	///終了判定
	///</sumamry>
	public bool IsEnd() {
		// Turns true once the rule-description stage lets the battle start, not when eFINISH is
		// reached.
		return m_bStartBattle;
	}
	//--------------------------------------------------------------------------
	///<summary>
	///リセット
	///</sumamry>
	public void Reset() {
		// Puts the referee back under this object, resets it and clears the dont-fly flag. The
		// next StartBattleAnnounce run positions everything again.
		m_cCharaTrans.SetParent( this.transform );

		m_cRefereeChara.Reset();

		m_bIsDontFly						= false;
	}
	//--------------------------------------------------------------------------
	///<summary>
	///アニメーションイベント「Ready」
	///</summary>
	public void PlayReady_Callback() {
	}
	//--------------------------------------------------------------------------
	///<summary>
	///アニメーションイベント「Go」
	///</summary>
	public void PlayGo_Callback() {
	}
}
