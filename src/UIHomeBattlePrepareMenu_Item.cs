/*
 * Item tab of battle preparation. A two-way select button turns item spawning on or off for the
 * whole battle, four item buttons toggle each item individually, and a default button restores the
 * stored defaults. Every change is written straight to GameParam.GetBattleItemParam() and mirrored
 * in overlay images, so Open rebuilds the display from that shared state. The parent menu calls
 * Open, Close and UpdateUI. UpdateUI works from whichever UI object is currently selected,
 * compared by instance id.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeBattlePrepareMenu_Item : MonoBehaviour
{
	public class UIItemButton
	{
		public Transform m_cTrans;

		public UnityEngine.UI.Image m_cIcon;

		public UnityEngine.UI.Text m_cNameText;

		public UnityEngine.UI.Text m_cNameActiveText;

		public UnityEngine.UI.Text m_cInfoText;

		public UnityEngine.UI.Image m_cNotAppearItem;

		public UnityEngine.UI.Image m_cDeactiveItem;

		public UnityEngine.UI.Image m_cCursor;
	}

	/// <summary>
	/// Select button choices: index 0 means items appear, and 1 means they do not.
	/// </summary>
	private const int ITEM_APPEAR_INDEX = 0;

	private const int ITEM_NOT_APPEAR_INDEX = 1;

	private Transform m_cCreateItemButtonTrans;

	private Transform m_cItemListTrans;

	private UISelectButtonData m_cItemAppearSelectButton;

	private UnityEngine.UI.Button m_cDefaultButton;

	private UnityEngine.UI.Image m_cDefaultButtonCursor;

	/// <summary>
	/// The item shown on each button, in the same order as m_aItemButtons and the per-item flags in
	/// m_abItemAppear.
	/// </summary>
	private Item.EITEM_ID[] ITEM_TABLE = new Item.EITEM_ID[4]
	{
		Item.EITEM_ID.eID_OIL_POWER_UP,
		Item.EITEM_ID.eID_HAND_CLEANER_POWER_UP,
		Item.EITEM_ID.eID_MOVE_SPEED_UP,
		Item.EITEM_ID.eID_ULTIMATE_DISK
	};

	private UIHomeBattlePrepareMenu_Item.UIItemButton[] m_aItemButtons = new UIHomeBattlePrepareMenu_Item.UIItemButton[4];

	private void Start()
	{
		m_cCreateItemButtonTrans = UIUtility.GetComponent<Transform>(base.transform, "ItemCreate");
		m_cItemAppearSelectButton = UIUtility.GetSelectButtonData(m_cCreateItemButtonTrans, "Button_ItemCreate");
		// The select button's side arrow images stay hidden.
		m_cItemAppearSelectButton.m_cLeftImage.enabled = false;
		m_cItemAppearSelectButton.m_cRightImage.enabled = false;
		m_cItemListTrans = UIUtility.GetComponent<Transform>(base.transform, "ItemList");
		for (int i = 0; i < m_aItemButtons.Length; i++)
		{
			UIHomeBattlePrepareMenu_Item.UIItemButton uIItemButton = new UIHomeBattlePrepareMenu_Item.UIItemButton();
			// Buttons are found under ItemList as Obj_Item00 to Obj_Item03, matching the array
			// index.
			uIItemButton.m_cTrans = UIUtility.GetComponent<Transform>(m_cItemListTrans, "Obj_Item" + i.ToString("00"));
			uIItemButton.m_cIcon = UIUtility.GetComponent<UnityEngine.UI.Image>(uIItemButton.m_cTrans, "Image_Icon");
			uIItemButton.m_cDeactiveItem = UIUtility.GetComponent<UnityEngine.UI.Image>(uIItemButton.m_cTrans, "Image_DeactiveBG");
			uIItemButton.m_cNotAppearItem = UIUtility.GetComponent<UnityEngine.UI.Image>(uIItemButton.m_cTrans, "Image_Not");
			uIItemButton.m_cNameText = UIUtility.GetComponent<UnityEngine.UI.Text>(uIItemButton.m_cTrans, "Text_Name");
			uIItemButton.m_cNameActiveText = UIUtility.GetComponent<UnityEngine.UI.Text>(uIItemButton.m_cTrans, "Text_Name_Active");
			uIItemButton.m_cInfoText = UIUtility.GetComponent<UnityEngine.UI.Text>(uIItemButton.m_cTrans, "Text_Info");
			uIItemButton.m_cCursor = UIUtility.GetComponent<UnityEngine.UI.Image>(uIItemButton.m_cTrans, "Image_Cursor");
			uIItemButton.m_cCursor.enabled = false;
			m_aItemButtons[i] = uIItemButton;
		}
		m_cDefaultButton = UIUtility.GetComponent<UnityEngine.UI.Button>(base.transform, "Button_Default");
		m_cDefaultButtonCursor = UIUtility.GetComponent<UnityEngine.UI.Image>(m_cDefaultButton.transform, "Image_Cursor");
		m_cDefaultButtonCursor.enabled = false;
		// Labels for the two select choices, in the order of the index constants above.
		UIUtility.SetButtonSelectDisplayNames(m_cItemAppearSelectButton, new string[2]
		{
			GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_18),
			GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_19)
		});
	}

	/// <summary>
	/// Does nothing when no UI object is selected. Otherwise it passes the selected object's id to
	/// the select button data. Each button whose object matches gets its cursor and highlighted
	/// name, and a decide press on it acts.
	/// </summary>
	public void UpdateUI()
	{
		GameObject selectedGameObject = UIUtility.GetSelectedGameObject();
		if (selectedGameObject != null)
		{
			int instanceID = selectedGameObject.GetInstanceID();
			UIUtility.UpdateButtonSelectData(m_cItemAppearSelectButton, instanceID);
			// The flag is written only when it differs, so the sound plays once per change rather
			// than on every update.
			if (m_cItemAppearSelectButton.m_nSelectedIndex == 0)
			{
				if (!GameParam.GetBattleItemParam().m_bAppear)
				{
					SetItemAppears(true);
					GameParam.GetBattleItemParam().m_bAppear = true;
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
				}
			}
			else if (GameParam.GetBattleItemParam().m_bAppear)
			{
				SetItemAppears(false);
				GameParam.GetBattleItemParam().m_bAppear = false;
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
			}
			for (int i = 0; i < m_aItemButtons.Length; i++)
			{
				if (m_aItemButtons[i].m_cTrans.gameObject.GetInstanceID() == instanceID)
				{
					m_aItemButtons[i].m_cCursor.enabled = true;
					m_aItemButtons[i].m_cNameActiveText.enabled = true;
					m_aItemButtons[i].m_cNameText.enabled = false;
					// Decide toggles this item's flag. For example, true becomes false, and the
					// item's Not overlay is shown.
					if (ScrapDollInputManager.IsDecide(false))
					{
						bool flag = GameParam.GetBattleItemParam().m_abItemAppear[i];
						GameParam.GetBattleItemParam().m_abItemAppear[i] = !flag;
						SetItemAppear(m_aItemButtons[i], !flag);
						SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_03);
					}
				}
				else
				{
					m_aItemButtons[i].m_cCursor.enabled = false;
					m_aItemButtons[i].m_cNameActiveText.enabled = false;
					m_aItemButtons[i].m_cNameText.enabled = true;
				}
			}
			if (m_cDefaultButton.gameObject.GetInstanceID() == instanceID)
			{
				m_cDefaultButtonCursor.enabled = true;
				if (ScrapDollInputManager.IsDecide(false))
				{
					GameParam.SetDefaultItemSetting();
					// A stored flag of false maps to choice 1 and true to choice 0, matching the
					// index constants.
					int selectIndex = (!GameParam.GetBattleItemParam().m_bAppear) ? 1 : 0;
					UIUtility.InitButtonSelectData(m_cItemAppearSelectButton, selectIndex, false);
					SetItemAppears(GameParam.GetBattleItemParam().m_bAppear);
					// Loops over the flag array's length to index the buttons, so the array must
					// hold no more than four entries.
					for (int j = 0; j < GameParam.GetBattleItemParam().m_abItemAppear.Length; j++)
					{
						SetItemAppear(m_aItemButtons[j], GameParam.GetBattleItemParam().m_abItemAppear[j]);
					}
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
				}
			}
			else
			{
				m_cDefaultButtonCursor.enabled = false;
			}
		}
	}

	private void SetItemAppears(bool bAppear)
	{
		for (int i = 0; i < m_aItemButtons.Length; i++)
		{
			// When items are off overall, every button shows its inactive background. The per-item
			// flags stay as they are.
			m_aItemButtons[i].m_cDeactiveItem.enabled = !bAppear;
		}
	}

	private void SetItemAppear(UIHomeBattlePrepareMenu_Item.UIItemButton cItemButton, bool bAppear)
	{
		// Shows the Not overlay for an item excluded individually.
		cItemButton.m_cNotAppearItem.enabled = !bAppear;
	}

	public void Open()
	{
		base.gameObject.SetActive(true);
		// Gives the select button the UI selection, so UpdateUI has a selected object from the
		// start.
		m_cItemAppearSelectButton.m_cButton.Select();
		int selectIndex = (!GameParam.GetBattleItemParam().m_bAppear) ? 1 : 0;
		UIUtility.InitButtonSelectData(m_cItemAppearSelectButton, selectIndex, false);
		SetItemAppears(GameParam.GetBattleItemParam().m_bAppear);
		for (int i = 0; i < GameParam.GetBattleItemParam().m_abItemAppear.Length; i++)
		{
			SetItemAppear(m_aItemButtons[i], GameParam.GetBattleItemParam().m_abItemAppear[i]);
		}
		for (int j = 0; j < m_aItemButtons.Length; j++)
		{
			// Icon, name and description come from item master data. The highlighted name copies
			// the plain one.
			SelroZa.ItemInfo itemData = ItemManager.GetItemData(ITEM_TABLE[j]);
			m_aItemButtons[j].m_cIcon.sprite = UIManager.GetIconSprite(itemData.icon);
			m_aItemButtons[j].m_cNameText.text = GameTextManager.GetText(itemData.name);
			m_aItemButtons[j].m_cNameActiveText.text = m_aItemButtons[j].m_cNameText.text;
			m_aItemButtons[j].m_cInfoText.text = GameTextManager.GetText(itemData.detail);
		}
		UIUtility.SetButtonSelectDisplayNames(m_cItemAppearSelectButton, new string[2]
		{
			GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_18),
			GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_19)
		});
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
		for (int i = 0; i < m_aItemButtons.Length; i++)
		{
			// Icon sprites are cleared on close and reloaded by the next Open.
			m_aItemButtons[i].m_cIcon.sprite = null;
		}
	}
}
