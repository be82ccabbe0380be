/*
 * Runs the home screen shop, which has character, block and stage-pack tabs that are each shown as
 * a scrollable grid of item slots. Start looks up the fixed pool of slot widgets by child name and
 * hides the menu. Open fills as many slots as the shop lists have entries, sizes each scroll
 * content to its row count, colours the prices, wires explicit pad navigation and focuses the
 * current tab. UpdateUI then moves through a small state machine. It stays in selection until a
 * decide press opens either a buy confirmation or a cannot-buy dialog. Each dialog hands control
 * back to selection, and a confirmed purchase unlocks the item and spends junk points.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelroZa;
/* ----------------------------------------------------------- */
/// @file       UIHomeShopMenu.cs
/// @brief      ショップの中身をUIで管理
/* ----------------------------------------------------------- */
public class UIHomeShopMenu : UIPartsBase {
	/// <summary>
	/// Height of one character grid row. It is used when Open sizes the scroll content and when
	/// RefreshTabUI passes a row height to the scroll helper. The character grid has three columns.
	/// </summary>
	private const float CHARACTER_HEIGHT = 520f;
	/// <summary>
	/// Height of one block grid row. The block grid has two columns, so 5 entries make Ceil(5/2)=3
	/// rows and a content height of 3*335=1005.
	/// </summary>
	private const float BLOCK_HEIGHT = 335f;
	/// <summary>
	/// Height of one stage-pack grid row. The stage grid has two columns, like the block grid.
	/// </summary>
	private const float STAGE_HEIGHT = 335f;

	//----------------------------------------------------------
	// 変数
	//----------------------------------------------------------
	// インスペクタ
	[SerializeField]
	private Text							m_cUserJunkPointText;		//!< ジャンクポイント
	[SerializeField]
	private Transform						m_cTabTrans;				//!< タブ
	[SerializeField]
	private ScrollRect						m_cCharacterScrollRect;		//!< キャラクタースクロール
	[SerializeField]
	private ScrollRect						m_cBlockScrollRect;			//!< ブロックスクロール
	[SerializeField]
	private ScrollRect						m_cStageScrollRect;			//!< ステージスクロール
	[SerializeField]
	private RectTransform					m_cCharacterScrollContentTrans;	//!< キャラクタースクロールコンテンツ
	[SerializeField]
	private RectTransform					m_cBlockScrollContentTrans;		//!< ブロックスクロールコンテンツ
	[SerializeField]
	private RectTransform					m_cStageScrollContentTrans;		//!< ステージスクロールコンテンツ
	/// <summary>
	/// These three are not serialized. Start fetches them from the matching ScrollRect objects, so
	/// they must not be used before Start runs. The dialogs disable all three while open and
	/// re-enable them afterwards.
	/// </summary>
	private UIScrollToSelected				m_cCharacterScrollSelected;		//!< スクロールで選択
	private UIScrollToSelected				m_cBlockScrollSelected;			//!< スクロールで選択
	private UIScrollToSelected				m_cStageScrollSelected;			//!< スクロールで選択
	// プライベート変数
	private TabData[]						m_aTabList = new TabData[3];			//!< タブ
	/// <summary>
	/// Fixed pool of block slots. Open writes one slot per shop list entry, so the block shop list
	/// must have no more entries than this array holds.
	/// </summary>
	private BlockContentsData[]				m_aBlockContents = new BlockContentsData[6];		//!< ブロックショップの中身達
	/// <summary>
	/// Fixed pool of stage-pack slots. The stage shop list must fit in this array in the same way.
	/// </summary>
	private StageContentsData[]				m_aStagePackContents = new StageContentsData[8];			//!< ステージパックショップの中身達
	/// <summary>
	/// Fixed pool of character slots, laid out three per row, which the up/down navigation in Open
	/// relies on. The character shop list must fit in this array.
	/// </summary>
	private CharacterContentsData[]			m_aCharacterContents = new CharacterContentsData[18];		//!< キャラクター購入の中身
	/// <summary>
	/// Open does not reset this field or the three selected indices below it. Reopening the shop
	/// returns to the last tab and items used.
	/// </summary>
	private ETAB_TYPE						m_eSelectedTabType = ETAB_TYPE.eCHARACTER;		//!< 選んでいるタブ
	/// <summary>
	/// Each selected index is updated every frame from the UI's selected object in UpdateSelect. It
	/// indexes both the slot array and the shop list for its category, so slot i and list entry i
	/// must refer to the same item.
	/// </summary>
	private int								m_nSelectedBlockIndex = 0;			//!< 選んでるブロックのインデックス
	private int								m_nSelectedCharacterIndex = 0;		//!< 選んでるキャラクターのインデックス
	private int								m_nSelectedStageIndex = 0;			//!< 選んでるステージのインデックス
	/// <summary>
	/// Row counts are computed in Open from the shop list sizes and passed to the scroll helper in
	/// RefreshTabUI.
	/// </summary>
	private int								m_nCharacterContentRowCount = 0;
	private int								m_nStageContentRowCount = 0;
	private int								m_nBlockContentRowCount = 0;
	/// <summary>
	/// Holds the current update state together with an init flag. The dialog updaters use that flag
	/// to build their dialog only on the first frame after ChangeSequence.
	/// </summary>
	private UtilSequence<EUPDATE_STATE>		m_eUpdateState = new UtilSequence<EUPDATE_STATE>();
	/// <summary>
	/// Written just before switching to eNOT_BUY_DIALOG, and read by UpdateNotBuyDialog to choose
	/// between the lock message and the insufficient-points message.
	/// </summary>
	private ENOT_BUY_TYPE					m_eNotBuyType = ENOT_BUY_TYPE.eLACK_POINT;

	//! @brief ショップリスト
	private class TabData {
		/// <summary>
		/// Holds one tab header. Exactly one of m_cActive or m_cDeactive is shown, depending on
		/// whether this tab is the selected one.
		/// </summary>
		public Transform m_cTrans;
		public GameObject m_cActive;
		public GameObject m_cDeactive;
	}

	//! @brief キャラクターコンテンツの中身をまとめるクラス
	private class CharacterContentsData {
		/// <summary>
		/// Taken from the slot root itself (null child path). Its GameObject's instance ID is what
		/// UpdateSelect matches against the currently selected object.
		/// </summary>
		public Selectable	m_cSelectable;
		public Transform	m_cTrans;					//!< トランスフォーム
		public Transform	m_cLockTrans;				//!< 購入条件
		public Image		m_cActiveBG;				//!< アクティブ状態のBG
		public Image		m_cDeactiveBG;				//!< 非アクティブ状態のBG
		public Image		m_cCharacterIcon;			//!< Characterのアイコン
		public Text			m_cBuyPointText;			//!< 建設ポイントのText
		public Text			m_cContentName;				//!< Content名
		public Transform	m_cPurchasedObjTrans;		//!< 購入済みのObj
	}

	//! @brief ブロックコンテンツの中身をまとめるクラス
	private class BlockContentsData {
		public Selectable	m_cSelectable;
		public Transform	m_cTrans;					//!< トランスフォーム
		public Transform	m_cLockTrans;				//!< 購入条件
		public Image		m_cActiveBG;				//!< アクティブ状態のBG
		public Image		m_cDeactiveBG;				//!< 非アクティブ状態のBG
		public Image		m_cBlockIcon;				//!< Blockのアイコン
		public Text			m_cBuyPointText;			//!< 建設ポイントのText
		public Text			m_cNameText;				//!< 名前のText
		public Text			m_cInfoText;				//!< 説明のText
		public Text			m_cUsePointText;			//!< 使用ポイントのText
		public Transform	m_cPurchasedObjTrans;		//!< 購入済みのObj
	}

	//! @brief ステージパックコンテンツの中身をまとめるクラス
	private class StageContentsData {
		public Selectable	m_cSelectable;
		public Transform	m_cTrans;					//!< トランスフォーム
		public Transform	m_cLockTrans;				//!< 購入条件
		public Image		m_cActiveBG;				//!< アクティブ状態のBG
		public Image		m_cDeactiveBG;				//!< 非アクティブ状態のBG
		public Image		m_cStageImage;				//!< Stageの画像
		public Text			m_cBuyPointText;			//!< 建設ポイントのText
		public Text			m_cNameText;				//!< 名前のText
		public Text			m_cInfoText;				//!< 説明のText
		public Transform	m_cPurchasedObjTrans;		//!< 購入済みのObj
	}

	// タブタイプ
	private enum ETAB_TYPE {
		/// <summary>
		/// The order matters. UpdateSelect wraps the tab by stepping past eSTAGE or below zero, and
		/// RefreshTabUI casts the loop index to this enum.
		/// </summary>
		eCHARACTER,
		eBLOCK,
		eSTAGE,
	}

	//! @brief  更新ステートの種類を表す列挙
	private enum EUPDATE_STATE {
		/// <summary>
		/// UpdateUI runs the two dialog states before its focus check, so they keep updating while
		/// another part holds focus. eSELECT runs only while this part is focused.
		/// </summary>
		eSELECT,			//!< 選択中
		eBUY_DIALOG,		//!< 購入ダイアログ
		eNOT_BUY_DIALOG,	//!< 購入できませんダイアログ(ロックコンテンツかジャンクポイントが足りないとき)
	}

	//!購入できないときは入る列挙
	private enum ENOT_BUY_TYPE {
		/// <summary>
		/// The explicit values are unused by the shown code. Only the comparison against
		/// eLACK_POINT in UpdateNotBuyDialog chooses the message.
		/// </summary>
		eLOCK_CONTENTS=0,//「ロックコンテンツ」
		eLACK_POINT=1,//「ジャンクポイントが足りないとき」
	};

	//----------------------------------------------------------
	// 関数
	//----------------------------------------------------------

	// Start
	private void Start() {
		// パーツ登録
		RegisterUI(UI.EUI_PARTS_ID.eHOME_SHOP, true);

		// The scroll-to-selected components must be on the same objects as the serialized
		// ScrollRects. Every later enable, disable or Setup call depends on these lookups.
		m_cBlockScrollSelected = m_cBlockScrollRect.GetComponent<UIScrollToSelected>();
		m_cCharacterScrollSelected = m_cCharacterScrollRect.GetComponent<UIScrollToSelected>();
		m_cStageScrollSelected = m_cStageScrollRect.GetComponent<UIScrollToSelected>();
		// リストを作る
		for (int i = 0; i < m_aTabList.Length; i++) {
			TabData cTab = new TabData();
			// i.ToString("00") pads to two digits, so i=2 looks up "Obj_Tab02". The prefab
			// children must use this naming.
			cTab.m_cTrans = UIUtility.GetComponent<Transform>(m_cTabTrans, "Obj_Tab" + i.ToString("00"));
			cTab.m_cActive = UIUtility.GetComponent<Image>(cTab.m_cTrans, "Image_Active").gameObject;
			cTab.m_cDeactive = UIUtility.GetComponent<Image>(cTab.m_cTrans, "Image_Deactive").gameObject;
			m_aTabList[i] = cTab;
		}

		// キャラクター購入
		for (int i = 0; i < m_aCharacterContents.Length; i++) {
			// Each slot is found as "Obj_ContentNN" under the scroll content, and its parts are
			// found by fixed child names. All 18 slots must exist even if the shop list is
			// shorter.
			CharacterContentsData cStageContentsData = new CharacterContentsData();
			cStageContentsData.m_cTrans = UIUtility.GetComponent<Transform>(m_cCharacterScrollContentTrans, "Obj_Content" + i.ToString("00"));
			cStageContentsData.m_cSelectable = UIUtility.GetComponent<Selectable>(cStageContentsData.m_cTrans, null);
			cStageContentsData.m_cLockTrans = UIUtility.GetComponent<Transform>(cStageContentsData.m_cTrans, "Lock");
			cStageContentsData.m_cActiveBG = UIUtility.GetComponent<Image>(cStageContentsData.m_cTrans, "Image_ActiveBG");
			cStageContentsData.m_cDeactiveBG = UIUtility.GetComponent<Image>(cStageContentsData.m_cTrans, "Image_DeactiveBG");
			cStageContentsData.m_cCharacterIcon = UIUtility.GetComponent<Image>(cStageContentsData.m_cTrans, "Image_Skin");
			cStageContentsData.m_cBuyPointText = UIUtility.GetComponent<Text>(cStageContentsData.m_cTrans, "Text_NeedPoint_Value");
			cStageContentsData.m_cContentName = UIUtility.GetComponent<Text>(cStageContentsData.m_cTrans, "Text");
			cStageContentsData.m_cPurchasedObjTrans = UIUtility.GetComponent<Transform>(cStageContentsData.m_cTrans, "PurchasedPanel");
			m_aCharacterContents[i] = cStageContentsData;
		}
		// ブロック用のタブを作る
		for (int i = 0; i < m_aBlockContents.Length; i++) {
			BlockContentsData cStageContentsData = new BlockContentsData();
			cStageContentsData.m_cTrans = UIUtility.GetComponent<Transform>(m_cBlockScrollContentTrans, "Obj_Content" + i.ToString("00"));
			cStageContentsData.m_cSelectable = UIUtility.GetComponent<Selectable>(cStageContentsData.m_cTrans, null);
			cStageContentsData.m_cLockTrans = UIUtility.GetComponent<Transform>(cStageContentsData.m_cTrans, "Lock");
			cStageContentsData.m_cActiveBG = UIUtility.GetComponent<Image>(cStageContentsData.m_cTrans, "Image_ActiveBG");
			cStageContentsData.m_cDeactiveBG = UIUtility.GetComponent<Image>(cStageContentsData.m_cTrans, "Image_DeactiveBG");
			cStageContentsData.m_cBlockIcon = UIUtility.GetComponent<Image>(cStageContentsData.m_cTrans, "Image_Icon");
			cStageContentsData.m_cBuyPointText = UIUtility.GetComponent<Text>(cStageContentsData.m_cTrans, "Text_NeedPoint_Value");
			cStageContentsData.m_cUsePointText = UIUtility.GetComponent<Text>(cStageContentsData.m_cTrans, "Text_UsePoint_Value");
			cStageContentsData.m_cNameText = UIUtility.GetComponent<Text>(cStageContentsData.m_cTrans, "Text_Name");
			cStageContentsData.m_cInfoText = UIUtility.GetComponent<Text>(cStageContentsData.m_cTrans, "Text_Info");
			cStageContentsData.m_cPurchasedObjTrans = UIUtility.GetComponent<Transform>(cStageContentsData.m_cTrans, "PurchasedPanel");
			m_aBlockContents[i] = cStageContentsData;
		}

		// ステージパックのタブを作る
		for (int i = 0; i < m_aStagePackContents.Length; i++) {
			StageContentsData cStageContentsData = new StageContentsData();
			cStageContentsData.m_cTrans = UIUtility.GetComponent<Transform>(m_cStageScrollContentTrans, "Obj_Content" + i.ToString("00"));
			cStageContentsData.m_cSelectable = UIUtility.GetComponent<Selectable>(cStageContentsData.m_cTrans, null);
			cStageContentsData.m_cLockTrans = UIUtility.GetComponent<Transform>(cStageContentsData.m_cTrans, "Lock");
			cStageContentsData.m_cActiveBG = UIUtility.GetComponent<Image>(cStageContentsData.m_cTrans, "Image_ActiveBG");
			cStageContentsData.m_cDeactiveBG = UIUtility.GetComponent<Image>(cStageContentsData.m_cTrans, "Image_DeactiveBG");
			cStageContentsData.m_cStageImage = UIUtility.GetComponent<Image>(cStageContentsData.m_cTrans, "Image_Stage");
			cStageContentsData.m_cBuyPointText = UIUtility.GetComponent<Text>(cStageContentsData.m_cTrans, "Text_NeedPoint_Value");
			cStageContentsData.m_cNameText = UIUtility.GetComponent<Text>(cStageContentsData.m_cTrans, "Text_Name");
			cStageContentsData.m_cInfoText = UIUtility.GetComponent<Text>(cStageContentsData.m_cTrans, "Text_Info");
			cStageContentsData.m_cPurchasedObjTrans = UIUtility.GetComponent<Transform>(cStageContentsData.m_cTrans, "PurchasedPanel");
			m_aStagePackContents[i] = cStageContentsData;
		}
		// The menu starts hidden. Open shows it and fills the slots from the current shop data.
		SetActive(false);
	}

	// Update
	protected override void UpdateUI() {
		// While a dialog state is active, the selection input below is skipped, so pad presses go
		// only to the dialog logic.
		if (m_eUpdateState.GetSequence() == EUPDATE_STATE.eBUY_DIALOG) {
			UpdateBuyDialog();
			return;
		}
		if( m_eUpdateState.GetSequence() == EUPDATE_STATE.eNOT_BUY_DIALOG)
		{
			UpdateNotBuyDialog();
			return;
		}
		// Selection input is read only while this part has focus. Open requests that focus and
		// Close gives it back.
		if (UIScreenManager.GetFocusParts() != GetPartsID()) {
			return;
		}
		switch (m_eUpdateState.GetSequence()) {
		case EUPDATE_STATE.eSELECT:
			UpdateSelect();
			break;
		default:
			break;
		}
	}

	// Update(Close)
	protected override void UpdateCloseUI(bool bChange) {
		if (bChange) {
			SetActive(false);
		}
	}

	// 選択時のUpdate
	private void UpdateSelect() {
		// Polls every gamepad in turn. SetGamePadOperatorIndex makes the following input queries
		// read that pad, so any pad can drive the menu.
		for (GamepadInput.GamePad.Index eIndex = GamepadInput.GamePad.Index.Min; eIndex <= GamepadInput.GamePad.Index.Max; eIndex++) {
			ScrapDollInputManager.SetGamePadOperatorIndex(eIndex);

			if (ScrapDollInputManager.IsRightButtonPush()) {
				// Stepping right past eSTAGE wraps to eCHARACTER, and stepping left below zero
				// wraps to eSTAGE. Tabs cycle character → block → stage → character.
				m_eSelectedTabType++;
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_04, 0f);
				if (m_eSelectedTabType > ETAB_TYPE.eSTAGE) {
					m_eSelectedTabType = ETAB_TYPE.eCHARACTER;
				}
				RefreshTabUI();
			}
			else if (ScrapDollInputManager.IsLeftButtonPush()) {
				m_eSelectedTabType--;
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_04, 0f);
				if (m_eSelectedTabType < 0) {
					m_eSelectedTabType = ETAB_TYPE.eSTAGE;
				}
				RefreshTabUI();
			}
			// The selection may have moved by navigation or by a tab change. The slot whose
			// selectable matches the selected object gets the active background and its index is
			// stored; every other slot gets the inactive background. If nothing matches, the
			// stored index is left unchanged.
			GameObject cSelectedObj = UIUtility.GetSelectedGameObject();
			if (cSelectedObj != null) {
				int iInstanceId = cSelectedObj.GetInstanceID();
				switch (m_eSelectedTabType) {
				case ETAB_TYPE.eBLOCK:
					for (int i = 0; i < m_aBlockContents.Length; i++) {
						bool bMatch = m_aBlockContents[i].m_cSelectable.gameObject.GetInstanceID() == iInstanceId;
						m_aBlockContents[i].m_cActiveBG.enabled = bMatch;
						m_aBlockContents[i].m_cDeactiveBG.enabled = !bMatch;
						if (bMatch) {
							m_nSelectedBlockIndex = i;
						}
					}
					break;
				case ETAB_TYPE.eCHARACTER:
					for (int i = 0; i < m_aCharacterContents.Length; i++) {
						bool bMatch = m_aCharacterContents[i].m_cSelectable.gameObject.GetInstanceID() == iInstanceId;
						m_aCharacterContents[i].m_cActiveBG.enabled = bMatch;
						m_aCharacterContents[i].m_cDeactiveBG.enabled = !bMatch;
						if (bMatch) {
							m_nSelectedCharacterIndex = i;
						}
					}
					break;
				case ETAB_TYPE.eSTAGE:
					for (int i = 0; i < m_aStagePackContents.Length; i++) {
						bool bMatch = m_aStagePackContents[i].m_cSelectable.gameObject.GetInstanceID() == iInstanceId;
						m_aStagePackContents[i].m_cActiveBG.enabled = bMatch;
						m_aStagePackContents[i].m_cDeactiveBG.enabled = !bMatch;
						if (bMatch) {
							m_nSelectedStageIndex = i;
						}
					}
					break;
				}
			}

			// 購入
			if (ScrapDollInputManager.IsDecide(false)) {
				// A decide press classifies the selected item in three checks. If the shop entry
				// is still locked by its unlock condition, the lock dialog opens. If the item is
				// not owned and the player lacks points, the insufficient-points dialog opens. If
				// it is not owned and affordable, the buy dialog opens. If it is already owned,
				// only the cancel sound plays.
				int iIndex = 0;
				List<ShopInfo> cContent = null;
				// The junk point balance is read once per press and compared below with the cost
				// of the selected entry.
				int iSaveData = GameParam.GetSaveData().m_nJunkPoint;
				bool bLock = false;
				switch (m_eSelectedTabType) {
				case ETAB_TYPE.eBLOCK:
					cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eBLOCK );
					//もしロック中ならばだめ
					if( GameParamUtil.IsShopContentsLock( (Shop.ESHOP_ID)cContent[m_nSelectedBlockIndex].id ) == true){
						m_eNotBuyType = ENOT_BUY_TYPE.eLOCK_CONTENTS;
						m_eUpdateState.ChangeSequence(EUPDATE_STATE.eNOT_BUY_DIALOG);
						SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL,0);
						return;
					}
					CubeInfo cCubeInfo = StageManager.GetCubeData(
						cContent[m_nSelectedBlockIndex].content);
					iIndex = m_nSelectedBlockIndex;
					// bLock is true when the item is not owned yet, so here "lock" means
					// purchasable, not the shop-level lock checked above.
					bLock = !GameParamUtil.IsUnlockCube((Stage.ECUBE_ID)cCubeInfo.id, 1);
					break;
				case ETAB_TYPE.eCHARACTER:
					cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eCHARACTER );
					//もしロック中ならばだめ
					if( GameParamUtil.IsShopContentsLock( (Shop.ESHOP_ID)cContent[m_nSelectedCharacterIndex].id ) == true){
						m_eNotBuyType = ENOT_BUY_TYPE.eLOCK_CONTENTS;
						m_eUpdateState.ChangeSequence(EUPDATE_STATE.eNOT_BUY_DIALOG);
						SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL,0);
						return;
					}
					CharacterSkinInfo cCharacterSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(
						cContent[m_nSelectedCharacterIndex].content);
					iIndex = m_nSelectedCharacterIndex;
					bLock = !GameParamUtil.IsUnlockSkin((Chara.ECHARACTER_SKIN_ID)cCharacterSkinInfo.id);
					break;
				case ETAB_TYPE.eSTAGE:
					cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eSTAGE );
					//もしロック中ならばだめ
					if( GameParamUtil.IsShopContentsLock( (Shop.ESHOP_ID)cContent[m_nSelectedStageIndex].id ) == true){
						m_eNotBuyType = ENOT_BUY_TYPE.eLOCK_CONTENTS;
						m_eUpdateState.ChangeSequence(EUPDATE_STATE.eNOT_BUY_DIALOG);
						SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL,0);
						return;
					}
					StagePackInfo cStagePackInfo = StageManager.GetStagePackData(
						cContent[m_nSelectedStageIndex].content);
					iIndex = m_nSelectedStageIndex;
					bLock = !GameParamUtil.IsUnlockStagePack((Stage.ESTAGE_PACK_ID)cStagePackInfo.id);
					break;
				}
				// 購入できる
				if (bLock) {
					// For example, 250 points held and a cost of 300 gives the insufficient-points
					// dialog. With 300 held, the buy dialog opens, since an equal balance is
					// enough.
					if (iSaveData < cContent[iIndex].point) {
						//ジャンクポイントが足りない場合上と全く同じことをやる
						m_eNotBuyType = ENOT_BUY_TYPE.eLACK_POINT;
						m_eUpdateState.ChangeSequence(EUPDATE_STATE.eNOT_BUY_DIALOG);
						SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL,0);
						return;
					}
					m_eUpdateState.ChangeSequence(EUPDATE_STATE.eBUY_DIALOG);
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1, 0f);
				}
				else {
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL,0);
				}

				// Leaves the gamepad loop so that one decide press is handled only once per frame,
				// even when several pads are polled.
				break;
			}
			if (ScrapDollInputManager.IsCancel()) {
				// Cancel returns from the shop to the previous home scene and stops polling the
				// remaining pads.
				SceneHome.BackScene(true);
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL,0);
				break;
			}
		}
	}
	
	//購入できないダイアログ更新
	private void UpdateNotBuyDialog()
	{
		// The dialog is built only on the first frame of this state. Scroll-to-selected is turned
		// off on all three lists so the hidden grid does not scroll while the dialog has input.
		if (!m_eUpdateState.GetSequenceInit()) {
			m_cCharacterScrollSelected.enabled = false;
			m_cBlockScrollSelected.enabled = false;
			m_cStageScrollSelected.enabled = false;

			string strContentsName = string.Empty;
			List<ShopInfo> cContent = null;
			ShopInfo shopInfo = null;
			// Looks up the shop entry for the selected item on the current tab. Its unlock_type
			// and unlock_param fill in the lock message.
			switch (m_eSelectedTabType) {
			case ETAB_TYPE.eBLOCK:
				cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eBLOCK );
				shopInfo = cContent[m_nSelectedBlockIndex];
				CubeInfo cCubeInfo = StageManager.GetCubeData( cContent[
						m_nSelectedBlockIndex].content);
				strContentsName = GameTextManager.GetText(cCubeInfo.name);
				break;
			case ETAB_TYPE.eCHARACTER:
				cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eCHARACTER );
				shopInfo = cContent[m_nSelectedCharacterIndex];
				CharacterSkinInfo cCharacterSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(
					cContent[m_nSelectedCharacterIndex].content);
				strContentsName = GameTextManager.GetText(cCharacterSkinInfo.name);
				break;
			case ETAB_TYPE.eSTAGE:
				cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eSTAGE );
				shopInfo = cContent[m_nSelectedStageIndex];
				StagePackInfo cStagePackInfo = StageManager.GetStagePackData(
					cContent[m_nSelectedStageIndex].content);
				strContentsName = GameTextManager.GetText(cStagePackInfo.name);
				break;
			}


			string strMissionModeName=string.Empty;
			//アンロック条件ミッションゲームの取得
			switch((MissionManager.EMISSION_TYPE)shopInfo.unlock_type)
			{
				case MissionManager.EMISSION_TYPE.eID_NORMAL:
					strMissionModeName = GameTextManager.GetText(GameText.EGAMEID.eHOME_MISSION_MODE_NAME_00);
					break;
				case MissionManager.EMISSION_TYPE.eID_HARD:
					strMissionModeName = GameTextManager.GetText(GameText.EGAMEID.eHOME_MISSION_MODE_NAME_01);
					break;
			}

			// m_eNotBuyType was set by UpdateSelect just before this state began.
			if( m_eNotBuyType == ENOT_BUY_TYPE.eLACK_POINT ){
				//ジャンクポイントが足りない
				string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_LACK_JUNK_TITLE );
				string strMessage = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_LACK_JUNK_INFO );
				UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK,ref strTitle,ref strMessage, true);
				//ボタンを変更
				string strBUTTON_OK = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_LACK_JUNK_BUTTON );
				UIUtility.SetDialogButtonText(EDIALOGTYPE.eDIALOG_OK,new string[]{strBUTTON_OK});

			}else{
				//ロック中
				string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_LOCK_CONTENT_TITLE );
				string strMessage = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_LOCK_CONTENT_INFO);
				// The message template is expected to contain {MODE} and {COUNT}, which receive
				// the mission mode name and the required count from the shop entry.
				strMessage = strMessage.Replace("{MODE}",strMissionModeName);
				strMessage = strMessage.Replace("{COUNT}",shopInfo.unlock_param.ToString());
				//ダイアログを開く(クローズは行わない)
				UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_OK,ref strTitle,ref strMessage, true);
				//ボタンを変更
				string strBUTTON_OK = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_LOCK_CONTENT_BUTTON );
				UIUtility.SetDialogButtonText(EDIALOGTYPE.eDIALOG_OK,new string[]{strBUTTON_OK});

			}
			// Marks the state as initialised so the dialog is not reopened on the following
			// frames.
			m_eUpdateState.SetSequenceInit(true);
		}
		// Until OK is pushed, the method returns each frame and the dialog stays open. Other push
		// results are ignored here.
		EDIALOGPUSHTYPE eType = UIUtility.GetPushDialogType();
		if (eType != EDIALOGPUSHTYPE.ePUSH_OK) {
			return;
		}
		// On OK, the state returns to selection and the item that was decided is reselected, so
		// the cursor comes back where it was. Scroll-to-selected is then turned back on.
		m_eUpdateState.ChangeSequence(EUPDATE_STATE.eSELECT);
		switch (m_eSelectedTabType) {
		case ETAB_TYPE.eBLOCK:
			m_aBlockContents[m_nSelectedBlockIndex].m_cSelectable.Select();
			break;
		case ETAB_TYPE.eCHARACTER:
			m_aCharacterContents[m_nSelectedCharacterIndex].m_cSelectable.Select();
			break;
		case ETAB_TYPE.eSTAGE:
			m_aStagePackContents[m_nSelectedStageIndex].m_cSelectable.Select();
			break;
		}

		m_cCharacterScrollSelected.enabled = true;
		m_cBlockScrollSelected.enabled = true;
		m_cStageScrollSelected.enabled = true;
	}

	// 購入ダイアログの更新
	private void UpdateBuyDialog() {
		// Builds the yes/no confirmation only once per entry into this state, the same way as the
		// cannot-buy dialog.
		if (!m_eUpdateState.GetSequenceInit()) {
			m_cCharacterScrollSelected.enabled = false;
			m_cBlockScrollSelected.enabled = false;
			m_cStageScrollSelected.enabled = false;
			string strContentsName = string.Empty;
			List<ShopInfo> cContent = null;
			int iContentIndex = 0;
			switch (m_eSelectedTabType) {
			case ETAB_TYPE.eBLOCK:
				cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eBLOCK );
				CubeInfo cCubeInfo = StageManager.GetCubeData( cContent[m_nSelectedBlockIndex].content);
				strContentsName = GameTextManager.GetText(cCubeInfo.name);
				iContentIndex = m_nSelectedBlockIndex;
				break;
			case ETAB_TYPE.eCHARACTER:
				cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eCHARACTER );
				CharacterSkinInfo cCharacterSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(
					cContent[m_nSelectedCharacterIndex].content);
				strContentsName = GameTextManager.GetText(cCharacterSkinInfo.name);
				iContentIndex = m_nSelectedCharacterIndex;
				break;
			case ETAB_TYPE.eSTAGE:
				cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eSTAGE );
				StagePackInfo cStagePackInfo = StageManager.GetStagePackData(
					cContent[m_nSelectedStageIndex].content);
				strContentsName = GameTextManager.GetText(cStagePackInfo.name);
				iContentIndex = m_nSelectedStageIndex;
				break;
			}

			string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_BUY_TITLE );
			string strMessage = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_BUY_INFO );
			//残りジャンクポイント情報を作る
			strMessage = strMessage.Replace("{NAME}",strContentsName);
			strMessage = strMessage.Replace("{NEED_POINT}",cContent[iContentIndex].point.ToString());
			// {HAVE_POINT} shows the balance after purchase, not the current one. For example, 500
			// held with a cost of 300 shows 200.
			strMessage = strMessage.Replace("{HAVE_POINT}",(GameParam.GetSaveData().m_nJunkPoint - cContent[iContentIndex].point ).ToString() );
			UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_YESNO, ref strTitle, ref strMessage, true);

			string strBUTTON_YES = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_BUY_BUTTON_YES );
			string strBUTTON_NO = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SHOP_BUY_BUTTON_NO );
			UIUtility.SetDialogButtonText(EDIALOGTYPE.eDIALOG_YESNO, new string[]{strBUTTON_YES, strBUTTON_NO});

			m_eUpdateState.SetSequenceInit(true);
		}
		// Input is waited for every frame. The default branch returns while nothing has been
		// pushed, so selection is restored only after yes, no or back.
		switch (UIUtility.GetPushDialogType()) {
		// Confirming unlocks the item in the save data, shows its purchased panel and subtracts
		// its cost. It then runs the achievement check, updates the point label and recolours
		// every price for the new balance.
		case EDIALOGPUSHTYPE.ePUSH_YES:
			// 購入する
			List<ShopInfo> cContent = null;
			switch (m_eSelectedTabType) {
			case ETAB_TYPE.eBLOCK:
				cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eBLOCK );
				CubeInfo cCubeInfo = StageManager.GetCubeData(
					cContent[m_nSelectedBlockIndex].content);
				// ブロック解放
				GameParamUtil.UnlockCube((Stage.ECUBE_ID)cCubeInfo.id, 1);
				// 購入済みオブジェに変更
				m_aBlockContents[m_nSelectedBlockIndex].m_cPurchasedObjTrans.gameObject.SetActive(true);
				m_aBlockContents[m_nSelectedBlockIndex].m_cSelectable.Select();
				//ジャンクポイント消費
				GameParamUtil.UsedUserDataJunkPoint( cContent[m_nSelectedBlockIndex].point );
				break;
			case ETAB_TYPE.eCHARACTER:
				cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eCHARACTER );
				CharacterSkinInfo cCharacterSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(
					cContent[m_nSelectedCharacterIndex].content);
				// キャラクター解放
				GameParamUtil.UnlockSkin((Chara.ECHARACTER_SKIN_ID)cCharacterSkinInfo.id,true);
				// 購入済みオブジェに変更
				m_aCharacterContents[m_nSelectedCharacterIndex].m_cPurchasedObjTrans.gameObject.SetActive(true);
				m_aCharacterContents[m_nSelectedCharacterIndex].m_cSelectable.Select();
				//ジャンクポイントを消費
				GameParamUtil.UsedUserDataJunkPoint( cContent[m_nSelectedCharacterIndex].point );
				break;
			case ETAB_TYPE.eSTAGE:
				cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eSTAGE );
				StagePackInfo cStagePackInfo = StageManager.GetStagePackData(
					cContent[m_nSelectedStageIndex].content);
				// ステージパック解放
				GameParamUtil.UnlockStagePack((Stage.ESTAGE_PACK_ID)cStagePackInfo.id, true);
				// 購入済みオブジェに変更
				m_aStagePackContents[m_nSelectedStageIndex].m_cPurchasedObjTrans.gameObject.SetActive(true);
				GameParamUtil.UsedUserDataJunkPoint( cContent[m_nSelectedStageIndex].point );
				break;
			}
			// Runs after the point deduction and unlock, so the achievement check sees the state
			// after the purchase.
			AchievementManager.UnlockCheck( true );
			m_cUserJunkPointText.text = GameParam.GetSaveData().m_nJunkPoint.ToString();
			// Prices that were affordable before the purchase may now turn red, so all three lists
			// are recoloured.
			RefleshMenuUI();
			break;
		case EDIALOGPUSHTYPE.ePUSH_NO:
			// 音はダイアログ側でやっているのでここでは鳴らさない
			break;
		case EDIALOGPUSHTYPE.ePUSH_BACK:
			// 音はダイアログ側でやっているのでここでは鳴らさない
			UIUtility.CloseDialog();
			break;
		default:
			return;
		}

		// Gives focus back to the slot that was confirmed or declined, then re-enables
		// scroll-to-selected.
		switch (m_eSelectedTabType) {
		case ETAB_TYPE.eBLOCK:
			m_aBlockContents[m_nSelectedBlockIndex].m_cSelectable.Select();
			break;
		case ETAB_TYPE.eCHARACTER:
			m_aCharacterContents[m_nSelectedCharacterIndex].m_cSelectable.Select();
			break;
		case ETAB_TYPE.eSTAGE:
			m_aStagePackContents[m_nSelectedStageIndex].m_cSelectable.Select();
			break;
		}

		m_cCharacterScrollSelected.enabled = true;
		m_cBlockScrollSelected.enabled = true;
		m_cStageScrollSelected.enabled = true;

		// The state changes last, so this method is not entered again on a later frame once a
		// result has been handled.
		m_eUpdateState.ChangeSequence(EUPDATE_STATE.eSELECT);

	}

	// タブの更新
	private void RefreshTabUI() {
		// Shows the active header only for the tab whose index equals the selected enum value, and
		// the inactive header for the other two.
		for (int i = 0; i < m_aTabList.Length; i++) {
			if (m_eSelectedTabType == (ETAB_TYPE)i) {
				m_aTabList[i].m_cActive.SetActive(true);
				m_aTabList[i].m_cDeactive.SetActive(false);
			}
			else {
				m_aTabList[i].m_cActive.SetActive(false);
				m_aTabList[i].m_cDeactive.SetActive(true);
			}
		}
		// Only the scroll view of the selected tab stays active, which hides the other two grids.
		m_cBlockScrollRect.gameObject.SetActive(m_eSelectedTabType == ETAB_TYPE.eBLOCK);
		m_cCharacterScrollRect.gameObject.SetActive(m_eSelectedTabType == ETAB_TYPE.eCHARACTER);
		m_cStageScrollRect.gameObject.SetActive(m_eSelectedTabType == ETAB_TYPE.eSTAGE);
		// Selects the stored item on the new tab and sets up its scroller with the item's vertical
		// offset, its row and the row height. The row is the index divided by the column count, so
		// character index 7 is in row Floor(7/3)=2 and block index 5 is in row Floor(5/2)=2.
		switch (m_eSelectedTabType) {
		case ETAB_TYPE.eCHARACTER:
			m_aCharacterContents[m_nSelectedCharacterIndex].m_cSelectable.Select();
			m_cCharacterScrollSelected.Setup(Mathf.Abs(m_aCharacterContents[m_nSelectedCharacterIndex].m_cTrans.localPosition.y),
				Mathf.FloorToInt(m_nSelectedCharacterIndex / 3f), CHARACTER_HEIGHT, m_nCharacterContentRowCount);
			break;
		case ETAB_TYPE.eBLOCK:
			m_aBlockContents[m_nSelectedBlockIndex].m_cSelectable.Select();
			m_cBlockScrollSelected.Setup(Mathf.Abs(m_aBlockContents[m_nSelectedBlockIndex].m_cTrans.localPosition.y),
				Mathf.FloorToInt(m_nSelectedBlockIndex / 2f), BLOCK_HEIGHT, m_nBlockContentRowCount);
			break;
		case ETAB_TYPE.eSTAGE:
			m_aStagePackContents[m_nSelectedStageIndex].m_cSelectable.Select();
			m_cStageScrollSelected.Setup(Mathf.Abs(m_aStagePackContents[m_nSelectedStageIndex].m_cTrans.localPosition.y),
				Mathf.FloorToInt(m_nSelectedStageIndex / 2f), STAGE_HEIGHT, m_nStageContentRowCount);
			break;
		}
	}

	//!購入できるか調べる
	private bool CanBuy(int nContentPoint)
	{
		// Affordable means the balance is at least the cost. For example, 300 points and a cost of
		// 300 returns true, and 299 returns false.
		int iSaveData = GameParam.GetSaveData().m_nJunkPoint;
		//捨てポイント足りてない場合終り
		if(iSaveData >= nContentPoint ){
			return true;
		}
		return false;
	}

	//!メニューの表示状態を更新
	private void RefleshMenuUI()
	{
		// Sets each price label to black when the item is affordable or already owned, and to red
		// otherwise. It goes through the block, stage and character shop lists in turn.
		List<ShopInfo> cContent = null;

		cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eBLOCK );
		for (int i = 0; i < cContent.Count; i++) {
			CubeInfo cCubeInfo = StageManager.GetCubeData(cContent[i].content);
			bool bUnlock = GameParamUtil.IsUnlockCube((Stage.ECUBE_ID)cCubeInfo.id, 1);

			//ジャンクポイントが足りているか、もしくは所持済みなばあ色を黒で設定しなおす
			if(CanBuy(cContent[i].point) || bUnlock)
			{
				m_aBlockContents[i].m_cBuyPointText.color = GlobalParam.cColorBlack;

			//足りていない場合色を赤に設定しなおす
			}else {
				m_aBlockContents[i].m_cBuyPointText.color = GlobalParam.cColorRed;

			}
		}

		cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eSTAGE );
		for (int i = 0; i < cContent.Count; i++) {
			StagePackInfo cStagePackInfo = StageManager.GetStagePackData(
				cContent[i].content);
			bool bUnlock = GameParamUtil.IsUnlockStagePack((Stage.ESTAGE_PACK_ID)cStagePackInfo.id);
			//ジャンクポイントが足りているか、もしくは所持済みなばあ色を黒で設定しなおす
			if(CanBuy(cContent[i].point) || bUnlock)
			{
				m_aStagePackContents[i].m_cBuyPointText.color = GlobalParam.cColorBlack;

			//足りていない場合色を赤に設定しなおす
			}else {
				m_aStagePackContents[i].m_cBuyPointText.color = GlobalParam.cColorRed;

			}

		}

		cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eCHARACTER );
		for (int i = 0; i < cContent.Count; i++) {
			CharacterSkinInfo cCharacterSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(
				cContent[i].content);
			bool bUnlock = GameParamUtil.IsUnlockSkin((Chara.ECHARACTER_SKIN_ID)cCharacterSkinInfo.id);

			//ジャンクポイントが足りているか、もしくは所持済みなばあ色を黒で設定しなおす
			if(CanBuy(cContent[i].point) || bUnlock)
			{
				m_aCharacterContents[i].m_cBuyPointText.color = GlobalParam.cColorBlack;

			//足りていない場合色を赤に設定しなおす
			}else {
				m_aCharacterContents[i].m_cBuyPointText.color = GlobalParam.cColorRed;

			}
		}
	}

	// 開く
	protected override void Open() {
		// Every slot is hidden first, so after the fill loops only slots backed by a shop list
		// entry are visible.
		SetActive(true);

		for (int i = 0; i < m_aBlockContents.Length; i++) {
			m_aBlockContents[i].m_cTrans.gameObject.SetActive(false);
		}
		for (int i = 0; i < m_aCharacterContents.Length; i++) {
			m_aCharacterContents[i].m_cTrans.gameObject.SetActive(false);
		}
		for (int i = 0; i < m_aStagePackContents.Length; i++) {
			m_aStagePackContents[i].m_cTrans.gameObject.SetActive(false);
		}
		List<ShopInfo> cContent = null;

		cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eBLOCK );
		// The content height is rows times the row height, so the scroll range fits the list. For
		// example, 7 blocks give Ceil(7/2)=4 rows and a height of 4*335=1340.
		m_nBlockContentRowCount = Mathf.CeilToInt(cContent.Count / 2f);
		m_cBlockScrollContentTrans.sizeDelta = new Vector2(m_cBlockScrollContentTrans.sizeDelta.x, m_nBlockContentRowCount * BLOCK_HEIGHT);
		for (int i = 0; i < cContent.Count; i++) {
			CubeInfo cCubeInfo = StageManager.GetCubeData(cContent[i].content);
			m_aBlockContents[i].m_cBuyPointText.text = cContent[i].point.ToString();
			m_aBlockContents[i].m_cNameText.text = GameTextManager.GetText(cCubeInfo.name);
			m_aBlockContents[i].m_cInfoText.text = GameTextManager.GetText(cCubeInfo.detail);
			m_aBlockContents[i].m_cBlockIcon.sprite = UIManager.GetIconSprite(cCubeInfo.icon);
			m_aBlockContents[i].m_cUsePointText.text = cCubeInfo.create_used_junk_point.ToString();
			m_aBlockContents[i].m_cTrans.gameObject.SetActive(true);
			// The lock overlay follows the shop-level lock. The purchased panel on the next lines
			// follows ownership.
			m_aBlockContents[i].m_cLockTrans.gameObject.SetActive(GameParamUtil.IsShopContentsLock((Shop.ESHOP_ID)cContent[i].id) );
			bool bUnlock = GameParamUtil.IsUnlockCube((Stage.ECUBE_ID)cCubeInfo.id, 1);
			m_aBlockContents[i].m_cPurchasedObjTrans.gameObject.SetActive(bUnlock);
			// Only the first slot starts with the active background. UpdateSelect moves the
			// highlight once a selection exists.
			m_aBlockContents[i].m_cActiveBG.enabled = (i == 0);
			m_aBlockContents[i].m_cDeactiveBG.enabled = !(i == 0);
		}


		cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eCHARACTER );
		// Characters use three columns. For example, 7 characters give Ceil(7/3)=3 rows and a
		// content height of 3*520=1560.
		m_nCharacterContentRowCount = Mathf.CeilToInt(cContent.Count / 3f);
		m_cCharacterScrollContentTrans.sizeDelta = new Vector2(m_cCharacterScrollContentTrans.sizeDelta.x, m_nCharacterContentRowCount * CHARACTER_HEIGHT);
		for (int i = 0; i < cContent.Count; i++) {
			CharacterSkinInfo cCharacterSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(
				cContent[i].content);
			
			m_aCharacterContents[i].m_cBuyPointText.text = cContent[i].point.ToString();
			m_aCharacterContents[i].m_cContentName.text = GameTextManager.GetText(cCharacterSkinInfo.name);
			m_aCharacterContents[i].m_cCharacterIcon.sprite = UIManager.GetIconSprite(cCharacterSkinInfo.shop_content_icon);
			m_aCharacterContents[i].m_cTrans.gameObject.SetActive(true);
			m_aCharacterContents[i].m_cLockTrans.gameObject.SetActive(GameParamUtil.IsShopContentsLock((Shop.ESHOP_ID)cContent[i].id) );
			bool bUnlock = GameParamUtil.IsUnlockSkin((Chara.ECHARACTER_SKIN_ID)cCharacterSkinInfo.id);
			m_aCharacterContents[i].m_cPurchasedObjTrans.gameObject.SetActive(bUnlock);
			m_aCharacterContents[i].m_cActiveBG.enabled = (i == 0);
			m_aCharacterContents[i].m_cDeactiveBG.enabled = !(i == 0);
		}

		cContent = GameParamUtil.GetShopContentData( GameDefine.ESHOP_CATEGORY.eSTAGE );
		m_nStageContentRowCount = Mathf.CeilToInt(cContent.Count / 2f);
		m_cStageScrollContentTrans.sizeDelta = new Vector2(m_cStageScrollContentTrans.sizeDelta.x, m_nStageContentRowCount * STAGE_HEIGHT);
		for (int i = 0; i < cContent.Count; i++) {
			StagePackInfo cStagePackInfo = StageManager.GetStagePackData(
				cContent[i].content);
			
			m_aStagePackContents[i].m_cBuyPointText.text = cContent[i].point.ToString();
			m_aStagePackContents[i].m_cStageImage.sprite = UIManager.GetIconSprite(cStagePackInfo.shop_image);
			m_aStagePackContents[i].m_cNameText.text = GameTextManager.GetText(cStagePackInfo.name);
			m_aStagePackContents[i].m_cInfoText.text = GameTextManager.GetText(cStagePackInfo.detail);
			m_aStagePackContents[i].m_cTrans.gameObject.SetActive(true);
			m_aStagePackContents[i].m_cLockTrans.gameObject.SetActive(GameParamUtil.IsShopContentsLock((Shop.ESHOP_ID)cContent[i].id) );
			bool bUnlock = GameParamUtil.IsUnlockStagePack((Stage.ESTAGE_PACK_ID)cStagePackInfo.id);
			m_aStagePackContents[i].m_cPurchasedObjTrans.gameObject.SetActive(bUnlock);
			m_aStagePackContents[i].m_cActiveBG.enabled = (i == 0);
			m_aStagePackContents[i].m_cDeactiveBG.enabled = !(i == 0);
		}

		// Price colours are applied after all texts are filled, using the current balance.
		RefleshMenuUI();

		//キャラクターコンテンツのみそれぞれに自分で移動先を作っときます。
		for( int i=0; i < m_aCharacterContents.Length; ++i )
		{
			//そのBoxが所持して無かったらもう存在しないので即時終り
			if( m_aCharacterContents[i].m_cTrans.gameObject.activeInHierarchy == false){
				// Slots are filled from index 0 in sequence, so the first slot that is not active
				// in the hierarchy ends the loop, and no later slot gets navigation.
				break;
			}

			Navigation cNavi = new Navigation();
			// Explicit mode means only the links set below work. Any direction left unset does
			// nothing when pressed.
			cNavi.mode = Navigation.Mode.Explicit;
			//上下左右移動の設定(最後のBoxだったり、横列の最後のBoxだったり、もしくは所持して無いボタンの場合はナビゲートを作らない)
			if(i-1 >= 0){	cNavi.selectOnLeft = m_aCharacterContents[i -1].m_cSelectable;}
			// Right links only to an active next slot, while left links to any earlier slot.
			// Moving right wraps from the end of one row to the start of the next.
			if(i+1 < m_aCharacterContents.Length && m_aCharacterContents[i+1].m_cTrans.gameObject.activeInHierarchy==true){	cNavi.selectOnRight = m_aCharacterContents[i +1].m_cSelectable;}
			// Up goes to the slot one row above, which is always filled because it comes before i.
			if(i-3 >= 0){	cNavi.selectOnUp = m_aCharacterContents[ i-3 ].m_cSelectable;}
			//下ボタンは例外的でします。
			if(i+3 < m_aCharacterContents.Length){
				//所持してるかどうかでソレぞれ設定変更
				if(m_aCharacterContents[i+3].m_cTrans.gameObject.activeInHierarchy==true){	//三個後所持してた場合
					cNavi.selectOnDown = m_aCharacterContents[ i+3 ].m_cSelectable;
				}else if(m_aCharacterContents[i+2].m_cTrans.gameObject.activeInHierarchy==true){	//二個後所持してた場合
					cNavi.selectOnDown = m_aCharacterContents[ i+2 ].m_cSelectable;
				}else if(m_aCharacterContents[i+1].m_cTrans.gameObject.activeInHierarchy==true){	//一個後所持してた場合
					cNavi.selectOnDown = m_aCharacterContents[ i+1 ].m_cSelectable;
				}
			}
				
			//一応値を設定しとく
			m_aCharacterContents[i].m_cSelectable.navigation = cNavi;
		}

		//ブロックコンテンツも同様
		for( int i=0; i < m_aBlockContents.Length; ++i )
		{
			//そのBoxが所持して無かったらもう存在しないので即時終り
			if( m_aBlockContents[i].m_cTrans.gameObject.activeInHierarchy == false){
				break;
			}

			Navigation cNavi = new Navigation();
			cNavi.mode = Navigation.Mode.Explicit;
			//上下左右移動の設定(最後のBoxだったり、横列の最後のBoxだったり、もしくは所持して無いボタンの場合はナビゲートを作らない)
			if(i-1 >= 0){	cNavi.selectOnLeft = m_aBlockContents[i -1].m_cSelectable;}
			if(i+1 < m_aBlockContents.Length && m_aBlockContents[i+1].m_cTrans.gameObject.activeInHierarchy==true){	cNavi.selectOnRight = m_aBlockContents[i +1].m_cSelectable;}
			// The block grid has two columns, so up and down move by two slots.
			if(i-2 >= 0){	cNavi.selectOnUp = m_aBlockContents[ i-2 ].m_cSelectable;}

			// Down goes to i+2 or, if that slot is not filled, to i+1. With 5 blocks, index 3 goes
			// down to 4 and index 4 has no down link.
			if(i+2 < m_aBlockContents.Length){
				//所持してるかどうかでソレぞれ設定変更
				if(m_aBlockContents[i+2].m_cTrans.gameObject.activeInHierarchy==true){	//二個後所持してた場合
					cNavi.selectOnDown = m_aBlockContents[ i+2 ].m_cSelectable;
				}else if(m_aBlockContents[i+1].m_cTrans.gameObject.activeInHierarchy==true){	//一個後所持してた場合
					cNavi.selectOnDown = m_aBlockContents[ i+1 ].m_cSelectable;
				}
			}
				
			//一応値を設定しとく
			m_aBlockContents[i].m_cSelectable.navigation = cNavi;
		}

		//ステージコンテンツの設定
		for( int i=0; i < m_aStagePackContents.Length; ++i )
		{
			//そのBoxが所持して無かったらもう存在しないので即時終り
			if( m_aStagePackContents[i].m_cTrans.gameObject.activeInHierarchy == false){
				break;
			}

			Navigation cNavi = new Navigation();
			cNavi.mode = Navigation.Mode.Explicit;
			//上下左右移動の設定(最後のBoxだったり、横列の最後のBoxだったり、もしくは所持して無いボタンの場合はナビゲートを作らない)
			if(i-1 >= 0){	cNavi.selectOnLeft = m_aStagePackContents[i -1].m_cSelectable;}
			if(i+1 < m_aStagePackContents.Length && m_aStagePackContents[i+1].m_cTrans.gameObject.activeInHierarchy==true){	cNavi.selectOnRight = m_aStagePackContents[i +1].m_cSelectable;}
			// Stage packs use the same two-column navigation rules as blocks.
			if(i-2 >= 0){	cNavi.selectOnUp = m_aStagePackContents[ i-2 ].m_cSelectable;}

			if(i+2 < m_aStagePackContents.Length){
				//所持してるかどうかでソレぞれ設定変更
				if(m_aStagePackContents[i+2].m_cTrans.gameObject.activeInHierarchy==true){	//二個後所持してた場合
					cNavi.selectOnDown = m_aStagePackContents[ i+2 ].m_cSelectable;
				}else if(m_aStagePackContents[i+1].m_cTrans.gameObject.activeInHierarchy==true){	//一個後所持してた場合
					cNavi.selectOnDown = m_aStagePackContents[ i+1 ].m_cSelectable;
				}
			}
				
			//一応値を設定しとく
			m_aStagePackContents[i].m_cSelectable.navigation = cNavi;
		}

		// The point label is set on open and refreshed after each purchase.
		m_cUserJunkPointText.text = GameParam.GetSaveData().m_nJunkPoint.ToString();
		// RefreshTabUI runs after the navigation is set, because it selects the stored item and
		// scrolls to it on the restored tab.
		RefreshTabUI();
		m_eUpdateState.ChangeSequence(EUPDATE_STATE.eSELECT);
		// Taking focus lets UpdateUI pass its focus check, so selection input starts being read.
		UIScreenManager.ChangeFocusParts(GetPartsID());
	}

	// 閉じる
	protected override void Close() {
		// Hands focus back to the part that had it before Open. Hiding happens in UpdateCloseUI
		// when bChange is true.
		UIScreenManager.BackFocusParts();
	}
}
