/*
 * Holds one asset's load state, the objects it loaded and per-owner reference counts. The bundle
 * path is driven through states by Update, which the manager calls every frame. A bundle is read
 * from memory while its direct dependencies are loaded through the manager, then one asset or a
 * set of sub-assets is extracted. The Resources methods fill the same fields without that state
 * machine. Unload resets the object and releases the dependency references.
 */
using System.Collections.Generic;
using UnityEngine;

public class AssetLoadObject : AssetLoadHandle {
	private EASSET_LOAD_OBJECT_TYPE		m_eLoadObjectType;

	private enum ELOADSTATE_ASSET_BUNDLE {
		eNONE,
		eLOAD_ASSETBUNDLE,
		eLOAD_ASSET_ASSETBUNDLE,
		eLOAD_ASSETMULTI_ASSETBUNDLE,
		eFINISH
	};
	// アセットの参照数
	private int m_nRefCountTotal;

	// アセットを参照しているインスタンス数
	private Dictionary<int, int> m_dicRefCountTable = new Dictionary<int, int>();

	// 読込状態
	private EASSET_LOAD_STATE m_eLoadState;

	private string m_strAssetResPath = string.Empty;

	// 読み込んだアセット
	private object m_cObject;
	private object[] m_cObjectAll;

	// アセットを使う人
	private EASSET_LOAD_OWNER m_eLoadOwner;

	private bool m_bLoading;
	private ResourceRequest m_cRequest;

	private AssetBundle m_cAssetBundle;
	private AssetBundleRequest m_cAssetBundleRequest;
	private UtilSequence<ELOADSTATE_ASSET_BUNDLE> m_eLoadAssetBundleState = new UtilSequence<ELOADSTATE_ASSET_BUNDLE>();

	// ファイル名
	private string[] m_aAssetDependencies;
	private AssetLoadHandle[] m_lstDependenciesAssetHandles;

	// アセットバンドルでマルチースプライトをロードするかのフラグ
	private bool m_bLoadMultiSprite = false;

	// 読み込み時の型
	private System.Type m_cLoadType;
	/// <summary>
	/// Set on dependency bundles that this object creates itself. Such a bundle reports success
	/// once it and its own dependencies are in memory, with no asset extracted.
	/// </summary>
	private bool m_bMemoryLoadOnly;

	public void Update() {
		switch (m_eLoadAssetBundleState.GetSequence()) {
			// アセットバンドルのロード
			case ELOADSTATE_ASSET_BUNDLE.eLOAD_ASSETBUNDLE: {
					UpdateAssetBundleLoad();
				}
				break;
			// アセットのロード
			case ELOADSTATE_ASSET_BUNDLE.eLOAD_ASSET_ASSETBUNDLE: {
					UpdateLoadAsset_AssetBundle();
				}
				break;
			case ELOADSTATE_ASSET_BUNDLE.eLOAD_ASSETMULTI_ASSETBUNDLE: {
					UpdateLoadAssetMultiSprite_AssetBundle();
				}
				break;
		}
	}
	private void UpdateAssetBundleLoad() {
		if (!m_eLoadAssetBundleState.GetSequenceInit()) {
			// m_cAssetBundle is filled only by the completion callback, so the polling branch
			// below treats a non-null bundle as loaded.
			var req = AssetBundle.LoadFromMemoryAsync(ScrapDollFileSystem.ReadAllBytes(AssetLoadManager.AssetBundleFolder + "/" + m_strAssetResPath,false));

			req.completed += (cOperation) => {
				m_cAssetBundle = req.assetBundle;
			};

			m_aAssetDependencies = AssetLoadManager.GetAssetBundleManifest().GetDirectDependencies(m_strAssetResPath);
			m_lstDependenciesAssetHandles = new AssetLoadHandle[m_aAssetDependencies.Length];
			for (int i = 0; i < m_aAssetDependencies.Length; ++i) {
				string strAssetPath = m_aAssetDependencies[i];
				// 登録済みなら参照だけ取って読込完了を待つ(読込方法は変えない)
				bool bRegistered = AssetLoadManager.IsAssetLoading(ref strAssetPath);
				m_lstDependenciesAssetHandles[i] = AssetLoadManager.Load<Object>(strAssetPath,EASSET_LOAD_OWNER.eASSET_LOAD_JOB);
				if (bRegistered) {
					continue;
				}
				AssetLoadObject assetLoadObject = (m_lstDependenciesAssetHandles[i] as AssetLoadObject);
				// The flag is set after Load but before the new object's Update runs. It is read
				// only when that bundle finishes, so it takes effect in time.
				assetLoadObject.m_bMemoryLoadOnly = true;
			}
			m_eLoadAssetBundleState.SetSequenceInit();
		} else {
			// ロードが完了したか
			if (m_cAssetBundle != null) {
				// 依存関係のアセットがロードが終わっているかチェック
				bool bIsComplete = true;
				for (int i = 0; i < m_lstDependenciesAssetHandles.Length; ++i) {
					// Null handles come from Load when no manager instance exists, and they are
					// skipped rather than blocking completion.
					if (m_lstDependenciesAssetHandles[i] == null) {
						continue;
					}
					if (m_lstDependenciesAssetHandles[i].GetLoadState() != EASSET_LOAD_STATE.eSUCCESS) {
						bIsComplete = false;
					}
				}
				// 依存関係のアセットがロードが終わった
				if (bIsComplete) {
					if (m_bMemoryLoadOnly) {
						m_eLoadState = EASSET_LOAD_STATE.eSUCCESS;
						m_bLoading = false;
						m_eLoadAssetBundleState.ChangeSequence(ELOADSTATE_ASSET_BUNDLE.eFINISH);
					} else {
						if (m_bLoadMultiSprite) {
							m_eLoadAssetBundleState.ChangeSequence(ELOADSTATE_ASSET_BUNDLE.eLOAD_ASSETMULTI_ASSETBUNDLE);
						} else {
							m_eLoadAssetBundleState.ChangeSequence(ELOADSTATE_ASSET_BUNDLE.eLOAD_ASSET_ASSETBUNDLE);
						}
					}
				}
			}
		}
	}
	private void UpdateLoadAsset_AssetBundle() {
		if (!m_eLoadAssetBundleState.GetSequenceInit()) {
			// Loads every asset of the requested type and keeps only the first. A null first entry
			// gives eFAIL.
			m_cAssetBundleRequest = m_cAssetBundle.LoadAllAssetsAsync(m_cLoadType);
			m_cAssetBundleRequest.completed += (cAsync) => {
				m_cObject = m_cAssetBundleRequest.allAssets[0];

				if (m_cObject != null) {
					m_eLoadState = EASSET_LOAD_STATE.eSUCCESS;
				} else {
					m_eLoadState = EASSET_LOAD_STATE.eFAIL;
				}
				m_bLoading = false;
				m_cAssetBundleRequest = null;
				m_eLoadAssetBundleState.ChangeSequence(ELOADSTATE_ASSET_BUNDLE.eFINISH);
			};
			m_eLoadAssetBundleState.SetSequenceInit();
		}
	}
	private void UpdateLoadAssetMultiSprite_AssetBundle() {
		if (!m_eLoadAssetBundleState.GetSequenceInit()) {
			// Loads the first asset name in the bundle together with its sub-assets, for example
			// the slices of a multi-sprite texture.
			m_cAssetBundleRequest = m_cAssetBundle.LoadAssetWithSubAssetsAsync(m_cAssetBundle.GetAllAssetNames()[0],m_cLoadType);
			m_cAssetBundleRequest.completed += (cAsync) => {
				m_cObjectAll = m_cAssetBundleRequest.allAssets;
				if (m_cObjectAll != null) {
					m_eLoadState = EASSET_LOAD_STATE.eSUCCESS;
				} else {
					m_eLoadState = EASSET_LOAD_STATE.eFAIL;
				}
				m_bLoading = false;
				m_cAssetBundleRequest = null;
				m_eLoadAssetBundleState.ChangeSequence(ELOADSTATE_ASSET_BUNDLE.eFINISH);
			};
			m_eLoadAssetBundleState.SetSequenceInit();
		}
	}
	// 参照カウント追加
	public void AddRefCount(EASSET_LOAD_OWNER eOwner) {
		int nOwner = (int)(eOwner);
		if (m_dicRefCountTable.ContainsKey(nOwner)) {
			m_dicRefCountTable[nOwner] += 1;
		} else {
			m_dicRefCountTable.Add(nOwner, 1);
		}
		++m_nRefCountTotal;
	}
	// 参照カウント減少
	public void DecRefCount(EASSET_LOAD_OWNER eOwner) {
		int nOwner = (int)(eOwner);
		// An owner that never added a reference is ignored, so the total does not drop for it.
		if (m_dicRefCountTable.ContainsKey(nOwner)) {
			m_dicRefCountTable[nOwner] -= 1;
			--m_nRefCountTotal;
		}
	}
	/*
		全員の参照カウント合計取得
	*/
	public int GetRefCountTotal() {
		return m_nRefCountTotal;
	}
	/*
		パスの取得
	*/
	public override string GetAssetResPath() {
		return m_strAssetResPath;
	}
	/*
	アセットの取得
	*/
	public override T GetObject<T>() {
		return m_cObject as T;
	}
	/*
	アセットの取得
	*/
	public override T[] GetObjectAll<T>() {
		if (m_cObjectAll == null) {
			return null;
		}
		int nLength = m_cObjectAll.Length;
		T[] aObject = new T[nLength];
		for (int i = 0;i < nLength;++i) {
			// Entries that are not of type T become null through the as cast.
			aObject[i] = m_cObjectAll[i] as T;
		}
		return aObject;
	} 
	/*
	アセットの読込状態取得
	*/
	public override EASSET_LOAD_STATE GetLoadState() {
		return m_eLoadState;
	}
	// アセット破棄
	public override void Unload(EASSET_LOAD_OWNER eOwner) {
		m_bLoading = false;
		m_eLoadState = EASSET_LOAD_STATE.eNONE;
		m_cObjectAll = null;
		m_cObject = null;
		m_cRequest = null;
		m_cLoadType = null;
		m_eLoadAssetBundleState.ChangeSequence(ELOADSTATE_ASSET_BUNDLE.eNONE);
		m_bLoadMultiSprite = false;
		m_bMemoryLoadOnly = false;
		if (m_cAssetBundle != null) {
			for (int i = 0; i < m_lstDependenciesAssetHandles.Length; ++i) {
				if (m_lstDependenciesAssetHandles[i] == null) {
					continue;
				}
				AssetLoadManager.Unload(ref m_lstDependenciesAssetHandles[i], EASSET_LOAD_OWNER.eASSET_LOAD_JOB);
			}
			m_lstDependenciesAssetHandles = null;
			m_cAssetBundleRequest = null;
			m_cAssetBundle.Unload(false);
		}
		m_dicRefCountTable.Clear();
		m_nRefCountTotal = 0;
	}

	// アセットバンドルのロード・アセットのロード
	public void LoadAsset_AssetBundle<Type>(string strAssetPath,EASSET_LOAD_OWNER eOwner) where Type : UnityEngine.Object {
		m_eLoadAssetBundleState.ChangeSequence(ELOADSTATE_ASSET_BUNDLE.eLOAD_ASSETBUNDLE);
		m_eLoadOwner = eOwner;
		m_strAssetResPath = strAssetPath;
		m_bLoading = true;
		m_bLoadMultiSprite = false;
		m_cLoadType = typeof(Type);
		// Loading counts as a reference, so the requester needs no separate AddRefCount.
		AddRefCount(m_eLoadOwner);
	}

	// アセットロード
	public void LoadAsset<Type>(string strAssetPath,EASSET_LOAD_OWNER eOwner) where Type : UnityEngine.Object{
		m_eLoadOwner = eOwner;
		m_strAssetResPath = strAssetPath;
		// Reads from Resources asynchronously. Success depends only on a non-null asset, and
		// m_cRequest is cleared in the callback.
		m_cRequest = Resources.LoadAsync<Type>(m_strAssetResPath);
		m_cRequest.completed += (cAsync) => {
			m_cObject = m_cRequest.asset;

			if (m_cObject != null) {
				m_eLoadState = EASSET_LOAD_STATE.eSUCCESS;
			} else {
				m_eLoadState = EASSET_LOAD_STATE.eFAIL;
			}
			m_bLoading = false;
			m_cRequest = null;
		};
		m_bLoading = true;
		AddRefCount(m_eLoadOwner);
	}
	/*
	 マルチースプライトアセットの読込
	 */
	public void LoadAssetMultiSprite<Type>(string strAssetPath,EASSET_LOAD_OWNER eOwner) where Type : UnityEngine.Object{
		m_eLoadOwner = eOwner;
		m_strAssetResPath = strAssetPath;
		m_eLoadObjectType = EASSET_LOAD_OBJECT_TYPE.eNORMAL;
		// Synchronous: the state is final on return, and an empty result counts as failure.
		m_cObjectAll = Resources.LoadAll<Type>(m_strAssetResPath);
		m_bLoading = false;
		if (m_cObjectAll != null) {
			if (m_cObjectAll.Length>0) {
				m_eLoadState = EASSET_LOAD_STATE.eSUCCESS;
			} else {
				m_eLoadState = EASSET_LOAD_STATE.eFAIL;
			}
		} else {
			m_eLoadState = EASSET_LOAD_STATE.eFAIL;
		}
		AddRefCount(m_eLoadOwner);

	}
	/*
	 マルチースプライトアセットの読込
	 */
	public void LoadAssetMultiSprite_AssetBundle<Type>(string strAssetPath,EASSET_LOAD_OWNER eOwner) where Type : UnityEngine.Object {
		m_eLoadAssetBundleState.ChangeSequence(ELOADSTATE_ASSET_BUNDLE.eLOAD_ASSETBUNDLE);
		m_eLoadOwner = eOwner;
		m_strAssetResPath = strAssetPath;
		m_bLoading = true;
		m_bLoadMultiSprite = true;
		m_cLoadType = typeof(Type);
		AddRefCount(m_eLoadOwner);
	}
	public bool IsLoading() {
		return m_bLoading;
	}
}
