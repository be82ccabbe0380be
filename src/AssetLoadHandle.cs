/// <summary>
/// Base asset-load handle whose virtual members report eNONE, return null objects and an empty
/// path, and unload nothing until overridden.
/// </summary>
public class AssetLoadHandle
{
	public virtual EASSET_LOAD_STATE GetLoadState()
	{
		return EASSET_LOAD_STATE.eNONE;
	}

	public virtual T GetObject<T>() where T : UnityEngine.Object
	{
		return null;
	}

	public virtual T[] GetObjectAll<T>() where T : UnityEngine.Object
	{
		return null;
	}

	public virtual void Unload(EASSET_LOAD_OWNER eOwner)
	{
	}

	public virtual string GetAssetResPath()
	{
		return string.Empty;
	}
}
