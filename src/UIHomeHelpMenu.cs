/*
 * Runs a tabbed help screen: the player moves left and right across tabs, moves up and down
 * through each tab's tips, opens a tip's description and scrolls it. Start wires up each tab's and
 * tip's highlight images, moves every description panel under one shared scrolling content
 * transform, then hides the screen. Open shows it and calls RefleshTabUI, which resets the tip
 * cursor and hands off to RefleshTipsUI. UpdateUI acts only while this part has focus and drives a
 * two-state machine between tip selection and description scrolling. The selected tab, the cursor
 * tip and the tip whose description is shown are kept as three separate indices.
 */
using System;
using DG.Tweening;
using GamepadInput;
using UnityEngine;
using UnityEngine.UI;

public class UIHomeHelpMenu : UIPartsBase
{
	/// <summary>
	/// Child images are looked up by the names Image_Active, Image_Deactive and Image_SelectedIcon,
	/// so each tab and tip object needs those children. SetParent with worldPositionStays true
	/// keeps each description panel where it sits on screen while making it a child of the shared
	/// content. Scrolling that one transform then moves whichever description is visible.
	/// </summary>
	private void Start()
	{
		RegisterUI(UI.EUI_PARTS_ID.eHOME_HELP_MENU, true);
		for (int i = 0; i < this.m_aTabList.Length; i++)
		{
			this.m_aTabList[i].m_cActive = UIUtility.GetComponent<Image>(this.m_aTabList[i].m_cTabObject.transform, "Image_Active").gameObject;
			this.m_aTabList[i].m_cDeactive = UIUtility.GetComponent<Image>(this.m_aTabList[i].m_cTabObject.transform, "Image_Deactive").gameObject;
			for (int j = 0; j < this.m_aTabList[i].m_aTipsList.Length; j++)
			{
				this.m_aTabList[i].m_aTipsList[j].m_cActive = UIUtility.GetComponent<Image>(this.m_aTabList[i].m_aTipsList[j].m_cTipsObject.transform, "Image_Active");
				this.m_aTabList[i].m_aTipsList[j].m_cDeactive = UIUtility.GetComponent<Image>(this.m_aTabList[i].m_aTipsList[j].m_cTipsObject.transform, "Image_Deactive");
				this.m_aTabList[i].m_aTipsList[j].m_cSelectedIcon = UIUtility.GetComponent<Image>(this.m_aTabList[i].m_aTipsList[j].m_cTipsObject.transform, "Image_SelectedIcon");
				this.m_aTabList[i].m_aTipsList[j].m_cDescriptionMenu.transform.SetParent(this.m_cDescriptionContentTrans, true);
			}
		}
		// The screen stays hidden until Open is called.
		base.SetActive(false);
	}

	protected override void UpdateUI()
	{
		// Input is ignored unless this part holds focus, which Open requests.
		if (UIScreenManager.GetFocusParts() != base.GetPartsID())
		{
			return;
		}
		// Each pad index from Min up to but not including Five is polled in turn, so any of them
		// can drive the menu, and presses on several pads in one frame are each handled.
		for (GamePad.Index index = GamePad.Index.Min; index < GamePad.Index.Five; index++)
		{
			ScrapDollInputManager.SetGamePadOperatorIndex(index);
			if (ScrapDollInputManager.IsRightButtonPush())
			{
				// Tab changes wrap: with three tabs, right from index 2 goes to 0 and left from 0
				// goes to 2. Either direction also works during description scrolling and drops
				// back to tip selection, because RefleshTabUI hides every description.
				this.m_nSelectedTabIndex++;
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_04, 0f);
				if (this.m_nSelectedTabIndex >= this.m_aTabList.Length)
				{
					this.m_nSelectedTabIndex = 0;
				}
				this.RefleshTabUI();
				this.m_eUpdateState = UIHomeHelpMenu.EUPDATE_STATE.eTIPS_SELECT;
			}
			else if (ScrapDollInputManager.IsLeftButtonPush())
			{
				this.m_nSelectedTabIndex--;
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_04, 0f);
				if (this.m_nSelectedTabIndex < 0)
				{
					this.m_nSelectedTabIndex = this.m_aTabList.Length - 1;
				}
				this.RefleshTabUI();
				this.m_eUpdateState = UIHomeHelpMenu.EUPDATE_STATE.eTIPS_SELECT;
			}
			switch (this.m_eUpdateState)
			{
			case UIHomeHelpMenu.EUPDATE_STATE.eTIPS_SELECT:
			{
				UIHomeHelpMenu.TabData tabData = this.m_aTabList[this.m_nSelectedTabIndex];
				// tabData is read after any tab change above, so the wrap bound is the new tab's
				// tip count; with four tips, up from 0 goes to 3 and down from 3 goes to 0.
				if (ScrapDollInputManager.IsVerticalUp())
				{
					this.m_nSelectedTipsIndex--;
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE, 0f);
					if (this.m_nSelectedTipsIndex < 0)
					{
						this.m_nSelectedTipsIndex = tabData.m_aTipsList.Length - 1;
					}
					this.RefleshTipsUI();
				}
				else if (ScrapDollInputManager.IsVerticalDown())
				{
					this.m_nSelectedTipsIndex++;
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE, 0f);
					if (this.m_nSelectedTipsIndex >= tabData.m_aTipsList.Length)
					{
						this.m_nSelectedTipsIndex = 0;
					}
					this.RefleshTipsUI();
				}
				// Decide copies the cursor into the shown-description index; RefleshTipsUI then
				// swaps the visible description, and resets its scroll only if it was not already
				// the one showing.
				if (ScrapDollInputManager.IsDecide(false))
				{
					this.m_nShowDescriptionTipsIndex = this.m_nSelectedTipsIndex;
					this.RefleshTipsUI();
					this.m_cActiveDescriptionBG.enabled = true;
					this.m_cDeactiveDescriptionBG.enabled = false;
					this.m_eUpdateState = UIHomeHelpMenu.EUPDATE_STATE.eDESCRIPTION;
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE, 0f);
				}
				if (ScrapDollInputManager.IsCancel())
				{
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL, 0f);
					// Cancel during tip selection leaves the help screen through SceneHome.
					SceneHome.BackScene(true);
				}
				break;
			}
			case UIHomeHelpMenu.EUPDATE_STATE.eDESCRIPTION:
				// Subtracting axis times up moves the content against the axis sign; with axis 1,
				// speed 10 and delta 0.016 the content's y drops by 0.16 this frame.
				this.m_cDescriptionContentTrans.anchoredPosition -= ScrapDollInputManager.GetHelpDescrptionVerticalAxis() * this.m_fScrollSpeed * GlobalParam.s_DeltaTime * Vector2.up;
				// Cancel only returns to tip selection; the description stays visible and keeps
				// its scroll position.
				if (ScrapDollInputManager.IsCancel())
				{
					this.m_cActiveDescriptionBG.enabled = false;
					this.m_cDeactiveDescriptionBG.enabled = true;
					this.m_eUpdateState = UIHomeHelpMenu.EUPDATE_STATE.eTIPS_SELECT;
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL, 0f);
				}
				break;
			}
		}
	}

	protected override void UpdateCloseUI(bool bChange)
	{
		// The part is hidden only when bChange is true.
		if (bChange)
		{
			base.SetActive(false);
		}
	}

	/// <summary>
	/// Highlights the selected tab, hides the tip lists of the other tabs and every description in
	/// every tab, then shows the selected tab's list and resets both tip indices to 0.
	/// RefleshTipsUI then re-shows tip 0's description with its scroll reset, since all
	/// descriptions were just hidden.
	/// </summary>
	private void RefleshTabUI()
	{
		ScrollRect scrollRect = null;
		for (int i = 0; i < this.m_aTabList.Length; i++)
		{
			this.m_aTabList[i].m_cActive.SetActive(this.m_nSelectedTabIndex == i);
			this.m_aTabList[i].m_cDeactive.SetActive(this.m_nSelectedTabIndex != i);
			// A tab counts as unselected when its Deactive image is active in the hierarchy, which
			// depends on the menu itself being active.
			if (this.m_aTabList[i].m_cDeactive.activeInHierarchy)
			{
				scrollRect = this.m_aTabList[i].m_cTipsScrollRect;
				scrollRect.gameObject.SetActive(false);
			}
			for (int j = 0; j < this.m_aTabList[i].m_aTipsList.Length; j++)
			{
				this.m_aTabList[i].m_aTipsList[j].m_cDescriptionMenu.gameObject.SetActive(false);
			}
		}
		scrollRect = this.m_aTabList[this.m_nSelectedTabIndex].m_cTipsScrollRect;
		scrollRect.gameObject.SetActive(true);
		this.m_nShowDescriptionTipsIndex = 0;
		this.m_nSelectedTipsIndex = 0;
		this.RefleshTipsUI();
	}

	/// <summary>
	/// Updates only the selected tab's tips: the cursor tip gets the Active image, the
	/// shown-description tip gets the selected icon and its description panel, and every other
	/// tip's description is hidden.
	/// </summary>
	private void RefleshTipsUI()
	{
		for (int i = 0; i < this.m_aTabList[this.m_nSelectedTabIndex].m_aTipsList.Length; i++)
		{
			this.m_aTabList[this.m_nSelectedTabIndex].m_aTipsList[i].m_cActive.enabled = (this.m_nSelectedTipsIndex == i);
			this.m_aTabList[this.m_nSelectedTabIndex].m_aTipsList[i].m_cDeactive.enabled = (this.m_nSelectedTipsIndex != i);
			if (this.m_nShowDescriptionTipsIndex == i)
			{
				this.m_aTabList[this.m_nSelectedTabIndex].m_aTipsList[i].m_cSelectedIcon.enabled = true;
				RectTransform cDescriptionMenu = this.m_aTabList[this.m_nSelectedTabIndex].m_aTipsList[i].m_cDescriptionMenu;
				// Only a newly shown description resets the content to the origin and copies that
				// panel's sizeDelta, so choosing the already-shown tip again keeps the scroll
				// position.
				if (!cDescriptionMenu.gameObject.activeInHierarchy)
				{
					cDescriptionMenu.gameObject.SetActive(true);
					this.m_cDescriptionContentTrans.anchoredPosition = GlobalParam.vZero2;
					this.m_cDescriptionContentTrans.sizeDelta = cDescriptionMenu.sizeDelta;
				}
			}
			else
			{
				this.m_aTabList[this.m_nSelectedTabIndex].m_aTipsList[i].m_cSelectedIcon.enabled = false;
				RectTransform cDescriptionMenu2 = this.m_aTabList[this.m_nSelectedTabIndex].m_aTipsList[i].m_cDescriptionMenu;
				if (cDescriptionMenu2.gameObject.activeInHierarchy)
				{
					cDescriptionMenu2.gameObject.SetActive(false);
				}
			}
		}
	}

	protected override void Open()
	{
		// Activation comes before RefleshTabUI so its activeInHierarchy checks read live objects.
		base.SetActive(true);
		this.RefleshTabUI();
		// Each open starts in tip selection with the description background dimmed, on tip 0 of
		// whichever tab was selected when the screen last closed.
		this.m_eUpdateState = UIHomeHelpMenu.EUPDATE_STATE.eTIPS_SELECT;
		this.m_cActiveDescriptionBG.enabled = false;
		this.m_cDeactiveDescriptionBG.enabled = true;
		UIScreenManager.ChangeFocusParts(base.GetPartsID());
	}

	protected override void Close()
	{
		UIScreenManager.BackFocusParts();
	}

	/// <summary>
	/// Scroll distance per unit of axis input and per unit of GlobalParam.s_DeltaTime.
	/// </summary>
	[SerializeField]
	private float m_fScrollSpeed = 10f;

	/// <summary>
	/// Shared parent of every description panel after Start; the only transform UpdateUI scrolls.
	/// </summary>
	[SerializeField]
	private RectTransform m_cDescriptionContentTrans;

	[SerializeField]
	private RectTransform m_cSelectedIconTrans;

	/// <summary>
	/// The active and deactive description backgrounds are toggled as a pair to show whether the
	/// description area takes input.
	/// </summary>
	[SerializeField]
	private Image m_cActiveDescriptionBG;

	[SerializeField]
	private Image m_cDeactiveDescriptionBG;

	/// <summary>
	/// Three entries by default; the serialized inspector array replaces this length.
	/// </summary>
	[SerializeField]
	private UIHomeHelpMenu.TabData[] m_aTabList = new UIHomeHelpMenu.TabData[3];

	private int m_nSelectedTabIndex;

	/// <summary>
	/// m_nSelectedTipsIndex is the cursor, while m_nShowDescriptionTipsIndex is the tip whose
	/// description is displayed and only Decide or a tab change moves it.
	/// </summary>
	private int m_nSelectedTipsIndex;

	private readonly Vector3 SELECTED_OFFSET = new Vector3(-250f, -20f, 0f);

	private int m_nShowDescriptionTipsIndex;

	private UIHomeHelpMenu.EUPDATE_STATE m_eUpdateState;

	private enum EUPDATE_STATE
	{
		eTIPS_SELECT,
		eDESCRIPTION
	}

	/// <summary>
	/// Tab object and its tips as set in the inspector; the hidden fields are filled in Start.
	/// </summary>
	[Serializable]
	private class TabData
	{
		public GameObject m_cTabObject;

		[HideInInspector]
		public GameObject m_cActive;

		[HideInInspector]
		public GameObject m_cDeactive;

		public ScrollRect m_cTipsScrollRect;

		public UIHomeHelpMenu.TipsData[] m_aTipsList;
	}

	/// <summary>
	/// One tip entry; its images are resolved in Start and its description panel is moved under the
	/// shared content there.
	/// </summary>
	[Serializable]
	private class TipsData
	{
		public GameObject m_cTipsObject;

		[HideInInspector]
		public Image m_cActive;

		[HideInInspector]
		public Image m_cDeactive;

		[HideInInspector]
		public Image m_cSelectedIcon;

		public RectTransform m_cDescriptionMenu;
	}
}
