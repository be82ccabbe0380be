/*
 * Enemy that leaves the boss robot's cockpit, repairs on the field a set number of times and then
 * jumps back. Create pauses it; Update runs the base update and then the current special-action
 * state. eESCAPE_COCKPIT moves the character from the cockpit to a fixed field point and hands
 * over to eREPAIR. eREPAIR cycles repair rounds until repair_count is reached, then moves to
 * eRETURN_COCKPIT. That state jumps back, reparents to the cockpit and, when the boss is dead,
 * restarts it. StartEscapeBossRoboCockpit and StartReturnBossRoboCockpit enter the first and last
 * of these states.
 */
using UnityEngine;

//====================================================================
/// <summary>
/// 雑魚敵キャラクター
/// </summary>
//====================================================================
public class SmallBossCharacter : EnemyCharacter
{

	/// <summary>
	/// 次状態
	/// </summary>
	public enum EACTION_UPDATE_STATE
	{
		eNONE = 0, //!< なし
		eESCAPE_COCKPIT, //!< コックピットからの脱出
		eRETURN_COCKPIT, //!< コックピットに戻る
		eREPAIR, //!< 修理中
	}

	//@param[SerializeField] 演出用コックピット移動カーブ
	[SerializeField] AnimationCurve m_cCockpitJumpAnimationCurve = new AnimationCurve();
	
	//@brief ジャンプ時間
	private const float JUMP_TIME = 1.5f;

	// eESCAPE_COCKPIT eRETURN_COCKPIT
	UtilSequence<EACTION_UPDATE_STATE> m_eActionUpdateState = new UtilSequence<EACTION_UPDATE_STATE>();

	// eESCAPE_COCKPIT eRETURN_COCKPIT
	float m_fActionStartTime = 0.0f;
	Vector3 m_vStartActionPos = GlobalParam.vZero;
	Vector3 m_vEndActionPos = GlobalParam.vZero;

	/// <summary>
	/// Time spent waiting in eREPAIR after the last round; cleared when eRETURN_COCKPIT begins.
	/// </summary>
	float m_fDeltaTime = 0.0f;

	/// <summary>
	/// Completed repair rounds; MoveStop clears it.
	/// </summary>
	int m_nRepairCount = 0;
	int m_nRepairID = -1;


	/// <summary>
	/// キャラクター生成
	/// 継承先で制御を追加する場合はかならずBase.Create()を最初に
	/// してください。
	/// </summary>
	//====================================================================
	protected override void Create()
	{
		base.Create();

		SetPause(true);
	}

	/// <summary>
	/// キャラクター稼働
	/// 継承先で制御を追加する場合はかならずBase.Update()を最初に
	/// してください。
	/// </summary>
	//====================================================================
	protected override void Update()
	{
		base.Update();

		switch (m_eActionUpdateState.GetSequence())
		{
		case EACTION_UPDATE_STATE.eESCAPE_COCKPIT:
			{
				UpdateEscapeCockpit();
				break;
			}

		case EACTION_UPDATE_STATE.eRETURN_COCKPIT:
			{
				UpdateReturnCockpit();
				break;
			}

		case EACTION_UPDATE_STATE.eREPAIR:
			{
				UpdateRepair();
				break;
			}
		}
	}

	private void UpdateEscapeCockpit()
	{
		BossCharacter cBossChara = EnemyManager.GetBossCharcter();
		Vector3 vBossCokpitPos = cBossChara.GetNodeTransfrom( ECHARA_TRANSFORM.eCOCKPIT ).position;

		if ( !m_eActionUpdateState.GetSequenceInit() )
		{
			// コックピットからの脱出アニメーション開始
			// アニメーション時間はm_cAnimator.CrossFade()にて指定した時間より若干短くする
			m_cAnimator.CrossFade("chrmt_01_sweepproto_jump_st", 0.1f);
			// キャラクター管理のルートオブジェクト以下にツリーを変更
			m_cSelfTransform.SetParent(EnemyManager.GetCharacterRoot(), true);
			// The parent was changed just above with the world position kept, so this local
			// rotation is relative to the character root.
			m_cSelfTransform.localEulerAngles = new Vector3(0.0f, -180.0f, 0.0f);

			// 時間計測開始
			m_fActionStartTime = GlobalParam.s_Time;

			// 始点終点の設定
			m_vStartActionPos = vBossCokpitPos;
			// The landing point is fixed, and its y of -0.5 matches the floor height MoveStart
			// sets.
			m_vEndActionPos = new Vector3(8f, -0.5f, 3.0f);

			m_cSelfTransform.localEulerAngles = new Vector3(0.0f, -180.0f, 0.0f);

			m_eActionUpdateState.SetSequenceInit(true);
		}

		if ( m_eActionUpdateState.GetStep() == 0)
		{
			// Progress over JUMP_TIME: 0.75 seconds in gives 0.5, and it passes 1 on the last
			// frame.
			float time = (GlobalParam.s_Time - m_fActionStartTime) / JUMP_TIME;
			Vector3 pos = Vector3.Lerp(m_vStartActionPos, m_vEndActionPos, time);

			float y = m_cCockpitJumpAnimationCurve.Evaluate(time);

			//現在地が低い位置の際はジャンプする距離が短くなっても画面の手前に敵キャラがこないように調整
			float rate = m_vStartActionPos.y * 0.5f;
			// The curve value blends from 1.5 times the start height toward the end height. From a
			// cockpit at y 4, a curve value of 0 gives 6 and 1 gives -0.5. Vector3.Lerp clamps, so
			// x and z stay at the end point once time exceeds 1.
			pos.y = Mathf.Lerp(m_vStartActionPos.y + rate, m_vEndActionPos.y, y);

			m_cSelfTransform.position = pos;

			if (time >= 1.0f)
			{
				m_cAnimator.CrossFade("chrmt_01_sweepproto_damagef_ed", 0.1f);
				m_cSelfTransform.localEulerAngles = new Vector3(0.0f, -180.0f, 0.0f);

				// ジャンプしかできないようにする
				SetPause(false);

				m_eActionUpdateState.NextStep();
			}
		}
		else if ( m_eActionUpdateState.GetStep() == 1)
		{
			// A zero hash for the next state means no transition is pending, and a normalized time
			// of 1 means the current clip has played through once.
			if (m_cAnimator.GetNextAnimatorStateInfo(0).fullPathHash == 0)
			{
				if (m_cAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
				{
					MoveStart();
					m_eActionUpdateState.ChangeSequence(EACTION_UPDATE_STATE.eREPAIR);
				}
			}
		}
	}

	private void UpdateReturnCockpit()
	{
		BossCharacter cBossChara = EnemyManager.GetBossCharcter();
		Vector3 vBossCokpitPos = cBossChara.GetNodeTransfrom(ECHARA_TRANSFORM.eCOCKPIT).position;

		if ( !m_eActionUpdateState.GetSequenceInit() )
		{
			// 移動できないように
			SetPause(true);

			// コックピットに戻るアニメーション開始
			m_cAnimator.CrossFade("chrmt_01_sweepproto_jump_st", 0.1f);

			// 時間計測開始
			m_fActionStartTime = GlobalParam.s_Time;

			// 始点終点の設定
			m_vStartActionPos = m_cSelfTransform.position;
			m_vEndActionPos = vBossCokpitPos;

			m_cSelfTransform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);

			// リスポーンアイコンの座標をクリア
			ResetDecID();

			m_eActionUpdateState.SetSequenceInit(true);
		}
		else if (m_eActionUpdateState.GetStep() == 0)
		{
			// 計算
			float time = (GlobalParam.s_Time - m_fActionStartTime) / JUMP_TIME;
			Vector3 pos = Vector3.Lerp(m_vStartActionPos, m_vEndActionPos, time);

			// The curve is read from its end back to its start. A curve value of 1 keeps the
			// starting height, and 0 gives 1.5 times the cockpit height.
			float y = m_cCockpitJumpAnimationCurve.Evaluate(1.0f - time);

			//現在地が低い位置の際はジャンプする距離が短くなっても画面の手前に敵キャラがこないように調整
			float rate = m_vEndActionPos.y * 0.5f;
			pos.y = Mathf.Lerp(m_vEndActionPos.y + rate, m_vStartActionPos.y, y);

			// 座標更新
			m_cSelfTransform.position = pos;

			// 座標を更新
			if (time >= 1.0f)
			{
				m_cAnimator.CrossFade("Idle", 0.1f);

				// コックピットに移動
				m_cSelfTransform.SetParent(cBossChara.GetNodeTransfrom(ECHARA_TRANSFORM.eCOCKPIT), true);
				m_cSelfTransform.localEulerAngles = new Vector3(0.0f, 0.0f, 90.0f);
				// Once parented to the cockpit node, the local pose is fixed, wherever the arc
				// ended.
				m_cSelfTransform.localPosition = new Vector3(-0.3f, 0.0f, 0.0f);

				// Only a dead boss is restarted: step 1 waits for the idle crossfade to finish
				// before StartResurrect and MoveStop. Otherwise the state ends here.
				if (cBossChara.IsDead())
				{
					// 動きを止める
					m_cBT.StopAI();

					m_eActionUpdateState.NextStep();
				}
				else
				{
					m_eActionUpdateState.ChangeSequence(EACTION_UPDATE_STATE.eNONE);
				}
			}
		}
		else if (m_eActionUpdateState.GetStep() == 1)
		{
			if (m_cAnimator.GetNextAnimatorStateInfo(0).fullPathHash == 0)
			{
				if (m_cAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
				{
					cBossChara.StartResurrect();

					MoveStop();
					m_eActionUpdateState.ChangeSequence(EACTION_UPDATE_STATE.eNONE);
				}
			}
		}
	}

	private void UpdateRepair()
	{
		if ( !m_eActionUpdateState.GetSequenceInit() )
		{
			// After repair_count rounds no new round starts. Instead, time accumulates while
			// action 0 is not playing, and after 1.8 seconds the character heads back to the
			// cockpit.
			if(m_nRepairCount >= m_cEnemyInfo.repair_count)
			{
				bool bIsPlayAnim = true;

				if (m_cActions[0].IsPlayAction())
				{
					bIsPlayAnim = false;
				}

				if(bIsPlayAnim)
				{
					// 動きを止める
					m_cBT.StopAI();

					m_fDeltaTime += GlobalParam.s_DeltaTime;

					if(m_fDeltaTime >= 1.8f && bIsPlayAnim)
					{
						m_eActionUpdateState.ChangeSequence(EACTION_UPDATE_STATE.eRETURN_COCKPIT);
						m_fDeltaTime = 0.0f;
					}
				}

				return;
			}

			// 回数経過か
			m_fActionStartTime = GlobalParam.s_Time;
			m_eActionUpdateState.SetSequenceInit(true);
		}
		else if (m_eActionUpdateState.GetStep() == 0)
		{
			// 次の回
			bool bCheck = GlobalParam.s_Time - m_fActionStartTime >= m_cEnemyInfo.chance_time;

			// A round starts after chance_time seconds in the state, but never while action 0 is
			// playing.
			if (m_cActions[0].IsPlayAction())
			{
				bCheck = false;
			}

			if (bCheck)
			{
				// 動きを止める
				m_cBT.StopAI();

				// 修理中アニメーション開始
				m_cAnimator.CrossFade("Repair", 0.08f);

				// エフェクトからの呼び出し
				Vector3 pos = GlobalParam.vZero;
				m_nRepairID = EffectManager.PlayEffect(Effect.EEFFECTID.eID_REPAIR_01, ref m_cSelfTransform, ref pos, true, true );

				// 修理エフェクトを開始.
				BossCharacter cBossChara = EnemyManager.GetBossCharcter();
				cBossChara.SetStartRepairEffect();

				// ボスロボの方向に向く.
				Vector3 BossPos = EnemyManager.GetBossCharcter().GetSelfTransform().localPosition;

				// 方向ベクトルを取る
				Vector3 vDirection = BossPos - m_cSelfTransform.localPosition;
				// 方向ベクトルから方向を作る
				Quaternion q3 = Quaternion.LookRotation(vDirection);
				// The character faces the boss's local position while repairing; the end of the
				// round restores the facing from m_eDirection.
				m_cSelfTransform.localRotation = q3;


				m_eActionUpdateState.NextStep();
				// The timer restarts so step 1 measures chance_interval from the start of the
				// repair.
				m_fActionStartTime = GlobalParam.s_Time;
			}

		}
		else if (m_eActionUpdateState.GetStep() == 1)
		{
			bool bCheck = GlobalParam.s_Time - m_fActionStartTime >= m_cEnemyInfo.chance_interval;

			// A playing action 0 cuts the repair short and ends the round at once.
			if (m_cActions[0].IsPlayAction()) 
			{
				bCheck = true;
			}

			if (bCheck)
			{
				// 修理中エフェクトを止める.
				EffectManager.StopEffect( ref m_nRepairID );

				// 修理エフェクトを終了.
				BossCharacter cBossChara = EnemyManager.GetBossCharcter();
				cBossChara.SetStopRepairEffect();

				// 再生中のアニメーションをアイドル再生に戻す.
				m_cAnimator.CrossFade("Idle", 0.1f);

				// 動くように
				m_cBT.StartAI();

				// 修理中アニメーションに戻る
				m_eActionUpdateState.ChangeSequence(EACTION_UPDATE_STATE.eREPAIR);

				//enemyの方向があれだったので補正
				Quaternion _updatelookangle = GlobalParam.qIdentity;
				BattleUtility.GetMoveDirRotatrion(m_eDirection, ref _updatelookangle);
				m_cSelfTransform.localRotation = _updatelookangle;

				
				// The round counts even when action 0 cut it short.
				m_nRepairCount++;
			}
		}
	}


	/// <summary>
	/// 故障状態
	/// </summary>
	//====================================================================
	public override void FaintFunc()
	{
		// コックピットに戻る最中は故障状態にならない
		if ( m_eActionUpdateState.GetSequence() == EACTION_UPDATE_STATE.eESCAPE_COCKPIT )
		{
			return;
		}

		if ( m_eActionUpdateState.GetSequence() == EACTION_UPDATE_STATE.eRETURN_COCKPIT )
		{
			return;
		}

		// Fainting is ignored during both cockpit jumps, so it cannot interrupt them.
		base.FaintFunc();
	}

	/// <summary>
	/// 死亡処理
	/// </summary>
	//====================================================================
	public override void DeathFunc()
	{
		base.DeathFunc();

		// 何も実行しない
		m_eActionUpdateState.ChangeSequence(EACTION_UPDATE_STATE.eNONE);
	}

	public override void AcquireLifeUp(int nAddHp)
	{
		//HP増加しない
	}

	public void StartEscapeBossRoboCockpit()
	{
		m_eActionUpdateState.ChangeSequence( EACTION_UPDATE_STATE.eESCAPE_COCKPIT );
	}

	public void StartReturnBossRoboCockpit()
	{
		// コックピットに戻る作業開始.
		m_eActionUpdateState.ChangeSequence( EACTION_UPDATE_STATE.eRETURN_COCKPIT );
	}

	public EACTION_UPDATE_STATE GetSpecialActionState()
	{
		return m_eActionUpdateState.GetSequence();
	}

	public bool IsCockpit()
	{
		BossCharacter cBoss = EnemyManager.GetBossCharcter();
		Transform cBossCockpitTransform = cBoss.GetNodeTransfrom( ECHARA_TRANSFORM.eCOCKPIT );
		// Cockpit state is decided by the direct parent alone, so m_cSelfTransform must have a
		// parent here.
		if( m_cSelfTransform.parent.GetInstanceID() == cBossCockpitTransform.GetInstanceID() )
		{
			// コックピット状態.
			return true;
		}

		return false;
	}

	private void MoveStart()
	{
		// アイドル再生に戻す.
		m_cAnimator.CrossFade("Idle", 0.1f);

		////// 各種挙動スタート.
		// 移動を可能にする.
		m_cRigidBody.isKinematic = false;
		// The character is put back at floor height -0.5 before its constraints are released and
		// the AI restarts.
		Vector3 pos = m_cSelfTransform.localPosition;
		pos.y = -0.5f;
		m_cSelfTransform.localPosition = pos;

		// 移動ロックしてたのを解除
		ResetConstraints();

		// AI再開.
		m_cBT.StartAI();

		// カブの落下を開始させる.
		TileManager.StopFallCube( true );
	}

	// マップ上にいて死亡した状態でコックピットに戻る処理
	private void MoveStop()
	{
		// 各種挙動ストップ.
		// 動きを止める.
		m_cBT.StopAI();
		// アイドル再生に戻す.
		m_cAnimator.CrossFade("Idle", 0.1f);

		// 移動を止める.
		m_cRigidBody.isKinematic = true;
		m_cRigidBody.constraints = RigidbodyConstraints.None;
		// The -999 address takes the character off the tile grid while it sits in the cockpit. The
		// cleared repair count gives the next outing the full number of rounds.
		m_cAddress.Set( -999, -999 );

		// カブの落下を一時停止させる.
		TileManager.StartFallCube();

		// ダメージカブを設置した回数をクリア.
		m_nRepairCount = 0;
	}

	public override void OnBeAttack_Callback( Character cChara )
	{
	}

	public override void OnHitChara_Callback( Character cChara )
	{
	}

	public override void ThrowJunk()
	{
		if ( MissionManager.IsBossBattle() )
		{
			Vector3 pos = EnemyManager.GetBossCharcter().GetNodeTransfrom( ECHARA_TRANSFORM.eROOT ).position;
			// Junk is aimed 1.5 units in z past the boss's root node.
			pos.z += 1.5f;

			for ( int i = 0; i < m_cEnemyInfo.throw_count; i++ )
			{
				// ジャンク生成点を少し横にずらす.
				Vector3 vCreatePos = m_cSelfTransform.localPosition;
				// Each nut starts from the character's position, moved up to 0.75 units sideways,
				// with a speed drawn between throw_speed_min and throw_speed_max.
				vCreatePos.x += Random.Range( -0.75f, 0.75f );
				float fSpeed = Random.Range( m_cEnemyInfo.throw_speed_min, m_cEnemyInfo.throw_speed_max );

				JunkObject junk = JunkManager.CreateJunk( EOBJECT_TYPE.eJUNK_NUT, ref vCreatePos, 0, 0, 0, 0 );
				junk.Initialize( ref pos, fSpeed, m_ePlayerNo, ref vCreatePos );
				junk.SetFreeRemoveParam( 3f );
			}
		}
	}
}
