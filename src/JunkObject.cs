/*
 * Drives one pooled piece of junk on the battle field and on the result screen. An Initialize
 * overload arms it, either scattered from a spawn point or thrown by the audience along a
 * parabola. After that, the per-frame UpdateJunkObject steps a small state machine: eDEFAULT
 * covers scatter physics, the rare-junk rise, auto-destroy flashing and homing toward a character,
 * ePARABOLA runs the throw, and eFALL is a drop back to the floor. A character claims the junk
 * through SetSuctionCharacter, and rare junk also plays an acquisition animation after
 * AcquireJunkObject. Reset puts every field back and hands the object to JunkManager. The
 * result-screen methods switch to Rigidbody physics and coroutines instead of UpdateJunkObject.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class JunkObject : BaseObject
{
    /// <summary>
    /// State for the eFALL drop: the start point, the end point (the same x and z with y at -0.3),
    /// the position for the current frame, and the time the drop began.
    /// </summary>
    private struct FallData
    {
        public Vector3 vPos;
        public Vector3 vTargetPos;
        public Vector3 vTempPos;
        public float fStartTime;
    };
    /// <summary>
    /// Besides its name, this value is used by IsGround as the resting height on a metal-cube tile.
    /// </summary>
    private const float MOVE_SPEED = 0.6f;

    /// <summary>
    /// State for the audience throw. fTargetY and fHeight are the two ends of the height
    /// interpolation, and vPos is the throw origin that the x/z motion starts from.
    /// </summary>
    private struct ParabolaData
    {
        public Vector3 vPos;
        public Vector3 vTempPos;
        public float fTargetY;
        public float fHeight;
        public float fStartTime;
    }
    /// <summary>
    /// Divides the scatter power in Initialize to give the starting velocity. For example, a power
    /// of (15, 30, -6) becomes a velocity of (0.5, 1, -0.2).
    /// </summary>
    private const float CALC_SCATTER_POWER = 30.0f;
    /// <summary>
    /// Upward speed given when rare junk is acquired. RARE_JUNK_GRAVITY then takes 13 per second
    /// off it, so the vertical speed reaches zero after about 1.54 s, just after the 1.5 s
    /// animation ends.
    /// </summary>
    private const float RARE_JUNK_UP_FORCE = 20.0f;
    private const float RARE_JUNK_GRAVITY = 13.0f;

    /// <summary>
    /// Holds the tile this junk occupies. x is the tile column and y holds the z tile. It is set to
    /// -999 while the junk is parked or being acquired, so IsMatchAddress fails for every real
    /// tile.
    /// </summary>
    public FieldAddress             m_cAddress = new FieldAddress();        //!< 自分の占有地位置.
    private Stage.EJUMK_ID          m_eJunkID;                              //!< ID.
    private ECHARACTER_NO           m_ePlayerNo = ECHARACTER_NO.eNONE;      //!< プレイヤー.
    /// <summary>
    /// Holds a character that may not claim this junk. SetSuctionCharacter checks it, and
    /// UpdateJunkObject clears it once absorption_delay has passed.
    /// </summary>
    private ECHARACTER_NO           m_eIgnoreCharaNo = ECHARACTER_NO.eNONE; //!< 無視するキャラクター.
    /// <summary>
    /// Together with m_fRemoveTime and m_fRemoveDeltaTime, this forms an independent countdown
    /// armed by SetFreeRemoveParam. UpdateJunkObject checks it in every state.
    /// </summary>
    private bool                    m_bFreeRemoveFlag;
    private float                   m_fRemoveTime;
    private float                   m_fRemoveDeltaTime;
    [Space(8.0f)]
    [SerializeField] private AnimationCurve m_cSpeedCurve;                  //!< 移動演出を遷移させるアニメーションカーブ

    //--------------------------
    // 追従パラメータ.
    private bool                    m_bMoveEnableFlag = false;      //!< 有効フラグ.
    /// <summary>
    /// The character being homed toward. MoveFunc treats a null here as the owner being lost.
    /// </summary>
    private Character               m_cTargetChara = null;          //!< 追いかけるキャラクター.
    /// <summary>
    /// Only its presence matters: MoveFunc recomputes m_fAngle at move start only when this is set.
    /// </summary>
    private Character               m_cKilledChara = null;
    [SerializeField]
    private MeshRenderer[]          m_aJunk3dRenderers = null;                  //!< 3dメッシュ
    [SerializeField]
    private MeshRenderer            m_cJunk2dMeshRenderer = null;               //!< 2dメッシュ.
    [SerializeField]
    private MeshFilter              m_cJunk2dMeshFilter = null;                 //!< 2dメッシュ.
    [SerializeField]
    private Mesh[]                  m_aJunk2dMeshs = null;                      //!< 2dメッシュ.
    private float                   m_fAnimDeltaTime = 0.0f;        //!< 時間差分.
    /// <summary>
    /// Seconds spent in eDEFAULT while alive, compared with absorption_delay. Only Reset zeroes it.
    /// </summary>
    private float                   m_fCurrentMoveEnableTime = 0.0f;            //!< 移動開始演出遅延用カウント.
    //--------------------------

    // エフェクトハンドル.
    private int                     m_nEffectID;                                    //!< エフェクトの配置場所を設定したい時に使用.
    /// <summary>
    /// Per-ID tuning row fetched from JunkManager in Initialize. Every timer, speed and velocity
    /// range below reads from it, so it must be loaded before UpdateJunkObject runs.
    /// </summary>
    private SelroZa.JunkInfo          m_cSelfJunkData;                                //!< 自分のジャンクデータ
    private Junk_Action[]           m_cActions = new Junk_Action[1];                //!< 行動それぞれ


    /// <summary>
    /// Counts down only in auto-destroy mode while nobody is homing in. The flash starts when this
    /// falls to destroy_flash_time.
    /// </summary>
    private float                   m_fAliveTime;                   //!< 自動消滅時間.
    private bool                    m_bDestroyFlashStart;
    private float                   m_fDestroyFlashStartTime;
    /// <summary>
    /// Set by SetScatterPower before Initialize. It is read only when a non-rare junk is
    /// initialised.
    /// </summary>
    private Vector3                 m_vScatterPower = GlobalParam.vZero;       //!< 飛び散る初速.
    /// <summary>
    /// Shared velocity. It holds the scatter motion in UpdateAddForce, the homing velocity in
    /// MoveFunc and the vertical speed of the rare acquisition, so each phase inherits whatever the
    /// one before left behind.
    /// </summary>
    private Vector3                 m_vVelocity = GlobalParam.vZero;           //!< 初速を計算するために使用.
    private Vector3                 m_vRotationVelocity = GlobalParam.vZero;   //!< 回転量.

    /// <summary>
    /// True while the junk should vanish by itself. It is cleared as soon as a character starts
    /// pulling the junk.
    /// </summary>
    private bool                    m_bAutoDestroyMode;                        //!< 一定時間経過で自動消滅させるモードフラグ
    private bool                    m_bCanCharaPickup;                         //!< キャラクターが吸うことができるかどうか
    public Collider                 m_cCollider;                               //!< コライダー

    private bool                    m_bAddForce;                               //!< 初速度を加えるかどうか.
    private bool                    m_bRareJunk;                               //!< レアジャンクか.
    private bool                    m_bAcquireRareJunk;                        //!< 獲得した.
    private Character               m_cAcquireTargetChara;
    private bool                    m_bAppearRareJunkMove;                     //!< レアガラクタの移動演出中かフラグ
    private float                   m_fStartTime;                              //!< 開始時間。
    private int                     m_nAppearRareJunkEffectHandle = -1;


    [HeaderAttribute("◆ レアガラクタの獲得パラメータ")]
    [SerializeField]
    private AnimationCurve          m_cAcquireRareJunkAnimationCurve    = new AnimationCurve(); //!< レアガラクタ獲得に使用するカーブ。
    [HeaderAttribute("◆ レアガラクタの登場パラメータ")]
    [SerializeField]
    private AnimationCurve          m_cAppearRareJunkAnimationCurve     = new AnimationCurve(); //!< 移動に使用するカーブ。
    [SerializeField]
    private AnimationCurve          m_cAudienceThrowCurve               = new AnimationCurve(); //!< 放物線投擲に使うカーブ.
    [HeaderAttribute("◆ ガラクタが消える点滅アニメーション")]
    [SerializeField]
    private AnimationCurve          m_cDestroyFlashAnimationCurve       = new AnimationCurve();

    //-----------------------
    private Vector3                 m_vAppearRareJunkPosition = GlobalParam.vZero;
    private const float             CONST_VALUE = 0.05f;
    private Vector3                 m_vAccel = GlobalParam.vZero;           //!< 加速度.
    private Vector3                 m_vPos = GlobalParam.vZero;
    private Vector3                 m_vVel = GlobalParam.vZero;
    private Vector3                 m_vInitVel = GlobalParam.vZero;         //!< 初速度.

    /// <summary>
    /// Three target offsets around the chasing character. SetFixPos writes slots 0 and 2. Slot 1 is
    /// zeroed in DoAwake and never written, so choosing it aims straight at the character.
    /// </summary>
    private Vector3[]               m_vFixPos = new Vector3[3];     //!< 移動用、固定位置.
    private float                   m_fTempX; //!< 一時保存用.
    private float                   m_fSystemDeltaTime;
    private float                   m_fSystemTime;
    /// <summary>
    /// Atan2 of the start offset, in radians. It is only refreshed when m_cKilledChara is set.
    /// </summary>
    private float                   m_fAngle;   //!< プレイヤー - ターゲット のベクトル.
    private int                     m_nFixPosIndex;
    private float                   m_fAudienceThrowSpeed;                                  //!<投擲速度
    /// <summary>
    /// False until MoveFunc has computed the start velocity, offset and flight time. Reset clears
    /// it, so every new pull starts fresh.
    /// </summary>
    private bool                    m_vMoveInitFlag;
    private int                     m_nDrawJunk2dIndex;
    private readonly Vector3        JUNK_2D_ANGLE = new Vector3(-25.0f, 0.0f, 0.0f);

    /// <summary>
    /// Time left until the homing move arrives. It starts at 1.5 after Reset, is replaced by
    /// SetFinishTime at move start, and goes down by the frame delta in MoveFunc.
    /// </summary>
    private float                   m_fFinishTime = 1.5f;     //!< 終了時間.
    public EJUNK_STATE              m_eState = EJUNK_STATE.eNONE;
    private Vector3                 m_vTargetPos = GlobalParam.vZero;       //!< 相手の位置
    private Vector3                 m_vOffset = GlobalParam.vZero;          //!< 初期位置
    private ParabolaData            m_cParabolaData = new ParabolaData();
    private FallData                m_cFallData = new FallData();


    //==============================================================
    // public.
    //==============================================================
    public JunkObject() { }

    /**
     * 起きたら呼ばれる.
     */
	protected override void DoAwake() 
	{
        // Create runs before the offset slots are zeroed and the object is marked dead, so a
        // freshly awoken junk stays inert until an Initialize overload is called.
        Create();
        for( int i = 0; i < m_vFixPos.Length; i++ )
        {
            m_vFixPos[i] = GlobalParam.vZero;
        }
        m_bIsAliveFlag = false;
        // The null check allows prefabs that have no 2D renderer.
        if( m_cJunk2dMeshRenderer != null )
        {
            m_cJunk2dMeshRenderer.enabled = false;
        }
    }

    /**
     * 初回生成.
     */
    protected override void Create()
    {
        base.Create();
    }

    /**
     * 生成のたびに初期化.
     */
    public override void Initialize()
    {
    }

    /**
     * 初期化.
     */
    public void Initialize( ref Vector3 vCreatePos )
    {
        // Common setup that every other Initialize overload calls first. The overloads then
        // overwrite state, owner or address afterwards.
        m_ePlayerNo = ECHARACTER_NO.eNONE;
        m_bMoveEnableFlag = false;
        m_bIsAliveFlag = true;
        m_cAcquireTargetChara = null;
        // m_eJunkID must already be set through SetID, because the tuning row and the rare flag
        // both come from it.
        m_cSelfJunkData = JunkManager.GetJunkData( m_eJunkID );
        m_fAliveTime = m_cSelfJunkData.destroy_time;
        m_bAutoDestroyMode = m_cSelfJunkData.destroy;
        m_bRareJunk = m_cSelfJunkData.rare;
        m_bCanCharaPickup = true;
        m_bAcquireRareJunk = false;
        // レアジャンクだけは特殊.
        if ( m_bRareJunk )
        {
            m_vVelocity = GlobalParam.vZero;
            m_bAddForce = false;
            m_bAppearRareJunkMove = true;
            m_fStartTime = GlobalParam.s_Time;
            m_vAppearRareJunkPosition = vCreatePos;
            // The target is snapped to y 0 and moved to a free tile, while the transform still
            // starts at vCreatePos. The rise in UpdateJunkObject then eases x and z across.
            GetAppearRareJunkPosition( ref m_vAppearRareJunkPosition );
            PlayAppearRareJunkEffect();
            float fRotVelocity = m_cSelfJunkData.rotate_velocity;
            m_vRotationVelocity.x = UnityEngine.Random.Range( -fRotVelocity, fRotVelocity );
            m_vRotationVelocity.y = UnityEngine.Random.Range( -fRotVelocity, fRotVelocity );
            m_vRotationVelocity.z = UnityEngine.Random.Range( -fRotVelocity, fRotVelocity );
            m_cSelfTransform.localPosition = vCreatePos;
        }
        else
        {
            m_vVelocity = m_vScatterPower / CALC_SCATTER_POWER;
            m_vRotationVelocity = GlobalParam.vZero;
            m_bAddForce = true;
            // Non-head junk is drawn as one 2D sprite mesh picked at random, tilted by
            // JUNK_2D_ANGLE, and its 3D renderers are switched off. Head junk keeps its 3D meshes.
            if (!IsHeadJunk())
            {
                for(int i = 0;i < m_aJunk3dRenderers.Length;i++)
                {
                    m_aJunk3dRenderers[i].enabled = false;
                }
                m_nDrawJunk2dIndex = UnityEngine.Random.Range(0, m_aJunk2dMeshs.Length);
                m_cJunk2dMeshRenderer.enabled = true;
                m_cJunk2dMeshFilter.sharedMesh = m_aJunk2dMeshs[m_nDrawJunk2dIndex];
                m_cSelfTransform.SetPositionAndRotation(vCreatePos, Quaternion.Euler(JUNK_2D_ANGLE));
            }
            else 
            {
                m_cSelfTransform.localPosition = vCreatePos;
            }
        }
        // The state is set last. The audience overloads replace it with ePARABOLA after this call
        // returns.
        m_eState = EJUNK_STATE.eDEFAULT;
        
    }
    /**
     * 初期化.
     */
    public void Initialize( ECHARACTER_NO eIndex, Character cChara, ref Vector3 vCreatePos )
    {
        // Sets up a junk that is already claimed. The owner number is stored at once, but
        // m_bMoveEnableFlag is only raised by UpdateJunkObject after absorption_delay, so the junk
        // scatters before it homes.
        Initialize( ref vCreatePos );
        // Noを設定.
        m_ePlayerNo = eIndex;
        // Looks up the owner's character into m_cTargetChara. The character passed in is kept
        // separately and is used only as a flag in MoveFunc.
        PlayerManager.GetRefChara( eIndex, ref m_cTargetChara );
        m_cKilledChara = cChara;
    }
    /**
     * 【観戦者から使われる】初期化.
     */
    public void Initialize(ref Vector3 vTargetPos,float fSpeed ,ref Vector3 vCreatePos)
    {
        // The target and origin are stored before the common Initialize. The parabola data and
        // ePARABOLA then override what that call set up.
        m_vTargetPos = vTargetPos;
        m_vOffset = vCreatePos;

        m_fAudienceThrowSpeed = fSpeed;

        // 共通の初期化.
        Initialize(ref vCreatePos);
        // 放物線用のパラメータの作成.
        m_cParabolaData.fStartTime = GlobalParam.s_Time;
        m_cParabolaData.vPos = m_vOffset;
        m_cParabolaData.vTempPos = GlobalParam.vZero;
        // The apex height is fixed at 5 world units. The curve value t chooses how far between the
        // target's y and this height the junk is.
        m_cParabolaData.fHeight = 5.0f;
        m_cParabolaData.fTargetY = m_vTargetPos.y;
        // 状態遷移.
        m_eState = EJUNK_STATE.ePARABOLA;

        // 占有地を更新.
        m_cAddress.x = ( int )vTargetPos.x;
        m_cAddress.y = ( int )vTargetPos.z;

        m_bAppearRareJunkMove = false;
    }
    /**
     * 【観客から使われる】初期化.
     */
    public void Initialize( ref Vector3 vTaretPos, float fSpeed ,ECHARACTER_NO eIGnore, ref Vector3 vCreatePos )
    {
        m_vTargetPos = vTaretPos;
        m_vOffset = vCreatePos;

        m_fAudienceThrowSpeed = fSpeed;

        // 共通の初期化.
        Initialize( ref vCreatePos );
        // 占有地を更新.
        m_cAddress.x = ( int )vTaretPos.x;
        m_cAddress.y = ( int )vTaretPos.z;

        m_bAppearRareJunkMove = false;

        // 放物線用のパラメータの作成.
        m_eIgnoreCharaNo = eIGnore;
        m_cParabolaData.fStartTime = GlobalParam.s_Time;
        m_cParabolaData.vPos = m_vOffset;
        m_cParabolaData.vTempPos = GlobalParam.vZero;
        m_cParabolaData.fHeight = 5.0f;
        m_cParabolaData.fTargetY = m_vTargetPos.y;
        // 状態遷移.
        m_eState = EJUNK_STATE.ePARABOLA;
    }
    /**
     * 【観客から使われる】初期化.
     */
    public void Initialize_IgmoreChara( ECHARACTER_NO eIgnoreChara, ref Vector3 vCreatePos )
    {
        // 共通の初期化.
        Initialize( ref vCreatePos );
        // 放物線用のパラメータの作成.
        m_eIgnoreCharaNo = eIgnoreChara;
    }

    /**
     * 更新.
     */
    public bool UpdateJunkObject(ref Vector3 vSelfPos, ref Vector3 vSelfAngle) 
    {
        // The time is cached here so that UpdateParabola, UpdateAddForce, UpdateFall and MoveFunc
        // all see the same frame time.
        m_fSystemDeltaTime = GlobalParam.s_DeltaTime;
        m_fSystemTime = GlobalParam.s_Time;

        switch( m_eState )
        {
        case EJUNK_STATE.eDEFAULT:
            if ( m_bIsAliveFlag )
            {
                m_fCurrentMoveEnableTime += GlobalParam.s_DeltaTime;
                if ( !m_bRareJunk )
                {
                    // 規定時間後にキャラクターが吸い込めるようにします.
                    if ( m_fCurrentMoveEnableTime >= m_cSelfJunkData.absorption_delay )
                    {
                        m_eIgnoreCharaNo = ECHARACTER_NO.eNONE;

                        if ( m_ePlayerNo != ECHARACTER_NO.eNONE )
                        {
                            m_bMoveEnableFlag = true;
                        }
                    }

                    // Scatter physics keep running while the junk waits. UpdateAddForce returns at
                    // once once the junk has landed.
                    UpdateAddForce( ref vSelfPos, ref vSelfAngle );
                }
                else 
                {
                    if ( m_bAppearRareJunkMove )
                    {
                        // The rise takes 2 seconds, because elapsed time is halved. x and z ease
                        // toward the free tile by 2×delta of the remaining gap each frame, while y
                        // follows the curve from the tile's y (0) up to
                        // rare_junk_appear_position_y.
                        float fTime = ( ( m_fSystemTime - m_fStartTime ) * 0.5f );
                        float t = m_cAppearRareJunkAnimationCurve.Evaluate( fTime );
                        vSelfPos = Vector3.Lerp( vSelfPos, m_vAppearRareJunkPosition, m_fSystemDeltaTime * 2.0f );
                        vSelfPos.y = Mathf.Lerp( m_vAppearRareJunkPosition.y, m_cSelfJunkData.rare_junk_appear_position_y, t );
                        if ( fTime >= 1.0f )
                        {
                            // The tile address is booked only after the rise ends, so a rising
                            // rare junk cannot be matched by tile.
                            m_cAddress.x = BattleUtility.RoundToInt( vSelfPos.x );
                            m_cAddress.y = BattleUtility.RoundToInt( vSelfPos.z );
                            m_bAppearRareJunkMove = false;
                        }
                    }
                }

                // Treated as having fallen off the stage.
                if ( vSelfPos.y < -100.0f )
                {
                    return true;
                }
                if ( m_bAutoDestroyMode )
                {
                    // キャラに吸われ始めたなら、消滅モードフラグをOFFにします.
                    if ( m_bMoveEnableFlag )
                    {
                        m_cJunk2dMeshRenderer.enabled = true;
                        m_bAutoDestroyMode = false;
                        m_bDestroyFlashStart = false;
                    }
                    else
                    {
                        m_fAliveTime -= GlobalParam.s_DeltaTime;
                        // The flash starts when the remaining life reaches destroy_flash_time. For
                        // example, with destroy_time 10 and destroy_flash_time 3, the flash starts
                        // about 7 s after spawn, and the method returns true about 3 s later.
                        if ( m_cSelfJunkData.destroy_flash_time >= m_fAliveTime && !m_bDestroyFlashStart )
                        {
                            m_fDestroyFlashStartTime = GlobalParam.s_Time;
                            m_bDestroyFlashStart = true;
                        }
                        // 消す前に、消えることを示唆するための点滅を行う
                        if ( m_bDestroyFlashStart )
                        {
                            // fFlashTime runs from 0 to 1 over destroy_flash_time. The sprite is
                            // shown at curve values ≥0.9 and hidden at ≤0.1. Between those values
                            // it keeps its last state, so the curve's shape sets the blink rhythm.
                            float fFlashTime = ( GlobalParam.s_Time - m_fDestroyFlashStartTime ) / m_cSelfJunkData.destroy_flash_time;
                            float t = m_cDestroyFlashAnimationCurve.Evaluate( fFlashTime );
                            if( t >= 0.9f)
                            {
                                m_cJunk2dMeshRenderer.enabled = true;
                            }
                            else if( t <= 0.1f)
                            {
                                m_cJunk2dMeshRenderer.enabled = false;
                            }
                            if (fFlashTime >= 1.0f)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // This runs outside the alive check, so homing continues for as long as the flag is
            // set.
            if ( m_bMoveEnableFlag )
            {
                MoveFunc( ref vSelfPos );
            }
            // 獲得したら終了です.
            if ( m_bAcquireRareJunk )
            {
                // A rare junk being acquired is thrown up at RARE_JUNK_UP_FORCE, pulled down by
                // RARE_JUNK_GRAVITY, and drawn toward the acquiring character at 10 units per
                // second. The character's local position is used as the target.
                m_vVelocity.y -= RARE_JUNK_GRAVITY * m_fSystemDeltaTime;

                Vector3 vAcquireMoveNormal = ( m_cAcquireTargetChara.GetSelfTrans().localPosition - vSelfPos ).normalized;
                vSelfPos = vSelfPos + ( m_vVelocity.y * GlobalParam.vUp * m_fSystemDeltaTime );
                vSelfPos = vSelfPos + ( vAcquireMoveNormal * 10.0f * m_fSystemDeltaTime );

                // The animation lasts 1.5 s. The curve value blends the scale from 1.5 down to
                // 0.3, and the scale is restored to 1.5 before true is returned, so a pooled rare
                // junk comes back at full size.
                float fTime = ( ( m_fSystemTime - m_fStartTime ) / 1.5f );
                float t = m_cAcquireRareJunkAnimationCurve.Evaluate( fTime );
                m_cSelfTransform.localScale = Vector3.Lerp( GlobalParam.vOne * 1.5f, new Vector3( 0.3f, 0.3f, 0.3f ), t );
                if ( fTime >= 1.0f )
                {
                    m_cAcquireTargetChara = null;
                    m_bAcquireRareJunk = false;
                    m_cSelfTransform.localScale = GlobalParam.vOne * 1.5f;
                    return true;
                }
            }
            break;

        case EJUNK_STATE.ePARABOLA:
            UpdateParabola(ref vSelfPos, ref vSelfAngle);
            break;

        case EJUNK_STATE.eFALL:
            UpdateFall(ref vSelfPos, ref vSelfAngle);
            break;
        }

        // This is checked after every state, so a free-remove timer ends the junk even during a
        // throw or a fall.
        if( m_bFreeRemoveFlag )
        {
            m_fRemoveDeltaTime += GlobalParam.s_DeltaTime;
            if( m_fRemoveDeltaTime >= m_fRemoveTime )
            {
                return true;
            }
        }
        return false;
    }

    /**
     * 放物線による更新.
     */
    private void UpdateParabola(ref Vector3 vSelfPos, ref Vector3 vSelfAngle)  
    {
        bool    bFinish = false;

        // The throw time is normalised by (10 - speed). A speed of 8 lands in 2 s, and a speed of
        // 10 or more would make the divisor zero or negative.
        float fTime = ( m_fSystemTime - m_cParabolaData.fStartTime ) / ( 10.0f - m_fAudienceThrowSpeed );

        float t = m_cAudienceThrowCurve.Evaluate(fTime);

        // x and z move linearly from the origin to the target over fTime. y comes from the curve
        // instead, interpolating between the target's height and the fixed apex.
        m_cParabolaData.vTempPos = Vector3.Lerp(m_cParabolaData.vPos, m_vTargetPos, fTime);
        m_cParabolaData.vTempPos.y = Mathf.Lerp(m_cParabolaData.fTargetY, m_cParabolaData.fHeight, t);

        // Hitting the floor ends the throw early, clamped to y 0.
        if ( m_cParabolaData.vTempPos.y < 0.0f ) 
        {
            m_cParabolaData.vTempPos.y = 0.0f;
            bFinish = true;
        }
        vSelfPos = m_cParabolaData.vTempPos;
        vSelfAngle += ( m_vRotationVelocity * m_fSystemDeltaTime );
        if ( fTime >= 1.0f ) 
        {   
            bFinish = true;
        }

        if (bFinish) 
        {
            // The landing tile is rounded from the final position. The junk then continues in
            // eDEFAULT, where scatter and pull rules apply.
            m_cAddress.x = BattleUtility.RoundToInt(vSelfPos.x);
            m_cAddress.y = BattleUtility.RoundToInt(vSelfPos.z);
            m_eState = EJUNK_STATE.eDEFAULT;
        }
    }

    /**
     * 初速考慮した更新.
     * @param vSelfPos 座標.
     * @param vSelfAngle 角度.
     */
    private void UpdateAddForce(ref Vector3 vSelfPos, ref Vector3 vSelfAngle) 
    {
        if ( m_bAddForce == false ) 
        {
            return;
        }

        vSelfAngle = vSelfAngle + ( m_vRotationVelocity * m_fSystemDeltaTime );
        vSelfPos = vSelfPos + ( m_vVelocity * m_fSystemDeltaTime );

        m_vVelocity.x *= 0.99f;
        m_vVelocity.z *= 0.99f;
        m_vVelocity.y -= m_cSelfJunkData.mass * m_fSystemDeltaTime;

        // Landing is tested only while falling, so a junk launched upward is not stopped at the
        // moment of launch.
        if ( m_vVelocity.y < 0.0f && IsGround( ref vSelfPos ) )
        {
            m_vVelocity = GlobalParam.vZero;
            m_bAddForce = false;
        }
    }

    /**
     * 地面にいるかどうか.
     */
    private bool IsGround(ref Vector3 vPos)
    {

        int nX = BattleUtility.RoundToInt(vPos.x);
        int nZ = BattleUtility.RoundToInt(vPos.z);
        // On a metal-cube tile the floor is at 0.5, and the junk rests at 0.6. Elsewhere it rests
        // at -0.4 once it goes below -0.5.
        if ( TileManager.ExistMetalCubeObject( nX, nZ ) ) 
        {
            if ( vPos.y <= 0.5f ) 
            {
                vPos.y = MOVE_SPEED;
                return true;

            }
        }
		else if ( vPos.y <= -0.5f )
		{
            vPos.y = -0.4f;
            return true;
		}

		// Tiles outside the board rest at 1.5. This check runs only if neither earlier branch
		// already returned.
		if ( TileManager.s_TileNum_X < nX || nX < 0 ||
            TileManager.s_TileNum_Z < nZ || nZ < 0 ) 
        {
            if ( vPos.y <= 1.4f) 
            {
                vPos.y = 1.5f;
                return true;
            }
        }
        return false;
    }
    /**
     * レアジャンクが衝突物のない部分に出現するよう位置を変更する.
     */ 
    private void GetAppearRareJunkPosition( ref Vector3 vPos )
    {
        vPos.y = 0.0f;

        //で置いていう部分のみ保険をかける
        if ( TileManager.s_TileNum_X <= ( vPos.x + 0.5f ) )
        {
            vPos.x = TileManager.s_TileNum_X - 1;
        }
        else if ( vPos.x < 0.0f )
        {
            vPos.x = 0;
        }

        if ( TileManager.s_TileNum_Z <= ( vPos.z + 0.5f ) )
        {
            vPos.z = TileManager.s_TileNum_Z - 1.0f;
        }
        else if ( vPos.z < 0.0f )
        {
            vPos.z = 0;
        }

        int nX = BattleUtility.RoundToInt( vPos.x );
        int nZ = BattleUtility.RoundToInt( vPos.z );
        if ( TileManager.ExistMetalCubeObject( nX, nZ ) ) 
        {
            // Each round scans offsets from -half up to half-1 on both axes. The first round
            // covers the blocked tile and the three tiles below and left of it, for example (4,4),
            // (4,5), (5,4) and (5,5) around (5,5). Later rounds widen the square by one each time.
            int nHalfX = 1;
            int nHalfZ = 1;
            while( true )
            {
                for ( int x = -nHalfX; x < nHalfX; ++x ) 
                {
                    for ( int z = -nHalfZ; z < nHalfZ; ++z ) 
                    {
                        int nNextX = nX + x;
                        int nNextZ = nZ + z;
                        if ( nNextX >= TileManager.s_TileNum_X || nNextX < 0 )
                        {
                            continue;
                        }
                        if ( nNextZ >= TileManager.s_TileNum_Z || nNextZ < 0 )
                        {
                            continue;
                        }
                        // The first free tile wins, and vPos takes its integer coordinates.
                        if ( !TileManager.ExistMetalCubeObject( nNextX, nNextZ ) )
                        {
                            vPos.x = nNextX;
                            vPos.z = nNextZ;
                            return;
                        }
                    }
                }
                ++nHalfX;
                ++nHalfZ;
                // The search returns without moving vPos once both half-widths exceed the board
                // size after an increment. In that case the clamped, blocked position is kept.
                if ( TileManager.s_TileNum_X < nHalfX && TileManager.s_TileNum_Z < nHalfZ )
                {
                    return;
                }
                if ( TileManager.s_TileNum_X < nHalfX )
                {
                    nHalfX = ( TileManager.s_TileNum_X - 1 );
                }
                if ( TileManager.s_TileNum_Z < nHalfZ )
                {
                    nHalfZ = ( TileManager.s_TileNum_Z - 1 );
                }
            }
        }
    }

    /// <summary>
    /// Moves the junk toward its claiming character along a path with constant acceleration that
    /// arrives in m_fFinishTime. It hands a non-rare junk over to eFALL when the owner dies or the
    /// target is lost.
    /// </summary>
    private void MoveFunc(ref Vector3 vSelfPos)
    {
        Character cPlayer = PlayerManager.GetCharacter(m_ePlayerNo);
        if ( cPlayer != null )
        {
            //落としながら終わる処理.
            if ( !cPlayer.m_bIsAliveFlag || m_cTargetChara == null )
            {
                //レアジャンクじゃなければ.
                if ( !m_bRareJunk )
                {
                    m_eState = EJUNK_STATE.eFALL;
                    m_cFallData.fStartTime = m_fSystemTime;
                    m_cFallData.vPos = vSelfPos;
                    m_cFallData.vTargetPos = m_cFallData.vPos;
                    m_cFallData.vTargetPos.y = -0.3f;
                    m_cFallData.vTempPos = GlobalParam.vZero;
                    m_bMoveEnableFlag = false;
                    return;
                }
                if ( m_cTargetChara == null )
                {
                    return;
                }
            }

            // The move pauses without losing time while the owner is invincible.
            if ( cPlayer.m_bInvincibleFlag )
            {
                return;
            }

            m_vPos = vSelfPos;
            Vector3 vTargetPos = GlobalParam.vZero;
            // The small boss is tracked by world position and other characters by local position,
            // so the target matches the space the junk moves in for each.
            if (m_cTargetChara.m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
            {
                vTargetPos = m_cTargetChara.GetSelfTrans().position;
            }
            else
            {
                vTargetPos = m_cTargetChara.GetSelfTrans().localPosition;
            }
            // The aim point is the character's position plus the currently chosen offset slot.
            Vector3 vDif = (vTargetPos + m_vFixPos[m_nFixPosIndex]) - vSelfPos;
            
            // 移動演出の初期化
            if ( m_vMoveInitFlag == false ) 
            {
                // The first frame seeds the start velocity, the offset slots and the flight time
                // from the current gap. There is then a 1-in-3 chance of switching to slot 1, the
                // zero offset.
                if ( m_cKilledChara != null )
                {
                    m_fAngle = Mathf.Atan2( vDif.x, vDif.z );
                }
                Vector3 vNor = vDif.normalized;
                SetVel( ref vDif );
                SetFixPos( ref vNor, ref vSelfPos );
                m_vMoveInitFlag = true;
                SetFinishTime( ref vDif );
                if ( UnityEngine.Random.Range(0, 3) == 0 ) 
                {
                    m_nFixPosIndex = 1;
                }
            }

            // calc 2次方程式
            m_vAccel = ( vDif - ( m_vVelocity * m_fFinishTime ) ) * 2.0f / ( m_fFinishTime * m_fFinishTime );

            m_fFinishTime -= GlobalParam.s_DeltaTime;

            // ターゲットに追従完了.
            if ( m_fFinishTime < 0.0f ) 
            {
                return;
            }

            m_vVelocity += m_vAccel * GlobalParam.s_DeltaTime;
            m_vPos += m_vVelocity * GlobalParam.s_DeltaTime;

            // NaN components are handled here, before the result is written back to the caller.
            BattleUtility.CheckNaN( ref m_vPos );
            vSelfPos = m_vPos;

            // Scatter physics are switched off so the two motions do not stack.
            m_bAddForce = false;
            m_fAnimDeltaTime += GlobalParam.s_DeltaTime;
        }
    }

    /**
     * 移動開始時初期速度を生成する関数.
     */
    private void SetVel( ref Vector3 vDif )
    {
        // Adds a sideways kick to m_vVelocity at move start, so the homing path curves. The
        // vertical speed is replaced, not added to, with 1–2 when the gap is longer than 2.
        float fDif = vDif.magnitude;
        float fMin = m_cSelfJunkData.min_init_velocity;
        float fMax = m_cSelfJunkData.max_init_velocity;
        Vector3 vNormal = vDif.normalized;

        // 2mより遠ければ.
        if ( fDif > 2.0f ) 
        {
            m_vVelocity.y = UnityEngine.Random.Range(1.0f, 2.0f );
        }
        switch( m_eJunkID )
        {
        // fMax is negated when the x direction is negative and negated again when z is negative,
        // so the sign of the z bound depends on both components. IDs not listed here get no
        // sideways kick.
        case Stage.EJUMK_ID.eID_JUNK_NUT:    //ネジの場合.
            if( vNormal.x < 0.0f )
            {
                fMax *= -1.0f;
            }
            m_vVelocity.x += UnityEngine.Random.Range( fMin, fMax );
            if( vNormal.z < 0.0f )
            {
                fMax *= -1.0f;
            }
            m_vVelocity.z += UnityEngine.Random.Range( -fMin, fMax );
            break;

        case Stage.EJUMK_ID.eID_JUNK_SCREW:  //ドライバーの場合.
            // The screwdriver's kick range is halved and the TV's is cut to a tenth, so heavier
            // items curve less.
            fMax *= 0.5f;
            if( vNormal.x < 0.0f )
            {
                fMax *=  -1.0f;
            }
            m_vVelocity.x += UnityEngine.Random.Range( fMin, fMax );
            if( vNormal.z < 0.0f )
            {
                fMax *=  -1.0f;
            }
            m_vVelocity.z += UnityEngine.Random.Range( -fMin, fMax );
            break;

        case Stage.EJUMK_ID.eID_JUNK_TV:     //液晶テレビの場合.
            fMax *= 0.1f;

            if( vNormal.x < 0.0f )
            {
                fMax *=  -1.0f;
            }
            m_vVelocity.x += UnityEngine.Random.Range( fMin, fMax );
            if( vNormal.z < 0.0f )
            {
                fMax *= -1.0f;
            }
            m_vVelocity.z += UnityEngine.Random.Range( -fMin, fMax );
            break;
        }
    }

    /**
     * 移動開始前に自分の進行方向に対して次に進む座標を決める関数.
     * @param vNor 現在のターゲットの進行からの正規化ベクトル.
     */
    private void SetFixPos(ref Vector3 vNor, ref Vector3 vSelfPos)
    {
        // Picks slot 0 or 2 by comparing the angle between the two position vectors with m_fAngle.
        // It then writes mirrored side offsets into the slots according to which axis of the
        // direction dominates and which angle band it falls in.
        float fX = Mathf.Abs(vNor.x);
        float fZ = Mathf.Abs(vNor.z);
        float fAT = Vector3.Angle(vSelfPos, m_cTargetChara.GetSelfTrans().localPosition);
        float fRadAngle = Mathf.Atan2(vNor.z, vNor.x);
        if ( fAT > m_fAngle ) 
        {
            m_nFixPosIndex = 0;
        }
        else
        {
            m_nFixPosIndex = 2;
        }

        // Only the components named in a branch are written. Any other component keeps the value
        // left by an earlier move, because the slots are zeroed only in DoAwake.
        if( fX > fZ )
        {
            if (vNor.x > 0.0f )
            {
                // こっちか.
                if ( ( 30.0f < fRadAngle ) && ( fRadAngle < 60.0f ) )
                {
                    m_vFixPos[0].x = -0.25f;
                    m_vFixPos[0].z = 0.35f;
                    m_vFixPos[2].x = 0.25f;
                    m_vFixPos[2].z = -0.35f;
                }
                else if ( fRadAngle < 30.0f )
                {
                    m_vFixPos[0].z = -0.5f;
                    m_vFixPos[2].z = 0.5f;
                }
                else
                {
                    m_vFixPos[0].x = 0.5f;
                    m_vFixPos[2].x = -0.5f;
                }
            }
            else
            {
                //こっちか(左右).
                if ( ( -60.0f < fRadAngle ) && ( fRadAngle < -30.0f ) ) 
                {
                    m_vFixPos[0].x = 0.25f;
                    m_vFixPos[0].z = 0.35f;
                    m_vFixPos[2].x = -0.25f;
                    m_vFixPos[2].z = -0.35f;
                }
                else if ( fRadAngle > -30.0f )
                {
                    m_vFixPos[0].z = -0.5f;
                    m_vFixPos[2].z = 0.5f;
                }
                else
                {
                    m_vFixPos[0].x = 0.5f;
                    m_vFixPos[2].x = -0.5f;
                }
            }
        }
        else
        {
            if (vNor.z > 0.0f ) 
            {
                // こっちか.
                if ( ( 120.0f < fRadAngle ) && ( fRadAngle < 150.0f ) ) 
                {
                    m_vFixPos[0].x = 0.25f;
                    m_vFixPos[0].z = -0.35f;
                    m_vFixPos[2].x = -0.25f;
                    m_vFixPos[2].z = 0.35f;
                }
                else if ( fRadAngle < 120.0f )
                {
                    m_vFixPos[0].z = 0.5f;
                    m_vFixPos[2].z = -0.5f;
                }
                else
                {
                    m_vFixPos[0].x = -0.5f;
                    m_vFixPos[2].x = 0.5f;
                }
            }
            else
            {
                //戻った後の前進するやり方.
                if ( ( -150.0f < fRadAngle ) && ( fRadAngle < -120.0f ) ) 
                {
                    m_vFixPos[0].x = -0.25f;
                    m_vFixPos[0].z = -0.35f;
                    m_vFixPos[2].x = 0.25f;
                    m_vFixPos[2].z = 0.35f;
                }
                else if ( fRadAngle < -150.0f )
                {
                    m_vFixPos[0].z = 0.5f;
                    m_vFixPos[2].z = -0.5f;
                }
                else
                {
                    m_vFixPos[0].x = -0.5f;
                    m_vFixPos[2].x = 0.5f;
                }
            }
        }
    }

    /**
     * 移動開始時終了時間を計算．
     * @param vDif ターゲットとの差分.
     */
    private void SetFinishTime( ref Vector3 vDif ) 
    {
        // 距離計算.
        float fScalar = vDif.x * vDif.x + vDif.y * vDif.y + vDif.z * vDif.z;
        if ( fScalar < 2.0f ) 
        {
            m_fFinishTime = UnityEngine.Random.Range(m_cSelfJunkData.min_speed_2, m_cSelfJunkData.max_speed_2);
        }
        else if( fScalar < 4.0f ) 
        {
            m_fFinishTime = UnityEngine.Random.Range(m_cSelfJunkData.min_speed_4, m_cSelfJunkData.max_speed_4);
        }
        else if ( fScalar < 8.0f ) 
        {
            m_fFinishTime = UnityEngine.Random.Range( m_cSelfJunkData.min_speed_8, m_cSelfJunkData.max_speed_8);
        }
        else 
        {
            m_fFinishTime = UnityEngine.Random.Range( m_cSelfJunkData.min_speed_max, m_cSelfJunkData.max_speed_max);
        }
    }

    private void UpdateFall(ref Vector3 vSelfPos, ref Vector3 vSelfAngle)
    {
        // Takes 1 second from the start to y -0.3. It ends early when IsGround reports a landing
        // and snaps the height.
        bool bFinish = false;

        float fTime = m_fSystemTime - m_cFallData.fStartTime;

        float t = m_cSpeedCurve.Evaluate(fTime);

        m_cFallData.vTempPos = Vector3.Lerp(m_cFallData.vPos, m_cFallData.vTargetPos, fTime);

        if ( IsGround( ref m_cFallData.vTempPos ) )
        {
            bFinish = true;
        }
        vSelfPos = m_cFallData.vTempPos;
        vSelfAngle += ( m_vRotationVelocity * m_fSystemDeltaTime );

        if ( fTime >= 1.0f )
        { 
            bFinish = true;
        }

        // Ending the fall releases the claim, so any character can pick the junk up again while it
        // is in eDEFAULT.
        if ( bFinish )
        { 
            m_eState = EJUNK_STATE.eDEFAULT;
            m_ePlayerNo = ECHARACTER_NO.eNONE;
            m_cTargetChara = null;
        }
    }

    public int GetJunkPoint()
    {
        return m_cSelfJunkData.point;
    }

    /**
     * ジャンクの位置をリセット.
     */
    public override void Reset() 
    {
        base.Reset();
        if ( !m_bRareJunk && m_bIsAliveFlag && !IsHeadJunk())
        {
            m_cJunk2dMeshRenderer.enabled = false;
        }

        m_ePlayerNo = ECHARACTER_NO.eNONE;
        m_eIgnoreCharaNo = ECHARACTER_NO.eNONE;
        m_fAnimDeltaTime = 0.0f;
        m_fCurrentMoveEnableTime = 0.0f;
        m_cTargetChara = null;
        m_cAcquireTargetChara = null;
        m_cKilledChara = null;
        m_eState = EJUNK_STATE.eNONE;
        m_fTempX = 0.0f;
        m_vOffset = GlobalParam.vZero;
        m_vTargetPos = GlobalParam.vZero;
        // -999 is used as the address that matches no tile.
        m_cAddress.x = -999;
        m_cAddress.y = -999;
        m_vMoveInitFlag = false;
        m_bMoveEnableFlag = false;
        m_fFinishTime = 1.5f;
        m_nFixPosIndex = 0;

        // The junk is parked at the disabled position. Rare junk gets its 1.5 scale back for its
        // next use.
        m_cSelfTransform.localPosition = GlobalParam.s_vDisablePos3;
        if ( m_bRareJunk )
        {
            m_cSelfTransform.localScale = new Vector3( 1.5f, 1.5f, 1.5f );
        }
        m_bDestroyFlashStart = false;
        m_fDestroyFlashStartTime = 0.0f;
        m_fAliveTime = 0.0f;
        m_bIsAliveFlag = false;
        m_bAddForce = false;
        m_bAcquireRareJunk = false;
        m_bAppearRareJunkMove = false;
        m_bAutoDestroyMode = false;
        m_fRemoveDeltaTime = 0.0f;
        m_fRemoveTime = 0.0f;
        m_bFreeRemoveFlag = false;
        // If StopEffect reports failure, the handle is reset to ERROR_HANDLE so no old handle is
        // stopped twice.
        bool bStop = EffectManager.StopEffect( ref m_nAppearRareJunkEffectHandle );
        if ( bStop == false ) 
        {
            m_nAppearRareJunkEffectHandle = EffectManager.ERROR_HANDLE;
        }
        // This is called last, after all state is cleared, so the pooled object comes back blank.
        JunkManager.DestroyJunk( this );
    }

    /**
     * リザルトジャンクを生成する.
     * @param cParent 
     * @param eTeam 
     */
    public void CreateResultJunk( Transform cParent, GameDefine.ETEAM_TYPE eTeam )
    {
        m_bIsAliveFlag = true;
        m_cSelfJunkData = JunkManager.GetJunkData( m_eJunkID );
        m_bRareJunk = m_cSelfJunkData.rare;
        m_ePlayerNo = ECHARACTER_NO.eNONE;
        m_eState = EJUNK_STATE.eNONE;
        m_bAddForce = false;
        m_bAcquireRareJunk = false;
        m_bAppearRareJunkMove = false;
        bool bStop = EffectManager.StopEffect( ref m_nAppearRareJunkEffectHandle );
        if ( bStop == false ) 
        {
            m_nAppearRareJunkEffectHandle = EffectManager.ERROR_HANDLE;
        }
        GameObject cObject = base.gameObject;
        ELAYER eLayerNo = ELAYER.eRESULT;
        // Each team gets its own result layer. A team not listed keeps the eRESULT layer.
        switch ( eTeam )
        {
        case GameDefine.ETEAM_TYPE.eMIN:
            eLayerNo = ELAYER.eRESULT_JUNK_TEAMA;
            break;

        case GameDefine.ETEAM_TYPE.eTEAM_B:
            eLayerNo = ELAYER.eRESULT_JUNK_TEAMB;
            break;

        case GameDefine.ETEAM_TYPE.eTEAM_C:
            eLayerNo = ELAYER.eRESULT_JUNK_TEAMC;
            break;

        case GameDefine.ETEAM_TYPE.eTEAM_D:
            eLayerNo = ELAYER.eRESULT_JUNK_TEAMD;
            break;
        }
        GameObjectUtil.SetLayer( cObject.gameObject, ( int )eLayerNo, true );
        if ( cParent != null )
        {
            m_cSelfTransform.SetParent( cParent );
        }
        if ( m_bRareJunk )
        {
            // Sideways offsets by team. eMIN always moves -0.08, and eTEAM_B moves +0.06 in team
            // battles and -0.06 otherwise.
            switch( eTeam )
            {
            case GameDefine.ETEAM_TYPE.eMIN:
                if ( BattleUtility.IsTeamBattle() ) 
                {
                    m_cSelfTransform.localPosition += GlobalParam.vRight * -0.08f;
                }
                else
                {
                    m_cSelfTransform.localPosition += GlobalParam.vRight * -0.08f;
                }
                break;

            case GameDefine.ETEAM_TYPE.eTEAM_B:
                if ( BattleUtility.IsTeamBattle() )
                {
                    m_cSelfTransform.localPosition += GlobalParam.vRight * 0.06f;
                }
                else
                {
                    m_cSelfTransform.localPosition += GlobalParam.vRight * -0.06f;
                }
                break;

            case GameDefine.ETEAM_TYPE.eTEAM_C:
                m_cSelfTransform.localPosition += GlobalParam.vRight * 0.06f;
                break;

            case GameDefine.ETEAM_TYPE.eTEAM_D:
                m_cSelfTransform.localPosition += GlobalParam.vRight * 0.08f;
                break;
            }


            m_cSelfTransform.localScale = GlobalParam.vOne * 0.6f;
            StartCoroutine( UpdateResult_RareJunk() );
            return;
        }
        // The physics components are added only the first time. DestroyResultJunk removes them
        // again, so each result run recreates them.
        if ( m_cRigidBody == null )
        {
            m_cRigidBody = cObject.AddComponent<Rigidbody>() as Rigidbody;
        }
        m_cRigidBody.isKinematic = false;
        m_cRigidBody.useGravity = true;
        // A downward start speed of 30 makes the pile-up settle quickly.
        m_cRigidBody.velocity = -GlobalParam.vUp * 30.0f;
        m_cRigidBody.drag = 0.001f;
        if ( m_cCollider == null )
        {
            m_cCollider = cObject.AddComponent<SphereCollider>() as Collider;
        }

        m_cCollider.enabled = true;
        // This cast assumes any collider already assigned is a SphereCollider.
        SphereCollider cSphere = m_cCollider as SphereCollider;
        switch ( m_eJunkID )
        {
        case Stage.EJUMK_ID.eID_JUNK_NUT:
            cSphere.radius = 0.1f;
            m_cSelfTransform.localScale = GlobalParam.vOne * 0.5f;
            break;

        case Stage.EJUMK_ID.eID_JUNK_SCREW:
        case Stage.EJUMK_ID.eID_JUNK_MINI_GEAR:
        case Stage.EJUMK_ID.eID_JUNK_PULG:
		case Stage.EJUMK_ID.eID_JUNK_DRY_BATTERY:
            cSphere.radius = 0.15f;
            m_cSelfTransform.localScale = GlobalParam.vOne * 0.45f;
            break;

        case Stage.EJUMK_ID.eID_JUNK_TV:
            cSphere.radius = 0.2f;
            m_cSelfTransform.localScale = GlobalParam.vOne * 0.4f;
            break;

        case Stage.EJUMK_ID.eID_JUNK_GEAR:
        case Stage.EJUMK_ID.eID_JUNK_ARM:
        case Stage.EJUMK_ID.eID_JUNK_DUCT:
        case Stage.EJUMK_ID.eID_JUNK_IC_CHIP:
            cSphere.radius = 0.3f;
            m_cSelfTransform.localScale = GlobalParam.vOne * 0.4f;
            break;

        // Head junk is turned to face the camera, and its rotation is frozen so it lands upright
        // with a raised collider centre.
        case Stage.EJUMK_ID.eID_JUNK_CHARA_HEAD_LV1:
            m_cSelfTransform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
            m_cRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
            cSphere.center = GlobalParam.vUp * 0.2f;
            cSphere.radius = 0.25f;
            m_cSelfTransform.localScale = GlobalParam.vOne * 0.5f;
            break;
        case Stage.EJUMK_ID.eID_JUNK_CHARA_HEAD_LV3:
            m_cSelfTransform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
            m_cRigidBody.constraints = RigidbodyConstraints.FreezeRotation;
            cSphere.center = GlobalParam.vUp * 0.2f;
            cSphere.radius = 0.25f;
            m_cSelfTransform.localScale = GlobalParam.vOne * 0.5f;
            break;
        }
        // The result screen always shows 3D meshes. The 2D sprite used in battle is hidden for
        // non-head junk.
        for( int i = 0; i < m_aJunk3dRenderers.Length; i++ )
        {
            m_aJunk3dRenderers[ i ].enabled = true;
        }
        if ( !IsHeadJunk() )
        {
            m_cJunk2dMeshRenderer.enabled = false;
        }
        StartCoroutine( UpdateResult_NormalJunk() );
    }
    /**
     * リザルト通常ジャンクをの生成.
     */
    public void CreateResultBankJunk( Transform cParent )
    {
        m_bIsAliveFlag = true;
        m_cSelfJunkData = JunkManager.GetJunkData( m_eJunkID );
        m_bRareJunk = m_cSelfJunkData.rare;
        m_ePlayerNo = ECHARACTER_NO.eNONE;
        m_eState = EJUNK_STATE.eNONE;
        m_bAddForce = false;
        m_bAcquireRareJunk = false;
        m_bAppearRareJunkMove = false;
        bool bStop = EffectManager.StopEffect( ref m_nAppearRareJunkEffectHandle );
        if ( !bStop )
        {
            m_nAppearRareJunkEffectHandle = EffectManager.ERROR_HANDLE;
        }
        GameObject cObject = base.gameObject;
        ELAYER eLayerNo = ELAYER.eRESULT;

        GameObjectUtil.SetLayer( cObject.gameObject, ( int )eLayerNo, true );
        if( cParent!= null)
        {
            m_cSelfTransform.SetParent( cParent );
        }
        if ( m_cRigidBody == null )
        {
            m_cRigidBody = cObject.AddComponent<Rigidbody>() as Rigidbody;
        }
        m_cRigidBody.isKinematic = true;
        m_cRigidBody.useGravity = true;
        m_cRigidBody.velocity = -GlobalParam.vUp * 50.0f;
        m_cRigidBody.drag = 0.001f;
        if ( m_cCollider != null )
        {
            m_cCollider.enabled = false;
        }

        // Scale 120 for display in the result scene.
        m_cSelfTransform.localScale = GlobalParam.vOne * 120.0f;
        
        for ( int i = 0; i < m_aJunk3dRenderers.Length; i++ )
        {
            m_aJunk3dRenderers[ i ].enabled = true;
        }
        if ( !IsHeadJunk() )
        {
            m_cJunk2dMeshRenderer.enabled = false;
        }

        StartCoroutine( UpdateBankJunkRotation() );
        StartCoroutine( DelayBankJunkFall() );
    }
    /// <summary>
    /// 落下遅延中に回転を行う用のコルーチン。
    /// </summary>
    private IEnumerator DelayBankJunkFall()
    {
        // The random delay staggers several bank junks so they do not all drop together.
        float fTime = UnityEngine.Random.Range( 0.0f, 2.0f );
        yield return new WaitForSeconds( fTime );
        if ( m_cRigidBody != null ) 
        {
            m_cRigidBody.isKinematic = false;
        }
    }
    /// <summary>
    /// 回転を行うコルーチン。
    /// </summary>
    private IEnumerator UpdateBankJunkRotation()
    {
        Vector3 vAngle = GlobalParam.vZero;
        vAngle.x = UnityEngine.Random.Range( -1.0f, 1.0f );
        vAngle.y = UnityEngine.Random.Range( -1.0f, 1.0f );
        vAngle.z = UnityEngine.Random.Range( -1.0f, 1.0f );

        // Rotates by the same random amount of up to 1 degree per axis each frame.
        // DestroyResultJunk clearing m_bIsAliveFlag ends the loop.
        while ( true )
        {
            if ( !m_bIsAliveFlag ) 
            {
                break;
            }
            yield return new WaitForEndOfFrame();
            m_cSelfTransform.Rotate( vAngle );
        }
    }
    /**
     * レアジャンクを更新するコルーチン.
     */
    private IEnumerator UpdateResult_RareJunk()
    {
        // Sinks 2 units per second for 2 seconds, which is 4 units in all, then stops the appeal
        // effect.
        float fTime = 2.0f;
        while ( true )
        {
            fTime -= GlobalParam.s_DeltaTime;
            if ( fTime <= 0.0f )
            {
                break;
            }
            m_cSelfTransform.localPosition -= GlobalParam.vUp * 2.0f * GlobalParam.s_DeltaTime;
            yield return new WaitForEndOfFrame();
        }
        bool bStop = EffectManager.StopEffect( ref m_nAppearRareJunkEffectHandle );
        if ( bStop == false )
        {
            m_nAppearRareJunkEffectHandle = EffectManager.ERROR_HANDLE;
        }
        yield break;
    }
    /**
     *  通常ジャンクを更新するコルーチン.
     */
    private IEnumerator UpdateResult_NormalJunk()
    {
        // After 5 seconds the body is frozen so settled junk no longer jitters.
        yield return new WaitForSeconds( 5.0f );
        if ( m_cRigidBody != null )
        {
            m_cRigidBody.isKinematic = true;
        }
        yield break;
    }
    /**
     * リザルト終了ジャンク.
     */
    public void DestroyResultJunk()
    {
        GameObjectUtil.SetLayer( base.gameObject, ( int )ELAYER.eCHARA, true );
        m_cSelfTransform.SetParent( JunkManager.GetRootTrans() );
        if ( m_cRigidBody != null )
        {
            Destroy( m_cRigidBody );
            m_cRigidBody = null;
        }
        if ( m_cCollider != null )
        {
            Destroy( m_cCollider );
            m_cCollider = null;
        }
        m_bIsAliveFlag = false;
        m_cSelfTransform.localScale = GlobalParam.vOne;
        m_cSelfTransform.localPosition = GlobalParam.s_vDisablePos3;
    }
    /**
     * 移動パラメータをリセット.
     */
    private void MoveReset()
    {
        m_fAnimDeltaTime = 0.0f;
    }
    /// <summary>
    /// Forces auto-destroy on with a new lifetime, overriding the tuning row. It must be called
    /// after Initialize, which resets both values.
    /// </summary>
    public void SetAliveTime(float fTime)
    {
        m_fAliveTime = fTime;
        m_bAutoDestroyMode = true;
    }
    /**
     * ジャンクを吸えないようにする
     */
    public void SetNotPickup()
    {
        m_bCanCharaPickup = false;
    }
    /**
     * 初期移動力を決定する.
     */
    public void SetScatterPower(float fMinPower, float fMaxPower, float fUpMinPower, float fUpMaxPower, ref Vector3 vDir)
    {
        // One horizontal strength is drawn first. x and z then each take a random value within
        // ±that strength, scaled by vDir, while y is drawn from the upward range, also scaled by
        // vDir. A zero component in vDir cancels that axis.
        float fXZPower = UnityEngine.Random.Range(fMinPower, fMaxPower);
        m_vScatterPower.x = UnityEngine.Random.Range( -fXZPower, fXZPower ) * vDir.x;
        m_vScatterPower.y = UnityEngine.Random.Range( fUpMinPower, fUpMaxPower ) * vDir.y;
        m_vScatterPower.z = UnityEngine.Random.Range( -fXZPower, fXZPower ) * vDir.z;
    }
    public void SetScatterPower( ref Vector3 vPower )
    {
        m_vScatterPower = vPower;
    }
    /**
     * IDをセットする.
     */
    public void SetID(Stage.EJUMK_ID eID)
    {
        m_eJunkID = eID;
    }
    /**
     * IDを取得する.
     */
    public Stage.EJUMK_ID GetID()
    {
        return m_eJunkID;
    }
    /**
     * 移動パラメータをセット.
     * @param eNo 移動先のCharaNo.
     */
    public void SetMoveParam( ECHARACTER_NO eNo )
    {
        // 違うキャラクターなら移動用変数を初期化します.
        if ( m_ePlayerNo != ECHARACTER_NO.eNONE &&
             m_ePlayerNo != eNo )
        {
            MoveReset();
        }

        m_ePlayerNo = eNo;
    }
    /**
     * レアジャンクかどうか.
     */
    public bool IsRareJunk()
    {
        return m_bRareJunk;
    }

    /// <summary>
    /// The first character to claim the junk becomes its owner, unless it is the ignored character.
    /// Later calls do not change the owner. Rare junk starts homing at once, while other junk waits
    /// for absorption_delay in UpdateJunkObject.
    /// </summary>
    public void SetSuctionCharacter( Character cCharacter, bool bRare )
    {
        // 勝敗がついているなら無効とする
        if ( BattleManager.IsEndBattle() )
        {
            return;
        }
        // ジャンクオプションにより、吸引されることのが出来ないなら無効とする
        if ( !m_bCanCharaPickup ) 
        {
            return;
        }
        if ( m_ePlayerNo == ECHARACTER_NO.eNONE && 
             m_eIgnoreCharaNo != cCharacter.m_ePlayerNo )
        {
            m_cTargetChara = cCharacter;
            m_ePlayerNo = cCharacter.m_ePlayerNo;
        }

        // レアジャンクかどうかで分岐.
        if ( !bRare )
        {
            return;
        }

        m_bMoveEnableFlag = true;
    }

    /// <summary>
    /// Rare junk starts its acquisition animation only once and gives up its tile and homing. Any
    /// other junk goes straight back to the pool.
    /// </summary>
    public void AcquireJunkObject( Character cCharacter )
    {
        if ( m_bRareJunk )
        {
            if ( !m_bAcquireRareJunk )
            {
                m_bAcquireRareJunk = true;
                m_fStartTime = GlobalParam.s_Time;
                m_vVelocity.y = RARE_JUNK_UP_FORCE;
                m_cAcquireTargetChara = cCharacter;
                m_cAddress.x = -999;
                m_cAddress.y = -999;
                m_bAppearRareJunkMove = false;
                m_bMoveEnableFlag = false;
                // レアジャンククリア.
                SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_JUNK_RARE_GET, 0.0f );
            }
            return;
        }
        Reset();
    }

    public bool IsAcquireRareJunk()
    {
        return m_bAcquireRareJunk;
    }

    public bool IsSuctionCharacter()
    {
        return ( m_ePlayerNo != ECHARACTER_NO.eNONE );
    }

    /// <summary>
    /// Any running appeal effect is stopped before a new one is attached to this transform, so
    /// repeated calls leave at most one.
    /// </summary>
    public void PlayAppearRareJunkEffect()
    {
        bool bStop = EffectManager.StopEffect( ref m_nAppearRareJunkEffectHandle );
        if ( bStop == false )
        {
            m_nAppearRareJunkEffectHandle = EffectManager.ERROR_HANDLE;
        }
        Transform cSetEffectTransform = m_cSelfTransform;
        Vector3 vLocalPosition = GlobalParam.vZero;
        Quaternion qLocalRotation = GlobalParam.qIdentity;
        m_nAppearRareJunkEffectHandle = EffectManager.PlayEffect( Effect.EEFFECTID.eID_APPEAL_RARE, ref cSetEffectTransform, ref vLocalPosition, ref qLocalRotation, Effect.EEFFECTATTACH.eID_FULL );
    }
    /**
     * 自分の占有地位置をセットする.
     *  @param nX 位置X.
     *  @param nZ 位置Z.
     */
    public void SetFieldAddress(int nX, int nZ)
    {
        m_cAddress.x = nX;
        m_cAddress.y = nZ;
    }
    /**
     * 自分の占有地位置を確認する関数.
     *  @param nX 位置X.
     *  @param nZ 位置Z.
     */
    public bool IsMatchAddress(int nX, int nZ)
    {
        if ( nX == m_cAddress.x && nZ == m_cAddress.y )
        {
            return true;
        }
        return false;
    }
    /**
	 *	キャラに吸われていたら吸っているキャラのプレイヤーNo取得.
	 *  吸われていなかったら eNONE を返します.
	 */
    public ECHARACTER_NO GetAcquirePlayerNo( )
    {
        return m_ePlayerNo;
    }
    /**
     * アドレスを取得します.
     */
    public void GetFieldAddress( ref FieldAddress cAddress )
    {
        // Copies the whole field value into the caller's variable.
        cAddress = m_cAddress;
    }
    /**
     *  @param fRemoveTime 消滅までの時間.
     */
    public void SetFreeRemoveParam(float fRemoveTime)
    {
        // Restarts the countdown from zero each time it is called.
        m_fRemoveTime = fRemoveTime;
        m_bFreeRemoveFlag = true;
        m_fRemoveDeltaTime = 0.0f;
    }

    public bool IsHeadJunk()
    {
        // Head junk uses 3D meshes in battle and skips the 2D sprite swap.
        return m_eJunkID == Stage.EJUMK_ID.eID_JUNK_CHARA_HEAD_LV1 || m_eJunkID == Stage.EJUMK_ID.eID_JUNK_CHARA_HEAD_LV3;
    }

    public bool CanCharacterPickup() 
    {
        return m_bCanCharaPickup;
    }

    public bool IsIgnoreCharaNo( ECHARACTER_NO eNo )
    {
        return ( eNo == m_eIgnoreCharaNo );
    }
}
