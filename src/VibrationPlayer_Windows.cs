/*
 * Plays vibration files on an XInput pad by stepping through parsed tactile samples once per
 * frame. Play looks up the loaded bytes through VibrationManager, parses them and resets the
 * sample position. Update first refreshes connection state, then reads the sample at the current
 * position and sends its low and high amplitudes as left and right motor strength. It stops once
 * the position reaches the file's sample length.
 */
using UnityEngine;

public class VibrationPlayer_Windows : VibrationPlayer
{
	private bool m_bConnect;
	private bool m_bForceConnect;
	
	// ↓ｲﾝﾌﾟｯﾄﾃﾞﾊﾞｲｽ
	XInputDotNetPure.PlayerIndex m_eXInputPadID;
	
	// ↓ﾊﾟｯﾄﾞの状態
	XInputDotNetPure.GamePadState m_cState;
	XInputDotNetPure.GamePadState m_cPrevState;

	// ↓ﾀｸﾀｲﾙ振動ﾌｧｲﾙ
	private nn.hid.VibrationFileParserContext m_cFileContext;
	private nn.hid.VibrationFileInfo m_cFileInfo;

	// ↓ｺｯｸﾋﾟｯﾄの振動の強さ格納
	private nn.hid.VibrationValue m_cVibrationValue;
	
	// ↓ﾌｧｲﾙからどこまで読み込んだか
	private int m_nSamplePosition;
	
	public VibrationPlayer_Windows()
	{
	}
	
	public override void Start()
	{}
	
	public override bool GetEnable()
	{
		// A pad counts as enabled when XInput reported it connected at the last check, or when it
		// is forced.
		return m_cState.IsConnected || m_bForceConnect;
	}

	public override void SetEnable(bool bConnect)
	{
		// Once the pad is enabled the forced flag can no longer change here, so a forced slot
		// stays forced.
		if(GetEnable())
		{
			return;
		}
		
		if(m_bForceConnect != bConnect)
		{
			m_bPadConnectUpdate = true;
		}
		
		m_bForceConnect = bConnect;
	}

	public override bool GetForceEnable()
	{
		return m_bForceConnect;
	}
	
	public override bool GetPadConnectUpdate()
	{
		return m_bPadConnectUpdate;
	}
	
	public override void SetPadID( GamepadInput.GamePad.Index ePadID )
	{
		base.SetPadID(ePadID);
		
		m_bForceConnect = false;
		switch(ePadID)
		{
		case GamepadInput.GamePad.Index.Min :
			m_eXInputPadID = XInputDotNetPure.PlayerIndex.One;
			break;
		case GamepadInput.GamePad.Index.Two :
			m_eXInputPadID = XInputDotNetPure.PlayerIndex.Two;
			break;
		case GamepadInput.GamePad.Index.Three :
			m_eXInputPadID = XInputDotNetPure.PlayerIndex.Three;
			break;
		case GamepadInput.GamePad.Index.Four :
			m_eXInputPadID = XInputDotNetPure.PlayerIndex.Four;
			break;
		case GamepadInput.GamePad.Index.Five :
			// Slot Five maps to no XInput pad and is forced enabled instead.
			m_bForceConnect = true;
			break;
		}

		m_ePadID = ePadID;
	}
	
	public override void Play(InputVib.EVIBRATION_ID eVibID)
	{
		// 接続済みPADが存在しない
		if( !GetEnable() )
		{
			// Without a connected or forced pad nothing is parsed and the playing flag is left as
			// it was.
			return;
		}
		
		m_nSamplePosition = 0;
		m_cVibrationValue = nn.hid.VibrationValue.Make();

		// ↓振動ﾌｧｲﾙを読んで再生開始
		VibrationLoader cLoader = VibrationManager.EasyGetVibrationData(eVibID);
		if( cLoader == null )
		{
			// Without a successful load for this ID, no playback starts.
			return;
		}
		byte[] aFile = cLoader.GetFileBuffer();
		// Parsing fills m_cFileInfo, whose sampleLength Update compares against the position to
		// end playback.
		nn.hid.VibrationFile.Parse(ref m_cFileInfo, ref m_cFileContext, aFile, aFile.Length);
		m_eVibrationID = eVibID;
		m_bPlaying = true;
	}
	
	public override void UpdateCheckConnect()
	{
		bool bCheck = false;
		if( !m_bConnect )
		{
			bCheck = true;
		}
		
		// m_bConnect latches true the first time the pad is seen connected, and nothing here
		// clears it.
		if( !m_cPrevState.IsConnected )
		{// まだ未接続状態
			bCheck = true;
		}
		
		if(bCheck)
		{
			if( XInputDotNetPure.GamePad.GetState(m_eXInputPadID).IsConnected )
			{
				m_bConnect = true;
			}
		}
		
		m_cPrevState = m_cState;
		m_cState = XInputDotNetPure.GamePad.GetState(m_eXInputPadID);
		
		// The change flag holds only for the call in which the connection state differs from the
		// previous call's, from whichever caller.
		if( m_cPrevState.IsConnected != m_cState.IsConnected )
		{
			m_bPadConnectUpdate = true;
		}
		else
		{
			m_bPadConnectUpdate = false;
		}
	}
	
	public override void Update()
	{
		base.Update();
		
		UpdateCheckConnect();
		
		if( m_bPlaying )
		{
			// ↓値のクリア
			m_cVibrationValue.Clear();

			// ↓VibrationFileから振動の値を取得する。
			nn.hid.VibrationFile.RetrieveValue(ref m_cVibrationValue, m_nSamplePosition, ref m_cFileContext);

			// Starting from 0, which is a multiple of DIFF_WIDTH, the first frame advances by
			// FRAME_PER_SAMPLES plus one, skipping one extra sample.
			if( m_nSamplePosition % VibrationAmplitudePattern.DIFF_WIDTH  == 0 )
			{// Controllerへの送信コストを下げるため、間引く。
				m_nSamplePosition += 1;
			}
			m_nSamplePosition += VibrationAmplitudePattern.FRAME_PER_SAMPLES;

			SetVibration(m_cVibrationValue.amplitudeLow, m_cVibrationValue.amplitudeHigh);
			
			// ↓最後まで終わったら
			if( m_nSamplePosition >= m_cFileInfo.sampleLength )
			{
				// Reaching or passing sampleLength ends playback, which also zeroes both motors.
				Stop();
			}
		}
	}
	
	public override void Stop()
	{
		m_nSamplePosition = 0;

		m_cVibrationValue.Clear();

		m_bPlaying = false;
		
		// Both motors are zeroed even when nothing was playing.
		XInputDotNetPure.GamePad.SetVibration(m_eXInputPadID, 0f, 0f);
	}

	public void SetVibration(float fLeft, float fRight)
	{
		XInputDotNetPure.GamePad.SetVibration(m_eXInputPadID, fLeft, fRight);
	}	
}
