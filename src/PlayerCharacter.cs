/*
 * Player-controlled character that, each frame, runs its input and action handling and, in rush
 * mode, a staged special-attack sequence. Rush notifications from other code (enemy combos, cube
 * destruction, block changes) feed a special gauge, an attack gauge, the score and the combo
 * records. Once the gauge reaches 1.0 while the character is idle, the special button starts the
 * sequence. UpdateRushHissatsu then moves it through START, PUSH and END: it pauses the field,
 * drops a block from the sky and wipes the normal cubes, pushes the block away, then fades the
 * camera effects back and unpauses. CheckState maps animation states to input behaviours, and
 * FinishRush and FinishFunc reset the sequence and the camera effects.
 */
using Effect;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

#region documentation

/// <summary>
/// プレイヤーキャラクタ
/// </summary>

#endregion

public class PlayerCharacter : Character
{
    /// <summary>
    /// Phases of the rush special. eNONE means no special is running, and it is the only value in
    /// which StartRushHissatsu accepts a new run.
    /// </summary>
    private enum ERUSH_HISSATSU_STATE
    {
        eNONE = 0,
        eSTART,
        ePUSH,
        eEND
    }

    #region 変数宣言

    //======================================================================
    // 変数宣言
    //======================================================================

    //Rush スペシャルブロック使用時間
    private float m_fSpecialBlockUseTime = 0;

    // 必殺ゲージ
    private float m_fHissatsuGauge = 0;

    // 攻撃ゲージ
    private float m_fAttackGauge = 0;

    // 必殺ブロック
    private HissatsuBlock m_cHissatsuBlock = null;

    // 必殺開始時間
    private float m_fHissatsuStartTime = 0;

    // 必殺演出経過時間
    private float m_fHissatsuDeltaTime = 0;

    // ラッシュ必殺状態
    private UtilSequence<ERUSH_HISSATSU_STATE> m_eRushHissatsuState = new UtilSequence<ERUSH_HISSATSU_STATE>();

    // 必殺チャージエフェクトハンドル
    private int m_nHissatsuChargeEffectHandle = -1;

    // 必殺準備エフェクトハンドル
    private int m_nHissatsuReadyEffectHandle = -1;

    // 必殺落下音ハンドル
    private int m_nHissatsuFallHandle = -1;
    #endregion

    #region システム系

    /// <summary>
	/// コンストラクタ
	/// </summary>
	public PlayerCharacter()
    {

    }

    /// <summary>
	/// 生成時アクセス関数
	/// </summary>
	protected override void DoAwake()
    {
        base.DoAwake();
        // Starts input in the default behaviour; CheckState switches it later as the animation
        // state changes.
        m_cInputBehabior.SetState(EINPUT_BEHABIOR.eDEFAULT);
    }

    /// <summary>
    /// 生成関数
    /// </summary>
    protected override void Create()
    {
        base.Create();
    }

    /// <summary>
    /// キャラクタ生成が完了したタイミングで呼ばれる
    /// </summary>
    public override void OnCreateCharacter()
    {
        base.OnCreateCharacter();

        // Only rush mode widens junk suction, using a radius read from the value-definition table.
        if( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE )
        {
            // Rush ジャンク吸収力アップ
            float fRadius = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_JUNK_SUCTION_RADIUS );
            JunkSuctionPowerUp( fRadius, true );
        }
    }

    /// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
    {
        base.Initialize();
        // Resuscitation also calls this, so a revived player faces eMIN again.
        m_eDirection = EMOVE_DIRECTION.eMIN;
    }

    /// <summary>
    /// 動作
    /// 基本動作はないのでAction関数をそのまま設定する
    /// </summary>
    protected override void MoveFunc()
    {
        // The player has no separate movement, so each frame's movement step is the action step.
        ActionFunc();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // Input is read before MoveFunc, so the actions run on this frame's input.
        InputFunc();
        MoveFunc();

        if( ScrapRushManager.IsRushMode() )
        {
            // All three conditions must hold: the button is pressed, the gauge is full, and the
            // character is idle. The gauge is not capped, so values above 1.0 also qualify.
            if( ScrapDollInputManager.IsRushHissatsuButton() &&  // ラッシュ必殺ボタンが押されていて
                GetRushHissatsuGaugeValue() >= 1.0f &&   // 必殺ゲージ溜まっていて
                m_eState == ECHARA_ANIM_TYPE.eIDLE )   // 行動中じゃなかったら
            {
                StartRushHissatsu();
            }
            // Runs on every rush frame, including the frame the special starts; while the phase is
            // eNONE nothing happens.
            UpdateRushHissatsu();
        }
    }
    #endregion

    #region 状態
    /// <summary>
    /// 状態状況確認
    /// </summary>
    public override void CheckState()
    {
        // Each animation state picks the input behaviour for the inputs that follow; states not
        // listed here leave the behaviour unchanged.
        switch( m_eState )
        {
            case ECHARA_ANIM_TYPE.eIDLE:
                m_cInputBehabior.SetState( EINPUT_BEHABIOR.eDEFAULT );
                if( null != m_cAnimator )
                {
                    // Clears the death flag on the animator whenever the character returns to
                    // idle.
                    m_cAnimator.SetBool( "IsDeath",false );
                }
                break;

            case ECHARA_ANIM_TYPE.eRUN:
                {
                    m_cInputBehabior.SetState( EINPUT_BEHABIOR.eDEFAULT );
                }
                break;

            case ECHARA_ANIM_TYPE.eATTACK:
            case ECHARA_ANIM_TYPE.eATTACK_RUN:
                {
                    m_cInputBehabior.SetState( EINPUT_BEHABIOR.eCHARGE );
                }
                break;

            case ECHARA_ANIM_TYPE.eATTACK_CHARGE:
            case ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN:
                {
                    m_cInputBehabior.SetState( EINPUT_BEHABIOR.eCHARGE );
                }
                break;

            case ECHARA_ANIM_TYPE.eDAMANGE:
                {
                    // プッシュがまだ残っていたらキャンセル
                    if( null != m_cAnimator )
                    {
                        // Damage cancels a push still in progress by clearing the attack flag and
                        // finishing the push action, but only when an animator exists. Knock-up
                        // behaviour is set either way.
                        m_cAnimator.SetBool( "IsAttack", false );
                        m_cInputActions[(int)EINPUT_ACTION.ePUSH].Finish( this );
                    }
                    m_cInputBehabior.SetState( EINPUT_BEHABIOR.eNOCK_UP );
                }
                break;

            case ECHARA_ANIM_TYPE.eSTUN:
                m_cInputBehabior.SetState( EINPUT_BEHABIOR.eNOCK_UP );
                break;

            case ECHARA_ANIM_TYPE.eDEATH:
                // Death and crush both end any running push before switching to the death
                // behaviour.
                m_cInputActions[(int)EINPUT_ACTION.ePUSH].Finish( this );
                m_cInputBehabior.SetState( EINPUT_BEHABIOR.eDEATH );
                break;
            case ECHARA_ANIM_TYPE.eSUCTION:
                m_cInputBehabior.SetState( EINPUT_BEHABIOR.eSUCTION );
                break;

			case ECHARA_ANIM_TYPE.eCRUSH:
				m_cInputActions[(int)EINPUT_ACTION.ePUSH].Finish( this );
				m_cInputBehabior.SetState( EINPUT_BEHABIOR.eDEATH );
				break;
		}
    }
    #endregion

    #region Death

    /// <summary>
    /// 死亡動作
    /// </summary>
    public override void DeathFunc()
    {
        // もしデスマッチか、サバイバルバトルだったら死亡処理
        if (BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL || BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS)
        {
            // ストップがかかっていなく
            // チーム戦ではなければ死亡処理
            if (!BattleManager.IsSurvivalLastHitStop() && !BattleUtility.IsTeamBattle())
            {
                // The stock is lowered only around the alive-count query, so this player counts as
                // dead while the check runs. It is restored right after, so base.DeathFunc still
                // sees the original count.
                m_nHpStockCount--;
                // 自分が最後の一人なら
                if (BattleUtility.GetSurvivalPlayerAliveCount() == 0)
                {
                    // ラストヒットストップ発動！
                    BattleManager.StartSurvivalLastHitStop(this, null);
                }
                m_nHpStockCount++;
            }
        }

        // The input behaviour is reset before the base death handling in every mode, not only in
        // survival and boss.
        m_cInputBehabior.Reset();
		base.DeathFunc();
    }
    #endregion

    #region Faint
    /// <summary>
    /// スタン状態
    /// </summary>
    public override void FaintFunc()
    {
        base.FaintFunc();
    }
    #endregion

    #region Resuscitation

    /// <summary>
    /// 蘇生
    /// </summary>
    public override void Resuscitation(ref Vector3 vPos)
    {
        base.Resuscitation(ref vPos);
        // Initialize after the base revival puts the direction back to eMIN.
        Initialize();
    }

    /// <summary>
	/// スタン終了をアニメーションから呼ばれる関数
	/// </summary>
	public override void FaintFinishFunc()
    {
        // With an animator, these flags let the animation graph leave the stun. Without one, the
        // state is set to idle directly and CheckState runs at once.
        if (null != m_cAnimator)
        {
            m_cAnimator.SetBool("Stun_Finish", true);
            m_cAnimator.SetBool("IsDamage", false);
            m_cAnimator.SetBool("IsStun", false);
        }
        else
        {
            m_eState = ECHARA_ANIM_TYPE.eIDLE;
            CheckState();
        }
        // Clears the stored collision ID and the character and cube push IDs, then calls
        // ResetConstraints.
        m_nCollisionID = -1;
        m_cObjectMoveAction.ResetID( EPUSH_OBJECT_TYPE.eCHARA );
        m_cObjectMoveAction.ResetID( EPUSH_OBJECT_TYPE.eCUBE );
        ResetConstraints();
    }

    #endregion

    #region Rush
    /// <summary>
    /// アップデート
    /// Rush用
    /// </summary>
    public override void UpdateRush()
    {
        // The combo count drops to zero once its UI panel has closed, so the next chain counts
        // again from zero.
        if( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_ENEMY_DESTROY_COMBO ) )
        {
            m_cStatus.m_nEnemyDestroyCombo = 0;
        }

        // Any block other than eID_CUBE_001 has a limited use time.
        if( m_eCreateBlockID != Stage.ECUBE_ID.eID_CUBE_001 )
        {
            // The rate is the accumulated time divided by 60. For example, 30 gives 0.5 to the UI
            // bar, and at 60 the block reverts to eID_CUBE_001. OnItemChangeBlock resets the
            // timer.
            m_fSpecialBlockUseTime += GlobalParam.s_DeltaTime;
            float rate = m_fSpecialBlockUseTime / 60.0f;
            UIUtility.SetPlayerRushCreateBlockUseNormalTime( rate );

            if( rate >= 1.0f )
            {
                m_eCreateBlockID = Stage.ECUBE_ID.eID_CUBE_001;
            }
        }
    }

    /// <summary>
    /// ブロック変わった通知
    /// </summary>
    /// <param name="eItemID"></param>
    public override void OnItemChangeBlock( Item.EITEM_ID eItemID )
    {
        base.OnItemChangeBlock( eItemID );
        // Every block change restarts the special-block timer that UpdateRush counts up.
        m_fSpecialBlockUseTime = 0.0f;
    }

    /// <summary>
    /// 敵をコンボで破壊した通知
    /// </summary>
    public override void OnEnemyDestroyCombo( int nDestroyListCount, ref Vector3 vDestroyPos, EMOVE_DIRECTION eDir )
    {
        // The combo grows by the number destroyed in this chain before scoring, so the score uses
        // the new total.
        m_cStatus.m_nEnemyDestroyCombo += nDestroyListCount;

        UIUtility.StartEnemyDestroyCombo( m_cStatus.m_nEnemyDestroyCombo );

        // 増える点数
        int nEnemyDestroyPoint = ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_ENEMY_POINT );
        float fEnemyDestroyCoefficient = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_ENEMY_DESTROY_COEFFICIENT );

        // The score is the point value times the combo, plus the count times the coefficient for
        // chains of two or more. For example, point 100, combo now 5, count 3 and coefficient 10
        // give 500 + 30 = 530; the sum is truncated to int when it is stored and shown.
        float fAddPoint = nEnemyDestroyPoint * m_cStatus.m_nEnemyDestroyCombo;
        if( nDestroyListCount >= 2 )
        {
            fAddPoint += nDestroyListCount * fEnemyDestroyCoefficient;
        }

        // 現在のコンボが最大コンボを超えていたら
        GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nRushEnemyPoint += (int)fAddPoint;
        // The rush score and max combo are always recorded under ECHARACTER_NO.eNO_1.
        if( m_cStatus.m_nEnemyDestroyCombo > GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nRushMaxComboCount )
        {
            GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nRushMaxComboCount = m_cStatus.m_nEnemyDestroyCombo;
        }

        UIUtility.SetPlayerRushScorePoint( (int)fAddPoint, ref vDestroyPos, eDir );

        // 必殺ゲージ増加
        float fGaigeValu = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_ENEMY_DESTROY_HISSATSU_GAUGE );
        // Table values are percentages, so dividing by 100 gives a fraction of a full gauge. 1.0
        // is full, and the gauge is not capped above that.
        m_fHissatsuGauge += fGaigeValu / 100.0f;

        // 必殺ゲージが溜まったら必殺準備状態になる
        if( m_fHissatsuGauge >= 1.0f )
        {
            // This is called on every notification while the gauge is full; the handle check in
            // PlayHissatsuReadyEffect keeps the effect from stacking.
            PlayHissatsuReadyEffect();
        }

        // PUSH力を取得
        int	nPushPower = m_cStatus.GetCubePushPower();

        // 300%のプッシュから攻撃力最大になるようにする
        int nOverPush = nPushPower - 3;

        // The attack gauge rises linearly with push power, from 0.055 at power 3 in steps of
        // 0.0388. For example, 10 gives 0.055 + 7 × 0.0388 ≈ 0.327 and 21 gives about 0.753, while
        // 22 or more sets exactly 1.0. Power below 3 is not clamped, so power 1 gives about
        // -0.023.
        if( nPushPower >= 22 )
        {
            m_fAttackGauge = 1.00f;
        }
        else
        {
            m_fAttackGauge = 0.055f + (0.0388f * nOverPush);
        }
    }

    /// <summary>
    /// キューブ破壊通知
    /// </summary>
    public override void OnCubeDestroy()
    {
        // Cube destruction feeds the gauge only in rush mode, with the same percentage scaling and
        // ready effect as enemy combos.
        if( ScrapRushManager.IsRushMode() )
        {
            float fValue = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_CUBE_DESTROY_HISSATSU_GAUGE );
            m_fHissatsuGauge += fValue / 100.0f;
            if( m_fHissatsuGauge >= 1.0f )
            {
                PlayHissatsuReadyEffect();
            }
        }
    }

    /// <summary>
    /// 必殺準備エフェクト再生
    /// </summary>
    private void PlayHissatsuReadyEffect()
    {
        // Plays only while the stored handle equals EffectManager.ERROR_HANDLE, so the looping
        // effect starts once. StartRushHissatsu later stops it through the same handle.
        if( m_nHissatsuReadyEffectHandle == EffectManager.ERROR_HANDLE )
        {
            Vector3 vPos = GlobalParam.vZero;
            Quaternion qQuat = GlobalParam.qIdentity;
            // Attached to the character's own transform with zero offset, so the effect follows
            // the player.
            m_nHissatsuReadyEffectHandle = EffectManager.PlayEffect( EEFFECTID.eID_GODPUSHREADY, ref m_cSelfTransform, ref vPos, ref qQuat, EEFFECTATTACH.eID_FULL, true, true );
        }
    }

    /// <summary>
    /// ラッシュ必殺技ゲージ値取得
    /// </summary>
    /// <returns></returns>
    public override float GetRushHissatsuGaugeValue()
    {
        // Fraction of a full gauge; Update compares it with 1.0 to allow the special.
        return m_fHissatsuGauge;
    }

    /// <summary>
    /// 攻撃ゲージ値取得
    /// </summary>
    /// <returns></returns>
    public override float GetAttackGaugeValue()
    {
        // Holds the last value computed in OnEnemyDestroyCombo until the next combo.
        return m_fAttackGauge;
    }

    /// <summary>
    /// ラッシュ必殺開始
    /// </summary>
    public override void StartRushHissatsu()
    {
        // Ignored while a sequence runs, so repeated presses cannot restart it. The gauge is
        // emptied only when a run actually begins.
        if( m_eRushHissatsuState.GetSequence() == ERUSH_HISSATSU_STATE.eNONE )
        {
            // ここで必殺ゲージを0にする
            m_fHissatsuGauge = 0;

            // Entering eSTART hands control to UpdateRushHissatsuStart, which Update reaches in
            // this same frame through UpdateRushHissatsu.
            m_eRushHissatsuState.ChangeSequence( ERUSH_HISSATSU_STATE.eSTART );

            // コンボ停止
            UIUtility.PauseEnemyDestroyCombo();

            // エフェクト停止
            EffectManager.StopEffect( ref m_nHissatsuReadyEffectHandle );
        }
    }

    /// <summary>
    /// ラッシュ必殺更新
    /// </summary>
    public override void UpdateRushHissatsu()
    {
        // Dispatches by phase. eNONE has no case, so nothing runs between specials.
        switch( m_eRushHissatsuState.GetSequence() )
        {
            case ERUSH_HISSATSU_STATE.eSTART:
                UpdateRushHissatsuStart();
                break;

            case ERUSH_HISSATSU_STATE.ePUSH:
                UpdateRushHissatsuPush();
                break;

            case ERUSH_HISSATSU_STATE.eEND:
                UpdateRushHissatsuEnd();
                break;
        }
    }

    /// <summary>
    /// ラッシュ必殺更新開始
    /// </summary>
    private void UpdateRushHissatsuStart()
    {
        // 初期化時
        if( !m_eRushHissatsuState.GetSequenceInit() )
        {
            // Cubes still sliding are halted and their move sequence is reset before the field is
            // frozen.
            List<NormalCube> normalCubes = TileManager.GetNormalCubes();

            for( int i = 0; i < normalCubes.Count; i++ )
            {
                NormalCube cube = normalCubes[i];

                // 移動中だったらエフェクト等を停止し落下処理に回す
                if( cube.m_cMoveAction.IsMove() )
                {
                    cube.StopMoveEffect();
                    cube.ResetMoveAnimation();
                    cube.m_cMoveAction.ResetSequence();
                }
            }

            // Freezes the player, the AI, the enemies (slowed and set to the run pose) and the
            // falling cubes. Step 1 of UpdateRushHissatsuEnd undoes each of these.
            SetPause( true );
            AIManager.StopAI( true, false );
            EnemyManager.SetAllCharacterPause( true );
            EnemyManager.SetAnimatorSpeed( ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_HISSATU_ENEMY_ANIM_SPEED ) );
            EnemyManager.SetAnimationState( ECHARA_ANIM_TYPE.eRUN );
            TileManager.StopFallCube( false );

            // アニメーションの設定
            m_cAnimator.Play( "HissatsuCharge" );

            // エフェクト再生
            Vector3 vEffectPos = new Vector3( 0, 0.2f, 0 );
            // The charge effect comes from the current skin's charge_effect entry. Its handle is
            // kept so the PUSH phase can stop it.
            SelroZa.CharacterSkinInfo info = CharacterSkinManager.GetCharacterSkinInfo( m_eSkinID );
            EEFFECTID eEffectID = EffectManager.GetEffectID( info.charge_effect );
            m_nHissatsuChargeEffectHandle = EffectManager.PlayEffect( eEffectID, ref m_cSelfTransform, ref vEffectPos, true, true );

            // 必殺キューブの生成
            Vector3 vDir = GlobalParam.vZero;
            BattleUtility.GetDirectionVector( ref vDir, m_eDirection );
            // The drop point is three units ahead of the player in its facing direction, raised to
            // 25 and snapped to whole grid cells. For example, a direction vector of (0,0,1) turns
            // z 7.6 into 10.6 before rounding.
            Vector3 vCreatePos = m_cSelfTransform.localPosition + vDir * 3.0f;
            vCreatePos.y = 25.0f; // 空から降らせる
            vCreatePos.x = BattleUtility.RoundToInt( vCreatePos.x );
            vCreatePos.z = BattleUtility.RoundToInt( vCreatePos.z );
            m_cHissatsuBlock = TileManager.GetHissatsuBlock();
            m_cHissatsuBlock.GetSelfTrans().localPosition = vCreatePos;
            // Step 1 polls this block's m_bFallFlag to detect the landing.
            m_cHissatsuBlock.OnStartFall( ref vCreatePos, 1.5f );

            // 落下音再生
            m_nHissatsuFallHandle = SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_JUNK_METEOR, 1.5f );

            // 演出中は破壊判定があるキューブの周囲を光らせる
            for( int i = -2; i <= 2; i++ )
            {
                // Flashes red the 5×5 tiles centred on the drop cell, at offsets -2 to 2 on x and
                // z. Cells with no tile object return null and are skipped. Step 1 stops the same
                // 25 cells after landing.
                for( int j = -2; j <= 2; j++ )
                {
                    TileObject cube = TileManager.GetTileObject( (int)vCreatePos.x + i, (int)vCreatePos.z + j );
                    if( cube != null )
                    {
                        cube.PlayFlashEffect( TileObject.EREQUEST_ID.eCUBE, ref GlobalParam.cColorRed, true, true );
                    }
                }
            }

            // 周りを暗くして没入感増す
            PostProcessingBehaviour behaviour = CameraManager.GetBattleCamera().GetMainCameraPostProcessingBehaviour();
            // The settings are a struct copy; edits take effect only once they are assigned back
            // to the profile, as done below.
            VignetteModel.Settings vignette = behaviour.profile.vignette.settings;

            // スポットあてる
            Vector3 vHissatsuPos = m_cHissatsuBlock.GetSelfTrans().localPosition;
            vHissatsuPos.y = m_cSelfTransform.localRotation.y;    // 自分と同じ高さに設定
            vHissatsuPos.z = BattleUtility.RoundToInt( vHissatsuPos.z + 2.0f );
            // The vignette centre is the viewport position of a point two cells further along z
            // from the drop cell.
            UnityEngine.Vector2 vOffset = (Vector2)Camera.main.WorldToViewportPoint( vHissatsuPos );

            // Intensity starts at 0, and the vignette itself is only enabled in step 1.
            vignette.intensity = 0;
            vignette.center = vOffset;
            behaviour.profile.vignette.settings = vignette;

            // Marks the init as done, so this block runs once per entry into eSTART.
            m_eRushHissatsuState.SetSequenceInit( true );
        }

        // そのシーケンス中は時間が動かないので自前で計算する
        if( m_eRushHissatsuState.GetStep() == 0 )    // 必殺文字表示中
        {
            // Step 0 only records the start time for step 1's fade and advances at once, so it
            // lasts a single frame.
            m_fHissatsuDeltaTime += GlobalParam.s_DeltaTime;
            m_fHissatsuStartTime = GlobalParam.s_Time;
            m_eRushHissatsuState.NextStep();
        }
        else if( m_eRushHissatsuState.GetStep() == 1 )   // 必殺ブロック生成後
        {
            PostProcessingBehaviour behaviour = CameraManager.GetBattleCamera().GetMainCameraPostProcessingBehaviour();
            VignetteModel.Settings vignette = behaviour.profile.vignette.settings;
            // Vignette and colour grading stay on from here until UpdateRushHissatsuEnd or
            // FinishRush disables them.
            behaviour.profile.vignette.enabled = true;
            behaviour.profile.colorGrading.enabled = true;

            // 背景暗くする
            float fBackGroundPercent = (GlobalParam.s_Time - m_fHissatsuStartTime) / 0.5f;
            // The fade lasts 0.5 time units; for example, 0.125 after the start gives progress
            // 0.25. Progress is reshaped by GetHissatsuFadeDiff, then drives the vignette from 0.3
            // to 0.7 and neutralBlackOut from 0 to -0.036. Past 1.0, the last values written stay.
            if( fBackGroundPercent < 1.0f )
            {
                fBackGroundPercent = ScrapRushManager.GetHissatsuFadeDiff( fBackGroundPercent );
                vignette.intensity = Mathf.Lerp( 0.3f, 0.7f, fBackGroundPercent );
                behaviour.profile.vignette.settings = vignette;

                // ホワイトバランス合成
                ColorGradingModel.Settings colorGrading = behaviour.profile.colorGrading.settings;
                colorGrading.tonemapping.neutralBlackOut = Mathf.Lerp( 0, -0.036f, fBackGroundPercent );
                behaviour.profile.colorGrading.settings = colorGrading;
            }

            // 必殺ブロックが接地したら
            if( !m_cHissatsuBlock.m_bFallFlag )
            {
                // 落下音停止
                SoundManager.StopSE( m_nHissatsuFallHandle );

                // The landing cell is taken from the block's own position; the address's y holds
                // the block's z.
                FieldAddress address = new FieldAddress( m_cHissatsuBlock.GetSelfTrans().localPosition.x, m_cHissatsuBlock.GetSelfTrans().localPosition.z );
                for( int i = -2; i <= 2; i++ )
                {
                    for( int j = -2; j <= 2; j++ )
                    {
                        TileObject cube = TileManager.GetTileObject( (int)address.x + i, (int)address.y + j );
                        if( cube != null )
                        {
                            cube.StopFlashEffect( TileObject.EREQUEST_ID.eCUBE );
                        }
                    }
                }

                // 必殺ブロック降ってくる直下にいるやつらを殺す
                // PlayerはStartHissatsuで行動を終わらせているので処理が必要なのはCPU
                List<NormalCube> normalCubes = TileManager.GetNormalCubes();
                // Iterates over a copy of the normal-cube list, so destroying cubes inside the
                // loop cannot disturb the iteration.
                NormalCube[] tmp = new NormalCube[normalCubes.Count];
                normalCubes.CopyTo( tmp );
                for( int i = 0; i < tmp.Length; i++ )
                {
                    NormalCube cube = (NormalCube)tmp[i];

                    // Endurance special cubes are flagged with SetForceDestroy before DestroyCube.
                    // Every normal cube on the field is destroyed, not only those in the 5×5 area.
                    if( cube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE )
                    {
                        MyBlock special = cube as MyBlock;
                        special.SetForceDestroy();
                    }

                    cube.DestroyCube( true );
                }

                SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_BOSS_LANDING, 0 );

                // Restarts the clock for step 2's brightening fade.
                m_fHissatsuDeltaTime = 0;
                m_fHissatsuStartTime = GlobalParam.s_Time;
                m_eRushHissatsuState.NextStep();
            }
        }
        else if( m_eRushHissatsuState.GetStep() == 2 ) // 接地後周り明るくする
        {
            PostProcessingBehaviour behaviour = CameraManager.GetBattleCamera().GetMainCameraPostProcessingBehaviour();
            VignetteModel.Settings vignette = behaviour.profile.vignette.settings;

            // Over 0.15 time units the vignette eases from 0.7 to 0.5; after that the sequence
            // moves to ePUSH.
            float fBackGroundPercent = (GlobalParam.s_Time - m_fHissatsuStartTime) / 0.15f;
            if( fBackGroundPercent < 1.0f )
            {
                vignette.intensity = Mathf.Lerp( 0.7f, 0.5f, fBackGroundPercent );
                behaviour.profile.vignette.settings = vignette;

                // ホワイトバランス合成
                ColorGradingModel.Settings colorGrading = behaviour.profile.colorGrading.settings;
                behaviour.profile.colorGrading.settings = colorGrading;
            }
            else
            {
                m_eRushHissatsuState.ChangeSequence( ERUSH_HISSATSU_STATE.ePUSH );
            }
        }
    }


    /// <summary>
    /// ラッシュ必殺更新プッシュ中
    /// </summary>
    private void UpdateRushHissatsuPush()
    {
        // 初期化時
        if( !m_eRushHissatsuState.GetSequenceInit() )
        {
            // The PUSH phase starts its own clock on entry.
            m_fHissatsuStartTime = GlobalParam.s_Time;
            m_eRushHissatsuState.SetSequenceInit( true );
        }

        if( m_eRushHissatsuState.GetStep() == 0 )
        {
            // 少し停止してから攻撃モーションにいく
            float fStopper = (GlobalParam.s_Time - m_fHissatsuStartTime) / 0.2f;
            // Waits 0.2 time units before the attack.
            if( fStopper >= 1.0f )
            {
                // エフェクト停止
                EffectManager.StopEffect( ref m_nHissatsuChargeEffectHandle );

                // アニメーションの設定
                m_cAnimator.Play( "HissatsuAttack" );

                // 衝撃エフェクト再生
                Vector3 vEffectPos = m_cSelfTransform.localPosition + new Vector3( 0, 0.2f, 0 );
                // The impact effect's handle is not kept, so nothing stops it later.
                EffectManager.PlayEffect( EEFFECTID.eID_HIT_CUBE, ref vEffectPos, true, true );

                // 音再生
                SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_GOD_PUSH_ATTACK, 0 );

                // 必殺ブロック情報設定
                m_cHissatsuBlock.SetPushChara( this );

				// プッシュにより縮小され、向きがおかしくなるので設定し直す
				if( m_eDirection == EMOVE_DIRECTION.eNONE )
				{
					// If the direction was cleared to eNONE, it is rebuilt from the transform's
					// Euler angles so the push has a direction.
					Vector3 vAngle = m_cSelfTransform.localEulerAngles;
					m_eDirection = BattleUtility.GetDirection( ref vAngle );
				}

				// キューブ移動
				m_cHissatsuBlock.StartCubePush( this, m_eDirection, InputAction_Push.ECHARGE_MODE.eCHARGE_FINISH );
                Object_Move_Action cmoveAction = m_cHissatsuBlock.GetComponent<Object_Move_Action>();

                // スピードは時速160キロ以上
                // 一マス移動時間は0.15秒なので22以上でいい
                cmoveAction._Test_PushCharaToObject( 22, m_eDirection, m_nUuID, ref m_cHissatsuBlock.m_cFieldAddress );
                // Resets the clock so step 1 measures time from the push.
                m_eRushHissatsuState.NextStep();
                m_fHissatsuStartTime = GlobalParam.s_Time;
            }
        }
        else if( m_eRushHissatsuState.GetStep() == 1 )
        {
            // The block gets 10 time units. After that, DestroyCube(false) is called every frame
            // until the block reports itself not alive, which ends the phase.
            float rate = (GlobalParam.s_Time - m_fHissatsuStartTime) / 10.0f;
            if( rate >= 1.0f )
            {
                // 規定秒数がたっても画面外に行かなかったときは壊す
                m_cHissatsuBlock.DestroyCube( false );
            }

            // 必殺キューブが消滅したら終了
            if( !m_cHissatsuBlock.m_bIsAliveFlag )
            {
                SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_GOD_PUSH_BREAK, 0 );
                m_eRushHissatsuState.ChangeSequence( ERUSH_HISSATSU_STATE.eEND );
            }
        }
    }

    /// <summary>
    /// ラッシュ必殺更新終了
    /// </summary>
    private void UpdateRushHissatsuEnd()
    {
        // 初期化時
        if( !m_eRushHissatsuState.GetSequenceInit() )
        {
            // Destroys the block and drops the reference; the next run fetches a block again from
            // TileManager.GetHissatsuBlock.
            m_cHissatsuBlock.DestroyCube( false );
            m_cHissatsuBlock = null;
            m_fHissatsuStartTime = GlobalParam.s_Time;
            m_eRushHissatsuState.SetSequenceInit( true );
        }

        if( m_eRushHissatsuState.GetStep() == 0 )
        {
            // 背景をもとに戻す
            float fBackGroundPercent = (GlobalParam.s_Time - m_fHissatsuStartTime) / 0.1f;
            // A 0.1-unit fade of the vignette from 0.5 to 0.45 and of the black-out back to 0. The
            // <= test writes the final values at exactly 1.0; a later frame then advances.
            if( fBackGroundPercent <= 1.0f )
            {
                PostProcessingBehaviour behaviour = CameraManager.GetBattleCamera().GetMainCameraPostProcessingBehaviour();
                VignetteModel.Settings vignette = behaviour.profile.vignette.settings;
                vignette.intensity = Mathf.Lerp( 0.5f, 0.45f, fBackGroundPercent );
                behaviour.profile.vignette.settings = vignette;

                // ホワイトバランス合成
                ColorGradingModel.Settings colorGrading = behaviour.profile.colorGrading.settings;
                colorGrading.tonemapping.neutralBlackOut = Mathf.Lerp( -0.036f, 0, fBackGroundPercent );
                behaviour.profile.colorGrading.settings = colorGrading;
            }
            else
            {
                m_eRushHissatsuState.NextStep();
            }
        }
        else if( m_eRushHissatsuState.GetStep() == 1 )
        {
            // Reverses every pause made when the special started, restoring the default enemy
            // animation speed and cube falling.
            SetPause( false );
            AIManager.StopAI( false, true );
            EnemyManager.SetAllCharacterPause( false );
            EnemyManager.SetAnimatorSpeed( AnimationManager.DEFAULT_ANIM_SPEED );
            TileManager.StartFallCube();

            // 背景戻す
            PostProcessingBehaviour behaviour = CameraManager.GetBattleCamera().GetMainCameraPostProcessingBehaviour();
            // Turns off the post effects that step 1 of the START phase enabled.
            behaviour.profile.vignette.enabled = false;
            behaviour.profile.colorGrading.enabled = false;

            // 止めていたコンボをもとに戻す
            UIUtility.ResumeEnemyDestroyCombo();

            // Back to eNONE, so IsRushHissatsu reports false and StartRushHissatsu accepts a new
            // run.
            m_eRushHissatsuState.ChangeSequence( ERUSH_HISSATSU_STATE.eNONE );
        }
    }

    /// <summary>
    /// ラッシュ必殺動作中か？
    /// </summary>
    /// <returns></returns>
    public override bool IsRushHissatsu()
    {
        // True throughout START, PUSH and END.
        return (m_eRushHissatsuState.GetSequence() != ERUSH_HISSATSU_STATE.eNONE);
    }

    /// <summary>
    /// ラッシュ終了
    /// </summary>
    public override void FinishRush()
    {
        // Aborts any phase at once. It leaves the post-processing as END finishes it: effects off,
        // vignette 0.45, black-out 0.
        m_eRushHissatsuState.ChangeSequence( ERUSH_HISSATSU_STATE.eNONE );

        // 背景をもとに戻す
        PostProcessingBehaviour behaviour = CameraManager.GetBattleCamera().GetMainCameraPostProcessingBehaviour();
        // Colour grading is turned off only when the vignette was on.
        if( behaviour.profile.vignette.enabled )
        {
            behaviour.profile.vignette.enabled = false;
            behaviour.profile.colorGrading.enabled = false;
        }

        VignetteModel.Settings vignette = behaviour.profile.vignette.settings;
        vignette.intensity = 0.45f;
        behaviour.profile.vignette.settings = vignette;

        ColorGradingModel.Settings colorGrading = behaviour.profile.colorGrading.settings;
        colorGrading.tonemapping.neutralBlackOut = 0;
        behaviour.profile.colorGrading.settings = colorGrading;
    }

    /// <summary>
    /// 終了関数
    /// </summary>
    public override void FinishFunc()
    {
        base.FinishFunc();
        // Both effect handles are stopped before FinishRush, so no charge or ready effect outlives
        // the character's finish.
        EffectManager.StopEffect( ref m_nHissatsuChargeEffectHandle );
        EffectManager.StopEffect( ref m_nHissatsuReadyEffectHandle );
        FinishRush();
    }
    #endregion

}
