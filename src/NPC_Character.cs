/* 
	[NPC_Character.cs]
	チュートリアルキャラ
*/

using UnityEngine;

/// <summary>
/// Character subclass that runs an NPC_BT behaviour tree each frame. CheckState maps each animation
/// state to an input-behaviour state. The hit handlers enter the damage state through animator
/// flags, or directly when there is no animator.
/// </summary>
public class NPC_Character : Character {
	//ビヘイビアーツリー.
	public NPC_BT				m_cBT;

	protected override void DoAwake() {
		// Initialize.
		base.DoAwake();

		// チュートリアルの入力状態へ移行.
		m_cInputBehabior.SetState( EINPUT_BEHABIOR.eDEFAULT );
	}

	protected override void Create() {
		base.Create();

		// ビヘイビアーツリー初期化.
		m_cBT			= GetComponent<NPC_BT>();
	}

	/// <summary>
	/// 変数の初期化.
	/// </summary>
	public override void Initialize() {
		base.Initialize();

		// Facing is reset to eMIN after the base reset; Resuscitation calls Initialize, so a
		// revived NPC also faces eMIN.
		m_eDirection = EMOVE_DIRECTION.eMIN;
	}

	/// <summary>
	/// キャラクターの作成終了通知.
	/// 衝突判定の登録するため、キャラクターが作成されていないと、呼べません.
	/// </summary>
	public override void OnCreateCharacter() {
		base.OnCreateCharacter();
	}

	/// <summary>
	/// プレイヤーが入力で動けなくなるとき.
	/// </summary>
	protected override void MoveFunc() {
		ActionFunc();
	}

	/// <summary>
	/// Outside a running fight the axis is zeroed before base.Update and before the tree runs, so
	/// any axis the tree sets this frame is only cleared on the next frame; InputFunc and MoveFunc
	/// always run after the tree.
	/// </summary>
	protected override void Update() {
		// 試合中以外では動かない.
		if( !BattleManager.IsBattleFight() )	{
			m_vAxis.x		= 0.0f;
			m_vAxis.y		= 0.0f;
		}
		// 親クラスのUpdate.
		base.Update();

		// ビヘイビアツリー呼び出し.
		if( m_cBT != null ) {
			m_cBT.Execute();
		}

		// 指定された、入力挙動の更新処理.
		InputFunc();

		MoveFunc();
	}

	/// <summary>
	/// 状態変化.
	/// </summary>
	public override void CheckState() {
		// Idle and run map to eDEFAULT, both attack pairs to eCHARGE, damage and stun to eNOCK_UP,
		// death and crush to eDEATH, suction to eSUCTION; any other state leaves the input
		// behaviour unchanged.
		switch( m_eState ) {
			case ECHARA_ANIM_TYPE.eIDLE:			// 待機.
				// スタンの終了.
				if( m_cAnimator != null ) {
					// Clears the Stun_Finish flag that FaintFinishFunc raises, together with
					// IsDeath, once idle is reached.
					m_cAnimator.SetBool( "Stun_Finish", false );
					m_cAnimator.SetBool( "IsDeath", false );
				}

				// チュートリアルの入力状態へ.
				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eDEFAULT );
				break;

			case ECHARA_ANIM_TYPE.eRUN:				// 走行
				// 待機と同じ.
				// チュートリアルの入力状態へ.
				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eDEFAULT );
				break;

			case ECHARA_ANIM_TYPE.eATTACK:			// 攻撃待機.
			case ECHARA_ANIM_TYPE.eATTACK_RUN:		// 攻撃移動.
				// 一般攻撃の瞬間になったら.
				// チャージ挙動の入力状態へ.
				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eCHARGE );
				break;

			case ECHARA_ANIM_TYPE.eATTACK_CHARGE:		// チャージ攻撃待機.
			case ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN:	// チャージ攻撃移動.
				// 攻撃中.
				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eCHARGE );
				break;

			case ECHARA_ANIM_TYPE.eDAMANGE:			// ダメージ中.
				// アニメーション切り替え.
				if( m_cAnimator != null )
				{
					m_cAnimator.SetBool( "IsAttack", false );
					// The push action is finished here only when an animator exists; without one,
					// the ToBeMoved_* handlers stop it themselves right after calling CheckState.
					m_cInputActions[(int)EINPUT_ACTION.ePUSH].Finish( this );
				}

				// ダメージ中.
				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eNOCK_UP );
				break;

			case ECHARA_ANIM_TYPE.eSTUN:			// スタン.
				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eNOCK_UP );
				break;

			case ECHARA_ANIM_TYPE.eDEATH:			// 死亡中.
				// チャージ拡張アクションなどを追加した場合のために、念のため入れておく.
				m_cInputActions[(int)EINPUT_ACTION.ePUSH].Finish( this );

				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eDEATH );
				break;

			case ECHARA_ANIM_TYPE.eSUCTION:			// 吸い出し.
				// 吸い出し挙動の入力状態へ.
				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eSUCTION );
				break;

			case ECHARA_ANIM_TYPE.eCRUSH:			// 潰され.
				m_cInputActions[(int)EINPUT_ACTION.ePUSH].Finish( this );
				// 死亡中の入力状態へ.
				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eDEATH );
				break;
		}
	}

	/// <summary>
	/// 死亡時の関数.
	/// </summary>
	public override void DeathFunc() {
		// Only in survival or boss mode, outside the last-survivor hit stop, and when the battle
		// is neither all-CPU nor a team battle. The stock is lowered just for the alive-count
		// query and then restored, so 2 becomes 1 for the check and 2 again afterward. A count of
		// zero starts the last-hit stop with this character.
		if( BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL ||
			BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS ) {
			// サバイバル最後の一人になった演出中でなければ.
			if( !BattleManager.IsSurvivalLastHitStop() ) {
				bool	bIsStockCheck		= true;
				if( BattleUtility.IsAllCpu() || BattleUtility.IsTeamBattle() ) {
					bIsStockCheck		= false;
				}

				if( bIsStockCheck ) {
					// ストック数のデクリメント.
					--m_nHpStockCount;

					//生存者の人数がゼロ人ならば、サバイバルの終了測の演出を開始する.
					if( BattleUtility.GetSurvivalPlayerAliveCount() == 0 ) {
						BattleManager.StartSurvivalLastHitStop( this, null );
					}

					++m_nHpStockCount;
				}
			}
		}

		// 入力挙動のリセット.
		m_cInputBehabior.Reset();
		base.DeathFunc();
	}

	/// <summary>
	/// 気絶時の関数.
	/// </summary>
	public override void FaintFunc() {
		base.FaintFunc();
	}

	/// <summary>
	/// プレイヤーが当たり判定してぶつかっていく.
	/// </summary>
	public override void ToBeMoved_ByChara(
		EMOVE_DIRECTION	eDir )	// 向き.
	{
		// Reacts only when CheckPair returns false. With an animator it just raises IsDamage;
		// otherwise it sets eDAMANGE and calls CheckState at once, which selects eNOCK_UP.
		bool	bResult		= CheckPair();

		if( !bResult ) {
			// ダメージ中.
			if( m_cAnimator != null ) {
				m_cAnimator.SetBool( "IsDamage", true );
			} else {
				// アニメーションがない場合にすぐにチュートリアルのステートへ変更する.
				m_eState		= ECHARA_ANIM_TYPE.eDAMANGE;
				// アニメーション設定.
				CheckState();
			}

			// 突撃アクションの終了.
			m_cInputActions[(int)EINPUT_ACTION.ePUSH].Stop( this );
		}
	}

	/// <summary>
	/// 障害物がぶつかってきた時.
	/// </summary>
	public override void ToBeMoved_ByArrow(
		EMOVE_DIRECTION	eDir )	// 向き.
	{
		// Same flow as ToBeMoved_ByChara, but it also allows junk pickup and turns the NPC toward
		// eDir before the push action stops.
		bool	bResult		= CheckPair();

		if( !bResult )	{
			// ジャンクを拾える.
			m_bGetJunkFlag		= true;

			// ダメージ中.
			if( m_cAnimator != null ) {
				m_cAnimator.SetBool( "IsDamage", true );
			} else {
				// アニメーションがない場合にすぐにチュートリアルのステートへ変更する.
				m_eState		= ECHARA_ANIM_TYPE.eDAMANGE;
				// アニメーション設定.
				CheckState();
			}

			// 移動を設定する.
			SetDirectionRotation( eDir );

			// 突撃アクションの終了.
			m_cInputActions[(int)EINPUT_ACTION.ePUSH].Stop( this );
		}
	}
		
	/// <summary>
	/// 蘇生.
	/// </summary>
	public override void Resuscitation(
		ref UnityEngine.Vector3		vPos ) {	// 座標.

		// 親クラスの関数を呼ぶ.
		base.Resuscitation( ref vPos );

		// 初期化処理.
		Initialize();
	}

	/// <summary>
	/// スタンからの回復処理.
	/// </summary>
	public override void FaintFinishFunc() {
		// アニメーションがある場合.
		if( m_cAnimator != null ) {
			// With an animator, the return to idle is left to these flags; without one, eIDLE is
			// set and CheckState runs immediately.
			m_cAnimator.SetBool( "Stun_Finish", true );
			m_cAnimator.SetBool( "IsDamage", false );
			m_cAnimator.SetBool( "IsStun", false );
		} else {
			// アニメーションがない場合にすぐにチュートリアルのステートへ変更する.
			// 待機に戻る.
			m_eState	= ECHARA_ANIM_TYPE.eIDLE;
			// アニメーション設定.
			CheckState();
		}

		// 衝突したオブジェクトの情報も初期化.
		m_nCollisionID	= -1;
		m_cObjectMoveAction.ResetID( EPUSH_OBJECT_TYPE.eCHARA );
		m_cObjectMoveAction.ResetID( EPUSH_OBJECT_TYPE.eCUBE );

		// コンストレイントを解除.
		ResetConstraints();
	}

	public override void OnBeAttack_Callback(
		Character		cChara ) {
		// Passes the other character to the behaviour tree. Unlike Update, this and
		// OnHitChara_Callback use m_cBT without a null check, so an NPC_BT component must be
		// present.
		m_cBT.OnBeAttacked( cChara );
	}

	public override void OnHitChara_Callback(
		Character		cChara ) {
		m_cBT.OnHitChara( cChara );
	}
		
}
