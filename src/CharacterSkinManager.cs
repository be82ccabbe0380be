/*
 * Loads and caches the materials of every character skin once the skin database is ready, then
 * serves them by skin ID or by character number. Update runs a sequence: the init step queues one
 * LoadCharaSkinData per skin ID, the load step polls every queued handle each frame and files
 * finished materials into m_dicCharaSkinTable, and when nothing is pending it clears the queue and
 * enters the state that IsLoaded reports. The getters read only the table, so they return null
 * until the matching loads have finished.
 */
using Chara;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// キャラクタースキン管理
/// </summary>
public class CharacterSkinManager : ManagerBase<CharacterSkinManager> {
	/// <summary>
	/// Load progress for one skin, kept only while the skin is queued; handle and flag arrays run
	/// in parallel, slots 0 and 1 for the body materials and 0 to 2 for the my-block materials.
	/// </summary>
	private class LoadCharaSkinData {
		public int											m_nSkinID			= 0;		//!< スキンID  
		public AssetLoadHandle[]							m_aCharaSkinLoadHandle	= new AssetLoadHandle[2];	//!< ロードハンドル
		public AssetLoadHandle[]							m_aMyBlockLoadHandle	= new AssetLoadHandle[3];	//!< ロードハンドル
		public bool[]										m_aCharaSkinLoaded		= new bool[2];				//!< ロード完了フラグ
		public bool[]										m_aMyBlockLoaded		= new bool[3];				//!< ロード完了フラグ
	}

	/// <summary>
	/// Cached result for one skin; a slot whose load failed or was never requested stays null.
	/// </summary>
	public class CharacterSkinData {
		public ECHARACTER_SKIN_ID		m_eID;														//!< ID  
		public Material[]				m_aCharaSkinMaterials	= new Material[2];					//!< マテリアル
		public Material[]				m_aMyBlockMaterials	= new Material[3];							//!< マテリアル
	}

	private enum ESEQ_STATE{
		eNONE,		//!< 初期化前
		eINIT,		//!< 初期化
		eLOAD,
		eUPDATE,
	};

	private const string		MYBLOCK_FILEPATH	= "model/object/cube/myblock/";

	private List<LoadCharaSkinData> 				m_lstSkinLoadList= new List<LoadCharaSkinData>();	//!< ロード情報
	/// <summary>
	/// Loaded materials keyed by the skin ID as an int; the entry is created by whichever material
	/// of a skin finishes first.
	/// </summary>
	private Dictionary<int, CharacterSkinData>		m_dicCharaSkinTable	= new Dictionary<int, CharacterSkinData>();	//!< ステータステーブル
	private UtilSequence<ESEQ_STATE>		m_eSeqState = new UtilSequence<ESEQ_STATE>();	//!< シーケンス

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public CharacterSkinManager() {
	}
	/// <summary>
	/// マネージャー種類
	/// </summary>
	override public EMANAGER_TYPE ManagerType() {
		return EMANAGER_TYPE.eCHARACTER_SKIN;
	}
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void DoAwake() {
		m_eSeqState.ChangeSequence( ESEQ_STATE.eINIT );
	}
	/// <summary>
	/// 初期化完了確認
	/// </summary>
	static public bool IsLoaded() {
		if ( IsInstance == false ) {
			return false;
		}
		return ( Instance.m_eSeqState.GetSequence() == ESEQ_STATE.eUPDATE );
	}
	/// <summary>
	/// 更新
	/// </summary>
	private void Update() {
		if ( m_eSeqState.GetSequence() == ESEQ_STATE.eINIT ) {
			if ( DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_CHARACTER_SKIN ) == true ) {
				// Requests every skin ID from the first doll skin up to, but not including,
				// eID_MAX; RequestLoadCharaSkin rejects IDs already queued or cached.
				for( ECHARACTER_SKIN_ID i = ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01 ; i < ECHARACTER_SKIN_ID.eID_MAX ; ++i ) {
					RequestLoadCharaSkin( i );
				}
				m_eSeqState.ChangeSequence( ESEQ_STATE.eLOAD );
			}
		} else if ( m_eSeqState.GetSequence() == ESEQ_STATE.eLOAD ) {
			// Both update calls run for every entry each frame, even after one reports pending, so
			// body and my-block materials are collected in the same pass.
			bool bLoaded = true;
			for( int i = 0 ; i < m_lstSkinLoadList.Count ; ++i ) {
				if( UpdateLoadCharaSkin( m_lstSkinLoadList[i] ) == false ){
					bLoaded = false;
				}
				if( UpdateLoadMyBlock( m_lstSkinLoadList[i] ) == false ){
					bLoaded = false;
				}
			}
			// A failed load counts as finished, so the state can reach eUPDATE with some table
			// slots still null.
			if ( bLoaded == true ) {
				m_lstSkinLoadList.Clear();
				m_eSeqState.ChangeSequence( ESEQ_STATE.eUPDATE );
			}
		}
	}
	/// <summary>
	/// キャラクタースキンロード
	/// </summary>
	private bool UpdateLoadCharaSkin( LoadCharaSkinData cSkinData ) {

		// Walks the two body-material slots of one queued skin and returns true once every slot is
		// finished, successfully or not; slot i is stored at index i of the skin's material array.
		bool bLoaded = true;
		for ( int i = 0, iEnd = cSkinData.m_aCharaSkinLoadHandle.Length ; i < iEnd ; ++i ) {
			if ( cSkinData.m_aCharaSkinLoaded[i] == true ) {
				continue;
			}
			AssetLoadHandle handle = cSkinData.m_aCharaSkinLoadHandle[i];
			// On success the material is stored, the table entry is created if this is the skin's
			// first finished material, the handle is released with the character owner, and the
			// slot is marked done so later frames skip it.
			if ( handle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS ) {
				int				nSkinID	 	= cSkinData.m_nSkinID;
				Material		cMaterial	= handle.GetObject<Material>();
				CharacterSkinData cStatus		= null;
				if ( m_dicCharaSkinTable.ContainsKey( nSkinID ) == true ) {
					m_dicCharaSkinTable[ nSkinID ].m_aCharaSkinMaterials[ i ] = cMaterial;
				} else {
					cStatus 								= new CharacterSkinData();
					cStatus.m_eID 							= (ECHARACTER_SKIN_ID)nSkinID;
					cStatus.m_aCharaSkinMaterials			= new Material[ 2 ];
					cStatus.m_aCharaSkinMaterials[ i ]   	= cMaterial;
					m_dicCharaSkinTable.Add( (int)nSkinID, cStatus ); 
				}
				AssetLoadManager.Unload( ref handle, EASSET_LOAD_OWNER.eCHARACTER );
				cSkinData.m_aCharaSkinLoaded[ i ] = true;
			} else if ( handle.GetLoadState() == EASSET_LOAD_STATE.eFAIL ) {
				AssetLoadManager.Unload( ref handle, EASSET_LOAD_OWNER.eCHARACTER );
				cSkinData.m_aCharaSkinLoaded[ i ] = true;
			} else {
				bLoaded = false;
			}
		}

		return bLoaded;
	}
	/// <summary>
	/// マイブロックロード完了
	/// </summary>
	private bool UpdateLoadMyBlock( LoadCharaSkinData cSkinData ) {

		// Same polling scheme as UpdateLoadCharaSkin, over the three my-block slots and into
		// m_aMyBlockMaterials.
		bool bLoaded = true;
		for ( int i = 0, iEnd = cSkinData.m_aMyBlockLoadHandle.Length ; i < iEnd ; ++i ) {
			if ( cSkinData.m_aMyBlockLoaded[i] == true ) {
				continue;
			}
			AssetLoadHandle handle = cSkinData.m_aMyBlockLoadHandle[i];
			if ( handle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS ) {
				int				nSkinID	 	= cSkinData.m_nSkinID;
				Material		cMaterial	= handle.GetObject<Material>();
				CharacterSkinData		cStatus		= null;
				if ( m_dicCharaSkinTable.ContainsKey( nSkinID ) == true ) {
					m_dicCharaSkinTable[ nSkinID ].m_aMyBlockMaterials[ i ] = cMaterial;
				} else {
					cStatus 								= new CharacterSkinData();
					cStatus.m_eID 							= (ECHARACTER_SKIN_ID)nSkinID;
					cStatus.m_aMyBlockMaterials			= new Material[ 3 ];
					cStatus.m_aMyBlockMaterials[ i ]   	= cMaterial;
					m_dicCharaSkinTable.Add( nSkinID, cStatus ); 
				}
				AssetLoadManager.Unload( ref handle, EASSET_LOAD_OWNER.eCHARACTER );
				cSkinData.m_aMyBlockLoaded[ i ] = true;
			} else if ( handle.GetLoadState() == EASSET_LOAD_STATE.eFAIL ) {
				AssetLoadManager.Unload( ref handle, EASSET_LOAD_OWNER.eCHARACTER );
				cSkinData.m_aMyBlockLoaded[ i ] = true;
			} else {
				bLoaded = false;
			}
		}

		return bLoaded;
	}
	/// <summary>
	/// キャラクタースキンロード
	/// </summary>
	static public bool RequestLoadCharaSkin( ECHARACTER_SKIN_ID eID  ) {
		// Starts the loads for one skin and queues them for Update; returns false without loading
		// when the ID is already queued or cached, true when new loads were started. Needs the
		// instance and the skin database, since paths come from GetCharacterSkinInfo.
		int nSkinID = (int)eID;

		// データベース情報取得
		SelroZa.CharacterSkinInfo	cDBInfo = GetCharacterSkinInfo( eID );

		// ロードリストに登録されているか
		for( int i = 0 ; i < Instance.m_lstSkinLoadList.Count ; ++i ){
			if ( Instance.m_lstSkinLoadList[i].m_nSkinID == nSkinID ) {
				return false;
			}
		}
		// キャラスキンテーブルに登録されているか
		if ( Instance.m_dicCharaSkinTable.ContainsKey( nSkinID ) == true ) {
			return false;
		}

		LoadCharaSkinData cLoadData = new LoadCharaSkinData();
		cLoadData.m_nSkinID = nSkinID;

		// ロード
		cLoadData.m_aCharaSkinLoadHandle = new AssetLoadHandle[ 2 ];
		cLoadData.m_aCharaSkinLoadHandle[ 0 ] = AssetLoadManager.Load<Material>( cDBInfo.folder + cDBInfo.lv1_material_name, EASSET_LOAD_OWNER.eCHARACTER );
		cLoadData.m_aCharaSkinLoaded[ 0 ] = false;
		// Without a Lv3 material name, slot 1 gets no handle and is flagged done at once, so
		// UpdateLoadCharaSkin never asks a missing handle for its state.
		if ( string.IsNullOrEmpty( cDBInfo.lv3_material_name ) == false ) {
			cLoadData.m_aCharaSkinLoadHandle[ 1 ] = AssetLoadManager.Load<Material>( cDBInfo.folder + cDBInfo.lv3_material_name, EASSET_LOAD_OWNER.eCHARACTER );
			cLoadData.m_aCharaSkinLoaded[ 1 ] = false;
		} else {
			cLoadData.m_aCharaSkinLoaded[ 1 ] = true;
		}
		for ( int i = 0; i < cLoadData.m_aMyBlockLoadHandle.Length ; ++i ) {
			// For a my-block name X the three paths are model/object/cube/myblock/X00, X01 and
			// X02.
			string strPath = MYBLOCK_FILEPATH + cDBInfo.my_block_material_name + i.ToString("00");
			cLoadData.m_aMyBlockLoadHandle[ i ] = AssetLoadManager.Load<Material>( strPath, EASSET_LOAD_OWNER.eCHARACTER );
			cLoadData.m_aMyBlockLoaded[ i ] = false;
		}

		// ロードリストに登録 
		Instance.m_lstSkinLoadList.Add( cLoadData );

		return true;
	}
	/// <summary>
	/// マイブロックマテリアル取得
	/// </summary>
	static public Material[] GetMyBlockMaterials( ECHARACTER_NO ePlayerNo ) {
		// Resolves the character's current skin through GetSkinID, then returns the cached array
		// itself rather than a copy; null when that skin is not in the table.
		int nSkinID = (int)GetSkinID( ePlayerNo );
		if ( Instance.m_dicCharaSkinTable.ContainsKey( nSkinID ) == false ) {
			return null;
		}
		Material[] aMaterials = Instance.m_dicCharaSkinTable[ nSkinID ].m_aMyBlockMaterials;

		return aMaterials;
	}
	/// <summary>
	/// マイブロックマテリアル取得
	/// </summary>
	static public Material[] GetMyBlockMaterials( ECHARACTER_SKIN_ID eID ) {
		int nSkinID = (int)eID;
		if ( Instance.m_dicCharaSkinTable.ContainsKey( nSkinID ) == false ) {
			return null;
		}
		Material[] aMaterials = Instance.m_dicCharaSkinTable[ nSkinID ].m_aMyBlockMaterials;

		return aMaterials;
	}
	/// <summary>
	/// キャラクタースキンマテリアル取得
	/// </summary>
	static public Material GetCharacterSkinMaterial( ECHARACTER_SKIN_ID eID, Chara_Status.ELEVEL eLevel ) {
		int nSkinID = (int)eID;
		if ( Instance.m_dicCharaSkinTable.ContainsKey( nSkinID ) == false ) {
			return null;
		}
		// The level's integer value is used directly as the index into the two body-material
		// slots.
		int nLv = (int)eLevel;
		Material cMaterial = Instance.m_dicCharaSkinTable[ nSkinID ].m_aCharaSkinMaterials[ nLv ];
		if ( cMaterial == null ) {
			return null;
		}

		// Returns a new copy made by Object.Instantiate, so a caller changing it leaves the cached
		// material untouched; null when the skin is missing or that level's material did not load.
		return UnityEngine.Object.Instantiate( cMaterial );
	}
	/// <summary>
	/// キャラクタースキンマテリアル取得
	/// </summary>
	static public Material GetCharacterSkinMaterial( ECHARACTER_NO ePlayerNo, Chara_Status.ELEVEL eLevel ) {
		int nSkinID = (int)GetSkinID( ePlayerNo );
		if ( Instance.m_dicCharaSkinTable.ContainsKey( nSkinID ) == false ) {
			return null;
		}
		int nLv = (int)eLevel;
		Material cMaterial = Instance.m_dicCharaSkinTable[ nSkinID ].m_aCharaSkinMaterials[ nLv ];
		if ( cMaterial == null ) {
			return null;
		}

		return UnityEngine.Object.Instantiate( cMaterial );
	}
	/// <summary>
	/// キャラクタースキン情報取得
	/// </summary>
	static public SelroZa.CharacterSkinInfo GetCharacterSkinInfo( ECHARACTER_SKIN_ID eID ) {
		// Linear search of the skin database by id, returning the first matching row or null; the
		// overload below does the same by label_hash.
		for ( int i = 0 ; i < DatabaseManager.s_cCharacterSkin.data.Length ; ++i ) {
			if ( DatabaseManager.s_cCharacterSkin.data[i].id == (int)eID ){
				return DatabaseManager.s_cCharacterSkin.data[i];
			}
		}
		return null;
	}
	/// <summary>
	/// キャラクタースキン情報取得
	/// </summary>
	static public SelroZa.CharacterSkinInfo GetCharacterSkinInfo( long nHash ) {
		for ( int i = 0 ; i < DatabaseManager.s_cCharacterSkin.data.Length ; ++i ) {
			if ( DatabaseManager.s_cCharacterSkin.data[i].label_hash == nHash ){
				return DatabaseManager.s_cCharacterSkin.data[i];
			}
		}
		return null;
	}
	/// <summary>
	/// ゲームパラムからキャラクタスキンをもらう
	/// </summary>
	static public ECHARACTER_SKIN_ID GetSkinID( ECHARACTER_NO ePlayerNo ) {

		// Numbers up to eNO_4 are players: during a tutorial the tutorial's skin wins, otherwise
		// the skin stored in that player's game parameters is used.
		if ( ePlayerNo <= ECHARACTER_NO.eNO_4 ) {
			if ( TutorialManager.IsPlaying() == true ) {
				return TutorialManager.GetCharacterSkinID( ePlayerNo );
			}
			PlayerGameParam cParam = GameParam.GetPlayerParam( ePlayerNo );
			return (ECHARACTER_SKIN_ID)cParam.m_nSkinID;
		}
		// Every listed enemy number shares the one enemy skin, the small boss uses doll skin
		// 02_09, and any other number yields eID_NULL.
		switch( ePlayerNo ) {
			case ECHARACTER_NO.eENEMY_01:
			case ECHARACTER_NO.eENEMY_02:
			case ECHARACTER_NO.eENEMY_03:
			case ECHARACTER_NO.eENEMY_04:
			case ECHARACTER_NO.eRUSH_ENEMY_MIN:
			case ECHARACTER_NO.eENEMY_06:
			case ECHARACTER_NO.eENEMY_07:
			case ECHARACTER_NO.eENEMY_08:
			case ECHARACTER_NO.eENEMY_09:
			case ECHARACTER_NO.eENEMY_10:
				return ECHARACTER_SKIN_ID.eID_SKIN_DOLL_ENEMY_01;
			case ECHARACTER_NO.eSMALL_BOSS:
				return ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09;
		}
		return ECHARACTER_SKIN_ID.eID_NULL;
	}
}
