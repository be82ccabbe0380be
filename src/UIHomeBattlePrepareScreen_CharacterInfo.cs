/*
 * Drives one player's panel on the battle preparation screen, where the player picks a character,
 * a skin and a gimmick cube and then confirms ready. Init looks up the panel's child UI and
 * preloads two character models, and Open fills the unlocked choice lists, restores the player's
 * saved IDs from GameParam and picks a starting sequence state. The parent screen then calls
 * UpdateUI each frame. UpdateUI first runs UpdateController, which tracks pad connection and
 * decides whether this panel may read input this frame, and then steps the select, ready, warning
 * or join state. Choices are written straight into the player's GameParam entry as they change.
 * Sibling panels read each other's sequence state and pad index through the parent's info list, so
 * Init must run before Open and Open before UpdateUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// ホーム_バトル準備プレイヤー情報クラス.
/// </summary>
public class UIHomeBattlePrepareScreen_CharacterInfo : MonoBehaviour
{
	/// <summary>
	/// ボタンの選択タイプ.
	/// </summary>
	private enum EBUTTON_SELECT_TYPE
	{
		/// <summary>
		/// The integer values 0, 1 and 2 double as the row cursor in m_nSelectedIndex, and
		/// UpdateSelect wraps the cursor by comparing against them, so this order is relied on.
		/// </summary>
		eCHARACTER,
		eSKIN,
		eGIMMICK_CUBE
	};


	/// <summary>
	/// シーケンス状態.
	/// </summary>
	private enum ESEQ_STATE
	{
		/// <summary>
		/// In eNONE, UpdateUI skips the controller check and does no state handling; Open sets it
		/// for players other than player 1 in rush mode.
		/// </summary>
		eNONE,
		eSELECT,
		eREADY_OK,
		eWARNING,
		eJOIN
	};

	/// <summary>
	/// Holds the references that Init finds under this panel's transform, plus the row cursor and
	/// the model currently on show.
	/// </summary>
	private class UIHomeBattlePreparePlayerData
	{
		public Transform m_cTrans = null;

		public Transform m_cCharaTrans = null;
		public GameObject m_cReadyOK = null;
		public Image m_cReadyOKImage = null;

		public Transform m_cGimmickCubeTrans = null;
		public Image m_cGimmickCubeIcon = null;
		public Text m_cGimmickCubeInfo = null;
		public Text m_cGimmickCubePoint = null;

		public Transform m_cCharaBGTrans = null;
		public Image m_cCharaActiveBG = null;
		public Image m_cDeactiveBG = null;

		public Animation m_cPlayerCpuChangeAnimation = null;
		public RectTransform m_cPlayerCpuTrans = null;

		/// <summary>
		/// Five slots each, filled from Image_Connect00 to Image_Connect04 and Image_NotConnect00
		/// to Image_NotConnect04; GetConnectionStyleIndex decides which single slot is lit.
		/// </summary>
		public Image[] m_aConnectIcons = new Image[5];
		public Image[] m_aNotConnectIcons = new Image[5];

		public UISelectButtonData m_cSkinButton = null;
		public UISelectButtonData m_cCharacterButton = null;
		public UISelectButtonData m_cGimmickCubeButton = null;

		/// <summary>
		/// Row cursor holding an EBUTTON_SELECT_TYPE value as an int; vertical input keeps it in 0
		/// to 2, or 0 to 1 in rush mode.
		/// </summary>
		public int m_nSelectedIndex = 0;

        /// <summary>
        /// Set by ChangeCharacterModel from the active model; ChangeCharacterSkin writes its
        /// material, so a model has to be chosen before any skin is applied.
        /// </summary>
        public SkinnedMeshRenderer m_cRenderer = null;

        /// <summary>
        /// Always one of the entries of m_aCharacterObjects, not a separate instance.
        /// </summary>
        public GameObject m_cCharaObj = null;
	}

	/// <summary>
	/// Key into GameParam.GetPlayerParam and the number this panel reports to the parent screen.
	/// </summary>
	[SerializeField]
	private ECHARACTER_NO m_ePlayerNo = ECHARACTER_NO.eNONE;
	/// <summary>
	/// Pad that drives this panel; several branches treat Index.Five apart, keeping that panel out
	/// of the join flow when it is connected.
	/// </summary>
	[SerializeField]
	private GamepadInput.GamePad.Index m_eGamePadIndex = GamepadInput.GamePad.Index.Five;

	//プレイヤーの情報.
	private UIHomeBattlePrepareScreen_CharacterInfo.UIHomeBattlePreparePlayerData m_cPlayerData = new UIHomeBattlePrepareScreen_CharacterInfo.UIHomeBattlePreparePlayerData();

	//親の画面.
	private UIHomeBattlePrepareScreen m_cParentScreen = null;

	//シーケンス.
	private UIHomeBattlePrepareScreen_CharacterInfo.ESEQ_STATE m_eSeqState = UIHomeBattlePrepareScreen_CharacterInfo.ESEQ_STATE.eNONE;

	//プレイヤーか.
	private bool m_bPlayer = true;

	//接続中か.
	private bool m_bConnect = false;

	//表示するギミックキューブの一覧.
	private List<Stage.ECUBE_ID> m_lstDisplayGimmickCubeList = new List<Stage.ECUBE_ID>();

	//表示するキャラクターの一覧.
	private List<Chara.EPLAYER_CHARACTER_ID> m_lstDisplayCharacterList = new List<Chara.EPLAYER_CHARACTER_ID>();

	//表示するスキンの一覧.
	private List<Chara.ECHARACTER_SKIN_ID> m_lstDisplaySkinList = new List<Chara.ECHARACTER_SKIN_ID>();

	//巡回対象キャラの選択状態.
	private AnimationState m_cSelectedAnimationState = null;

	//重複時のキャラの色画像.
	private GameObject m_cWarningOverlapColorPanel = null;
	//Join時のキャラの表示.
	private GameObject m_cConnectedJoinPanel = null;
	/// <summary>
	/// Shown or hidden by SetConnectMode in mission and rush modes; Open treats either join panel
	/// being active as waiting to join.
	/// </summary>
	private GameObject m_cNotConnectJoinPanel = null;


    /// <summary>
    /// Slot i holds the model for character ID i + 1, and ChangeCharacterModel indexes with ID − 1,
    /// so character IDs must be 1 or 2 to find a model here.
    /// </summary>
    private GameObject[] m_aCharacterObjects = new GameObject[2];
	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="cParentScreen"> 親の画面.</param>
	public void Init(UIHomeBattlePrepareScreen cParentScreen)
	{
		// The parent is needed by UpdateUI and UpdateController for screen-wide queries, so Init
		// has to run before any of them.
		m_cParentScreen = cParentScreen;

		m_cPlayerData.m_cTrans = this.transform;

		// Children are fetched by the names given here; renaming them in the prefab breaks these
		// lookups.
		m_cPlayerData.m_cCharaTrans = UIUtility.GetComponent<Transform>(m_cPlayerData.m_cTrans, "CharaRoot");
		m_cPlayerData.m_cGimmickCubeTrans = UIUtility.GetComponent<Transform>(m_cPlayerData.m_cTrans, "CubeMenu");
		m_cPlayerData.m_cGimmickCubeIcon = UIUtility.GetComponent<Image>(m_cPlayerData.m_cGimmickCubeTrans, "Image_Icon");
		m_cPlayerData.m_cGimmickCubeInfo = UIUtility.GetComponent<Text>(m_cPlayerData.m_cGimmickCubeTrans, "Text_Description");
		m_cPlayerData.m_cGimmickCubePoint = UIUtility.GetComponent<Text>(m_cPlayerData.m_cGimmickCubeTrans, "Text_UsePoint_Value");
		m_cPlayerData.m_cReadyOK = UIUtility.GetComponent<Transform>(m_cPlayerData.m_cTrans, "Image_ReadyOK").gameObject;
		m_cPlayerData.m_cReadyOKImage = UIUtility.GetComponent<Image>(m_cPlayerData.m_cReadyOK.transform, null);

		m_cPlayerData.m_cCharaBGTrans = UIUtility.GetComponent<Transform>(m_cPlayerData.m_cTrans, "BackGround");
		m_cPlayerData.m_cCharaActiveBG = UIUtility.GetComponent<Image>(m_cPlayerData.m_cCharaBGTrans, "BackGround_Active");

		m_cPlayerData.m_cPlayerCpuTrans = UIUtility.GetComponent<RectTransform>(m_cPlayerData.m_cTrans, "PlayerCpu");
		m_cPlayerData.m_cPlayerCpuChangeAnimation = UIUtility.GetComponent<Animation>(m_cPlayerData.m_cPlayerCpuTrans, null);
		Transform cMyTrans = UIUtility.GetComponent<RectTransform>(m_cPlayerData.m_cPlayerCpuTrans, "Player");
		Transform cControllerTrans = UIUtility.GetComponent<RectTransform>(cMyTrans, "Controller");
		// i.ToString("00") builds names such as Image_Connect00 through Image_Connect04; every
		// icon starts hidden until UpdateConnectControllerIcon lights one.
		for (int i = 0; i < m_cPlayerData.m_aConnectIcons.Length; ++i)
		{
			m_cPlayerData.m_aConnectIcons[i] = UIUtility.GetComponent<Image>(cControllerTrans, "Image_Connect" + i.ToString("00"));
			m_cPlayerData.m_aNotConnectIcons[i] = UIUtility.GetComponent<Image>(cControllerTrans, "Image_NotConnect" + i.ToString("00"));
			m_cPlayerData.m_aConnectIcons[i].enabled = false;
			m_cPlayerData.m_aNotConnectIcons[i].enabled = false;
		}
		Transform cLayoutTrans = UIUtility.GetComponent<Transform>(m_cPlayerData.m_cTrans, "LayoutGroup");
		m_cPlayerData.m_cGimmickCubeButton	= UIUtility.GetSelectButtonData(cLayoutTrans, "Button_Cube", true);
		m_cPlayerData.m_cCharacterButton	= UIUtility.GetSelectButtonData(cLayoutTrans, "Button_Character", true);
		m_cPlayerData.m_cSkinButton			= UIUtility.GetSelectButtonData(cLayoutTrans, "Button_Skin", true);

		Transform cParentDisableFactorTrans = UIUtility.GetComponent<Transform>(m_cPlayerData.m_cTrans, "DisableFactor");
		// The overlap overlay starts hidden and is shown only when UpdateSelect finds a skin
		// clash.
		m_cWarningOverlapColorPanel = UIUtility.GetComponent<Transform>(cParentDisableFactorTrans, "Obj_WarningOverlapColorPanel").gameObject;
		m_cWarningOverlapColorPanel.SetActive(false);
		m_cConnectedJoinPanel = UIUtility.GetComponent<Transform>(cParentDisableFactorTrans,"Obj_Join_Connect").gameObject;
		m_cNotConnectJoinPanel = UIUtility.GetComponent<Transform>(cParentDisableFactorTrans, "Obj_Join_NotConnect").gameObject;
		m_cPlayerData.m_cDeactiveBG = UIUtility.GetComponent<Image>(cParentDisableFactorTrans, null);

        // For i = 0 and 1, instantiates the level 1 models for character IDs 1 and 2 under
        // CharaRoot and parks them at s_vDisablePos3. ChangeCharacterModel later moves one of them
        // into place instead of creating a new one.
        for(int i = 0; i < m_aCharacterObjects.Length; ++i)
        {
            var type = (Chara.EPLAYER_CHARACTER_ID)(i + 1);
            var obj = PlayerManager.GetCharacterModel(type, Chara_Status.ELEVEL.eLEVEL_1);
            m_aCharacterObjects[i] = GameObject.Instantiate(obj, m_cPlayerData.m_cCharaTrans);
            m_aCharacterObjects[i].transform.localPosition = GlobalParam.s_vDisablePos3;
            var d = m_aCharacterObjects[i].GetComponentInChildren<DynamicBone>();
            // Turns off the DynamicBone component on each preview copy when the model has one.
            if (d != null) d.enabled = false;
        }
	}

	/// <summary>
	/// 開くタイミングのUI更新処理.
	/// </summary>
	/// <param name="bChange"></param>
	public void UpdateOpenUI(bool bChange)
	{
		// When bChange is true, the arrows are hidden while disconnected (reset) and show the
		// cursor row while connected.
		if(bChange)
		{
			this.UpdateSelectArrow(!m_bConnect);
		}
	}

	/// <summary>
	/// UI更新処理.
	/// </summary>
	/// <returns></returns>
	public bool  UpdateUI()
	{
		// The controller check runs only outside eNONE; a false result ends this frame's handling,
		// so no state below reads input.
		if(m_eSeqState != ESEQ_STATE.eNONE)
		{
			//コントローラー情報を更新する.
			if(this.UpdateController() == false)
			{
				return false;
			}
		}
	
		//シーケンスごとの処理.
		switch(m_eSeqState)
		{
			//選択状態.
			case ESEQ_STATE.eSELECT:
				// True only on the frame the player confirms ready, and that is passed up to the
				// parent.
				if(this.UpdateSelect() == true)
				{
					return true;
				}
				break;

			//レディーオッケー状態.
			case ESEQ_STATE.eREADY_OK:
				// Cancelling from ready resets locally first and then tells the parent with false;
				// the disconnect path in UpdateController passes true instead.
				if(ScrapDollInputManager.IsCancel() == true)
				{
					this.CancelReadyOk();
					m_cParentScreen.CancelReadyOkPlayer(m_ePlayerNo, false);
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
				}
				break;
			//重複エラー状態.
			case ESEQ_STATE.eWARNING:
				if (ScrapDollInputManager.IsCancel() == true)
				{
					// Undoes what UpdateSelect hid on a skin overlap (background, model, overlay)
					// and returns to select so another skin can be picked.
					m_cPlayerData.m_cDeactiveBG.enabled = false;
					m_cPlayerData.m_cCharaObj.SetActive(true);
					m_cWarningOverlapColorPanel.SetActive(false);
					var acha2b = m_cPlayerData.m_cCharaObj.GetComponentInChildren<Animator>();
					acha2b.Play("Scene_Idle");
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
					m_eSeqState = ESEQ_STATE.eSELECT;
				}
				break;
			case ESEQ_STATE.eJOIN:
				// Joining needs a connected pad and the join button. It stores mode index 0
				// (player), shows the player/CPU label with its animation snapped to the end,
				// hides both join panels, and restarts the idle animation.
				if(m_bConnect && ScrapDollInputManager.IsBattlePreparePlayerJoinButton())
				{
					GameParam.GetPlayerParam(m_ePlayerNo).m_nModeIndex = 0;
					m_cPlayerData.m_cPlayerCpuTrans.gameObject.SetActive(true);
					m_cPlayerData.m_cDeactiveBG.enabled = false;
					this.SetPlayerMode(true,true);
					m_cConnectedJoinPanel.SetActive(false);
					m_cNotConnectJoinPanel.SetActive(false);
					m_cPlayerData.m_cCharaObj.SetActive(true);
					var acha2 = m_cPlayerData.m_cCharaObj.GetComponentInChildren<Animator>();
					acha2.Play("Scene_Idle");
					m_eSeqState = ESEQ_STATE.eSELECT;
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
				}
				break;

		}
		// Every path except a confirmed ready ends here with false.
		return false;
	}


	/// <summary>
	/// コントローラーの情報を更新.
	/// </summary>
	private bool UpdateController()
	{
		// Both values are read before the operator index is changed below.
		GamepadInput.GamePad.Index eSelectionPadIndex = m_cParentScreen.GetSelectionGamePadIndex();
		ECHARACTER_NO eFirstPlayerNo = m_cParentScreen.GetSelectionPlayerNo();


		// Points input at this panel's pad before any input query; some branches below switch it
		// to Index.Min, and UpdateUI's later input reads use whatever is left set.
		ScrapDollInputManager.SetGamePadOperatorIndex(m_eGamePadIndex);
		// Runs before SetConnectMode below, so on the frame the pad connects or drops, the icons
		// still show the previous m_bConnect and catch up on the next call.
		this.UpdateConnectControllerIcon();
		//コントローラー接続起動.
		if(ScrapDollInputManager.EasyGetPadEnable(m_eGamePadIndex))
		{
			//コントローラーが接続状態からの復帰.
			if(m_bConnect == false)
			{
				//ローカルバトル中、アイテムの表示がプレイヤーのままAI操作がオフになった場合. 表示がAIの場合はプレイヤーにする.
				if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
				{
					// On reconnect in local battle, the stored mode goes back to 0 (player), and
					// the CPU display is switched back with the transition animation played
					// (bSetup false).
					GameParam.GetPlayerParam(m_ePlayerNo).m_nModeIndex = 0;
					if(m_bPlayer == false)
					{
						this.SetPlayerMode(true, false);
					}
				}
				// The connect mode is then set, and the arrow shows the current row.
				this.SetConnectMode(true);
				UpdateSelectArrow(false);
			}
			//プレイヤー1固定.
			if(m_ePlayerNo == ECHARACTER_NO.eNO_1)
			{
				// Player 1's panel counts other panels whose pads are disconnected and that sit in
				// ready. For example, if player 3's pad is unplugged while ready, the count is 1,
				// so this returns false and player 1 waits.
				int nNotConnectCount = 0;
				UIHomeBattlePrepareScreen_CharacterInfo[] aInfoList = m_cParentScreen.GetPlayerInfoList();
				for(int i=0; i<aInfoList.Length; ++i)
				{
					if(aInfoList[i].m_ePlayerNo == ECHARACTER_NO.eNO_1){ continue; }
					if(ScrapDollInputManager.EasyGetPadEnable(aInfoList[i].m_eGamePadIndex) == false)
					{
						//ready-oか判定.
						if(aInfoList[i].m_eSeqState == ESEQ_STATE.eREADY_OK)
						{
							++nNotConnectCount;
						}
					}
				}
				if(nNotConnectCount > 0)
				{
					return false;
				}

				//選択しているプレイヤーが選択していない(ready-Okのみも含む).
				if(eFirstPlayerNo != m_ePlayerNo && m_cParentScreen.IsWarningPlayer(eFirstPlayerNo))
				{
					return false;
				}
			}
		}
		else
		{
			//プレイヤー1&CPU機能の場合.
			if(m_bConnect == true)
			{
				// Ready is captured before CancelReadyOk switches the state to select.
				bool bReadyOk = (m_eSeqState == ESEQ_STATE.eREADY_OK);
				if(bReadyOk)
				{
					this.CancelReadyOk();
				}
				// In local battle, a dropped pad turns the panel into a CPU (mode index 1). In
				// other modes, pad Five stays in select with the label shown, and any other pad
				// goes to join with the label hidden.
				if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
				{
					GameParam.GetPlayerParam(m_ePlayerNo).m_nModeIndex = 1;
					if (m_bPlayer == true)
					{
						this.SetPlayerMode(false, false);
					}
				}
				else if(m_eGamePadIndex == GamepadInput.GamePad.Index.Five)
				{
					m_cPlayerData.m_cPlayerCpuTrans.gameObject.SetActive(true);
					m_eSeqState = ESEQ_STATE.eSELECT;
				}
				else
				{
					m_cPlayerData.m_cPlayerCpuTrans.gameObject.SetActive(false);
					m_eSeqState = ESEQ_STATE.eJOIN;
				}
				// In mission and rush modes, SetConnectMode(false) shows the not-connected join
				// panel and hides the model.
				this.SetConnectMode(false);
				UpdateSelectArrow(true);
				// The parent hears about the cancelled ready only after local state is cleared,
				// and returning false blocks input for the rest of this frame.
				if(bReadyOk)
				{
					m_cParentScreen.CancelReadyOkPlayer(m_ePlayerNo, true);
					return false;
				}
			}

			//操作プレイヤーに自身がいる場合. 全プレイヤーが操作状態になる.
			if(eSelectionPadIndex == m_eGamePadIndex)
			{
				ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
			}
			//操作する順番の先でready-okになっているプレイヤーがいるか.
			else
			{
				// Scans panels from last to first, skipping connected pads, and takes the first
				// disconnected panel found in ready. For example, with pads 3 and 4 unplugged and
				// both ready, player 4 is picked. Only that panel continues, and every other panel
				// returns false.
				ECHARACTER_NO eReadyOkPlayerNo = ECHARACTER_NO.eNONE; 
				UIHomeBattlePrepareScreen_CharacterInfo[] aReadyOkInfo = m_cParentScreen.GetPlayerInfoList();
				for(int i = aReadyOkInfo.Length - 1; i >= 0; --i)
				{
					if(ScrapDollInputManager.EasyGetPadEnable(aReadyOkInfo[i].m_eGamePadIndex) == true)
					{
						continue;
					}
					//ready-Okか判定.
					if(aReadyOkInfo[i].m_eSeqState == ESEQ_STATE.eREADY_OK)
					{
						eReadyOkPlayerNo = aReadyOkInfo[i].m_ePlayerNo;
						break;
					}
				}
				if(eReadyOkPlayerNo == m_ePlayerNo )
				{
					//被りの場合は許可しない.
					if(m_cParentScreen.IsWarningPlayer(eFirstPlayerNo) == false)
					{
						ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
					}
				}
				//更新しない.
				else
				{
					return false;
				}
			}
		}
		// True lets UpdateUI run this frame's state handling.
		return true;
	}

	/// <summary>
	/// コントローラー接続中アイコン更新.
	/// </summary>
	private void UpdateConnectControllerIcon()
	{
		// Clears all five pairs, then lights one pair at the slot from GetConnectionStyleIndex;
		// m_bConnect picks the connected or the not-connected icon.
		for (int i = 0; i < m_cPlayerData.m_aConnectIcons.Length; ++i)
		{
			m_cPlayerData.m_aConnectIcons[i].enabled = false;
			m_cPlayerData.m_aNotConnectIcons[i].enabled = false;
		}
		int connectionStyleIndex = GetConnectionStyleIndex();
		m_cPlayerData.m_aConnectIcons[connectionStyleIndex].enabled = m_bConnect;
		m_cPlayerData.m_aNotConnectIcons[connectionStyleIndex].enabled = !m_bConnect;
	}

	/// <summary>
	/// 選択時の処理.
	/// </summary>
	/// <returns></returns>
	private bool UpdateSelect()
	{
		// Once the tracked animation has played to its end (normalizedTime at least 1), the arrows
		// are refreshed and the tracking is cleared.
		if(m_cSelectedAnimationState != null)
		{
			if(m_cSelectedAnimationState.normalizedTime >= 1.0f)
			{
				this.UpdateSelectArrow(false);
				m_cSelectedAnimationState = null;
			}
		}

		//上下で切り替え.
		if (ScrapDollInputManager.IsVerticalDown())
		{
			// Down moves the cursor forward with wrap-around. For example, outside rush mode, 2
			// goes to 3 and wraps to 0; in rush mode the cube row is skipped, so 1 goes to 2 and
			// wraps to 0.
			++m_cPlayerData.m_nSelectedIndex;
			SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
			
			if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
			{
				if(m_cPlayerData.m_nSelectedIndex > (int)EBUTTON_SELECT_TYPE.eSKIN)
				{
					m_cPlayerData.m_nSelectedIndex = (int)EBUTTON_SELECT_TYPE.eCHARACTER;
				}
			}
			else
			{
				if (m_cPlayerData.m_nSelectedIndex > (int)EBUTTON_SELECT_TYPE.eGIMMICK_CUBE)
				{
					m_cPlayerData.m_nSelectedIndex = (int)EBUTTON_SELECT_TYPE.eCHARACTER;
				}
			}
			UpdateSelectArrow(false);
		}
		else if (ScrapDollInputManager.IsVerticalUp())
		{
			// Up is the mirror: 0 goes to −1 and wraps to 1 in rush mode, or to 2 in other modes.
			--m_cPlayerData.m_nSelectedIndex;
			SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
			if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
			{
				if(m_cPlayerData.m_nSelectedIndex < (int)EBUTTON_SELECT_TYPE.eCHARACTER)
				{
					m_cPlayerData.m_nSelectedIndex = (int)EBUTTON_SELECT_TYPE.eSKIN;
				}
			}
			else
			{
				if (m_cPlayerData.m_nSelectedIndex < (int)EBUTTON_SELECT_TYPE.eCHARACTER)
				{
					m_cPlayerData.m_nSelectedIndex = (int)EBUTTON_SELECT_TYPE.eGIMMICK_CUBE;
				}
			}
			UpdateSelectArrow(false);
		}
	
		// Only the row under the cursor reacts to left and right this frame.
		switch ((EBUTTON_SELECT_TYPE)m_cPlayerData.m_nSelectedIndex)
		{
			//スキン選択.
			case EBUTTON_SELECT_TYPE.eSKIN:
				this.UpdateButtonSelect(m_cPlayerData.m_cSkinButton, EBUTTON_SELECT_TYPE.eSKIN);
				break;

			//キャラクター選択.
			case EBUTTON_SELECT_TYPE.eCHARACTER:
				this.UpdateButtonSelect(m_cPlayerData.m_cCharacterButton, EBUTTON_SELECT_TYPE.eCHARACTER);
				break;

			//ギミックキューブ選択
			case EBUTTON_SELECT_TYPE.eGIMMICK_CUBE:
				this.UpdateButtonSelect(m_cPlayerData.m_cGimmickCubeButton, EBUTTON_SELECT_TYPE.eGIMMICK_CUBE);
				break;
		}
		//プレイモード切り替え.
		if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
		{
			// In local battle, the change button flips the stored mode between 0 and 1 when the
			// pad is connected, and updates the display only if it differs. With a disconnected
			// pad, only the display is forced to CPU and the stored mode is left alone.
			if (ScrapDollInputManager.IsBattlePrepareChangePlayerButton() == true)
			{
				if (ScrapDollInputManager.EasyGetPadEnable(m_eGamePadIndex) == true)
				{
					int modeIndex = GameParam.GetPlayerParam(m_ePlayerNo).m_nModeIndex;
					modeIndex = (modeIndex == 0 ? 1 : 0);
					GameParam.GetPlayerParam(m_ePlayerNo).m_nModeIndex = modeIndex;
					bool isPlayer = (modeIndex == 0 ? true : false);
					if (m_bPlayer != isPlayer)
					{
						this.SetPlayerMode(isPlayer);
						SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_03);
					}
				}
				else
				{
					if (m_bPlayer)
					{
						this.SetPlayerMode(false);
					}
				}
			}
		}


		//レディーオッケー.
		if(ScrapDollInputManager.IsDecide(false)== true)
		{
			// The parent checks this panel's skin against the others. A clash hides the model,
			// shows the overlay and enters warning. Otherwise the player is joined with its pad
			// and stored character, reported ready to the parent and shown as ready, and true is
			// returned.
			if(m_cParentScreen.IsOverlapPlayerSkin(this) == true)
			{
				m_cWarningOverlapColorPanel.SetActive(true);
				m_cPlayerData.m_cDeactiveBG.enabled = true;
				m_cPlayerData.m_cCharaObj.SetActive(false);
				m_eSeqState = ESEQ_STATE.eWARNING;
			}
			else
			{
				PlayerManager.JoinPlayer(m_ePlayerNo,m_eGamePadIndex);
				PlayerManager.SetPlayerCharacter(m_ePlayerNo, (Chara.EPLAYER_CHARACTER_ID)GameParam.GetPlayerParam(m_ePlayerNo).m_nCharacterID);
				m_cParentScreen.SetReadyOkPlayer(m_ePlayerNo);
				m_cPlayerData.m_cReadyOK.SetActive(true);
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
				m_eSeqState = ESEQ_STATE.eREADY_OK;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 選択状態の矢印を更新.
	/// </summary>
	public void UpdateSelectArrow(bool bReset = false)
	{
		// Each button plays the looping selecting clip only when it is the cursor row and bReset
		// is false; the others get the reset clip.
		this.SetShowButtonArrowIcon(m_cPlayerData.m_cCharacterButton,	m_cPlayerData.m_nSelectedIndex == (int)EBUTTON_SELECT_TYPE.eCHARACTER		&& bReset == false);
		this.SetShowButtonArrowIcon(m_cPlayerData.m_cSkinButton,		m_cPlayerData.m_nSelectedIndex == (int)EBUTTON_SELECT_TYPE.eSKIN			&& bReset == false);
		this.SetShowButtonArrowIcon(m_cPlayerData.m_cGimmickCubeButton,	m_cPlayerData.m_nSelectedIndex == (int)EBUTTON_SELECT_TYPE.eGIMMICK_CUBE	&& bReset == false);
	}

	/// <summary>
	/// 選択状態の矢印を全てリセットアニメーション.
	/// </summary>
	private void AllResetSelectButtonAnimation()
	{
		// Plays the reset clip on all three buttons at once, whatever the cursor row.
		m_cPlayerData.m_cCharacterButton.m_cAnimation.PlayQueued("uianim_battle_prepare_select_reset", QueueMode.PlayNow);
		m_cPlayerData.m_cSkinButton.m_cAnimation.PlayQueued("uianim_battle_prepare_select_reset", QueueMode.PlayNow);
		m_cPlayerData.m_cGimmickCubeButton.m_cAnimation.PlayQueued("uianim_battle_prepare_select_reset", QueueMode.PlayNow);
	}

	/// <summary>
	/// 選択状態の矢印表示を更新.
	/// </summary>
	/// <param name="cData"> ボタンデータ.</param>
	/// <param name="bEnable"> 表示非表示.</param>
	private void SetShowButtonArrowIcon(UISelectButtonData cData, bool bEnable)
	{
		// QueueMode.PlayNow starts the queued clip at once instead of waiting for the current one
		// to finish.
		if (bEnable)
		{
			cData.m_cAnimation.PlayQueued("uianim_battle_prepare_selecting_lp", QueueMode.PlayNow);
		}
		else
		{
			cData.m_cAnimation.PlayQueued("uianim_battle_prepare_select_reset", QueueMode.PlayNow);
		}
	}

	/// <summary>
	/// ボタン選択処理.
	/// </summary>
	private void UpdateButtonSelect(UISelectButtonData cData, EBUTTON_SELECT_TYPE eType)
	{
		//リストの最大数を取得.
		int nArrayNum = cData.m_aDisplayNames.Length;
		// The index wraps within 0 to n−1, where n is the number of display names. For example,
		// with n = 3, left from 0 gives 2 and right from 2 gives 0. With n = 1 the index stays 0
		// and a different sound plays.
		int nSelIndex = cData.m_nSelectedIndex;
		string strDisplay = string.Empty;

		//左に選択.
		if (ScrapDollInputManager.IsHorizontalLeft())
		{
			--nSelIndex;
			if(nArrayNum == 1)
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_01);
			}
			else
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
			}
			if (nSelIndex < 0)
			{
				nSelIndex = (nArrayNum -1);
			}
		}
		//右に選択.
		else if (ScrapDollInputManager.IsHorizontalRight())
		{
			++nSelIndex;
			if (nArrayNum == 1)
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_01);
			}
			else
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
			}
			if (nSelIndex >= nArrayNum)
			{
				nSelIndex = 0;
			}
		}

		//必要な場合のみ更新.
		if (cData.m_nSelectedIndex != nSelIndex)
		{
			// GameParam and the preview change only when the index actually moved; the text and
			// index are refreshed below either way.
			switch (eType)
			{
				//スキン.
				case EBUTTON_SELECT_TYPE.eSKIN:
					// The list and the button names were filled in the same order, so the button
					// index maps straight to the skin ID.
					GameParam.GetPlayerParam(m_ePlayerNo).m_nSkinID = (int)m_lstDisplaySkinList[nSelIndex];
					this.ChangeCharacterSkin(m_lstDisplaySkinList[nSelIndex]);
					break;
				//キャラクター.
				case EBUTTON_SELECT_TYPE.eCHARACTER:
					// Changing character swaps the model and rebuilds the skin list for that
					// character, because the skins on offer depend on the stored character ID.
					GameParam.GetPlayerParam(m_ePlayerNo).m_nCharacterID = (int)m_lstDisplayCharacterList[nSelIndex];
					this.ChangeCharacterModel(m_lstDisplayCharacterList[nSelIndex]);
					//スキン選択リスト更新.
					this.RefleshSkinSelectButton();
					//キャラ変更した際はデフォルトスキンにする.
					Chara.ECHARACTER_SKIN_ID eDefaultSkin = PlayerManager.GetDefaultSkinID(m_ePlayerNo, m_lstDisplayCharacterList[nSelIndex]);
					GameParam.GetPlayerParam(m_ePlayerNo).m_nSkinID = (int)eDefaultSkin;
					this.ChangeCharacterSkin(eDefaultSkin);

					//スキンの表記テキストと、ボタンの指定インデックスを更新する.
					int skinIndex = this.GetSkinIndex((int)eDefaultSkin);
					string skinDisplayName = m_cPlayerData.m_cSkinButton.m_aDisplayNames[skinIndex];
					m_cPlayerData.m_cSkinButton.m_cValueText.text = skinDisplayName;
					m_cPlayerData.m_cSkinButton.m_nSelectedIndex = skinIndex;
					break;
				//ギミックキューブ.
				case EBUTTON_SELECT_TYPE.eGIMMICK_CUBE:
					// In rush mode this returns before the cube is stored, which also skips the
					// text and index update at the end, so the cube row does not move.
					if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
					{
						return;
					}
					GameParam.GetPlayerParam(m_ePlayerNo).m_nGimmickCubeID = (int)m_lstDisplayGimmickCubeList[nSelIndex];
					// The cube's icon, description text and point cost all come from the cube data
					// for the newly selected ID.
					SelroZa.CubeInfo databaseCubeInfo = StageManager.GetCubeData(m_lstDisplayGimmickCubeList[nSelIndex]);
					m_cPlayerData.m_cGimmickCubeIcon.sprite = UIManager.GetIconSprite(databaseCubeInfo.icon);
					m_cPlayerData.m_cGimmickCubeInfo.text = GameTextManager.GetText(databaseCubeInfo.detail);
					m_cPlayerData.m_cGimmickCubePoint.text = databaseCubeInfo.create_used_junk_point.ToString();
					break;
			}
		}

		// Always refreshes the value text and stores the index, even when nothing changed.
		strDisplay = cData.m_aDisplayNames[nSelIndex];
		cData.m_cValueText.text = strDisplay;
		cData.m_nSelectedIndex = nSelIndex;
	}

	/// <summary>
	/// キャラクターのスキン変更.
	/// </summary>
	/// <param name="eSkinID"></param>
	private void ChangeCharacterSkin(Chara.ECHARACTER_SKIN_ID eSkinID)
	{
		// Requires m_cRenderer from ChangeCharacterModel. The level 1 material for the skin is
		// applied, and the background and ready sprites follow the skin info.
		Renderer cRenderer = m_cPlayerData.m_cRenderer;
		cRenderer.sharedMaterial = CharacterSkinManager.GetCharacterSkinMaterial(eSkinID, Chara_Status.ELEVEL.eLEVEL_1);
		SelroZa.CharacterSkinInfo cSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(eSkinID);
		m_cPlayerData.m_cCharaActiveBG.sprite = UIManager.GetIconSprite(cSkinInfo.battleprepare_chara_bg_00);
		m_cPlayerData.m_cReadyOKImage.sprite = UIManager.GetIconSprite(cSkinInfo.battleprepare_chara_readyok);
	}


	/// <summary>
	/// キャラクターのモデルの切り替え.
	/// </summary>
	private void ChangeCharacterModel(Chara.EPLAYER_CHARACTER_ID eID)
	{
		// The previous model is moved back to the parked position rather than deactivated.
		if (m_cPlayerData.m_cCharaObj != null)
		{
            m_cPlayerData.m_cCharaObj.transform.localPosition = GlobalParam.s_vDisablePos3;
        }
        // Character ID 1 maps to slot 0 and ID 2 maps to slot 1.
        m_cPlayerData.m_cCharaObj = m_aCharacterObjects[(int)eID - 1];
        // Sets layer 5 on the model, which is the UI layer in Unity's default layer set, with true
        // as the third argument.
        GameObjectUtil.SetLayer(m_cPlayerData.m_cCharaObj, 5, true);
        // vUp × 0 is the zero vector, so the model sits at CharaRoot's origin at 0.75 scale.
        m_cPlayerData.m_cCharaObj.transform.localPosition = GlobalParam.vUp * 0f;
        m_cPlayerData.m_cCharaObj.transform.localScale = GlobalParam.vOne * 0.75f;

        // The renderer is cached for ChangeCharacterSkin, and the idle animation is restarted on
        // the new model.
        m_cPlayerData.m_cRenderer = m_cPlayerData.m_cCharaObj.GetComponentInChildren<SkinnedMeshRenderer>();
        var acha2 = m_cPlayerData.m_cCharaObj.GetComponentInChildren<Animator>();
        acha2.Play("Scene_Idle");
    }

	private void SetPlayerMode(bool bPlayer, bool bSetup = false)
	{
		// Clip _00 is played for player and _01 for CPU. bSetup sets normalizedTime to 1 so the
		// end pose shows at once without the transition.
		if (bPlayer)
		{
			AnimationState cSelectedAnimationState = m_cPlayerData.m_cPlayerCpuChangeAnimation.PlayQueued("uianim_home_player_cpu_change_00", QueueMode.PlayNow);
			if(bSetup == true)
			{
				cSelectedAnimationState.normalizedTime = 1f;
			}
		}
		else
		{
			AnimationState cSelectedAnimationState = m_cPlayerData.m_cPlayerCpuChangeAnimation.PlayQueued("uianim_home_player_cpu_change_01", QueueMode.PlayNow);
			if (bSetup == true)
			{
				cSelectedAnimationState.normalizedTime = 1f;
			}
		}
		m_bPlayer = bPlayer;
	}

	private void SetConnectMode(bool bConnect, bool bSetup = false)
	{
		// m_bConnect is always stored, but the join panels are touched only in mission and rush
		// modes; in local battle they stay as Open left them.
		m_bConnect = bConnect;
		if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION || 
			GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
		{
			// Disconnected shows the not-connected panel, hides the model and dims the background;
			// connected shows the connected panel.
			if(bConnect == false)
			{
				m_cNotConnectJoinPanel.SetActive(true);
				m_cConnectedJoinPanel.SetActive(false);
				m_cPlayerData.m_cCharaObj.SetActive(false);
				m_cPlayerData.m_cDeactiveBG.enabled = true;
			}
			else
			{
				m_cConnectedJoinPanel.SetActive(true);
				m_cNotConnectJoinPanel.SetActive(false);
			}
			//プレイヤー１は別枠処理.
			if(m_eGamePadIndex == GamepadInput.GamePad.Index.Five && bConnect == true)
			{
				m_cNotConnectJoinPanel.SetActive(false);
				m_cConnectedJoinPanel.SetActive(false);
				m_cPlayerData.m_cCharaObj.SetActive(true);
				m_cPlayerData.m_cDeactiveBG.enabled = false;
			}
		}
	}

	private void RefleshSkinSelectButton()
	{
		// The list is rebuilt from the skin table starting at entry 1. Only skins whose player
		// character info id matches the stored character, and that are unlocked, are kept; entries
		// with no character info are skipped.
		Chara.EPLAYER_CHARACTER_ID eCharacterID = (Chara.EPLAYER_CHARACTER_ID)GameParam.GetPlayerParam(m_ePlayerNo).m_nCharacterID;	
		m_lstDisplaySkinList.Clear();
		List<string> strSelectButtonDispNames = new List<string>();
		for (int i = 1; i < DatabaseManager.s_cCharacterSkin.data.Length; ++i)
		{
			SelroZa.PlayerCharacterInfo playerCharaInfo = PlayerManager.GetPlayerCharacterInfo((int)DatabaseManager.s_cCharacterSkin.data[i].player);
			if (playerCharaInfo != null)
			{
				if(playerCharaInfo.id != (int)eCharacterID)
				{
					continue;
				}
			}
			else
			{
				continue;
			}
			Chara.ECHARACTER_SKIN_ID eCharacterSkinID = (Chara.ECHARACTER_SKIN_ID)DatabaseManager.s_cCharacterSkin.data[i].id;
			if (GameParamUtil.IsUnlockSkin(eCharacterSkinID) == true)
			{
				string strSkinName = GameTextManager.GetText(DatabaseManager.s_cCharacterSkin.data[i].name);
				// Names and IDs are added together so that button index i matches
				// m_lstDisplaySkinList[i].
				strSelectButtonDispNames.Add(strSkinName);
				m_lstDisplaySkinList.Add(eCharacterSkinID);
			}
		}
		UIUtility.SetButtonSelectDisplayNames(m_cPlayerData.m_cSkinButton, strSelectButtonDispNames.ToArray());
	}

	/// <summary>
	/// シーケンス開始処理.
	/// </summary>
	public void Open()
	{
		// The lists are rebuilt on every Open, so newly unlocked cubes, characters and skins show
		// up.
		PlayerManager.ResetJoinPlayer(m_ePlayerNo);
		//表示内容の登録.
			//アイテム.
		m_lstDisplayGimmickCubeList.Clear();
		List<string> strSelectButtonDispNames = new List<string>();
		// Cubes come from GIMMICK_CUBE_TABLE in table order and are kept only if IsUnlockCube with
		// a second argument of 1 returns true.
		for (int i = 0; i < GameDefine.GIMMICK_CUBE_TABLE.Length; ++i)
		{
			Stage.ECUBE_ID eCubeID = GameDefine.GIMMICK_CUBE_TABLE[i];
			if (GameParamUtil.IsUnlockCube(eCubeID, 1) == true)
			{
				SelroZa.CubeInfo databaseCubeInfo = StageManager.GetCubeData(eCubeID);
				strSelectButtonDispNames.Add(GameTextManager.GetText(databaseCubeInfo.name));
				m_lstDisplayGimmickCubeList.Add(eCubeID);
			}
		}
		UIUtility.SetButtonSelectDisplayNames(m_cPlayerData.m_cGimmickCubeButton, strSelectButtonDispNames.ToArray());

			//キャラクター.
		m_lstDisplayCharacterList.Clear();
		List<string> strSelectButtonDispNames2 = new List<string>();
		// The character table is read from entry 1, the same as the skin table.
		for(int i = 1; i < DatabaseManager.s_cPlayerCharacter.data.Length; ++i)
		{
			Chara.EPLAYER_CHARACTER_ID eCharacterID = (Chara.EPLAYER_CHARACTER_ID)DatabaseManager.s_cPlayerCharacter.data[i].id;
			if(GameParamUtil.IsUnlockCharacter(eCharacterID) == true)
			{
				strSelectButtonDispNames2.Add(GameTextManager.GetText(DatabaseManager.s_cPlayerCharacter.data[i].name));
				m_lstDisplayCharacterList.Add(eCharacterID);
			}
		}
		UIUtility.SetButtonSelectDisplayNames(m_cPlayerData.m_cCharacterButton, strSelectButtonDispNames2.ToArray());

			//スキン.
		this.RefleshSkinSelectButton();

		//開いた瞬間でも切り替わっているようにする.
		PlayerGameParam rPlayerParam = GameParam.GetPlayerParam(m_ePlayerNo);
		//ラッシュの場合はプレイヤー強制追加.
		if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE && m_ePlayerNo == ECHARACTER_NO.eNO_1 )
		{
			// In rush mode, player 1's cube is forced to the first table entry.
			rPlayerParam.m_nGimmickCubeID = (int)GameDefine.GIMMICK_CUBE_TABLE[0];
		}

		// The saved IDs are turned into list positions, and any ID not found falls back to 0.
		m_cPlayerData.m_cSkinButton.m_nSelectedIndex = this.GetSkinIndex(rPlayerParam.m_nSkinID);
		m_cPlayerData.m_cCharacterButton.m_nSelectedIndex = this.GetCharacterIndex(rPlayerParam.m_nCharacterID);
		m_cPlayerData.m_cGimmickCubeButton.m_nSelectedIndex = this.GetGimmickCubeIndex(rPlayerParam.m_nGimmickCubeID);

		// The model is applied before the skin because ChangeCharacterSkin writes into the
		// renderer of the current model. The skin list was already built for the stored character
		// just above.
		int nSelectIndex = m_cPlayerData.m_cCharacterButton.m_nSelectedIndex;
		string strDisplay = m_cPlayerData.m_cCharacterButton.m_aDisplayNames[nSelectIndex];
		m_cPlayerData.m_cCharacterButton.m_cValueText.text = strDisplay;
		this.ChangeCharacterModel(m_lstDisplayCharacterList[nSelectIndex]);
		nSelectIndex = m_cPlayerData.m_cSkinButton.m_nSelectedIndex;
		strDisplay = m_cPlayerData.m_cSkinButton.m_aDisplayNames[nSelectIndex];
		m_cPlayerData.m_cSkinButton.m_cValueText.text = strDisplay;
		this.ChangeCharacterSkin(m_lstDisplaySkinList[nSelectIndex]);
		nSelectIndex = m_cPlayerData.m_cGimmickCubeButton.m_nSelectedIndex;
		strDisplay = m_cPlayerData.m_cGimmickCubeButton.m_aDisplayNames[nSelectIndex];
		m_cPlayerData.m_cGimmickCubeButton.m_cValueText.text = strDisplay;
		// The cube's icon and text are read from the stored cube ID, not from the list entry at
		// the button index.
		SelroZa.CubeInfo cCubeData = StageManager.GetCubeData((Stage.ECUBE_ID)rPlayerParam.m_nGimmickCubeID);
		m_cPlayerData.m_cGimmickCubeIcon.sprite = UIManager.GetIconSprite(cCubeData.icon);
		m_cPlayerData.m_cGimmickCubeInfo.text = GameTextManager.GetText(cCubeData.detail);
		m_cPlayerData.m_cGimmickCubePoint.text = cCubeData.create_used_junk_point.ToString();
		
		//表示更新.
		m_bConnect = false;
		// m_bConnect is cleared first, so SetConnectMode starts from disconnected and then stores
		// the real pad state.
		bool bConnectController = ScrapDollInputManager.EasyGetPadEnable(m_eGamePadIndex);
		this.SetConnectMode(bConnectController, true);

		// In mission and rush modes, the player/CPU label is hidden unless pad Five is connected,
		// in which case it is shown snapped to player. In local battle, the label is always shown
		// as player or CPU by pad state, and both join panels are hidden.
		if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
		{
			m_cPlayerData.m_cPlayerCpuTrans.gameObject.SetActive(false);
			if(m_eGamePadIndex == GamepadInput.GamePad.Index.Five && bConnectController == true)
			{
				m_cPlayerData.m_cPlayerCpuTrans.gameObject.SetActive(true);
				this.SetPlayerMode(true, true);
			}
		}
		else if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
		{
			this.SetPlayerMode(bConnectController, true);
			m_cConnectedJoinPanel.SetActive(false);
			m_cNotConnectJoinPanel.SetActive(false);
			m_cPlayerData.m_cPlayerCpuTrans.gameObject.SetActive(true);
		}
		else if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
		{
			m_cPlayerData.m_cPlayerCpuTrans.gameObject.SetActive(false);
			if(m_eGamePadIndex == GamepadInput.GamePad.Index.Five && bConnectController == true)
			{
				m_cPlayerData.m_cPlayerCpuTrans.gameObject.SetActive(true);
				this.SetPlayerMode(true, true);
			}
		}
		//プレイヤー数を更新.
		GameParam.GetPlayerParam(m_ePlayerNo).m_nModeIndex = m_bConnect ? 0:1;

		// A fresh Open never starts in ready or warning, so both markers are hidden here.
		m_cPlayerData.m_cReadyOK.SetActive(false);

		//重複エラーの色を表します.
		m_cWarningOverlapColorPanel.SetActive(false);

		// If either join panel is active, the panel waits in join with the model hidden and the
		// background dimmed; otherwise it goes straight to select.
		if(m_cConnectedJoinPanel.activeInHierarchy == true || m_cNotConnectJoinPanel.activeInHierarchy == true )
		{
			m_cPlayerData.m_cDeactiveBG.enabled = true;
			m_cPlayerData.m_cCharaObj.SetActive(false);
			m_eSeqState = ESEQ_STATE.eJOIN;
		}
		else
		{
			m_cPlayerData.m_cDeactiveBG.enabled = false;
			m_cPlayerData.m_cCharaObj.SetActive(true);
			m_eSeqState = ESEQ_STATE.eSELECT;
		}
		var acha = m_cPlayerData.m_cCharaObj.GetComponentInChildren<Animator>();
		// Passing layer 0 and time 0 restarts the idle animation from its first frame.
		acha.Play("Scene_Idle",0,0);
		if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE)
		{
			// In rush mode, panels other than player 1 are parked in eNONE with the model and all
			// icons hidden, so UpdateUI does nothing for them.
			if(m_ePlayerNo != ECHARACTER_NO.eNO_1)
			{
				m_cPlayerData.m_cCharaObj.SetActive(false);
				m_eSeqState = ESEQ_STATE.eNONE;
				for(int i = 0; i < m_cPlayerData.m_aConnectIcons.Length; ++i)
				{
					m_cPlayerData.m_aConnectIcons[i].enabled = false;
					m_cPlayerData.m_aNotConnectIcons[i].enabled = false;
				}
			}
			else
			{
				// In rush mode, player 1's cube is fixed, so its left and right arrows are hidden;
				// other modes show them.
				m_cPlayerData.m_cGimmickCubeButton.m_cLeftImage.enabled = false;
				m_cPlayerData.m_cGimmickCubeButton.m_cRightImage.enabled = false;
				UpdateConnectControllerIcon();
			}
		}
		else
		{
			m_cPlayerData.m_cGimmickCubeButton.m_cLeftImage.enabled = true;
			m_cPlayerData.m_cGimmickCubeButton.m_cRightImage.enabled = true;
			UpdateConnectControllerIcon();
		}
	}

	/// <summary>
	/// シーケンス終了処理.
	/// </summary>
	public void Close()
	{
		// Only the cube icon sprite is cleared; the models and lists stay as they are for the next
		// Open.
		m_cPlayerData.m_cGimmickCubeIcon.sprite = null;
	}

	/// <summary>
	/// レディオオッケーか.
	/// </summary>
	/// <returns></returns>
	public bool IsReadyOk()
	{
		return m_eSeqState == ESEQ_STATE.eREADY_OK;
	}

	/// <summary>
	/// 接続しているか.
	/// </summary>
	/// <returns></returns>
	public bool IsConnected()
	{
		return m_bConnect;
	}

	/// <summary>
	/// ReadyOk.
	/// 親が直接呼び出しはしない.
	/// </summary>
	public void CancelReadyOk()
	{
		// Clears the join, returns to select and hides the ready marker. The parent is not told
		// here, because both callers notify it themselves.
		PlayerManager.ResetJoinPlayer(m_ePlayerNo);
		m_eSeqState = ESEQ_STATE.eSELECT;
		m_cPlayerData.m_cReadyOK.SetActive(false);
	}

	/// <summary>
	/// プレイヤー番号を取得する.
	/// </summary>
	/// <returns></returns>
	public ECHARACTER_NO GetPlayerNo()
	{
		return m_ePlayerNo;
	}

	/// <summary>
	/// コントローラー接続完了しているが、被って保留になっているか.
	/// </summary>
	/// <returns></returns>
	public bool IsWarningState()
	{
		return m_eSeqState == ESEQ_STATE.eWARNING;
	}

	/// <summary>
	/// 選択しているスキンのIDを取得する.
	/// </summary>
	/// <returns></returns>
	public Chara.ECHARACTER_SKIN_ID GetSelectedSkinID()
	{
		// Valid only after Open, since both the list and the skin button's index come from it.
		return m_lstDisplaySkinList[m_cPlayerData.m_cSkinButton.m_nSelectedIndex];
	}

	/// <summary>
	/// コントローラー接続完了前か
	/// </summary>
	/// <returns></returns>
	public bool IsWaitJoin()
	{
		return m_eSeqState == ESEQ_STATE.eJOIN;
	}

	/// <summary>
	/// 操作状態に関わらずないか.
	/// </summary>
	/// <returns></returns>
	public bool IsNotPlaying()
	{
		return m_eSeqState == ESEQ_STATE.eNONE;
	}

	private int GetSkinIndex(int nID)
	{
		// A linear search that returns the first matching position, or 0 when the ID is absent or
		// the list is empty; GetCharacterIndex and GetGimmickCubeIndex work the same way on their
		// own lists.
		for(int i = 0; i < m_lstDisplaySkinList.Count; ++i)
		{
			if((int)m_lstDisplaySkinList[i] == nID)
			{
				return i;
			}
		}
		return 0;
	}
	
	private int GetCharacterIndex(int nID)
	{
		for (int i = 0; i < m_lstDisplayCharacterList.Count; ++i)
		{
			if ((int)m_lstDisplayCharacterList[i] == nID)
			{
				return i;
			}
		}
		return 0;
	}

	private int GetGimmickCubeIndex(int nID)
	{
		for (int i = 0; i < m_lstDisplayGimmickCubeList.Count; ++i)
		{
			if ((int)m_lstDisplayGimmickCubeList[i] == nID)
			{
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// コントローラーの接続中アイコンを非表示にする.
	/// </summary>
	public void HiddenControllerIcon()
	{
		// Hides all ten icons; the next UpdateConnectControllerIcon call lights one pair again.
		for(int i = 0; i < m_cPlayerData.m_aConnectIcons.Length; ++i)
		{
			m_cPlayerData.m_aConnectIcons[i].enabled = false;
			m_cPlayerData.m_aNotConnectIcons[i].enabled = false;
		}
	}

	private int GetConnectionStyleIndex()
	{		
		// Maps the operator slot to an icon slot: Index.Five gives slot 3, and any other value
		// gives slot 4.
		switch(ScrapDollInputManager.GetGamePadOperatorIdListIndex(m_eGamePadIndex))
		{
			case GamepadInput.GamePad.Index.Five:
				return 3;
			default:
				return 4;
		}
	}
}
