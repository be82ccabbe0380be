/*
 * Owns one vibration player per pad slot, five in all, plus the list of vibration files they play
 * from. InitPad creates the players and the loader list and starts the sequence. Each Update ticks
 * every player and gathers their connection-change flags. It then advances the sequence: wait for
 * the vibration database, create a loader for each usable row, then wait until every loader has
 * finished. Players fetch loaded bytes through EasyGetVibrationData when asked to play, and most
 * static Easy wrappers do nothing when no instance exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class VibrationManager : ManagerBase<VibrationManager>
{
	public enum ESEQ_STATE
	{
		eNONE,
		eLOAD_DB,		// ﾃﾞｰﾀﾍﾞｰｽのﾛｰﾄﾞ
		eLOAD_DATA,		// ﾃﾞｰﾀﾍﾞｰｽが参照している各ﾃﾞｰﾀのﾛｰﾄﾞ
		eUPDATE,
	}
	
	/// <summary>
	/// Guards InitPad so a second call does not replace the players and the loader list.
	/// </summary>
	private bool m_bPadInit;
	private UtilSequence<ESEQ_STATE> m_eSeqState = new UtilSequence<ESEQ_STATE>();

	private List<VibrationLoader> m_lstVibrationLoadList;
	/// <summary>
	/// Slot i holds the player for pad index i; PlayVibration accepts only indexes 0 to 4 to match
	/// this length.
	/// </summary>
	private VibrationPlayer[] m_aVibrationPlayerList = new VibrationPlayer[5];

	/// <summary>
	/// Set when any player reports a connection change, and cleared only when GetPadUpdateNeed
	/// reads it.
	/// </summary>
	private bool m_bPadConnectUpdate;

	private bool m_bPadConnectDirty;
	
	/// <summary>
	/// Global switch read only by EasyPlayVibration and EasyStopVibration; PlayVibration and
	/// StopVibration called directly ignore it.
	/// </summary>
	private bool m_bIsVibration = true;

	// ----------------------------------------
	// Summary	: 管理の種類を返す処理【純粋仮想関数】
	// In		: void
	// Out		: EMANAGER_TYPE	: 管理の種類
	// ----------------------------------------
	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eINPUT_VIBRATION;
	}
	
	private void Start()
	{
		InitPad();
	}
	
	public void InitPad()
	{
		if(m_bPadInit)
		{
			return;
		}
		
		m_lstVibrationLoadList = new List<VibrationLoader>();
		
		// Every slot gets a Windows player, and SetPadID with the slot number cast to a pad index
		// picks its XInput pad.
		for( int i = 0; i < m_aVibrationPlayerList.Length; i++ )
		{
			m_aVibrationPlayerList[i] = new VibrationPlayer_Windows();
			if( m_aVibrationPlayerList[i] != null )
			{
				m_aVibrationPlayerList[i].SetPadID( (GamepadInput.GamePad.Index)i );
			}
		}
		
		m_bPadInit = true;
		
		// Loading starts only after the players and m_lstVibrationLoadList exist, since the load
		// steps fill that list.
		m_eSeqState.ChangeSequence(ESEQ_STATE.eLOAD_DB);
	}
	
	private void Update()
	{
		// ↓再生制御
		int nListMax = 0;
		int i = 0;
		// Before InitPad has run the slots are still null, so each one is checked before it is
		// ticked.
		if( m_aVibrationPlayerList != null )
		{
			nListMax = m_aVibrationPlayerList.Length;
			
			for( i = 0; i < nListMax; i++ )
			{
				if( m_aVibrationPlayerList[i] != null )
				{
					m_aVibrationPlayerList[i].Update();
				}
			}
		}
		
		// Runs before the sequence step, so connection flags are gathered every frame whatever the
		// load state.
		UpdateConnectCheck();
		
		// ↓ｼｰｹﾝｽ
		switch( m_eSeqState.GetSequence() )
		{
		case ESEQ_STATE.eNONE:
			{
				// ↓処理なし
				break;
			}
			
		case ESEQ_STATE.eLOAD_DB:
			{
				// ↓ﾃﾞｰﾀﾍﾞｰｽのﾛｰﾄﾞ処理
				Update_SeqLoadDB();
				break;
			}
			
		case ESEQ_STATE.eLOAD_DATA:
			{
				// ↓ﾃﾞｰﾀﾍﾞｰｽ内のﾃﾞｰﾀのﾛｰﾄﾞ処理
				Update_SeqLoadData();
				break;
			}
			
		case ESEQ_STATE.eUPDATE:
			{
				// ↓通常時の処理
				Update_SeqUpdate();
				break;
			}
		default:
			break;
		}
	}
	
	private void UpdateConnectCheck()
	{
		bool bUpdateCheck = false;
		int nListMax = 0;
		int i = 0;
		if( m_aVibrationPlayerList != null )
		{
			nListMax = m_aVibrationPlayerList.Length;
			
			for( i = 0; i < nListMax; i++ )
			{
				// Flags are only set here, never cleared, so one player's change stays recorded
				// until GetPadUpdateNeed consumes it, even if later frames report no change.
				bUpdateCheck = m_aVibrationPlayerList[i].GetPadConnectUpdate();
				if( bUpdateCheck )
				{
					m_bPadConnectUpdate = true;
					m_bPadConnectDirty = true;
				}
			}
		}
	}
	
	private void Update_SeqLoadDB()
	{
		// Checked once per frame; the sequence stays in eLOAD_DB until both the asset loader and
		// the vibration database are ready.
		if( AssetLoadManager.IsInit() && DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_VIBRATION) )
		{
			// ﾃﾞｰﾀﾍﾞｰｽ内に記述されている同ﾊﾞｲﾌﾞﾚｰｼｮﾝの読み込みﾘｽﾄを作成する
			if( DatabaseManager.s_cVibration != null )
			{
				for( int i = 0; i < DatabaseManager.s_cVibration.data.Length; i++ )
				{
					SelroZa.VibrationInfo pData = DatabaseManager.s_cVibration.data[i];
					// The row id is cast straight to the vibration ID; rows that map to eID_NULL
					// or name no file get no loader.
					InputVib.EVIBRATION_ID eVibID = (InputVib.EVIBRATION_ID)pData.id;
					if( eVibID == InputVib.EVIBRATION_ID.eID_NULL )
					{
						continue;
					}
					
					if( string.IsNullOrEmpty(pData.file_name) )
					{
						continue;
					}
					
					// Each loader requests its file in its constructor, so all files are requested
					// in this one frame.
					m_lstVibrationLoadList.Add( new VibrationLoader(eVibID, pData.file_name) );
				}
			}
			else
			{
				Debug.LogError("[ERROR] VibrationManager.Update_SeqLoadDB() : DatabaseManager.s_cVibration != null...");
			}
			
			// The sequence moves on even when the database object is null, leaving an empty list
			// that Update_SeqLoadData finishes at once.
			m_eSeqState.ChangeSequence(ESEQ_STATE.eLOAD_DATA);
		}
	}
	
	private void Update_SeqLoadData()
	{
		bool bLoadAll = true;
		
		// Loaders are polled in list order and the loop stops at the first unfinished one, so
		// later loaders are not updated until every earlier one has ended; a failed load counts as
		// ended.
		for( int i = 0; i < m_lstVibrationLoadList.Count; i++ )
		{
			m_lstVibrationLoadList[i].Update();
			if( !m_lstVibrationLoadList[i].IsLoadEnd() )
			{
				bLoadAll = false;
				break;
			}
		}
		
		// For an empty list the loop never runs, so the state changes on the first call.
		if(bLoadAll)
		{
			m_eSeqState.ChangeSequence(ESEQ_STATE.eUPDATE);
		}
	}
	
	private void Update_SeqUpdate()
	{}
	
	// ----------------------------------------------------------
	// Summary	: EasyGetVibrationData()
	// In		: EVIBRATION_ID eVibID : 取得するバイブレーションのID
	// Out		: VibrationLoader : 指定したバイブレーションの管理クラスを返します
	// ----------------------------------------------------------
	public static VibrationLoader EasyGetVibrationData(InputVib.EVIBRATION_ID eVibID)
	{
		if(!ManagerBase<VibrationManager>.IsInstance)
		{
			return null;
		}
		return ManagerBase<VibrationManager>.Instance.GetVibrationData(eVibID);
	}

	// ----------------------------------------------------------
	// Summary	: GetVibrationData()
	// In		: EVIBRATION_ID eVibID : 取得するバイブレーションのID
	// Out		: VibrationLoader : 指定したバイブレーションの管理クラスを返します
	// ----------------------------------------------------------
	public VibrationLoader GetVibrationData(InputVib.EVIBRATION_ID eVibID)
	{
		// Returns the first loader in list order whose ID matches and whose load succeeded;
		// loaders still loading or failed are skipped, so null comes back until the file is ready.
		for(int i = 0, imax = this.m_lstVibrationLoadList.Count; i < imax; ++i)
		{
			VibrationLoader loader = this.m_lstVibrationLoadList[i];
			
			if(loader.GetID() == eVibID && loader.IsLoaded() )
			{
				return loader;
			}
		}
		return null;
	}

	public static InputVib.EVIBRATION_ID GetPlayVibrationID( GamepadInput.GamePad.Index ePlayerIndex = GamepadInput.GamePad.Index.Min)
	{
		// Reports eID_NULL while the pad's player is idle; unlike the Easy wrappers this does not
		// check IsInstance first.
		int nPlayerIndex = (int)ePlayerIndex;
		
		if( ManagerBase<VibrationManager>.Instance.m_aVibrationPlayerList[nPlayerIndex].IsPlaying() )
		{
			return ManagerBase<VibrationManager>.Instance.m_aVibrationPlayerList[nPlayerIndex].GetVibrationID();
		}
		
		return InputVib.EVIBRATION_ID.eID_NULL;
	}

	// ----------------------------------------------------------
	// Summary	: EasyPlayVibration()
	// In		: EVIBRATION_ID eVibID : 再生するバイブレーションのID
	// In		: GamepadInput.GamePad.Index ePlayerIndex : 再生対象のPADインデックス
	// In		: bool bForce : すでに再生中のバイブレーションがあっても強制再生を行うかどうか
	//								true : 強制再生ON
	//								false : 強制再生OFF
	// Out		: void
	// ----------------------------------------------------------
	public static void EasyPlayVibration(InputVib.EVIBRATION_ID eVibID, GamepadInput.GamePad.Index ePlayerIndex = GamepadInput.GamePad.Index.Min, bool bForce = true)
	{
		if(!ManagerBase<VibrationManager>.IsInstance)
		{
			return;
		}
		
		// While SetVibration has switched vibration off, the request is dropped before it reaches
		// the player.
		if( !ManagerBase<VibrationManager>.Instance.m_bIsVibration )
		{
			return;
		}
		
		ManagerBase<VibrationManager>.Instance.PlayVibration(eVibID, ePlayerIndex, bForce);
	}

	// ----------------------------------------------------------
	// Summary	: PlayVibration()
	// In		: EVIBRATION_ID eVibID : 再生するバイブレーションのID
	// In		: GamepadInput.GamePad.Index ePadIndex : 再生対象のPADインデックス
	// In		: bool bForce : すでに再生中のバイブレーションがあっても強制再生を行うかどうか
	//								true : 強制再生ON
	//								false : 強制再生OFF
	// Out		: void
	// ----------------------------------------------------------
	public void PlayVibration(InputVib.EVIBRATION_ID eVibID, GamepadInput.GamePad.Index ePadIndex = GamepadInput.GamePad.Index.Min, bool bForce = true)
	{
		// Indexes outside 0 to 4 are ignored without error.
		if( (0 <= (int)ePadIndex) && ((int)ePadIndex < 5 ))
		{
			int nPadIndex = (int)ePadIndex;
			// With bForce false, a pad that is already playing keeps its current vibration; with
			// true, Play restarts it from the new file.
			if( !bForce )
			{
				// ↓強制再生行わない
				if( m_aVibrationPlayerList[nPadIndex].IsPlaying() )
				{
					// ↓すでに再生中
					return;
				}
			}
			m_aVibrationPlayerList[nPadIndex].Play(eVibID);
		}
	}

	// ----------------------------------------
	// Summary	: EasyStopVibration()
	// In		: GamepadInput.GamePad.Index ePlayerIndex : 停止対象のPADインデックス
	// Out		: void
	// ----------------------------------------
	public static void EasyStopVibration(GamepadInput.GamePad.Index ePlayerIndex = GamepadInput.GamePad.Index.Min)
	{			
		if(!ManagerBase<VibrationManager>.IsInstance )
		{
			return;
		}
		
		// The stop request is also dropped while vibration is switched off, so a running vibration
		// continues until it ends or StopVibration is called directly.
		if( !ManagerBase<VibrationManager>.Instance.m_bIsVibration )
		{
			return;
		}
		
		ManagerBase<VibrationManager>.Instance.StopVibration(ePlayerIndex);
	}
	
	// ----------------------------------------
	// Summary	: StopVibration()
	// In		: GamepadInput.GamePad.Index ePlayerIndex : 停止対象のPADインデックス
	// Out		: void
	// ----------------------------------------
	public void StopVibration(GamepadInput.GamePad.Index ePlayerIndex = GamepadInput.GamePad.Index.Min)
	{
		// Min acts as all pads here: every player is stopped, not only the first.
		if( ePlayerIndex == GamepadInput.GamePad.Index.Min )
		{
			int Count = this.m_aVibrationPlayerList.Length;
			for( int i= 0; i < Count; i++ )
			{
				this.m_aVibrationPlayerList[i].Stop();
			}
		}
		else
		{
			int nPlayerIndex = (int)ePlayerIndex;
			m_aVibrationPlayerList[nPlayerIndex].Stop();
		}
	}
	
	// ----------------------------------------------------------
	// Summary	: EasyGetPadEnable()
	// In		: GamepadInput.GamePad.Index ePlayerIndex : PADインデックス
	// Out		: bool
	// ----------------------------------------------------------
	public static bool EasyGetPadEnable( 
			GamepadInput.GamePad.Index ePlayerIndex = GamepadInput.GamePad.Index.Min, 
			bool bRefOperatorIdList = true )
	{
		if(!ManagerBase<VibrationManager>.IsInstance)
		{
			return false;
		}
		
		GamepadInput.GamePad.Index eOperatorIndex = ePlayerIndex;
		// With bRefOperatorIdList true, the caller's player index is first mapped to a pad through
		// ScrapDollInputManager's operator list.
		if( bRefOperatorIdList )
		{
			eOperatorIndex = ScrapDollInputManager.GetGamePadOperatorIdListIndex(ePlayerIndex);
		}
		
		return ManagerBase<VibrationManager>.Instance.GetPadEnable(eOperatorIndex);
	}
	
	// ----------------------------------------------------------
	// Summary	: EasySetPadEnable()
	// In		: PAD_INDEX ePlayerIndex : PADインデックス
	// In		: BOOL bConnect : パッドの有効フラグ
	// ----------------------------------------------------------
	public static void EasySetPadEnable(
			GamepadInput.GamePad.Index ePlayerIndex, 
			bool bConnect )
	{
		// Unlike the other static wrappers, this does not check IsInstance.
		ManagerBase<VibrationManager>.Instance.SetPadEnable( ePlayerIndex, bConnect );
	}

	// ----------------------------------------------------------
	// Summary	: GetPadEnable()
	// In		: PAD_INDEX ePlayerIndex : PADインデックス
	// Out		: bool
	// ----------------------------------------------------------
	public bool GetPadEnable( GamepadInput.GamePad.Index ePlayerIndex = GamepadInput.GamePad.Index.Min)
	{
		bool bCheck = false;
		int nPlayerIndex = 0;
		// Min reads slot 0; any other index reads the slot given by its cast value.
		if( ePlayerIndex == GamepadInput.GamePad.Index.Min )
		{
			nPlayerIndex = 0;
		}
		else
		{
			nPlayerIndex = (int)ePlayerIndex;
		}
		
		bCheck = m_aVibrationPlayerList[nPlayerIndex].GetEnable();

		return bCheck;
	}
	
	// ----------------------------------------------------------
	// Summary	: SetPadEnable()
	// In		: PAD_INDEX ePlayerIndex : PADインデックス
	// In		: BOOL bConnect : パッドの有効フラグ
	// ----------------------------------------------------------
	public void SetPadEnable(
			GamepadInput.GamePad.Index ePlayerIndex, 
			bool bConnect )
	{
		int nPlayerIndex = (int)ePlayerIndex;
		
		// The flag reaches the player only while it reports disabled; once it is connected or
		// forced, this call changes nothing.
		if( !m_aVibrationPlayerList[nPlayerIndex].GetEnable() )
		{
			m_aVibrationPlayerList[nPlayerIndex].SetEnable(bConnect);
		}
	}
	
	// ----------------------------------------------------------
	// Summary	: EasyGetPadUpdateNeed()
	// In		: void
	// Out		: bool
	// ----------------------------------------------------------
	public static bool EasyGetPadUpdateNeed()
	{
		if(!ManagerBase<VibrationManager>.IsInstance )
		{
			return false;
		}
		return ManagerBase<VibrationManager>.Instance.GetPadUpdateNeed();
	}

	// ----------------------------------------------------------
	// Summary	: GetPadUpdateNeed()
	// In		: void
	// Out		: bool
	// ----------------------------------------------------------
	public bool GetPadUpdateNeed()
	{
		// Reading consumes the flag: the first call after a change returns true and clears it, and
		// later calls return false until another change.
		if( m_bPadConnectUpdate )
		{
			m_bPadConnectDirty = false;
			m_bPadConnectUpdate = false;
			return true;
		}
		
		return false;
	}
	
	// ----------------------------------------------------------
	// Summary	: UpdateCheckConnect()
	// In		: void
	// Out		: void
	// ----------------------------------------------------------
	public static void UpdateCheckConnect()
	{
		if(ManagerBase<VibrationManager>.IsInstance )
		{
			// Each player's check also refreshes its stored pad state, which every player's own
			// Update does every frame as well.
			for( int i = 0; i < ManagerBase<VibrationManager>.Instance.m_aVibrationPlayerList.Length; ++i )
			{
				ManagerBase<VibrationManager>.Instance.m_aVibrationPlayerList[i].UpdateCheckConnect();		// 接続中チェック
			}
		}
	}
	
	public static void SetVibration( bool bFlag )
	{
		// Does not check IsInstance, and affects only the Easy play and stop wrappers.
		ManagerBase<VibrationManager>.Instance.m_bIsVibration = bFlag;
	}	
}
