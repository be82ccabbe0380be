/*
 * Single-instance manager, reached through Instance, that keeps a table of UI parts by ID and
 * moves the display between screens. Each screen is a list of parts from UIScreenRegisterDefine. A
 * change request records the target, locks clicks and sets a state. Update then steps through
 * close, setup, open and end, starting each phase once and polling every part of the screen each
 * frame until all report done. An additive change skips closing the current screen, and going back
 * reads a history list that each finished change appends to.
 */
using UnityEngine;
using System.Collections.Generic;

using UI;

public class UIScreenManager : ManagerBase<UIScreenManager> {
	//=========================================================.
	private const EUI_SCREEN_ID START_HOME_SCREEN_ID = EUI_SCREEN_ID.eID_HOME_TOP_MENU;

	//=========================================================.
	enum	ESEQ_STATE {
		eNONE = 0,
		eSCREEN_CHANGE_START,				// 画面遷移開始中.
		eSCREEN_CLOSE,						// 現在の画面を閉じる.
		eSCREEN_SETUP,						// 遷移先画面のセットアップ.
		eSCREEN_OPEN,						// 遷移先画面を表示開始.
		eSCREEN_CHANGE_END,					// 画面遷移終了.
	}

	/// <summary>
	/// Target of the running change; it is reset to eID_NULL when the change ends.
	/// </summary>
	private	EUI_SCREEN_ID			m_eChangeScreenID;
	/// <summary>
	/// The screen closed by the close phase; it becomes the target at the end of each change.
	/// </summary>
	private EUI_SCREEN_ID			m_eCurrentScreenID;

	/// <summary>
	/// When true the close phase is skipped, so the current screen stays shown under the new one.
	/// </summary>
	private	bool					m_bAdditiveScreen;
	/// <summary>
	/// When true the setup phase jumps straight to the end, so a screen that is still open is
	/// neither set up nor opened again.
	/// </summary>
	private	bool					m_bPreScreenOpen;

	//=========================================================.
	// UIの登録.
	//=========================================================.
	private	Dictionary<int, UIPartsBase>	m_dicPartsList = new Dictionary<int, UIPartsBase>();

	//=========================================================.
	// タスク機能.
	//=========================================================.
	private	UtilSequence<ESEQ_STATE>		m_eSeqState = new UtilSequence<ESEQ_STATE>();

	//=========================================================.
	// RollBackScreenで利用する画面遷移キャッシュ.
	//=========================================================.
	private	List<EUI_SCREEN_ID>				m_lstCacheScreenList = new List<EUI_SCREEN_ID>();

	//=========================================================.
	// 画面クリック制御.
	//=========================================================.
	private	int[]							m_anScreenClickLockOwner = new int[3];

	//=========================================================.
	// UIパーツ自動フォーカス先.
	//=========================================================.
	private	List<EUI_PARTS_ID>				m_lstFocusParts = new List<EUI_PARTS_ID>();

	//=========================================================.
	public override EMANAGER_TYPE ManagerType() { 
		return EMANAGER_TYPE.eUI_SCREEN;
	}

	//=========================================================.
	private void Start()
	{
		// Screen definitions must exist before any change, since every phase looks screens up
		// there.
		UIScreenRegisterDefine.Setup();
	}

	//=========================================================.
	private void Update ()
	{
		switch (m_eSeqState.GetSequence ()) {
		case ESEQ_STATE.eSCREEN_CHANGE_START:
			// This state only picks the next phase and lasts one frame.
			if( m_bAdditiveScreen ) {
				m_eSeqState.ChangeSequence (ESEQ_STATE.eSCREEN_SETUP);
			} else {
				m_eSeqState.ChangeSequence (ESEQ_STATE.eSCREEN_CLOSE);
			}
			break;

		case ESEQ_STATE.eSCREEN_CLOSE:
			// The first frame in this phase starts the close; later frames only poll until every
			// part of the current screen reports closed.
			if (!m_eSeqState.GetSequenceInit ()) {
				StartScreenClose (m_eCurrentScreenID);
				m_eSeqState.SetSequenceInit (true);
			} else {
				if (IsScreenClosed (m_eCurrentScreenID)) {
					m_eSeqState.ChangeSequence (ESEQ_STATE.eSCREEN_SETUP);
				}
			}
			break;

		case ESEQ_STATE.eSCREEN_SETUP:

			// Only a one-step rollback from an additive screen sets this flag. The screen below is
			// still open, so once the overlay is closed the change ends here.
			if( m_bPreScreenOpen ) {
				m_eSeqState.ChangeSequence( ESEQ_STATE.eSCREEN_CHANGE_END );
				return;
			}
			
			// Setup waits while a scene load is in progress; the pre-open shortcut above doesn't
			// wait.
			if( ScrapDollSceneManager.IsLoading () ) {
				break;
			}

			if (!m_eSeqState.GetSequenceInit ()) {
				StartScreenSetup (m_eChangeScreenID);
				m_eSeqState.SetSequenceInit (true);
			} else {
				if (IsScreenSetuped (m_eChangeScreenID)) {
					m_eSeqState.ChangeSequence (ESEQ_STATE.eSCREEN_OPEN);
				}
			}
			break;

		case ESEQ_STATE.eSCREEN_OPEN:
			if (!m_eSeqState.GetSequenceInit ()) {
				StartScreenOpen (m_eChangeScreenID);
				m_eSeqState.SetSequenceInit (true);

			} else {
				if (IsScreenOpened (m_eChangeScreenID)) {
					m_eSeqState.ChangeSequence (ESEQ_STATE.eSCREEN_CHANGE_END);
				}
			}
			break;

		case ESEQ_STATE.eSCREEN_CHANGE_END:
			if( !m_eSeqState.GetSequenceInit () ) {
				m_eSeqState.SetSequenceInit (true);
			}
			
			// After an additive change the lower screen keeps the click lock set when the change
			// started, so only the new top screen takes input.
			if( !m_bAdditiveScreen ) {
				SetScreenLockClick (ESCREEN_LOCK_OWNER.eSCREEN_MANAGER, m_eCurrentScreenID, false);
			}
			SetScreenLockClick (ESCREEN_LOCK_OWNER.eSCREEN_MANAGER, m_eChangeScreenID, false);

			// The finished screen is appended even when reached by going back, since the rollback
			// has already removed it and everything above it from the history.
			m_eCurrentScreenID = m_eChangeScreenID;

			m_lstCacheScreenList.Add (m_eCurrentScreenID);

			m_eChangeScreenID = EUI_SCREEN_ID.eID_NULL;
			m_eSeqState.ChangeSequence (ESEQ_STATE.eNONE);
			break;
		}
	}
	
	//=========================================================.
	private void StartScreenClose (EUI_SCREEN_ID eScreen ) {
		// Screens not in the definitions are skipped here, and the matching Is checks report true
		// for them, so the state machine passes straight through.
		if(!UIScreenRegisterDefine.ContainsScreen(eScreen)){
			return;
		}

		UIScreenInfoData		cScreenInfo = UIScreenRegisterDefine.GetScreenData (eScreen);
		for(int i=0;i<cScreenInfo.m_lstIncludeParts.Count;++i) {
			// Each listed part must be registered, because the lookup result is used without a
			// null check.
			UIPartsBase cParts = GetPartsUI<UIPartsBase> (cScreenInfo.m_lstIncludeParts [i]);
			cParts.StartCloseUI ();
		}
	}

	//=========================================================.
	private bool IsScreenClosed (EUI_SCREEN_ID eScreen) {
		bool bOk = true;
		
		if(!UIScreenRegisterDefine.ContainsScreen(eScreen)){ 
			return bOk; 
		}
		
		UIScreenInfoData		cScreenInfo = UIScreenRegisterDefine.GetScreenData (eScreen);
		// The loop doesn't stop early. The result is true only when every part of the screen is
		// closed, and it is also true for a screen with no parts.
		for(int i=0;i<cScreenInfo.m_lstIncludeParts.Count;++i) {
			UIPartsBase cParts = GetPartsUI<UIPartsBase>(cScreenInfo.m_lstIncludeParts[i]);
			if( !cParts.IsClosed () ) {
				bOk = false;
			}
		}
		
		return bOk;
	}

	//=========================================================.
	private void StartScreenOpen (EUI_SCREEN_ID eScreen ) {
		if(!UIScreenRegisterDefine.ContainsScreen(eScreen)){ 
			return; 
		}

		UIScreenInfoData		cScreenInfo = UIScreenRegisterDefine.GetScreenData (eScreen);
		for(int i=0;i<cScreenInfo.m_lstIncludeParts.Count;++i) {
			UIPartsBase cParts = GetPartsUI<UIPartsBase> (cScreenInfo.m_lstIncludeParts [i]);
			cParts.StartOpenUI ();
		}
	}

	//=========================================================.
	private bool IsScreenOpened (EUI_SCREEN_ID eScreen) {
		bool bOk = true;

		if(!UIScreenRegisterDefine.ContainsScreen(eScreen)){ 
			return bOk; 
		}
		
		UIScreenInfoData		cScreenInfo = UIScreenRegisterDefine.GetScreenData (eScreen);
		for(int i=0;i<cScreenInfo.m_lstIncludeParts.Count;++i) {
			UIPartsBase cParts = GetPartsUI<UIPartsBase> (cScreenInfo.m_lstIncludeParts [i]);
			if( !cParts.IsOpened () ) {
				bOk = false;
			}
		}

		return bOk;
	}

	//=========================================================.
	private void StartScreenSetup (EUI_SCREEN_ID eScreen ) {
		if(!UIScreenRegisterDefine.ContainsScreen(eScreen)){ 
			return; 
		}

		// Input on the target is locked before its parts set up, and the end phase unlocks it.
		SetScreenLockClick (ESCREEN_LOCK_OWNER.eSCREEN_MANAGER, eScreen, true );

		UIScreenInfoData		cScreenInfo = UIScreenRegisterDefine.GetScreenData (eScreen);
		for(int i=0;i<cScreenInfo.m_lstIncludeParts.Count;++i) {
			UIPartsBase cParts = GetPartsUI<UIPartsBase> (cScreenInfo.m_lstIncludeParts [i]);
			cParts.StartSetupUI ();
		}
	}

	//=========================================================.
	private bool IsScreenSetuped (EUI_SCREEN_ID eScreen) {
		bool bOk = true;

		if(!UIScreenRegisterDefine.ContainsScreen(eScreen)){ 
			return bOk; 
		}
		
		UIScreenInfoData		cScreenInfo = UIScreenRegisterDefine.GetScreenData (eScreen);
		for(int i=0;i<cScreenInfo.m_lstIncludeParts.Count;++i) {
			UIPartsBase cParts = GetPartsUI<UIPartsBase> (cScreenInfo.m_lstIncludeParts [i]);
			if( !cParts.IsSetuped () ) {
				bOk = false;
			}
		}

		return bOk;
	}
	
	//=========================================================.
	private void StartHomeScreen_Inner()
	{
		// Requests made while a change runs are ignored rather than queued.
		if( !CanStartChangeScreen() ) {
			return;
		}
		
		if(!UIScreenRegisterDefine.ContainsScreen( START_HOME_SCREEN_ID )) { 
			return; 
		}
		
		// Current and target are both the home screen and the state jumps to setup, so nothing is
		// closed and the end phase unlocks and records home.
		m_eCurrentScreenID = START_HOME_SCREEN_ID;
		m_eChangeScreenID = START_HOME_SCREEN_ID;
		m_eSeqState.ChangeSequence(ESEQ_STATE.eSCREEN_SETUP);
		m_bAdditiveScreen = false;
		m_bPreScreenOpen = false;

		SetScreenLockClick (ESCREEN_LOCK_OWNER.eSCREEN_MANAGER, m_eCurrentScreenID, true);
		SetScreenLockClick (ESCREEN_LOCK_OWNER.eSCREEN_MANAGER, m_eChangeScreenID, true);
	}
	
	
	//=========================================================.
	private void ChangeScreen_Inner(EUI_SCREEN_ID eChangeScreen, bool bAdditive )
	{
		if( !CanStartChangeScreen() ) {
			return;
		}
		
		if(!UIScreenRegisterDefine.ContainsScreen(eChangeScreen)) { 
			return; 
		}

		m_eChangeScreenID = eChangeScreen;
		m_eSeqState.ChangeSequence(ESEQ_STATE.eSCREEN_CHANGE_START);
		m_bAdditiveScreen = bAdditive;
		m_bPreScreenOpen = false;
		
		// Only the current screen is locked here; the target is locked when its setup starts.
		SetScreenLockClick (ESCREEN_LOCK_OWNER.eSCREEN_MANAGER, m_eCurrentScreenID, true);
	}

	//=========================================================.
	private void BackScreen_Inner()
	{
		RollBackScreen_Inner( 1 );
	}

	//=========================================================.
	private void RollBackScreen_Inner( int nBackCount ) 
	{
		if( !CanStartChangeScreen() ) {
			return;
		}
		
		// The history ends with the current screen. Example with history A, B, C and nBackCount 1:
		// index 1 picks B, RemoveRange(1, 2) drops B and C, and the end phase appends B again,
		// leaving A, B.
		int nIndex = m_lstCacheScreenList.Count - 1 - nBackCount;
		// A count that is too large gives a negative index, and a negative count gives an index at
		// or past the end; both are ignored.
		if( nIndex < 0 || m_lstCacheScreenList.Count <= nIndex ) { 
			return;
		}
		
		EUI_SCREEN_ID eChangeScreen = m_lstCacheScreenList [nIndex];
		
		if(!UIScreenRegisterDefine.ContainsScreen( eChangeScreen )) { 
			return; 
		}
		
		// The close phase only closes the current top screen. So when an additive screen is backed
		// out over more than one step, the entry just below the top is closed here. Example: with
		// A, B, C, C over B and nBackCount 2, B is closed here and C in the close phase, then A is
		// set up and opened.
		if( m_bAdditiveScreen && nBackCount > 1 ) {
			StartScreenClose( m_lstCacheScreenList[ nIndex + nBackCount - 1 ] );
		}
		
		// バックしたスクリーンは削除.
		m_lstCacheScreenList.RemoveRange( nIndex, nBackCount+1 );
		
		m_eChangeScreenID = eChangeScreen;
		m_eSeqState.ChangeSequence( ESEQ_STATE.eSCREEN_CHANGE_START );

		// A normal screen gets a full change. Leaving an additive screen by one step only closes
		// it, since the screen below is still open. Leaving it by more steps does a full change.
		if( !m_bAdditiveScreen ) {
			m_bPreScreenOpen = false;
		} else if( nBackCount > 1 ) {
			m_bPreScreenOpen = false;
			m_bAdditiveScreen = false;
		} else {
			m_bPreScreenOpen = true;
			m_bAdditiveScreen = false;
		}

		SetScreenLockClick (ESCREEN_LOCK_OWNER.eSCREEN_MANAGER, m_eCurrentScreenID, true);
		SetScreenLockClick (ESCREEN_LOCK_OWNER.eSCREEN_MANAGER, m_eChangeScreenID, true);
	}
	
	//=========================================================.
	private bool CanStartChangeScreen ()
	{
		return m_eSeqState.GetSequence() == ESEQ_STATE.eNONE;
	}

	//=========================================================.
	private void SetScreenLockClick_Inner(
		ESCREEN_LOCK_OWNER		eOwner,
		EUI_SCREEN_ID			eScreen,
		bool					bLockClick
	){
		int nOwner = (int)eOwner;
		int nScreenID = (int)eScreen;
		
		// Each part's raycaster is turned off to lock and on to unlock, and the owner's mask bit
		// for the screen follows. Example: screen ID 3 uses mask 8, so locking ORs 8 in and
		// unlocking ANDs with ~8.
		UIScreenInfoData		cScreenInfo = UIScreenRegisterDefine.GetScreenData (eScreen);
		for (int i = 0; i < cScreenInfo.m_lstIncludeParts.Count; ++i) {
			EUI_PARTS_ID eParts = cScreenInfo.m_lstIncludeParts [i];
			UIPartsBase cParts = GetPartsUI(eParts);
			cParts.SetRaycasterEnable (!bLockClick);
		}
		
		int nOrVal = 1 << nScreenID;
		if (bLockClick) {
			this.m_anScreenClickLockOwner [nOwner] |= 1 << nScreenID;
		} else {
			this.m_anScreenClickLockOwner [nOwner] &= ~nOrVal;
		}
	}


	//=========================================================.
	private void SetScreenLockClick_Inner(
		ESCREEN_LOCK_OWNER		eOwner,
		bool					bLockClick
	){
		int nOwner = (int)eOwner;
		
		if( bLockClick ) {
			// Replaces the whole mask instead of one bit, and no raycaster is touched. Locking
			// leaves only bit 0 set, which reads back as screen ID 0. Unlocking clears every
			// screen for this owner.
			this.m_anScreenClickLockOwner[nOwner] = 1;
		} else {
			this.m_anScreenClickLockOwner[nOwner] = 0;
		}
	}

	//=========================================================.
	private EUI_SCREEN_ID[] GetScreenLockClickOwner (
		ESCREEN_LOCK_OWNER				eOwner
	){
		int nOwner = (int)eOwner;
		
		List<EUI_SCREEN_ID>		lstScreenIDList = new List<EUI_SCREEN_ID>();
		// Only IDs below 25 are scanned, so bits for higher IDs are never reported.
		for(EUI_SCREEN_ID i=EUI_SCREEN_ID.eID_NULL;(int)i<25;++i){
			int nScreenID = (int)i;
			if( (this.m_anScreenClickLockOwner[nOwner] & (1 << nScreenID)) != 0 ) {
				lstScreenIDList.Add(i);
			}
		}
		
		return lstScreenIDList.ToArray();
	}


	//=========================================================.
	public static List<EUI_SCREEN_ID> GetScreenClickLockStatusList() {
		// Always reports owner slot 0, scanning IDs below 25 like GetScreenLockClickOwner.
		int nOwner = 0;

		List<EUI_SCREEN_ID>		lstScreenIDList = new List<EUI_SCREEN_ID>();
		for(EUI_SCREEN_ID i=EUI_SCREEN_ID.eID_NULL;(int)i<25;++i){
			int nScreenID = (int)i;
			if( (UIScreenManager.Instance.m_anScreenClickLockOwner[nOwner] & (1 << nScreenID)) != 0 ) {
				lstScreenIDList.Add(i);
			}
		}

		return lstScreenIDList;
	}
	
	//=========================================================.
	// ホームの画面を表示するための.
	//=========================================================.
	public static void StartHomeScreen () {
		// Like the other static wrappers, this quietly does nothing when no manager instance
		// exists.
		if( null == UIScreenManager.Instance ) { 
			return; 
		}

		UIScreenManager.Instance.StartHomeScreen_Inner ();
	}
	
	//=========================================================.
	// 画面を切り替えます.
	// 現在起動されている画面は終了されます.
	//=========================================================.
	public static void ChangeScreen (EUI_SCREEN_ID eChangeScreen) {
		if( null == UIScreenManager.Instance ) { 
			return; 
		}

		UIScreenManager.Instance.ChangeScreen_Inner (eChangeScreen, false);
	}

	//=========================================================.
	// 指定したスクリーンを上から表示する.
	//=========================================================.
	public static void AdditiveScreen (EUI_SCREEN_ID eChangeScreen) {
		if( null == UIScreenManager.Instance ) { 
			return; 
		}

		UIScreenManager.Instance.ChangeScreen_Inner (eChangeScreen, true);
	}

	//=========================================================.
	// キャッシュしてある一つ前の画面に戻ります.
	//=========================================================.
	public static void BackScreen() {
		if( null == UIScreenManager.Instance ) { 
			return; 
		}

		UIScreenManager.Instance.BackScreen_Inner ();
	}

	//=========================================================.
	// キャッシュしてある指定された前の画面に戻ります.
	//=========================================================.
	public static void RollBackScreen(int nBackCount) {
		if( null == UIScreenManager.Instance ) { 
			return; 
		}

		UIScreenManager.Instance.RollBackScreen_Inner (nBackCount);
	}
	
	//=========================================================.
	// 画面上の入力を無効にします.
	//=========================================================.
	public static void SetScreenLockClick(
		ESCREEN_LOCK_OWNER			eOwner,
		EUI_SCREEN_ID				eScreen,
		bool						bLockClick
	){
		if( null == UIScreenManager.Instance ) { 
			return; 
		}
		
		UIScreenManager.Instance.SetScreenLockClick_Inner (eOwner, eScreen, bLockClick);
	}

	//=========================================================.
	// 画面上の入力を無効にします.
	//=========================================================.
	public static void SetScreenLockClick(
		ESCREEN_LOCK_OWNER			eOwner,
		bool						bLockClick
	){
		if( null == UIScreenManager.Instance ) { 
			return; 
		}
		
		UIScreenManager.Instance.SetScreenLockClick_Inner (eOwner, bLockClick);
	}
	
	//=========================================================.
	// 画面変更中かどうか.
	//=========================================================.
	public static bool IsScreenChanging () {
		if( !UIScreenManager.IsInstance ) { return false; }

		// True from the call that starts a change until the end phase returns the state to eNONE.
		return UIScreenManager.Instance.m_eSeqState.GetSequence () != ESEQ_STATE.eNONE;
	}
	
	//=========================================================.
	// 画面フォーカスパーツを変更する.
	//=========================================================.
	public static void ChangeFocusParts (EUI_PARTS_ID eID) {
		if( !UIScreenManager.IsInstance ) {
			return;
		}
		
		// Acts as a stack without duplicates: an ID already in the list is neither added again nor
		// moved to the top.
		if (!UIScreenManager.Instance.m_lstFocusParts.Contains (eID)) {
			UIScreenManager.Instance.m_lstFocusParts.Add (eID);
		}
	}

	//=========================================================.
	// 画面フォーカスパーツ先を戻る.
	//=========================================================.
	public static void BackFocusParts () {
		if( !UIScreenManager.IsInstance ) {
			return;
		}

		// Removes the top entry; an empty list is left unchanged.
		int nCount = UIScreenManager.Instance.m_lstFocusParts.Count - 1;
		if (nCount >= 0) {
			UIScreenManager.Instance.m_lstFocusParts.RemoveAt (nCount);
		}
	}

	//=========================================================.
	// 現在のフォーカスパーツを取得する.
	//=========================================================.
	public static EUI_PARTS_ID GetFocusParts () {
		if( !UIScreenManager.IsInstance ) {
			// eID_MAX means there is no manager; eID_NULL means the focus stack is empty.
			return EUI_PARTS_ID.eID_MAX;
		}

		int nCount = UIScreenManager.Instance.m_lstFocusParts.Count - 1;
		if (nCount >= 0) {
			return UIScreenManager.Instance.m_lstFocusParts [nCount];
		}

		return EUI_PARTS_ID.eID_NULL;
	}

	
	//=========================================================.
	// UIの登録.
	//=========================================================.
	public static void RegisterUIParts (EUI_PARTS_ID eID, UIPartsBase cBase) {
		if( !UIScreenManager.IsInstance ) {
			return;
		}
		
		int nPartsID = (int)eID;
		// The first part registered under an ID keeps it, and later ones are ignored until it is
		// unregistered.
		if( UIScreenManager.Instance.m_dicPartsList.ContainsKey( nPartsID ) ) {
			return;
		}		
		
		UIScreenManager.Instance.m_dicPartsList.Add( nPartsID, cBase );
	}

	
	//=========================================================.
	// UIの登録解除.
	//=========================================================.
	public static void UnregisterUIParts (EUI_PARTS_ID eID) {
		if( !UIScreenManager.IsInstance ) {
			return;
		}
		
		int nPartsID = (int)eID;
		if( !UIScreenManager.Instance.m_dicPartsList.ContainsKey( nPartsID ) ) {
			return;
		}
		
		UIScreenManager.Instance.m_dicPartsList.Remove (nPartsID);
	}
	
	//=========================================================.
	// UIの取得.
	//=========================================================.
	public static Type GetPartsUI<Type> (EUI_PARTS_ID eID) where Type : UIPartsBase {
		if( !UIScreenManager.IsInstance ) {
			return default(Type);
		}
		
		int nPartsID = (int)eID;
		if (!UIScreenManager.Instance.m_dicPartsList.ContainsKey (nPartsID)) {
			return default(Type);
		}

		// The as cast gives null when the stored part isn't of the requested type.
		return UIScreenManager.Instance.m_dicPartsList [nPartsID] as Type;
	}
	
	//=========================================================.
	// UIの取得(非ジェネリック系).
	//=========================================================.
	public static UIPartsBase GetPartsUI (EUI_PARTS_ID eID) {
		if( !UIScreenManager.IsInstance ) {
			return null;
		}
		
		int nPartsID = (int)eID;
		if (!UIScreenManager.Instance.m_dicPartsList.ContainsKey (nPartsID)) {
			return null;
		}
		
		return (UIPartsBase)UIScreenManager.Instance.m_dicPartsList [nPartsID];
	}
}
