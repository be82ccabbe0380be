/*
 * Base for per-pad vibration players, holding the pad index, the playing and connection-change
 * flags and the current vibration ID. Its playback and enable methods do nothing or report false
 * until a platform subclass overrides them, and VibrationManager drives players only through these
 * virtual methods.
 */
using UnityEngine;

public class VibrationPlayer
{
	protected InputVib.EVIBRATION_ID m_eVibrationID;
	protected bool m_bPlaying;
	protected bool m_bPadConnectUpdate;
	protected bool m_bDebugScreenDraw;
	
	/// <summary>
	/// Stays Undefine until SetPadID is called.
	/// </summary>
	protected GamepadInput.GamePad.Index m_ePadID = GamepadInput.GamePad.Index.Undefine;
	
	public virtual void SetPadID( GamepadInput.GamePad.Index ePadID )
	{
		m_ePadID = ePadID;
	}

	public virtual void Start()
	{}
	
	public virtual void Play(InputVib.EVIBRATION_ID eVibID)
	{}
	
	public virtual void UpdateCheckConnect()
	{}
	
	public virtual void Update()
	{}
	
	public virtual void Stop()
	{}
	
	public virtual bool GetEnable()
	{
		return false;
	}
	
	public virtual void SetEnable(bool bConnect)
	{}
	
	public virtual bool GetForceEnable()
	{
		return false;
	}
	
	public virtual bool GetPadConnectUpdate()
	{
		return m_bPadConnectUpdate;
	}
	
	// If you Playing VibrationData this return "true"
	public virtual bool IsPlaying()
	{
		return m_bPlaying;
	}
	
	// But if playing dont mean "You cant input vibration Data."
	// ↓each you can OverRide
	// Current Playing VibrationID.
	public virtual InputVib.EVIBRATION_ID GetVibrationID()
	{
		return this.m_eVibrationID;
	}
	
	public virtual GamepadInput.GamePad.Index GetPadID()
	{
		return m_ePadID;
	}
	
	public bool GetDebugScreenDraw()
	{
		return m_bDebugScreenDraw;
	}
	
	public void SetDebugScreenDraw( bool bTrue )
	{
		m_bDebugScreenDraw = bTrue;
	}
}
