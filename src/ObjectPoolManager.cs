/*
 * Keeps ready-made copies of prefabs, grouped by object type, so callers reuse instances instead
 * of creating them on demand. On awake the inspector array is shared through the static s_aPools
 * and a coroutine builds m_Max inactive copies per pool under this object, spread across frames.
 * Each finished array goes into the dictionary under the type's int value, and that pool is marked
 * loaded. Static callers then take objects round-robin and park them again with the reset methods,
 * so they depend on DoAwake having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// オブジェクトプールマネージャー
/// </summary>
public class ObjectPoolManager : ManagerBase<ObjectPoolManager>
{
	/// <summary>
	/// Instantiations done before the coroutine waits for the end of the frame; 250 copies in total
	/// wait after the 100th and the 200th.
	/// </summary>
	private const int NEXT_FRAME_COUNT = 100;

	/// <summary>
	/// プールデータ
	/// </summary>
	[System.Serializable]
	public class Pool
	{
		/// <summary>
		/// 作成オブジェクトタイプ
		/// </summary>
		public EOBJECT_TYPE m_eType;
		/// <summary>
		/// 対象のゲームオブジェクト
		/// </summary>
		public GameObject m_Self;
		/// <summary>
		/// 予約作成数
		/// </summary>
		public int m_Max;

		/// <summary>
		/// 作成終了
		/// </summary>
		[System.NonSerialized]
		public bool m_bLoaded;
		/// <summary>
		/// 作成Index保持取得用
		/// </summary>
		[System.NonSerialized]
		public int m_nCreateIndex;
	}
	/// <summary>
	/// オブジェクトのプールでのはデータ
	/// </summary>
	public class PoolObject
	{
		/// <summary>
		/// 生成したゲームオブジェクト
		/// </summary>
		public GameObject m_cSelf;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cObj">生成obj</param>
		public PoolObject( GameObject cObj )
		{
			m_cSelf = cObj;
		}
	}
	/// <summary>
	/// 管理配列
	/// </summary>
	public Pool[] m_aPools;
	/// <summary>
	/// Holds the same array as m_aPools because array assignment copies the reference, so
	/// m_nCreateIndex and m_bLoaded changes made by static calls land on the same Pool objects.
	/// </summary>
	public static Pool[] s_aPools;

	/// <summary>
	/// オブジェクト生成時の親Transform
	/// </summary>
	private Transform m_cRootTrans;
	/// <summary>
	/// 管理ディクショナリ
	/// </summary>
	private Dictionary<int, PoolObject[]> m_dicObjectPools = new Dictionary<int, PoolObject[]>();


	/// <summary>
	/// 保持マネージャー判定
	/// </summary>
	public override EMANAGER_TYPE ManagerType(){ return EMANAGER_TYPE.eOBJECT_POOL; }

	/// <summary>
	/// アウェイク
	/// </summary>
	protected override void DoAwake()
	{
		m_cRootTrans = transform;

		// 静止メンバーアクセス用
		s_aPools = m_aPools;

		// オブジェクト生成開始コールチン
		StartCoroutine( CreateObject() );
	}

	/// <summary>
	/// オブジェクト生成
	/// </summary>
	private IEnumerator CreateObject()
	{
		// Not reset per pool, so one batch of 100 may span the end of one pool and the start of
		// the next.
		int	nNextFrameCount = NEXT_FRAME_COUNT;
		
		for (int i = 0; i < s_aPools.Length; ++i)
		{
			int		nMax	= s_aPools[i].m_Max;
			PoolObject[]	aObjectPool	= new PoolObject[nMax];

			// Each copy is parked at the disable position and deactivated before the next one is
			// created.
			for (int k = 0; k < aObjectPool.Length; ++k)
			{
				GameObject	obj	= (GameObject)Instantiate( s_aPools[i].m_Self, m_cRootTrans );

				obj.transform.localPosition = GlobalParam.s_vDisablePos3;
				obj.SetActive( false );
				aObjectPool[k] = new PoolObject( obj );
				--nNextFrameCount;

				if (nNextFrameCount <= 0)
				{
					nNextFrameCount = NEXT_FRAME_COUNT;

					yield return new WaitForEndOfFrame();
				}
			}

			// Each type may appear in only one pool, since Dictionary.Add throws for a key it
			// already holds.
			m_dicObjectPools.Add( (int)s_aPools[i].m_eType, aObjectPool );
			s_aPools[i].m_bLoaded = true;
		}
		
		// Reached only after every pool has been stored and marked loaded.
		gameObject.SetActive( false );
	}

	/// <summary>
	/// オブジェクトプールからのオブジェクト生成
	/// </summary>
	/// <param name="eType">EOBJECT_TYPE</param>
	static public GameObject Instatiate_FromObjectPool( EOBJECT_TYPE eType, Transform cParent )
	{
		return Instatiate_FromObjectPool( (int)eType, cParent );
	}

	/// <summary>
	/// オブジェクトプールからのオブジェクト生成
	/// </summary>
	/// <param name="nType">EOBJECT_TYPEのint型</param>
	static public GameObject Instatiate_FromObjectPool( int nType, Transform cParent )
	{
		// Gives null for a type with no pool or whose pool the coroutine has not finished yet.
		if ( !ManagerBase<ObjectPoolManager>.Instance.m_dicObjectPools.ContainsKey( nType ) )
		{
			return null;
		}

		// 管理データ取得
		Pool	data	= GetPoolData( (EOBJECT_TYPE)nType );
		// 生成オブジェクトデータ取得
		PoolObject	objData	= ManagerBase<ObjectPoolManager>.Instance.m_dicObjectPools[nType][data.m_nCreateIndex];

		// 生成オブジェクト取得
		GameObject	obj	= objData.m_cSelf;
		// 生成データにオブジェクトが無い場合、オブジェクトを生成する
		if (obj == null)
		{
			// Replaces a pooled object that has been destroyed, caught by Unity's null check, and
			// parents the new copy to the pool root.
			objData.m_cSelf	= (GameObject)Instantiate( data.m_Self, GetRootTrans() );
			obj	= objData.m_cSelf;
		}

		if ( cParent != null )
		{
			obj.transform.SetParent( cParent );
		}
		if ( !obj.activeInHierarchy )
		{
			obj.SetActive( true );
		}

		// 生成Index更新
		++data.m_nCreateIndex;
		// Handouts cycle round-robin: with m_Max 3, calls take slots 0, 1 and 2, then the index
		// wraps and slot 0 is handed out again whether or not it was reset.
		if (data.m_nCreateIndex >= data.m_Max)
		{
			data.m_nCreateIndex	= 0;
		}

		return obj;
	}

	/// <summary>
	/// プールから生成したオブジェクトの移動処理
	/// </summary>
	static public void ResetGameObject( GameObject cObj )
	{
		// Leaves m_nCreateIndex alone; the object keeps its slot and is reused when the index
		// cycles back to it.
		if ( !IsInstance ) { return; }

		if ( cObj == null ) { return; }

		cObj.transform.SetParent( ManagerBase<ObjectPoolManager>.Instance.m_cRootTrans );
		cObj.transform.localPosition = GlobalParam.s_vDisablePos3;

		if ( cObj.activeInHierarchy )
		{
			cObj.SetActive( false );
		}
	}

	/// <summary>
	/// プールから生成したオブジェクトの移動処理
	/// </summary>
	static public void AllResetGameObject()
	{
		// Types without a pool are skipped; each pool's index restarts at 0, so the next handout
		// comes from slot 0.
		for (EOBJECT_TYPE i = EOBJECT_TYPE.eNONE; i < EOBJECT_TYPE.eMAX; ++i)
		{
			Pool data = GetPoolData( i );

			if ( data == null ) { continue; }

			PoolObject[] aObjList = ManagerBase<ObjectPoolManager>.Instance.m_dicObjectPools[(int)i];

			foreach ( PoolObject objData in aObjList )
			{
				GameObject	cObj	= objData.m_cSelf;
				if ( cObj == null ) { continue; }
				cObj.transform.SetParent( ManagerBase<ObjectPoolManager>.Instance.m_cRootTrans );
				cObj.transform.localPosition = GlobalParam.s_vDisablePos3;

				if ( cObj.activeInHierarchy )
				{
					cObj.SetActive( false );
				}
			}

			// 生成Index初期化
			data.m_nCreateIndex	= 0;
		}
	}

	/// <summary>
	/// 生成予約オブジェクト数を取得する
	/// </summary>
	static public int GetPoolCreateCount( EOBJECT_TYPE eType )
	{
		// Returns the first matching pool's count, or 0 when no pool has the type.
		for (int i = 0; i < s_aPools.Length; ++i)
		{
			if (s_aPools[i].m_eType == eType)
			{
				return s_aPools[i].m_Max;
			}
		}

		return 0;

	}

	/// <summary>
	/// プールデータを取得する
	/// </summary>
	/// <param name="eType">EOBJECT_TYPE</param>
	/// <returns>プールデータ</returns>
	static private Pool GetPoolData( EOBJECT_TYPE eType )
	{
		// First match wins; null tells callers the type has no pool.
		for (int i = 0; i < s_aPools.Length; ++i)
		{
			if (s_aPools[i].m_eType == eType)
			{
				return s_aPools[i];
			}
		}

		return null;
	}

	/// <summary>
	/// ロード完了したか
	/// </summary>
	/// <returns>bool</returns>
	static public bool IsLoaded()
	{
		// True only when every pool has finished; an empty pool array counts as loaded.
		for (int i = 0; i < s_aPools.Length; ++i)
		{
			if (s_aPools[i].m_bLoaded == false)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 生成オブジェクトの親Transformを取得
	/// </summary>
	static public Transform GetRootTrans()
	{
		// Without a live instance there is no root, so null is returned.
		if ( ManagerBase<ObjectPoolManager>.IsInstance )
		{
			return ManagerBase<ObjectPoolManager>.Instance.m_cRootTrans;
		}

		return null;
	}
}
