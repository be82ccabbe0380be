/*
 * Runs a referee figure in the tutorial battle that walks the field and posts commentary to a UI
 * panel. Initialze places it, opens the comment UI, registers it and starts eAPPEAR. From then on,
 * Update refreshes the referee's side and tile address, then runs the handler for the current
 * state held in a UtilSequence. After the appearance, eSEARCH compares carried junk points with
 * territory points and picks a walk to the ally or enemy area. Each walk moves, stops, comments on
 * point changes, then waits before searching again.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// The movement states call the Animator without a null check, so the GameObject needs one.
/// </summary>
public class RefereeCharacter : MonoBehaviour {
	/// <summary>
	/// eNONE has no case in Update, so no handler runs while the sequence holds it.
	/// </summary>
	public enum ESTATE : int {
		eNONE	= -1,
		eAPPEAR,
		eSEARCH,
		eMOVE_ALLY,
		eMOVE_ENEMY,
		eRANDOM_MOVE,
	}

	private enum ECOMMENT_DIRECTION : int {
		eNONE = -1,
		eRIGHT = 0,
		eLEFT,
	}

	/// <summary>
	/// Tracks the last comment kind posted; UpdateSearch sets eNOT_VIEW when it clears the panel,
	/// so the next comment of any kind shows.
	/// </summary>
	private enum ECOMMENT_STATE : int {
		eAPPEAL = 0,
		eNOT_VIEW,
		ePURPOSE,
		eRUN_COMMENT_00,
		eRUN_COMMENT_01,
		eACTION,
		eENEMY_DISTURB,
	}

	private Animator	m_cAnimator				= null;
	private Animation	m_cAnimation			= null;
	private Transform	m_cSelfTransform		= null;
	/// <summary>
	/// Each handler treats a false init flag as its first frame: it does setup, sets the flag and
	/// returns, then branches on GetStep in later frames.
	/// </summary>
	private UtilSequence<ESTATE>	m_eState		= new UtilSequence<ESTATE>();
	[SerializeField]
	private ECOMMENT_DIRECTION		m_eDirection	= ECOMMENT_DIRECTION.eNONE;
	private ECOMMENT_DIRECTION		m_eBeforeDirection	= ECOMMENT_DIRECTION.eNONE;
	private ECOMMENT_STATE			m_eCommentState		= ECOMMENT_STATE.eNOT_VIEW;
	private Vector3		m_vTargetPos			= GlobalParam.vZero;
	/// <summary>
	/// Tile column in x and row in y, taken from the rounded position; Reset sets -999 so no corner
	/// matches until UpdateAddress runs.
	/// </summary>
	private FieldAddress	m_cAddress				= new FieldAddress();
	/// <summary>
	/// One timer shared by all states; the move sequences start it at 5, so the first step-0 frame
	/// passes the above-5 test and posts a run comment at once.
	/// </summary>
	private float				m_fDeltaTime		= 0.0f;
	/// <summary>
	/// Snapshots of the ally and enemy territory points, compared in step 2 to detect a delivery or
	/// a drain.
	/// </summary>
	private int					m_nAllyPoint		= 0;
	private int					m_nEnemyPoint		= 0;

	// 移動速度.
	private float		m_fVel				= 3.0f;

	/// <summary>
	/// 初期化処理.
	/// </summary>
	private void Awake() {
		// Caches components and parks the sequence at eNONE, so Update does nothing until
		// Initialze or SetAppear.
		m_cSelfTransform	= transform;
		m_cAnimator			= GetComponent<Animator>();
		m_cAnimation		= GetComponent<Animation>();

		// 状態遷移の設定.
		m_eState.ChangeSequence( ESTATE.eNONE );
    }

	/// <summary>
	/// 初期化処理.
	/// </summary>
	public void Initialze() {
		m_fVel						= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.REFEREE_SPEED );
		// Detaching first makes localPosition equal the world position, so the start is (6, 0.5,
		// 10) in world space; Awake must already have set m_cSelfTransform.
		m_cSelfTransform.parent		= null;
		m_cSelfTransform.localPosition	= new Vector3( 6.0f, 0.5f, 10.0f );
		UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_REFEREE_COMMENT );
		UIUtility.SetRefereeChara( this );

		SetAppear();
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    void Update()
    {
		UpdateParam();

		switch( m_eState.GetSequence() ) {
			case ESTATE.eAPPEAR:
				UpdateAppear();
				break;
			case ESTATE.eSEARCH:
				UpdateSearch();
				break;
			case ESTATE.eMOVE_ALLY:
				UpdateMoveAlly();
				break;
			case ESTATE.eMOVE_ENEMY:
				UpdateMoveEnemy();
				break;
			case ESTATE.eRANDOM_MOVE:
				UpdateRandomMove();
				break;
		}
    }

	/// <summary>
	/// UpdateAppear.
	/// </summary>
	private void UpdateAppear() {
		if( m_eState.GetSequenceInit() == false ) {
			// 煽りの開始.
			SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_CHEERING, ECOMMENT_STATE.eAPPEAL, m_eDirection );
			m_eState.SetSequenceInit( true );
			return;
		}

		// Counts 5 seconds of display after the cheering comment, then clears the timer and
		// switches to eSEARCH.
		if( m_eState.GetStep() == 0 ) {
			// 表示時間加算.
			m_fDeltaTime		+= GlobalParam.s_DeltaTime;
			bool	bEnd		= false;
			if( m_fDeltaTime >= 5.0f ) {
				bEnd			= true;
			}
			if( bEnd == false )	{
				return;
			}

			// 表示の完了.
			m_fDeltaTime		= 0.0f;
			m_eState.ChangeSequence( ESTATE.eSEARCH );
		}
	}

	/// <summary>
	/// UpdateSearch.
	/// </summary>
	private void UpdateSearch() {
		// Runs every frame with the steal check first; when neither check holds, the panel is
		// cleared and the comment state reset.
		if( IsEnemyPointSteal() == true ) {
			m_eState.ChangeSequence( ESTATE.eMOVE_ENEMY );
			return;
		}

		if( IsAllyPointDelivery() == true ) {
			m_eState.ChangeSequence( ESTATE.eMOVE_ALLY );
			return;
		}
		UIUtility.ResetRefereeComment();
		m_eCommentState		= ECOMMENT_STATE.eNOT_VIEW;
	}

	/// <summary>
	/// UpdateMoveAlly.
	/// </summary>
	private void UpdateMoveAlly() {
		if( m_eState.GetSequenceInit() == false ) {
			// アニメーション.
			m_cAnimator.SetFloat( "Speed", 1 );
			m_eState.SetSequenceInit( true );

			// 目的地の設定.
			m_vTargetPos		= new Vector3( 0.0f, 0.5f, 10.0f );
			m_fDeltaTime		= 5.0f;
			// Snapshot for step 2: a later rise above it counts as a delivery.
			m_nAllyPoint		= TileManager.GetTerritory( 0 ).GetPoint();
			return;
		}

		if( m_eState.GetStep() == 0 ) {
			// コメント表示.
			m_fDeltaTime		+= GlobalParam.s_DeltaTime;
			if( m_fDeltaTime > 5.0f ) {
				// An int Range excludes its maximum, so this is 0 or 1; a repeat of the last pick
				// is dropped by SendRefereeComment, so a new line appears only when the pick
				// changes.
				int		nRand	= UnityEngine.Random.Range( 0, 2 );
				string	strText	= string.Empty;

				switch( nRand ) {
					case 0:
						SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_MOVE_00, ECOMMENT_STATE.eRUN_COMMENT_00, m_eDirection );
						break;
					case 1:
						SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_MOVE_01, ECOMMENT_STATE.eRUN_COMMENT_01, m_eDirection );
						break;
				}
				m_fDeltaTime	= 0.0f;
			}

			// ゴールした？.
			if( CheckGoalPos() == true ) {
				m_eState.NextStep();
			}

			Move();
			return;
		}

		if( m_eState.GetStep() == 1 ) {
			// アニメーションの切替.
			m_cAnimator.SetFloat( "Speed", 0 );
			m_cAnimator.CrossFade( "jump", 0.05f );
			m_cSelfTransform.localRotation	= UnityEngine.Quaternion.Euler( new Vector3( 0.0f, 156.0f, 0.0f ) );
			SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_DELIVERY, ECOMMENT_STATE.ePURPOSE, ECOMMENT_DIRECTION.eRIGHT );

			// ゴールしたので、次の行動を取る.
			m_eState.NextStep();
			return;
		}

		// Stays here until something changes. A rise above the snapshot (3 to 5, say) posts the
		// delivery-now comment, and an enemy steal posts the push comment; both go to step 3. With
		// neither and no ally character in the area, it switches to the enemy sequence if enemy
		// territory points beat ally carried plus territory points. Otherwise it repeats the
		// prompt, which is dropped while ePURPOSE is current.
		if( m_eState.GetStep() == 2 ) {
			// 陣地の点数が上がった？ 守り. 攻撃.
			Territory	cAT			= TileManager.GetTerritory( 0 );
			int			nPoint		= cAT.GetPoint();
			bool		bSteal		= cAT.IsEnemyStealPoint();
			bool		bChara		= cAT.IsAllyChara_InAllyArea();
			string		strText		= string.Empty;

			// 納品中.
			if( nPoint > m_nAllyPoint ) {
				SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_DELIVERY_NOW, ECOMMENT_STATE.eACTION, m_eDirection );
				m_eState.NextStep();
				return;
			}

			// 妨害.
			if( bSteal == true ) {
				SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_ENEMY_PUSH, ECOMMENT_STATE.eACTION, m_eDirection );
				m_eState.NextStep();
				return;
			}

			// 納品.
			if( bSteal == false && bChara == false ) {
				// 獲得したエネミーポイントの方が多かったら妨部に移動.
				int		nEAreaPoint		= TileManager.GetEnemyTerritory( 0 ).GetPoint();
				int		nAAreaPoint		= GetAllyPoints();
				if( nEAreaPoint > nAAreaPoint ) {
					m_eState.ChangeSequence( ESTATE.eMOVE_ENEMY );
					return;
				}

				// 通常納品.
				SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_DELIVERY, ECOMMENT_STATE.ePURPOSE, ECOMMENT_DIRECTION.eRIGHT );
			}
			return;
		}

		// このステップはユーザーが素早く一周した時に呼ばれる.
		if( m_eState.GetStep() == 3 ) {
			// 陣地の点数が上がった？.
			if( IsAllyPointDelivery() == true ) {
				// 獲得したエネミーポイントの方が多かったら妨部に移動.
				int		nEAreaPoint		= TileManager.GetEnemyTerritory( 0 ).GetPoint();
				int		nAAreaPoint		= GetAllyPoints();
				if( nEAreaPoint > nAAreaPoint ) {
					m_eState.ChangeSequence( ESTATE.eMOVE_ENEMY );
					return;
				}

				// 納品合図の再開.
				m_nAllyPoint		= TileManager.GetTerritory( 0 ).GetPoint();
				// A fresh snapshot before returning to step 2 lets the next rise count as a new
				// delivery.
				m_eState.ChangeStep( 2 );
				return;
			}

			// カウントダウン.
			m_fDeltaTime		+= GlobalParam.s_DeltaTime;
			// The timer is not reset on reaching step 3, so the wait counts on from the last run
			// comment; 2 seconds after it, search resumes 3 seconds later.
			if( m_fDeltaTime >= 5.0f ) {
				// 移動完了.
				m_eState.ChangeSequence( ESTATE.eSEARCH );
			}
		}
	}

	/// <summary>
	/// UpdateMoveEnemy.
	/// </summary>
	private void UpdateMoveEnemy() {
		if( m_eState.GetSequenceInit() == false ) {
			// アニメーション.
			m_cAnimator.SetFloat( "Speed", 1 );
			m_cAnimator.CrossFade( "Run", 0.1f );

			// 目的地の設定.
			m_vTargetPos		= new Vector3( 12.0f, 0.5f, 0.0f );
			m_eState.SetSequenceInit( true );
			m_fDeltaTime		= 5.0f;
			return;
		}

		if( m_eState.GetStep() == 0 ) {
			// コメント表示.
			m_fDeltaTime		+= GlobalParam.s_DeltaTime;
			string strText		= string.Empty;
			if( m_fDeltaTime > 5.0f ) {
				int		nRand	= UnityEngine.Random.Range( 0, 2 );
				switch( nRand ) {
					case 0:
						SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_MOVE_00, ECOMMENT_STATE.eRUN_COMMENT_00, m_eDirection );
						break;
					case 1:
						SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_MOVE_01, ECOMMENT_STATE.eRUN_COMMENT_01, m_eDirection );
						break;
				}
				m_fDeltaTime	= 0.0f;
			}

			// ゴールした？.
			if( CheckGoalPos() == true ) {
				m_eState.NextStep();
			}
			Move();
			return;
		}

		if( m_eState.GetStep() == 1 ) {
			// アニメーションの切替.
			m_cAnimator.SetFloat( "Speed", 0 );
			m_cAnimator.CrossFade( "jump", 0.005f );
			m_cSelfTransform.localRotation	= UnityEngine.Quaternion.Euler( new Vector3( 0.0f, -22.0f, 0.0f ) );
			SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_SUCTION, ECOMMENT_STATE.ePURPOSE, ECOMMENT_DIRECTION.eLEFT );
			// Snapshot of enemy territory points; a later drop below it counts as suction in step
			// 2.
			m_nEnemyPoint		= TileManager.GetEnemyTerritory( 0 ).GetPoint();

			// ゴールしたので、次の行動を取る.
			m_eState.NextStep();
			return;
		}

		// A drop below the snapshot posts the suction-now comment. A steal character present while
		// IsStealPoint_FromEnemy is false posts the disturb comment. Both go to step 3; with no
		// steal character and no ally in the area, the prompt is repeated.
		if( m_eState.GetStep() == 2 ) {
			// 陣地の点数が下がった？ 妨害を受けたか？ 妨害.
			Territory	cAT			= TileManager.GetEnemyTerritory( 0 );
			int			nPoint		= cAT.GetPoint();
			Character	cChara		= cAT.GetStealCharacter();
			bool		bSteal		= cAT.IsStealPoint_FromEnemy();
			bool		bChara		= cAT.IsAllyChara_InAllyArea();
			string		strText		= string.Empty;

			// 奪取中.
			if( nPoint < m_nEnemyPoint ) {
				SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_SUCTION_NOW, ECOMMENT_STATE.eACTION, ECOMMENT_DIRECTION.eLEFT );
				m_eState.NextStep();
				return;
			}

			// 妨害.
			if( cChara != null && bSteal == false ) {
				SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_ENEMY_PUSH, ECOMMENT_STATE.eENEMY_DISTURB, ECOMMENT_DIRECTION.eLEFT );
				m_eState.NextStep();
				return;
			}

			// 納品.
			if( cChara == null && bChara == false ) {
				SendRefereeComment( GameText.EGAMEID.eTUTORIAL_BATTLE_JS_SUCTION, ECOMMENT_STATE.ePURPOSE, ECOMMENT_DIRECTION.eLEFT );
			}
			return;
		}

		// この処理は、ユーザーが素早く奪取して妨害 → 奪取を連続で行った際に呼ばれる.
		if( m_eState.GetStep() == 3 ) {
			// 獲得しているエネミーポイントを確認.
			int			nPoint		= TileManager.GetEnemyTerritory( 0 ).GetPoint();
			int			nAreaPoint	= GetAllyPoints();
			// The margin is ally carried plus ally territory minus enemy territory points. Step 2
			// resumes while the enemy still holds points and the margin is negative or under
			// REFEREE_STEAL_END_COUNT; enemy 4, ally total 6 and end count 5 give 2, so suction
			// continues.
			int			nSubPoint	= nAreaPoint - nPoint;
			int			nEndCount	= ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.REFEREE_STEAL_END_COUNT );
			// 持ち点が残っていて、指定値より低下したらスティールを再開.
			if( nPoint != 0 && ( nSubPoint < 0 || nSubPoint < nEndCount ) ) {
				m_nEnemyPoint		= TileManager.GetEnemyTerritory( 0 ).GetPoint();
				m_eState.ChangeStep( 2 );
				return;
			}

			// カウントダウン.
			m_fDeltaTime		+= GlobalParam.s_DeltaTime;
			if( m_fDeltaTime >= 5.0f ) {
				// 移動完了.
				m_eState.ChangeSequence( ESTATE.eSEARCH );
			}
		}
	}

	/// <summary>
	/// UpdateRandomMove.
	/// </summary>
	private void UpdateRandomMove() {
		if( m_eState.GetSequenceInit() == false ) {
			// 目的地の設定.
			bool	bSetResult	= SetRandomTargetPos();
			// Only a corner address yields a target, so from anywhere else the sequence falls
			// straight back to eSEARCH.
			if( bSetResult == false ) {
				m_eState.ChangeSequence( ESTATE.eSEARCH );
				return;
			}

			// 表示の消去.
			UIUtility.ResetRefereeComment();
			m_fDeltaTime		= 0.0f;
			m_eState.SetSequenceInit( true );
			return;
		}

		if( m_eState.GetStep() == 0 ) {
			// ゴールした？.
			if( CheckGoalPos() == true ) {
				m_eState.NextStep();
			}
			Move();
			return;
		}

		if( m_eState.GetStep() == 1 ) {
			// ゴールしたので、一定時間駐留する.
			m_fDeltaTime		+= GlobalParam.s_DeltaTime;
			if( m_fDeltaTime >= 5.0f ) {
				m_eState.ChangeSequence( ESTATE.eSEARCH );
			}
		}
	}

	/// <summary>
	/// 値の更新.
	/// </summary>
	private void UpdateParam() {
		UpdateDirection();
		UpdateAddress();
	}

	/// <summary>
	/// 自分が現在いる方向の判定.
	/// </summary>
	private void UpdateDirection() {
		Vector3	vPos	= m_cSelfTransform.localPosition;
		m_eBeforeDirection		= m_eDirection;

		// 今いる方向を判定.
		int		nHalfX	= TileManager.s_TileNum_X / 2;
		// Integer division: with 13 tiles the half is 6, so x of 6 or more counts as eLEFT.
		if( vPos.x >= nHalfX ) {
			m_eDirection	= ECOMMENT_DIRECTION.eLEFT;
		} else {
			m_eDirection	= ECOMMENT_DIRECTION.eRIGHT;
		}
	}

	/// <summary>
	/// マスアドレスの更新処理.
	/// </summary>
	private void UpdateAddress() {
		Vector3	vPos		= m_cSelfTransform.localPosition;
		m_cAddress.x		= BattleUtility.RoundToInt( vPos.x );
		m_cAddress.y		= BattleUtility.RoundToInt( vPos.z );
	}

	/// <summary>
	/// 移動処理.
	/// </summary>
	private void Move() {
		// Moves along one axis per frame, x first. While the normalized x component exceeds 0.05
		// it steps m_fVel times delta along x; after that, x snaps to the tile column and z moves.
		// A target 0.4 to the side and 10 ahead gives x near 0.04, so the referee goes straight
		// along z. Inside the 0.05 band on both axes it stands still.
		Vector3		vPos		= m_cSelfTransform.localPosition;
		Vector3		vDiv			= ( m_vTargetPos - vPos );
		Vector3		vRet			= vDiv.normalized;
		EMOVE_DIRECTION	eDir		= EMOVE_DIRECTION.eNONE;

		// 横方向.
		float		fAbsX		= Mathf.Abs( vRet.x );
		if( fAbsX > 0.05f ) {
			float	fSign		= Mathf.Sign( vRet.x );
			vRet.x		= fSign;
			// 移動量の加算.
			vPos.x		+= GlobalParam.s_DeltaTime * m_fVel * vRet.x;

			// 横方向.
			m_cSelfTransform.localPosition		= vPos;

			// 回転処理.
			CharacterUtil.GetDirection_ToHorizontal( ref eDir, vRet.x );
			Quaternion	qRet		= GlobalParam.qIdentity;
			CharacterUtil.SetDirection_ToRotation( eDir, ref qRet );
			m_cSelfTransform.localRotation		= qRet;
			return;
		}

		// 縦方向.
		float		fAbsZ		= Mathf.Abs( vRet.z );
		if( fAbsZ > 0.05f ) {
			// XZはバグるのでXは常に整数マスフィットさせておく.
			vPos.x		= m_cAddress.x;
			// 移動量の加算.
			vPos.z		+= GlobalParam.s_DeltaTime * m_fVel * vRet.z;

			// 縦方向.
			m_cSelfTransform.localPosition		= vPos;

			// 回転処理.
			CharacterUtil.GetDirection_ToVertical( ref eDir, vRet.z );
			Quaternion	qRet		= GlobalParam.qIdentity;
			CharacterUtil.SetDirection_ToRotation( eDir, ref qRet );
			m_cSelfTransform.localRotation		= qRet;
			return;
		}

		// 止まっている.
		return;
	}

	/// <summary>
	/// ランダムターゲットの作成.
	/// </summary>
	private bool SetRandomTargetPos() {
		// Cycles the corners (0,0), (12,0), (12,10), (0,10) and back; only an exact corner address
		// matches, otherwise false.
		if( m_cAddress.x == 0 && m_cAddress.y == 0 ) {
			// 右下から右下.
			m_vTargetPos.x		= 12.0f;
			m_vTargetPos.z		= 0.0f;
			return true;
		} else if( m_cAddress.x == 12 && m_cAddress.y == 0 ) {
			// 右下から右上.
			m_vTargetPos.x		= 12.0f;
			m_vTargetPos.z		= 10.0f;
			return true;
		} else if( m_cAddress.x == 12 && m_cAddress.y == 10 ) {
			// 右上から左上.
			m_vTargetPos.x		= 0.0f;
			m_vTargetPos.z		= 10.0f;
			return true;
		} else if( m_cAddress.x == 0 && m_cAddress.y == 10 ) {
			// 左上から左下.
			m_vTargetPos.x		= 0.0f;
			m_vTargetPos.z		= 0.0f;
			return true;
		}

		return false;
	}

	/// <summary>
	/// ゴール判定.
	/// </summary>
	private bool CheckGoalPos() {
		// 敵のいる場所の判定.
		Vector3		vPos		= m_cSelfTransform.localPosition;

		Vector3		vDir		= ( m_vTargetPos - vPos );
		float		fDis		= vDir.sqrMagnitude;

		// 一定距離に近づいたらゴールしたことにする.
		if( fDis < 0.25f * 0.25f ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// スティールされているか？.
	/// </summary>
	private bool IsEnemyPointSteal() {
		// ラスト時間が切り替わるまで判定しない.
		if( BattleManager.GetCurrentRestTime() < 60.0f ) {
			int		nAPI		= 0;
			Territory	cAllyArea		= TileManager.GetTerritory( nAPI );
			Territory	cEnemyArea		= TileManager.GetEnemyTerritory( nAPI );
			int		nCharaPS	= GetCharacterPoint();
			int		nAPP		= cAllyArea.GetPoint() + nCharaPS;
			int		nEP			= cEnemyArea.GetPoint();
			// スティールされていたら会話を開始.
			if( nEP > nAPP ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 納品を見ろ.
	/// </summary>
	private bool IsAllyPointDelivery() {
		// 各プレイヤーの持ち点を足していく.
		int		nPoint		= GetCharacterPoint();
		// True once the summed carried junk of living players reaches the
		// REFEREE_ALLY_COMMENT_START value, compared as a float.
		if( nPoint >= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.REFEREE_ALLY_COMMENT_START ) ) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// SetAppear.
	/// </summary>
	public void SetAppear() {
		m_eState.ChangeSequence( ESTATE.eAPPEAR );
	}

	/// <summary>
	/// 自分のトランスフォームを返す.
	/// </summary>
	public Transform GetSelfTrans() {
		return m_cSelfTransform;
	}

	/// <summary>
	/// プレイヤーキャラクターのポイントを取得する.
	/// </summary>
	private int GetCharacterPoint() {
		int					nPoint		= 0;
		PlayerManager.PlayerCharacterData[]	cPData	= PlayerManager.GetCharacters();

		for( int i = 0; i < cPData.Length; ++i ) {
			if( cPData[i].m_bNullCharacter == true ) {
				continue;
			}

			// 生存していないキャラはポイントの加算をしない.
			if( cPData[i].m_bIsAlive == false ) {
				continue;
			}

			nPoint		+= cPData[i].m_cCharacter.m_cStatus.GetAllJunkPoint();
		}

		return nPoint;
	}

	/// <summary>
	/// 味方キャラのポイントの合計と陣地のポイントを返す.
	/// </summary>
	private int GetAllyPoints() {
		// 味方キャラのポイントを取得.
		int				nPoint		= GetCharacterPoint();
		// 味方陣地のポイントを取得.
		nPoint						+= TileManager.GetTerritory( 0 ).GetPoint();

		return nPoint;
	}

	/// <summary>
	/// 審判キャラクターからのコメント.
	/// </summary>
	private void SendRefereeComment( GameText.EGAMEID eID, ECOMMENT_STATE eNextState, ECOMMENT_DIRECTION eDir ) {
		// 同じステートの場合は発生しない.
		if( eNextState == m_eCommentState ) {
			return;
		}

		// ステートの入れ替え.
		m_eCommentState		= eNextState;

		// Reached only when the comment state changed, so a different text or side with the same
		// state never gets here.
		string		strText		= GameTextManager.GetText( eID );
		UIUtility.SendRefereeMessage( strText, (int)eDir );
	}

	/// <summary>
	/// リセット処理.
	/// </summary>
	public void Reset() {
		// eNONE stops all handlers and -999 keeps the address off every corner; m_eCommentState
		// and m_fDeltaTime keep their values.
		m_eState.ChangeSequence( ESTATE.eNONE );
		m_vTargetPos			= GlobalParam.vZero;
		m_cAddress.Set( -999, -999 );
		m_nAllyPoint			= 0;
		m_nEnemyPoint			= 0;
	}
}
