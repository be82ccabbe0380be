/*
 * Shows a three-button pause menu during battle and reports which button the player settles on.
 * Open resets the cursor to the first button, hides the retire button in tutorial and mission
 * modes, fills in mission info in mission mode, and takes UI focus. While this part has focus,
 * UpdateUI drives UpdateSelect, which moves the cursor, opens a yes/no dialog for restart or
 * retire, or resumes at once. The chosen type is held in m_eTempPushType until the dialog answer
 * is read, and only a committed choice reaches m_ePushType for GetPushButtonType. Close hands
 * focus back.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI[バトルポーズ].
/// </summary>
public class UIBattlePause : UIPartsBase
{
	// Inspecter用.
	[SerializeField]
	private UIBattlePauseButtonData[] m_aButtonDataList = new UIBattlePauseButtonData[MAX_BUTTON_COUNT];
	/// <summary>
	/// Root of the mission name and stage count display; Open turns it on only in mission mode.
	/// </summary>
	[SerializeField]
	private GameObject m_cMissionInfo = null;
	[SerializeField]
	private Text m_cMissionStageCountText = null;
	[SerializeField]
	private Text m_cMissionNameText = null;

	// 定数.
	private const int MAX_BUTTON_COUNT = 3;

	// 列挙.
	private enum ESTATE
	{
		eNONE = 0,
		eSELECT,
		/// <summary>
		/// Set while a yes/no dialog opened by UpdateSelect waits for an answer; UpdateSelect does
		/// not run in this state.
		/// </summary>
		eDIALOG_CONFIM,
	}

	// クラス変数.
	private int m_nSelectedIndex = 0;
	private ESTATE m_eState = ESTATE.eNONE;
	/// <summary>
	/// Result read through GetPushButtonType; Open resets it to eNONE, and it changes only when a
	/// choice is committed or the menu is cancelled.
	/// </summary>
	private EBATTLE_PAUSE_BUTTON_TYPE m_ePushType = EBATTLE_PAUSE_BUTTON_TYPE.eNONE;
	/// <summary>
	/// Holds the decided button while the confirmation dialog is open; it is copied to m_ePushType
	/// only on a Yes answer.
	/// </summary>
	private EBATTLE_PAUSE_BUTTON_TYPE m_eTempPushType = EBATTLE_PAUSE_BUTTON_TYPE.eNONE;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// The menu is registered but kept hidden until Open is called.
		this.RegisterUI(UI.EUI_PARTS_ID.eID_BATTLE_PAUSE, false);
		this.SetActive(false);
	}

	/// <summary>
	/// 通常状態の更新.
	/// </summary>
    protected override void UpdateCloseUI(bool bChange)
    {
        // The object is hidden only once the base class reports the close change through bChange.
        if(bChange)
        {
            this.SetActive(false);
        }
    }

    /// <summary>
    /// 画面描画用の更新.
    /// </summary>
    protected override void UpdateUI()
    {
		// This check runs before the focus test below, so the dialog answer is read even while
		// this part is not the focus part.
		if(this.m_eState == ESTATE.eDIALOG_CONFIM)
		{
			EDIALOGPUSHTYPE eRet = UIUtility.GetPushDialogType();
			if(eRet == EDIALOGPUSHTYPE.ePUSH_YES)
			{
				// On Yes the state stays eDIALOG_CONFIM, so UpdateSelect is not entered again
				// while the close runs.
				this.m_ePushType = this.m_eTempPushType;
				this.StartCloseUI();
			}
			else if(eRet == EDIALOGPUSHTYPE.ePUSH_NO)
			{
				this.m_eState = ESTATE.eSELECT;
				// On No the cursor and selection return to the button that was decided on, and the
				// return skips input handling for this frame.
				this.m_aButtonDataList[this.m_nSelectedIndex].m_cButton.Select();
				this.m_aButtonDataList[this.m_nSelectedIndex].m_cCursorActive.SetActive(true);
				return;
			}
		}

		// フォーカスパーツではない
		if(UIScreenManager.GetFocusParts() != this.GetPartsID())
		{
			return;
		}

		if(this.m_eState == ESTATE.eSELECT)
		{
			this.UpdateSelect();
		}
    }

	/// <summary>
	/// 選択状態の更新.
	/// </summary>
	private void UpdateSelect()
	{
		// Each gamepad from Index.Min up to an integer value below 4 is polled in turn;
		// SetGamePadOperatorIndex makes the following input queries read that pad, so any of them
		// can drive the menu.
		for(GamepadInput.GamePad.Index i = GamepadInput.GamePad.Index.Min; (int)i < 4; i++)
		{
			ScrapDollInputManager.SetGamePadOperatorIndex(i);
			
			// 上下の入力.
			if(ScrapDollInputManager.IsVerticalUp())
			{
				this.m_aButtonDataList[this.m_nSelectedIndex].m_cCursorActive.SetActive(false);
				this.m_nSelectedIndex--;

				// In mission and tutorial modes the retire button is hidden, so a move that lands
				// on its index steps once more past it.
				if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION ||
				   GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL)
				{
					if(this.m_nSelectedIndex == (int)EBATTLE_PAUSE_BUTTON_TYPE.eRETIRE)
					{
						this.m_nSelectedIndex--;
					}
				}
				
				// Wraps from the top to the bottom: starting at 0, an up move gives -1, which
				// becomes MAX_BUTTON_COUNT - 1 = 2.
				if(this.m_nSelectedIndex < 0)
				{
					this.m_nSelectedIndex = MAX_BUTTON_COUNT - 1;
				}
				
				this.m_aButtonDataList[this.m_nSelectedIndex].m_cCursorActive.SetActive(true);
				this.m_aButtonDataList[this.m_nSelectedIndex].m_cButton.Select();
			}
			else if(ScrapDollInputManager.IsVerticalDown())
			{
				this.m_aButtonDataList[this.m_nSelectedIndex].m_cCursorActive.SetActive(false);
				this.m_nSelectedIndex++;
				
				if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION ||
				   GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL)
				{
					if(this.m_nSelectedIndex == (int)EBATTLE_PAUSE_BUTTON_TYPE.eRETIRE)
					{
						this.m_nSelectedIndex++;
					}
				}
				
				// Wraps from the bottom to the top: starting at 2, a down move gives 3, which
				// becomes 0.
				if(this.m_nSelectedIndex > MAX_BUTTON_COUNT - 1)
				{
					this.m_nSelectedIndex = 0;
				}
				
				this.m_aButtonDataList[this.m_nSelectedIndex].m_cCursorActive.SetActive(true);
				this.m_aButtonDataList[this.m_nSelectedIndex].m_cButton.Select();
			}
			
			// 選択項目を決定したかどうか.
			if(ScrapDollInputManager.IsDecide(false))
			{
				// The index is cast straight to the button type, so the order of m_aButtonDataList
				// must match the enum order.
				this.m_eTempPushType = (EBATTLE_PAUSE_BUTTON_TYPE)this.m_nSelectedIndex;
				switch(this.m_eTempPushType)
				{
				case EBATTLE_PAUSE_BUTTON_TYPE.eRESTART:
					{
						string strTitle = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_PAUSE_RESTART_TITLE);
						string strDetail = "";
						UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_YESNO, ref strTitle, ref strDetail);
						this.m_eState = ESTATE.eDIALOG_CONFIM;
					}
					break;
					
				// In mission mode the retire dialog adds a detail text; in other modes the detail
				// is left empty.
				case EBATTLE_PAUSE_BUTTON_TYPE.eRETIRE:
					if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
					{
						string strTitle = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_PAUSE_RETIRE_TITLE);
						string strDetail = GameTextManager.GetText(GameText.EGAMEID.eBATTLE_PAUSE_03_MISSION_INFO);
						UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_YESNO, ref strTitle, ref strDetail);
						this.m_eState = ESTATE.eDIALOG_CONFIM;
					}
					else
					{
						string strTitle = GameTextManager.GetText(GameText.EGAMEID.eID_DIALOG_PAUSE_RETIRE_TITLE);
						string strDetail = "";
						UIUtility.OpenDialog(EDIALOGTYPE.eDIALOG_YESNO, ref strTitle, ref strDetail);
						this.m_eState = ESTATE.eDIALOG_CONFIM;
					}
					break;
					
				// Resume needs no confirmation and commits at once.
				case EBATTLE_PAUSE_BUTTON_TYPE.eRESUME:
					this.m_ePushType = this.m_eTempPushType;
					this.StartCloseUI();
					break;
				}

				// After a decision the operator pad is reset to Index.Min, and the return stops
				// the remaining pads from being polled this frame.
				ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
				ScrapDollInputManager.ResetConnectingCount();
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
				return;
			}
			else if(ScrapDollInputManager.IsStart() ||
			        ScrapDollInputManager.IsBack() ||
			        ScrapDollInputManager.IsCancel())
			{
				// Start, Back and Cancel all close the menu as a resume, with no dialog.
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
				ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
				ScrapDollInputManager.ResetConnectingCount();
				this.m_ePushType = EBATTLE_PAUSE_BUTTON_TYPE.eRESUME;
				this.StartCloseUI();
				return;
			}
		}
	}

	/// <summary>
	/// 開く.
	/// </summary>
    protected override void Open()
    {
		this.SetActive(true);
		
		this.m_ePushType = EBATTLE_PAUSE_BUTTON_TYPE.eNONE;
		
		// ボタンの初期化.
		for(int i = 0; i < this.m_aButtonDataList.Length; i++)
		{
			this.m_aButtonDataList[i].m_cCursorActive.SetActive(false);
		}
		
		// The first button gets both UI selection and the cursor, matching m_nSelectedIndex = 0
		// below.
		this.m_aButtonDataList[0].m_cButton.Select();
		this.m_aButtonDataList[0].m_cCursorActive.SetActive(true);
		
		this.m_nSelectedIndex = 0;	// 選択しているボタンを初期化.
		this.m_eState = ESTATE.eSELECT;

		// ミッションモードかチュートリアルでは「あきらめる」ボタンを非表示に.
		if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL)
		{
			// Tutorial mode hides both the retire button and the mission info.
			this.m_aButtonDataList[(int)EBATTLE_PAUSE_BUTTON_TYPE.eRETIRE].cTrans.gameObject.SetActive(false);
			this.m_cMissionInfo.SetActive(false);
		}
		else if(GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
		{
			this.m_aButtonDataList[(int)EBATTLE_PAUSE_BUTTON_TYPE.eRETIRE].cTrans.gameObject.SetActive(false);
			this.m_cMissionInfo.SetActive(true);

			this.m_cMissionNameText.text = GameTextManager.GetText(MissionManager.GetCurrentMissionInfo().title);
			this.m_cMissionStageCountText.text = string.Format
				(GameTextManager.GetText(GameText.EGAMEID.eBATTLE_STAGE_COUNT), MissionManager.GetCurrentMissionStageCount());
		}
		else
		{
			this.m_aButtonDataList[(int)EBATTLE_PAUSE_BUTTON_TYPE.eRETIRE].cTrans.gameObject.SetActive(true);
			this.m_cMissionInfo.SetActive(false);
		}

		// Taking focus here is what lets UpdateUI pass its focus check and reach UpdateSelect.
		UIScreenManager.ChangeFocusParts(this.GetPartsID());
    }

	/// <summary>
	/// 閉じる.
	/// </summary>
    protected override void Close()
    {
		// Focus returns to the previous part, and the operator pad is reset so later input reads
		// start from Index.Min.
		UIScreenManager.BackFocusParts();

		ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
	}

	/// <summary>
	/// ボタンが押された種類を取得.
	/// </summary>
	public EBATTLE_PAUSE_BUTTON_TYPE GetPushButtonType()
	{
		// Stays eNONE from Open until a choice is committed, so callers can check it after the
		// menu closes.
		return this.m_ePushType;
	}
}
