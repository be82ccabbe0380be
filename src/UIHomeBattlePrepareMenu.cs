/*
 * Battle preparation screen with two tabs, rule and item, switched by the left and right shoulder
 * buttons from any polled pad. It keeps focus while open, forwards each poll to the active tab's
 * own UpdateUI, and closes on cancel. SetRootActive opens one sub menu, closes the other, and
 * swaps each tab button's active and inactive images.
 */
using GamepadInput;
using UnityEngine;

public class UIHomeBattlePrepareMenu : UIPartsBase
{
	private enum ETAB_TYPE
	{
		eRULE,
		eITEM
	}

	private class UITabButtonData
	{
		public Transform m_cTrans;

		public GameObject m_cActive;

		public GameObject m_cDeactive;
	}

	private const int TAB_COUNT = 2;

	[SerializeField]
	private Transform m_cTabRootTrans;

	[SerializeField]
	private UIHomeBattlePrepareMenu_Rule m_cRuleMenu;

	[SerializeField]
	private UIHomeBattlePrepareMenu_Item m_cItemMenu;

	private int m_nTabSelectedIndex;

	/// <summary>
	/// One entry per tab, found at Start under children named Obj_Tab00 and Obj_Tab01. The index
	/// equals the ETAB_TYPE value.
	/// </summary>
	private UIHomeBattlePrepareMenu.UITabButtonData[] m_aTabButtonList = new UIHomeBattlePrepareMenu.UITabButtonData[2];

	private void Start()
	{
		RegisterUI(UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE_MENU);
		for (int i = 0; i < m_aTabButtonList.Length; i++)
		{
			UIHomeBattlePrepareMenu.UITabButtonData uITabButtonData = new UIHomeBattlePrepareMenu.UITabButtonData();
			uITabButtonData.m_cTrans = UIUtility.GetComponent<Transform>(m_cTabRootTrans, "Obj_Tab" + i.ToString("00"));
			uITabButtonData.m_cActive = UIUtility.GetComponent<Transform>(uITabButtonData.m_cTrans, "Image_Active").gameObject;
			uITabButtonData.m_cDeactive = UIUtility.GetComponent<Transform>(uITabButtonData.m_cTrans, "Image_Deactive").gameObject;
			m_aTabButtonList[i] = uITabButtonData;
		}
		SetActive(false);
	}

	protected override void UpdateUI()
	{
		if (UIScreenManager.GetFocusParts() != GetPartsID())
		{
			return;
		}
		for (GamepadInput.GamePad.Index index = GamepadInput.GamePad.Index.Min; (int)index < 5; index++)
		{
			ScrapDollInputManager.SetGamePadOperatorIndex(index);
			if (ScrapDollInputManager.IsLeftButtonPush())
			{
				m_nTabSelectedIndex--;
				if (m_nTabSelectedIndex < 0)
				{
					// There are two tabs, so stepping left from 0 wraps to 1.
					m_nTabSelectedIndex = 1;
				}
				SetRootActive((ETAB_TYPE)m_nTabSelectedIndex);
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_04);
			}
			else if (ScrapDollInputManager.IsRightButtonPush())
			{
				m_nTabSelectedIndex++;
				if (m_nTabSelectedIndex >= 2)
				{
					m_nTabSelectedIndex = 0;
				}
				SetRootActive((ETAB_TYPE)m_nTabSelectedIndex);
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_04);
			}
			// Cancel is ignored while the rule menu reports that its default junk point selection
			// is taking input.
			if (!m_cRuleMenu.IsInputDefaultJunkPointSelect() && ScrapDollInputManager.IsCancel())
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
				StartCloseUI();
			}
			// The active sub menu is updated once per polled pad, with that pad set as the
			// operator.
			if (m_nTabSelectedIndex == 1)
			{
				m_cItemMenu.UpdateUI();
			}
			else
			{
				m_cRuleMenu.UpdateUI();
			}
		}
	}

	private void SetRootActive(ETAB_TYPE eTab)
	{
		switch (eTab)
		{
		case ETAB_TYPE.eITEM:
			m_cRuleMenu.Close();
			m_cItemMenu.Open();
			break;
		case ETAB_TYPE.eRULE:
			m_cRuleMenu.Open();
			m_cItemMenu.Close();
			break;
		}
		for (int i = 0; i < m_aTabButtonList.Length; i++)
		{
			// The tab index and eTab share numbering: eRULE is 0 and eITEM is 1.
			if ((int)eTab == i)
			{
				m_aTabButtonList[i].m_cActive.SetActive(true);
				m_aTabButtonList[i].m_cDeactive.SetActive(false);
			}
			else
			{
				m_aTabButtonList[i].m_cActive.SetActive(false);
				m_aTabButtonList[i].m_cDeactive.SetActive(true);
			}
		}
	}

	protected override void Open()
	{
		SetActive(true);
		UIScreenManager.ChangeFocusParts(GetPartsID());
		// Reopens on the tab last selected, because m_nTabSelectedIndex is not reset on close.
		SetRootActive((ETAB_TYPE)m_nTabSelectedIndex);
	}

	protected override void Close()
	{
		UIScreenManager.BackFocusParts();
		SetActive(false);
	}
}
