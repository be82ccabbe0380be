/*
 * Runs an enemy that moves on its own once StartEvent is called. It drops in during the appear
 * state, gets a physics velocity change, then walks forward. Each frame it checks grid tiles ahead
 * and turns back, left or right when they are blocked. A turn first slides it to the tile centre,
 * then rotates it and waits before it walks again. It carries either a junk object or an item
 * chosen by battle mode. On death it releases what it carries, scatters junk picked by lottery and
 * parks itself off the field; m_fElapsedTime is shared by all three movement states.
 */
using UnityEngine;
using System;

//!< プレイアブルではない勝手に動く敵キャラクター
public class EventCharacter : Character
{
    /// <summary>
    /// Speed built up while landing; it is reset to 0 by StartEvent and when the appear phase ends.
    /// </summary>
    private float m_fVelocity;
    /// <summary>
    /// Shared timer: appear uses it for its 0.5 s wait, move for the planning delay and cornering
    /// for the pause after turning; ChangeAngle sets it to zero.
    /// </summary>
    private float m_fElapsedTime;

    /// <summary>
    /// Yaw angles for the turn in cornering step 1; the end angle is the start angle plus 0, 180,
    /// -90 or 90.
    /// </summary>
    private float m_fStartAngle;
    private float m_fEndAngle;
    /// <summary>
    /// Taken from GlobalParam.s_Time in ChangeAngle and again between cornering steps; elapsed time
    /// since it is divided into a 0-to-1 progress value.
    /// </summary>
    private float m_fStartTime;

    /// <summary>
    /// Squared distance moved in the last move frame; a value under 0.001 counts as blocked.
    /// </summary>
    private float m_fMoveValue;

    /// <summary>
    /// Create sets at most one of these two, depending on the battle mode; DeathFunc or EndEvent
    /// clears it.
    /// </summary>
    private ItemObject m_cHaveItemObject;
    private JunkObject m_cHaveJunkObject;

    /// <summary>
    /// Indexed by the result of the lottery in DeathFunc, so its order must match nRateTable there
    /// (nut, screw, TV).
    /// </summary>
    private EOBJECT_TYPE[] JUNK_TABLE = new EOBJECT_TYPE[]
    {
        EOBJECT_TYPE.eJUNK_NUT,
        EOBJECT_TYPE.eJUNK_SCREW,
        EOBJECT_TYPE.eJUNK_TV,
    };

    /// <summary>
    /// AI state; its step counter splits cornering into a slide phase and a rotate phase.
    /// </summary>
    private UtilSequence<ESTATE> m_eAIState = new UtilSequence<ESTATE>(ESTATE.eIDLE);
    /// <summary>
    /// Landing effect handle; -1 means it has not played in this landing yet, and it goes back to
    /// -1 when the landing ends.
    /// </summary>
    private int m_nEffectHandle = -1;
    /// <summary>
    /// Cornering step 0 moves from this point to m_vEndPos, which is the same point with x and z
    /// rounded to the tile, keeping y.
    /// </summary>
    private Vector3 m_vStartPos = GlobalParam.vZero;
    private Vector3 m_vEndPos = GlobalParam.vZero;

    /// <summary>
    /// Handle of the appeal effect started by StartEvent; DeathFunc and EndEvent stop it.
    /// </summary>
    private int m_nAppealEffectID = -1;

    /// <summary>
    /// Directions relative to the current facing, turned into grid steps by GetDir and into yaw
    /// offsets by ChangeAngle.
    /// </summary>
    private enum EMOVE_DIR
    {
        eFORWARD,
        eBACK,
        eLEFT,
        eRIGHT,
    };

    private enum ESTATE
    {
        /// <summary>
        /// No case in Update handles this state, so an idle character does nothing each frame.
        /// </summary>
        eIDLE,
        eAPPEAR,
        eMOVE,
        eCORNERING,
    };

    protected override void DoAwake()
    {
        // Marks the character alive so that Update runs its state logic.
        m_bIsAliveFlag = true;
    }

    /// <summary>
    /// Caches the physics and move-action components, fills action slots 0 and 1, and gives the
    /// character what it carries.
    /// </summary>
    protected override void Create()
    {
        m_cRigidBody    = GetComponent<Rigidbody>();
        m_cCollider     = GetComponent<Collider>();
        m_cObjectMoveAction = GetComponent<Object_Move_Action>();

        m_cActions[0]   = new FaintAction();
        m_cActions[1]   = new DeathAction( this );

        // In point mode the character holds rare junk; in other modes it holds an ultimate item
        // created here and parented to it.
        if ( BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT )
        {
            m_cHaveJunkObject = JunkManager.GetEventCharacterRareJunk( this );
            // Places the junk 1.3 units above the character and tilts it -40 degrees about x.
            m_cHaveJunkObject.GetSelfTrans().localPosition  = GlobalParam.vUp * 1.3f;
            m_cHaveJunkObject.GetSelfTrans().localRotation  = Quaternion.Euler( -40, 0,0);
        }
        else
        {
            m_cHaveItemObject   = TileManager.CreateItemStatusObject( EOBJECT_TYPE.eITEM_ULTIMATE );
            // Parenting makes the item follow the character until DeathFunc or EndEvent detaches
            // it.
            m_cHaveItemObject.GetSelfTrans().SetParent( m_cSelfTransform );
            m_cHaveItemObject.GetSelfTrans().localPosition  = GlobalParam.vUp * 1.3f;
            m_cHaveItemObject.GetSelfTrans().localScale     = GlobalParam.vOne * 1.0f;
        }
    }

    protected override void Update()
    {
        // Nothing runs outside the fight phase, while paused, after death, or while a cube
        // hit-stop is playing.
        if ( BattleManager.IsBattleFight() == false )
        {
            return;
        }

        if ( IsPause() == true )
        {
            return;
        }

        if ( m_bIsAliveFlag == false )
        {
            return;
        }
        else
        {
            if ( IsCubeHitStopPlaying() == false )
            {
                // The state handler moves the character first; the clamping and address update
                // below then use the resulting position.
                switch( m_eAIState.GetSequence() )
                {
                    case ESTATE.eAPPEAR:    UpdateAppear();     break;
                    case ESTATE.eMOVE:      UpdateMove();       break;
                    case ESTATE.eCORNERING: UpdateCornering();  break;
                }

                //!< 座標の固定
                Vector3 vPosition   = m_cSelfTransform.localPosition;

                //!< 着地中はフィールド外チェックを行わない
                if ( m_eAIState.GetSequence() != ESTATE.eAPPEAR )
                {
                    ClampFieldOutPosition( ref vPosition );

                    transform.localPosition = vPosition;
                }

                //!< 下にずれ落ちた場合の矯正
                if ( vPosition.y < -0.5f )
                {
                    vPosition.y = -0.5f;
                    m_cSelfTransform.localPosition = vPosition;
                }
                {
                    // Grid address: address x comes from world x and address y from world z, made
                    // integers by BattleUtility.RoundToInt.
                    m_cAddress.x    = BattleUtility.RoundToInt( vPosition.x );
                    m_cAddress.y    = BattleUtility.RoundToInt( vPosition.z );
                }
            }
        }
    }

    //!< 着地
    private void UpdateAppear()
    {
        // Above 2.0 in height nothing here runs, and only physics moves it; from 2.0 down it moves
        // forward and counts toward the 0.5 s limit.
        if ( m_cSelfTransform.localPosition.y <= 2.0f )
        {
            if ( m_nEffectHandle < 0 )
            {
                Vector3 vEffectPos  = m_cSelfTransform.localPosition;
                // Played only once per landing, because the handle stays non-negative until the
                // landing ends.
                m_nEffectHandle     = EffectManager.PlayEffect( Effect.EEFFECTID.eID_CUBE_LANDING, ref vEffectPos, true );
            }
            float fValueDefineMoveSpeed = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_MOVE_SPEED );

            // Velocity grows by speed × dt each frame, so forward motion speeds up; with speed 4
            // and dt 0.02, the first frame moves it 0.08 × 0.02 = 0.0016.
            m_fVelocity += fValueDefineMoveSpeed * GlobalParam.s_DeltaTime;

            m_cSelfTransform.localPosition  += this.m_cSelfTransform.forward * m_fVelocity * GlobalParam.s_DeltaTime;

            m_fElapsedTime += GlobalParam.s_DeltaTime;
            if ( m_fElapsedTime >= 0.5f )
            {
                // The min, max and init values of one define are used as the x, y and z parts of a
                // single instant velocity change.
                float fMAddForceX   = ValueDefineManager.GetMinValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_APPEAR_ADDFORCE );
                float fMAddForceY   = ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_APPEAR_ADDFORCE );
                float fMAddForceZ   = ValueDefineManager.GetInitValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_APPEAR_ADDFORCE );

                m_cRigidBody.AddForce( fMAddForceX, fMAddForceY, fMAddForceZ, ForceMode.VelocityChange );
                m_fElapsedTime  = 0.0f;
                m_fVelocity     = 0.0f;
                m_nEffectHandle = -1;


                // Starts the stuck check from here, so the first move frame measures only its own
                // motion.
                m_vPrevPosition     = m_cSelfTransform.localPosition;
                m_fMoveValue        = 0;

                m_eAIState.ChangeSequence(ESTATE.eMOVE);
            }
        }
    }

    //!< 基本移動
    private void UpdateMove()
    {
        // Freezes all physics rotation; only the transform changes made while cornering can turn
        // the character.
        m_cRigidBody.constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationY);

        m_fElapsedTime  += GlobalParam.s_DeltaTime;

        Vector3 vDirection  = m_cSelfTransform.forward;
        float fValueDefineMoveSpeed = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_MOVE_SPEED );


        m_cSelfTransform.localPosition  += vDirection * fValueDefineMoveSpeed * GlobalParam.s_DeltaTime;

        {
            // Squared step length since the last frame; a step shorter than about 0.0316 units
            // means something stopped it, so it turns back.
            m_fMoveValue        = ( m_vPrevPosition - m_cSelfTransform.localPosition ).sqrMagnitude;
            m_vPrevPosition     = m_cSelfTransform.localPosition;
        }
        if ( m_fMoveValue < 0.001f )
        {
            ChangeAngle( EMOVE_DIR.eBACK );
        }
        else
        {
            // No route planning while it is still above 0.5 in the air.
            if ( m_cSelfTransform.localPosition.y > 0.5f )
            {
                return;
            }
            {
                // Planning waits until the timer, reset at landing and after each turn, passes the
                // plan wait time.
                if ( m_fElapsedTime <= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_PLAN_WAIT_TIME ) )
                {
                    return;
                }

                bool bCheckObjectExit           = true;

                int nCheckRightLeftDistance     = ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_CHECK_RL_DIST );
                int nCheckFrontDistance         = ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_CHECK_F_DIST );

                int nCheckX                     = 0;
                int nCheckZ                     = 0;

                // Despite their names, these hold the current tile position, not a direction.
                int nForwardDirX = BattleUtility.RoundToInt( this.m_cSelfTransform.localPosition.x );
                int nForwardDirZ = BattleUtility.RoundToInt( this.m_cSelfTransform.localPosition.z );

                int nTargetIndexX = 1;
                int nTargetIndexZ = 1;

                // Unit grid step of the facing; for example, facing +z gives (0, 1).
                GetDir( EMOVE_DIR.eFORWARD, ref nTargetIndexX, ref nTargetIndexZ );

                nCheckX       = nTargetIndexX + nForwardDirX;
                nCheckZ       = nTargetIndexZ + nForwardDirZ;
                // The tile right ahead is first checked only for characters, item panels and
                // shops; cubes there are found by the scan below.
                if ( TileManager.ExistCharacter( nCheckX, nCheckZ ) == true )
                {
                    ChangeAngle( EMOVE_DIR.eBACK );
                    return;
                }

                if ( TileManager.ExistItemPanelObject( nCheckX, nCheckZ ) == true )
                {
                    ChangeAngle( EMOVE_DIR.eBACK );
                    return;
                }

                if ( TileManager.ExistItemShopObject( nCheckX, nCheckZ ) == true )
                {
                    ChangeAngle( EMOVE_DIR.eBACK );
                    return;
                }

                // Scans 1 to nCheckFrontDistance tiles ahead; from (3,5) facing +z with a distance
                // of 3 it checks (3,6), (3,7) and (3,8).
                for ( int nZIndex = 1; nZIndex <= nCheckFrontDistance ; ++nZIndex )
                {
                    // Sets the forward step again, because the side checks below overwrite
                    // nTargetIndexX and nTargetIndexZ.
                    GetDir( EMOVE_DIR.eFORWARD, ref nTargetIndexX, ref nTargetIndexZ );

                    nCheckX       = nZIndex * nTargetIndexX + nForwardDirX;
                    nCheckZ       = nZIndex * nTargetIndexZ + nForwardDirZ;

                    if ( CheckExistObject( nCheckX, nCheckZ ) == true )
                    {
                        nCheckRightLeftDistance = ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_CHECK_RL_DIST );

                        // When the blocker is the next tile, only one tile to each side is
                        // checked.
                        if( nZIndex == 1 )
                        {
                            nCheckRightLeftDistance = 1;
                        }

                        // Integer Random.Range leaves out its maximum, so this gives 0 or 1 and
                        // picks the first side at random.
                        int nCheckRandom        = UnityEngine.Random.Range( 0, 2 );
                        EMOVE_DIR eCheckDir     = ( nCheckRandom == 0 ) ? EMOVE_DIR.eRIGHT : EMOVE_DIR.eLEFT;


                        bCheckObjectExit = true;

                        // Side tiles are measured from the current tile, not the blocked one; from
                        // (3,5) facing +z, right is (1,0), so it checks (4,5), (5,5) and so on.
                        GetDir( eCheckDir, ref nTargetIndexX, ref nTargetIndexZ );
                        for ( int nXIndex = 1; nXIndex <= nCheckRightLeftDistance ; ++nXIndex )
                        {
                            nCheckX   = nXIndex * nTargetIndexX + nForwardDirX;
                            nCheckZ   = nXIndex * nTargetIndexZ + nForwardDirZ;

                            if ( CheckExistObject( nCheckX, nCheckZ ) == true )
                            {
                                bCheckObjectExit = false;
                                break;
                            }
                        }

                        // If the whole side range is clear, it turns toward that side.
                        if( bCheckObjectExit == true )
                        {
                            ChangeAngle( eCheckDir );
                            return;
                        }

                        // Tries the other side; if both are blocked, the scan goes on to the next
                        // tile ahead, and with no turn the character keeps walking.
                        eCheckDir   = ( eCheckDir == EMOVE_DIR.eRIGHT ) ? EMOVE_DIR.eLEFT : EMOVE_DIR.eRIGHT;
                        bCheckObjectExit = true;

                        GetDir( eCheckDir, ref nTargetIndexX, ref nTargetIndexZ );
                        for ( int nXIndex = 1; nXIndex <= nCheckRightLeftDistance ; ++nXIndex )
                        {
                            nCheckX   = nXIndex * nTargetIndexX + nForwardDirX;
                            nCheckZ   = nXIndex * nTargetIndexZ + nForwardDirZ;

                            if ( CheckExistObject( nCheckX, nCheckZ ) == true )
                            {
                                bCheckObjectExit = false;
                                break;
                            }
                        }

                        if( bCheckObjectExit == true )
                        {
                            ChangeAngle( eCheckDir );
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// A tile is blocked if it holds a metal cube, a normal cube, a shop, a character or an item
    /// panel.
    /// </summary>
    private bool CheckExistObject( int nCheckX, int nCheckZ )
    {
        if ( TileManager.ExistMetalCubeObject( nCheckX, nCheckZ ) == true ||
             TileManager.ExistNormalCubeObject( nCheckX, nCheckZ ) == true ||
             TileManager.ExistItemShopObject( nCheckX, nCheckZ ) == true ||
             TileManager.ExistCharacter( nCheckX, nCheckZ ) == true ||
             TileManager.ExistItemPanelObject( nCheckX, nCheckZ ) == true )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rounds the facing's forward or right vector to integer x/z steps, negated for back and left;
    /// at yaw 90, forward gives (1,0) and right gives (0,-1).
    /// </summary>
    private void GetDir( EMOVE_DIR eDir, ref int nDirX, ref int nDirZ )
    {
        switch( eDir )
        {
            case EMOVE_DIR.eFORWARD:
                {
                    nDirX   = BattleUtility.RoundToInt( this.m_cSelfTransform.forward.x );
                    nDirZ   = BattleUtility.RoundToInt( this.m_cSelfTransform.forward.z );
                }
                return;

            case EMOVE_DIR.eBACK:
                {
                    nDirX   = BattleUtility.RoundToInt( this.m_cSelfTransform.forward.x ) * -1;
                    nDirZ   = BattleUtility.RoundToInt( this.m_cSelfTransform.forward.z ) * -1;
                }
                return;
            case EMOVE_DIR.eLEFT:
                {
                    nDirX   = BattleUtility.RoundToInt( this.m_cSelfTransform.right.x ) * -1;
                    nDirZ   = BattleUtility.RoundToInt( this.m_cSelfTransform.right.z ) * -1;
                }
                return;

            case EMOVE_DIR.eRIGHT:
                {
                    nDirX   = BattleUtility.RoundToInt( this.m_cSelfTransform.right.x );
                    nDirZ   = BattleUtility.RoundToInt( this.m_cSelfTransform.right.z );
                }
                return;
        }

    }

    /// <summary>
    /// Turns the direction into a yaw offset, records the start and end of the turn, and sends the
    /// character into cornering.
    /// </summary>
    private void ChangeAngle( EMOVE_DIR eDir )
    {
        float fTargetAddAngle = 0.0f;
        switch( eDir )
        {
            case EMOVE_DIR.eFORWARD:
            {
                fTargetAddAngle  = 0.0f;
            }
            break;

            case EMOVE_DIR.eBACK:
            {
                fTargetAddAngle   = 180.0f;
            }
            break;

            case EMOVE_DIR.eLEFT:
            {
                fTargetAddAngle   = -90.0f;
            }
            break;

            case EMOVE_DIR.eRIGHT:
            {
                fTargetAddAngle  = 90.0f;
            }
            break;
        }

        m_fStartAngle   = m_cSelfTransform.localEulerAngles.y;
        // The end angle is not wrapped; for example, 270 turned right gives 360, and LerpAngle in
        // the rotate step still takes the short way.
        m_fEndAngle     = m_fStartAngle + fTargetAddAngle;
        m_fStartTime    = GlobalParam.s_Time;

        // Zeroed here so that the pause after rotating starts from zero.
        m_fElapsedTime  = 0.0f;

        m_vStartPos     = m_cSelfTransform.localPosition;
        int nStartPosX  = BattleUtility.RoundToInt( m_vStartPos.x );
        int nStartPosZ  = BattleUtility.RoundToInt( m_vStartPos.z );

        // The slide target is the centre of the tile it is on, so turns stay on the grid.
        m_vEndPos       = new Vector3( nStartPosX, m_vStartPos.y, nStartPosZ  );
        m_eAIState.ChangeSequence( ESTATE.eCORNERING );
    }

    //!< 角移動
    private void UpdateCornering()
    {
        // Step 0 slides to the tile centre over 0.2 s; at 0.1 s, t is 0.5 and it is halfway.
        // Vector3.Lerp clamps t to 1.
        if ( m_eAIState.GetStep() == 0 )
        {
            float fTime = ( GlobalParam.s_Time - this.m_fStartTime ) / 0.2f;

            int nStartPosX  = BattleUtility.RoundToInt( m_cSelfTransform.localPosition.x );
            int nStartPosZ  = BattleUtility.RoundToInt( m_cSelfTransform.localPosition.z );

            m_cSelfTransform.localPosition = Vector3.Lerp( m_vStartPos, m_vEndPos,  fTime );

            if ( fTime >= 1.0f )
            {
                m_eAIState.NextStep();

                // Restarts the clock so the rotation progress begins at 0.
                m_fStartTime = GlobalParam.s_Time;
            }
        }
        else if ( m_eAIState.GetStep() == 1 )
        {
            float fRotateTime = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_ROTATE_TIME );
            // Progress for the rotation over EVENT_CHARA_ROTATE_TIME; Mathf.LerpAngle clamps it
            // and takes the shortest arc.
            float fTime = ( GlobalParam.s_Time - this.m_fStartTime ) / fRotateTime;
            Vector3 vAngles = m_cSelfTransform.localEulerAngles;

            vAngles.y = Mathf.LerpAngle( m_fStartAngle, m_fEndAngle, fTime );

            m_cSelfTransform.localEulerAngles = vAngles;

            if ( fTime >= 1.0f )
            {
                // Once the rotation is done, it waits EVENT_CHARA_WAIT_TIME, then returns to
                // moving with the timer at zero, which restarts the planning delay.
                m_fElapsedTime  += GlobalParam.s_DeltaTime;

                if( m_fElapsedTime >= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_WAIT_TIME ) )
                {
                    m_fElapsedTime  = 0.0f;
                    m_eAIState.ChangeSequence( ESTATE.eMOVE );
                }
            }
        }
    }

    public override void DeathFunc()
    {
        // Stops its motion and takes the current tile address so the dropped objects can be placed
        // on it.
        m_cRigidBody.velocity = GlobalParam.vZero;

        Vector3 vPos     = m_cSelfTransform.localPosition;

        m_cAddress.x     = BattleUtility.RoundToInt( vPos.x );
        m_cAddress.y     = BattleUtility.RoundToInt( vPos.z );

        if ( m_cHaveJunkObject != null )
        {
            // The carried junk is turned back on, moved under the junk root, initialised at this
            // position with no owner, and given this tile.
            m_cHaveJunkObject.enabled = true;
            m_cHaveJunkObject.GetSelfTrans().SetParent( JunkManager.GetRootTrans() );

            vPos    = m_cSelfTransform.localPosition;
            m_cHaveJunkObject.Initialize( ECHARACTER_NO.eNONE, null, ref vPos );
            m_cHaveJunkObject.SetFieldAddress( m_cAddress.x, m_cAddress.y );

            m_cHaveJunkObject   = null;
        }

        if ( m_cHaveItemObject != null )
        {
            m_cHaveItemObject.GetSelfTrans().SetParent( TileManager.GetItemObjectRoot() );
            m_cHaveItemObject.GetSelfTrans().localScale = GlobalParam.vOne;
            // The item is released into the item root at normal scale; its effect goes to the
            // character stored in m_ePushCharacterIndex, if there is one.
            m_cHaveItemObject.OnItemCreate( this );

            Character cPushCharacter = PlayerManager.GetCharacter( m_ePushCharacterIndex );
            if ( cPushCharacter != null )
            {
                m_cHaveItemObject.ApplyBehabior( cPushCharacter );
            }


            m_cHaveItemObject   = null;
        }

        // Weights in the same order as JUNK_TABLE, so a lottery index picks the matching junk
        // type.
        int[] nRateTable    = new int[]
        {
            ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_JUNK_NUT_RATE ),
            ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_JUNK_SCREW_RATE ),
            ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_JUNK_TV_RATE ),
        };

        float fMinPower     = ValueDefineManager.GetMinValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_JUNK_POWER );
        float fMaxPower     = ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_JUNK_POWER );

        float fMinUpPower   = ValueDefineManager.GetMinValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_JUNK_UP_POWER );
        float fMaxUpPower   = ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_JUNK_UP_POWER );

        Vector3 vPosition   = m_cSelfTransform.localPosition;

        int nCreateCount    = ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.EVENT_CHARA_CREATE_JUNK_NUM );
        // Makes EVENT_CHARA_CREATE_JUNK_NUM draws; a negative lottery result skips that draw, so
        // fewer pieces may appear.
        for ( int i = 0; i < nCreateCount ; ++i )
        {
            int nLotteryTarget  = GameParamUtil.Lottery( ref nRateTable );
            if ( nLotteryTarget >= 0 )
            {
                EOBJECT_TYPE eObjType = JUNK_TABLE[ nLotteryTarget ];

                JunkManager.CreateJunk( eObjType, ref vPosition,
                                               fMinPower,   fMaxPower,
                                               fMinUpPower, fMaxUpPower );
            }
        }
        // Marks it dead, which stops Update, and parks it at the disabled position with physics
        // off.
        m_bIsAliveFlag      = false;

        m_cSelfTransform.localPosition  = GlobalParam.s_vDisablePos3;
        m_cRigidBody.isKinematic        = true;

        m_eAIState.ChangeSequence( ESTATE.eIDLE );
        m_cObjectMoveAction.ResetSequence();
        // The grid address is moved to 10000,10000 along with the parked position.
        m_cAddress.x    = 10000;
        m_cAddress.y    = 10000;

        EffectManager.StopEffect( ref m_nAppealEffectID );
    }

    /// <summary>
    /// Starts the landing with physics on, so the rigidbody moves it; the speed and timer start
    /// from zero.
    /// </summary>
    public void StartEvent()
    {
        m_eAIState.ChangeSequence( ESTATE.eAPPEAR );
        m_cRigidBody.isKinematic = false;

        m_fVelocity     = 0.0f;
        m_fElapsedTime  = 0.0f;

        Vector3 vOffsetPos  = GlobalParam.vZero;
        // The appeal effect is attached to the character's own transform with no offset.
        m_nAppealEffectID = EffectManager.PlayEffect( Effect.EEFFECTID.eID_JUNK_RARE_APPEAL_02, ref m_cSelfTransform, ref vOffsetPos );
    }

    /// <summary>
    /// Releases what it carries without dropping junk or applying the item, and stops the appeal
    /// effect if it has a handle.
    /// </summary>
    public void EndEvent()
    {
        if ( m_cHaveJunkObject != null )
        {
            m_cHaveJunkObject.GetSelfTrans().SetParent( JunkManager.GetRootTrans() );
            m_cHaveJunkObject   = null;
        }

        if ( m_cHaveItemObject != null )
        {
            m_cHaveItemObject.GetSelfTrans().SetParent( TileManager.GetItemObjectRoot() );
            m_cHaveItemObject.GetSelfTrans().localScale = GlobalParam.vOne;
            m_cHaveItemObject   = null;
        }

        if ( m_nAppealEffectID != -1 )
        {
            EffectManager.StopEffect( ref m_nAppealEffectID );
        }
    }


    /// <summary>
    /// These overrides do nothing, so this character ignores player-style input, fainting and push
    /// actions.
    /// </summary>
    public override void CheckState() { }

    public override void FaintFinishFunc() { }

    public override void FaintFunc() { }

    protected override void MoveFunc() { }

    public override void StopPushAction() { }

    public override void SetDirection( EMOVE_DIRECTION eDir, EINPUT_BEHABIOR eBehabior = EINPUT_BEHABIOR.eDEFAULT ) { }

    /// <summary>
    /// Stops the given effect at once and never starts a dec action; IsDecActionPlaying therefore
    /// always returns false.
    /// </summary>
    public override void StartDecAction( float fScale, float fTime, int nEffectID ) { EffectManager.StopEffect( ref nEffectID ); }

    public override bool IsDecActionPlaying() { return false; }
};
