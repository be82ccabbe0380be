/*
 * Plays background music and sound effects through a singleton component. Most of its static entry
 * points check that the instance exists and then forward to instance methods. Sound tables come
 * from DatabaseManager; once both are loaded, the per-frame Update builds clip arrays and hash
 * lookup tables and marks setup as done. Clip files load asynchronously through AssetLoadManager
 * into a fixed pool of request slots that are polled every frame. Play calls only write into the
 * static SoundRequest queues, and UpdateRequest later turns them into playback on pooled
 * SoundObject instances, retrying a BGM request while its clip is still loading.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : ManagerBase<SoundManager>
{
	//リソースディレクトリ
	public const string RESOURCE_SOUND_DIR      = "sound";						// 音DIR
	/// <summary>
	/// Prefix for BGM asset paths; StartReadBGM_Inner appends the row's folder, a slash and the
	/// file name, e.g. folder "a" and file "b" give "sound/bgm/a/b".
	/// </summary>
	public const string RESOURCE_BGM_DIR        = "sound/bgm/";					// BGMDIR
	public const string RESOURCE_SE_DIR			= "sound/se/";					// SEDIR
	//ゲームオブジェクト名
	public const string GAMEOBJECT_BGM_NAME     = "bgm";						// BGMオブジェクト
	public const string GAMEOBJECT_SE_NAME		= "se";							// SEオブジェクト
	//リクエスト
	public const int REQUEST_UNDEFINE	= -1;		// 未設定
	/// <summary>
	/// Shares the value -1 with REQUEST_UNDEFINE, so passing a failed play's -1 to StopSE, PauseSE
	/// or ResumeSE acts as the wildcard that reaches every SE object.
	/// </summary>
	public const int ERROR_HANDLE		= -1;		// 未設定
	/// <summary>
	/// Returned by ExecPlayBGM while the clip is still loading; UpdateRequest keeps the BGM request
	/// queued only for this value and retries it on the next frame.
	/// </summary>
	public const int ERROR_READING		= -2;		// ロード中
	//再生数
	public const int BGM_PLAY_MAX		= 3;			// BGM
	public const int SE_PLAY_MAX		= 12;			// SE
	//リクエスト数
	public const int READ_REQUEST_MAX	= 512;			// SEロード

	/// <summary>
	/// Database read state. eMIN and eNONE share 0, and UpdateReadDB acts only on eREADING and
	/// eREADED, so after InitReadRequest nothing advances until StartReadDB is called.
	/// </summary>
	private enum EREAD_STATUS
	{
		eMIN = 0,
		eNONE = 0,
		eREADING,
		eREADED,
		eUNDEFINE,
		eMAX,
	};

	//インスペクタ調整用.
	[SerializeField] private AudioMixerGroup	m_cAudioMixerGroup_BGM;
	[SerializeField] private AudioMixerGroup	m_cAudioMixerGroup_SE;
	/// <summary>
	/// Title screen sources used by TitlePlaySE before setup completes: index 0 plays the enter
	/// sound and index 1 the cancel sound; fewer than two entries disables both.
	/// </summary>
	[SerializeField] private AudioSource[]	m_cTitleAudioSorce;

	/// <summary>
	/// Indexed by the BGM enum value cast to int. An entry stays null until StartReadBGM_Inner
	/// first creates it, and its read status then moves through eNONE, eREADING and eREADED.
	/// </summary>
	private SoundCustomAudioClip[]				m_cAudioClipBGM			= null;			// BGM
	private SoundObject[]						m_cBGMObject			= null;			// BGM.

	/// <summary>
	/// The object last started by ExecPlayBGM. Stopping does not clear it, so PauseBGM and
	/// ResumeBGM called without a handle still reach it.
	/// </summary>
	private SoundObject							m_cCurrentBGM			= null;			// 再生中のBGM.
	/// <summary>
	/// Id of the BGM treated as current. PlayBGM compares against it to avoid restarting the same
	/// track, and it is also set while BGM is disabled so the choice is remembered.
	/// </summary>
	private SoundLabel.EBGMID					m_eCurrentBGM			= SoundLabel.EBGMID.eID_NULL;

	/// <summary>
	/// Indexed by the SE enum value cast to int; a null entry means the clip is not loaded, and
	/// every ExecPlaySE variant fails for it.
	/// </summary>
	private AudioClip[]							m_cAudioClipSE			= null;
	private SoundObject[]						m_cSEObject				= null;

	/// <summary>
	/// Slots for in-flight asset loads. m_bUse marks a slot as taken, and m_nRequestNum counts the
	/// taken slots; IsReadBGM and IsReadSE read that count.
	/// </summary>
	private SoundLoadRequest[]					m_cRequestList			= null;			//SEのロード.
	private int									m_nRequestStart			= 0;
	private int									m_nRequestNum			= 0;

	private AudioListener					m_cAudioListener		= null;			// リスナー.

	/// <summary>
	/// InitReadRequest resets this to eMIN, and only StartReadDB moves it back to eREADING.
	/// </summary>
	private EREAD_STATUS						m_eReadStatusDB			= EREAD_STATUS.eREADING;	// 読み込みステータス.読み込み中.

	/// <summary>
	/// Set once both sound tables are loaded; until then PlaySE routes to the title sources.
	/// InitReadRequest does not clear it.
	/// </summary>
	private	static bool							s_bSetup				= false;
	/// <summary>
	/// Static queues that the public play methods write to and UpdateRequest drains each frame;
	/// InitReadRequest replaces both, dropping anything queued.
	/// </summary>
	private	static SoundRequest					s_cRequestBGM			= new SoundRequest( SoundRequest.ESOUNDTYPE.BGM );
	private	static SoundRequest					s_cRequestSE			= new SoundRequest( SoundRequest.ESOUNDTYPE.SE );
	private	static bool							s_bTitle				= true;
	
	/// <summary>
	/// Prefix for every SE load path; because this is a public static field, a change affects only
	/// loads requested afterwards.
	/// </summary>
	public static string SE_FOLDER_PATH = "sound/se/common/";

	private bool		m_bInitReadRequest		= false;	// 初期化済みか.

	/// <summary>
	/// BGM label hash to id, and id to database row position; both are filled together in
	/// CreateAudioClip_BGM.
	/// </summary>
	private Dictionary<int, int> m_dicBgmIndexTable	= new Dictionary<int, int>();
	private Dictionary<long, int> m_dicBgmIdTable	= new Dictionary<long, int>();
	/// <summary>
	/// SE equivalents of the two BGM tables, filled in CreateAudioClip_SE.
	/// </summary>
	private Dictionary<int, int> m_dicSeIndexTable	= new Dictionary<int, int>();
	private Dictionary<long, int> m_dicSeIdTable	= new Dictionary<long, int>();
	/// <summary>
	/// Keyed by the hash of an SE row's file name; when several rows share a file, the first row's
	/// id is kept.
	/// </summary>
	private Dictionary<long, int> m_dicSeIdKunaiTable	= new Dictionary<long, int>();

	/// <summary>
	/// Option volumes stored as nVol divided by the option maximum; they default to 1.0, and
	/// TitlePlaySE reads the SE value directly.
	/// </summary>
	private float	m_fOptionVolSE					= 1.0f;
	private float	m_fOptionVolBGM					= 1.0f;

	/// <summary>
	/// When false, the play methods return ERROR_HANDLE without queueing anything.
	/// </summary>
	private bool	m_bActiveBGM					= true;
	private bool	m_bActiveSE						= true;

	/************************************************************
	 * Setup.
	 ***********************************************************/
	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eSOUND;
	}

	/************************************************************
	 * CallBack.
	 ***********************************************************/
	void Start () {
		// Runs before the pools are built, so its stop loops find nothing to stop here; it does
		// allocate the request slots that later loads need.
		InitReadRequest();
		CreateSoundObject_BGM();
		CreateSoundObject_SE();

		// The listener is looked up once; GetAudioListenerTrans returns this cached reference's
		// transform.
		m_cAudioListener = GameObject.FindObjectOfType<AudioListener>();
	}
	void OnEnable() {}

	/*
	 *	更新処理
	 */
	void Update()
	{
		// 毎フレーム状態を更新.
		UpdateReadDB();
		// Clip polling runs before request dispatch, so a BGM whose load finishes this frame is
		// played by its retried request in the same frame, not one frame later.
		UpdateReadAudioClip();
		UpdateRequest();

		//音更新.
		UpdateSoundObject();
	}

	/************************************************************
	 * Read.
	 ***********************************************************/
	/**
	 * @brief DBの読み込み完了？
	 */
	public static bool IsReadDB() 
	{
		// Static wrappers like this one return false or null, or do nothing, when no instance is
		// registered, so callers can poll them before the manager exists.
		if( SoundManager.IsInstance == true )
		{
			return SoundManager.Instance.IsReadDB_Inner();
		}

		return false;
	}
	private bool IsReadDB_Inner() 
	{
		if( m_eReadStatusDB == EREAD_STATUS.eREADED ) 
		{
			return true;
		}

		return false;
	}

	/**
	 * @brief DBの読み込み開始
	 */
	public static bool StartReadDB()
	{
		if( SoundManager.IsInstance == true )
		{
			return SoundManager.Instance.StartReadDB_Inner();
		}

		return false;
	}
	private bool StartReadDB_Inner()
	{
		// Both tables are requested together, and UpdateReadDB waits for both before building the
		// lookups.
		DatabaseManager.ReqQuickLoadDB(SelroZa.EDB_ID.eDB_SOUND_BGM);
		DatabaseManager.ReqQuickLoadDB(SelroZa.EDB_ID.eDB_SOUND_SE);

		// Setting eREADING is what lets UpdateReadDB start polling; before this call the state
		// sits at eMIN.
		m_eReadStatusDB = EREAD_STATUS.eREADING;
		return true;
	}

	/**
	 * @brief DBステータスの更新
	 */
	private bool UpdateReadDB()
	{
		// Only eREADING is polled; the early returns keep that state until both tables report
		// loaded.
		switch(m_eReadStatusDB)
		{
		case EREAD_STATUS.eREADING:
			if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_SOUND_BGM))
				return false;
			if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_SOUND_SE))
				return false;
			m_eReadStatusDB = EREAD_STATUS.eREADED;

			break;
		}

		// Runs every frame once loaded, but the CreateAudioClip methods build only while their
		// arrays are null, so after the first pass this just sets s_bSetup again.
		if( m_eReadStatusDB == EREAD_STATUS.eREADED )
		{
			CreateAudioClip_BGM();
			CreateAudioClip_SE();

			s_bSetup = true;

			return true;
		}

		return false;
	}

	/// <summary>
	/// BGM を読み込む
	/// </summary>
	/// <param name="nHash"></param>
	public static void StartReadBGM( long nHash , bool bCreateAudioClip )
	{
		if( SoundManager.IsInstance == true )
		{
			// Hash 0 converts to eID_NULL. Any other hash missing from the BGM table makes the
			// dictionary lookup throw KeyNotFoundException.
			SoundLabel.EBGMID eBGMID = GetBGMIDFromHash( nHash );

			SoundManager.Instance.StartReadBGM_Inner( eBGMID , bCreateAudioClip );
		}
	}
	public static void StartReadBGM( SoundLabel.EBGMID eBGMID , bool bCreateAudioClip )
	{
		if( SoundManager.IsInstance == true )
		{
			SoundManager.Instance.StartReadBGM_Inner( eBGMID , bCreateAudioClip );
		}
	}
	/// <summary>
	/// Queues an asynchronous load for one BGM row if its read flag is set and its clip entry is
	/// still eNONE. The enum value doubles as the row index into the database table and as the
	/// index into the clip array.
	/// </summary>
	private void StartReadBGM_Inner( SoundLabel.EBGMID eBGMID , bool bCreateAudioClip )
	{
		SelroZa.SoundBGMInfoMstd	cInfoSoundBGM	= DatabaseManager.s_cSoundBGM;
		SelroZa.SoundBGMInfo		cEntitySoundBGM	= null;

		string	strDIR			= RESOURCE_BGM_DIR;
		string	strFilename		= null;

		int		IDBgm			= (int)eBGMID;
		int		nMAX			= 0;
		
		// Both the table and the clip array must exist, and the array exists only after
		// UpdateReadDB has completed.
		if( cInfoSoundBGM == null )
		{
			return;
		}

		if( m_cAudioClipBGM == null )
		{
			return;
		}

		nMAX = cInfoSoundBGM.data.Length;
		// Negative or past-the-end ids return without queueing.
		if( 0 > IDBgm || IDBgm >= nMAX )
		{
			return;
		}

		cEntitySoundBGM = cInfoSoundBGM.data[IDBgm];
		if( cEntitySoundBGM != null && cEntitySoundBGM.read == true )
		{
			if( m_cAudioClipBGM[IDBgm] == null )
			{
				// The wrapper is created lazily; ExecPlayBGM checks right after this call whether
				// it now exists.
				m_cAudioClipBGM[IDBgm]					= new SoundCustomAudioClip();
			}

			if( m_cAudioClipBGM[IDBgm] != null )
			{
				if( m_cAudioClipBGM[IDBgm].m_eReadStatus == SoundCustomAudioClip.EREAD_STATUS.eNONE )
				{
					// The status is set before the request so that repeated calls while loading do
					// not queue again; RequestRead also refuses a second request for the same type
					// and index.
					m_cAudioClipBGM[IDBgm].m_eReadStatus	= SoundCustomAudioClip.EREAD_STATUS.eREADING;

					strFilename = strDIR + GetBGMFolder( cEntitySoundBGM.folder ) + cEntitySoundBGM.filename;
					// Passing false for bPackObject loads the file as an AudioClip.
					// bCreateAudioClip becomes the slot's m_bCreateInstance, which CreateAudioClip
					// uses to decide whether the result is kept.
					RequestRead( ref strFilename , SoundObject.ESOUNDTYPE.eTYPE_BGM , IDBgm , bCreateAudioClip , false );
				}
			}
		}
	}

	/// <summary>
	/// BGM の読込が完了したかどうか。
	/// </summary>
	/// <returns></returns>
	public static bool IsReadBGM()
	{
		if( SoundManager.IsInstance == true )
		{
			return SoundManager.Instance.IsReadBGM_Inner();
		}

		return false;
	}
	public bool IsReadBGM_Inner()
	{
		// Counts every pending slot, SE as well as BGM, so this method and IsReadSE_Inner always
		// return the same answer.
		if( m_nRequestNum > 0 )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// SE を読み込む
	/// </summary>
	/// <param name="bCreateAudioClip"></param>
	public static void StartReadSE( bool bCreateAudioClip )
	{
		if( SoundManager.IsInstance == true )
		{
			SoundManager.Instance.StartReadSE_Inner( bCreateAudioClip );
		}
	}

	/// <summary>
	/// SE を読み込む
	/// </summary>
	/// <param name="bCreateAudioClip"></param>
	public void StartReadSE_Inner( bool bCreateAudioClip )
	{
		SelroZa.SoundSEInfoMstd	cInfoSoundSE	= DatabaseManager.s_cSoundSE;
		SelroZa.SoundSEInfo		cEntitySoundSE	= null;

		string	strFilename		= null;

		int		nMAX			= 0;
		
		if( cInfoSoundSE == null )
		{
			return;
		}

		if( m_cAudioClipSE == null )
		{
			return;
		}

		nMAX	= cInfoSoundSE.data.Length;

		// Row 0 is skipped; loading starts at row 1.
		for(int nCnt = 1; nCnt < nMAX; nCnt++ )
		{
			cEntitySoundSE = cInfoSoundSE.data[nCnt];
			if( cEntitySoundSE != null && cEntitySoundSE.read == true )
			{
				// Rows whose clip is already loaded are skipped, so calling this again requests
				// only what is missing; rows already in flight are refused by RequestRead's
				// duplicate check.
				if( m_cAudioClipSE[nCnt] == null )
				{
					strFilename = SE_FOLDER_PATH + cEntitySoundSE.filename;
					RequestRead( ref strFilename , SoundObject.ESOUNDTYPE.eTYPE_SE , nCnt , bCreateAudioClip , false );
				}
			}
		}
	}

	/// <summary>
	/// SE の読込が完了したかどうか。
	/// </summary>
	/// <returns></returns>
	public static bool IsReadSE()
	{
		if( SoundManager.IsInstance == true )
		{
			return SoundManager.Instance.IsReadSE_Inner();
		}

		return false;
	}
	public bool IsReadSE_Inner()
	{
		if( m_nRequestNum > 0 )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public static void InitReadRequest()
	{
		if( SoundManager.IsInstance == false )
		{
			return;
		}

		//リクエスト初期化.
		SoundManager.Instance.InitReadRequest_Inner();
	}
	/// <summary>
	/// Prepares the request slots and silences every pooled sound. It runs from Start, and as a
	/// public static method it can also reset state later.
	/// </summary>
	private bool InitReadRequest_Inner()
	{
		int	nLength	= 0;
		int	nLoop	= 0;

		// The array is allocated once; later calls reuse the same slot objects and just mark them
		// free.
		if( m_cRequestList == null )
		{
			m_cRequestList = new SoundLoadRequest[SoundManager.READ_REQUEST_MAX];
		}

		nLength = m_cRequestList.Length;
		for( nLoop=0; nLoop<nLength; nLoop++ )
		{
			if( m_cRequestList[nLoop] == null )
			{
				m_cRequestList[nLoop] = new SoundLoadRequest();
			}

			m_cRequestList[nLoop].m_bUse = false;
		}

		// Stops use a zero fade so the reset is immediate; the BGM loop below also catches any
		// other object that is still playing.
		if( m_cCurrentBGM != null && m_cCurrentBGM.IsPlaying() == true )
		{
			m_cCurrentBGM.Stop( 0.0f );
		}
		m_eCurrentBGM = SoundLabel.EBGMID.eID_NULL;

		if( m_cBGMObject != null )
		{
			for( nLoop=0; nLoop<m_cBGMObject.Length; nLoop++ )
			{
				if( m_cBGMObject[nLoop] == null )
				{
					continue;
				}

				if( m_cBGMObject[nLoop].IsPlaying() == false )
				{
					continue;
				}

				m_cBGMObject[nLoop].Stop( 0.0f );
			}
		}

		if( m_cSEObject != null )
		{
			for( nLoop=0; nLoop<m_cSEObject.Length; nLoop++ )
			{
				if( m_cSEObject[nLoop] == null )
				{
					continue;
				}

				if( m_cSEObject[nLoop].IsPlaying() == false )
				{
					continue;
				}

				m_cSEObject[nLoop].Stop( 0.0f );
			}
		}

		// New queue objects discard pending play requests instead of clearing the old ones.
		s_cRequestBGM = new SoundRequest( SoundRequest.ESOUNDTYPE.BGM );
		s_cRequestSE = new SoundRequest( SoundRequest.ESOUNDTYPE.SE );
		
		m_nRequestStart	= 0;
		m_nRequestNum	= 0;

		// eMIN equals eNONE, which UpdateReadDB ignores, so the DB status stays idle until
		// StartReadDB is called again.
		m_eReadStatusDB	= EREAD_STATUS.eMIN;
		return true;
	}

	/// <summary>
	/// リクエストの更新
	/// </summary>
	private void UpdateRequest()
	{
		//BGMのリクエスト更新
		int	nHandleID = ERROR_HANDLE;
		// BGM dispatch uses only the handle of entry 0. The request is cleared on success or on a
		// hard failure, but kept when ExecPlayBGM reports ERROR_READING, so the same request
		// retries every frame until the clip loads.
		if( s_cRequestBGM != null && s_cRequestBGM.IsRequest() == true )
		{
			nHandleID = ExecPlayBGM( s_cRequestBGM.GetBGMID() , s_cRequestBGM.GetHandleID( 0 ) , s_cRequestBGM.GetBGMFadeIn() , s_cRequestBGM.GetBGMFadeOut() , s_cRequestBGM.IsAutoRelease() );
			if( nHandleID != ERROR_READING )
			{
				s_cRequestBGM.ClearRequest();
			}
		}
		
		//SEのリクエスト更新
		if( s_cRequestSE != null && s_cRequestSE.IsRequest() == true )
		{
			// Every queued SE is dispatched in order this frame. A 3D request with a trace
			// transform follows that transform; otherwise it uses the recorded creation position.
			int	nRequestNum = s_cRequestSE.GetRequestNum();
			for( int nLoop=0; nLoop<nRequestNum; nLoop++ )
			{
				if( s_cRequestSE.GetSound3D( nLoop ) == true )
				{
					if( s_cRequestSE.GetTraceTransform( nLoop ) == null )
					{
						ExecPlaySE3D( s_cRequestSE.GetSEID( nLoop ) , s_cRequestSE.GetHandleID( nLoop ) , s_cRequestSE.GetSEFadeIn( nLoop ) , s_cRequestSE.GetCreatePos( nLoop ) );
					}
					else
					{
						ExecPlaySE3D( s_cRequestSE.GetSEID( nLoop ) , s_cRequestSE.GetHandleID( nLoop ) , s_cRequestSE.GetSEFadeIn( nLoop ) , s_cRequestSE.GetTraceTransform( nLoop ) );
					}
				}
				else
				{
					ExecPlaySE( s_cRequestSE.GetSEID( nLoop ) , s_cRequestSE.GetHandleID( nLoop ) , s_cRequestSE.GetSEFadeIn( nLoop ) );
				}
			}
			// SE requests are cleared whatever the results, so an SE whose clip is not loaded yet
			// is dropped, not retried.
			s_cRequestSE.ClearRequest();
		}
	}

	/// <summary>
	/// 読込チェック
	/// </summary>
	private void UpdateReadAudioClip()
	{
		// Polls every slot in use. A successful load goes to CreateAudioClip and a failed one is
		// unloaded; either way the slot is freed and the pending count drops. Loads still in
		// progress are left for a later frame.
		if( m_cRequestList == null )
		{
			return;
		}

		// With zero pending requests the 512-slot scan is skipped.
		if( m_nRequestNum <= 0 )
		{
			return;
		}

		AssetLoadHandle				cHandle		= null;
		EASSET_LOAD_STATE			eLoadState	= EASSET_LOAD_STATE.eNONE;

		int							nMax		= 0;
		int							nLoop		= 0;
		
		//読込中データのチェック
		nMax = m_cRequestList.Length;
		for( nLoop=0; nLoop<nMax; nLoop++ )
		{
			SoundLoadRequest	cLoadRequest = m_cRequestList[nLoop];
			
			if( cLoadRequest != null && cLoadRequest.m_bUse == true )
			{
				cHandle = cLoadRequest.m_cHandle;
				if( cHandle != null )
				{
					eLoadState = cHandle.GetLoadState();

					if( eLoadState == EASSET_LOAD_STATE.eSUCCESS )
					{
						//作成.
						CreateAudioClip( cLoadRequest );

						// Freeing the slot lets RequestRead reuse it and lifts the duplicate guard
						// for this type and index.
						cLoadRequest.m_bUse = false;

						m_nRequestNum--;
					}
					else if( eLoadState == EASSET_LOAD_STATE.eFAIL )
					{
						//読込失敗.
						AssetLoadManager.Unload( ref cHandle , EASSET_LOAD_OWNER.eSOUND );

						cLoadRequest.m_bUse = false;

						m_nRequestNum--;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// AudioClipの作成
	/// </summary>
	/// <param name="cLoadRequest"></param>
	private void CreateAudioClip( SoundLoadRequest cLoadRequest )
	{
		AssetLoadHandle	cHandle			= null;
		int				nIndex			= 0;

		// Moves a finished load into the BGM or SE clip array at the slot's index.
		if( cLoadRequest == null )
		{
			return;
		}

		//読込したAssetBundleから取得&作成処理.
		if( cLoadRequest.m_bCreateInstance == true )
		{
			cHandle		= cLoadRequest.m_cHandle;
			nIndex		= cLoadRequest.m_nIndex;

			switch( cLoadRequest.m_eType )
			{
			case SoundObject.ESOUNDTYPE.eTYPE_BGM:
				//BGMの作成
				if( m_cAudioClipBGM != null )
				{
					SoundCustomAudioClip	cCustomAudioClip = m_cAudioClipBGM[nIndex];
					if( cCustomAudioClip != null )
					{
						// The BGM wrapper keeps the load handle alongside the clip.
						cCustomAudioClip.m_cLoadHandle		= cHandle;
						cCustomAudioClip.m_cAudioClip		= cHandle.GetObject<AudioClip>();
						cCustomAudioClip.m_eReadStatus		= SoundCustomAudioClip.EREAD_STATUS.eREADED;

						// LoadAudioData is requested only when the clip's data is neither loading
						// nor loaded.
						if( cCustomAudioClip.m_cAudioClip != null &&
							cCustomAudioClip.m_cAudioClip.loadState != AudioDataLoadState.Loading &&
							cCustomAudioClip.m_cAudioClip.loadState != AudioDataLoadState.Loaded )
						{
							cCustomAudioClip.m_cAudioClip.LoadAudioData();
						}
					}
				}
				break;
			case SoundObject.ESOUNDTYPE.eTYPE_SE:
				//SEの作成
				if( m_cAudioClipSE != null )
				{
					// The SE array holds only the clip; the load handle is unloaded only in the
					// branch where LoadAudioData had to be called.
					m_cAudioClipSE[nIndex] = cHandle.GetObject<AudioClip>();

					AudioClip	cAudioClip = m_cAudioClipSE[nIndex];
					if( cAudioClip != null && 
						cAudioClip.loadState != AudioDataLoadState.Loading &&
						cAudioClip.loadState != AudioDataLoadState.Loaded )
					{
						cAudioClip.LoadAudioData();

						AssetLoadManager.Unload( ref cHandle , EASSET_LOAD_OWNER.eSOUND );
					}
				}
				break;
			}
		}
		else if( cLoadRequest.m_eType == SoundObject.ESOUNDTYPE.eTYPE_BGM && m_cAudioClipBGM != null && m_cAudioClipBGM[cLoadRequest.m_nIndex] != null )
		{
			m_cAudioClipBGM[cLoadRequest.m_nIndex].m_eReadStatus = SoundCustomAudioClip.EREAD_STATUS.eNONE;
		}
	}

	/// <summary>
	/// 読込リクエスト
	/// </summary>
	/// <param name="strFullName"></param>
	/// <param name="eType"></param>
	/// <param name="nIndex"></param>
	private SoundLoadRequest RequestRead( ref string strFullName , SoundObject.ESOUNDTYPE eType , int nIndex , bool bCreateInstance , bool bPackObject )
	{
		// Claims the first free slot for one asset load and returns it. It returns null when the
		// list is missing, the same type and index is already pending, every slot is taken, or
		// AssetLoadManager gives no handle. Example: with slots 0 and 1 in use, a new BGM index 7
		// takes slot 2 and m_nRequestNum goes from 2 to 3.
		AssetLoadHandle	cHandle			= null;
		int				nMax			= 0;
		int				nLoop			= 0;
		int				nRequestLoop	= -1;

		if( m_cRequestList == null )
		{
			return null;
		}

		nMax = m_cRequestList.Length;
		
		//同じリクエストが無いかチェックする.
		for( nLoop=0; nLoop<nMax; nLoop++ )
		{
			// A duplicate means the same sound type and the same index; the file name is not
			// compared.
			if( m_cRequestList[nLoop].m_bUse == true && m_cRequestList[nLoop].m_eType == eType )
			{
				bool	bSame = false;
				bSame = ( m_cRequestList[nLoop].m_nIndex == nIndex );
				
				//リクエストが一緒なら、リストに積まない.
				if( bSame == true )
				{
					return null;
				}
			}
		}

		for( nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( m_cRequestList[nLoop].m_bUse == false )
			{
				nRequestLoop = nLoop;
				break;
			}
		}

		if( nRequestLoop == -1 )
		{
			return null;
		}
		
		// bPackObject selects a GameObject load instead of an AudioClip; both callers in this
		// class pass false.
		if( bPackObject == false )
		{
			cHandle = AssetLoadManager.Load<AudioClip>( strFullName , EASSET_LOAD_OWNER.eSOUND );
		}
		else
		{
			cHandle = AssetLoadManager.Load<GameObject>( strFullName , EASSET_LOAD_OWNER.eSOUND );
		}

		// A null handle returns before the slot is touched, so the slot stays free and the count
		// is unchanged.
		if( cHandle == null )
		{
			return null;
		}

		SoundLoadRequest	cLoadRequest			= m_cRequestList[nRequestLoop];
		cLoadRequest.m_cHandle						= cHandle;
		cLoadRequest.m_eType						= eType;
		cLoadRequest.m_nIndex						= nIndex;
		cLoadRequest.m_bUse							= true;
		cLoadRequest.m_bCreateInstance				= bCreateInstance;

		cLoadRequest.m_strFullName					= strFullName;
		// Incremented only here and decremented only in UpdateReadAudioClip, with InitReadRequest
		// resetting it, which keeps it equal to the number of slots with m_bUse set.
		m_nRequestNum++;

		return cLoadRequest;
	}

	/// <summary>
	/// ローダー情報の破棄
	/// </summary>
	private void ResetLoadRequest()
	{
		//リクエストの解放作業.
		for( int i=0; i<m_cRequestList.Length; i++ )
		{
			m_cRequestList[i] = null;
		}
		m_cRequestList = null;

		m_nRequestStart	= 0;
		m_nRequestNum	= 0;
	}

	/// <summary>
	/// AudioClip を作成する
	/// </summary>
	private void CreateAudioClip_BGM()
	{
		// Sizes the BGM array to the table's row count and fills both lookup tables, once; a
		// second call finds the array set and does nothing. Duplicate label hashes or ids in the
		// table make Dictionary.Add throw.
		SelroZa.SoundBGMInfoMstd	cInfoSoundBGM	= DatabaseManager.s_cSoundBGM;
		int						nSoundNum		= 0;
		
		if( cInfoSoundBGM == null )
		{
			return;
		}

		nSoundNum = cInfoSoundBGM.data.Length;

		if( m_cAudioClipBGM == null && nSoundNum > 0 )
		{
			m_cAudioClipBGM = new SoundCustomAudioClip[nSoundNum];

			m_dicBgmIndexTable.Clear();
			m_dicBgmIdTable.Clear();

			for( int nLoop = 0; nLoop < cInfoSoundBGM.data.Length; nLoop++ )
			{
				// Example: a row at position 4 with id 4 and label hash H adds H to 4 and 4 to 4.
				// StartReadBGM_Inner reads the row at position id, so the table, the array and
				// these lookups agree only when each id equals its row position.
				m_dicBgmIdTable.Add( cInfoSoundBGM.data[ nLoop ].label_hash , cInfoSoundBGM.data[ nLoop ].id );
				m_dicBgmIndexTable.Add( cInfoSoundBGM.data[ nLoop ].id , nLoop );
			}
		}
	}

	/// <summary>
	/// AudioClip を作成する
	/// </summary>
	private void CreateAudioClip_SE()
	{
		SelroZa.SoundSEInfoMstd	cInfoSoundSE	= DatabaseManager.s_cSoundSE;
		int						nSoundNum		= 0;
		
		if( cInfoSoundSE == null )
		{
			return;
		}

		nSoundNum = cInfoSoundSE.data.Length;

		if( m_cAudioClipSE == null && nSoundNum > 0 )
		{
			m_cAudioClipSE = new AudioClip[nSoundNum];

			m_dicSeIndexTable.Clear();
			m_dicSeIdTable.Clear();
			m_dicSeIdKunaiTable.Clear();

			for( int nLoop = 0; nLoop < cInfoSoundSE.data.Length; nLoop++ )
			{
				m_dicSeIdTable.Add( cInfoSoundSE.data[ nLoop ].label_hash , cInfoSoundSE.data[ nLoop ].id );
				m_dicSeIndexTable.Add( cInfoSoundSE.data[ nLoop ].id , nLoop );

				// The file-name hash table skips repeats instead of adding them, so, unlike the
				// two tables above, it never throws for shared file names.
				int	nHash = UtilHash.GetStringHash( cInfoSoundSE.data[ nLoop ].filename );
				if( m_dicSeIdKunaiTable.ContainsKey( nHash ) == false )
				{
					m_dicSeIdKunaiTable.Add( nHash , cInfoSoundSE.data[ nLoop ].id );
				}
			}
		}
	}

	/// <summary>
	/// 再生用サウンドオブジェクトを作成する.
	/// </summary>
	private void CreateSoundObject_BGM()
	{
		// Creates a child GameObject named by GAMEOBJECT_BGM_NAME under the manager, and three
		// SoundObjects set up on it with the BGM mixer group. The pool is built only once, but a
		// parent is created on every call.
		GameObject	cBGMParent	= new GameObject();

		if( cBGMParent != null )
		{
			//親の設定.
			cBGMParent.transform.parent	= this.transform;
			cBGMParent.name				= GAMEOBJECT_BGM_NAME;

			if( m_cBGMObject == null )
			{
				//オブジェクト数取得.
				int	nBGMMax	= BGM_PLAY_MAX;

				if( nBGMMax > 0 )
				{
					m_cBGMObject = new SoundObject[nBGMMax];
					for( int nLoop=0; nLoop<nBGMMax; nLoop++ )
					{
						m_cBGMObject[nLoop] = new SoundObject();
						m_cBGMObject[nLoop].Setup( cBGMParent , SoundObject.ESOUNDTYPE.eTYPE_BGM , m_cAudioMixerGroup_BGM );
					}
				}
			}
		}
	}

	/// <summary>
	/// 再生用サウンドオブジェクトを作成する.
	/// </summary>
	private void CreateSoundObject_SE()
	{
		// Same as the BGM pool, but with twelve objects under an se child and the SE mixer group.
		GameObject	cSEParent	= new GameObject();

		if( cSEParent != null )
		{
			//親の設定.
			cSEParent.transform.parent	= this.transform;
			cSEParent.name				= GAMEOBJECT_SE_NAME;

			if( m_cSEObject == null )
			{
				//オブジェクト数取得.
				int	nSEMax	= SE_PLAY_MAX;

				if( nSEMax > 0 )
				{
					m_cSEObject = new SoundObject[nSEMax];
					for( int nLoop=0; nLoop<nSEMax; nLoop++ )
					{
						m_cSEObject[nLoop] = new SoundObject();
						m_cSEObject[nLoop].Setup( cSEParent , SoundObject.ESOUNDTYPE.eTYPE_SE , m_cAudioMixerGroup_SE );
					}
				}
			}
		}
	}

	/// <summary>
	/// サウンドオブジェクトの更新.
	/// </summary>
	private void UpdateSoundObject()
	{
		// Advances every pooled object. A BGM object whose Update returns false has its clip entry
		// released if ExecPlayBGM marked that entry auto-release.
		if( m_cBGMObject != null )
		{
			int	nBGMMax	= m_cBGMObject.Length;
			for( int nLoop=0; nLoop<nBGMMax; nLoop++ )
			{
				// The id is read before Update, so the clip index belongs to the track the object
				// was playing this frame.
				int	nIndex	= m_cBGMObject[nLoop].GetBGMID();
				if( m_cBGMObject[nLoop].Update() == false )
				{
					if( m_cAudioClipBGM[nIndex] != null )
					{
						if( m_cAudioClipBGM[nIndex].m_bAutoRelease == true )
						{
							m_cAudioClipBGM[nIndex].Release();
						}
					}
				}
			}
		}

		if( m_cSEObject != null )
		{
			int	nSEMax	= m_cSEObject.Length;
			for( int nLoop=0; nLoop<nSEMax; nLoop++ )
			{
				m_cSEObject[nLoop].Update();
			}
		}
	}

	/************************************************************
	* BGM関連.
	************************************************************/
	/// <summary>
	/// 現在再生中のBGMのID取得
	/// </summary>
	/// <returns></returns>
	public static SoundLabel.EBGMID GetPlayBGMID()
	{
		if( SoundManager.IsInstance == true )
		{
			return SoundManager.Instance.m_eCurrentBGM;
		}

		return SoundLabel.EBGMID.eID_NULL;
	}

	/// <summary>
	/// BGMの再生
	/// </summary>
	/// <returns></returns>
	public static int PlayBGM( SoundLabel.EBGMID ePlayBGM , float fFadeIn = 0.5f , float fFadeOut = 0.0f , bool bAutoRelease = true , bool bForceRestart = false )
	{
		// eID_NULL is rejected before any instance check.
		if( ePlayBGM == SoundLabel.EBGMID.eID_NULL )
		{
			return ERROR_HANDLE;
		}

		if( SoundManager.IsInstance == true )
		{
			// With BGM disabled, the id is recorded as current but nothing is queued, so once BGM
			// is enabled a non-forced PlayBGM of the same id returns the queue's current handle
			// instead of queueing.
			if( SoundManager.Instance.m_bActiveBGM == false )
			{
				SoundManager.Instance.m_eCurrentBGM = ePlayBGM;
				return ERROR_HANDLE;
			}

			// Forcing always queues. Otherwise only a different id queues, and the same id returns
			// the handle the queue reports as current.
			if( bForceRestart == true )
			{
				return s_cRequestBGM.RequestPlayBGM( ePlayBGM , fFadeIn , fFadeOut , bAutoRelease );
			}
			else
			if( SoundManager.Instance.m_eCurrentBGM != ePlayBGM )
			{
				return s_cRequestBGM.RequestPlayBGM( ePlayBGM , fFadeIn , fFadeOut , bAutoRelease );
			}
			else
			{
				return s_cRequestBGM.CurrentPlayBGMHandle();
			}
		}

		return ERROR_HANDLE;
	}
	public static int PlayBGM( long nHash , float fFadeIn = 0.5f , float fFadeOut = 0.0f , bool bAutoRelease = true , bool bForceRestart = false )
	{
		// Converts through the lookup table first; hash 0 becomes eID_NULL and is rejected, and an
		// unknown hash throws.
		SoundLabel.EBGMID ePlayBGM = GetBGMIDFromHash( nHash );
		return PlayBGM( ePlayBGM , fFadeIn , fFadeOut , bAutoRelease , bForceRestart );
	}

	/************************************************************
	* SE関連.
	************************************************************/
	/// <summary>
	/// SEの再生
	/// </summary>
	/// <param name="ePlaySE"></param>
	/// <param name="fFadeIn"></param>
	/// <returns></returns>
	public static int PlaySE( SoundLabel.ESEID ePlaySE , float fFadeIn = 0.0f )
	{
		if( SoundManager.IsInstance == true )
		{
			// With no instance registered, the active check is skipped.
			if( SoundManager.Instance.m_bActiveSE == false )
			{
				return ERROR_HANDLE;
			}
		}

		// Before setup, the title sources play instead; this path reads SoundManager.Instance
		// directly.
		if( s_bSetup == false )
		{
			// タイトル画面の時はタイトルSEを再生
			return SoundManager.Instance.TitlePlaySE( ePlaySE , fFadeIn );
		}

		if( s_cRequestSE != null )
		{
			// The handle comes from the queue before the SE has played; it can later be passed to
			// StopSE or CheckPlaySE.
			return s_cRequestSE.RequestPlaySE( ePlaySE , fFadeIn );
		}

		return ERROR_HANDLE;
	}
	public static int PlaySE( long nHash , float fFadeIn = 0.0f )
	{
		SoundLabel.ESEID ePlaySE = GetSEIDFromHash( nHash );
		return PlaySE( ePlaySE , fFadeIn );
	}

	/// <summary>
	/// 追従対象を指定した3D SEの再生
	/// </summary>
	/// <param name="ePlaySE"></param>
	/// <param name="cTrace"></param>
	/// <param name="fFadeIn"></param>
	/// <returns></returns>
	public static int PlaySE3D( SoundLabel.ESEID ePlaySE , Transform cTrace , float fFadeIn = 0.0f )
	{
		if( SoundManager.IsInstance == true )
		{
			if( SoundManager.Instance.m_bActiveSE == false )
			{
				return ERROR_HANDLE;
			}
		}

		if( s_cRequestSE != null )
		{
			// 3D variant that follows cTrace; unlike PlaySE, it has no title fallback before
			// setup.
			return s_cRequestSE.RequestPlaySE( ePlaySE , fFadeIn , cTrace );
		}

		return ERROR_HANDLE;
	}
	public static int PlaySE3D( long nHash , Transform cTrace , float fFadeIn = 0.0f )
	{
		SoundLabel.ESEID ePlaySE = GetSEIDFromHash( nHash );
		return PlaySE3D( ePlaySE , cTrace , fFadeIn );
	}

	/// <summary>
	/// 位置を指定した3D SEの再生
	/// </summary>
	/// <param name="ePlaySE"></param>
	/// <param name="vPos"></param>
	/// <param name="fFadeIn"></param>
	/// <returns></returns>
	public static int PlaySE3D( SoundLabel.ESEID ePlaySE , ref Vector3 vPos , float fFadeIn = 0.0f )
	{
		if( SoundManager.IsInstance == true )
		{
			if( SoundManager.Instance.m_bActiveSE == false )
			{
				return ERROR_HANDLE;
			}
		}

		if( s_cRequestSE != null )
		{
			// vPos is taken by ref, but this method only reads it and queues it as the creation
			// position.
			return s_cRequestSE.RequestPlaySE( ePlaySE , fFadeIn , vPos );
		}

		return ERROR_HANDLE;
	}
	public static int PlaySE3D( long nHash , ref Vector3 vPos , float fFadeIn = 0.0f )
	{
		SoundLabel.ESEID ePlaySE = GetSEIDFromHash( nHash );
		return PlaySE3D( ePlaySE , ref vPos , fFadeIn );
	}

	//************************************************************
	//タイトル画面用 SE再生

	/// <summary>
	/// タイトルMAP用 SEの再生
	/// </summary>
	/// <param name="ePlaySE"></param>
	/// <param name="fFadeIn"></param>
	/// <returns></returns>
	private int TitlePlaySE( SoundLabel.ESEID ePlaySE , float fFadeIn = 0.0f )
	{
		// Plays the enter or cancel sound directly on the inspector sources at the current SE
		// option volume. Any other id plays nothing but still returns its own enum value as the
		// handle.
		if( m_cTitleAudioSorce == null )
		{
			return ERROR_HANDLE;
		}
		if( m_cTitleAudioSorce.Length < 2 )
		{
			return ERROR_HANDLE;
		}
		if( m_bActiveSE == false )
		{
			return ERROR_HANDLE;
		}

		switch(ePlaySE)
		{
			case SoundLabel.ESEID.eID_SE_ENTER1:
				m_cTitleAudioSorce[0].volume	= m_fOptionVolSE;
				m_cTitleAudioSorce[0].Play();
				break;
			case SoundLabel.ESEID.eID_SE_CANCEL:
				m_cTitleAudioSorce[1].volume	= m_fOptionVolSE;
				m_cTitleAudioSorce[1].Play();
				break;
		}

		return (int)ePlaySE;
	}

	/************************************************************
	* BGM関連.
	************************************************************/
	/// <summary>
	/// BGM再生
	/// </summary>
	/// <param name="ePlayBGM"></param>
	/// <param name="nHandle"></param>
	private int ExecPlayBGM( SoundLabel.EBGMID ePlayBGM , int nHandle , float fFadeIn = 0.5f , float fFadeOut = 0.0f , bool bAutoRelease = true )
	{
		// Plays a queued BGM, loading it first if needed. It returns ERROR_READING while the clip
		// is missing or loading, the handle on success, and ERROR_HANDLE when no BGM object is
		// free or the id has no entry. Example: the first call for an unloaded track creates the
		// entry, queues its load and returns -2; UpdateRequest keeps retrying and gets -2 until
		// the slot finishes, and then the track plays.
		SoundObject cPlaySound = GetBlankBGM();
		int			nIndex = (int)ePlayBGM;
		// A busy pool returns ERROR_HANDLE, which UpdateRequest treats as final and clears the
		// request.
		if( cPlaySound == null )
		{
			return ERROR_HANDLE;
		}

		if( m_cAudioClipBGM == null )
		{
			return ERROR_HANDLE;
		}

		if( 0 <= nIndex && nIndex < m_cAudioClipBGM.Length )
		{
			//初期化中か.
			if( m_cAudioClipBGM[nIndex] == null || m_cAudioClipBGM[nIndex].m_eReadStatus == SoundCustomAudioClip.EREAD_STATUS.eNONE )
			{
				//読込開始.
				this.StartReadBGM_Inner( ePlayBGM , true );

				// A null entry here means the row is missing or not flagged to read, so the
				// request ends with ERROR_HANDLE.
				if( m_cAudioClipBGM[nIndex] == null )
				{
					return ERROR_HANDLE;
				}

				// Stores the auto-release flag that UpdateSoundObject checks when the track's
				// object stops.
				m_cAudioClipBGM[nIndex].m_eReadStatus	= SoundCustomAudioClip.EREAD_STATUS.eREADING;
				m_cAudioClipBGM[nIndex].m_bAutoRelease	= bAutoRelease;

				return ERROR_READING;
			}
			else
			if( m_cAudioClipBGM[nIndex].m_eReadStatus != SoundCustomAudioClip.EREAD_STATUS.eREADED )
			{
				//未読込&読込中.
				return ERROR_READING;
			}
		}

		//現在の音を止める処理.
		if( m_cCurrentBGM != null && m_cCurrentBGM.IsPlaying() == true )
		{
			// The current track fades out on its own object while the new one starts on a
			// different, free object.
			m_cCurrentBGM.Stop( fFadeOut );
		}

		if( 0 <= nIndex && nIndex < m_cAudioClipBGM.Length )
		{
			if( m_cAudioClipBGM[nIndex] != null )
			{
				cPlaySound.PlayBGM( nIndex , m_cAudioClipBGM[nIndex].m_cAudioClip , nHandle , fFadeIn );

				m_cCurrentBGM		= cPlaySound;
				m_eCurrentBGM		= ePlayBGM;

				return nHandle;
			}
			else
			{
				m_cCurrentBGM	= null;
				m_eCurrentBGM	= SoundLabel.EBGMID.eID_NULL;
			}
		}
		else
		{
			m_cCurrentBGM		= null;
			m_eCurrentBGM		= SoundLabel.EBGMID.eID_NULL;
		}

		return ERROR_HANDLE;
	}

	/************************************************************
	* SE関連.
	************************************************************/
	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="ePlaySE"></param>
	/// <param name="nHandle"></param>
	/// <param name="fFadeIn"></param>
	/// <returns></returns>
	private int ExecPlaySE3D( SoundLabel.ESEID ePlaySE , int nHandle , float fFadeIn , Transform cTrace )
	{
		// Plays on a free SE object that follows cTrace; with no free object it fails instead of
		// evicting the way ExecPlaySE does.
		SoundObject	cPlaySound	= GetBlankSE();
		if( cPlaySound == null )
		{
			return ERROR_HANDLE;
		}

		if( m_cAudioClipSE == null )
		{
			return ERROR_HANDLE;
		}

		int	nIndex = (int)ePlaySE;

		if( 0 <= nIndex && nIndex < m_cAudioClipSE.Length )
		{
			if( m_cAudioClipSE[nIndex] != null )
			{
				return cPlaySound.PlaySE( nIndex , m_cAudioClipSE[nIndex] , nHandle , fFadeIn , cTrace );
			}
		}

		return ERROR_HANDLE;
	}

	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="ePlaySE"></param>
	/// <param name="nHandle"></param>
	/// <param name="fFadeIn"></param>
	/// <returns></returns>
	private int ExecPlaySE( SoundLabel.ESEID ePlaySE , int nHandle , float fFadeIn )
	{
		// Plain SE play; when every SE object is busy, it evicts by delete priority before
		// playing.
		SoundObject	cPlaySound	= GetBlankSE();
		if( cPlaySound == null )
		{
			//指定したSEが削除対象より優先度が高いなら
			//削除対象になるSEより再生中のSEで時間が経過しているものを削除して再生。

			SoundObject[]	cList		= null;
			int				nMAXValue	= 0;	// 最大値
			int				nCount		= 0;	// 対象数
			// The requested SE's own delete priority, taken from the database table.
			int				nDelOrder	= GetDeleteIndex( ePlaySE );	// 指定したSEの削除対象順位
			
			//削除可能なサウンドとその数を集計
			for( int i = 0; i < m_cSEObject.Length; i++ )
			{
				int		nPriority = m_cSEObject[i].GetDeletePriority();
				if( nMAXValue > nPriority )
				{
					continue;
				}
				if( nMAXValue == nPriority )
				{
					nCount++;
				}
				else
				{
					nCount = 1;
					nMAXValue = nPriority;
				}
			}
			//削除対象より指定SEの優先度の方が低いなら、再生不可になる。
			if( nMAXValue <= nDelOrder )
			{
				return ERROR_HANDLE;
			}
			
			//削除可能なサウンドのリストを作成
			cList = new SoundObject[ nCount ];	
			int		nOffset = 0;
			
			for( int i = 0; i < m_cSEObject.Length; i++ )
			{
				if( nMAXValue == m_cSEObject[i].GetDeletePriority() )
				{
					cList[ nOffset++ ] = m_cSEObject[ i ];
				}
			}
			
			//削除候補の中から再生時間が経過しているものを抽出
			float		fMaxTime	= 0.0f;
			int			nMaxIndex	= 0;
			// Among the equal-priority candidates, the one furthest through playback is chosen;
			// ties and all-zero times keep the first candidate. Example: normalized times 0.3 and
			// 0.8 pick the second.
			for( int i = 0; i < cList.Length; i++ )
			{
				float	fTime = cList[ i ].GetNormalizeTime();
				if( fMaxTime < fTime )
				{
					fMaxTime  = fTime;
					nMaxIndex = i;
				}
			}
			
			if( nMaxIndex < 0 )
			{
				// エラー
				return ERROR_HANDLE;
			}
			
			//最も再生時間が経過しているものを取得。
			cPlaySound = cList[ nMaxIndex ];
		}

		// If the clip is not loaded, ERROR_HANDLE is returned even after a victim was chosen, and
		// the victim is left playing.
		if( m_cAudioClipSE == null )
		{
			return ERROR_HANDLE;
		}

		int	nIndex = (int)ePlaySE;

		if( 0 <= nIndex && nIndex < m_cAudioClipSE.Length )
		{
			if( m_cAudioClipSE[nIndex] != null )
			{
				return cPlaySound.PlaySE( nIndex , m_cAudioClipSE[nIndex] , nHandle , fFadeIn );
			}
		}

		return ERROR_HANDLE;
	}

	/// <summary>
	/// SE再生
	/// </summary>
	/// <param name="ePlaySE"></param>
	/// <param name="nHandle"></param>
	/// <param name="fFadeIn"></param>
	/// <returns></returns>
	private int ExecPlaySE3D( SoundLabel.ESEID ePlaySE , int nHandle , float fFadeIn , Vector3 vPos )
	{
		// Position variant of the 3D play, with the same no-eviction rule as the trace variant.
		SoundObject	cPlaySound	= GetBlankSE();
		if( cPlaySound == null )
		{
			return ERROR_HANDLE;
		}

		if( m_cAudioClipSE == null )
		{
			return ERROR_HANDLE;
		}

		int	nIndex = (int)ePlaySE;

		if( 0 <= nIndex && nIndex < m_cAudioClipSE.Length )
		{
			if( m_cAudioClipSE[nIndex] != null )
			{
				return cPlaySound.PlaySE( nIndex , m_cAudioClipSE[nIndex] , nHandle , fFadeIn , vPos );
			}
		}

		return ERROR_HANDLE;
	}

	/************************************************************
	* 操作関連.
	************************************************************/
	/// <summary>
	/// 現在再生中のBGMを止める.
	/// </summary>
	/// <param name="fFadeOut"></param>
	public static void StopCurrentBGM( float fFadeOut = 0.5f )
	{
		// Stops with the given fade and clears the current id, but keeps m_cCurrentBGM, so
		// ResumeBGM without a handle can still reach that object.
		if( SoundManager.Instance != null )
		{
			SoundObject	cBGMObject = SoundManager.Instance.m_cCurrentBGM;
			if( cBGMObject != null )
			{
				//停止.
				cBGMObject.Stop( fFadeOut );

				//解放予定.
				SoundManager.Instance.m_eCurrentBGM = SoundLabel.EBGMID.eID_NULL;
			}
		}
	}

	/// <summary>
	/// 再生中のBGMを止める
	/// </summary>
	/// <param name="nHandleID"></param>
	public static void StopBGM( int nHandleID = REQUEST_UNDEFINE , float fFade = 0.5f )
	{
		// REQUEST_UNDEFINE stops every BGM object, while a specific handle stops only the first
		// match. The current id is cleared in both cases, even when no object matched.
		if( SoundManager.Instance == null )
		{
			return;
		}

		SoundObject[]	cList	= SoundManager.Instance.m_cBGMObject;
		if( cList == null )
		{
			return;
		}

		int	nMax	= cList.Length;
		for( int nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( cList[nLoop] != null )
			{
				if( nHandleID == REQUEST_UNDEFINE )
				{
					cList[nLoop].Stop( fFade );
				}
				else if( cList[nLoop].GetHandleID() == nHandleID )
				{
					cList[nLoop].Stop( fFade );
					break;
				}
			}
		}

		SoundManager.Instance.m_eCurrentBGM = SoundLabel.EBGMID.eID_NULL;
	}

	/// <summary>
	/// 再生中のBGMを再開する.
	/// </summary>
	/// <param name="nHandleID"></param>
	public static void ResumeBGM( int nHandleID = REQUEST_UNDEFINE )
	{
		if( SoundManager.Instance == null )
		{
			return;
		}

		// With no handle, the current object is resumed; if there is none, the loop below looks
		// for an object whose handle equals REQUEST_UNDEFINE.
		if( nHandleID == REQUEST_UNDEFINE )
		{
			if( SoundManager.Instance.m_cCurrentBGM != null )
			{
				SoundManager.Instance.m_cCurrentBGM.Resume();
				return;
			}
		}

		SoundObject[]	cList	= SoundManager.Instance.m_cBGMObject;
		if( cList == null )
		{
			return;
		}

		int	nMax	= cList.Length;
		for( int nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( cList[nLoop] != null )
			{
				if( cList[nLoop].GetHandleID() == nHandleID )
				{
					cList[nLoop].Resume();
					break;
				}
			}
		}
	}

	/// <summary>
	/// 再生中のBGMを一時停止する.
	/// </summary>
	/// <param name="nHandleID"></param>
	public static void PauseBGM( int nHandleID = REQUEST_UNDEFINE )
	{
		if( SoundManager.Instance == null )
		{
			return;
		}

		// Mirrors ResumeBGM: the current object first, otherwise the first object whose handle
		// matches.
		if( nHandleID == REQUEST_UNDEFINE )
		{
			if( SoundManager.Instance.m_cCurrentBGM != null )
			{
				SoundManager.Instance.m_cCurrentBGM.Pause();
				return;
			}
		}

		SoundObject[]	cList	= SoundManager.Instance.m_cBGMObject;
		if( cList == null )
		{
			return;
		}

		int	nMax	= cList.Length;
		for( int nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( cList[nLoop] != null )
			{
				if( cList[nLoop].GetHandleID() == nHandleID )
				{
					cList[nLoop].Pause();
					break;
				}
			}
		}
	}

	/// <summary>
	/// 再生中のSEを再開する.
	/// </summary>
	/// <param name="nHandleID"></param>
	public static void ResumeSE( int nHandleID = REQUEST_UNDEFINE )
	{
		if( SoundManager.Instance == null )
		{
			return;
		}

		SoundObject[]	cList	= SoundManager.Instance.m_cSEObject;
		if( cList == null )
		{
			return;
		}

		int	nMax	= cList.Length;
		for( int nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( cList[nLoop] != null )
			{
				// Unlike the BGM versions, REQUEST_UNDEFINE applies to every SE object, and a
				// handle match does not end the loop.
				if( cList[nLoop].GetHandleID() == nHandleID || nHandleID == REQUEST_UNDEFINE )
				{
					cList[nLoop].Resume();
				}
			}
		}
	}

	/// <summary>
	/// 再生中のSEを一時停止する.
	/// </summary>
	/// <param name="nHandleID"></param>
	public static void PauseSE( int nHandleID = REQUEST_UNDEFINE )
	{
		if( SoundManager.Instance == null )
		{
			return;
		}

		SoundObject[]	cList	= SoundManager.Instance.m_cSEObject;
		if( cList == null )
		{
			return;
		}

		int	nMax	= cList.Length;
		for( int nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( cList[nLoop] != null )
			{
				if( cList[nLoop].GetHandleID() == nHandleID || nHandleID == REQUEST_UNDEFINE )
				{
					cList[nLoop].Pause();
				}
			}
		}
	}

	/// <summary>
	/// 再生中のSEを止める
	/// </summary>
	/// <param name="nHandleID"></param>
	public static void StopSE( int nHandleID = REQUEST_UNDEFINE )
	{
		if( SoundManager.Instance == null )
		{
			return;
		}

		SoundObject[]	cList	= SoundManager.Instance.m_cSEObject;
		if( cList == null )
		{
			return;
		}

		int	nMax	= cList.Length;
		for( int nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( cList[nLoop] != null )
			{
				// Stops immediately with no fade; REQUEST_UNDEFINE stops every SE object.
				if( cList[nLoop].GetHandleID() == nHandleID || nHandleID == REQUEST_UNDEFINE )
				{
					cList[nLoop].Stop( 0.0f );
				}
			}
		}
	}

	/// <summary>
	/// 指定したSEを再生しているか調べる
	/// </summary>
	/// <param name="nHandleID"></param>
	public static bool CheckPlaySE( int nHandleID = REQUEST_UNDEFINE )
	{
		if( SoundManager.Instance == null )
		{
			return false;
		}

		SoundObject[]	cList	= SoundManager.Instance.m_cSEObject;
		if( cList == null )
		{
			return false;
		}

		int	nMax	= cList.Length;
		for( int nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( cList[nLoop] != null )
			{
				// Playing means the handle matches and the normalized time is below 1.0; the
				// default REQUEST_UNDEFINE matches only objects whose handle is -1.
				if( cList[nLoop].GetHandleID() == nHandleID && 
					cList[nLoop].GetNormalizeTime() < 1.0f )
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// BGMの音量取得.
	/// </summary>
	/// <returns></returns>
	public static float GetOptionVolumeBGM()
	{
		if( SoundManager.IsInstance == true )
		{
			return SoundManager.Instance.m_fOptionVolBGM;
		}

		// With no instance, the volume is the initial value over the maximum, e.g. 8 over 10 gives
		// 0.8.
		return ( ValueDefineManager.GetInitValue_Float( ValueDefine.EVALUE_DEFINE_ID.VOLUME_BGM )
				/ ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.VOLUME_BGM ) );
	}

	/// <summary>
	/// SEの音量取得.
	/// </summary>
	/// <returns></returns>
	public static float GetOptionVolumeSE()
	{
		if( SoundManager.IsInstance == true )
		{
			return SoundManager.Instance.m_fOptionVolSE;
		}

		return ( ValueDefineManager.GetInitValue_Float( ValueDefine.EVALUE_DEFINE_ID.VOLUME_SE )
				/ ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.VOLUME_SE ) );
	}

	/// <summary>
	/// オプション設定適用.
	/// </summary>
	public static void SetupOptionActive()
	{
		if( SoundManager.IsInstance == true )
		{
		}
	}

	/// <summary>
	/// ボリュームバランスの変更.
	/// </summary>
	/// <param name="nVol"></param>
	public static void SetVolumeBGM( int nVol )
	{
		if( SoundManager.IsInstance == true )
		{
			// Stored as a fraction of the option maximum, e.g. nVol 5 with a maximum of 10 gives
			// 0.5, and each BGM object then refreshes its volume. A maximum of 0 makes the float
			// division give infinity, or NaN when nVol is also 0.
			SoundManager.Instance.m_fOptionVolBGM = ( (float)nVol / ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.VOLUME_BGM ) );

			if( SoundManager.Instance.m_cBGMObject != null )
			{
				for( int i = 0; i < SoundManager.Instance.m_cBGMObject.Length; i++ )
				{
					SoundManager.Instance.m_cBGMObject[i].SetupOptionVolume();
				}
			}
		}
	}

	/// <summary>
	/// ボリュームバランスの変更.
	/// </summary>
	/// <param name="nVol"></param>
	public static void SetVolumeSE( int nVol )
	{
		if( SoundManager.IsInstance == true )
		{
			// Same as SetVolumeBGM but for the SE pool; TitlePlaySE also reads this value at play
			// time.
			SoundManager.Instance.m_fOptionVolSE = ( (float)nVol /  ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.VOLUME_SE ) );

			if( SoundManager.Instance.m_cSEObject != null )
			{
				for( int i = 0; i < SoundManager.Instance.m_cSEObject.Length; i++ )
				{
					SoundManager.Instance.m_cSEObject[i].SetupOptionVolume();
				}
			}
		}
	}

	/// <summary>
	/// サウンドオブジェクトの音量の設定をオプションと適用.
	/// </summary>
	private void SetupOptionVolumeObject()
	{
		// Refreshes both pools from the stored option volumes, as each setter does for its own
		// pool.
		if( m_cBGMObject != null )
		{
			for( int nLoop = 0; nLoop < m_cBGMObject.Length; nLoop++ )
			{
				m_cBGMObject[nLoop].SetupOptionVolume();
			}
		}

		if( m_cSEObject != null )
		{
			for( int nLoop = 0; nLoop < m_cSEObject.Length; nLoop++ )
			{
				m_cSEObject[nLoop].SetupOptionVolume();
			}
		}
	}

	/************************************************************
	* サウンドオブジェクトの空きを探す.
	************************************************************/
	/// <summary>
	/// 空いているBGMオブジェクトの取得.
	/// </summary>
	/// <returns></returns>
	private SoundObject GetBlankBGM()
	{
		// Free means stopped with no pending play request; the lowest index wins, and null means
		// every object is busy.
		for( int nLoop=0; nLoop<m_cBGMObject.Length; nLoop++ )
		{
			if( m_cBGMObject[nLoop].IsStop() == true && m_cBGMObject[nLoop].IsPlayRequest() == false )
			{
				return m_cBGMObject[nLoop];
			}
		}

		return null;
	}

	/// <summary>
	/// 空いているSEオブジェクトの取得.
	/// </summary>
	/// <returns></returns>
	private SoundObject GetBlankSE()
	{
		// Same rule as GetBlankBGM, applied to the twelve SE objects.
		for( int nLoop=0; nLoop<m_cSEObject.Length; nLoop++ )
		{
			if( m_cSEObject[nLoop].IsStop() == true && m_cSEObject[nLoop].IsPlayRequest() == false )
			{
				return m_cSEObject[nLoop];
			}
		}

		return null;
	}
	
	/// <summary>
	/// 簡易的なAudioClipの解放処理
	/// </summary>
	public static void EasyReleaseBGM()
	{
		if( SoundManager.IsInstance == true )
		{
			SoundManager.Instance.ReleaseBGM();
		}
	}

	/// <summary>
	/// 簡易的なAudioClipの解放処理
	/// </summary>
	public void ReleaseBGM()
	{
		//未使用のAudioClipを解放.
		int	nMax = m_cAudioClipBGM.Length;
		// Releases every BGM clip entry that no BGM object is currently playing, so playing tracks
		// stay loaded.
		for( int nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( m_cAudioClipBGM[nLoop] == null )
			{
				continue;
			}

			bool	bInUse = false;

			//再生中のAudioClipか確認.
			for( int nIndex = 0; nIndex < m_cBGMObject.Length; nIndex++ )
			{
				if( m_cBGMObject[nIndex].GetBGMID() == nLoop && m_cBGMObject[nIndex].IsPlaying() == true )
				{
					bInUse = true;
					break;
				}
			}

			if( bInUse == true )
			{
				continue;
			}

			m_cAudioClipBGM[nLoop].Release();
		}
	}

	/// <summary>
	/// 読み込んだAudioClipBGMの解放
	/// </summary>
	public static void ReleaseAudioClipBGM()
	{
		if( SoundManager.IsInstance == true )
		{
			SoundManager.Instance.ReleaseAudioClipBGM_Inner();
		}
	}
	private void ReleaseAudioClipBGM_Inner()
	{
		// Unlike ReleaseBGM, this releases every entry, including ones that a BGM object is
		// playing.
		int	nMax = m_cAudioClipBGM.Length;
		for( int nLoop=0; nLoop<nMax; nLoop++ )
		{
			if( m_cAudioClipBGM[nLoop] == null )
			{
				continue;
			}

			m_cAudioClipBGM[nLoop].Release();
		}
	}

	//リスナーの位置の取得.
	public static Transform GetAudioListenerTrans()
	{
		if( SoundManager.IsInstance == true )
		{
			// Returns the transform of the listener cached in Start.
			return SoundManager.Instance.m_cAudioListener.transform;
		}

		return null;
	}

	/// <summary>
	/// SEの確保AudioClip取得
	/// </summary>
	/// <param name="nID"></param>
	/// <returns></returns>
	public static AudioClip GetSEClip( int nID )
	{
		if( SoundManager.IsInstance == true )
		{
			// Indexes by raw id with no range check, so an out-of-range id throws
			// IndexOutOfRangeException; an SE that is not loaded yet returns null.
			return SoundManager.Instance.m_cAudioClipSE[nID];
		}

		return null;
	}

	/// <summary>
	/// BGMの確保AudioClip取得
	/// </summary>
	/// <param name="nID"></param>
	/// <returns></returns>
	public static AudioClip GetBGMClip( int nID )
	{
		if( SoundManager.IsInstance == true )
		{
			// An id whose wrapper was never created is a null entry, so reading its clip throws
			// NullReferenceException.
			return SoundManager.Instance.m_cAudioClipBGM[nID].m_cAudioClip;
		}

		return null;
	}

	/// <summary>
	/// ハッシュ値からBGMのIDを取得する.
	/// </summary>
	/// <param name="nHash"></param>
	/// <returns></returns>
	public static SoundLabel.EBGMID GetBGMIDFromHash( long nHash )
	{
		if( nHash == 0 )
		{
			return SoundLabel.EBGMID.eID_NULL;
		}

		// Hash 0 means no sound; any other hash must exist in the table, or the dictionary indexer
		// throws KeyNotFoundException.
		return (SoundLabel.EBGMID)SoundManager.Instance.m_dicBgmIdTable[ nHash ];
	}

	/// <summary>
	/// ハッシュ値からSEのIDを取得する.
	/// </summary>
	/// <param name="nHash"></param>
	/// <returns></returns>
	public static SoundLabel.ESEID GetSEIDFromHash( long nHash )
	{
		if( nHash == 0 )
		{
			return SoundLabel.ESEID.eID_NULL;
		}

		// Same rule as the BGM lookup, applied to the SE label-hash table.
		return (SoundLabel.ESEID)SoundManager.Instance.m_dicSeIdTable[ nHash ];
	}
	
	/// <summary>
	/// フォルダ名に区切り文字を付ける
	/// </summary>
	/// <param name="strPath"></param>
	/// <returns></returns>
	private string GetBGMFolder( string strPath )
	{
		// Example: folder "a" becomes "a/", which StartReadBGM_Inner places between the BGM
		// directory and the file name.
		return strPath + "/";
	}

	/// <summary>
	/// ハッシュ値からクナイの飛翔音のIDを取得する.
	/// </summary>
	/// <param name="nHash"></param>
	/// <returns></returns>
	public static SoundLabel.ESEID GetSEIDFromKunaiHash( long nHash )
	{
		if( nHash == 0 )
		{
			return SoundLabel.ESEID.eID_NULL;
		}

		// Looks up by file-name hash, so callers pass UtilHash.GetStringHash of an SE file name;
		// the int hash was widened to long when it was stored.
		return (SoundLabel.ESEID)SoundManager.Instance.m_dicSeIdKunaiTable[ nHash ];
	}

	// SE再生順序の削除優先度を取得する
	private static int	GetDeleteIndex( SoundLabel.ESEID eID )
	{
		// Searches the SE table linearly for the row whose id matches and returns that row's
		// delete_priority, or 100 when no row matches.
		SelroZa.SoundSEInfo[]	tableSE = DatabaseManager.s_cSoundSE.data;
		for( int i = 0; i < tableSE.Length; i++ )
		{
			if( tableSE[ i ].id == (int)eID )
			{
				return tableSE[ i ].delete_priority;
			}
		}
		
		return 100;
	}
}
