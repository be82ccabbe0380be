/*
 * Sets up an enemy character from database records and handles its defeat. SetParam is the entry
 * point. It fixes the slot and enemy type, loads the EnemyInfo record for the current game mode,
 * builds one model per level, applies the finish model and attaches the crown. SetDataParam must
 * run before CreateEnemyModel, because the model setup reads m_fMaxAxis from the loaded record.
 * The Calc overrides turn the record's percentage-style values into attack and speed using the
 * ranges in CharaParamDefine. DeathFunc is guarded by m_bIsAliveFlag, so the defeat sequence runs
 * once per life.
 */
using UnityEngine;

public class EnemyCharacter : NPC_Character
{
public SelroZa.EnemyInfo m_cEnemyInfo;
public EnemyManager.EEMENY_TYPE m_eType = EnemyManager.EEMENY_TYPE.eNONE;

//----------------------------------------
public void SetEnemyType( EnemyManager.EEMENY_TYPE eType )
{
m_eType = eType;
}
	//----------------------------------------
	//		パラメータセット設定 (Valueはデータベースから読み込む)
	//----------------------------------------
public virtual void SetDataParam( Chara.ECHARACTER_ID eID , int nIndex )
{
if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION )
{
// Missions read enemy types for slots 0 to 4 only. A higher slot returns before any parameter is
// applied.
if ( nIndex >= 5 )
{
return;
}

// The slot index selects the hash from the current mission's enemy_type list.
m_cEnemyInfo = DatabaseFile.GetDatabaseInfoForHash<SelroZa.EnemyInfo>( DatabaseManager.s_Enemy.data , MissionManager.GetCurrentMissionInfo().enemy_type[ nIndex ] );
}
else if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE )
{
// Rush mode uses the record with ID 1 whatever the slot. In any other game mode m_cEnemyInfo is
// not assigned here.
m_cEnemyInfo = DatabaseFile.GetDatabaseInfoForID<SelroZa.EnemyInfo>( DatabaseManager.s_Enemy.data , 1 );
}

// HP stock is loaded only in survival and boss battles, the same modes in which DeathFunc
// decrements it.
if ( BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL ||
BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS)
{
m_nHpStockCount = m_cEnemyInfo.init_hpstock;	// hpストック
}

m_fMoveTime = m_cEnemyInfo.push_object_speed;	// ジャンクオブジェクトの移動速度
m_fMaxAxis = m_cEnemyInfo.max_axis;				// 攻撃感度

// Three charge stages are copied, each with its own wait time and added push power.
for ( int i = 0 ; i < 3 ; i++ )
{
m_cChargeParam[ i ].m_fNextChargeTime = m_cEnemyInfo.charge_time[ i ];	// チャージ時間
m_cChargeParam[ i ].m_nAddPushPower = m_cEnemyInfo.charge_attack[ i ];	// 加算される攻撃力
}
m_cStatus.SetLevelParam(
m_cEnemyInfo.max_attack_cube,					// レベルの最大値
m_cEnemyInfo.levelup_junk_count,				// レベルアップに必要なジャンク数
m_cEnemyInfo.junk_reduction_rate );				// ロスト率
m_cJunk_Around.radius = m_cEnemyInfo.junk_collection_radius;
m_fDefaultJunkAroundRadius	= m_cEnemyInfo.junk_collection_radius;

//	ゲームパラメータで決定するパラメータ
CalcRate();

SetCubeID( ( Stage.ECUBE_ID )m_cEnemyInfo.cube_type );

for ( int i = 0 ; i < m_cActions.Length ; i++ )
{
if ( m_cActions[ i ] != null )
{
m_cActions[ i ].SetParam( this );
}
}
for ( int i = 0 ; i < m_cInputActions.Length ; i++ )
{
if ( m_cInputActions[ i ] != null )
{
m_cInputActions[ i ].SetParam( this );
}
}
// The response box is fetched only for a typed enemy. eNONE keeps whatever box is already set.
if ( m_eType != EnemyManager.EEMENY_TYPE.eNONE )
{
m_cResponseBoxController = EnemyManager.GetResponseBox( m_eType );
}

m_cObjectMoveAction.SetParam( this );
}
//----------------------------------------
//		初期化設定
//----------------------------------------
public void SetParam( ECHARACTER_NO eNo , Chara.ECHARACTER_ID eID , int nIndex , EnemyManager.EnemyGameParam cEnemyParam )
{
m_ePlayerID = Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_SWEEPPROTO;
m_eSkinID = cEnemyParam.m_eSkinID;
SetPlayerNo( GamepadInput.GamePad.Index.Undefine , eNo , true );
// The slot index is cast directly to the enemy type, so slot 2 becomes enemy type value 2.
SetEnemyType( (EnemyManager.EEMENY_TYPE)nIndex );
SetDataParam( eID , nIndex );
CreateEnemyModel( Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_SWEEPPROTO , m_eSkinID , ( EnemyManager.EEMENY_TYPE )nIndex );

SetFinalModel();

SetIsEnemyFlag( true );

OnCreateCharacter();
}
protected override void CalcCharaAttack()
{
int nMax = CharaParamDefine.s_MaxCharaAttack;
int nMin = CharaParamDefine.s_MinCharaAttack;
int nBaseAttack = nMax - nMin;

// fUP is one percent of the range. For example, with a range of 50, fUP is 0.5, and an
// attack_character of 37 gives 18.5, which Ceil rounds up to 19. The minimum is not added back.
float fUP = nBaseAttack * 0.01f;

float fMOVE = Mathf.Ceil( m_cEnemyInfo.attack_character * fUP );

m_cStatus.m_cCurrentLevelParam.m_nCharaPushPower = (int)fMOVE;
}
protected override void CalcCharaSpeed()
{
float nMax = CharaParamDefine.s_MaxSpeed;
float nMin = CharaParamDefine.s_MinSpeed;
float nBaseSpeed = nMax - nMin;

//もしも1アップしたら,1%の速度上昇をしたい
float fUP = nBaseSpeed * 0.01f;

//移動速度をパラメータ化
float fMOVE = m_cEnemyInfo.move_speed;

// Speed is not rounded. With a range of 4 and a move_speed of 50, 50 * 0.04 gives a velocity of
// 2.0.
float fValue = fMOVE * fUP;

m_fVel = fValue;
}
protected override void CalcCubeAttack()
{
int nMax = CharaParamDefine.s_MaxCubeAttack;
int nMin = CharaParamDefine.s_MinCubeAttack;
int nBaseAttack = nMax - nMin;

float fUP = nBaseAttack * 0.01f;

float fMOVE = m_cEnemyInfo.attack_cube;

// This follows the same rule as character attack. With a range of 100 and an attack_cube of 12.3,
// the value is 12.3, rounded up to 13.
float nValue = Mathf.Ceil(fMOVE * fUP );

m_cStatus.m_cCurrentLevelParam.m_nCubePushPower = (int)nValue;
}
	//----------------------------------------
	//		コブットがブロックに入ってた時にフィニッシュモデルを変更する処理
	//----------------------------------------
	private void SetFinalModel()
	{
		// When a block ID is set and it is not cube 001, the enemy is forced to level 3. The level
		// 3 model is then shown in place of the active one, and the crown and animator are moved
		// to it.
		if ( m_eCreateBlockID != Stage.ECUBE_ID.eID_CUBE_001 &&
			 m_eCreateBlockID != 0 )
		{
			m_cStatus.m_eCurrentLevel = Chara_Status.ELEVEL.eLEVEL_3;
			GetActiveModel().SetActive( false );
			m_aModelData[(int)m_cStatus.m_eCurrentLevel].m_cSelf.SetActive(true);
			UpdateCrownParent();
			SetAnimator();
		}
	}
public void	CreateEnemyModel( Chara.EPLAYER_CHARACTER_ID eID , Chara.ECHARACTER_SKIN_ID eSkinID , EnemyManager.EEMENY_TYPE eType )
{
SelroZa.PlayerCharacterInfo info = EnemyManager.GetPlayerCharacterInfo( eID );

// One model is built for each entry in info.characters, and the entry index is used as the level.
int nLen = info.characters.Length;
m_aMotionEventControllerList = new MotionEventController[ nLen ];

for ( int i = 0 ; i < nLen ; i++ )
{
Chara_Status.ELEVEL eLEVEL = (Chara_Status.ELEVEL)i;

GameObject cObject = EnemyManager.GetCharacterModel( eID , eLEVEL );

GameObject cModelObject = GameObject.Instantiate( cObject , m_cModelList.transform );
GameObjectUtil.SetLayer( cModelObject , 9 , true );

Renderer cRenderer = cModelObject.GetComponentInChildren<Renderer>();
if ( cRenderer != null )
{
// Each level gets the skin material that matches its own level.
cRenderer.material =  CharacterSkinManager.GetCharacterSkinMaterial( eSkinID , (Chara_Status.ELEVEL)i );
}

if ( cModelObject != null )
{
m_aModelData[ i ] = new Character.ModelData( this , ref cModelObject , i );
SetTransform( i , ref cModelObject );
AnimRootPosition cRootPosition = cModelObject.GetComponent( typeof( AnimRootPosition ) ) as AnimRootPosition;
m_aMotionEventControllerList[ i ] = cModelObject.AddComponent<MotionEventController>();
m_aMotionEventControllerList[ i ].Setup( this );
SelroZa.CharacterInfo cCharInfo = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharacterInfo>( DatabaseManager.s_cCharacter.data, info.characters[ i ] );
cRootPosition.SetParam( this , m_fVel , m_fMaxAxis );
// Only the level 0 model starts visible. The others are switched on later when the level changes.
if ( i != 0 )
{
cModelObject.SetActive( false );
}
}
}
InitAnimator();
m_cAnimationCallback = GetComponentInChildren<Chara_Animation>();
}
//----------------------------------------
//		生成時の処理
//----------------------------------------
public override void OnCreateCharacter()
{
Transform cTrans = GetTransform( Character.ECHARA_TRANSFORM.eHEAD );
m_cCrownTrans = ObjectPoolManager.Instatiate_FromObjectPool( EOBJECT_TYPE.eCROWN , cTrans).transform;
GameObjectUtil.SetLayer( m_cCrownTrans.gameObject , this.gameObject.layer , true );
UpdateCrownParent();
// The crown is parked at the disabled position until it is needed.
m_cCrownTrans.localPosition = GlobalParam.s_vDisablePos3;

int nJunkPoint = m_cEnemyInfo.init_junk_point;

m_cStatus.SetDefaultJunkPoint(nJunkPoint );

ResetConstraints();
}
public override void	SetPlayerNo( GamepadInput.GamePad.Index eIndex , ECHARACTER_NO ePlayerNo , bool IsNPC )
{
m_ePlayerNo = ePlayerNo;
m_cInputBehabior.SetPlayerNo( eIndex , IsNPC );
m_cInputActions[ 4 ].SetParam( this );
// An NPC slot leaves m_bPlayer false.
m_bPlayer = !IsNPC;
}


public override void DeathFunc()
{
// This guard makes repeat calls do nothing until the character is alive again.
if ( !m_bIsAliveFlag )
{
return;
}

ClampFieldOutPosition();
PlayRandomVoice();

// Making the body kinematic and disabling its collider stops physics pushing the dead body.
m_cRigidBody.isKinematic = true;
m_cCollider.enabled = false;

m_bIsAliveFlag = false;

LoseJunkFunc();

if ( m_cAnimator != null )
{
m_cAnimator.SetBool("IsDeath", true);
m_eState = ECHARA_ANIM_TYPE.eDEATH;
}
else
{
m_eState = ECHARA_ANIM_TYPE.eDEATH;
// アニメータが生成されていない場合、
// 強制的にステートマシンを更新
CheckState();
}

Transform cEffectTrans = transform;
Vector3 vEffectPos = GlobalParam.vZero;
EffectManager.PlayEffect( Effect.EEFFECTID.eID_BREAK_DOLL, ref cEffectTrans , ref vEffectPos , true , true );



if(BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL ||
	BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS)
{
// If the check passes, a last-hit stop begins. Otherwise the camera shakes, unless a last-hit stop
// is already running.
if(BattleManager.CheckSurvivalLastHitStop( this ) )
{
BattleManager.StartSurvivalLastHitStop( this );
}
else
{
// 最後じゃなければシェイク!
if ( BattleManager.IsSurvivalLastHitStop() == false )
{
CameraManager.PlayBattleCameraShake();
}
}

m_nHpStockCount--;
// The stock is decremented first, and the death action starts only when IsNotHpStock returns
// false.
if( !IsNotHpStock() )	// 撃破する度に死亡行動
{
m_cActions[ 1 ].Start( this );
}
}
else
{
// In other modes every defeat starts the death action and shakes the camera.
m_cActions[ 1 ].Start( this );
CameraManager.PlayBattleCameraShake();
}
m_cActions[ 0 ].Finish( this );
m_cInputActions[ 4 ].Finish( this );
m_cInputBehabior.SetState( EINPUT_BEHABIOR.eEND );
m_cResultParam.m_nSelfDestroyCount++;

// The character that last pushed this one is credited with an enemy destroy.
if ( m_ePushCharacterIndex != ECHARACTER_NO.eNONE )
{ 
Character cCharacter = PlayerManager.GetCharacter(m_ePushCharacterIndex);
cCharacter.m_cResultParam.m_nEnemyDestoryCount++;
}

m_ePushCharacterIndex	= ECHARACTER_NO.eNONE;
m_cRigidBody.velocity	= GlobalParam.vZero;

m_lstInvolvedMoveCharacters.Clear();

LostPowerupItem();

Character cSelf = this;
AudienceManager.Character_Destroy( ref cSelf );

// Vibration is sent only when the slot is not CPU-controlled.
if ( !PlayerManager.IsCpuMode( m_ePlayerNo ) )
{
VibrationManager.EasyPlayVibration( InputVib.EVIBRATION_ID.eID_DOLL_DESTROY_SELF_CHARA, m_eGamePadIndex, true );
}
}
}
