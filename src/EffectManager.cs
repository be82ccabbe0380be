/*
 * Manages a pool of particle effect instances and plays them by effect ID. At startup it waits for
 * the effect database, then loads the common and then the home effect assets over several frames.
 * For each ID it creates hidden copies, n_create_count_and per ID, under an inactive root; battle
 * effects load only after LoadStartEffect. The static play methods take the first idle pool entry,
 * or clone a busy one, then position it, start its particles and return its pool index as the
 * handle. Once loading is done, each Update advances every listed entry, resets those past their
 * lifetime, and later returns them to the hidden root and drops them from the active list.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// Unity component driven by Start and Update. Most static entry points check IsInstance first and
/// then fail or return early.
/// </summary>
public class EffectManager : ManagerBase<EffectManager>
{
	//=============================
	// const.
	//=============================
	public static readonly int ERROR_HANDLE = -1;
	public static readonly int NOT_REQUIRED_HANDLE = -1;

	private static readonly string EFFECT_ROOT_NAME = "EffectRoot";
	private static readonly string EFFECT_PLAY_ROOT_NAME = "EffectPlayRoot";
	
	/// <summary>
	/// Time budget per frame for UpdateLoad, in seconds; 0.016 is just under one 60 fps frame (1/60
	/// ≈ 0.0167), so a long request list is spread over several frames.
	/// </summary>
	private static readonly float LOAD_STRUCTURE_FRAMETIME = 0.016f;

	/// <summary>
	/// Parking position for pool instances that are not playing; set when an instance is created
	/// and again in ResetEffectData.
	/// </summary>
	private static readonly Vector3 LOST_POS = GlobalParam.s_vDisablePos3;
	//=============================
	// Enum.
	//=============================
	public enum EEFFECT_KIND
	{
		/// <summary>
		/// The numeric values serve as bit positions in m_nLoadFlag and are compared with each
		/// database row's n_kind.
		/// </summary>
		eMIN = 0,
		eHOME,
		eCOMMON,
		eBATTLE,
		eCHARA,
		eNO_ASSIGN,
		eMAX
	};

	/// <summary>
	/// Chooses the time base UpdateExec uses; eUNSCALED and eUNSCALED_ON_UNDER_ONE are handled
	/// identically there, stepping the root by GlobalParam.s_UnscaledDeltaTime.
	/// </summary>
	public enum EEFFECT_TIMESCALE
	{
		eSCALED = 0,
		eUNSCALED,
		eUNSCALED_ON_UNDER_ONE,
	}
	//=============================
	// Class.
	//=============================
	public class EffectData
	{
		/// <summary>
		/// Database row id; several entries share it when more than one copy of an effect exists.
		/// </summary>
		public int m_nID;
		public Effect.EEFFECTCATEGORY m_eCategory;
		public EffectManager.EEFFECT_KIND m_eKind;
		public bool m_bLoop;
		public GameObject		m_cGameObject;
		public Transform		m_cTransform;
		public EffectRoot		m_cRoot;

		public Renderer[] m_cParticleRenderer
		{
			get
			{
				return m_cRoot != null ? m_cRoot.m_cRenderers : null;
			}
		}

		/// <summary>
		/// Accumulates the delta added on each UpdateExec pass; reset to zero by ResetEffectData,
		/// and by InitParticleEffectData only when the entry has an EffectRoot.
		/// </summary>
		public float m_fTime;
		/// <summary>
		/// Taken from the row's end_time; consulted only when positive, as a lifetime that can
		/// outlast the root's duration.
		/// </summary>
		public float m_fEndTime;

		public bool m_bUseLight;
		public Light m_cLight;
		
		public Effect.EEFFECTATTACH		m_eAtattchType;
		public Transform				m_cTraceTrans;
		public Vector3					m_vOffset;

		public SoundLabel.ESEID			m_eSound;

		public EffectManager.EEFFECT_TIMESCALE	m_eTimeScale;
		/// <summary>
		/// m_bActive true means playing; false with m_bStop true means reset but still listed in
		/// m_lstActive until a full duration elapses again; both false means idle in the pool.
		/// </summary>
		public bool m_bActive;

		public bool m_bStop;
	}

	public class EffectLoadReqData
	{
		/// <summary>
		/// eID_NULL for a pack request, whose asset carries its own ID table.
		/// </summary>
		public Effect.EEFFECTID m_eID;
		public AssetLoadHandle m_cHandle;
		/// <summary>
		/// Set once the loaded object has been registered, so later UpdateLoad passes skip this
		/// request.
		/// </summary>
		public bool m_bLoaded;
	}
	//=============================
	// Member.
	//=============================
	private ESEQ m_eSequence;
	/// <summary>
	/// Sub-step within the current sequence state; each state that uses it sets it back to 0 before
	/// moving on, so the next state starts at step 0.
	/// </summary>
	private int m_nStep;
	private GameObject m_cEffectRoot;
	private Transform m_cRootTrans;
	private Transform m_cPlayRootTrans;
	/// <summary>
	/// One bit per kind whose loading finished, at the bit index of the enum value: after common
	/// (2) and home (1) it holds 4 | 2 = 6.
	/// </summary>
	private int m_nLoadFlag;
	/// <summary>
	/// An entry's index in this list is the handle the play methods return and the value stored in
	/// m_lstActive.
	/// </summary>
	private List<EffectData> m_lstEffectPool = new List<EffectData>();
	/// <summary>
	/// Pool indices that are playing or in the stopped wait; AddActiveEffect keeps each index at
	/// most once, which UpdateExec relies on when it removes by value.
	/// </summary>
	private List<int> m_lstActive = new List<int>(256);
	/// <summary>
	/// Requests for the kind currently loading; emptied when UpdateLoad finishes.
	/// </summary>
	private List<EffectLoadReqData> m_lstLoadHandle = new List<EffectLoadReqData>();
	/// <summary>
	/// Registration count per effect ID; RegisterEffectPool creates instances only while the count
	/// is zero.
	/// </summary>
	private Dictionary<int, int> m_dicRefCountTable = new Dictionary<int, int>();
	private List<AssetLoadHandle> m_lstEffectTexHandle = new List<AssetLoadHandle>();
	private StringBuilder m_cStrTemp = new StringBuilder(256);
	//=============================
	// Method.
	//=============================
	public override EMANAGER_TYPE ManagerType() { return EMANAGER_TYPE.eEFFECT; }
	/// <summary>
	/// Init sets the sequence to eINIT_DATABASE; all loading then runs through Update.
	/// </summary>
	void Start() { Init(); }
	void Update() { UpdateSequence(); }

	/// <summary>
	/// Kinds listed here load as one pack asset instead of one asset per database row.
	/// </summary>
	private static readonly Dictionary<EEFFECT_KIND, string> EFFECT_PACK_TABLE = new Dictionary<EEFFECT_KIND, string>()
	{
		{EEFFECT_KIND.eBATTLE, "effect/effect_battle"},
	};

	/// <summary>
	/// Runs the states in order: database, hierarchy capacity, common load, home load, then exec.
	/// The battle load state is entered only through LoadStartEffect and returns to exec.
	/// </summary>
	void UpdateSequence()
	{
		switch ( m_eSequence )
		{
		case ESEQ.eINIT_DATABASE:
			UpdateInitDatabase(); break;
		case ESEQ.eINIT_EFFECT:
			// Sizes both roots' hierarchy capacity from the configured maximum before any instance
			// is parented under them.
			m_cRootTrans.hierarchyCapacity = ValueDefineManager.GetMaxValue_Int(ValueDefine.EVALUE_DEFINE_ID.EFFECT_HIERARCHY_CAPACITY);
			m_cPlayRootTrans.hierarchyCapacity = m_cRootTrans.hierarchyCapacity;
			m_eSequence = ESEQ.eLOAD_EFFECT_COMMON;
		break;
		case ESEQ.eLOAD_EFFECT_COMMON:
			UpdateLoadEffectKind( EEFFECT_KIND.eCOMMON, ESEQ.eLOAD_EFFECT_HOME ); break;
		case ESEQ.eLOAD_EFFECT_HOME:
			UpdateLoadEffectKind( EEFFECT_KIND.eHOME, ESEQ.eEXEC ); break;
		case ESEQ.eLOAD_EFFECT_BATTLE:
			UpdateLoadEffectKind( EEFFECT_KIND.eBATTLE, ESEQ.eEXEC ); break;
		case ESEQ.eEXEC:
			UpdateExec(); break;
		}
	}

	void UpdateInitDatabase()
	{
		// Step 0 repeats the request each frame until ReqLoadDB accepts it; step 1 polls until the
		// table is loaded, then fills the file name hashes.
		switch ( m_nStep )
		{
		case 0:
			if ( DatabaseManager.ReqLoadDB( SelroZa.EDB_ID.eDB_EFFECT ) )
				m_nStep ++;
			break;
		case 1:
			if ( DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_EFFECT ) )
			{
				SetupEffectHash();
				m_eSequence = ESEQ.eINIT_EFFECT;
				m_nStep = 0;
			}
			break;
		}
	}

	/// <summary>
	/// The index i advances only when an entry is kept unchanged; the removal and reset paths leave
	/// i in place.
	/// </summary>
	void UpdateExec()
	{
		if ( m_lstActive.Count <= 0 )
			return;
		
		bool bIsSlow = Mathf.Abs( Time.timeScale ) < 1f;
		bool bIsDefault = Mathf.Abs( Time.timeScale - 1f ) < 0.0001f;

		for ( int i = 0; i < m_lstActive.Count; )
		{
			int nList = m_lstActive[i];
			EffectManager.EffectData cData = m_lstEffectPool[ nList ];

			if ( !cData.m_bActive )
			{
				// Stopped entries keep advancing their time so they can be retired later; entries
				// that are inactive and not stopped are passed over.
				if ( cData.m_bStop )
				{
					if ( cData.m_eTimeScale == EEFFECT_TIMESCALE.eUNSCALED 
						|| cData.m_eTimeScale == EEFFECT_TIMESCALE.eUNSCALED_ON_UNDER_ONE
						)
					{
						if ( cData.m_cRoot != null )
							cData.m_cRoot.Simulate(GlobalParam.s_UnscaledDeltaTime, true, false);
						cData.m_fTime += GlobalParam.s_UnscaledDeltaTime;
					}
					else
					{
						cData.m_fTime += GlobalParam.s_DeltaTime;
                    }

                    // Without a root an entry retires on its first pass; with one it waits until
                    // m_fTime reaches the duration. For example, a 2 s duration at scaled 60 fps
                    // retires after about 120 passes.
                    if ( cData.m_cRoot == null || cData.m_fTime >= cData.m_cRoot.GetDuration() )
					{
						cData.m_bStop = false;
						cData.m_cTransform.SetParent(m_cRootTrans);
						// Remove by value deletes the item at position i because the list holds no
						// duplicates; i is not advanced because the next item has moved into slot
						// i.
						m_lstActive.Remove(nList);
						continue;
					}
				}
				i++;
				continue;
			}

			// Unscaled entries have their particles stepped by hand with the unscaled delta;
			// scaled entries only add the scaled delta to their time.
			if ( cData.m_eTimeScale == EEFFECT_TIMESCALE.eUNSCALED 
				|| cData.m_eTimeScale == EEFFECT_TIMESCALE.eUNSCALED_ON_UNDER_ONE
				)
			{
				if ( cData.m_cRoot != null )
					cData.m_cRoot.Simulate(GlobalParam.s_UnscaledDeltaTime, true, false);
				cData.m_fTime += GlobalParam.s_UnscaledDeltaTime;
			}
			else
			{
				cData.m_fTime += GlobalParam.s_DeltaTime;
            }

            // ループ、終了時間が0のものはパスとする.
            if (cData.m_bLoop)
			{	// パーティクル自体のループをチェック.
				// Looping entries are never retired here; they stay active until a stop call
				// resets them.
				i++;
				continue;
			}
			else if ( cData.m_cRoot != null && cData.m_fTime < cData.m_cRoot.GetDuration() )
			{
				// A non-looping entry with a root stays alive while its time is below the root's
				// duration.
				i++;
				continue;
			}
			else if ( cData.m_fEndTime > 0f && cData.m_fTime < cData.m_fEndTime )
			{
				// Past that duration, or with no root, a positive end_time extends life. With
				// duration 1.5 and end_time 3 the entry lasts until m_fTime reaches 3; with
				// end_time 0 it resets at 1.5.
				i++;
				continue;
			}

			// Resetting leaves the index listed and i unchanged, so the same entry is visited
			// again at once through the stopped branch, with its time restarted from zero.
			ResetEffectData( cData );
		}
	}

	/// <summary>
	/// Returns true once every request has been handled and all handles released; false means
	/// UpdateLoadEffectKind calls again next frame and already loaded requests are skipped.
	/// </summary>
	bool UpdateLoad()
	{
		if ( !DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_EFFECT ) )
			return false;

		EffectLoadReqData		cHandleData = null;
		GameObject				cLoaded = null;
		SelroZa.EffectInfo		cEffectInfo = null;

		float fBeginTime = Time.realtimeSinceStartup;
		bool bStructureEnd = true;
		float fElapsedTime = 0;

		int nNum = 0;
		// Snapshot of the count; RegisterEffectPool never adds requests, so the count stays valid
		// during the loop.
		int nAll = m_lstLoadHandle.Count;

		for( nNum=0; nNum < nAll; ++nNum )
		{
			cHandleData = m_lstLoadHandle[ nNum ];
			if ( cHandleData.m_bLoaded )
				continue;

			if ( cHandleData.m_cHandle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS )
			{
				cLoaded = cHandleData.m_cHandle.GetObject<GameObject>();

				// ロードされたデータが無い場合、次フレームにもう一度確認する .
				if ( cLoaded == null )
				{
					bStructureEnd = false;
				}
				else
				{
					cHandleData.m_bLoaded = true;

					// Pack 用.
					AssetPack cPack = cLoaded.GetComponent<AssetPack>();
					// In a pack, m_cAssetList and m_cTableIDList are parallel, so one load fills
					// the pool for many IDs. IDs with no database row give null info, which
					// RegisterEffectPool ignores.
					if ( cPack != null )
					{
						for ( int i = 0; i < cPack.m_cAssetList.Count; i++ )
						{
							Effect.EEFFECTID eID = (Effect.EEFFECTID) cPack.m_cTableIDList[i];
							if ( eID == Effect.EEFFECTID.eID_NULL ) continue;

							cEffectInfo = GetEffectInfo( eID );
							RegisterEffectPool( cEffectInfo, cPack.m_cAssetList[i] as GameObject );	// エフェクト.
						}
					}
					else
					{
						// A single asset request registers under the ID it was issued for.
						cEffectInfo = GetEffectInfo( cHandleData.m_eID );
						RegisterEffectPool( cEffectInfo, cLoaded );	// エフェクト.
					}
				}
			}
			else if ( m_lstLoadHandle[ nNum ].m_cHandle.GetLoadState() == EASSET_LOAD_STATE.eNONE )
			{
				bStructureEnd = false;	// ロード処理自体をはじめの1フレームかけてやるので.
			}
			else
			{
				// Any other load state releases the handle at once.
				AssetLoadManager.Unload(ref m_lstLoadHandle[ nNum ].m_cHandle, EASSET_LOAD_OWNER.eEFFECT);
			}

			// The budget is checked after each request, so one request can overrun it. With three
			// requests of 0.01 s each, the loop stops after the second (0.02 ≥ 0.016), and the
			// third is handled next frame.
			fElapsedTime = Time.realtimeSinceStartup - fBeginTime;
			if( fElapsedTime >= LOAD_STRUCTURE_FRAMETIME )
			{
				bStructureEnd = false ;
				break ;
			}
		}

		// ロード終了.
		
		if (bStructureEnd)
		{
			// Reached only when no request was deferred; all handles are released, since the pool
			// already holds instantiated copies.
			nAll = m_lstLoadHandle.Count;

			for( nNum=0; nNum < nAll; ++nNum )
			{
				AssetLoadManager.Unload( ref m_lstLoadHandle[ nNum ].m_cHandle, EASSET_LOAD_OWNER.eEFFECT );
			}
			m_lstLoadHandle.Clear();
		}

		return bStructureEnd;
	}

	/// <summary>
	/// The first registration of an ID creates its copies and later ones only raise the count. With
	/// n_create_count_and 3, the first load adds three entries and a second load just sets the
	/// count to 2.
	/// </summary>
	void RegisterEffectPool( SelroZa.EffectInfo cEffectInfo, GameObject cLoadedEffect )
	{
		// 同一のものが有ったら、再度読み込まないようにすs.
		if ( cEffectInfo == null )
			return;

		int nID = cEffectInfo.id;
		
		if ( !m_dicRefCountTable.ContainsKey( nID ) )
			m_dicRefCountTable.Add( nID, 0 );

		if ( m_dicRefCountTable[ nID ] == 0 )
		{
			int nCreateCount = 0;
			// A count of zero or less creates nothing, yet the ID is still counted as registered.
			nCreateCount = cEffectInfo.n_create_count_and;

			for ( int i =0; i < nCreateCount; i++ )
				CreateEffectData( cEffectInfo, cLoadedEffect );
		}

		m_dicRefCountTable[ nID ] ++ ;
	}

	EffectData CreateEffectData( SelroZa.EffectInfo cEffectInfo, GameObject cLoadedEffect, bool bLackEffectCreate = false )
	{
		// The copy is instantiated as a child of the root that Init deactivated, so it stays
		// hidden until InitParticleEffectData moves it to the play root.
		GameObject cGameObject = GameObject.Instantiate<GameObject>( cLoadedEffect, m_cRootTrans );
		cGameObject.name = cEffectInfo.str_file_name;

		// Passed true when GetPoolEffectData clones a pool instance; Instantiate already copied
		// the source's actor component.
		if( !bLackEffectCreate )
		{
			var eventEffectActor = cGameObject.AddComponent<TimelineEventEffectActor>();
			eventEffectActor.OnCreateEffect( cEffectInfo.id );
		}

		EffectData cRet = new EffectManager.EffectData();

		cRet.m_nID			= cEffectInfo.id;
		cRet.m_eCategory	= 	(Effect.EEFFECTCATEGORY) cEffectInfo.n_category;
		cRet.m_eKind		=	(EffectManager.EEFFECT_KIND) cEffectInfo.n_kind;
		cRet.m_bLoop		= cEffectInfo.b_loop;
		cRet.m_fEndTime		= cEffectInfo.end_time;

		cRet.m_cGameObject		= cGameObject;
		cRet.m_cTransform		= cGameObject.transform;

		cRet.m_eSound			= SoundManager.GetSEIDFromHash( cEffectInfo.sound );

		cRet.m_cRoot					= cGameObject.GetComponent<EffectRoot>();

		cRet.m_cLight					= cGameObject.GetComponentInChildren<Light>();
		if ( cRet.m_cRoot != null )
		{
			// Without an EffectRoot the database b_loop value stays in effect.
			cRet.m_bLoop = cRet.m_cRoot.IsLoop();	// パーティクル自体の設定が、通常の設定より優先される.
			cRet.m_cRoot.Stop();					// パーティクル切っておなさい.
		}

		if ( cRet.m_cLight != null )
		{
			cRet.m_bUseLight = true;
			// The light starts disabled; most play methods enable it, but PlayUIEffect does not.
			cRet.m_cLight.enabled = false;
		}

		cRet.m_eAtattchType		= (Effect.EEFFECTATTACH) cEffectInfo.n_attach;
		cRet.m_cTraceTrans		= null;
		cRet.m_vOffset			= GlobalParam.vZero;
		cRet.m_eTimeScale		= EEFFECT_TIMESCALE.eSCALED;
		cRet.m_bActive			= false;
		cRet.m_bStop			= false;


		// レイヤ調整.
		int nLayer = (int) AssetData.ELAYER_ID.FRONT_3D_UI;
		GameObjectUtil.SetLayer( cGameObject, nLayer );

		cRet.m_cTransform.position = LOST_POS;

		// The new entry's handle is its index here, equal to Count before this Add;
		// GetPoolEffectData relies on that when it reports a cloned handle.
		m_lstEffectPool.Add( cRet );

		return cRet;
	}
	
	/// <summary>
	/// Step 0 repeats LoadRequestFromKind until it succeeds; step 1 polls UpdateLoad. On completion
	/// it sets the kind's bit and moves to eNext with the step back at 0.
	/// </summary>
	void UpdateLoadEffectKind( EEFFECT_KIND eKind, ESEQ eNext )
	{
		switch ( m_nStep )
		{
		case 0:
			if ( LoadRequestFromKind( eKind ) ) m_nStep ++;
			break;
		case 1:
			if ( UpdateLoad() )
			{
				m_nStep = 0;
				m_nLoadFlag |= ( ( 1 << (int) eKind ) );
				m_eSequence = eNext;
			}
			break;
		}
	}

	/// <summary>
	/// Only eBATTLE changes the sequence, and the load starts on the next Update. The method
	/// returns true whenever an instance exists, whatever the kind.
	/// </summary>
	public static bool LoadStartEffect(EEFFECT_KIND eKind)
	{
		if ( !IsInstance )
			return false;

		switch ( eKind )
		{
		case EEFFECT_KIND.eBATTLE:
			Instance.m_eSequence = ESEQ.eLOAD_EFFECT_BATTLE;
			break;
		default:
			// Home,Common はアプリ起動後からロードされており、
			// 再度そのロードを実行されると運用上、不都合が生じる可能性があるので注意.
			break;
		}
		return true;
	}

	public static void DestroyEffect(EEFFECT_KIND eKind)
	{
		if ( IsInstance )
			Instance.DestroyEffectObject( eKind );
	}

	/// <summary>
	/// True only in eEXEC, so it also turns false while a battle load is running.
	/// </summary>
	public static bool IsLoadEnd()
	{
		if ( !IsInstance ) return false;
		return Instance.m_eSequence == ESEQ.eEXEC;
	}


	//=====================================================

	private bool LoadRequestFromKind( EEFFECT_KIND eKind )
	{
		// Returns false when the table is not ready or a load cannot start; UpdateLoadEffectKind
		// then stays on step 0 and retries next frame.
		bool bVal = false;

		bVal = DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_EFFECT );
		if ( !bVal ) return false;

		SelroZa.EffectMstData cEffect = DatabaseManager.s_cEffect; 
		if ( cEffect == null ) return false;

		if ( IsPackedEffect( eKind ) )
		{
			var data = new EffectLoadReqData();
			data.m_eID = Effect.EEFFECTID.eID_NULL;
			// A packed kind is one request for the whole pack, with ID eID_NULL.
			data.m_cHandle = AssetLoadManager.Load<GameObject>( EFFECT_PACK_TABLE[ eKind ], EASSET_LOAD_OWNER.eEFFECT );
			data.m_bLoaded = false;
			if ( data.m_cHandle == null )
				return false;
			m_lstLoadHandle.Add( data );
        }
		else
		{
            int nKind = (int)eKind;
            int nEffectNum = cEffect.data.Length;
            for (int i = 0; i < nEffectNum; i++)
            {
                // A non-packed kind issues one LoadRequestFromID per row whose n_kind matches, and
                // stops at the first failure.
                if (cEffect.data[i].n_kind != nKind) continue;

                bVal = LoadRequestFromID((Effect.EEFFECTID)cEffect.data[i].id);
                if (!bVal) return false;
            }
        }

		return true;
	}

	/// <summary>
	/// Queues a load for the first row whose id matches. An ID with no row returns true having
	/// queued nothing; eID_NULL returns false.
	/// </summary>
	private bool LoadRequestFromID( Effect.EEFFECTID eEffectID )
	{
		bool bVal = false;
		if ( eEffectID == Effect.EEFFECTID.eID_NULL ) return false;
		
		bVal = DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_EFFECT );
		if ( !bVal ) return false;

		SelroZa.EffectMstData cEffect = DatabaseManager.s_cEffect; 
		if ( cEffect == null ) return false;
		
		bVal = AssetLoadManager.IsInit();
		if ( !bVal ) return false;
		
		int nEffectNum = 0;

		int nBufID = (int) eEffectID;

		nEffectNum = cEffect.data.Length;

		for ( int i = 0; i < nEffectNum; i++ )
		{
			if ( cEffect.data[i].id != nBufID ) continue;

			EEFFECT_KIND eKind = (EEFFECT_KIND) cEffect.data[ i ].n_kind;
			
			//====================================================
			// Packed Effect.
			if ( IsPackedEffect( eKind ) )
			{
				// A packed kind requests the whole pack instead; the result is ignored and true is
				// returned.
				LoadRequestFromKind( eKind );
			}
			else
			{
				// Path is "effect/" + str_forder + str_file_name with no separator added, so
				// folder "a/" and file "b" give "effect/a/b".
				m_cStrTemp.Length = 0;
				m_cStrTemp.Append( "effect/" );
				m_cStrTemp.Append( cEffect.data[ i ].str_forder );
				m_cStrTemp.Append( cEffect.data[ i ].str_file_name );
			
				EffectLoadReqData cData = new EffectLoadReqData();
				cData.m_eID		= eEffectID;
				cData.m_cHandle = AssetLoadManager.Load<GameObject>( m_cStrTemp.ToString(), EASSET_LOAD_OWNER.eEFFECT );
				cData.m_bLoaded = false;
				if ( cData.m_cHandle == null )
					return false;

				// 常時読み込みテーブルに追加.
				m_lstLoadHandle.Add( cData );
			}
			break;
		}
		return true ;
	}

	void Init()
	{
		// ルートを配置.
		// 配置ルートを削除した場合、ここの値も.
		m_cEffectRoot = new GameObject( EFFECT_ROOT_NAME );
		// Both roots survive scene loads. The effect root is inactive, which hides every instance
		// parked under it.
		UnityEngine.Object.DontDestroyOnLoad( m_cEffectRoot );
		m_cRootTrans = m_cEffectRoot.transform;
		m_cEffectRoot.SetActive( false );

		var playRoot = new GameObject( EFFECT_PLAY_ROOT_NAME );
		UnityEngine.Object.DontDestroyOnLoad( playRoot );
		// The play root is created at the origin with identity rotation, so SetupTraceEffect can
		// write world-space values into local position and rotation.
		m_cPlayRootTrans = playRoot.transform;

		if ( m_cStrTemp == null )
			m_cStrTemp = new StringBuilder(256);

		// 初期化後にできるエフェクトデータに影響があるため先に初期化
		m_lstEffectPool.Clear();

		m_lstActive.Clear();
		
		m_lstEffectTexHandle.Clear();
		m_lstLoadHandle.Clear();

		m_dicRefCountTable.Clear();

		// No kind counts as loaded until UpdateLoadEffectKind sets its bit.
		m_nLoadFlag = 0;

		// 最初のエフェクト.
		m_eSequence = ESEQ.eINIT_DATABASE;
	}

	// カメラに映るかどうか.
	private bool CheckCanGenerate( Vector3 vPosition )
	{
		var cameraView = Camera.main.worldToCameraMatrix;
		var cameraProj = Camera.main.projectionMatrix;
		var cameraViewProj = cameraProj * cameraView;

		var viewPosition = cameraViewProj * new Vector4( vPosition.x, vPosition.y, vPosition.z, 1.0f);

		if( viewPosition.w == 0.0f )
			return true;

		float fx = viewPosition.x / viewPosition.w;
		float fy = viewPosition.y / viewPosition.w;
		float fz = viewPosition.z / viewPosition.w;

		if( fx < -1.0f || fx > 1.0f ||
			fy < -1.0f || fy > 1.0f ||
			fz < -1.0f || fz > 1.0f )
			return false;

		return true;
	}

#region public method.
	/// <summary>
	/// Plays at a position, parented to the play root, and returns the pool index or ERROR_HANDLE.
	/// </summary>
	public static int PlayEffect( Effect.EEFFECTID eEffectID, ref Vector3 vPos, bool bTimeScale = true, bool bAddOnShort = true )
	{
		int nReturn = EffectManager.ERROR_HANDLE;
		if ( !IsInstance )
			return nReturn;
		EffectManager instance = Instance;

		EffectManager.EffectData cEffectData = instance.GetPoolEffectData( eEffectID, ref nReturn, bAddOnShort );
		if ( cEffectData == null )
			return nReturn;
		// Assigned under the current parent, before InitParticleEffectData reparents with the
		// world position kept.
		cEffectData.m_cTransform.localPosition = vPos;
		cEffectData.m_cTraceTrans = null;

		instance.InitParticleEffectData( cEffectData );

		// bTimeScale false makes the effect advance on unscaled time.
		cEffectData.m_eTimeScale = bTimeScale ? EffectManager.EEFFECT_TIMESCALE.eSCALED : EffectManager.EEFFECT_TIMESCALE.eUNSCALED;

		if ( cEffectData.m_bUseLight )
			cEffectData.m_cLight.enabled = true;

		// Listing the handle is what lets UpdateExec advance and retire the entry.
		instance.AddActiveEffect( nReturn );

		return nReturn;
	}

	/// <summary>
	/// Plays as a child of cParent, following it fully.
	/// </summary>
	public static int PlayEffect( Effect.EEFFECTID eEffectID, ref Transform cParent, ref Vector3 vPos, bool bTimeScale = true, bool bAddOnShort = true )
	{
		int nReturn = EffectManager.ERROR_HANDLE;
		if ( !IsInstance )
			return nReturn;
		EffectManager instance = Instance;

		EffectManager.EffectData cEffectData = instance.GetPoolEffectData( eEffectID, ref nReturn, bAddOnShort );
		if ( cEffectData == null )
			return nReturn;

		// Without bTrace this first moves the entry to the play root and clears the trace fields,
		// so the follow setup must come after it.
		instance.InitParticleEffectData( cEffectData );

		cEffectData.m_cTraceTrans = cParent;
		cEffectData.m_cTransform.SetParent( cParent, false );
		cEffectData.m_cTransform.localPosition = vPos;
		cEffectData.m_eAtattchType = Effect.EEFFECTATTACH.eID_FULL;

		cEffectData.m_eTimeScale = bTimeScale ? EffectManager.EEFFECT_TIMESCALE.eSCALED : EffectManager.EEFFECT_TIMESCALE.eUNSCALED;

		if ( cEffectData.m_bUseLight )
			cEffectData.m_cLight.enabled = true;

		instance.AddActiveEffect( nReturn );
		
		return nReturn;
	}
	
	/// <summary>
	/// Has no bAddOnShort parameter, so a busy effect is always cloned under the default.
	/// </summary>
	public static int PlayEffect( Effect.EEFFECTID eEffectID, ref Vector3 vPos, ref Quaternion qRot, bool bTimeScale = true )
	{
		int nReturn = EffectManager.ERROR_HANDLE;
		if ( !IsInstance )
			return nReturn;
		EffectManager instance = Instance;

		EffectManager.EffectData cEffectData = instance.GetPoolEffectData( eEffectID, ref nReturn );
		if ( cEffectData == null )
			return nReturn;

		instance.InitParticleEffectData( cEffectData );

		cEffectData.m_cTransform.position = vPos;
		cEffectData.m_cTransform.rotation = qRot;

		cEffectData.m_eTimeScale = bTimeScale ? EffectManager.EEFFECT_TIMESCALE.eSCALED : EffectManager.EEFFECT_TIMESCALE.eUNSCALED;

		if ( cEffectData.m_bUseLight )
			cEffectData.m_cLight.enabled = true;

		instance.AddActiveEffect( nReturn );
		return nReturn;
	}

	/// <summary>
	/// Plays relative to cTrans; eAttach decides whether the effect follows cTrans or keeps the
	/// pose it had at the start.
	/// </summary>
	public static int PlayEffect( Effect.EEFFECTID eEffectID, ref Transform cTrans, ref Vector3 vOffset, ref Quaternion qRot, Effect.EEFFECTATTACH eAttach = Effect.EEFFECTATTACH.eID_NULL, bool bTimeScale = true, bool bAddOnShort = true )
	{
		int nReturn = EffectManager.ERROR_HANDLE;
		if ( !IsInstance )
			return nReturn;
		EffectManager instance = Instance;

		EffectManager.EffectData cEffectData = instance.GetPoolEffectData( eEffectID, ref nReturn, bAddOnShort );
		if ( cEffectData == null )
			return nReturn;

		// bTrace true keeps the current parent, leaving placement to SetupTraceEffect.
		instance.InitParticleEffectData( cEffectData, true );

		instance.SetupTraceEffect( ref cEffectData, ref cTrans, ref vOffset, ref qRot, eAttach );

		cEffectData.m_eTimeScale = bTimeScale ? EffectManager.EEFFECT_TIMESCALE.eSCALED : EffectManager.EEFFECT_TIMESCALE.eUNSCALED;

		if ( cEffectData.m_bUseLight )
			cEffectData.m_cLight.enabled = true;
		
		instance.AddActiveEffect( nReturn );
		
		return nReturn;
	}

	/// <summary>
	/// bPause true makes the effect run on unscaled time. The light is not enabled, and bAutoAdd
	/// defaults to false, so ERROR_HANDLE is returned when every copy is busy.
	/// </summary>
	public static int PlayUIEffect( Effect.EEFFECTID eEffectID,  ref Vector3 vPos, bool bPause = false, bool bAutoAdd = false )
	{
		int nReturn = EffectManager.ERROR_HANDLE;
		if ( !IsInstance )
			return nReturn;
		EffectManager instance = Instance;

		EffectManager.EffectData cEffectData = instance.GetPoolEffectData( eEffectID, ref nReturn, bAutoAdd );
		if ( cEffectData == null )
			return nReturn;

		instance.InitParticleEffectData( cEffectData );

		cEffectData.m_eTimeScale = bPause ? EffectManager.EEFFECT_TIMESCALE.eUNSCALED : EffectManager.EEFFECT_TIMESCALE.eSCALED;

		cEffectData.m_cTransform.position = vPos;

		instance.AddActiveEffect( nReturn );
		return nReturn;
	}

	/// <summary>
	/// Points every child particle system's shape module at the given skinned mesh; the effect
	/// always runs on unscaled time.
	/// </summary>
	public static int PlayMeshEffect( Effect.EEFFECTID eEffectID, SkinnedMeshRenderer cSkinnedMeshRender )
	{
		int nReturn = EffectManager.ERROR_HANDLE;

		if ( !EffectManager.IsInstance )
			return nReturn;
		EffectManager instance = EffectManager.Instance;
		EffectManager.EffectData cEffectData = instance.GetPoolEffectData( eEffectID, ref nReturn );
		if ( cEffectData == null ) return nReturn;

		cEffectData.m_cTransform.position = GlobalParam.vZero;
		cEffectData.m_cTransform.rotation = GlobalParam.qIdentity;

		ParticleSystem[] cParticleList = cEffectData.m_cGameObject.GetComponentsInChildren<ParticleSystem>();
		if ( cParticleList == null ) return nReturn;
		for ( int i =0; i < cParticleList.Length; i++ )
		{
			ParticleSystem.ShapeModule cSet = cParticleList[i].shape;
			cSet.skinnedMeshRenderer = cSkinnedMeshRender;
		}
		
		if ( cEffectData.m_bUseLight )
			cEffectData.m_cLight.enabled = true;

		instance.InitParticleEffectData( cEffectData );

		cEffectData.m_eTimeScale = EffectManager.EEFFECT_TIMESCALE.eUNSCALED;

		instance.AddActiveEffect( nReturn );
		return nReturn;
	}

	/// <summary>
	/// For attach types other than the two handled below, only the attach type and offset are
	/// stored and the transform is left as it was.
	/// </summary>
	private void SetupTraceEffect( ref EffectData cEffectData, ref Transform cTrans, ref Vector3 vOffset, ref Quaternion qRot, Effect.EEFFECTATTACH eAttach = Effect.EEFFECTATTACH.eID_NULL )
	{
		cEffectData.m_eAtattchType = eAttach;
		cEffectData.m_vOffset	= vOffset;
		
		// 位置合わせ.
		switch ( eAttach )
		{
		case Effect.EEFFECTATTACH.eID_NULL:
			// 親のオブジェクトの影響を受けないエフェクト.
			cEffectData.m_cTransform.SetParent( m_cPlayRootTrans, false );
			// The world pose is computed once: cTrans at (10,0,0) with identity rotation and
			// offset (0,1,0) gives (10,1,0), which stays fixed as cTrans moves.
			cEffectData.m_cTransform.localPosition	= cTrans.position + cTrans.TransformVector( vOffset );
			cEffectData.m_cTransform.localRotation	= cTrans.rotation * qRot;
			return;
		case Effect.EEFFECTATTACH.eID_FULL:
			// 完全に影響を受けるエフェクト.
			cEffectData.m_cTransform.SetParent( cTrans , false );
			cEffectData.m_cTransform.localPosition	= vOffset;
			cEffectData.m_cTransform.localRotation	= qRot;
			return;
		}
	}

	/// <summary>
	/// No range check; the handle must be a pool index returned by a play method.
	/// </summary>
	public static EffectData GetEffectData( ref int refHandle )
	{
		if ( refHandle == EffectManager.ERROR_HANDLE )
			return null;
		return EffectManager.Instance.m_lstEffectPool[ refHandle ];
	}

	/// <summary>
	/// Detaches an entry from whatever it follows, keeping its current world pose.
	/// </summary>
	public static void SetEffectTransformOriginParent( int refHandle )
	{
		if ( refHandle == EffectManager.ERROR_HANDLE )
			return;
		GameObject cEffect = EffectManager.Instance.m_lstEffectPool[ refHandle ].m_cGameObject;
		cEffect.transform.SetParent( EffectManager.Instance.m_cPlayRootTrans, true );
	}
	
	/// <summary>
	/// Like the parented PlayEffect, but also returns the entry and writes the handle through
	/// refHandle.
	/// </summary>
	public static EffectData PlayEffect( Effect.EEFFECTID eEffectID, ref int refHandle, ref Transform cParent, ref Vector3 vPos, bool bTimeScale = true, bool bAddOnShort = true )
	{
		int nReturn = EffectManager.ERROR_HANDLE;
		EffectData cReturn = null;
		if ( !EffectManager.IsInstance )
		{
			refHandle = nReturn;
			return cReturn;
		}
		EffectManager instance = EffectManager.Instance;

		EffectManager.EffectData cEffectData = instance.GetPoolEffectData( eEffectID, ref nReturn, bAddOnShort );
		if ( cEffectData == null )
			return cReturn;

		instance.InitParticleEffectData( cEffectData, true );

		cEffectData.m_cTraceTrans = cParent;
		cEffectData.m_cTransform.SetParent( cParent, false );
		cEffectData.m_cTransform.localPosition = vPos;
		cEffectData.m_eAtattchType = Effect.EEFFECTATTACH.eID_FULL;

		cEffectData.m_eTimeScale = bTimeScale ? EffectManager.EEFFECT_TIMESCALE.eSCALED : EffectManager.EEFFECT_TIMESCALE.eUNSCALED;

		if ( cEffectData.m_bUseLight )
			cEffectData.m_cLight.enabled = true;

		instance.AddActiveEffect( nReturn );
		
		refHandle = nReturn ;

		return cEffectData;
	}

	// エフェクトが無い場合で生成フラグが立っている場合生成する.
	private EffectData GetPoolEffectData( Effect.EEFFECTID eEffectID, ref int refHandle, bool bAddOnShort = true )
	{
		// Scans the pool for the first idle entry with the ID; its index becomes the handle. If
		// only busy matches exist and bAddOnShort is set, the last busy match is cloned.
		refHandle = EffectManager.ERROR_HANDLE;
		EffectData cReturn = null;

		// EffectData 配列から再生していないエフェクトを探す.
		for ( int i = 0; i < m_lstEffectPool.Count; i ++ )
		{
			EffectData cBuf = m_lstEffectPool[i];
			if ( cBuf == null ) continue;

			if ( cBuf.m_nID != (int) eEffectID )
				continue;

			// A match whose object is gone ends the search.
			if ( cBuf.m_cGameObject == null )
				break;

			if ( cBuf.m_bActive )
			{	// 該当エフェクトは再生中、次の同一エフェクトを探す.
				cReturn = cBuf;
				continue;
			}

			// OK.
			refHandle = i;
			return cBuf;
		}

		if ( cReturn != null )
		{
			if ( bAddOnShort == true )
			{
				// The clone's handle is the current Count, since CreateEffectData appends it at
				// that index.
				refHandle = m_lstEffectPool.Count;
				EffectData cAdd = CreateEffectData( GetEffectInfo(eEffectID), cReturn.m_cGameObject, true );
				return cAdd;
			}
			else
			{
				return null;
			}
		}

		return null;
	}

	/// <summary>
	/// Works only on listed handles. The entry is reset but stays listed in the stopped wait until
	/// UpdateExec retires it, and the caller's handle becomes ERROR_HANDLE.
	/// </summary>
	public static bool StopEffect( ref int refHandle )
	{
		if ( refHandle == EffectManager.ERROR_HANDLE )
			return false;

		if ( !EffectManager.IsInstance )
			return false;

		EffectManager cInstance = EffectManager.Instance;

		if ( cInstance.m_lstActive.Count == 0 )
			return false;

		if ( !cInstance.m_lstActive.Contains( refHandle ) )
			return false;

		cInstance.ResetEffectData( cInstance.m_lstEffectPool[ refHandle ] );
		refHandle = EffectManager.ERROR_HANDLE;
		return true;
	}

	public static void StopAllEffect()
	{
		// eID_MAX acts as a wildcard, matching every category.
		EffectManager.StopCategoryActiveEffect( Effect.EEFFECTCATEGORY.eID_MAX );
	}

	/// <summary>
	/// Resets listed entries of the category. bForceStop also unlists them at once and returns them
	/// to the hidden root; without it they go through the stopped wait in UpdateExec.
	/// </summary>
	public static void StopCategoryActiveEffect( Effect.EEFFECTCATEGORY eCategory = Effect.EEFFECTCATEGORY.eID_MAX, bool bForceStop = true )
	{
		// Active なものだけ、無効化する.
		if ( !EffectManager.IsInstance )
			return;

		EffectManager cInstance = EffectManager.Instance;
		if ( cInstance.m_lstActive == null )
			return;

		EffectManager.EffectData cEffectData = null;

		int nPoolIndex = EffectManager.ERROR_HANDLE;

		for ( int i = 0; i < cInstance.m_lstActive.Count; i ++ )
		{
			nPoolIndex	= cInstance.m_lstActive[i];
			cEffectData = cInstance.m_lstEffectPool[ nPoolIndex ];

			if ( eCategory != cEffectData.m_eCategory 
				&& eCategory != Effect.EEFFECTCATEGORY.eID_MAX )
				continue;

			cInstance.ResetEffectData( cEffectData );

			if ( bForceStop )
			{
				// 親をルートに戻す.
				if ( cEffectData.m_cTransform != null )
				{
					cEffectData.m_cTransform.SetParent( cInstance.m_cRootTrans );
					cEffectData.m_bStop = false;
				}
				cInstance.m_lstActive.RemoveAt( i );
				// Steps back because RemoveAt moved the next item into slot i.
				i --;
			}
		}
	}

	/// <summary>
	/// Walks the whole pool, idle entries included. Remove(i) removes the value i, the pool index,
	/// not the item at position i.
	/// </summary>
	public static void StopCategoryEffect( Effect.EEFFECTCATEGORY eCategory = Effect.EEFFECTCATEGORY.eID_MAX, bool bForceStop = true )
	{
		if ( !EffectManager.IsInstance )
			return;

		EffectManager cInstance = EffectManager.Instance;
		if ( cInstance.m_lstEffectPool == null )
			return;

		int nNum = cInstance.m_lstEffectPool.Count;

		for ( int i = 0; i < nNum; i ++ )
		{
			if ( eCategory != cInstance.m_lstEffectPool[ i ].m_eCategory 
				&& Effect.EEFFECTCATEGORY.eID_MAX != eCategory
				)
				continue;

			cInstance.ResetEffectData( cInstance.m_lstEffectPool[ i ] );

			if ( bForceStop )
			{
				// 親をルートに戻す.
				cInstance.m_lstEffectPool[ i ].m_cTransform.SetParent( cInstance.m_cRootTrans );
				cInstance.m_lstEffectPool[ i ].m_bStop = false;
				cInstance.m_lstActive.Remove( i );
			}
		}
	}

	/// <summary>
	/// Empties the active list first, then resets, reparents and deactivates every pool object;
	/// InitParticleEffectData reactivates an object on its next play.
	/// </summary>
	public static void DeactiveAllEffect()
	{
		if ( !EffectManager.IsInstance )
		{
			return;
		}

		EffectManager instance = EffectManager.Instance;
		
		// 有効リストをクリアー.
		instance.m_lstActive.Clear();

		// 全エフェクトを終了に設定.
		for ( int i = 0; i < instance.m_lstEffectPool.Count; i ++ )
		{
			instance.ResetEffectData( instance.m_lstEffectPool[ i ] );

			instance.m_lstEffectPool[ i ].m_cTransform.SetParent( instance.m_cRootTrans );
			instance.m_lstEffectPool[i].m_bStop = false;

			if ( instance.m_lstEffectPool[ i ] != null )
			{
				if ( instance.m_lstEffectPool[ i ].m_cGameObject.activeSelf )
				{
					instance.m_lstEffectPool[ i ].m_cGameObject.SetActive( false );
				}
				continue;
			}
		}
	}

	/// <summary>
	/// Activates the object, puts it on the front UI layer, optionally moves it to the play root,
	/// restarts its particles and marks it playing.
	/// </summary>
	private void InitParticleEffectData( EffectData cEffectData, bool bTrace = false )
	{
		if ( !cEffectData.m_cGameObject.activeSelf )
			cEffectData.m_cGameObject.SetActive( true );

		int nLayer = (int) AssetData.ELAYER_ID.FRONT_3D_UI;

		if ( cEffectData.m_cGameObject.layer != nLayer )
			GameObjectUtil.SetLayer( cEffectData.m_cGameObject, nLayer );

		if ( false == bTrace )
			cEffectData.m_cTransform.SetParent( m_cPlayRootTrans );

		if ( cEffectData.m_cRoot != null )
		{
			// Clear before Play discards particles left over from the entry's previous use.
			cEffectData.m_cRoot.Clear();
			cEffectData.m_fTime	= 0f;
			cEffectData.m_cRoot.Play();
		}

		// Clears the attach and trace fields; callers that follow a transform set them after this
		// call.
		cEffectData.m_eAtattchType	= Effect.EEFFECTATTACH.eID_NULL;
		cEffectData.m_cTraceTrans	= null;
		cEffectData.m_bActive		= true;
		cEffectData.m_bStop			= false;

	}
#endregion

#region private method.
	void DestroyEffectObject( EEFFECT_KIND eKind )
	{
		List<int> lstDestroyList = new List<int>();
		for ( int i = 0; i < m_lstEffectPool.Count; i ++ )
		{
			if ( m_lstEffectPool[ i ].m_eKind == eKind )
				lstDestroyList.Add( m_lstEffectPool[ i ].m_nID );
		}
	}

	void DestroyEffectObject( Effect.EEFFECTID eID )
	{

		int nIDInt = (int) eID;
		int nRealNum = 0;
		int nDataNum = 0;

		nRealNum = 0;

		if ( !m_dicRefCountTable.ContainsKey( nIDInt ) )
		{
			m_dicRefCountTable.Add( nIDInt, 0 );
			return;
		}
		else if ( m_dicRefCountTable[ nIDInt ] <= 0 )
		{
			return;
		}

		for ( int i = 0; i < m_lstEffectPool.Count; i ++ )
		{
			if ( m_lstEffectPool[ i ].m_nID == nIDInt )
			{
				GameObject.Destroy( m_lstEffectPool[ i ].m_cGameObject );
				m_lstEffectPool[i].m_cGameObject = null;
			}
		}

		// 図リムーブ.
		for ( int i = m_lstEffectPool.Count -1; i >= 0; i-- )
		{
			if ( m_lstEffectPool[ i ].m_nID == nIDInt )
				m_lstEffectPool.Remove( m_lstEffectPool[i] );
		}

		m_dicRefCountTable[ nIDInt ] = 0;
	}

	/// <summary>
	/// Looks only at listed handles; an unlisted handle reports false.
	/// </summary>
	public static bool GetEffectLoopFlag( int nHandle )
	{
		if ( nHandle == EffectManager.ERROR_HANDLE )
			return false;

		if ( EffectManager.IsInstance )
		{
			EffectData cData = EffectManager.Instance.GetActiveEffect( nHandle );
			if ( cData != null )
                return cData.m_bLoop;
        }

        return false;
	}

	/// <summary>
	/// A stopped entry that is still listed reports false, since m_bActive is already cleared.
	/// </summary>
	public static bool IsActive( int nHandle )
	{
		if ( nHandle == EffectManager.ERROR_HANDLE )
			return false;
		
		if ( EffectManager.IsInstance )
		{
			EffectData cData = EffectManager.Instance.GetActiveEffect( nHandle );
			if ( cData != null ) return cData.m_bActive;
		}

		return false;
	}

	/// <summary>
	/// Relies on the root's IsAlive. Without a root, or for an unlisted handle, it reports false,
	/// so a retired handle never reads as ended.
	/// </summary>
	public static bool IsEnd( int nHandle )
	{
		if ( nHandle == EffectManager.ERROR_HANDLE )
			return false;

		if ( EffectManager.IsInstance )
		{
			EffectData cData = EffectManager.Instance.GetActiveEffect( nHandle );

			if ( cData != null && cData.m_cRoot != null )
			{
				return !cData.m_cRoot.IsAlive();
			}
		}

		return false;
	}

	public static bool DoubleCheckList( List<Effect.EEFFECTID> lstEffect, Effect.EEFFECTID eEffectID )
	{
		return lstEffect.Contains( eEffectID );
	}

	/// <summary>
	/// Ignores indices already present, keeping the list free of duplicates.
	/// </summary>
	private void AddActiveEffect( int nPoolIndex )
	{
		if ( m_lstActive == null )
			return ;
		if ( !m_lstActive.Contains( nPoolIndex ) )
			m_lstActive.Add( nPoolIndex );
	}

	/// <summary>
	/// Returns the pool entry only if the handle is listed, whether playing or in the stopped wait.
	/// </summary>
	private EffectData GetActiveEffect(int nHandle)
	{
		if ( m_lstActive == null )
			return null;

		int nCount = m_lstActive.Count;
		for ( int i = 0; i < nCount; i ++ )
		{
			if ( m_lstActive[ i ] == nHandle )
			{
				return m_lstEffectPool[ nHandle ];
			}
		}

		return null;
	}

    public static Transform GetRootTrans()
    {
        if (EffectManager.IsInstance)
        {
            return EffectManager.Instance.m_cRootTrans;
        }

        return null;
    }

    /// <summary>
    /// Stops the particles, parks the transform at LOST_POS with unit scale under the play root,
    /// turns the light off and marks the entry inactive. m_bStop is set only when the transform
    /// exists, which starts the stopped wait in UpdateExec.
    /// </summary>
    private void ResetEffectData(EffectData cEffectData)
	{
		if ( cEffectData == null )
			return;

		// 親の影響を受けない、パーティクルを止める.
		if ( cEffectData.m_cRoot != null )
		{
			cEffectData.m_cRoot.Stop();
		}

		if ( cEffectData.m_cTransform != null )
		{
			cEffectData.m_cTransform.position = LOST_POS;
			cEffectData.m_cTransform.localScale = GlobalParam.vOne;
			cEffectData.m_cTransform.SetParent( m_cPlayRootTrans );
			cEffectData.m_bStop = true;
		}


		if ( cEffectData.m_bUseLight )
		{
			cEffectData.m_cLight.enabled = false;
		}

		cEffectData.m_fTime		= 0;
		cEffectData.m_eAtattchType = Effect.EEFFECTATTACH.eID_NULL;
		cEffectData.m_cTraceTrans = null;
		cEffectData.m_vOffset	= GlobalParam.vZero;
		cEffectData.m_bActive	= false;
	}

#region Get methods.
	/// <summary>
	/// Linear search over the rows; null when the table is not loaded or the ID is missing.
	/// </summary>
	private SelroZa.EffectInfo GetEffectInfo( Effect.EEFFECTID eID )
	{
		// DBから値を取ってくるので、遅いと思う.
		// 同時使用しているエフェクトの数だけ呼ばれます.(実行中はキャッシュするべき).
		if ( DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_EFFECT ) )
		{
			SelroZa.EffectInfo[] aInfoList = DatabaseManager.s_cEffect.data;

			for ( int i = 0; i < aInfoList.Length; i ++ )
			{
				if ( aInfoList[i].id == (int) eID )
					return aInfoList[i];
			}
		}
		return null;
	}

	private Effect.EEFFECTID GetEffectID( string strEffectName )
	{
		// DBから値を取ってくるので、遅いと思う.
		// 同時使用しているエフェクトの数だけ呼ばれます.(実行中はキャッシュするべき).
		if ( DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_EFFECT ) )
		{
			if ( DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_EFFECT ) )
			{
				SelroZa.EffectInfo[] aInfoList = DatabaseManager.s_cEffect.data;

				for ( int i = 0; i < aInfoList.Length; i ++ )
				{
					if ( aInfoList[i].str_file_name == strEffectName )
						return (Effect.EEFFECTID) aInfoList[i].id;
				}
			}
		}
		return Effect.EEFFECTID.eID_NULL;
	}

	private static bool IsPackedEffect(EffectManager.EEFFECT_KIND eKind)
	{
		return EFFECT_PACK_TABLE.ContainsKey(eKind);
	}
	
	/// <summary>
	/// Runs once after the table loads and fills each row's hash from its file name, which
	/// ConvertFileNameHashValueToEffectID matches against.
	/// </summary>
	private void SetupEffectHash()
	{
		SelroZa.EffectInfo[] aInfoList = DatabaseManager.s_cEffect.data;
		for ( int i = 0; i < aInfoList.Length; i ++ )
		{
			aInfoList[i].hash = UtilHash.GetStringHash( aInfoList[i].str_file_name );
		}
	}

	/// <summary>
	/// The table must already be loaded. The first row whose hash matches wins, and eID_NULL is
	/// returned when none does.
	/// </summary>
	public static Effect.EEFFECTID ConvertFileNameHashValueToEffectID( int nHashID )
	{
		Effect.EEFFECTID eReturn = Effect.EEFFECTID.eID_NULL;
		SelroZa.EffectInfo[] aInfoList = DatabaseManager.s_cEffect.data;
		for ( int i = 0; i < aInfoList.Length; i ++ )
		{
			if ( aInfoList[i].hash  == nHashID )
			{
				eReturn = (Effect.EEFFECTID) aInfoList[i].id;
				break;
			}
		}

		return eReturn;
	}

	/// <summary>
	/// Matches label_hash, a separate field that SetupEffectHash does not fill.
	/// </summary>
	public static Effect.EEFFECTID GetEffectID( long nHashID )
	{
		Effect.EEFFECTID eReturn = Effect.EEFFECTID.eID_NULL;
		SelroZa.EffectInfo[] aInfoList = DatabaseManager.s_cEffect.data;
		for ( int i = 0; i < aInfoList.Length; i ++ )
		{
			if ( aInfoList[i].label_hash == nHashID )
			{
				eReturn = (Effect.EEFFECTID) aInfoList[i].id;
				break;
			}
		}

		return eReturn;
	}
#endregion
	
#endregion

	/// <summary>
	/// UpdateSequence runs the states in declared order up to the home load. The battle state is
	/// reached only through LoadStartEffect, and both load paths end in eEXEC.
	/// </summary>
	private enum ESEQ
	{
		eINIT_DATABASE = 0,
		eINIT_EFFECT,
		eLOAD_EFFECT_COMMON,
		eLOAD_EFFECT_HOME,
		eLOAD_EFFECT_BATTLE,
		eEXEC,
	}
}
