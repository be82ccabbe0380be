/// <summary>
/// Buffers sound play requests for later processing. A BGM-mode instance holds one pending request
/// in slot 0, and each new request replaces the last. An SE-mode instance queues up to 16 requests
/// in parallel arrays. Each request gets a handle from a static counter shared by every instance,
/// and readers walk the indices below GetRequestNum before calling ClearRequest. Only the arrays
/// for the chosen mode are allocated, so an instance must be used only with that mode's methods.
/// </summary>
public class SoundRequest
{
	public  enum ESOUNDTYPE
	{
		BGM = 0,
		SE
	};
	
	int m_nNum;
	int m_nMax;
	SoundLabel.EBGMID[]	m_eBGMID;
	SoundLabel.ESEID[]	m_eSEID;
	float[] m_fFadeOut;
	float[] m_fFadeIn;
	int[] m_nHandleID;
	UnityEngine.Transform[] m_cTrace;
	bool[] m_bSound3D;
	UnityEngine.Vector3[] m_vCreatePos;

	bool	m_bAutoRelease = false;

	static int	s_nHandleBGM = 0;
	/// <summary>
	/// BGM and SE handles count separately, so equal values can refer to different sounds.
	/// </summary>
	static int	s_nHandleSE = 0;


	public SoundRequest(ESOUNDTYPE eRequestType)
	{
		m_nNum = 0;

		if(eRequestType == ESOUNDTYPE.BGM)
		{
			m_nMax = 3;
			m_eBGMID = new SoundLabel.EBGMID[m_nMax];
			m_eSEID = null;
			m_fFadeOut = new float[m_nMax];
			m_fFadeIn = new float[m_nMax];
			m_nHandleID = new int[m_nMax];
			m_bSound3D = new bool[m_nMax];
		}
		else if(eRequestType == ESOUNDTYPE.SE)
		{
			m_nMax = 16;
			m_eBGMID = null;
			m_eSEID = new SoundLabel.ESEID[m_nMax];
			m_fFadeOut = null;
			m_fFadeIn = new float[m_nMax];
			m_nHandleID = new int[m_nMax];
			m_cTrace = new UnityEngine.Transform[m_nMax];
			m_vCreatePos = new UnityEngine.Vector3[m_nMax];
			m_bSound3D = new bool[m_nMax];
		}
	}

	/// <summary>
	/// Returns the new handle; IsAutoRelease reports the flag of the latest BGM request only.
	/// </summary>
	public int RequestPlayBGM(SoundLabel.EBGMID ePlayID, float fFadeIn, float fFadeOut, bool bAutoRelease)
	{
		s_nHandleBGM++;
		m_eBGMID[0] = ePlayID;
		m_fFadeIn[0] = fFadeIn;
		m_fFadeOut[0] = fFadeOut;
		m_nHandleID[0] = s_nHandleBGM;
		m_bSound3D[0] = false;
		m_bAutoRelease = bAutoRelease;

		m_nNum = 1;

		return s_nHandleBGM;
	}

	/// <summary>
	/// 現在リクエスト中のハンドルIDを返す
	/// </summary>
	public int CurrentPlayBGMHandle()
	{
        // Returns the last BGM handle issued by any instance, even after ClearRequest.
        return s_nHandleBGM;
	}

	public int RequestPlaySE(SoundLabel.ESEID ePlayID, float fFadeIn, UnityEngine.Transform cTrace)
	{
		// The counter advances before the capacity check, so a request dropped with -1 still uses
		// up a handle. For example, after 16 queued requests the 17th fails, and the next request
		// after ClearRequest gets handle 18.
		s_nHandleSE++;
		if(m_nNum < m_nMax)
		{
			m_eSEID[m_nNum] = ePlayID;
			m_fFadeIn[m_nNum] = fFadeIn;
			m_nHandleID[m_nNum] = s_nHandleSE;
			m_cTrace[m_nNum] = cTrace;
			m_vCreatePos[m_nNum] = GlobalParam.vZero;
			m_bSound3D[m_nNum] = true;

			m_nNum++;

			return s_nHandleSE;
		}

		return -1;
	}

	public int RequestPlaySE(SoundLabel.ESEID ePlayID, float fFadeIn, UnityEngine.Vector3 vPos)
	{
		s_nHandleSE++;
		if(m_nNum < m_nMax)
		{
			m_eSEID[m_nNum] = ePlayID;
			m_fFadeIn[m_nNum] = fFadeIn;
			m_nHandleID[m_nNum] = s_nHandleSE;
			m_vCreatePos[m_nNum] = vPos;
			m_cTrace[m_nNum] = null;
			m_bSound3D[m_nNum] = true;

			m_nNum++;

			return s_nHandleSE;
		}

		return -1;
	}

	public int RequestPlaySE(SoundLabel.ESEID ePlayID, float fFadeIn)
	{
		s_nHandleSE++;
		if(m_nNum < m_nMax)
		{
			m_eSEID[m_nNum] = ePlayID;
			m_fFadeIn[m_nNum] = fFadeIn;
			m_nHandleID[m_nNum] = s_nHandleSE;
			m_vCreatePos[m_nNum] = GlobalParam.vZero;
			m_cTrace[m_nNum] = null;
			m_bSound3D[m_nNum] = false;

			m_nNum++;

			return s_nHandleSE;

		}

		return -1;
	}

	/// <summary>
	/// Only resets the count; later requests overwrite the old slots.
	/// </summary>
	public void ClearRequest()
	{
		m_nNum = 0;
	}

	public int GetRequestNum()
	{
		return m_nNum;
	}

	public bool IsRequest()
	{
		return (m_nNum > 0);
	}

	public SoundLabel.EBGMID GetBGMID()
	{
		return m_eBGMID[0];
	}

	public float GetBGMFadeIn()
	{
		return m_fFadeIn[0];
	}

	public float GetBGMFadeOut()
	{
		return m_fFadeOut[0];
	}

	public SoundLabel.ESEID GetSEID(int nNum)
	{
		return m_eSEID[nNum];
	}

	public float GetSEFadeIn(int nNum)
	{
		return m_fFadeIn[nNum];
	}

	public UnityEngine.Transform GetTraceTransform(int nNum)
	{
		return m_cTrace[nNum];
	}

	public bool GetSound3D(int nNum)
	{
		return m_bSound3D[nNum];
	}

	public UnityEngine.Vector3 GetCreatePos(int nNum)
	{
		return m_vCreatePos[nNum];
	}
	
	public int GetHandleID(int nNum=0)
	{
		return m_nHandleID[nNum];
	}	

	public bool IsAutoRelease()
	{
		return m_bAutoRelease;
	}
}
