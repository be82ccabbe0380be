/*
 * Drives the large boss on the tile field. Awake caches bone transforms and builds eight LegData
 * parts, OnStartBattle loads per-mission stats, and each Update during a fight ticks the parts,
 * runs the BossBT behaviour tree, then checks moving cubes against the footprint chosen by the
 * tree's root state. Cube hits on parts break them and can raise the tree's jump flag, and hits
 * during stun drain the HP stock that IsDead reads. Other components call the public Start, Stop
 * and On methods, which cross-fade Animator states by indexing m_aAnimNames with EANIM_TYPE and
 * flash or clear boss tiles. A small sequence delays the repair effect by one second, and a timer
 * started by the dead-impact attack gates IsStunRelease.
 */
using UnityEngine;
using static GameDefine;
using XInputDotNetPure;
using System;
using System.Collections.Generic;
using SelroZa;
using DG.Tweening;
using Stage;

public class BossCharacter : MonoBehaviour {

	/// <summary>
	/// Holds one cached node transform. SetTransform fills m_cTra and GetNodeTransfrom reads it.
	/// </summary>
	public class NodeData{
		public GameObject m_cObj;
		public Transform m_cTra;
	}

	/// <summary>
	/// Values index m_aAnimNames directly, so eIDLE through eSHOUT (0 to 33) must keep the same
	/// order as the 34 names. eNONE is -1 and is never a valid index for PlayAnimation.
	/// </summary>
	public enum EANIM_TYPE : int
	{
		eNONE = -1,

		eIDLE = 0,                       //待機
		eMOVE_LEFT,                      //左に移動
		eMOVE_RIGHT,                     //右に移動

		eRIGHT_FRONT_SHUTTER_OPEN,       //右側面シャター開く
		eRIGHT_FRONT_SHUTTER_CLOSE,      //右側面シャター閉じる
		eRIGHT_BACK_RIGHT_SHUTTER_OPEN,  //後方右シャター開く
		eRIGHT_BACK_RIGHT_SHUTTER_CLOSE, //後方右シャター閉じる
		eRIGHT_BACK_LEFT_SHUTTER_OPEN,   //後方左シャター開く
		eRIGHT_BACK_LEFT_SHUTTER_CLOSE,  //後方左シャター閉じる
		eLEFT_FRONT_SHUTTER_OPEN,        //左側面シャター開く
		eLEFT_FRONT_SHUTTER_CLOSE,       //左側面シャター閉じる
		eLEFT_BACK_RIGHT_SHUTTER_OPEN,   //後方右シャター開く
		eLEFT_BACK_RIGHT_SHUTTER_CLOSE,  //後方右シャター閉じる
		eLEFT_BACK_LEFT_SHUTTER_OPEN,    //後方左シャター開く
		eLEFT_BACK_LEFT_SHUTTER_CLOSE,   //後方左シャター閉じる
		eBODY_OPEN,                      //爆発用広場開く
		eBODY_CLOSE,                     //爆発用広場閉じる

		eRIGHT_BACK_PANCH,               //後方右攻撃
		eLEFT_BACK_PANCH,                //後方左攻撃
		eRIGHT_FRONT_PANCH,              //右側面攻撃
		eLEFT_FRONT_PANCH,               //左側面攻撃
		eRIGHT_FRONT_TAIL,               //右側面尻尾攻撃
		eLEFT_FRONT_TAIL,                //左側面尻尾攻撃

		eJUMP_ATTACK,                    //ジャンプ攻撃

		eSTUN_START,                     //スタン
		eSTUN_END,                       //スタンから追撃状態

		eDAMAGE_LEFT_BACK,               //後方左ダメージ
		eDAMAGE_RIGHT_BACK,              //後方右ダメージ
		eDAMAGE_LEFT_FRONT,              //前方左ダメージ
		eDAMAGE_RIGHT_FRONT,             //前方右ダメージ

		eDAMAGE_STUN,                    //スタン中のダメージ
		eDEAD,                           //破壊された
		eRESURRECT,                      //復活演出

		eSHOUT,                          //ボスが叫ぶ
    }

	/// <summary>
	/// Indexes m_aLegObjectNames to pick the bone each part is built on in SetLegPosition.
	/// eBODY_RIGHT and eBODY_LEFT both resolve to the same name.
	/// </summary>
	public enum ELEG_NODE_TYPE : int{
		eNONE = -1,
		eLEFT_BACK = 0,
		eLEFT_FRONT,
		eRIGHT_BACK,
		eRIGHT_FRONT,
		eBODY_RIGHT,
		eBODY_LEFT,
	}

	/// <summary>
	/// Animator.CrossFade(string, float) reads this as a normalized transition length, so 0.1 is a
	/// tenth of the target state's length, not a fixed number of seconds.
	/// </summary>
	public const float ANIM_FADE_TIME = 0.1f;

	/// <summary>
	/// Lower-left corner of the jump attack zone. The flash, clear and kill loops run x from 0 and
	/// z from 6 up to the field edges; on a field 8 tiles deep that covers rows 6 and 7.
	/// </summary>
	public static readonly FieldAddress CHECK_JUMP_ATTACK_ADDRESS = new FieldAddress( 0, 6 );


	/// <summary>
	/// Behaviour tree assigned in the Inspector. Its m_cParam carries the state this class shares
	/// with it: root state, current priority, attacking part, jump flag and shot timer.
	/// </summary>
	[SerializeField] BossBT m_cBT;

	Transform m_cSelfTransform;
	Transform m_cModelTransform;
	public Animator m_cAnimator;
	
	TimelineEventCharaActor m_cTimelineEventActor;
	MotionEventController m_cMotionEventController;

	/// <summary>
	/// Nineteen slots, filled in order by SetTransform. The position of each assignment there
	/// decides which Character.ECHARA_TRANSFORM value reaches which bone.
	/// </summary>
	NodeData[] m_aNodeDatas = new NodeData[19];

	/// <summary>
	/// Eight serialized parts indexed by BossEnum.ELEG_TYPE. SetLegPosition replaces six of them
	/// with new LegData objects and initializes the two body entries in place, so those two entries
	/// must already exist from serialization.
	/// </summary>
	[SerializeField] LegData[] m_aLegDatas = new LegData[8];

	ECHARACTER_NO m_eCharaNo = ECHARACTER_NO.eBIG_BOSS;
	/// <summary>
	/// Set from GetInstanceID in Awake. OnDeadImpactAttack passes it as the pusher ID when it
	/// pushes players.
	/// </summary>
	int m_nUuID = -1;
	
	/// <summary>
	/// Handle of the smoke effect. UpdateCubeHitStun starts the low-HP smoke only while this equals
	/// EffectManager.ERROR_HANDLE, so the smoke starts once per stun rather than once per hit.
	/// </summary>
	int m_nBodyDamageEffectHandle = -1;
	/// <summary>
	/// Handle from the latest PlayRepairEffect; StopRepairEffect stops whatever it holds.
	/// </summary>
	int m_nRepairID = -1;
	/// <summary>
	/// Timer shared by the repair play and stop sequences. It is reset only when one of them fires,
	/// not when the sequence changes.
	/// </summary>
	float m_fDeltaTime;
	/// <summary>
	/// Set to the maximum in OnStartBattle, lowered only in UpdateCubeHitStun and refilled by
	/// StartResurrect. It can go below zero.
	/// </summary>
	int m_nHpStock;
	int m_nMaxHpStock;
	SelroZa.BossEnemyInfo m_cBossEnemyInfo;

	SkinnedMeshRenderer[] m_aMeshRenderers;

	/// <summary>
	/// Set by OnDeadImpactAttack and cleared by StartResurrect. While it is set, Update advances
	/// m_fStunDeltaTime toward m_fStunTime.
	/// </summary>
	bool m_bIsShotWave;
	float m_fStunTime;
	float m_fStunDeltaTime; 
	
	/// <summary>
	/// Latched true once the stun timer reaches m_fStunTime. It is cleared only by StartResurrect.
	/// </summary>
	bool m_bStunRelease;

	/// <summary>
	/// Drives the delayed repair effect. Update handles ePLAY and eSTOP, and eNONE leaves it idle.
	/// </summary>
	UtilSequence<EEFFECT_SEQ> m_eEffectState = new UtilSequence<EEFFECT_SEQ>();

    /// <summary>
    /// Offsets for the stun marker on the front parts. PlayMarkEffect copies them to locals because
    /// a readonly field cannot be passed by ref.
    /// </summary>
    readonly Vector3 RIGHT_EFFECT_POS  = new Vector3(0.6f, 2f, -1f);
    readonly Vector3 LEFT_EFFECT_POS   = new Vector3(1f, 2f, -0.6f);

	/// <summary>
	/// Indexed by ELEG_NODE_TYPE. SetLegPosition hashes each name with string.GetHashCode to find
	/// the matching child object.
	/// </summary>
	private static string[] m_aLegObjectNames = {"mn_l_ankle","mn_l_wrist","mn_r_ankle","mn_r_wrist","mn_c_head","mn_c_head"};
	/// <summary>
	/// Animator states in EANIM_TYPE order. Entries beginning with "Base Layer." are full state
	/// paths and the rest are short names, and each is passed straight to CrossFade. SetLegPosition
	/// also hashes the attack entries with Animator.StringToHash for the parts.
	/// </summary>
	public static readonly string[] m_aAnimNames = {
		"Idle",
		"chrmd_50_boss_move_l",
		"chrmd_50_boss_move_r",
		"chrmd_50_boss_shutter_or1",
		"chrmd_50_boss_shutter_cr1",
		"chrmd_50_boss_shutter_or3",
		"chrmd_50_boss_shutter_cr3",
		"chrmd_50_boss_shutter_or2",
		"chrmd_50_boss_shutter_cr2",
		"chrmd_50_boss_shutter_ol1",
		"chrmd_50_boss_shutter_cl1",
		"chrmd_50_boss_shutter_ol2",
		"chrmd_50_boss_shutter_cl2",
		"chrmd_50_boss_shutter_ol3",
		"chrmd_50_boss_shutter_cl3",
		"chrmd_50_boss_face_up",
		"chrmd_50_boss_face_down",
		"Base Layer.Attack_Back_Right.chrmd_50_boss_panch_rkick_st",
		"Base Layer.Attack_Back_Left.chrmd_50_boss_panch_lkick_st",
		"Base Layer.Attack_Front_Right_Panch.chrmd_50_boss_panch_rtate_st",
		"Base Layer.Attack_Front_Left_Panch.chrmd_50_boss_panch_ltate_st",
		"Base Layer.Attack_Front_Right_Tail.chrmd_50_boss_panch_ryoko_st",
		"Base Layer.Attack_Front_Left_Tail.chrmd_50_boss_panch_lyoko_st",
		"Base Layer.Attack_Jump.chrmd_50_boss_jump_st",
		"Base Layer.Stun.chrmd_50_boss_stun_st",
		"Base Layer.Stun.chrmd_50_boss_stun_ed",
		"Base Layer.Damage.chrmd_50_boss_destroy_lfoot",
		"Base Layer.Damage.chrmd_50_boss_destroy_rfoot",
		"Base Layer.Damage.chrmd_50_boss_destroy_larm",
		"Base Layer.Damage.chrmd_50_boss_destroy_rarm",
		"Base Layer.Stun.chrmd_50_boss_damage_stun",
		"Base Layer.Damage.chrmd_50_boss_destroy_body_st",
		"Base Layer.Damage.chrmd_50_boss_destory_body_ed",
		"Base Layer.chrmd_50_boss_shout",
	};

    /// <summary>
    /// A 4 by 4 footprint around the body's centre tile: x from -2 to 1 and z from -1 to 2, 16
    /// tiles in all. It is used while the root state is neither stun nor dead.
    /// </summary>
    FieldAddress[] BODY_HIT_OFFSET_ADDRESS = new FieldAddress[] {
        new FieldAddress( -2, -1 ),
        new FieldAddress( -1, -1 ),
        new FieldAddress( 0, -1 ),
        new FieldAddress( 1, -1 ),
        new FieldAddress( -2, 0 ),
        new FieldAddress( -1, 0 ),
        new FieldAddress( 0, 0 ),
        new FieldAddress( 1, 0 ),
        new FieldAddress( -2, 1 ),
        new FieldAddress( -1, 1 ),
        new FieldAddress( 0, 1 ),
        new FieldAddress( 1, 1 ),
        new FieldAddress( -2, 2 ),
        new FieldAddress( -1, 2 ),
        new FieldAddress( 0, 2 ),
        new FieldAddress( 1, 2 ),
    };

    /// <summary>
    /// A 29-tile footprint used during stun. It is the central body block widened to z -2, plus
    /// side groups at x -5 and -4 and at x 3 and 4.
    /// </summary>
    FieldAddress[] STUN_HIT_OFFSET_ADDRESS = new FieldAddress[] {
        new FieldAddress( -4, -2 ),
        new FieldAddress( -4, -1 ),
        new FieldAddress( -4, 1 ),
        new FieldAddress( -4, 2 ),
        new FieldAddress( -5, 2 ),

        new FieldAddress( 3, -1 ),
        new FieldAddress( 4, -1 ),
        new FieldAddress( 4, -2 ),
        new FieldAddress( 4, 1 ),
        new FieldAddress( 4, 2 ),
        new FieldAddress( 3, 1 ),
        new FieldAddress( 3, 2 ),

        new FieldAddress( -2, -2 ),
        new FieldAddress( -1, -2 ),
        new FieldAddress( 0, -2 ),
        new FieldAddress( -2, -1 ),
        new FieldAddress( -1, -1 ),
        new FieldAddress( 0, -1 ),
        new FieldAddress( -2, 0 ),
        new FieldAddress( -1, 0 ),
        new FieldAddress( 0, 0 ),
        new FieldAddress( 1, 0 ),
        new FieldAddress( -2, 1 ),
        new FieldAddress( -1, 1 ),
        new FieldAddress( 0, 1 ),
        new FieldAddress( 1, 1 ),
        new FieldAddress( -1, 2 ),
        new FieldAddress( 0, 2 ),
        new FieldAddress( 1, 2 ),
    };

    /// <summary>
    /// The same offsets as the stun table. It drives cube clearing and IsDeadHitArea while the boss
    /// is dead.
    /// </summary>
    FieldAddress[] DEAD_HIT_OFFSET_ADDRESS = new FieldAddress[] {
        new FieldAddress( -4, -2 ),
        new FieldAddress( -4, -1 ),
        new FieldAddress( -4, 1 ),
        new FieldAddress( -4, 2 ),
        new FieldAddress( -5, 2 ),

        new FieldAddress( 3, -1 ),
        new FieldAddress( 4, -1 ),
        new FieldAddress( 4, -2 ),
        new FieldAddress( 4, 1 ),
        new FieldAddress( 4, 2 ),
        new FieldAddress( 3, 1 ),
        new FieldAddress( 3, 2 ),

        new FieldAddress( -2, -2 ),
        new FieldAddress( -1, -2 ),
        new FieldAddress( 0, -2 ),
        new FieldAddress( -2, -1 ),
        new FieldAddress( -1, -1 ),
        new FieldAddress( 0, -1 ),
        new FieldAddress( -2, 0 ),
        new FieldAddress( -1, 0 ),
        new FieldAddress( 0, 0 ),
        new FieldAddress( 1, 0 ),
        new FieldAddress( -2, 1 ),
        new FieldAddress( -1, 1 ),
        new FieldAddress( 0, 1 ),
        new FieldAddress( 1, 1 ),
        new FieldAddress( -1, 2 ),
        new FieldAddress( 0, 2 ),
        new FieldAddress( 1, 2 ),
    };

	private void Awake()
	{
		// The order here matters. The model transform and the MotionEventController both come from
		// the Animator found next, the NodeData slots must exist before SetTransform writes into
		// them, and SetLegPosition hands m_cAnimator to every part.
		m_cSelfTransform = this.transform;
		m_cAnimator = this.GetComponentInChildren<Animator>();
		m_cModelTransform = m_cAnimator.transform;
        m_aMeshRenderers = this.GetComponentsInChildren<SkinnedMeshRenderer>();
		m_cTimelineEventActor = this.GetComponent<TimelineEventCharaActor>();
		m_cMotionEventController = m_cAnimator.GetComponent<MotionEventController>();
		m_cMotionEventController.Setup( this );
		for( int ii = 0; ii < m_aNodeDatas.Length; ii++ ) m_aNodeDatas[ii] = new NodeData();
		var cObj = this.gameObject;
		SetTransform(ref cObj);
		SetLegPosition(ref cObj);
        m_nUuID = this.GetInstanceID();
	}

	/// <summary>
	/// This must run before fight updates, because CheckLegHit and OnJumpAttackEvent read
	/// m_cBossEnemyInfo. The hp table is indexed by player count minus one, so one player reads
	/// hp[0] and four players read hp[3]; a count of zero would index -1.
	/// </summary>
	public void OnStartBattle(){
		m_cBossEnemyInfo = DatabaseFile.GetDatabaseInfoForHash<BossEnemyInfo>( DatabaseManager.s_cBossEnemy.data, MissionManager.GetCurrentMissionInfo().boss_enemy );
		var nPlayerCount = PlayerManager.GetPlayerCount();
		m_nMaxHpStock = m_cBossEnemyInfo.hp[nPlayerCount-1];
		m_nHpStock = m_nMaxHpStock;

		var fMin = GetBossEnemyInfo().shot_time_count_min;
		var fMax = GetBossEnemyInfo().shot_time_count_max;
		// Float Random.Range includes both ends, so the first shot timer lies anywhere in [min,
		// max].
		m_cBT.m_cParam.m_fShotTimeCount = UnityEngine.Random.Range( fMin, fMax );
	}

	private void Update()
	{
		// Nothing below runs outside the fight phase, so the stun timer pauses too.
		if( BattleManager.IsBattleFight() ){
			// Parts tick before the tree executes, and the hit checks run after it, so they use
			// the root state the tree set this frame.
			for( var i = 0; i < m_aLegDatas.Length; i++ ){
				m_aLegDatas[i].Update();
			}

			m_cBT.Execute();

			switch( m_cBT.m_cParam.m_eRootState )
			{
			case B_ComRoot.EROOT_STATE.eSTUN:
				UpdateCubeHitStun();
				break;
			case B_ComRoot.EROOT_STATE.eDEAD:
				// While the resurrect update is running, cubes in the dead footprint are left
				// untouched.
				if( false == m_cBT.m_cParam.m_bResurrectUpdate ){
					UpdateCubeHitDead();
				}
				break;
			// Every other root state lands here: parts can be hit, and the body clears cubes under
			// it.
			default:
				CheckLegHit();
				UpdateCubeHitBody();
				break;
			}

			switch( m_eEffectState.GetSequence() )
			{
			case EEFFECT_SEQ.ePLAY: UpdateEffectPlay(); break;
			case EEFFECT_SEQ.eSTOP: UpdateEffectStop(); break;
			}

			// The timer counts fight time only. If m_fStunTime is 3, m_bStunRelease latches on the
			// first frame where the total reaches 3 seconds after the dead impact.
			if( m_bIsShotWave ){
				m_fStunDeltaTime += GlobalParam.s_DeltaTime;
				if( m_fStunDeltaTime >= m_fStunTime ){
					m_bStunRelease = true;
				}
			}
		}
	}

	void CheckLegHit(){

		// During eCUBE_SHOT_ALL, no cube at a part's tile is destroyed or counted.
		if( GetCurrentBehaviour() == B_ComRoot.EROOT_STATE.eCUBE_SHOT_ALL ){
			return;
		}

		for( var i = 0; i < m_aLegDatas.Length; i++ ){
			var nAddressX = m_aLegDatas[i].m_cAddress.x;
			var nAddressZ = m_aLegDatas[i].m_cAddress.y;
			
			// Each part occupies one tile, its m_cAddress, whose y field holds the z coordinate.
			NormalCube cCube = TileManager.GetNormalCube( nAddressX, nAddressZ );
			Character cSmallBoss = EnemyManager.GetSmallBossCharacter();
			// Cubes whose push source is the small boss are skipped entirely.
			if( cCube != null && cCube.GetPushObjectID() != cSmallBoss.GetUniqueID()  ){
				// Resting cubes are ignored; only a cube that is moving can hit a part.
				if( false == cCube.m_cMoveAction.IsMove() ){
					continue;
				}

				// Read before the cube is destroyed, so the effect choice reflects the cube's push
				// state when it made contact.
				bool bIsMaxCharge = cCube.IsMaxChargePushState();

                // Endurance cubes are cast to MyBlock and force-flagged before DestroyCube. Every
                // clearing loop in this class repeats this pair.
                if(cCube.GetCreateCubeID() == ECUBE_ID.eID_SPECIAL_ENDURANCE)
                {
                    MyBlock block = cCube as MyBlock;
                    block.SetForceDestroy();
                }

				cCube.DestroyCube( false );
				
				
				// Every moving cube at a part's tile is destroyed, but only one moving toward eTOP
				// goes on to damage the part.
				if( cCube.GetMoveDir() != EMOVE_DIRECTION.eTOP ){
					continue;
				}

				// CheckDestroy returning true means this hit has just broken the part.
				var bIsDestroy = m_aLegDatas[i].CheckDestroy();
				if( bIsDestroy ){
					if( bIsMaxCharge ){
						m_aLegDatas[i].PlayHitEffect(Effect.EEFFECTID.eID_DMG_HIT_02);
					} else {
						m_aLegDatas[i].PlayHitEffect(Effect.EEFFECTID.eID_DMG_HIT_01);
					}

					// GetLegBreakCount counts all eight entries. With damage_interval_cube_fall of
					// 2, the jump flag is raised after the 2nd and 4th breaks but not the 6th. An
					// interval of 0 would throw on the modulo.
					if( ( GetLegBreakCount() % m_cBossEnemyInfo.damage_interval_cube_fall == 0 ) && GetLegBreakCount() != 6 ){
						m_cBT.m_cParam.m_bJumpFlag = true;
					}
				}
			}
		}
	}

	void UpdateCubeHitStun(){

		// The model position is shifted by half a tile and rounded by BattleUtility.RoundToInt to
		// give the centre tile. Each offset is then added to it: centre (5,3) with offset (-4,-2)
		// checks tile (1,1).
		var nAddressX = BattleUtility.RoundToInt( m_cModelTransform.position.x + 0.5f );
		var nAddressZ = BattleUtility.RoundToInt( m_cModelTransform.position.z + 0.5f ); 
		
		var nHitMax = STUN_HIT_OFFSET_ADDRESS.Length;
		for( var i = 0; i < nHitMax; i++ ){
			var nCheckAddressX = nAddressX + STUN_HIT_OFFSET_ADDRESS[i].x;
			var nCheckAddressZ = nAddressZ + STUN_HIT_OFFSET_ADDRESS[i].y;
			NormalCube cCube = TileManager.GetNormalCube( nCheckAddressX, nCheckAddressZ );
			
			if( cCube != null ){

				if( cCube.m_cMoveAction.IsMove() == false ){
					continue;
				}

				// The hit effect sits on the cube's tile at height 0.75.
				Vector3 vPos = GlobalParam.vZero;
				vPos.x = nCheckAddressX; 
				vPos.y = 0.75f;
				vPos.z = nCheckAddressZ;
				// A fully charged push removes 3 HP and any other push removes 1. HP can go below
				// zero, which IsDead also treats as dead.
				if( cCube.IsMaxChargePushState() ){
					EffectManager.PlayEffect(Effect.EEFFECTID.eID_DMG_HIT_02, ref vPos, true, true );
					m_nHpStock -= 3;
				} else {
					EffectManager.PlayEffect( Effect.EEFFECTID.eID_DMG_HIT_01, ref vPos, true, true );
					--m_nHpStock;
				}

				// The threshold uses integer division. A maximum of 10 gives 3, so the smoke
				// starts on the first hit that leaves 3 or less, and only if no smoke handle is
				// live.
				if( (m_nMaxHpStock / 3) >= m_nHpStock && m_nBodyDamageEffectHandle == EffectManager.ERROR_HANDLE ){
					// The smoke attaches fully to the cockpit node, offset by (1.5, 0, -1.5) and
					// turned 90 degrees about z.
					var cTransform = GetNodeTransfrom(Character.ECHARA_TRANSFORM.eCOCKPIT);
					var vOffset = new Vector3( 1.5f, 0.0f, -1.5f );
					var qQ = Quaternion.Euler( 0.0f, 0.0f, 90f );
					m_nBodyDamageEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_DMG_SMOKE_02, ref cTransform, ref vOffset, ref qQ, Effect.EEFFECTATTACH.eID_FULL, true, true );
					EffectManager.EffectData cData = EffectManager.GetEffectData( ref m_nBodyDamageEffectHandle );
					cData.m_cRoot.Play();
				}

				// A body part breaks only when the cube sits exactly on that part's tile and the
				// part is still intact.
				LegData cLeg = GetLegData(BossEnum.ELEG_TYPE.eBODY_LEFT);
				if( cLeg.IsBreak() == false ){
					if( cLeg.m_cAddress.x == nCheckAddressX && cLeg.m_cAddress.y == nCheckAddressZ ){
						cLeg.CheckDestroy();
					}
				}
				cLeg = GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT);
				if( cLeg.IsBreak() == false ){
					if( cLeg.m_cAddress.x == nCheckAddressX && cLeg.m_cAddress.y == nCheckAddressZ ){
						cLeg.CheckDestroy();
					}
				}
                
                // The stun damage reaction is cross-faded again for every hitting cube.
                m_cAnimator.CrossFade(m_aAnimNames[(int)EANIM_TYPE.eDAMAGE_STUN], ANIM_FADE_TIME);

				if(cCube.GetCreateCubeID() == ECUBE_ID.eID_SPECIAL_ENDURANCE)
                {
                    MyBlock block = cCube as MyBlock;
                    block.SetForceDestroy();
                }

                cCube.DestroyCube( false );
			}
		}
	}

	/// <summary>
	/// Clears moving cubes inside the dead footprint. It changes neither HP nor parts.
	/// </summary>
	void UpdateCubeHitDead(){

		var nAddressX = BattleUtility.RoundToInt( m_cModelTransform.position.x + 0.5f );
		var nAddressZ = BattleUtility.RoundToInt( m_cModelTransform.position.z + 0.5f ); 
		
		var nHitMax = DEAD_HIT_OFFSET_ADDRESS.Length;
		for( var i = 0; i < nHitMax; i++ ){
			var nCheckAddressX = nAddressX + DEAD_HIT_OFFSET_ADDRESS[i].x;
			var nCheckAddressZ = nAddressZ + DEAD_HIT_OFFSET_ADDRESS[i].y;
			NormalCube cCube = TileManager.GetNormalCube( nCheckAddressX, nCheckAddressZ );
			
			if( cCube != null ){

				if( cCube.m_cMoveAction.IsMove() == false ){
					continue;
				}

                if(cCube.GetCreateCubeID() == ECUBE_ID.eID_SPECIAL_ENDURANCE)
                {
                    MyBlock block = cCube as MyBlock;
                    block.SetForceDestroy();
                }

                cCube.DestroyCube( false );
			}
		}
	}

	/// <summary>
	/// Clears moving cubes inside the 4 by 4 body footprint, without damaging the boss.
	/// </summary>
	void UpdateCubeHitBody(){
		var nAddressX = BattleUtility.RoundToInt( m_cModelTransform.position.x + 0.5f );
		var nAddressZ = BattleUtility.RoundToInt( m_cModelTransform.position.z + 0.5f ); 
		
		var nHitMax = BODY_HIT_OFFSET_ADDRESS.Length;
		for( var i = 0; i < nHitMax; i++ ){
			var nCheckAddressX = nAddressX + BODY_HIT_OFFSET_ADDRESS[i].x;
			var nCheckAddressZ = nAddressZ + BODY_HIT_OFFSET_ADDRESS[i].y;
			NormalCube cCube = TileManager.GetNormalCube( nCheckAddressX, nCheckAddressZ );
			
			if( cCube != null ){

				if( cCube.m_cMoveAction.IsMove() == false ){
					continue;
				}

                if(cCube.GetCreateCubeID() == ECUBE_ID.eID_SPECIAL_ENDURANCE)
                {
                    MyBlock block = cCube as MyBlock;
                    block.SetForceDestroy();
                }

                cCube.DestroyCube( false );
			}
		}
	}

	/// <summary>
	/// Lets other code ask whether a tile is a part's tile. It returns false during stun and dead,
	/// and it matches against each part's m_cAddress as last updated by LegData.
	/// </summary>
	public bool IsLegHitArea( int nCheckAddressX, int nCheckAddressZ ){

		if( m_cBT.m_cParam.m_eRootState == B_ComRoot.EROOT_STATE.eSTUN ||
        	m_cBT.m_cParam.m_eRootState == B_ComRoot.EROOT_STATE.eDEAD ){
			return false;
		}

		//ヒット判定するか
		for( int i=0; i<m_aLegDatas.Length; i++ ){
			var nAddressX = m_aLegDatas[i].m_cAddress.x;
			var nAddressZ = m_aLegDatas[i].m_cAddress.y;
			
			if( nCheckAddressX == nAddressX && nCheckAddressZ == nAddressZ ){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True only during stun, for tiles in the same 29-tile footprint that UpdateCubeHitStun
	/// checks.
	/// </summary>
	public bool IsStunHitArea( int nCheckAddressX, int nCheckAddressZ ){

		if( m_cBT.m_cParam.m_eRootState != B_ComRoot.EROOT_STATE.eSTUN ){
			return false;
		}

		var nAddressX = BattleUtility.RoundToInt( m_cModelTransform.position.x + 0.5f );
		var nAddressZ = BattleUtility.RoundToInt( m_cModelTransform.position.z + 0.5f ); 

		// ヒット判定するか
		var nHitMax = STUN_HIT_OFFSET_ADDRESS.Length;
		for( var i = 0; i < nHitMax; i++ ){
			var nCheckAddressX2 = nAddressX + STUN_HIT_OFFSET_ADDRESS[i].x;
			var nCheckAddressZ2 = nAddressZ + STUN_HIT_OFFSET_ADDRESS[i].y;

			if( nCheckAddressX == nCheckAddressX2 && nCheckAddressZ == nCheckAddressZ2 ){
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True only outside stun and dead, for tiles in the 4 by 4 footprint around the current centre
	/// tile.
	/// </summary>
	public bool IsBodyHitArea( int nCheckAddressX, int nCheckAddressZ )
	{
		if( m_cBT.m_cParam.m_eRootState == B_ComRoot.EROOT_STATE.eSTUN ||
        	m_cBT.m_cParam.m_eRootState == B_ComRoot.EROOT_STATE.eDEAD ){
			return false;
		}

		var nAddressX = BattleUtility.RoundToInt( m_cModelTransform.position.x + 0.5f );
		var nAddressZ = BattleUtility.RoundToInt( m_cModelTransform.position.z + 0.5f ); 

		var nHitMax = BODY_HIT_OFFSET_ADDRESS.Length;
		for( var i = 0; i < nHitMax; i++ ){
			var nCheckAddressX2 = nAddressX + BODY_HIT_OFFSET_ADDRESS[i].x;
			var nCheckAddressZ2 = nAddressZ + BODY_HIT_OFFSET_ADDRESS[i].y;

			if( nCheckAddressX == nCheckAddressX2 && nCheckAddressZ == nCheckAddressZ2 ){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Mirrors Update: it returns false outside the dead state and during the resurrect update,
	/// when no dead clearing runs.
	/// </summary>
	public bool IsDeadHitArea( int nCheckAddressX, int nCheckAddressZ )
	{
		if( m_cBT.m_cParam.m_eRootState != B_ComRoot.EROOT_STATE.eDEAD ){
			return false;
		}

		if( m_cBT.m_cParam.m_bResurrectUpdate ){
			return false;
		}

		var nAddressX = BattleUtility.RoundToInt( m_cModelTransform.position.x + 0.5f );
		var nAddressZ = BattleUtility.RoundToInt( m_cModelTransform.position.z + 0.5f ); 

		var nHitMax = DEAD_HIT_OFFSET_ADDRESS.Length;
		for( var i = 0; i < nHitMax; i++ ){
			var nCheckAddressX2 = nAddressX + DEAD_HIT_OFFSET_ADDRESS[i].x;
			var nCheckAddressZ2 = nAddressZ + DEAD_HIT_OFFSET_ADDRESS[i].y;

			if( nCheckAddressX == nCheckAddressX2 && nCheckAddressZ == nCheckAddressZ2 ){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Counts broken entries across all eight parts, body parts included, so the result ranges from
	/// 0 to 8.
	/// </summary>
	public int GetLegBreakCount(){
		var nCount = 0;
		for( var i = 0; i < m_aLegDatas.Length; i++ ){
			LegData cLeg = m_aLegDatas[i];
			if( cLeg.IsBreak() ){
				++nCount;
			}
		}
		return nCount;
	}

	/// <summary>
	/// The enum value indexes the name table directly, so passing eNONE would index -1 and throw.
	/// </summary>
	public void PlayAnimation( EANIM_TYPE eAnimType ){
		m_cAnimator.CrossFade( m_aAnimNames[(int)eAnimType], ANIM_FADE_TIME );
	}

	public LegData GetLegData( BossEnum.ELEG_TYPE eType ){
		return m_aLegDatas[(int)eType];
	}
	
	public Transform GetSelfTransform(){
		return m_cSelfTransform;
	}
	
	public ECHARACTER_NO GetCharaNo(){
		return m_eCharaNo;
	}
	
	/// <summary>
	/// Returns the transform cached for this slot by SetTransform. This is null when that slot's
	/// name hash was not found.
	/// </summary>
	public Transform GetNodeTransfrom( Character.ECHARA_TRANSFORM eType ){
        return m_aNodeDatas[(int)eType].m_cTra;
	}

	public TimelineEventCharaActor GetTimelineEventActor( )
    {
		return m_cTimelineEventActor;
	}

    public int GetUuID()
    {
        return m_nUuID;
    }

	public bool IsDead()
	{
		return m_nHpStock <= 0;
	}

	/// <summary>
	/// True only when both body entries are broken.
	/// </summary>
	public bool IsFaceBreak(){
		LegData cLeg = GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT );
		if( cLeg.IsBreak() == false ){
			return false;
		}
		cLeg = GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT );
		if( cLeg.IsBreak() == false ){
			return false;
		}
		return true;
	}

    public BossEnemyInfo GetBossEnemyInfo(){
		return m_cBossEnemyInfo;
	}

	public Transform GetModelTransform(){
		return m_cModelTransform;
	}

	/// <summary>
	/// Compares string.GetHashCode of each renderer's name with the hash of strName. It returns the
	/// first renderer that matches, or null when none does.
	/// </summary>
	public SkinnedMeshRenderer GetMeshRenderer( string strName )
	{
		var nHash = strName.GetHashCode();
		for( var i = 0; i < m_aMeshRenderers.Length; i++ ){
			var nRName = m_aMeshRenderers[i].name;
			if( nRName.GetHashCode() == nHash ){
				return m_aMeshRenderers[i];
			}
		}

		return null;
	}

	/// <summary>
	/// True at once when no dead impact is pending; otherwise it stays false until the stun timer
	/// latches m_bStunRelease.
	/// </summary>
	public bool IsStunRelease(){
		if( m_bIsShotWave == false ){
			return true;
		}
		return m_bStunRelease;
	}

	/// <summary>
	/// Each constant is compared with UtilHash.GetStringHash of the child names, not
	/// string.GetHashCode, so any new constant must be produced with UtilHash. A name that is not
	/// found stores null in its slot.
	/// </summary>
	void SetTransform(ref GameObject cObj){
		
		var nIndex = 0;
		var cTra = cObj.transform;
		Transform cTransform = null;
		 
		var lChildrenObjects = GameDefine.GetAllObject( cObj );
        cTransform = GetTransform(ref lChildrenObjects, 330435699);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        // The first node must exist, since both new objects are parented to it.
        GameObject cRObj = new GameObject("mn_c_body_r");
        GameObject cLObj = new GameObject("mn_c_body_l");
        cRObj.transform.SetParent(cTransform.transform);
        cLObj.transform.SetParent(cTransform.transform);

        cTransform = GetTransform(ref lChildrenObjects, 1905024146);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, -1661946714);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, -631891924);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, 1593784870);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, 1599325996);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, 55052877);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, 488281457);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, 736389070);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, 736389071);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;

        cTransform = GetTransform(ref lChildrenObjects, -1643601634);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, -549052276);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, -549052275);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;

        cTransform = GetTransform(ref lChildrenObjects, -690799573);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, -442691960);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, -442691959);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;

        cTransform = GetTransform(ref lChildrenObjects, -1638060508);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, 1491122834);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;
        cTransform = GetTransform(ref lChildrenObjects, 1491122835);
        m_aNodeDatas[nIndex++].m_cTra = cTransform;

    }

    /// <summary>
    /// Linear search over the flattened children; it returns the first transform whose UtilHash
    /// name hash matches, or null.
    /// </summary>
    Transform GetTransform(ref List<GameObject> lObjs, int nHash)
	{
		for( var i = 0; i < lObjs.Count; i++ ){
			var nRHash = UtilHash.GetStringHash(lObjs[i].name);
			if( nHash == nRHash ){
				return lObjs[i].transform;
			}
		}

		return null;
	}

	/// <summary>
	/// Uses string.GetHashCode, unlike GetTransform, so callers pass hashes made with
	/// .GetHashCode(). It returns the first match, or null.
	/// </summary>
	GameObject GetGameObject(ref List<GameObject> lObjs, int nHash){
        for (var i = 0; i < lObjs.Count; i++)
        {
            var nRHash = lObjs[i].name.GetHashCode();
            if (nHash == nRHash)
            {
                return lObjs[i];
            }
        }

        return null;
    }

    void SetLegPosition(ref GameObject cObj)
	{
		GameObject cLeftAnkle = null;
		GameObject cRightAnkle = null;

		var lChildrenObjects = GameDefine.GetAllObject( cObj );

        FixPos cUnitPos;
        cUnitPos = new FixPos();
        var cLChar = this;
        // cLeftAnkle always holds the part's bone from m_aLegObjectNames, and cRightAnkle always
        // holds the "effect_" node, whichever side is being built.
        cLeftAnkle = GetGameObject(ref lChildrenObjects, BossCharacter.m_aLegObjectNames[(int)ELEG_NODE_TYPE.eRIGHT_FRONT].GetHashCode());
        // One FixPos is reused, and Set overwrites it before each part is constructed.
        cUnitPos.Set(-0.03238f, -0.806977f);
        cRightAnkle = GetGameObject(ref lChildrenObjects, "effect_mn_r_wrist".GetHashCode());
        // Front parts get an empty lid name, plus a push hash and a tail hash taken from their
        // attack states.
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eRIGHT_FRONT] = new LegData(cLeftAnkle, cLChar, ref m_cAnimator, cUnitPos, cRightAnkle, m_aAnimNames[(int)EANIM_TYPE.eRIGHT_FRONT_SHUTTER_OPEN], m_aAnimNames[(int)EANIM_TYPE.eRIGHT_FRONT_SHUTTER_CLOSE], BossEnum.ELEG_TYPE.eRIGHT_FRONT, "");
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eRIGHT_FRONT].SetPushHash(Animator.StringToHash(m_aAnimNames[(int)EANIM_TYPE.eRIGHT_FRONT_PANCH]));
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eRIGHT_FRONT].SetTailHash(Animator.StringToHash(m_aAnimNames[(int)EANIM_TYPE.eRIGHT_FRONT_TAIL]));

        // Both back entries on a side are built on the same bone. They differ in unit offset (-0.5
        // or 0.5), effect node, shutter animations and lid name, and they share one push hash.
        cLeftAnkle = GetGameObject(ref lChildrenObjects, BossCharacter.m_aLegObjectNames[(int)ELEG_NODE_TYPE.eRIGHT_BACK].GetHashCode());
        cUnitPos.Set(-0.5f, -0.802719f);
        cRightAnkle = GetGameObject(ref lChildrenObjects, "effect_mn_r_ankle_right".GetHashCode());
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT] = new LegData(cLeftAnkle, cLChar, ref m_cAnimator, cUnitPos, cRightAnkle, m_aAnimNames[(int)EANIM_TYPE.eRIGHT_BACK_RIGHT_SHUTTER_OPEN], m_aAnimNames[(int)EANIM_TYPE.eRIGHT_BACK_RIGHT_SHUTTER_CLOSE], BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT, "mn_r_lid_b_02");
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT].SetPushHash(Animator.StringToHash(m_aAnimNames[(int)EANIM_TYPE.eRIGHT_BACK_PANCH]));
        cUnitPos.Set(0.5f, -0.802719f);
        cRightAnkle = GetGameObject(ref lChildrenObjects, "effect_mn_r_ankle_left".GetHashCode());
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT] = new LegData(cLeftAnkle, cLChar, ref m_cAnimator, cUnitPos, cRightAnkle, m_aAnimNames[(int)EANIM_TYPE.eRIGHT_BACK_LEFT_SHUTTER_OPEN], m_aAnimNames[(int)EANIM_TYPE.eRIGHT_BACK_LEFT_SHUTTER_CLOSE], BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT, "mn_r_lid_b_01");
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT].SetPushHash(Animator.StringToHash(m_aAnimNames[(int)EANIM_TYPE.eRIGHT_BACK_PANCH]));

        cLeftAnkle = GetGameObject(ref lChildrenObjects, BossCharacter.m_aLegObjectNames[(int)ELEG_NODE_TYPE.eLEFT_FRONT].GetHashCode());
        cUnitPos.Set(0.03238f, -0.806977f);
        cRightAnkle = GetGameObject(ref lChildrenObjects, "effect_mn_l_wrist".GetHashCode());
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eLEFT_FRONT] = new LegData(cLeftAnkle, cLChar, ref m_cAnimator, cUnitPos, cRightAnkle, m_aAnimNames[(int)EANIM_TYPE.eLEFT_FRONT_SHUTTER_OPEN], m_aAnimNames[(int)EANIM_TYPE.eLEFT_FRONT_SHUTTER_CLOSE], BossEnum.ELEG_TYPE.eLEFT_FRONT, "");
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eLEFT_FRONT].SetPushHash(Animator.StringToHash(m_aAnimNames[(int)EANIM_TYPE.eLEFT_FRONT_PANCH]));
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eLEFT_FRONT].SetTailHash(Animator.StringToHash(m_aAnimNames[(int)EANIM_TYPE.eLEFT_FRONT_TAIL]));

        cLeftAnkle = GetGameObject(ref lChildrenObjects, BossCharacter.m_aLegObjectNames[(int)ELEG_NODE_TYPE.eLEFT_BACK].GetHashCode());
        cUnitPos.Set(-0.5f, -0.802719f);
        cRightAnkle = GetGameObject(ref lChildrenObjects, "effect_mn_l_ankle_right".GetHashCode());
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT] = new LegData(cLeftAnkle, cLChar, ref m_cAnimator, cUnitPos, cRightAnkle, m_aAnimNames[(int)EANIM_TYPE.eLEFT_BACK_RIGHT_SHUTTER_OPEN], m_aAnimNames[(int)EANIM_TYPE.eLEFT_BACK_RIGHT_SHUTTER_CLOSE], BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT, "mn_l_lid_b_01");
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT].SetPushHash(Animator.StringToHash(m_aAnimNames[(int)EANIM_TYPE.eLEFT_BACK_PANCH]));
        cUnitPos.Set(0.5f, -0.802719f);
        cRightAnkle = GetGameObject(ref lChildrenObjects, "effect_mn_l_ankle_left".GetHashCode());
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT] = new LegData(cLeftAnkle, cLChar, ref m_cAnimator, cUnitPos, cRightAnkle, m_aAnimNames[(int)EANIM_TYPE.eLEFT_BACK_LEFT_SHUTTER_OPEN], m_aAnimNames[(int)EANIM_TYPE.eLEFT_BACK_LEFT_SHUTTER_CLOSE], BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT, "mn_l_lid_b_02");
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT].SetPushHash(Animator.StringToHash(m_aAnimNames[(int)EANIM_TYPE.eLEFT_BACK_PANCH]));

        cLeftAnkle = GetGameObject(ref lChildrenObjects, BossCharacter.m_aLegObjectNames[(int)ELEG_NODE_TYPE.eBODY_RIGHT].GetHashCode());
        cUnitPos.Set(-0.491574f, -0.5f);
        cRightAnkle = GetGameObject(ref lChildrenObjects, "effect_mn_c_head_right".GetHashCode());
        // The body entries are initialized in place rather than replaced, and both use the same
        // open and close states.
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eBODY_RIGHT].InitializeBody(cLeftAnkle, cLChar, ref m_cAnimator, cUnitPos, cRightAnkle, m_aAnimNames[(int)EANIM_TYPE.eBODY_OPEN], m_aAnimNames[(int)EANIM_TYPE.eBODY_CLOSE], BossEnum.ELEG_TYPE.eBODY_RIGHT, "");
        cLeftAnkle = GetGameObject(ref lChildrenObjects, BossCharacter.m_aLegObjectNames[(int)ELEG_NODE_TYPE.eBODY_LEFT].GetHashCode());
        cUnitPos.Set(0.508426f, -0.5f);
        cRightAnkle = GetGameObject(ref lChildrenObjects, "effect_mn_c_head_left".GetHashCode());
        m_aLegDatas[(int)BossEnum.ELEG_TYPE.eBODY_LEFT].InitializeBody(cLeftAnkle, cLChar, ref m_cAnimator, cUnitPos, cRightAnkle, m_aAnimNames[(int)EANIM_TYPE.eBODY_OPEN], m_aAnimNames[(int)EANIM_TYPE.eBODY_CLOSE], BossEnum.ELEG_TYPE.eBODY_LEFT, "");

        // Every part computes its tile address here, so m_cAddress is valid before the first hit
        // check.
        for ( int i = 0; i < m_aLegDatas.Length; i++ ){
			m_aLegDatas[i].UpdateAddress();
		}
	}

    /// <summary>
    /// True only when no part is playing, no priority is active, and layer 0's current state
    /// carries the idle tag.
    /// </summary>
    public bool IsNextBehavior()
    {
        for (var i = 0; i < m_aLegDatas.Length; i++)
        {
            if (m_aLegDatas[i].IsPlaying())
            {
                return false;
            }
        }

        // Any priority other than eNOT_SET or eNONE means an action is still in progress.
        if (m_cBT.m_cParam.m_eCurrentPriority != BossAI.EPRIORITY.eNOT_SET &&
            m_cBT.m_cParam.m_eCurrentPriority != BossAI.EPRIORITY.eNONE)
        {
            return false;
        }

        if (m_cAnimator.GetCurrentAnimatorStateInfo(0).tagHash == BossUtil.GetAnimTagHash(BossUtil.EANIM_TAG.eIDLE))
        {
            return true;
        }

        return false;
    }

	// パネルヒット動作開始
	public void ChangeMoveFlag(){
		// With eNONE nothing changes. For a push by a back-right entry, the partner back-left
		// entry on the same bone is toggled too, and then the attacking entry itself.
		var eAttackType = m_cBT.m_cParam.m_eAttackLegType;
		if( eAttackType != BossEnum.ELEG_TYPE.eNONE )
		{
			if( m_cBT.m_cParam.m_eCurrentPriority == BossAI.EPRIORITY.eATTACK_PUSH ){
				if( eAttackType == BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT ){
					m_aLegDatas[(int)BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT].ChangeMoveFlag();
				} else if( eAttackType == BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT ){
					m_aLegDatas[(int)BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT].ChangeMoveFlag();
				}
			}
			m_aLegDatas[(int)eAttackType].ChangeMoveFlag();
		}
	}

	public B_ComRoot.EROOT_STATE GetCurrentBehaviour(){
		return m_cBT.m_cParam.m_eRootState;
	}

	public void StopTileEffect()
	{
		// Clears flashes only on tiles whose current request is eBOSS, leaving other requesters'
		// flashes alone.
		var nW = TileManager.s_TileNum_X;
		var nH = TileManager.s_TileNum_Z;
		for( int x = 0; x < nW; x++ ){
			for( int z = 0; z < nH; z++ ){
				FieldAddress cAddress = new FieldAddress( x,z );
				TileObject cTile = TileManager.GetTileObject( x, z );
				if( cTile.GetCurrentEffectRequestID() == TileObject.EREQUEST_ID.eBOSS ){
					cTile.StopFlashEffect( TileObject.EREQUEST_ID.eBOSS );
				}
			}
		}
	}

	//==============================================================
	//壊された時の修復エフェクト
	//==============================================================
	
	enum EEFFECT_SEQ : int{
		eNONE = -1,
		eINTERVAL,
		ePLAY,
		eSTOP,
	}

	/// <summary>
	/// The first frame after ChangeSequence only marks the sequence as initialized. Later frames
	/// add GlobalParam.s_DeltaTime until 1 second has passed, about 60 frames at 60 fps, then play
	/// the effect and return to eNONE.
	/// </summary>
	private void UpdateEffectPlay(){
		if( m_eEffectState.GetSequenceInit() == false ){
			m_eEffectState.SetSequenceInit( true );
			return;
		}

		m_fDeltaTime += GlobalParam.s_DeltaTime;
		if( m_fDeltaTime >= 1.0f ){
			PlayRepairEffect();
			m_fDeltaTime = 0.0f;
            m_eEffectState.ChangeSequence( EEFFECT_SEQ.eNONE );
        }
	}

	/// <summary>
	/// Same one-second delay as the play sequence, ending with StopRepairEffect.
	/// </summary>
	private void UpdateEffectStop(){
		if( m_eEffectState.GetSequenceInit() == false ){
			m_eEffectState.SetSequenceInit( true );
			return;
		}

		m_fDeltaTime += GlobalParam.s_DeltaTime;
		if( m_fDeltaTime >= 1.0f ){
			StopRepairEffect();
			m_fDeltaTime = 0.0f;
            m_eEffectState.ChangeSequence( EEFFECT_SEQ.eNONE );
        }
	}

	/// <summary>
	/// The repair effect appears about one second after this call.
	/// </summary>
	public void SetStartRepairEffect(){
		m_eEffectState.ChangeSequence( EEFFECT_SEQ.ePLAY );
	}
	
	/// <summary>
	/// Switching before the play sequence fires keeps the time already counted in m_fDeltaTime.
	/// </summary>
	public void SetStopRepairEffect(){
		m_eEffectState.ChangeSequence( EEFFECT_SEQ.eSTOP );
	}

	private void PlayRepairEffect(){

		// The effect follows the root node, 3 units above it.
		Vector3 vOffset = GlobalParam.vZero;
		vOffset.y = 3.0f;
		Transform cTransform = GetNodeTransfrom( Character.ECHARA_TRANSFORM.eROOT );
		m_nRepairID = EffectManager.PlayEffect(Effect.EEFFECTID.eID_REPAIR_02, ref cTransform, ref vOffset, true, true);
	}
	
	private void StopRepairEffect(){
		EffectManager.StopEffect( ref m_nRepairID );
	}
	
	// === ジャンプ攻撃 ===

	public void StartJumpAttackTileFlash(){
		// Requests a red flash on every tile of the jump zone under the eBOSS request ID.
		// StopJumpAttackTileFlash and StopTileEffect both clear it.
		for( var x = CHECK_JUMP_ATTACK_ADDRESS.x; x < TileManager.s_TileNum_X; x++ ){
			for( var z = CHECK_JUMP_ATTACK_ADDRESS.y; z < TileManager.s_TileNum_Z; z++ ){
				FieldAddress cAddress = new FieldAddress( x,z );
				TileManager.PlayTileEffect( TileObject.EREQUEST_ID.eBOSS, ref cAddress, ref GlobalParam.cColorRed, true, false );
			}
		}
	}

	public void StopJumpAttackTileFlash(){
		// Clears the same rectangle that StartJumpAttackTileFlash lit.
		for( var x = CHECK_JUMP_ATTACK_ADDRESS.x; x < TileManager.s_TileNum_X; x++ ){
			for( var z = CHECK_JUMP_ATTACK_ADDRESS.y; z < TileManager.s_TileNum_Z; z++ ){
				FieldAddress cAddress = new FieldAddress( x,z );
				TileManager.StopTileEffect( TileObject.EREQUEST_ID.eBOSS, ref cAddress );
			}
		}
	}

	// モーションの開始を実行するのはbt
	public void PlayJumpAttackAnimation()
	{
		m_cAnimator.CrossFade( m_aAnimNames[(int)EANIM_TYPE.eJUMP_ATTACK], ANIM_FADE_TIME );
	}

	//フィールドに落ちている岩を破壊
	public void OnJumpAttackEvent()
	{
		// プレイヤー殺す
		for( var x = CHECK_JUMP_ATTACK_ADDRESS.x; x < TileManager.s_TileNum_X; x++ ){
			for( var z = CHECK_JUMP_ATTACK_ADDRESS.y; z < TileManager.s_TileNum_Z; z++ ){
				// A player in the zone dies only if alive, not dead, not invincible, not in cube
				// hit stop and not adsorbed to a moving cube.
				List<Character> lChaos = PlayerManager.GetCharacter( x, z );
				for( var i = 0; i < lChaos.Count; i++ ){
					if( lChaos[i].m_bIsAliveFlag == false ){
						continue;
					}
					if( lChaos[i].IsDead() ){
						continue;
					}
					if( lChaos[i].m_bInvincibleFlag ){
						continue;
					}
					if( lChaos[i].IsCubeHitStopPlaying() ){
						continue;
					}
					if( lChaos[i].IsMovingCubeAdsorb() ){
						continue;
					}
					lChaos[i].DeathFunc();
				}

				// Alive cubes in the zone are destroyed with true, unlike the false used by the
				// moving-cube checks.
				var lCubes = TileManager.GetNormalCubes( x, z );
				for( var i = 0; i < lCubes.Count; i++ ){
					if( lCubes[i].m_bIsAliveFlag ){

                        if (lCubes[i].GetCreateCubeID() == ECUBE_ID.eID_SPECIAL_ENDURANCE)
                        {
                            MyBlock block = lCubes[i] as MyBlock;
                            block.SetForceDestroy();
                        }

                        lCubes[i].DestroyCube(true);
					}
				}
			}
		}

		// エネミー生成
		if( UnityEngine.Random.Range( 0, 100 ) < m_cBossEnemyInfo.enemy_fall_rate )
		{
			var nPlayerCount = PlayerManager.GetPlayerCount();
			// The fall count is indexed by player count minus one, like hp.
			var nMax = m_cBossEnemyInfo.enemy_fall_count[nPlayerCount-1];
			TileManager.StartFallEnemy( nMax );
		}

		// ゲリラ攻撃
		var nMaxFallCubes = m_cBossEnemyInfo.guerrilla_fall_block_count;
		var nMinInterval = m_cBossEnemyInfo.guerrilla_fall_block_min_count;
		var nMaxInterval = m_cBossEnemyInfo.guerrilla_fall_block_max_count;
		var fMinInterval = m_cBossEnemyInfo.guerrilla_fall_interval_min_time;
		var fMaxInterval = m_cBossEnemyInfo.guerrilla_fall_interval_max_time;
		// The boss info values are passed through unchanged as the block count, the block count
		// range and the time interval range.
		TileManager.StartGuerrillaFallCube( nMaxFallCubes, nMinInterval, nMaxInterval, fMinInterval, fMaxInterval );

		// The camera animation starts immediately, in PlayNow mode.
		var cPlayerNo = "cammt_earthquake_02";
		CameraManager.PlayAnimation( ref cPlayerNo, QueueMode.PlayNow );

	}

	//==============================================================
	//スタン時のダメージ
	//==============================================================

	public void StartStun(){
		// Boss tile flashes, such as the jump warning, are cleared before the stun animation
		// starts.
		StopTileEffect();
		m_cAnimator.CrossFade( m_aAnimNames[(int)EANIM_TYPE.eSTUN_START], ANIM_FADE_TIME );
	}

	public void PlayMarkEffect(){
		// A broken body part gets the attack marker and an intact one is opened. Both front parts
		// always get the stun marker at the fixed offsets.
		if( GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT ).IsBreak() ){
			GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT ).PlayAttackMakerEffect();
		} else {
			GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT ).Open();
		}

		if( GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).IsBreak() ){
			GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).PlayAttackMakerEffect();
		} else {
			GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).Open();
		}

        Vector3 vPosR = RIGHT_EFFECT_POS;
		Vector3 vPosL = LEFT_EFFECT_POS;

		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_FRONT ).PlayAttackMakerEffect_StunVer( ref vPosR );
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_FRONT ).PlayAttackMakerEffect_StunVer( ref vPosL );
	}

	public void StopStun()
	{
		// All eight parts are restored. HP stock is left as the stun hits left it, and the low-HP
		// smoke is stopped.
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_FRONT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_FRONT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).Resurrect();

		m_cAnimator.CrossFade( m_aAnimNames[(int)EANIM_TYPE.eSTUN_END], ANIM_FADE_TIME );

		EffectManager.StopEffect( ref m_nBodyDamageEffectHandle );
	}

    //==============================================================
    //爆発・衝撃波全ブロック破壊
    //==============================================================
    public void OnDeadImpactAttack()
    {
        // << 周りのブロックを爆破
        List<NormalCube> cCubes = TileManager.GetNormalCubes();
        // The loop walks a snapshot array, so it does not depend on the returned list while cubes
        // are being destroyed.
        var cCubeArray = new NormalCube[cCubes.Count];
        cCubes.CopyTo(cCubeArray);
        for (int i = 0; i < cCubeArray.Length; i++)
        {
            NormalCube cCube = cCubeArray[i];

            if (cCube.GetCreateCubeID() == ECUBE_ID.eID_SPECIAL_ENDURANCE)
            {
                MyBlock block = cCube as MyBlock;
                block.SetForceDestroy();
            }

            cCube.DestroyCube(true);
        }

        // Players with an empty slot or already dead are skipped. Invincibility is ended before
        // the push.
        PlayerManager.PlayerCharacterData[] cChild = PlayerManager.GetCharacters();
        for (int i = 0; i < cChild.Length; i++)
        {
            if (cChild[i].m_bNullCharacter)
            {
                continue;
            }
            if (cChild[i].m_cCharacter.IsDead())
            {
                continue;
            }
            if (cChild[i].m_cCharacter.m_bInvincibleFlag)
            {
                cChild[i].m_cCharacter.FinishInvincible();
            }
            // This is overwritten for each qualifying player, so the last one in the array sets
            // the stun duration.
            m_fStunTime = cChild[i].m_cCharacter.m_cInfo.stan_time;

            var cAddress = cChild[i].m_cCharacter.m_cAddress;
            cChild[i].m_cCharacter.StartCollisionToMovedBoss();
            // Pushes the player 15 toward eBOTTOM, with the boss's instance ID as the pusher.
            cChild[i].m_cCharacter.m_cObjectMoveAction._Test_PushCharaToObject(15, EMOVE_DIRECTION.eBOTTOM, GetUuID(), ref cAddress);
        }

        EnemyManager.EnemyCharacterData[] cEnemyChild = EnemyManager.GetCharacters();
        for (int i = 0; i < cEnemyChild.Length; i++)
        {
            if (cEnemyChild[i].m_bNullCharacter)
                continue;
            if (cEnemyChild[i].m_cCharacter.IsDead())
                continue;
            // Both bosses are excluded. Every other living enemy is set to 1 HP and then killed.
            if (cEnemyChild[i].m_ePlayerNo == ECHARACTER_NO.eBIG_BOSS)
                continue;
            if (cEnemyChild[i].m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
                continue;
            cEnemyChild[i].m_cCharacter.SetPlayerHpStock(1);
            cEnemyChild[i].m_cCharacter.DeathFunc();
        }

        TileManager.StopFallCube(true);
        TileManager.DestroyStatusUpItem();
        // Starts the stun timer checked in Update. The elapsed time is not reset here;
        // StartResurrect resets it.
        m_bIsShotWave = true;
    }

	//==============================================================
	//死んだ時
	//==============================================================

	public void StartDead()
	{
		// Clears boss tile flashes and stops the markers on the four parts that PlayMarkEffect
		// marks.
		StopTileEffect();

		GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT ).StopAttackMakerEffect();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).StopAttackMakerEffect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_FRONT ).StopAttackMakerEffect();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_FRONT ).StopAttackMakerEffect();

		m_cAnimator.CrossFade( m_aAnimNames[(int)EANIM_TYPE.eDEAD], ANIM_FADE_TIME );
	}

	public void StartResurrect(){
		// Refills HP and restores all parts, then resets the dead-impact state so IsStunRelease
		// returns true again until the next impact.
		m_nHpStock = m_nMaxHpStock;

		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_FRONT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_FRONT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT ).Resurrect();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).Resurrect();

		m_cAnimator.CrossFade( m_aAnimNames[(int)EANIM_TYPE.eRESURRECT], ANIM_FADE_TIME );

		EffectManager.StopEffect( ref m_nBodyDamageEffectHandle );

		m_bIsShotWave = false;
		m_bStunRelease = false;
		m_fStunDeltaTime = 0.0f;
	}

    public void StartIdle()
    {
        m_cAnimator.CrossFade( m_aAnimNames[(int)EANIM_TYPE.eIDLE], ANIM_FADE_TIME ); 
    }

    public void StopIdle()
    {
    }

	public void OnFinishBattle()
	{
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT ).OnFinishBattle();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT ).OnFinishBattle();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT ).OnFinishBattle();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT ).OnFinishBattle();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_FRONT ).OnFinishBattle();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_FRONT ).OnFinishBattle();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT ).OnFinishBattle();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).OnFinishBattle();

		EffectManager.StopEffect( ref m_nBodyDamageEffectHandle );
		// Sets the tree's root state to eNONE, and stops every part and the smoke first.
		m_cBT.m_cParam.m_eRootState = B_ComRoot.EROOT_STATE.eNONE;
	}

	public void OnStartMissionVictoryEvent(){
		// Drops the model half a unit, starts damage effects on all parts and adds root smoke.
		GetModelTransform().localPosition = new Vector3( 0,-0.5f,0 );
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT ).PlayDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT ).PlayDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT ).PlayDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT ).PlayDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_FRONT ).PlayDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_FRONT ).PlayDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT ).PlayDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).PlayDamageEffect();
		var cTra = GetNodeTransfrom( Character.ECHARA_TRANSFORM.eROOT ); 
		Vector3 vOffset = GlobalParam.vZero;
		m_nBodyDamageEffectHandle = EffectManager.PlayEffect( Effect.EEFFECTID.eID_DMG_SMOKE_01, ref cTra, ref vOffset, true, true );
	}

	public void OnStartMissionLaseEvent(){
		// Places the boss at local (5, 0, 5) offset by RESULT_MAP_POS and turned 90 degrees about
		// y, and moves the whole hierarchy to layer 18.
		GetSelfTransform().localPosition = new Vector3 (5, 0, 5);
		GetSelfTransform().localPosition += BattleResultManager.RESULT_MAP_POS;
		GetSelfTransform().localEulerAngles = new Vector3 (0, 90, 0);
		GameObjectUtil.SetLayer( this.gameObject, 18, true );

		// Play jumps to the state with no cross-fade, unlike every other animation call here.
		m_cAnimator.Play ("Idle");

		GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).ChangePanelEnable( LegData.EPANEL_STATE.eNORMAL );

		GetModelTransform().localPosition = new Vector3( 0,-0.5f,0 );

		// Close(true) is called on every part except eBODY_LEFT.
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT ).Close( true );
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT ).Close( true );
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT ).Close( true );
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT ).Close( true );
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_FRONT ).Close( true );
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_FRONT ).Close( true );
		GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).Close( true );


		var cTra = GetNodeTransfrom( Character.ECHARA_TRANSFORM.eROOT ); 
		Vector3 vOffset = GlobalParam.vZero;
		m_nBodyDamageEffectHandle = EffectManager.PlayEffect( Effect.EEFFECTID.eID_DMG_SMOKE_01, ref cTra, ref vOffset, true, true );
	}

	public void OnStartPlayerVictoryCutin(){
		// Stops every damage effect and the smoke started by either victory event.
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT ).StopDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT ).StopDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT ).StopDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT ).StopDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eRIGHT_FRONT ).StopDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eLEFT_FRONT ).StopDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_LEFT ).StopDamageEffect();
		GetLegData( BossEnum.ELEG_TYPE.eBODY_RIGHT ).StopDamageEffect();
		EffectManager.StopEffect( ref m_nBodyDamageEffectHandle );
	}

	public void OnEndBattleScene(){
		// Runs the same cleanup as OnFinishBattle.
		OnFinishBattle();
	}

} // BossCharacter
