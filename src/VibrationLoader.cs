/*
 * Loads one vibration file as a TextAsset from the vibration_data folder and keeps its raw bytes
 * under a vibration ID. The constructor starts the load, then each Update call polls the handle
 * until it reports success or failure, after which the handle is released and the state never
 * returns to eLOAD.
 */
using UnityEngine;

public class VibrationLoader
{
	private const string FOLDER = "vibration_data/";

	public enum ESEQ_STATE
	{
		eNONE,
		eLOAD,
		eSUCCESS,
		eFAIL
	}
	
	private InputVib.EVIBRATION_ID m_eVibrationID;
	
	private AssetLoadHandle m_cLoadHandle;
	private ESEQ_STATE m_eState;
	
	private byte[] m_nFileBuffer; 

	private VibrationLoader()
	{}

	public VibrationLoader(InputVib.EVIBRATION_ID eID, string strName )
	{
		m_eVibrationID = eID;
		m_nFileBuffer = null;

		m_cLoadHandle = AssetLoadManager.Load<TextAsset>(VibrationLoader.FOLDER + strName, EASSET_LOAD_OWNER.eINPUT_VIBRATION);
		m_eState = ESEQ_STATE.eLOAD;
	}

	public void Update()
	{
		// Only the eLOAD state polls, so once success or failure is recorded, later Update calls
		// do nothing.
		if( m_eState == ESEQ_STATE.eLOAD )
		{
			// ↓ロード処理
			if( m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eSUCCESS )
			{
				TextAsset pAsset = m_cLoadHandle.GetObject<TextAsset>();
				// The bytes are taken before Unload so the buffer outlives the released asset
				// handle.
				m_nFileBuffer = pAsset.bytes;
				
				m_eState = ESEQ_STATE.eSUCCESS;
				
				AssetLoadManager.Unload(ref m_cLoadHandle, EASSET_LOAD_OWNER.eINPUT_VIBRATION);
			}
			else if( m_cLoadHandle.GetLoadState() == EASSET_LOAD_STATE.eFAIL )
			{
				m_eState = ESEQ_STATE.eFAIL;
				
				AssetLoadManager.Unload(ref m_cLoadHandle, EASSET_LOAD_OWNER.eINPUT_VIBRATION);
			}			
		}
	}

	public bool IsLoaded()
	{
		if( m_eState == ESEQ_STATE.eSUCCESS )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 読み込みが終わったか(失敗も含む)
	/// </summary>
	public bool IsLoadEnd()
	{
		return m_eState != ESEQ_STATE.eLOAD;
	}
	
	public InputVib.EVIBRATION_ID GetID()
	{
		return m_eVibrationID;
	}

	/// <summary>
	/// 読み込んだ振動ﾌｧｲﾙ
	/// </summary>
	public byte[] GetFileBuffer()
	{
		// Null until Update has seen a successful load.
		return m_nFileBuffer;
	}
}
