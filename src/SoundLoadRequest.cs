/// <summary>
/// サウンドの読込リクエスト
/// </summary>
public class SoundLoadRequest
{
	/// <summary>
	/// A pooled slot in SoundManager. When m_bUse is false the slot is free and its other fields
	/// hold stale values.
	/// </summary>
	public bool						m_bUse				= false;	// 使用中か
	public SoundObject.ESOUNDTYPE	m_eType				= SoundObject.ESOUNDTYPE.eTYPE_SE;	// 種類（BGM/SE）
	public int						m_nIndex			= 0;		// BGM/SEのインデックス
	public AssetLoadHandle			m_cHandle			= null;		// 読込ハンドル
	public bool						m_bCreateInstance	= false;	// 読込後にAudioClipを作成するか
	public string					m_strFullName		= string.Empty;	// 読込パス
}
