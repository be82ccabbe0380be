/*
 * Runs the rule-settings panel of a battle preparation menu for three battle modes: point,
 * survival and junk steal. Start looks up the UI widgets by child name once and stores them in one
 * nested data object, so Open, Close and UpdateUI all depend on Start having run first. Open shows
 * only the active mode's panel and loads the stored rule values from GameParam into the widgets.
 * UpdateUI reads the currently selected UI object and writes the player's changes back into
 * GameParam. It has two input states: normal navigation between controls, and a digit-editing
 * state, tracked by m_bDefaultPointSelect, where up and down change one digit of a four-digit
 * default point entry until cancel is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeBattlePrepareMenu_Rule : MonoBehaviour
{
	/// <summary>
	/// One digit column of a default point entry: its button, the text that shows the digit, the
	/// digit itself, and the up and down arrow images shown while that digit is being edited.
	/// </summary>
	private class UIButtonValueData
	{
		public Button m_cButton;

		public Text m_cValue;

		/// <summary>
		/// Holds the digit, 0 to 9, that CalcSumJunkPoint reads; the Text only mirrors it, so both
		/// must be updated together.
		/// </summary>
		public int m_nValue;

		public Image m_cUpCursor;

		public Image m_cDownCursor;
	}

	/// <summary>
	/// One default point entry: its container object, the Selectable that gets focus back when
	/// editing is cancelled, its highlight cursor, and four digit columns. Index 0 is the thousands
	/// digit, and m_nSelectedIndex is the column currently being edited.
	/// </summary>
	private class UIDefaultPointData
	{
		public Transform m_cTrans;

		public Selectable m_cSelectable;

		public Image m_cCursor;

		/// <summary>
		/// Four columns limit an entry to 0–9999; InitDefaultPointValue drops any higher digits.
		/// </summary>
		public UIButtonValueData[] m_aValues = new UIButtonValueData[4];

		public int m_nSelectedIndex;
	}

	/// <summary>
	/// Holds every widget reference for the three mode panels; it is filled by Start.
	/// </summary>
	private class UIRuleButtonData
	{
		public Transform m_cTrans;

		public Transform m_cPoint_Trans;

		public Transform m_cPoint_LimiteTimeTrans;

		public UISelectButtonData m_cPoint_LimiteTimeButton;

		public Transform m_cPoint_DefaultPointTrans;

		public Button m_cPoint_DefaultButton;

		public Image m_cPoint_DefaultButtonCursor;

		public Transform m_cSurvival_Trans;

		public UISelectButtonData m_cSurvival_LimiteTimeButton;

		public Transform m_cSurvival_LimiteTimeTrans;

		public UISelectButtonData m_cSurvival_LifeButton;

		public Transform m_cSurvival_LifeTrans;

		public Transform m_cSurvival_DefaultPointTrans;

		public Button m_cSurvival_DefaultButton;

		public Image m_cSurvival_DefaultButtonCursor;

		public Transform m_cJunkSteal_Trans;

		public Transform m_cJunkSteal_LimiteTimeTrans;

		public UISelectButtonData m_cJunkSteal_LimiteTimeButton;

		public Transform m_cJunkSteal_DefaultPointTrans;

		public Button m_cJunkSteal_DefaultButton;

		public Image m_cJunkSteal_DefaultButtonCursor;

		/// <summary>
		/// Four entries per mode, with indices that match m_anDefaultPoints in that mode's
		/// GameParam rule parameters.
		/// </summary>
		public UIDefaultPointData[] m_aPoint_DefaultPointList = new UIDefaultPointData[4];

		public UIDefaultPointData[] m_aSurvival_DefaultPointList = new UIDefaultPointData[4];

		public UIDefaultPointData[] m_aJunkSteal_DefaultPointList = new UIDefaultPointData[4];
	}

	private const int MAX_POINT_COUNT = 9;

	private const int MIN_POINT_COUNT = 0;

	/// <summary>
	/// True while digits are being edited. UpdateDefaultPointSelected sets it on decide, and cancel
	/// in UpdateDefaultPointData, Open and Close clear it. While it is set,
	/// UpdateDefaultPointSelected returns early and UpdateUI routes input to the digits.
	/// </summary>
	private bool m_bDefaultPointSelect;

	/// <summary>
	/// Index, within the active mode's entry list, of the entry being edited; it is read only while
	/// m_bDefaultPointSelect is true.
	/// </summary>
	private int m_nDefaultPointSelectedIndex;

	private UIRuleButtonData m_cRuleButtonData = new UIRuleButtonData();

	/// <summary>
	/// The three mode panels are set up the same way: time selector, default button with its
	/// cursor, and four point entries with their cursors hidden. Survival also gets a life
	/// selector.
	/// </summary>
	private void Start()
	{
		m_cRuleButtonData.m_cTrans = base.transform;
		m_cRuleButtonData.m_cPoint_Trans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cTrans, "PointMatch");
		m_cRuleButtonData.m_cPoint_LimiteTimeTrans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cPoint_Trans, "LimitTime");
		m_cRuleButtonData.m_cPoint_LimiteTimeButton = UIUtility.GetSelectButtonData(m_cRuleButtonData.m_cPoint_LimiteTimeTrans, "Button_Time");
		// The selector's left and right images are hidden as soon as the selector is looked up.
		m_cRuleButtonData.m_cPoint_LimiteTimeButton.m_cLeftImage.enabled = false;
		m_cRuleButtonData.m_cPoint_LimiteTimeButton.m_cRightImage.enabled = false;
		m_cRuleButtonData.m_cPoint_DefaultButton = UIUtility.GetComponent<Button>(m_cRuleButtonData.m_cPoint_Trans, "Button_Default");
		m_cRuleButtonData.m_cPoint_DefaultButtonCursor = UIUtility.GetComponent<Image>(m_cRuleButtonData.m_cPoint_DefaultButton.transform, "Image_Cursor");
		m_cRuleButtonData.m_cPoint_DefaultPointTrans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cPoint_Trans, "DefaultJunkPoint");
		for (int i = 0; i < m_cRuleButtonData.m_aPoint_DefaultPointList.Length; i++)
		{
			// i.ToString("00") gives the child names Obj_Point_00 through Obj_Point_03.
			m_cRuleButtonData.m_aPoint_DefaultPointList[i] = GetDefaultPointCountData(m_cRuleButtonData.m_cPoint_DefaultPointTrans, "Obj_Point_" + i.ToString("00"));
			m_cRuleButtonData.m_aPoint_DefaultPointList[i].m_cCursor.enabled = false;
		}
		m_cRuleButtonData.m_cSurvival_Trans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cTrans, "SurvivalMatch");
		m_cRuleButtonData.m_cSurvival_LimiteTimeTrans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cSurvival_Trans, "LimitTime");
		m_cRuleButtonData.m_cSurvival_LimiteTimeButton = UIUtility.GetSelectButtonData(m_cRuleButtonData.m_cSurvival_LimiteTimeTrans, "Button_Time");
		m_cRuleButtonData.m_cSurvival_LimiteTimeButton.m_cLeftImage.enabled = false;
		m_cRuleButtonData.m_cSurvival_LimiteTimeButton.m_cRightImage.enabled = false;
		m_cRuleButtonData.m_cSurvival_LifeTrans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cSurvival_Trans, "Life");
		// UpdateRuleCanvas stores the selected index plus one as the life count, so the five
		// labels, index 0 to 4, match lives 1 to 5.
		m_cRuleButtonData.m_cSurvival_LifeButton = UIUtility.GetSelectButtonData(m_cRuleButtonData.m_cSurvival_LifeTrans, "Button_Life", false, new string[5]
		{
			"1",
			"2",
			"3",
			"4",
			"5"
		});
		m_cRuleButtonData.m_cSurvival_LifeButton.m_cLeftImage.enabled = false;
		m_cRuleButtonData.m_cSurvival_LifeButton.m_cRightImage.enabled = false;
		m_cRuleButtonData.m_cSurvival_DefaultButton = UIUtility.GetComponent<Button>(m_cRuleButtonData.m_cSurvival_Trans, "Button_Default");
		m_cRuleButtonData.m_cSurvival_DefaultButtonCursor = UIUtility.GetComponent<Image>(m_cRuleButtonData.m_cSurvival_DefaultButton.transform, "Image_Cursor");
		m_cRuleButtonData.m_cSurvival_DefaultPointTrans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cSurvival_Trans, "DefaultJunkPoint");
		for (int j = 0; j < m_cRuleButtonData.m_aSurvival_DefaultPointList.Length; j++)
		{
			m_cRuleButtonData.m_aSurvival_DefaultPointList[j] = GetDefaultPointCountData(m_cRuleButtonData.m_cSurvival_DefaultPointTrans, "Obj_Point_" + j.ToString("00"));
			m_cRuleButtonData.m_aSurvival_DefaultPointList[j].m_cCursor.enabled = false;
		}
		m_cRuleButtonData.m_cJunkSteal_Trans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cTrans, "JunkStealMatch");
		m_cRuleButtonData.m_cJunkSteal_LimiteTimeTrans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cJunkSteal_Trans, "LimitTime");
		m_cRuleButtonData.m_cJunkSteal_LimiteTimeButton = UIUtility.GetSelectButtonData(m_cRuleButtonData.m_cJunkSteal_LimiteTimeTrans, "Button_Time");
		m_cRuleButtonData.m_cJunkSteal_LimiteTimeButton.m_cLeftImage.enabled = false;
		m_cRuleButtonData.m_cJunkSteal_LimiteTimeButton.m_cRightImage.enabled = false;
		m_cRuleButtonData.m_cJunkSteal_DefaultButton = UIUtility.GetComponent<Button>(m_cRuleButtonData.m_cJunkSteal_Trans, "Button_Default");
		m_cRuleButtonData.m_cJunkSteal_DefaultButtonCursor = UIUtility.GetComponent<Image>(m_cRuleButtonData.m_cJunkSteal_DefaultButton.transform, "Image_Cursor");
		m_cRuleButtonData.m_cJunkSteal_DefaultPointTrans = UIUtility.GetComponent<Transform>(m_cRuleButtonData.m_cJunkSteal_Trans, "DefaultJunkPoint");
		for (int k = 0; k < m_cRuleButtonData.m_aJunkSteal_DefaultPointList.Length; k++)
		{
			m_cRuleButtonData.m_aJunkSteal_DefaultPointList[k] = GetDefaultPointCountData(m_cRuleButtonData.m_cJunkSteal_DefaultPointTrans, "Obj_Point_" + k.ToString("00"));
			m_cRuleButtonData.m_aJunkSteal_DefaultPointList[k].m_cCursor.enabled = false;
		}
	}

	/// <summary>
	/// Builds one entry. Its Selectable is looked up with a null name, and its digit buttons are
	/// Button_00 to Button_03, each with the Text, Image_Up and Image_Down children.
	/// </summary>
	private UIDefaultPointData GetDefaultPointCountData(Transform cParent, string strName)
	{
		UIDefaultPointData cPointData = new UIDefaultPointData();
		cPointData.m_cTrans = UIUtility.GetComponent<Transform>(cParent, strName);
		cPointData.m_cSelectable = UIUtility.GetComponent<Selectable>(cPointData.m_cTrans, null);
		cPointData.m_cCursor = UIUtility.GetComponent<Image>(cPointData.m_cTrans, "Image_Cursor");
		for (int i = 0; i < cPointData.m_aValues.Length; i++)
		{
			UIButtonValueData cValueData = new UIButtonValueData();
			cValueData.m_cButton = UIUtility.GetComponent<Button>(cPointData.m_cTrans, "Button_" + i.ToString("00"));
			cValueData.m_cValue = UIUtility.GetComponent<Text>(cValueData.m_cButton.transform, "Text");
			cValueData.m_cUpCursor = UIUtility.GetComponent<Image>(cValueData.m_cButton.transform, "Image_Up");
			cValueData.m_cDownCursor = UIUtility.GetComponent<Image>(cValueData.m_cButton.transform, "Image_Down");
			cPointData.m_aValues[i] = cValueData;
		}
		return cPointData;
	}

	/// <summary>
	/// Does nothing when no object is selected. UpdateRuleCanvas runs first, and a decide press
	/// there can switch on editing within the same call. At that moment the entry container is
	/// selected, not a digit button, so UpdateDefaultPointData finds no match and edits digit 0.
	/// </summary>
	public void UpdateUI()
	{
		GameObject selectedGameObject = UIUtility.GetSelectedGameObject();
		if (selectedGameObject != null)
		{
			int instanceID = selectedGameObject.GetInstanceID();
			UpdateRuleCanvas(instanceID);
			if (m_bDefaultPointSelect)
			{
				if (GameParam.GetBattleMode() == EBATTLE_MODE.ePOINT)
				{
					UIDefaultPointData cPointData = m_cRuleButtonData.m_aPoint_DefaultPointList[m_nDefaultPointSelectedIndex];
					UpdateDefaultPointData(cPointData, instanceID);
					// The sum is written back on every call while editing, so GameParam always
					// holds the shown digits; for example, digits 0,1,2,5 store 125.
					GameParam.GetBattleRuleParam(EBATTLE_MODE.ePOINT).m_anDefaultPoints[m_nDefaultPointSelectedIndex] = CalcSumJunkPoint(cPointData);
				}
				else if (GameParam.GetBattleMode() == EBATTLE_MODE.eSURVIVAL)
				{
					UIDefaultPointData cSurvivalData = m_cRuleButtonData.m_aSurvival_DefaultPointList[m_nDefaultPointSelectedIndex];
					UpdateDefaultPointData(cSurvivalData, instanceID);
					GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_anDefaultPoints[m_nDefaultPointSelectedIndex] = CalcSumJunkPoint(cSurvivalData);
				}
				else if (GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
				{
					UIDefaultPointData cJunkStealData = m_cRuleButtonData.m_aJunkSteal_DefaultPointList[m_nDefaultPointSelectedIndex];
					UpdateDefaultPointData(cJunkStealData, instanceID);
					GameParam.GetBattleRuleParam(EBATTLE_MODE.eJUNK_STEAL).m_anDefaultPoints[m_nDefaultPointSelectedIndex] = CalcSumJunkPoint(cJunkStealData);
				}
			}
			// All three default buttons are checked whichever mode is active. Decide on a button
			// resets that mode's rules in GameParam, then reloads its widgets so the panel shows
			// the reset values.
			if (instanceID == m_cRuleButtonData.m_cPoint_DefaultButton.gameObject.GetInstanceID())
			{
				m_cRuleButtonData.m_cPoint_DefaultButtonCursor.enabled = true;
				if (ScrapDollInputManager.IsDecide())
				{
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
					GameParam.SetDefaultBattleRule(EBATTLE_MODE.ePOINT);
					SetRuleGameParamRefresh(EBATTLE_MODE.ePOINT);
				}
			}
			else
			{
				m_cRuleButtonData.m_cPoint_DefaultButtonCursor.enabled = false;
			}
			if (instanceID == m_cRuleButtonData.m_cSurvival_DefaultButton.gameObject.GetInstanceID())
			{
				m_cRuleButtonData.m_cSurvival_DefaultButtonCursor.enabled = true;
				if (ScrapDollInputManager.IsDecide())
				{
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
					GameParam.SetDefaultBattleRule(EBATTLE_MODE.eSURVIVAL);
					SetRuleGameParamRefresh(EBATTLE_MODE.eSURVIVAL);
				}
			}
			else
			{
				m_cRuleButtonData.m_cSurvival_DefaultButtonCursor.enabled = false;
			}
			if (instanceID == m_cRuleButtonData.m_cJunkSteal_DefaultButton.gameObject.GetInstanceID())
			{
				m_cRuleButtonData.m_cJunkSteal_DefaultButtonCursor.enabled = true;
				if (ScrapDollInputManager.IsDecide())
				{
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
					GameParam.SetDefaultBattleRule(EBATTLE_MODE.eJUNK_STEAL);
					SetRuleGameParamRefresh(EBATTLE_MODE.eJUNK_STEAL);
				}
			}
			else
			{
				m_cRuleButtonData.m_cJunkSteal_DefaultButtonCursor.enabled = false;
			}
		}
	}

	/// <summary>
	/// Splits each stored point into decimal digits, filling columns from the last one backwards.
	/// For example, 125 becomes [0,1,2,5], and 12345 becomes [2,3,4,5] because only four digits
	/// fit. aPoints needs at least as many items as aData. The edited digit is reset to the first
	/// column.
	/// </summary>
	private void InitDefaultPointValue(ref UIDefaultPointData[] aData, int[] aPoints)
	{
		for (int i = 0; i < aData.Length; i++)
		{
			aData[i].m_nSelectedIndex = 0;
			int nPoint = aPoints[i];
			for (int nDigit = aData[i].m_aValues.Length - 1; nDigit >= 0; nDigit--)
			{
				int nValue = nPoint % 10;
				aData[i].m_aValues[nDigit].m_nValue = nValue;
				aData[i].m_aValues[nDigit].m_cValue.text = nValue.ToString();
				nPoint /= 10;
			}
		}
	}

	/// <summary>
	/// Reloads one mode's widgets from GameParam: the time labels, the selector indices and the
	/// default point digits. A mode other than these three changes nothing.
	/// </summary>
	private void SetRuleGameParamRefresh(EBATTLE_MODE eMode)
	{
		if (eMode == EBATTLE_MODE.ePOINT)
		{
			// The three labels come from one text template with {TIME} set to 1, 2 and 3. They
			// match UpdateRuleCanvas, which stores (index+1)*60, so the options are 60, 120 and
			// 180.
			UIUtility.SetButtonSelectDisplayNames(m_cRuleButtonData.m_cPoint_LimiteTimeButton, new string[3]
			{
				GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_17).Replace("{TIME}", "1"),
				GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_17).Replace("{TIME}", "2"),
				GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_17).Replace("{TIME}", "3")
			});
			UIUtility.InitButtonSelectData(m_cRuleButtonData.m_cPoint_LimiteTimeButton, GameParam.GetBattleRuleParam(EBATTLE_MODE.ePOINT).m_nUILimiteTimeIndex, false);
			InitDefaultPointValue(ref m_cRuleButtonData.m_aPoint_DefaultPointList, GameParam.GetBattleRuleParam(EBATTLE_MODE.ePOINT).m_anDefaultPoints);
		}
		else if (eMode == EBATTLE_MODE.eSURVIVAL)
		{
			UIUtility.SetButtonSelectDisplayNames(m_cRuleButtonData.m_cSurvival_LimiteTimeButton, new string[3]
			{
				GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_17).Replace("{TIME}", "1"),
				GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_17).Replace("{TIME}", "2"),
				GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_17).Replace("{TIME}", "3")
			});
			UIUtility.InitButtonSelectData(m_cRuleButtonData.m_cSurvival_LimiteTimeButton, GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_nUILimiteTimeIndex, false);
			UIUtility.InitButtonSelectData(m_cRuleButtonData.m_cSurvival_LifeButton, GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_nUIPlayerLifeIndex, false);
			InitDefaultPointValue(ref m_cRuleButtonData.m_aSurvival_DefaultPointList, GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_anDefaultPoints);
		}
		else if (eMode == EBATTLE_MODE.eJUNK_STEAL)
		{
			UIUtility.SetButtonSelectDisplayNames(m_cRuleButtonData.m_cJunkSteal_LimiteTimeButton, new string[3]
			{
				GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_17).Replace("{TIME}", "1"),
				GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_17).Replace("{TIME}", "2"),
				GameTextManager.GetText(GameText.EGAMEID.eHOME_BATTLE_PREPARE_17).Replace("{TIME}", "3")
			});
			UIUtility.InitButtonSelectData(m_cRuleButtonData.m_cJunkSteal_LimiteTimeButton, GameParam.GetBattleRuleParam(EBATTLE_MODE.eJUNK_STEAL).m_nUILimiteTimeIndex, false);
			InitDefaultPointValue(ref m_cRuleButtonData.m_aJunkSteal_DefaultPointList, GameParam.GetBattleRuleParam(EBATTLE_MODE.eJUNK_STEAL).m_anDefaultPoints);
		}
	}

	/// <summary>
	/// First checks which digit button is selected; if none matches, the previous m_nSelectedIndex
	/// is kept. The selected digit then changes by input and wraps without carrying: 9 up becomes
	/// 0, 0 down becomes 9, and the other columns stay as they are.
	/// </summary>
	private void UpdateDefaultPointData(UIDefaultPointData cPointData, int nSelectedInstanceID)
	{
		for (int i = 0; i < cPointData.m_aValues.Length; i++)
		{
			if (cPointData.m_aValues[i].m_cButton.gameObject.GetInstanceID() == nSelectedInstanceID)
			{
				cPointData.m_nSelectedIndex = i;
				break;
			}
		}
		int nSelectedIndex = cPointData.m_nSelectedIndex;
		int nValue = cPointData.m_aValues[nSelectedIndex].m_nValue;
		if (ScrapDollInputManager.IsVerticalUp())
		{
			nValue++;
			if (nValue > 9)
			{
				nValue = 0;
			}
			SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
		}
		else if (ScrapDollInputManager.IsVerticalDown())
		{
			nValue--;
			if (nValue < 0)
			{
				nValue = 9;
			}
			SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
		}
		// Arrows are shown only on the column being edited.
		for (int j = 0; j < cPointData.m_aValues.Length; j++)
		{
			cPointData.m_aValues[j].m_cUpCursor.enabled = (nSelectedIndex == j);
			cPointData.m_aValues[j].m_cDownCursor.enabled = (nSelectedIndex == j);
		}
		// Written on every call, even with no input, so the text always matches m_nValue.
		cPointData.m_aValues[nSelectedIndex].m_cValue.text = nValue.ToString();
		cPointData.m_aValues[nSelectedIndex].m_nValue = nValue;
		// Cancel gives focus back to the entry and leaves editing. UpdateUI still stores the sum
		// after this returns, so the last change is kept.
		if (ScrapDollInputManager.IsCancel())
		{
			for (int k = 0; k < cPointData.m_aValues.Length; k++)
			{
				cPointData.m_aValues[k].m_cUpCursor.enabled = false;
				cPointData.m_aValues[k].m_cDownCursor.enabled = false;
			}
			cPointData.m_cSelectable.Select();
			m_bDefaultPointSelect = false;
		}
	}

	/// <summary>
	/// Reverses InitDefaultPointValue, giving a result from 0 to 9999: [0,1,2,5] gives 0+100+20+5 =
	/// 125.
	/// </summary>
	private int CalcSumJunkPoint(UIDefaultPointData cPointData)
	{
		int nSum = 0;
		nSum += cPointData.m_aValues[0].m_nValue * 1000;
		nSum += cPointData.m_aValues[1].m_nValue * 100;
		nSum += cPointData.m_aValues[2].m_nValue * 10;
		return nSum + cPointData.m_aValues[3].m_nValue;
	}

	/// <summary>
	/// Shows only the active mode's panel, passes the selection to its point entries, then to its
	/// selectors. UpdateButtonSelectData returns the selector's current index, and a sound plays
	/// only when it differs from the stored index. This runs on every UpdateUI, including while
	/// digits are being edited.
	/// </summary>
	private void UpdateRuleCanvas(int nSelectedInstanceID)
	{
		int nIndex = 0;
		if (GameParam.GetBattleMode() == EBATTLE_MODE.ePOINT)
		{
			m_cRuleButtonData.m_cPoint_Trans.gameObject.SetActive(true);
			m_cRuleButtonData.m_cSurvival_Trans.gameObject.SetActive(false);
			m_cRuleButtonData.m_cJunkSteal_Trans.gameObject.SetActive(false);
			UpdateDefaultPointSelected(ref m_cRuleButtonData.m_aPoint_DefaultPointList, nSelectedInstanceID);
			nIndex = UIUtility.UpdateButtonSelectData(m_cRuleButtonData.m_cPoint_LimiteTimeButton, nSelectedInstanceID);
			if (GameParam.GetBattleRuleParam(EBATTLE_MODE.ePOINT).m_nUILimiteTimeIndex != nIndex)
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
			}
			// Time limit in seconds from the index: index 1 gives (1+1)*60 = 120.
			GameParam.GetBattleRuleParam(EBATTLE_MODE.ePOINT).m_nLimiteTime = (nIndex + 1) * 60;
			GameParam.GetBattleRuleParam(EBATTLE_MODE.ePOINT).m_nUILimiteTimeIndex = nIndex;
		}
		else if (GameParam.GetBattleMode() == EBATTLE_MODE.eSURVIVAL)
		{
			m_cRuleButtonData.m_cPoint_Trans.gameObject.SetActive(false);
			m_cRuleButtonData.m_cSurvival_Trans.gameObject.SetActive(true);
			m_cRuleButtonData.m_cJunkSteal_Trans.gameObject.SetActive(false);
			UpdateDefaultPointSelected(ref m_cRuleButtonData.m_aSurvival_DefaultPointList, nSelectedInstanceID);
			nIndex = UIUtility.UpdateButtonSelectData(m_cRuleButtonData.m_cSurvival_LimiteTimeButton, nSelectedInstanceID);
			if (GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_nUILimiteTimeIndex != nIndex)
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
			}
			GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_nLimiteTime = (nIndex + 1) * 60;
			GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_nUILimiteTimeIndex = nIndex;
			// nIndex is reused for the life selector, and life is stored as index+1.
			nIndex = UIUtility.UpdateButtonSelectData(m_cRuleButtonData.m_cSurvival_LifeButton, nSelectedInstanceID);
			if (GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_nUIPlayerLifeIndex != nIndex)
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
			}
			GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_nPlayerLife = nIndex + 1;
			GameParam.GetBattleRuleParam(EBATTLE_MODE.eSURVIVAL).m_nUIPlayerLifeIndex = nIndex;
		}
		else if (GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
		{
			m_cRuleButtonData.m_cPoint_Trans.gameObject.SetActive(false);
			m_cRuleButtonData.m_cSurvival_Trans.gameObject.SetActive(false);
			m_cRuleButtonData.m_cJunkSteal_Trans.gameObject.SetActive(true);
			UpdateDefaultPointSelected(ref m_cRuleButtonData.m_aJunkSteal_DefaultPointList, nSelectedInstanceID);
			nIndex = UIUtility.UpdateButtonSelectData(m_cRuleButtonData.m_cJunkSteal_LimiteTimeButton, nSelectedInstanceID);
			if (GameParam.GetBattleRuleParam(EBATTLE_MODE.eJUNK_STEAL).m_nUILimiteTimeIndex != nIndex)
			{
				SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE);
			}
			GameParam.GetBattleRuleParam(EBATTLE_MODE.eJUNK_STEAL).m_nLimiteTime = (nIndex + 1) * 60;
			GameParam.GetBattleRuleParam(EBATTLE_MODE.eJUNK_STEAL).m_nUILimiteTimeIndex = nIndex;
		}
	}

	/// <summary>
	/// Skipped while editing, so entry cursors stay as they were when editing began. Otherwise only
	/// the entry whose container is selected is highlighted, and decide on it starts editing: it
	/// records the entry, gives focus to its first digit button and resets the edited column.
	/// </summary>
	private void UpdateDefaultPointSelected(ref UIDefaultPointData[] aData, int nSelectedInstanceID)
	{
		if (m_bDefaultPointSelect)
		{
			return;
		}
		for (int i = 0; i < aData.Length; i++)
		{
			GameObject cPointObject = aData[i].m_cTrans.gameObject;
			if (cPointObject.GetInstanceID() == nSelectedInstanceID)
			{
				aData[i].m_cCursor.enabled = true;
				if (ScrapDollInputManager.IsDecide())
				{
					m_nDefaultPointSelectedIndex = i;
					m_bDefaultPointSelect = true;
					// Focus moves to a digit button so that the next UpdateDefaultPointData call
					// can match it by instance ID.
					aData[i].m_aValues[0].m_cButton.Select();
					aData[i].m_nSelectedIndex = 0;
					SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_03);
				}
			}
			else
			{
				aData[i].m_cCursor.enabled = false;
			}
		}
	}

	/// <summary>
	/// Gives focus to the active mode's time selector and shows only that mode's panel. It hides
	/// the digit arrows in every mode and reloads all three modes from GameParam, not only the
	/// active one. It then leaves editing and activates this object.
	/// </summary>
	public void Open()
	{
		if (GameParam.GetBattleMode() == EBATTLE_MODE.ePOINT)
		{
			m_cRuleButtonData.m_cPoint_LimiteTimeButton.m_cButton.Select();
			m_cRuleButtonData.m_cPoint_Trans.gameObject.SetActive(true);
			m_cRuleButtonData.m_cSurvival_Trans.gameObject.SetActive(false);
			m_cRuleButtonData.m_cJunkSteal_Trans.gameObject.SetActive(false);
		}
		else if (GameParam.GetBattleMode() == EBATTLE_MODE.eSURVIVAL)
		{
			m_cRuleButtonData.m_cSurvival_LimiteTimeButton.m_cButton.Select();
			m_cRuleButtonData.m_cPoint_Trans.gameObject.SetActive(false);
			m_cRuleButtonData.m_cSurvival_Trans.gameObject.SetActive(true);
			m_cRuleButtonData.m_cJunkSteal_Trans.gameObject.SetActive(false);
		}
		else if (GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
		{
			m_cRuleButtonData.m_cJunkSteal_LimiteTimeButton.m_cButton.Select();
			m_cRuleButtonData.m_cPoint_Trans.gameObject.SetActive(false);
			m_cRuleButtonData.m_cSurvival_Trans.gameObject.SetActive(false);
			m_cRuleButtonData.m_cJunkSteal_Trans.gameObject.SetActive(true);
		}
		for (int i = 0; i < m_cRuleButtonData.m_aSurvival_DefaultPointList.Length; i++)
		{
			for (int j = 0; j < m_cRuleButtonData.m_aSurvival_DefaultPointList[i].m_aValues.Length; j++)
			{
				m_cRuleButtonData.m_aSurvival_DefaultPointList[i].m_aValues[j].m_cDownCursor.enabled = false;
				m_cRuleButtonData.m_aSurvival_DefaultPointList[i].m_aValues[j].m_cUpCursor.enabled = false;
			}
		}
		for (int k = 0; k < m_cRuleButtonData.m_aPoint_DefaultPointList.Length; k++)
		{
			for (int l = 0; l < m_cRuleButtonData.m_aPoint_DefaultPointList[k].m_aValues.Length; l++)
			{
				m_cRuleButtonData.m_aPoint_DefaultPointList[k].m_aValues[l].m_cDownCursor.enabled = false;
				m_cRuleButtonData.m_aPoint_DefaultPointList[k].m_aValues[l].m_cUpCursor.enabled = false;
			}
		}
		for (int m = 0; m < m_cRuleButtonData.m_aJunkSteal_DefaultPointList.Length; m++)
		{
			for (int n = 0; n < m_cRuleButtonData.m_aJunkSteal_DefaultPointList[m].m_aValues.Length; n++)
			{
				m_cRuleButtonData.m_aJunkSteal_DefaultPointList[m].m_aValues[n].m_cDownCursor.enabled = false;
				m_cRuleButtonData.m_aJunkSteal_DefaultPointList[m].m_aValues[n].m_cUpCursor.enabled = false;
			}
		}
		SetRuleGameParamRefresh(EBATTLE_MODE.ePOINT);
		SetRuleGameParamRefresh(EBATTLE_MODE.eSURVIVAL);
		SetRuleGameParamRefresh(EBATTLE_MODE.eJUNK_STEAL);
		m_bDefaultPointSelect = false;
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Hides the panel and resets the editing state; the values already written to GameParam are
	/// left as they are.
	/// </summary>
	public void Close()
	{
		base.gameObject.SetActive(false);
		m_bDefaultPointSelect = false;
		m_nDefaultPointSelectedIndex = 0;
	}

	/// <summary>
	/// Reports whether digit editing is active; cancel input in this state is handled by
	/// UpdateDefaultPointData.
	/// </summary>
	public bool IsInputDefaultJunkPointSelect()
	{
		return m_bDefaultPointSelect;
	}
}
