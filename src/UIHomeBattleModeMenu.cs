/*
 * Home-screen battle mode picker. While it holds UI focus, any gamepad polled each update can
 * cycle through three modes with left and right. Each choice is written to GameParam at once, and
 * the sprite, help text, name and name colour are redrawn. Decide moves the home scene to battle
 * preparation, and cancel backs out of it. Open loads the stored mode and takes focus; Close gives
 * focus back and stops the arrow loops started during opening.
 */
using GamepadInput;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIHomeBattleModeMenu : UIPartsBase
{
	[SerializeField]
	private Sprite[] m_aBattleModeSprite;

	[SerializeField]
	[NaughtyAttributes.Required]
	private UnityEngine.UI.Image m_cSelectedMode;

	[SerializeField]
	[NaughtyAttributes.Required]
	private UnityEngine.UI.Text m_cHelpText;

	[SerializeField]
	private UnityEngine.UI.Text m_cNameText;

	[SerializeField]
	private Color m_cSurvivalColor = GlobalParam.cColorWhite;

	[SerializeField]
	private Color m_cPointColor = GlobalParam.cColorWhite;

	[SerializeField]
	private Color m_cJumkStealColor = GlobalParam.cColorWhite;

	private int m_nArrowRightAnimHandle = -1;

	private int m_nArrowLeftAnimHandle = -1;

	/// <summary>
	/// Ranges from 0 to 2. It is cast directly to EBATTLE_MODE and used to index the sprite array
	/// and both text tables, so their order must match the enum.
	/// </summary>
	private int m_nSelectedIndex;

	private readonly GameText.EGAMEID[] HELP_TABLE = new GameText.EGAMEID[3]
	{
		GameText.EGAMEID.eHOME_BATTLE_MODE_HELP_00,
		GameText.EGAMEID.eHOME_BATTLE_MODE_HELP_01,
		GameText.EGAMEID.eHOME_BATTLE_MODE_HELP_02
	};

	private readonly GameText.EGAMEID[] NAME_TABLE = new GameText.EGAMEID[3]
	{
		GameText.EGAMEID.eHOME_BATTLE_MODE_NAME_00,
		GameText.EGAMEID.eHOME_BATTLE_MODE_NAME_01,
		GameText.EGAMEID.eHOME_BATTLE_MODE_NAME_02
	};

	private void Start()
	{
		RegisterUI(UI.EUI_PARTS_ID.eHOME_BATTLE_MODE_MENU);
		SetActive(false);
	}

	/// <summary>
	/// The arrow loops start only when bChange is set. Their handles are kept so Close can stop
	/// them.
	/// </summary>
	protected override void UpdateOpenUI(bool bChange)
	{
		if (bChange)
		{
			m_nArrowLeftAnimHandle = PlayAnimation("uianim_home_battlemode_arrow_l_lp");
			m_nArrowRightAnimHandle = PlayAnimation("uianim_home_battlemode_arrow_r_lp");
		}
	}

	protected override void UpdateCloseUI(bool bChange)
	{
		if (bChange)
		{
			SetActive(false);
		}
	}

	protected override void UpdateUI()
	{
		if (UIScreenManager.GetFocusParts() != GetPartsID())
		{
			return;
		}
		// Polls each gamepad index from Min up to 4 in turn, making it the active operator before
		// reading input, so any pad can drive the menu.
		for (GamepadInput.GamePad.Index index = GamepadInput.GamePad.Index.Min; (int)index < 5; index++)
		{
			ScrapDollInputManager.SetGamePadOperatorIndex(index);
			if (ScrapDollInputManager.IsHorizontalLeft())
			{
				m_nSelectedIndex--;
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
				// Wraps around: left from 0 gives -1, which becomes 2, the last mode.
				if( m_nSelectedIndex < 0 ) {
					m_nSelectedIndex = 2;
				}
				GameParam.SetBattleMode((EBATTLE_MODE)m_nSelectedIndex);
				Reflesh();
			}
			else if (ScrapDollInputManager.IsHorizontalRight())
			{
				m_nSelectedIndex++;
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
				if (m_nSelectedIndex >= 3) {
					m_nSelectedIndex = 0;
				}
				GameParam.SetBattleMode((EBATTLE_MODE)m_nSelectedIndex);
				Reflesh();
			}
			if (ScrapDollInputManager.IsDecide())
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
				SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eBATTLE_PREPARE);
				// Stops polling the remaining pads once the scene change is requested.
				break;
			}
			if (ScrapDollInputManager.IsCancel())
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
				SceneHome.BackScene();
				// Leaves the operator index at Min rather than at the pad that cancelled.
				ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
				break;
			}
		}
	}

	private void Reflesh()
	{
		m_cSelectedMode.sprite = m_aBattleModeSprite[m_nSelectedIndex];
		m_cHelpText.text = GameTextManager.GetText(HELP_TABLE[m_nSelectedIndex]);
		m_cNameText.text = GameTextManager.GetText(NAME_TABLE[m_nSelectedIndex]);
		switch ((EBATTLE_MODE)m_nSelectedIndex)
		{
		case EBATTLE_MODE.eJUNK_STEAL:
			m_cNameText.color = m_cJumkStealColor;
			break;
		case EBATTLE_MODE.ePOINT:
			m_cNameText.color = m_cPointColor;
			break;
		case EBATTLE_MODE.eSURVIVAL:
			m_cNameText.color = m_cSurvivalColor;
			break;
		}
	}

	protected override void Open()
	{
		SetActive(true);
		m_nSelectedIndex = (int)GameParam.GetBattleMode();
		Reflesh();
		UIScreenManager.ChangeFocusParts(GetPartsID());
		ScrapDollInputManager.SetGamePadOperatorIndex(GamepadInput.GamePad.Index.Min);
		PlayAnimation("uianim_home_battlemode_in");
	}

	protected override void Close()
	{
		UIScreenManager.BackFocusParts();
		PlayAnimation("uianim_home_battlemode_out");
		StopAnimation(ref m_nArrowLeftAnimHandle);
		StopAnimation(ref m_nArrowRightAnimHandle);
	}
}
