/*
 * Loads each master listed in DatabaseFile as a TextAsset through AssetLoadManager, then
 * deserializes its MessagePack bytes into the matching public static field. It has two modes.
 * Quick mode only polls handles queued by ReqQuickLoadDB. Auto mode requests every master not yet
 * loaded and polls within a per-frame time budget. An array of per-ID states tracks each master's
 * progress. In auto mode, LateUpdate disables the component once no master is loading,
 * deserializing or failed, and IsLoadAll reports that disabled state. Start runs Init, which
 * resets every state and begins in quick mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using MsgPack;
//--------------------------------------------------------------------------
// @brief マスター管理
//--------------------------------------------------------------------------
public class DatabaseManager :
	ManagerBase<DatabaseManager>
{
#region local

	/// <summary>
	/// Update runs eLOAD_QUICK or eLOAD_AUTO each frame. eSLEEP does nothing, and SetEnable(false)
	/// sets it together with disabling the component.
	/// </summary>
	private enum ESEQ{
		eNONE       =  0,
		eLOAD_QUICK =  1,
		eLOAD_AUTO  =  2,
		eSLEEP      =  3,
	};
	/// <summary>
	/// In the shown flow, a master moves eNONE → eLOAD_FROM_ASSET → eDESERIALIZE → eSUCCESS. Auto
	/// mode resets eFAILED back to eNONE so the master is requested again.
	/// </summary>
	private enum EDB_LOAD_STATE{
		eNONE              ,
		eLOAD_FROM_ASSET   ,
		eLOAD_FROM_SERVER  ,
		eDESERIALIZE       ,
		eFAILED            ,
		eSUCCESS           ,
	};
#endregion

#region variable

	private const int SELROZA_MAX = (int)SelroZa.EDB_ID.eDB_MAX;

	/// <summary>
	/// A time budget in seconds, roughly 1/60, compared against Time.realtimeSinceStartup inside
	/// Seq_LoadAuto.
	/// </summary>
	private const float AUTO_LOAD_TIMEOUT_THRESHOLD = 0.016670f;

	private UtilSequence<ESEQ> m_cSeq = new UtilSequence<ESEQ>(ESEQ.eNONE);
	/// <summary>
	/// Both arrays are indexed by the EDB_ID value. m_aRequest holds the auto-mode handles until
	/// SetupDeserialize unloads them.
	/// </summary>
	private EDB_LOAD_STATE[]   m_eLoadState = new EDB_LOAD_STATE[SELROZA_MAX];
	private AssetLoadHandle[]  m_aRequest = new AssetLoadHandle[SELROZA_MAX];
	/// <summary>
	/// Stays false until auto mode first starts. Until then, ReqLoadDB reports success without
	/// issuing any request.
	/// </summary>
	private bool m_bReqLoadEnable = false;


	////////////////////////////////////////
	public static SelroZa.EffectMstData 		s_cEffect			= null;
	public static SelroZa.GameTextMstd		s_cGameText 		= null;
	public static SelroZa.SoundBGMInfoMstd	s_cSoundBGM			= null;
	public static SelroZa.SoundSEInfoMstd		s_cSoundSE			= null;
	public static SelroZa.ValueDefineInfoMstd s_cValueDefine		= null;
	public static SelroZa.MotionEventKunaiInfo	s_cMotionEvent		= null;
	public static SelroZa.StageInfoMstd		s_cStage			= null;
	public static SelroZa.JunkInfoMstd		s_cJunk				= null;
	public static SelroZa.CubeInfoMstd		s_cCube				= null;
	public static SelroZa.ItemInfoMstd		s_cItem				= null;
	public static SelroZa.IconInfoMstd		s_cIcon				= null;
	public static SelroZa.CharacterInfoMstd	s_cCharacter		= null;
	public static SelroZa.PlayerCharacterInfoMstd	s_cPlayerCharacter		= null;
	public static SelroZa.VibrationInfoMstd	s_cVibration		= null;
	public static SelroZa.CharacterSkinInfoMstd	s_cCharacterSkin		= null;
	public static SelroZa.ItemShopInfoMstd	s_cItemShop		= null;
	public static SelroZa.AudienceInfoMstd	s_cAudience		= null;
	public static SelroZa.CharaAIInfoMstd		s_cCharaAI		= null;
	public static SelroZa.MissionInfoMstd		s_cMission		= null;
	public static SelroZa.StageSelectInfoMstd s_cStageSelect	= null;
	public static SelroZa.ShopInfoMstd		s_cShop			= null;
	public static SelroZa.StagePackInfoMstd	s_cStagePack	= null;
	public static SelroZa.NPC_NumberInfoMstd	s_cNPC_Number	= null;
	public static SelroZa.EnemyInfoMstd		s_Enemy			= null;
	public static SelroZa.BossEnemyInfoMstd	s_cBossEnemy	= null;
	////////////////////////////////////////


	private static AssetLoadHandle[]  s_aQuickRequest = new AssetLoadHandle[SELROZA_MAX];
	/// <summary>
	/// A single builder shared by both request paths. It is emptied before each path is built.
	/// </summary>
	private static StringBuilder      s_cStrBuild     = new StringBuilder(260);
	static private MsgPack.ObjectPacker								s_ObjPacker = null;
	static private System.Type										s_cDtoType		= null;
	static private List<System.Reflection.FieldInfo>				s_cDtoFieldList	= null;

#endregion

//===================================================================
#region ManagerBehaviour OverWrite
	protected void DeserializeDB(SelroZa.EDB_ID eDBID, TextAsset cTextAsset)
	{
		// Each case replaces its static field with a newly deserialized object. An ID with no case
		// leaves every field unchanged.
		switch (eDBID) {
		// エフェクトマスター.
		case SelroZa.EDB_ID.eDB_EFFECT:
			s_cEffect = UtilMsgPack.Deserialize<SelroZa.EffectMstData>(cTextAsset.bytes);
			break;
		// ゲームテキストマスター.
		case SelroZa.EDB_ID.eDB_GAMETEXT:
			s_cGameText = UtilMsgPack.Deserialize<SelroZa.GameTextMstd>(cTextAsset.bytes);
			break;
		// BGMマスター.
		case SelroZa.EDB_ID.eDB_SOUND_BGM:
			s_cSoundBGM = UtilMsgPack.Deserialize<SelroZa.SoundBGMInfoMstd>(cTextAsset.bytes);
			break;
		// SEマスター.
		case SelroZa.EDB_ID.eDB_SOUND_SE:
			s_cSoundSE = UtilMsgPack.Deserialize<SelroZa.SoundSEInfoMstd>(cTextAsset.bytes);
			break;
		// ゲーム演出変数マスター.
		case SelroZa.EDB_ID.eDB_VALUE_DEFINE:
			s_cValueDefine = UtilMsgPack.Deserialize<SelroZa.ValueDefineInfoMstd>(cTextAsset.bytes);
			break;
		// アニメーションイベント.
		case SelroZa.EDB_ID.eDB_MOTION_EVENT:
			s_cMotionEvent = UtilMsgPack.Deserialize<SelroZa.MotionEventKunaiInfo>(cTextAsset.bytes); 
			break;
		// ステージマスター.
		case SelroZa.EDB_ID.eDB_STAGE:
			s_cStage = UtilMsgPack.Deserialize<SelroZa.StageInfoMstd>(cTextAsset.bytes);
			break;
		// 障害物マスター.
		case SelroZa.EDB_ID.eDB_JUNK:
			s_cJunk = UtilMsgPack.Deserialize<SelroZa.JunkInfoMstd>(cTextAsset.bytes);
			break;
		// キューブマスター.
		case SelroZa.EDB_ID.eDB_CUBE:
			s_cCube = UtilMsgPack.Deserialize<SelroZa.CubeInfoMstd>(cTextAsset.bytes); 
			break;
		// アイテムマスター.
		case SelroZa.EDB_ID.eID_ITEM:
			s_cItem = UtilMsgPack.Deserialize<SelroZa.ItemInfoMstd>(cTextAsset.bytes);
			break;
		// アイコンマスター
		case SelroZa.EDB_ID.eID_UI_ICON:
			s_cIcon = UtilMsgPack.Deserialize<SelroZa.IconInfoMstd>(cTextAsset.bytes);
			break;
		case SelroZa.EDB_ID.eDB_CHARACTER:
			s_cCharacter = UtilMsgPack.Deserialize<SelroZa.CharacterInfoMstd>(cTextAsset.bytes);
			break;
		case SelroZa.EDB_ID.eDB_PLAYER_CHARACTER:
			s_cPlayerCharacter = UtilMsgPack.Deserialize<SelroZa.PlayerCharacterInfoMstd>(cTextAsset.bytes);
			break;
		case SelroZa.EDB_ID.eDB_VIBRATION:
			s_cVibration = UtilMsgPack.Deserialize<SelroZa.VibrationInfoMstd>(cTextAsset.bytes);
			break;
		// キャラスキンマスター.
		case SelroZa.EDB_ID.eDB_CHARACTER_SKIN:
			s_cCharacterSkin = UtilMsgPack.Deserialize<SelroZa.CharacterSkinInfoMstd>(cTextAsset.bytes);
			break;
		// アイテムショップマスタ─.
		case SelroZa.EDB_ID.eDB_ITEM_SHOP:
			s_cItemShop = UtilMsgPack.Deserialize<SelroZa.ItemShopInfoMstd>(cTextAsset.bytes);
			break;
		case SelroZa.EDB_ID.eDB_AUDIENCE:
			s_cAudience = UtilMsgPack.Deserialize<SelroZa.AudienceInfoMstd>(cTextAsset.bytes);
			break;

		case SelroZa.EDB_ID.eDB_CHARA_AI:
			s_cCharaAI = UtilMsgPack.Deserialize<SelroZa.CharaAIInfoMstd>(cTextAsset.bytes);
			break;

		// ミッションマスタ─.
		case SelroZa.EDB_ID.eDB_MISSION:
			s_cMission = UtilMsgPack.Deserialize<SelroZa.MissionInfoMstd>(cTextAsset.bytes);
			break;
		// ステージ紹介マスター.
		case SelroZa.EDB_ID.eDB_STAGE_SELECT:
			s_cStageSelect = UtilMsgPack.Deserialize<SelroZa.StageSelectInfoMstd>(cTextAsset.bytes);
			break;
		// ショップマスター.
		case SelroZa.EDB_ID.eDB_SHOP:
			s_cShop = UtilMsgPack.Deserialize<SelroZa.ShopInfoMstd>(cTextAsset.bytes);
			break;
		// ステージパック.
		case SelroZa.EDB_ID.eDB_STAGE_PACK:
			s_cStagePack = UtilMsgPack.Deserialize<SelroZa.StagePackInfoMstd>(cTextAsset.bytes);
			break;
		// NPC人数設定.
		case SelroZa.EDB_ID.eDB_NPC_NUMBER:
			s_cNPC_Number = UtilMsgPack.Deserialize<SelroZa.NPC_NumberInfoMstd>(cTextAsset.bytes);
			break;
		// 敵キャラ.
		case SelroZa.EDB_ID.eDB_ENEMY:
			s_Enemy = UtilMsgPack.Deserialize<SelroZa.EnemyInfoMstd>(cTextAsset.bytes);
			break;
		// ボス敵キャラ.
		case SelroZa.EDB_ID.eDB_BOSS_ENEMY:
			s_cBossEnemy = UtilMsgPack.Deserialize<SelroZa.BossEnemyInfoMstd>(cTextAsset.bytes);
			break;
		}

	}
	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eDATABASE;
	}
	/// <summary>
	/// true selects auto mode and false selects quick mode. SetEnable(true) then only switches the
	/// sequence if the manager was asleep.
	/// </summary>
	public static void StartLoadDB(bool bFlag)
	{
		if(IsInstance){
			if(true == bFlag){
				Instance.ChangeSequence( ESEQ.eLOAD_AUTO );
			}else{
				Instance.ChangeSequence( ESEQ.eLOAD_QUICK );
			}
			Instance.SetEnable(true);
		}
	}
	/// <summary>
	/// Returns false when there is no instance. Before auto mode has started it returns true
	/// without loading anything, because the first auto pass requests every master anyway.
	/// </summary>
	public static bool ReqLoadDB(SelroZa.EDB_ID eID)
	{
		bool bRet = false;
		if(IsInstance){
			if( Instance.m_bReqLoadEnable ){
				bRet = Instance.RequestLoadDB(eID);
			}else{
				bRet = true;
			}
		}
		return bRet;
	}
	/// <summary>
	/// Static, so it can queue a load before the manager has initialized. It builds
	/// "bundle/resource", for example "stage/junk" for eDB_JUNK. A master that is already loaded or
	/// queued returns true without a second request. This call does not change the load state, so
	/// IsLoaded stays false until Seq_LoadQuick deserializes the master.
	/// </summary>
	public static bool ReqQuickLoadDB(SelroZa.EDB_ID eID)
	{
		int nIndex = (int)eID;
		if( nIndex < 0 || nIndex >= (int)SelroZa.EDB_ID.eDB_MAX ){
			return false;
		}
		if(true == IsLoaded(eID)){
			return true;
		}
		if (s_aQuickRequest[nIndex] != null) {
			return true;
		}

		s_cStrBuild.Length = 0;
		s_cStrBuild.Append( DatabaseFile.s_cData[nIndex].m_astrAssetBundle );
		s_cStrBuild.Append("/");
		s_cStrBuild.Append( DatabaseFile.s_cData[nIndex].m_astrResourceName );
		s_aQuickRequest[nIndex] = AssetLoadManager.Load<TextAsset>(s_cStrBuild.ToString(), EASSET_LOAD_OWNER.eDATABASE_MANAGER);
		s_cStrBuild.Length = 0;
		if( s_aQuickRequest[nIndex] != null ){
			return true;
		}
		return false;
	}

	public static bool IsLoaded(SelroZa.EDB_ID eID)
	{
		if(true == IsInstance){
			return Instance.DBLoadState_IsSuccess( (int)eID );
		}else{
			return false;
		}
	}
	/// <summary>
	/// Reads completion from the enabled flag, which is cleared once loading finishes. With no
	/// instance it returns true.
	/// </summary>
	public static bool IsLoadAll()
	{
		if(true == IsInstance){
			return !Instance.enabled;
		}else{
			return true;
		}
	}
	/// <summary>
	/// Resets every state to eNONE, but leaves the static data in place until new data replaces it.
	/// StartLoadDB(false) selects quick mode, so the SetEnable(true) that follows does not switch
	/// to auto.
	/// </summary>
	public static void ReloadDB()
	{
		if(true == IsInstance){
			for(SelroZa.EDB_ID eID = SelroZa.EDB_ID.eDB_EFFECT; eID < SelroZa.EDB_ID.eDB_MAX; ++eID){
				Instance.DBLoadState_Reset( (int)eID );
			}
			StartLoadDB(false);
			Instance.SetEnable(true);
		}
	}
	private void Start()
	{
		Init();
	}
	private void Update()
	{
		switch( m_cSeq.GetSequence() )
		{
		case ESEQ.eLOAD_QUICK:
			Seq_LoadQuick();
			break;
		case ESEQ.eLOAD_AUTO:
			Seq_LoadAuto();
			break;
		case ESEQ.eSLEEP:
			break;
		}
	}
	/// <summary>
	/// Only auto mode can finish. eNONE does not block completion, so a master whose request
	/// returned a null handle does not keep the manager enabled.
	/// </summary>
	private void LateUpdate()
	{
		ESEQ eSeq = m_cSeq.GetSequence();

		if( eSeq != ESEQ.eLOAD_AUTO ){
			return;
		}

		bool bIsBeingLoadedOnly = false;
 		for( int i=0; i<SELROZA_MAX; ++i ){
			if( true == DBLoadState_IsLoading(i) ||
				true == DBLoadState_IsFailed(i) ||
				true == DBLoadState_IsDeserialize(i) ){
				bIsBeingLoadedOnly = true;
				break;
			}
		}
		if( false == bIsBeingLoadedOnly ){
			SetEnable(false);
		}
	}
	public static void Init()
	{
		Instance.Init_Inner();
	}
	private void Init_Inner()
	{
		// The packer is created once and kept across later Init calls.
		if( s_ObjPacker == null ){
			s_ObjPacker = new MsgPack.ObjectPacker();
		}

		for( int i=0; i<SELROZA_MAX; ++i ){
			m_eLoadState[i] = EDB_LOAD_STATE.eNONE;
		}
		ChangeSequence(ESEQ.eLOAD_QUICK);
	}
	/// <summary>
	/// Entering auto mode immediately calls Seq_LoadAutoInit, so requests go out in the same call
	/// rather than on the next Update.
	/// </summary>
	private void ChangeSequence(ESEQ eSeq)
	{
		m_cSeq.ChangeSequence(eSeq);
		
		if(eSeq == ESEQ.eLOAD_AUTO){
			Seq_LoadAutoInit();
		}
	}
	/// <summary>
	/// Picks up every queued handle whose load state is no longer eNONE, whether it succeeded or
	/// failed. Quick mode never disables itself, because LateUpdate only checks for completion in
	/// auto mode.
	/// </summary>
	private void Seq_LoadQuick()
	{
		for(int nIndex = 0; nIndex < SELROZA_MAX; ++nIndex){
			if( null == s_aQuickRequest[nIndex] ){
				continue;
			}
			if( true == DBLoadState_IsSuccess(nIndex) ){
				continue;
			}
			if( s_aQuickRequest[nIndex].GetLoadState() != EASSET_LOAD_STATE.eNONE ){
				if( false == DBLoadState_IsDeserialize(nIndex) ){
					SetupDeserialize( nIndex, s_aQuickRequest);
				}
			}
		}
	}
	/// <summary>
	/// Opens ReqLoadDB to real requests, then requests every master that is not yet loaded or in
	/// progress.
	/// </summary>
	private void Seq_LoadAutoInit()
	{
		if(!m_bReqLoadEnable){
			m_bReqLoadEnable = true;
		}
		
		Update_AutoLoadRequest();
	}
	/// <summary>
	/// The budget is checked before each ID, and scanning restarts from ID 0 every frame. For
	/// example, if IDs 0 to 4 take 0.02 s, the loop stops at ID 5 and later IDs wait for a
	/// following frame.
	/// </summary>
	private void Seq_LoadAuto()
	{
		float fStartTime = Time.realtimeSinceStartup;
		float fEslapseTime = 0;
		for(int i = 0; i < SELROZA_MAX; ++i)
		{
			fEslapseTime = Time.realtimeSinceStartup - fStartTime;
			if(fEslapseTime > AUTO_LOAD_TIMEOUT_THRESHOLD){
				break;
			}

			// Putting a failed master back to eNONE lets the Update_AutoLoadRequest call at the
			// end of this method request it again.
			if(true == DBLoadState_IsFailed(i)){
				DBLoadState_Reset(i);
			}
			if(null == m_aRequest[i] ){
				continue;
			}
			if(true == DBLoadState_IsSuccess(i) ){
				continue;
			}
			if(m_aRequest[i].GetLoadState() == EASSET_LOAD_STATE.eSUCCESS){
				if(false == DBLoadState_IsDeserialize(i) ){
					SetupDeserialize(i, m_aRequest);
				}
			}else if(m_aRequest[i].GetLoadState() == EASSET_LOAD_STATE.eFAIL){
				if(false == DBLoadState_IsDeserialize(i) ){
					SetupDeserialize(i, m_aRequest);
				}
			}
		}
		Update_AutoLoadRequest();
	}
	
	/// <summary>
	/// The two loading states are checked together, so LateUpdate waits on either one.
	/// </summary>
	private bool DBLoadState_IsLoading(int nID)
	{
		EDB_LOAD_STATE eLoadState = m_eLoadState[nID];
		bool bRet = ( eLoadState == EDB_LOAD_STATE.eLOAD_FROM_ASSET ||
					  eLoadState == EDB_LOAD_STATE.eLOAD_FROM_SERVER );
		return bRet;
	}
	private bool DBLoadState_IsDeserialize(int nID)
	{
		return (m_eLoadState[nID] == EDB_LOAD_STATE.eDESERIALIZE);
	} 
	private bool DBLoadState_IsSuccess(int nID)
	{
		return (m_eLoadState[nID] == EDB_LOAD_STATE.eSUCCESS);
	}
	private bool DBLoadState_IsFailed(int nID)
	{
		EDB_LOAD_STATE es = m_eLoadState[nID];
		return (es == EDB_LOAD_STATE.eFAILED);
	}
	private void DBLoadState_Reset(int nID)
	{
		m_eLoadState[nID] = EDB_LOAD_STATE.eNONE;
	}
	private void DBLoadState_SetSuccess(int nID)
	{
		m_eLoadState[nID] = EDB_LOAD_STATE.eSUCCESS;
	}
	private void DBLoadState_SetLoadFromAsset(int nID)
	{
		m_eLoadState[nID] = EDB_LOAD_STATE.eLOAD_FROM_ASSET;
	}
	private void DBLoadState_SetLoadFromServer(int nID)
	{
		m_eLoadState[nID] = EDB_LOAD_STATE.eLOAD_FROM_SERVER;
	}
	private void DBLoadState_SetFailed(int nID)
	{
		m_eLoadState[nID] = EDB_LOAD_STATE.eFAILED;
	}
	private void DBLoadState_SetDeserialize(int nID)
	{
		m_eLoadState[nID] = EDB_LOAD_STATE.eDESERIALIZE;
	}
	/// <summary>
	/// Enabling from sleep re-enters auto mode, and that re-request pass runs inside this call.
	/// Disabling always changes the sequence to sleep.
	/// </summary>
	private void SetEnable( bool isEnable )
	{
		if(isEnable){
			if(m_cSeq.GetSequence() == ESEQ.eSLEEP){
				ChangeSequence(ESEQ.eLOAD_AUTO);
			}
			this.enabled = true;
		}else{
			ChangeSequence(ESEQ.eSLEEP);
			this.enabled = false;
		}
	}

	/// <summary>
	/// Serves both the quick and the auto handle arrays. The state is set to eDESERIALIZE before
	/// deserializing, and the handle is unloaded afterwards through its ref slot.
	/// </summary>
	private void SetupDeserialize(int index, AssetLoadHandle[] aLoadHundle)
	{
		if( aLoadHundle[index] == null ){
			return;
		}
		TextAsset cTextAsset = aLoadHundle[index].GetObject<TextAsset>();
		DBLoadState_SetDeserialize(index);

		SetupFromMsgPack( (SelroZa.EDB_ID)index, cTextAsset);
		AssetLoadManager.Unload(ref aLoadHundle[index], EASSET_LOAD_OWNER.eDATABASE_MANAGER);
	}
	/// <summary>
	/// A null asset is still marked successful, so loading does not stall on it. The false return
	/// is not checked by SetupDeserialize.
	/// </summary>
	private bool SetupFromMsgPack(SelroZa.EDB_ID eID, TextAsset cTextAsset)
	{
		if( null == cTextAsset ){
			DBLoadState_SetSuccess( (int)eID );
			Debug.LogError("[ERROR] DatabaseManager.SetupFromMsgPack() : ファイル読込に失敗したが無視して進行 : " + eID.ToString());
			return false;
		}
		DeserializeDB(eID, cTextAsset);
		DBLoadState_SetSuccess( (int)eID );
		
		return true;
	}

	/// <summary>
	/// Out-of-range IDs return false, and masters already loaded return true. A new handle puts the
	/// master in eLOAD_FROM_ASSET. A null handle returns false and leaves the state unchanged.
	/// </summary>
	private bool RequestLoadDB(SelroZa.EDB_ID eDBMasterID, bool bIsInspectorEdit=false)
	{
		int nIndex = (int)eDBMasterID;
		if( nIndex < 0 || nIndex >= (int)SelroZa.EDB_ID.eDB_MAX ){
			return false;
		}
		if( DBLoadState_IsSuccess(nIndex) ){
			return true;
		}

		s_cStrBuild.Length = 0;
		s_cStrBuild.Append( DatabaseFile.s_cData[nIndex].m_astrAssetBundle );
		s_cStrBuild.Append("/");
		s_cStrBuild.Append( DatabaseFile.s_cData[nIndex].m_astrResourceName );

		if( null != m_aRequest[nIndex] )
		{
			// An existing handle means the load is already in flight, so this only makes sure the
			// manager keeps polling it.
			SetEnable(true);
			return true;
		}

		m_aRequest[nIndex] = AssetLoadManager.Load<TextAsset>(s_cStrBuild.ToString(), EASSET_LOAD_OWNER.eDATABASE_MANAGER);

		if( null != m_aRequest[nIndex] )
		{
			DBLoadState_SetLoadFromAsset(nIndex);
			SetEnable(true);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Masters in eNONE or eFAILED are requested. A true result sets eLOAD_FROM_ASSET again, which
	/// also covers the case where RequestLoadDB returned early on an existing handle.
	/// </summary>
	private void Update_AutoLoadRequest()
	{
		for(int i = 0;i<SELROZA_MAX;++i){
			if( true == DBLoadState_IsSuccess( (int)i ) ||
				true == DBLoadState_IsLoading( (int)i ) ||
				true == DBLoadState_IsDeserialize( (int)i ) ){
				continue;
			}
			if( true == RequestLoadDB( (SelroZa.EDB_ID)i) ){
				DBLoadState_SetLoadFromAsset( (int)i );
			}
		}
	}
#endregion	// ManagerBehaviour OverWrite
}
