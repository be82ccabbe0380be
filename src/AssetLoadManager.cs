/*
 * Keeps one shared table of asset-bundle load objects keyed by resource path and drives them each
 * frame. Update first reads the bundle manifest, then switches to idle and ticks every registered
 * object. Load and LoadMultiSprite reuse an entry, start a load or add a reference to one in
 * progress. Unload lowers the reference count and removes the entry only after a deferred recheck.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Callers must wait until IsInit reports true before loading, because dependency lookup needs the
/// manifest that eINIT reads.
/// </summary>
public class AssetLoadManager : ManagerBase<AssetLoadManager> {
	private enum ESEQ_STATE {
		eINIT,
		eIDLE,
	};

	public static string AssetBundleFolder {
		get {
			return Application.streamingAssetsPath + "/assetbundle";
		}
	}

	override public EMANAGER_TYPE ManagerType() {
		return EMANAGER_TYPE.eASSET_LOAD;
	}

	private AssetBundleManifest m_cAssetBundleManifest;

	/// <summary>
	/// Starts in eINIT so the first Update reads the manifest, then stays in eIDLE.
	/// </summary>
	private UtilSequence<ESEQ_STATE>			m_eSeqState							= new UtilSequence<ESEQ_STATE>(ESEQ_STATE.eINIT);
	
	// リソースオブジェクト
	private Dictionary<string,AssetLoadObject>	m_dicAssetObjectTable				= new Dictionary<string, AssetLoadObject>();

	void Update() {
		switch (m_eSeqState.GetSequence()) {
		case ESEQ_STATE.eIDLE: {
				//Assetの更新
				if (m_dicAssetObjectTable.Count > 0) {
					// The keys are copied first because ticking an object can call Load for its
					// dependencies, which adds entries and would break direct enumeration of the
					// dictionary.
					List<string> cList = new List<string>(m_dicAssetObjectTable.Keys);
					for (int i = 0;i < cList.Count;++i) {
						m_dicAssetObjectTable[cList[i]].Update();
					}
				}
			} break;
		case ESEQ_STATE.eINIT: {
				AssetBundle manifestBundle = AssetBundle.LoadFromFile(AssetLoadManager.AssetBundleFolder + "/StandaloneWindows");
				// Only the first asset of the manifest bundle is used, cast to
				// AssetBundleManifest.
				this.m_cAssetBundleManifest = manifestBundle.LoadAllAssets()[0] as AssetBundleManifest;
				m_eSeqState.ChangeSequence(ESEQ_STATE.eIDLE);
			}
			break;
		}
	}

	public static bool IsInit() {
		if (IsInstance) {
			return Instance.m_eSeqState.GetSequence() == ESEQ_STATE.eIDLE;
		}
		return false;
	}

	public static AssetBundleManifest GetAssetBundleManifest() {
		if (IsInstance) {
			return Instance.m_cAssetBundleManifest;
		}
		return null;
	}

	/*
		アセットの削除
	*/
	public static void Unload(ref AssetLoadHandle cAssetLoadHandle,EASSET_LOAD_OWNER eOwner) {
		if (IsInstance) {
			AssetLoadObject cWork = cAssetLoadHandle as AssetLoadObject;

			// 参照数がなくなったらマネージャクラスから削除
			cWork.DecRefCount(eOwner);
			if (cWork.GetRefCountTotal() <= 0) {
				Instance.StartCoroutine(Unload_Inner(cAssetLoadHandle,eOwner));
			}
		}
	}
	private static IEnumerator Unload_Inner(AssetLoadHandle cAssetLoadHandle, EASSET_LOAD_OWNER eOwner) {
		yield return new WaitForSeconds(3f);
		// A Load during the 3-second wait raises the total above zero again, so the entry is kept
		// and not torn down.
		if ((cAssetLoadHandle as AssetLoadObject).GetRefCountTotal() > 0) {
			yield break;
		}
		Instance.m_dicAssetObjectTable.Remove(cAssetLoadHandle.GetAssetResPath());
		cAssetLoadHandle.Unload(eOwner);
		cAssetLoadHandle = null;
	}

	// アセットオブジェクト取得
	private AssetLoadObject GetLoadObject(string strResPath) {
		if (string.IsNullOrEmpty(strResPath)) {
			return null;
		}
		AssetLoadObject work = null;
		if (m_dicAssetObjectTable.TryGetValue(strResPath,out work)) {
			return work;
		}
		return null;
	}
	/*
		読み込み中かどうか
		true :読込中
		false:読込中ではない
	 */
	public static bool IsAssetLoading(ref string strAssetPath) {
		if (IsInstance) {
			AssetLoadObject work = Instance.GetLoadObject(strAssetPath);
			if (work != null) {
				return true;
			}
		}
		return false;
	}
	/*
	アセット読込
	*/
	public static AssetLoadHandle Load<Type>(string strAssetPath,EASSET_LOAD_OWNER eOwner) where Type : Object {
		if (IsInstance) {
			return Instance.Load_Inner<Type>(strAssetPath,eOwner);
		}
		return null;
	}
	/// <summary>
	/// A new entry's state is not eSUCCESS, so it starts a bundle load, and LoadAsset_AssetBundle
	/// adds the first reference. An entry already loading or already loaded only gains a reference.
	/// An idle entry that did not succeed is loaded again.
	/// </summary>
	private AssetLoadHandle Load_Inner<Type>(string strAssetPath,EASSET_LOAD_OWNER eOwner) where Type : Object {
		AssetLoadObject work = GetLoadObject(strAssetPath);
		// 新規作成
		if (work == null) {
			work = new AssetLoadObject();
			m_dicAssetObjectTable.Add(strAssetPath,work);
		}

		if (!work.IsLoading()) {
			// 読込済みだった
			if (work.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS) {
				work.AddRefCount(eOwner);
				return work;
			}
			work.LoadAsset_AssetBundle<Type>(strAssetPath, eOwner);
		} else {
			// 読込中だった
			work.AddRefCount(eOwner);
		}
		return work;
	}

	/*
	 マルチースプライトのアセット読込
	*/
	public static AssetLoadHandle LoadMultiSprite<Type>(string strAssetPath, EASSET_LOAD_OWNER eOwner) where Type : Object {
		if (IsInstance) {
			return Instance.LoadMultiSprite_Inner<Type>(strAssetPath,eOwner);
		}
		return null;
	}
	/// <summary>
	/// Same flow as Load_Inner, but a fresh load extracts the sub-assets of the bundle's first
	/// asset.
	/// </summary>
	private AssetLoadHandle LoadMultiSprite_Inner<Type>(string strAssetPath, EASSET_LOAD_OWNER eOwner) where Type : Object {
		AssetLoadObject work = GetLoadObject(strAssetPath);
		// 新規作成
		if (work == null) {
			work = new AssetLoadObject();
			m_dicAssetObjectTable.Add(strAssetPath, work);
		}

		if (!work.IsLoading()) {
			// 読込済みだった
			if (work.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS) {
				work.AddRefCount(eOwner);
				return work;
			}
			work.LoadAssetMultiSprite_AssetBundle<Type>(strAssetPath, eOwner);
		} else {
			// 読込中だった
			work.AddRefCount(eOwner);
		}
		return work;
	}
}
