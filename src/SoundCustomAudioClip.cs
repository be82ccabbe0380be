using UnityEngine;

/// <summary>
/// 読込状態つきのAudioClip（BGM用）
/// </summary>
public class SoundCustomAudioClip
{
	/// <summary>
	/// 読込状態
	/// </summary>
	public enum EREAD_STATUS
	{
		eNONE,			// 未読込
		eREADING,		// 読込中
		eREADED,		// 読込済み
	}

	public EREAD_STATUS		m_eReadStatus	= EREAD_STATUS.eNONE;	// 読込状態
	public bool				m_bAutoRelease	= false;				// 再生終了時に自動で解放するか
	public AssetLoadHandle	m_cLoadHandle	= null;					// 読込ハンドル
	public AudioClip		m_cAudioClip	= null;					// 読込んだAudioClip

	/// <summary>
	/// 解放（読込ハンドルを返して未読込に戻す）
	/// </summary>
	public void Release()
	{
		// The handle goes back under the eSOUND owner. The status returns to eNONE, so the next
		// play of this BGM starts a new load.
		if( m_cLoadHandle != null )
		{
			AssetLoadManager.Unload( ref m_cLoadHandle, EASSET_LOAD_OWNER.eSOUND );
			m_cLoadHandle = null;
		}

		m_cAudioClip	= null;
		m_eReadStatus	= EREAD_STATUS.eNONE;
	}
}
