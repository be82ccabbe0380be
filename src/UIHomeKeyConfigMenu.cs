/*
 * Shows a list of key bindings and lets the player rebind keyboard keys to its slots. Start finds
 * twelve buttons named Button_00 to Button_11 under the menu transform; Open highlights one of
 * them, copies the default bindings into a working array and draws each slot's key sprite. While
 * this part has focus, UpdateUI follows the selected UI button in KeyList mode and switches to
 * KeyInputMode on Decide. In KeyInputMode it waits for the first key from a fixed set, writes it
 * into the selected slot and returns to KeyList. Key sprites come from children of Menu/KeyImage,
 * whose names _GetKeyCodeToSpriteFileName gives for each key.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GamepadInput;
using UnityEngine;
using UnityEngine.UI;

public class UIHomeKeyConfigMenu : UIPartsBase
{
	private void Start()
	{
		// i.ToString("00") pads to two digits, so index 3 looks up Button_03. Each button's
		// highlight objects and key image are resolved once here and reused by every later
		// refresh.
		RegisterUI(UI.EUI_PARTS_ID.eHOME_KEYCONFIG_MENU, true);
		for (int i = 0; i < this.m_aMenuButtons.Length; i++)
		{
			UIHomeKeyConfigMenu.MenuButton menuButton = new UIHomeKeyConfigMenu.MenuButton();
			menuButton.m_cTrans = UIUtility.GetComponent<Transform>(this.m_cMenuTrans, "Button_" + i.ToString("00"));
			menuButton.m_cGameObject = menuButton.m_cTrans.gameObject;
			menuButton.m_cButton = UIUtility.GetComponent<Button>(menuButton.m_cTrans, null);
			menuButton.m_cActive = UIUtility.GetComponent<Image>(menuButton.m_cTrans, "Image_Active").gameObject;
			menuButton.m_cDeactive = UIUtility.GetComponent<Image>(menuButton.m_cTrans, "Image_Deactive").gameObject;
			menuButton.m_cKeyImage = UIUtility.GetComponent<Image>(menuButton.m_cTrans, "Image_Key");
			this.m_aMenuButtons[i] = menuButton;
		}
		// The menu stays hidden until Open is called.
		base.SetActive(false);
	}

	protected override void UpdateUI()
	{
		if (UIScreenManager.GetFocusParts() != base.GetPartsID())
		{
			return;
		}
		// Nothing happens on frames where no UI object is selected, so the highlight below always
		// follows an actual selection.
		GameObject selectedGameObject = UIUtility.GetSelectedGameObject();
		if (selectedGameObject == null)
		{
			return;
		}
		if (this.m_eDispMode == UIHomeKeyConfigMenu.UI_MODE.KeyList)
		{
			// The highlight follows whichever button the UI selection points at, matched by
			// instance ID. m_iSelectIndex changes only when a button newly gains the highlight.
			for (int i = 0; i < this.m_aMenuButtons.Length; i++)
			{
				int instanceID = this.m_aMenuButtons[i].m_cGameObject.GetInstanceID();
				if (instanceID == selectedGameObject.GetInstanceID())
				{
					if (!this.m_aMenuButtons[i].m_cActive.activeInHierarchy)
					{
						this.m_aMenuButtons[i].m_cActive.SetActive(true);
						this.m_aMenuButtons[i].m_cDeactive.SetActive(false);
						this.m_iSelectIndex = i;
					}
				}
				else if (this.m_aMenuButtons[i].m_cActive.activeInHierarchy)
				{
					this.m_aMenuButtons[i].m_cActive.SetActive(false);
					this.m_aMenuButtons[i].m_cDeactive.SetActive(true);
				}
			}
			// Only pad indices Min to below Four are polled here, and a pad acts only when
			// GetGamePadOperatorIdListIndex returns GamePad.Index.Five for it. The break after
			// Decide or Cancel stops later pads from acting in the same frame.
			for (GamePad.Index index = GamePad.Index.Min; index < GamePad.Index.Four; index++)
			{
				ScrapDollInputManager.SetGamePadOperatorIndex(index);
				if (ScrapDollInputManager.GetGamePadOperatorIdListIndex(index) == GamePad.Index.Five)
				{
					if (ScrapDollInputManager.IsDecide(true))
					{
						SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1, 0f);
						// Key capture starts on the next UpdateUI call, since the mode check above
						// has already run this call.
						this.m_eDispMode = UIHomeKeyConfigMenu.UI_MODE.KeyInputMode;
						break;
					}
					if (ScrapDollInputManager.IsCancel())
					{
						SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL, 0f);
						// The operator index is reset to Min before leaving, as UpdateCloseUI also
						// does.
						ScrapDollInputManager.SetGamePadOperatorIndex(GamePad.Index.Min);
						SceneHome.BackScene(true);
						break;
					}
				}
			}
		}
		else if (this.m_eDispMode == UIHomeKeyConfigMenu.UI_MODE.KeyInputMode)
		{
			// The initial A is overwritten whenever _GetDownKeyCheck returns true and is not used
			// otherwise.
			KeyCode keyCode = KeyCode.A;
			if (this._GetDownKeyCheck(ref keyCode))
			{
				// Only the first eleven slots hold keys. With twelve buttons, pressing a key while
				// the last one is selected changes no binding but still returns to KeyList.
				if (this.m_iSelectIndex < this.m_aTempKeyCode.Length)
				{
					// Any slot already bound to the pressed key is cleared to None first, so a key
					// is bound to at most one slot. Example: with the defaults, assigning
					// DownArrow to slot 0 empties slot 1, and slot 0 becomes DownArrow.
					for (int j = 0; j < this.m_aTempKeyCode.Length; j++)
					{
						if (keyCode == this.m_aTempKeyCode[j])
						{
							this.m_aTempKeyCode[j] = KeyCode.None;
						}
					}
					this.m_aTempKeyCode[this.m_iSelectIndex] = keyCode;
				}
				// All sprites are redrawn so that a slot cleared to None also loses its image.
				this._ChangeButtonKeyImage(this.m_aTempKeyCode);
				this.m_eDispMode = UIHomeKeyConfigMenu.UI_MODE.KeyList;
			}
		}
		else if (this.m_eDispMode == UIHomeKeyConfigMenu.UI_MODE.SaveDialog)
		{
			// SaveDialog mode leaves the scene as soon as UpdateUI runs in it.
			SceneHome.BackScene(true);
		}
	}

	protected override void UpdateCloseUI(bool bChange)
	{
		// When bChange is true, the operator index goes back to Min before the part is hidden.
		if (bChange)
		{
			ScrapDollInputManager.SetGamePadOperatorIndex(GamePad.Index.Min);
			base.SetActive(false);
		}
	}

	protected override void Open()
	{
		base.SetActive(true);
		// The button matching the stored tutorial-menu index receives UI selection and the
		// highlight, and all others are dimmed. If the index matches no button, Open selects none
		// of them.
		int nTutorialMenuSelectedIndex = GameParam.GetGlobalGameParam().m_nTutorialMenuSelectedIndex;
		for (int i = 0; i < this.m_aMenuButtons.Length; i++)
		{
			if (nTutorialMenuSelectedIndex == i)
			{
				this.m_aMenuButtons[i].m_cButton.Select();
				this.m_aMenuButtons[i].m_cActive.SetActive(true);
				this.m_aMenuButtons[i].m_cDeactive.SetActive(false);
			}
			else
			{
				this.m_aMenuButtons[i].m_cActive.SetActive(false);
				this.m_aMenuButtons[i].m_cDeactive.SetActive(true);
			}
		}
		// Each open restarts from the default bindings, dropping edits made to m_aTempKeyCode
		// during an earlier open. Both arrays hold eleven entries, which CopyTo needs from index
		// 0.
		UIHomeKeyConfigMenu.m_aDefaultKeyCode.CopyTo(this.m_aTempKeyCode, 0);
		this._ChangeButtonKeyImage(this.m_aTempKeyCode);
		UIScreenManager.ChangeFocusParts(base.GetPartsID());
	}

	protected override void Close()
	{
		UIScreenManager.BackFocusParts();
	}

	/// <summary>
	/// Copies sprites from images under Menu/KeyImage, looked up by name. Each button's sprite is
	/// cleared first. It stays null when the index is past aList, when the key has no name (None or
	/// an unlisted key), or when no child has that name. With eleven keys and twelve buttons, the
	/// last button never gets a sprite here.
	/// </summary>
	private void _ChangeButtonKeyImage(KeyCode[] aList)
	{
		GameObject gameObject = base.transform.Find("Menu/KeyImage").gameObject;
		for (int i = 0; i < this.m_aMenuButtons.Length; i++)
		{
			this.m_aMenuButtons[i].m_cKeyImage.sprite = null;
			Transform transform = null;
			string text = (i < aList.Length) ? this._GetKeyCodeToSpriteFileName(aList[i]) : string.Empty;
			if (text != string.Empty)
			{
				transform = gameObject.transform.Find(text);
			}
			if (transform != null)
			{
				this.m_aMenuButtons[i].m_cKeyImage.sprite = transform.GetComponent<Image>().sprite;
			}
		}
	}

	/// <summary>
	/// Returns the child name under Menu/KeyImage for a key, or an empty string for any key not
	/// listed, including None. It lists the same keys _GetDownKeyCheck accepts, so every key that
	/// can be captured has a sprite name; adding a key to one list needs the other updated too.
	/// </summary>
	private string _GetKeyCodeToSpriteFileName(KeyCode code)
	{
		switch (code)
		{
		case KeyCode.Alpha0:
			return "UiTX_keyboard_00";
		case KeyCode.Alpha1:
			return "UiTX_keyboard_01";
		case KeyCode.Alpha2:
			return "UiTX_keyboard_02";
		case KeyCode.Alpha3:
			return "UiTX_keyboard_03";
		case KeyCode.Alpha4:
			return "UiTX_keyboard_04";
		case KeyCode.Alpha5:
			return "UiTX_keyboard_05";
		case KeyCode.Alpha6:
			return "UiTX_keyboard_06";
		case KeyCode.Alpha7:
			return "UiTX_keyboard_07";
		case KeyCode.Alpha8:
			return "UiTX_keyboard_08";
		case KeyCode.Alpha9:
			return "UiTX_keyboard_09";
		case KeyCode.DownArrow:
			return "UiTX_keyboard_ArrowDown";
		case KeyCode.LeftArrow:
			return "UiTX_keyboard_ArrowL";
		case KeyCode.RightArrow:
			return "UiTX_keyboard_ArrowR";
		case KeyCode.UpArrow:
			return "UiTX_keyboard_ArrowTop";
		case KeyCode.Backspace:
			return "UiTX_keyboard_BS";
		case KeyCode.Delete:
			return "UiTX_keyboard_DEL";
		case KeyCode.End:
			return "UiTX_keyboard_End";
		case KeyCode.Return:
			return "UiTX_keyboard_Enter";
		case KeyCode.Escape:
			return "UiTX_keyboard_Esc";
		case KeyCode.Home:
			return "UiTX_keyboard_Home";
		case KeyCode.Insert:
			return "UiTX_keyboard_INS";
		case KeyCode.A:
			return "UiTX_keyboard_keyA";
		case KeyCode.B:
			return "UiTX_keyboard_keyB";
		case KeyCode.C:
			return "UiTX_keyboard_keyC";
		case KeyCode.D:
			return "UiTX_keyboard_keyD";
		case KeyCode.E:
			return "UiTX_keyboard_keyE";
		case KeyCode.F:
			return "UiTX_keyboard_keyF";
		case KeyCode.G:
			return "UiTX_keyboard_keyG";
		case KeyCode.H:
			return "UiTX_keyboard_keyH";
		case KeyCode.I:
			return "UiTX_keyboard_keyI";
		case KeyCode.J:
			return "UiTX_keyboard_keyJ";
		case KeyCode.K:
			return "UiTX_keyboard_keyK";
		case KeyCode.L:
			return "UiTX_keyboard_keyL";
		case KeyCode.M:
			return "UiTX_keyboard_keyM";
		case KeyCode.N:
			return "UiTX_keyboard_keyN";
		case KeyCode.O:
			return "UiTX_keyboard_keyO";
		case KeyCode.P:
			return "UiTX_keyboard_keyP";
		case KeyCode.Q:
			return "UiTX_keyboard_keyQ";
		case KeyCode.R:
			return "UiTX_keyboard_keyR";
		case KeyCode.S:
			return "UiTX_keyboard_keyS";
		case KeyCode.T:
			return "UiTX_keyboard_keyT";
		case KeyCode.U:
			return "UiTX_keyboard_keyU";
		case KeyCode.V:
			return "UiTX_keyboard_keyV";
		case KeyCode.W:
			return "UiTX_keyboard_keyW";
		case KeyCode.X:
			return "UiTX_keyboard_keyX";
		case KeyCode.Y:
			return "UiTX_keyboard_keyY";
		case KeyCode.Z:
			return "UiTX_keyboard_keyZ";
		case KeyCode.Keypad0:
			return "UiTX_keyboard_Num00";
		case KeyCode.Keypad1:
			return "UiTX_keyboard_Num01";
		case KeyCode.Keypad2:
			return "UiTX_keyboard_Num02";
		case KeyCode.Keypad3:
			return "UiTX_keyboard_Num03";
		case KeyCode.Keypad4:
			return "UiTX_keyboard_Num04";
		case KeyCode.Keypad5:
			return "UiTX_keyboard_Num05";
		case KeyCode.Keypad6:
			return "UiTX_keyboard_Num06";
		case KeyCode.Keypad7:
			return "UiTX_keyboard_Num07";
		case KeyCode.Keypad8:
			return "UiTX_keyboard_Num08";
		case KeyCode.Keypad9:
			return "UiTX_keyboard_Num09";
		case KeyCode.KeypadMultiply:
			return "UiTX_keyboard_NumAsterisk";
		case KeyCode.KeypadEnter:
			return "UiTX_keyboard_NumEnter";
		case KeyCode.KeypadMinus:
			return "UiTX_keyboard_NumMinus";
		case KeyCode.KeypadPeriod:
			return "UiTX_keyboard_NumPeriod";
		case KeyCode.KeypadPlus:
			return "UiTX_keyboard_NumPlus";
		case KeyCode.KeypadDivide:
			return "UiTX_keyboard_NumSlash";
		case KeyCode.PageDown:
			return "UiTX_keyboard_PgDn";
		case KeyCode.PageUp:
			return "UiTX_keyboard_PgUp";
		case KeyCode.LeftShift:
			return "UiTX_keyboard_ShiftArrowL";
		case KeyCode.RightShift:
			return "UiTX_keyboard_ShiftlArrow";
		case KeyCode.Space:
			return "UiTX_keyboard_Space";
		case KeyCode.Tab:
			return "UiTX_keyboard_Tab";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Scans a fixed key list in order and reports the first key that Input.GetKeyDown marks as
	/// pressed this frame. If several go down in the same frame, the earliest in the list wins; for
	/// example, Alpha1 wins over A. pressKey is left unchanged when it returns false, and the list
	/// is rebuilt on every call.
	/// </summary>
	private bool _GetDownKeyCheck(ref KeyCode pressKey)
	{
		List<KeyCode> list = new List<KeyCode>();
		list.Add(KeyCode.Alpha0);
		list.Add(KeyCode.Alpha1);
		list.Add(KeyCode.Alpha2);
		list.Add(KeyCode.Alpha3);
		list.Add(KeyCode.Alpha4);
		list.Add(KeyCode.Alpha5);
		list.Add(KeyCode.Alpha6);
		list.Add(KeyCode.Alpha7);
		list.Add(KeyCode.Alpha8);
		list.Add(KeyCode.Alpha9);
		list.Add(KeyCode.DownArrow);
		list.Add(KeyCode.LeftArrow);
		list.Add(KeyCode.RightArrow);
		list.Add(KeyCode.UpArrow);
		list.Add(KeyCode.Backspace);
		list.Add(KeyCode.Delete);
		list.Add(KeyCode.End);
		list.Add(KeyCode.Return);
		list.Add(KeyCode.Escape);
		list.Add(KeyCode.Home);
		list.Add(KeyCode.Insert);
		list.Add(KeyCode.A);
		list.Add(KeyCode.B);
		list.Add(KeyCode.C);
		list.Add(KeyCode.D);
		list.Add(KeyCode.E);
		list.Add(KeyCode.F);
		list.Add(KeyCode.G);
		list.Add(KeyCode.H);
		list.Add(KeyCode.I);
		list.Add(KeyCode.J);
		list.Add(KeyCode.K);
		list.Add(KeyCode.L);
		list.Add(KeyCode.M);
		list.Add(KeyCode.N);
		list.Add(KeyCode.O);
		list.Add(KeyCode.P);
		list.Add(KeyCode.Q);
		list.Add(KeyCode.R);
		list.Add(KeyCode.S);
		list.Add(KeyCode.T);
		list.Add(KeyCode.U);
		list.Add(KeyCode.V);
		list.Add(KeyCode.W);
		list.Add(KeyCode.X);
		list.Add(KeyCode.Y);
		list.Add(KeyCode.Z);
		list.Add(KeyCode.Keypad0);
		list.Add(KeyCode.Keypad1);
		list.Add(KeyCode.Keypad2);
		list.Add(KeyCode.Keypad3);
		list.Add(KeyCode.Keypad4);
		list.Add(KeyCode.Keypad5);
		list.Add(KeyCode.Keypad6);
		list.Add(KeyCode.Keypad7);
		list.Add(KeyCode.Keypad8);
		list.Add(KeyCode.Keypad9);
		list.Add(KeyCode.KeypadMultiply);
		list.Add(KeyCode.KeypadEnter);
		list.Add(KeyCode.KeypadMinus);
		list.Add(KeyCode.KeypadPeriod);
		list.Add(KeyCode.KeypadPlus);
		list.Add(KeyCode.KeypadDivide);
		list.Add(KeyCode.PageDown);
		list.Add(KeyCode.PageUp);
		list.Add(KeyCode.LeftShift);
		list.Add(KeyCode.RightShift);
		list.Add(KeyCode.Space);
		list.Add(KeyCode.Tab);
		for (int i = 0; i < list.Count; i++)
		{
			if (Input.GetKeyDown(list[i]))
			{
				pressKey = list[i];
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Parent searched for the Button_NN children in Start.
	/// </summary>
	[SerializeField]
	private Transform m_cMenuTrans;

	[SerializeField]
	private UITextLocalize m_cInfoText;

	/// <summary>
	/// Slot index of the highlighted button; the next captured key is written to this slot.
	/// </summary>
	private int m_iSelectIndex;

	private UIHomeKeyConfigMenu.UI_MODE m_eDispMode;

	/// <summary>
	/// Default binding per slot, in button order; Open copies it into m_aTempKeyCode. It is public
	/// and static, so every instance and any other code share this one array.
	/// </summary>
	public static KeyCode[] m_aDefaultKeyCode = new KeyCode[]
	{
		KeyCode.UpArrow,
		KeyCode.DownArrow,
		KeyCode.LeftArrow,
		KeyCode.RightArrow,
		KeyCode.Space,
		KeyCode.C,
		KeyCode.Z,
		KeyCode.X,
		KeyCode.A,
		KeyCode.D,
		KeyCode.Escape
	};

	private readonly GameText.EGAMEID[] TUTORIAL_INFO_TABLE = new GameText.EGAMEID[]
	{
		GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_00,
		GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_01,
		GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_02,
		GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_03,
		GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_04,
		GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_05,
		GameText.EGAMEID.eHOME_TUTORIAL_MENU_INFO_06
	};

	/// <summary>
	/// Filled in Start, one entry per Button_NN child.
	/// </summary>
	private UIHomeKeyConfigMenu.MenuButton[] m_aMenuButtons = new UIHomeKeyConfigMenu.MenuButton[12];

	/// <summary>
	/// Working copy of the bindings edited in KeyInputMode; same length as m_aDefaultKeyCode.
	/// </summary>
	private KeyCode[] m_aTempKeyCode = new KeyCode[11];

	/// <summary>
	/// KeyList follows the selection and waits for Decide or Cancel, KeyInputMode waits for a key,
	/// and SaveDialog leaves the scene.
	/// </summary>
	public enum UI_MODE
	{
		KeyList,
		KeyInputMode,
		SaveDialog
	}

	/// <summary>
	/// References for one menu button and its child images, resolved once in Start.
	/// </summary>
	private class MenuButton
	{
		public GameObject m_cGameObject;

		public Transform m_cTrans;

		public Button m_cButton;

		public GameObject m_cActive;

		public GameObject m_cDeactive;

		public Image m_cKeyImage;
	}
}
