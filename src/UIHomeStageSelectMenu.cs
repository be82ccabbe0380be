/*
 * Drives the home-screen stage selection: a row of tabs for stage packs, a horizontally scrolling
 * carousel of stage cards, and a yes/no confirmation that starts the battle. Start builds the tab
 * and card slot data from child objects once, and Open rebuilds the carousel for the current pack
 * and replays any stored selection. Each frame UpdateUI either polls the confirm dialog or, while
 * this part has focus, reads every gamepad in UpdateSelect, which changes tabs (ChangeTab), moves
 * the selection (RefleshStageMenu) and eases the cards toward their targets (UpdateStageMenuMove).
 * SetupStageMenu must run before RefleshStageMenu for a pack, because it assigns each card slot
 * the index that RefleshStageMenu maps onto the pack's stage list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SelroZa;

public class UIHomeStageSelectMenu : UIPartsBase
{
	/// <summary>
	/// UI handles for one pack tab; Active and Deactive are toggled as a pair and Lock shows while
	/// the pack is locked.
	/// </summary>
	private class TabData
	{
		public Transform m_cTrans;
		public Image m_cActive;
		public Image m_cDeactive;
		public Image m_cLock;
	}

	/// <summary>
	/// One reusable card slot in the carousel; the slot keeps its place in the list while its
	/// target position moves, and its content is reloaded from the pack list on every refresh.
	/// </summary>
	private class StageData
	{
		public Transform m_cTrans;
		public Image m_cStage;
        public Image m_cFilter;
		public Image m_cSelected;
		public int m_nIndex;	//	ステージリスト上のどこにいるか
		public Image[] m_aDifficultyList = new Image[3];

		/// <summary>
		/// -1 means no animation is playing on this card; UpdateStageMenuMove releases the handle
		/// once its animation stops.
		/// </summary>
		public int m_nAnimHandle = -1;
		/// <summary>
		/// Target local position that UpdateStageMenuMove eases the card toward; RefleshStageMenu
		/// changes it, and sometimes snaps the card straight to it.
		/// </summary>
		public Vector3 m_vMovePosition = GlobalParam.vZero;
	}


	/// <summary>
	/// eSELECT takes pad input for tabs and cards; eCONFIRM_DIALOG only polls the yes/no dialog
	/// until a button is pressed.
	/// </summary>
	private enum EUPDATE_STATE
	{
		eSELECT = 0,
		eCONFIRM_DIALOG,
	}

	private enum EMOVE_DIR
	{
		eNONE = 0,
		eLEFT,
		eRIGHT
	}

	//	定数
	private const float STAGE_SELECTED_POSY = 50f;
	private const float STAGE_DISABLE_POSY = 150f;
	/// <summary>
	/// Horizontal spacing between neighbouring cards, also used for the wrap distance when cards
	/// leave either edge.
	/// </summary>
	private const float STAGE_POSX_OFFSET = 650f;

	//	インスペクタ
	[SerializeField] private Transform m_cTabTrans = null;
	[SerializeField] private Transform m_cMenuTrans = null;
	[SerializeField] private Transform m_cStageMenuTrans = null;
	[SerializeField] private Image m_cBackground = null;
	[SerializeField] private Sprite[] m_aBackgroundSpriteList = null;
	[SerializeField] private float m_fScrollSpeed = 10f;
	[SerializeField] private GameObject[] m_aDengekiOnlineHiddenObjects = null;

	//	UI
	private TabData[] m_aTabList = new TabData[(int)Stage.ESTAGE_PACK_ID.eID_MAX - 1];
	/// <summary>
	/// Fixed pool of 20 card slots; SetupStageMenu uses twice the pack's stage count, so a pack
	/// with more than 10 stages would index past this array.
	/// </summary>
	private StageData[] m_aStageData = new StageData[20];

	//	リソース
	private UtilSequence<EUPDATE_STATE> m_eUpdateState = new UtilSequence<EUPDATE_STATE>();

	private Text m_cStageName = null;
	private Text m_cStageHelpText = null;

	//	現在選択中の登録リストにおける、IDにあたる部分
	private Stage.ESTAGE_PACK_ID m_eSelectedStagePackID = Stage.ESTAGE_PACK_ID.eID_SIMPLE;

	//	現在選択中のインデックス
	private int m_nSelectedStageIndex = 0;

	//	現在選択中のステージID
	private Stage.ESTAGE_ID m_nSelectedStageID = Stage.ESTAGE_ID.eID_NULL;

	//	現在選択中の登録リストにある、ステージの個数
	private int m_nSelectedStagePackStageCount = 0;


	/// <summary>
	/// 起動
	/// </summary>
	private void Start()
	{
		//	データ作成
		for (int i = 0; i < m_aTabList.Length; i++)
		{
			TabData cData = new TabData();

			// Tab i is looked up as Obj_Tab00, Obj_Tab01 and so on, and tab i stands for pack
			// value i + 1 everywhere else in this class.
			cData.m_cTrans = UIUtility.GetComponent<Transform>(m_cTabTrans, "Obj_Tab" + i.ToString("00"));
			cData.m_cActive = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_Active");
			cData.m_cDeactive = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_Deactive");
			cData.m_cLock = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_lock");
			
			m_aTabList[i] = cData;
		}

		m_cStageName = UIUtility.GetComponent<Text>(m_cMenuTrans, "Text_StageName");
		m_cStageHelpText = UIUtility.GetComponent<Text>(m_cMenuTrans, "Text_StageHelp");

		Transform cStageOriginTrans = UIUtility.GetComponent<Transform>(m_cStageMenuTrans, "Obj_Stage00");

		// Slot 0 reuses the card already in the scene, and every other slot is a clone of it under
		// the same parent, so all slots share the same child image names.
		for (int i = 0; i < m_aStageData.Length; i++)
		{
			StageData cData = new StageData();

			if (i == 0)
			{
				cData.m_cTrans = cStageOriginTrans;
			}
			else
			{
                GameObject newObj = GameObject.Instantiate(cStageOriginTrans.gameObject, m_cStageMenuTrans);
                newObj.name = "Obj_Stage" + i.ToString("00");
				cData.m_cTrans = newObj.transform;
			}

			cData.m_cStage = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_Stage");
			cData.m_cSelected = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_Selected");
            cData.m_cFilter = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_Filter");

			cData.m_aDifficultyList[0] = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_Difficulty_00");
			cData.m_aDifficultyList[1] = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_Difficulty_01");
			cData.m_aDifficultyList[2] = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_Difficulty_02");

			m_aStageData[i] = cData;
		}

		// The part is registered and then hidden until Open is called.
		RegisterUI(UI.EUI_PARTS_ID.eHOME_STAGE_SELECT, true);
		SetActive(false);
        
	}

	/// <summary>
	/// 各フレームで更新するメソッド。UI描画中のみ
	/// </summary>
	/// <param name="bChange">The b change.</param>
	protected override void UpdateOpenUI(bool bChange)
	{
		//	遷移時アニメ
		if (bChange)
		{
			// The two arrow loop animations start only on the frame the open transition changes.
			PlayAnimation("uianim_home_stageselect_arrow_l_lp");
			PlayAnimation("uianim_home_stageselect_arrow_r_lp");
		}
	}

	/// <summary>
	/// 各フレームで更新するメソッド。RegisterUIを行っていないUIでも、AddControlIDを行っていればこちらが呼ばれる。
	/// </summary>
	protected override void UpdateUI()
	{
		// The dialog is polled before the focus check, because the open dialog can hold focus
		// while this menu still waits for its answer.
		if (m_eUpdateState.GetSequence() == EUPDATE_STATE.eCONFIRM_DIALOG)
		{
			UpdateConfirmDialog();
			return;
		}

		//	自分がフォーカスされていない場合は入力もさせない
		if (UIScreenManager.GetFocusParts() != GetPartsID())
		{
			return;
		}

		if (m_eUpdateState.GetSequence() == EUPDATE_STATE.eSELECT)
		{
			UpdateSelect();
		}
	}

	/// <summary>
	/// 各フレームで更新するメソッド。UI描画中のみ
	/// </summary>
	/// <param name="bChange">The b change.</param>
	protected override void UpdateCloseUI(bool bChange)
	{
		//	遷移終了時
		if (bChange)
		{
			SetActive(false);
		}
	}

	/// <summary>
	/// ステージセレクトメニュー更新
	/// </summary>
	private void UpdateSelect()
	{
		// Each pad is made the active input source in turn, so any connected controller can drive
		// the menu, and two pads pressing in the same frame each apply their move.
		for (GamepadInput.GamePad.Index ePlayerIndex = GamepadInput.GamePad.Index.Min; ePlayerIndex < GamepadInput.GamePad.Index.Max; ePlayerIndex++)
		{
			ScrapDollInputManager.SetGamePadOperatorIndex(ePlayerIndex);

			if (ScrapDollInputManager.IsRightButtonPush())
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_04);
				ChangeTab(EMOVE_DIR.eRIGHT);
			}
			else if (ScrapDollInputManager.IsLeftButtonPush())
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_04);
				ChangeTab(EMOVE_DIR.eLEFT);
			}

			// The stage index wraps at both ends: with 4 stages, right from index 3 gives 0 and
			// left from 0 gives 3.
			if (ScrapDollInputManager.IsHorizontalRight())
			{
				m_nSelectedStageIndex++;
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);

				if (m_nSelectedStageIndex >= m_nSelectedStagePackStageCount)
				{
					m_nSelectedStageIndex = 0;
				}

				RefleshStageMenu(EMOVE_DIR.eRIGHT);
			}
			else if (ScrapDollInputManager.IsHorizontalLeft())
			{
				m_nSelectedStageIndex--;
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);

				if (m_nSelectedStageIndex < 0)
				{
					m_nSelectedStageIndex = m_nSelectedStagePackStageCount - 1;
				}

				RefleshStageMenu(EMOVE_DIR.eLEFT);
			}

			//	ランダムボタン処理
			if (ScrapDollInputManager.IsStageSelectRandomButton())
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
				StageManager.LotteryStage();

				// Input is reset to the first pad before leaving the scene; returning here also
				// skips the card easing for this frame.
				ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
				SceneHome.ChangeBattleScene();
				return;
			}
			else if (ScrapDollInputManager.IsDecide(false))
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);

				ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
				// Break rather than return, so the cards still ease this frame and the later pads
				// are not read once a decision is made.
				m_eUpdateState.ChangeSequence(EUPDATE_STATE.eCONFIRM_DIALOG);
				break;
			}
			else if (ScrapDollInputManager.IsCancel())
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);

				ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
				SceneHome.BackScene(true);
				break;
			}
		}

		// Runs after all pads are read so the targets set by this frame's moves are used at once.
		UpdateStageMenuMove();
	}

    /// <summary>
    /// 各ステージメニューのUD用座標計算
    /// </summary>
    private void UpdateStageMenuMove()
	{
		for (int i = 0; i < m_aStageData.Length; i++)
		{
			if (m_aStageData[i].m_nIndex < 0)
			{
				continue;
			}

            //  指定位置に移動
			Vector3 vPos = m_aStageData[i].m_cTrans.localPosition;

			// Lerp with a fraction per frame gives an ease-out: at 60 fps and speed 10 each frame
			// closes about 1/6 of the remaining gap.
			m_aStageData[i].m_cTrans.localPosition = Vector3.Lerp(vPos, m_aStageData[i].m_vMovePosition, GlobalParam.s_DeltaTime * m_fScrollSpeed);

			// Animation handles are freed only after they stop, so a card never keeps a handle to
			// a finished animation.
			if (m_aStageData[i].m_nAnimHandle >= 0 && IsStopAnimation(m_aStageData[i].m_nAnimHandle))
			{
				StopAnimation(ref m_aStageData[i].m_nAnimHandle);
			}
		}
	}

	/// <summary>
	/// 決定確認ダイアログ更新
	/// </summary>
	private void UpdateConfirmDialog()
	{
		// The dialog is opened only on the first frame of this state; the init flag stops it from
		// reopening each frame.
		if (!m_eUpdateState.GetSequenceInit())
		{
			string cTitle = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_STAGE_SELECT_CONFIRM_TITLE);
			string cText = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_STAGE_SELECT_CONFIRM_INFO);

			UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_YESNO, ref cTitle, ref cText, true);
			UIUtility.SetDialogButtonText(EDIALOGTYPE.eDIALOG_YESNO,
				new string[] { GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_STAGE_SELECT_CONFIRM_YES),
							 GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_STAGE_SELECT_CONFIRM_NO),
				}
			);

			m_eUpdateState.SetSequenceInit(true);
		}

		//	ダイアログの結果へ処理移動
		switch (UIUtility.GetPushDialogType())
		{
			// Yes copies the selected entry's AI hash, NPC mode and NPC numbers into AIManager
			// statics, then fixes the pack and stage and switches to battle.
			case EDIALOGPUSHTYPE.ePUSH_YES:
			{
				// The same battle mode rule as SetupStageMenu and RefleshStageMenu, so
				// m_nSelectedStageIndex points into the same list the cards were built from.
				StageManager.ESTAGE_BATTLE_MODE battle_mode = StageManager.ESTAGE_BATTLE_MODE.ePOINT_SURVIVAL;

				if (GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
				{
					battle_mode = StageManager.ESTAGE_BATTLE_MODE.eJUNK_STEAL;
				}

				List<StageSelectInfo> packStageList = StageManager.GetPackStageList(m_eSelectedStagePackID, battle_mode);
				long currentUsedAIHash = packStageList[m_nSelectedStageIndex].chara_ai;
				int currentNPC_Mode = packStageList[m_nSelectedStageIndex].npc_mode;
				long[] npcNumbers = packStageList[m_nSelectedStageIndex].npc_number;

				AIManager.s_nCurrentNPC_Mode = currentNPC_Mode;
				AIManager.s_nCurrentUsedAIHash = currentUsedAIHash;
				AIManager.s_aNPC_Numbers = npcNumbers;


				StageManager.SelectStageSelect(m_eSelectedStagePackID);
				StageManager.SetStage(m_nSelectedStageID);

				SceneHome.ChangeBattleScene();
			}
				break;
			case EDIALOGPUSHTYPE.ePUSH_NO: break;
			case EDIALOGPUSHTYPE.ePUSH_BACK:
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
				UIUtility.CloseDialog();
			}
			break;
			// No button yet: stay in the dialog state and poll again next frame.
			default:
				return;
		}

		// Reached after Yes, No or Back, which returns input handling to card selection.
		m_eUpdateState.ChangeSequence(EUPDATE_STATE.eSELECT);
	}

	/// <summary>
	/// タブ変更
	/// </summary>
	/// <param name="eDir">The move direction.</param>
	private void ChangeTab(EMOVE_DIR eDir)
	{
		bool bChange = false;
		// Index of the tab being left, saved before m_eSelectedStagePackID may change.
		int nTabIndex = (int)m_eSelectedStagePackID - 1;

		if (eDir == EMOVE_DIR.eLEFT)
		{
			Stage.ESTAGE_PACK_ID eDecl = Stage.ESTAGE_PACK_ID.eID_NULL;

			// Left starts one pack below, or at eID_DANGER when on eID_SIMPLE, then scans down to
			// eID_SIMPLE for the first unlocked pack; if none is unlocked nothing changes.
			if (m_eSelectedStagePackID == Stage.ESTAGE_PACK_ID.eID_SIMPLE)
			{
				eDecl = Stage.ESTAGE_PACK_ID.eID_DANGER;
			}
			else
			{
				eDecl = m_eSelectedStagePackID - 1;
			}

			for (Stage.ESTAGE_PACK_ID ePackID = eDecl; ePackID >= Stage.ESTAGE_PACK_ID.eID_SIMPLE; ePackID--)
			{
				bool bUnlock = GameParamUtil.IsUnlockStagePack(ePackID);

				if (bUnlock)
				{
					m_eSelectedStagePackID = ePackID;
					bChange = true;

					break;
				}
			}
		}
		else if (eDir == EMOVE_DIR.eRIGHT)
		{
			Stage.ESTAGE_PACK_ID eIncl = Stage.ESTAGE_PACK_ID.eID_NULL;

			if (m_eSelectedStagePackID == Stage.ESTAGE_PACK_ID.eID_DANGER)
			{
				eIncl = Stage.ESTAGE_PACK_ID.eID_SIMPLE;
			}
			else
			{
				eIncl = m_eSelectedStagePackID + 1;
			}

			// Right starts one pack above, or at eID_SIMPLE when on eID_DANGER, and scans up to
			// the last pack for the first unlocked one.
			for (Stage.ESTAGE_PACK_ID ePackID = eIncl; ePackID < Stage.ESTAGE_PACK_ID.eID_MAX; ePackID++)
			{
				var isUnlock = GameParamUtil.IsUnlockStagePack(ePackID);

				if (isUnlock)
				{
					m_eSelectedStagePackID = ePackID;
					bChange = true;

					break;
				}
			}

			// If no later pack is unlocked, right wraps to eID_SIMPLE; the scan does not check
			// eID_SIMPLE's lock state for this step.
			if (!bChange)
			{
				if (m_eSelectedStagePackID != Stage.ESTAGE_PACK_ID.eID_SIMPLE)
				{
					m_eSelectedStagePackID = Stage.ESTAGE_PACK_ID.eID_SIMPLE;
					bChange = true;
				}
			}
		}

		if (bChange)
		{
			// Tabs are switched by toggling the old tab's images off and the new one's on, and the
			// background sprite list is indexed the same way as the tabs.
			m_aTabList[nTabIndex].m_cActive.enabled = false;
			m_aTabList[nTabIndex].m_cDeactive.enabled = true;

			nTabIndex = (int)m_eSelectedStagePackID - 1;

			m_aTabList[nTabIndex].m_cActive.enabled = true;
			m_aTabList[nTabIndex].m_cDeactive.enabled = false;

			m_cBackground.sprite = m_aBackgroundSpriteList[nTabIndex];

			// A new pack always starts at its first stage, and the carousel is rebuilt and snapped
			// with no slide.
			m_nSelectedStageIndex = 0;

            SetupStageMenu();
			RefleshStageMenu(EMOVE_DIR.eNONE, true);
		}
	}

	/// <summary>
	/// ステージメニューのセットアップ
	/// </summary>
	private void SetupStageMenu()
	{
		// Every slot is parked off screen first, so slots the new pack does not use stay hidden
		// with index -1 and UpdateStageMenuMove skips them.
		for (int i = 0; i < m_aStageData.Length; i++)
		{
			StopAnimation(ref m_aStageData[i].m_nAnimHandle);

			m_aStageData[i].m_cTrans.localPosition = GlobalParam.s_vDisablePos3;
			m_aStageData[i].m_cTrans.localScale = GlobalParam.vOne * 0.5f;
			m_aStageData[i].m_vMovePosition = GlobalParam.s_vDisablePos3;
			m_aStageData[i].m_nIndex = -1;

			m_aStageData[i].m_cSelected.enabled = false;
		}

		StageManager.ESTAGE_BATTLE_MODE battle_mode = StageManager.ESTAGE_BATTLE_MODE.ePOINT_SURVIVAL;

		if (GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
		{
			battle_mode = StageManager.ESTAGE_BATTLE_MODE.eJUNK_STEAL;
        }

        List<StageSelectInfo> packStageList = StageManager.GetPackStageList(m_eSelectedStagePackID, battle_mode);

		//	演出の都合でgameobjecctをジャンク x 2数 作成しておく
		int nDataNum = packStageList.Count * 2;
		
		// Slots 0 to 2n-1 are laid out to the right at x = 650 * i; with 3 stages that gives x =
		// 0, 650, 1300, 1950, 2600, 3250.
		for (int i = 0; i < nDataNum; i++)
		{
			m_aStageData[i].m_nIndex = i;

			m_aStageData[i].m_cTrans.localPosition = new Vector3(STAGE_POSX_OFFSET * i, STAGE_DISABLE_POSY, 0f);
			m_aStageData[i].m_cTrans.localScale = GlobalParam.vOne * 0.5f;
			m_aStageData[i].m_vMovePosition = m_aStageData[i].m_cTrans.localPosition;
			m_aStageData[i].m_cSelected.enabled = false;
		}

		//	左端の部分にも作成しておこう
		for (int i = 1; i < nDataNum / 2; i++)
		{
			// The last n-1 slots are moved to the left so the row reaches both sides: with 3
			// stages slot 5 goes to -650 and slot 4 to -1300, showing stages 2 and 1 left of stage
			// 0 at x = 0.
			m_aStageData[nDataNum - i].m_cTrans.localPosition = new Vector3(-650f * i, STAGE_DISABLE_POSY, 0f);
			m_aStageData[nDataNum - i].m_vMovePosition = m_aStageData[nDataNum - i].m_cTrans.localPosition;
		}
    }

    /// <summary>
    /// ステージメニューを更新する
    /// </summary>
    /// <param name="eDir"></param>
    /// <param name="bSetup"></param>
    private void RefleshStageMenu(EMOVE_DIR eDir = EMOVE_DIR.eNONE, bool bSetup = false)
	{
		// The pack list must be fetched with the same battle mode as in SetupStageMenu so that
		// slot indices map onto the same entries.
		StageManager.ESTAGE_BATTLE_MODE battle_mode = StageManager.ESTAGE_BATTLE_MODE.ePOINT_SURVIVAL;

		if (GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
		{
			battle_mode = StageManager.ESTAGE_BATTLE_MODE.eJUNK_STEAL;
		}

		StageInfo stageInfo = null;
		StageSelectInfo selectInfo = null;

		List<StageSelectInfo> packStageList = StageManager.GetPackStageList(m_eSelectedStagePackID, battle_mode);

		int nListMax = packStageList.Count * 2;
		
		// A card that was selected before this refresh plays the deselect animation before its
		// selected flag is recomputed.
		for (int i = 0; i < nListMax; i++)
		{
			//	選択が外れた時はアニメを再生して表示を消す
			if (m_aStageData[i].m_cSelected.enabled)
			{
				m_aStageData[i].m_nAnimHandle = PlayAnimation(m_aStageData[i].m_cTrans, "uianim_home_stageselect_next");
			}

			//	実データ上で参照するべきリストの中での位置
			int nListIndex = m_aStageData[i].m_nIndex % packStageList.Count;
			//	最初の位置のときは「選択」にそのまま進む
			m_aStageData[i].m_cSelected.enabled = (nListIndex == m_nSelectedStageIndex);
            // Slot index modulo the stage count gives the stage a card shows, so the two slots
            // mapping to the selected stage are both flagged; the filter covers every card that is
            // not selected.
            m_aStageData[i].m_cFilter.enabled = !m_aStageData[i].m_cSelected.enabled;

			//	実データの参照
			selectInfo = packStageList[nListIndex];

			//	ステージ画像の更新
			m_aStageData[i].m_cStage.sprite = UIManager.GetIconSprite(selectInfo.stage_bg);
			// Difficulty pips show as a count: difficulty 2 turns on pips 0 and 1 and leaves pip 2
			// off.
			for (int j = 0; j < m_aStageData[i].m_aDifficultyList.Length; j++)
			{
				m_aStageData[i].m_aDifficultyList[j].enabled = selectInfo.difficulty > j;
			}

			//	挿絵がスライドし終わった時に位置を書き換える
			//	下方向スライドし終わった場合、左から入りなおす
			if (eDir == EMOVE_DIR.eLEFT)
			{
				// Moving left shifts every target by one spacing to the right; a card pushed past
				// 1300 is sent back by the full row width and snapped so it is not seen sliding
				// across. With 6 slots, 1300 becomes 1950 and then 1950 - 3900 = -1950.
				m_aStageData[i].m_vMovePosition += (GlobalParam.vRight * STAGE_POSX_OFFSET);

				if (m_aStageData[i].m_vMovePosition.x > 1300f)
				{
					m_aStageData[i].m_vMovePosition -= (GlobalParam.vRight * (STAGE_POSX_OFFSET * nListMax)); ;
					m_aStageData[i].m_cTrans.localPosition = m_aStageData[i].m_vMovePosition;
				}
			}
			//	上方向スライドし終わった場合、右から入りなおす
			else if (eDir == EMOVE_DIR.eRIGHT)
			{
				// Moving right is the mirror case: with 6 slots a card at -1300 moves to -1950 and
				// wraps to 1950.
				m_aStageData[i].m_vMovePosition -= (GlobalParam.vRight * STAGE_POSX_OFFSET);

				if (m_aStageData[i].m_vMovePosition.x < -1300f)
				{
					m_aStageData[i].m_vMovePosition += (GlobalParam.vRight * (STAGE_POSX_OFFSET * nListMax)); ;
					m_aStageData[i].m_cTrans.localPosition = m_aStageData[i].m_vMovePosition;
				}
			}

			//	選択がなされている場合はアニメを先行し、選択時の高さにする
			if (m_aStageData[i].m_cSelected.enabled)
			{
				// The selected card is raised to y = 50 and the others go back to y = 150;
				// UpdateStageMenuMove eases the y change along with the x change.
				m_aStageData[i].m_nAnimHandle = PlayAnimation(m_aStageData[i].m_cTrans, "uianim_home_stageselect_selected");
				m_aStageData[i].m_vMovePosition.y = STAGE_SELECTED_POSY;
			}
			else
			{
				m_aStageData[i].m_vMovePosition.y = STAGE_DISABLE_POSY;
			}

			//	スライズアニメーションがない場合は直にセット
			if (bSetup)
			{
				// During setup the current animation jumps to its end and the card snaps to its
				// target, so the layout appears complete with no transition.
				float fLength = GetAnimationLength(m_aStageData[i].m_nAnimHandle);
				SetAnimationTime(m_aStageData[i].m_nAnimHandle, fLength);

				m_aStageData[i].m_cTrans.localPosition = m_aStageData[i].m_vMovePosition;
			}
		}

		// m_nSelectedStageIndex must be within the pack list here; the stage ID and stage count
		// saved below are what UpdateSelect and the confirm dialog use.
		selectInfo = packStageList[m_nSelectedStageIndex];
		stageInfo = StageManager.GetStageData(selectInfo.stage);

		//	現在選択してるパックにステージがいくつあるか
		m_nSelectedStagePackStageCount = packStageList.Count;
		m_nSelectedStageID = (Stage.ESTAGE_ID)stageInfo.id;

		//	テキストの変更
		m_cStageName.text = GameTextManager.GetText((GameText.EGAMEID)selectInfo.name);
		// The entry's name and help fields are cast straight to text IDs.
		m_cStageHelpText.text = GameTextManager.GetText((GameText.EGAMEID)selectInfo.help_text);
	}

	/// <summary>
	/// 開くメソッドです。親要素が開かれた際にも呼ばれます
	/// </summary>
	protected override void Open()
	{
		// Focus is taken first so UpdateUI accepts input from the next frame.
		SetActive(true);
		UIScreenManager.ChangeFocusParts(GetPartsID());

		for (int nListID = 0; nListID < m_aTabList.Length; nListID++)
		{
			// Tab list position nListID maps to pack value nListID + 1, matching the indexing used
			// in ChangeTab.
			Stage.ESTAGE_PACK_ID eStageID = (Stage.ESTAGE_PACK_ID)(nListID + 1);
			bool bActive = (m_eSelectedStagePackID == eStageID);

			m_aTabList[nListID].m_cActive.enabled = bActive;
			m_aTabList[nListID].m_cDeactive.enabled = !bActive;

			var isUnlock = GameParamUtil.IsUnlockStagePack(eStageID);
			m_aTabList[nListID].m_cLock.enabled = !isUnlock;
		}

		int nBackgroundIndex = (int)m_eSelectedStagePackID - 1;

		// The background uses the same pack-minus-one index as the tabs.
		m_cBackground.sprite = m_aBackgroundSpriteList[nBackgroundIndex];

        SetupStageMenu();

		//	保存された選択済みインデックスがある場合は、
		//	そのインデックスになるまで進める演算を行う
		if (m_nSelectedStageIndex > 0)
		{
			// A stored index is restored by stepping right that many times in snap mode; index 2
			// gives two right shifts, leaving the card for stage 2 at x = 0.
			for (int i = 0; i < m_nSelectedStageIndex; i++)
			{
				RefleshStageMenu(EMOVE_DIR.eRIGHT, true);
			}
		}
		else
		{
			RefleshStageMenu(EMOVE_DIR.eNONE, true);
		}

		m_eUpdateState.ChangeSequence(EUPDATE_STATE.eSELECT);
	}

	/// <summary>
	/// 閉じるメソッドです。親要素が閉じられた際にも呼ばれます
	/// </summary>
	protected override void Close()
	{
		// Focus is handed back to the previous part; the object itself is hidden in UpdateCloseUI
		// once the close transition ends.
		UIScreenManager.BackFocusParts();
	}
}
