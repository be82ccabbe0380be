/*
 * Turns Unity pointer events on a UI element into calls on a parent UIPartsBase, each carrying
 * this button's type and select ID. Every handler writes the pointer data, trigger type and
 * pressed object into one reused UIButtonEventData and passes it by ref. A press starts a timer
 * that Update advances each frame. While pressed, Update reports a press every frame, and a long
 * press every frame once the threshold is reached. This continues until up, exit, enter or
 * ReleasegPressed clears the press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

using UI;


//===========================================================.
// ボタンコンポーネント.
//===========================================================.
[AddComponentMenu("UI/UIPartsButton")]
public class UIPartsButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler {
	/// <summary>
	/// Sent with every call so the parent can tell which of its buttons raised it.
	/// </summary>
	[SerializeField]									//. ボタンタイプ.
	private EUI_BUTTON_TYPE m_eButtonType;
	/// <summary>
	/// Start fills this when it is left empty, and every handler uses it without a null check.
	/// </summary>
	[SerializeField]
	protected	UIPartsBase			m_cParentParts;		//. パーツ親.
	public	static readonly UIButtonEventData s_cEmptyButtonEventData = new UIButtonEventData();

	//===========================================================.
	// ロングプレスシステムの.
	//===========================================================.
	private bool m_bPressed = false;
	/// <summary>
	/// Grows by GlobalParam.s_DeltaTime while pressed and stops growing once it reaches
	/// m_fLongPressAction.
	/// </summary>
	private	float m_fLongPressTime = 0f;

	[SerializeField]
	protected	Image				m_cImage;			//. 画像.
	[SerializeField]
	protected	Text				m_cText;			//. テキスト.
	/// <summary>
	/// These are bit flags. eRELEASE makes a click call OnClick, and eDOWN makes a press call
	/// OnClick, so with both set one tap calls OnClick twice with different trigger types.
	/// </summary>
	[SerializeField]
	[EnumFlags]
	private	EUI_BUTTON_TRIGGER_TYPE	m_eTriggerType = EUI_BUTTON_TRIGGER_TYPE.eRELEASE;	//. 通知するトリガー.
	[SerializeField]
	protected	int					m_nSelectID = -1;	//. 選択ID.
	[SerializeField]
	protected	float				m_fLongPressAction = 0.5f;	//. ロングプレスと判定する時間.

	/// <summary>
	/// Reused for every call, so its fields hold whatever the last handler wrote.
	/// </summary>
	private	UIButtonEventData	m_cButtonEventcData = new UIButtonEventData();

	//===========================================================.
	// ロングプレスの時間を取得できる.
	//===========================================================.
	public float LongPressActionTime {
		get { return this.m_fLongPressAction; }
	} 


	void Start()
	{
		// GetComponentInParent also checks this GameObject before its ancestors, so the nearest
		// UIPartsBase wins.
		if (null == this.m_cParentParts) {
			this.m_cParentParts = this.GetComponentInParent<UIPartsBase>();
		}
	}


	//===========================================================.
	// 毎フレームロングプレスのイベント呼び出し.
	//===========================================================.
	private void Update()
	{
		// Example with a threshold of 0.5 and a steady delta of 0.25: the timer reads 0, then
		// 0.25, then 0.5, so from the third pressed frame both press and long press are reported
		// every frame.
		if(m_bPressed) {
			// Only the trigger type is refreshed here; the pointer data and selected object stay
			// as the last handler left them.
			m_cButtonEventcData.m_eTriggerType = EUI_BUTTON_TRIGGER_TYPE.eDOWN;
			m_cParentParts.OnPointerPressNotify(ref m_cButtonEventcData, m_eButtonType, m_nSelectID);
			if (this.m_fLongPressTime >= this.m_fLongPressAction) {
				m_cButtonEventcData.m_eTriggerType = EUI_BUTTON_TRIGGER_TYPE.eDOWN;
				m_cParentParts.OnLongPressNotify(ref m_cButtonEventcData,m_eButtonType,m_nSelectID);
			} else {
				m_fLongPressTime += GlobalParam.s_DeltaTime;
			}
		}
	}

	//===========================================================.
	// テキストの設定.
	//===========================================================.
	public void SetText(string strText)
	{
		if (null == strText) {
			strText = string.Empty;
		}
		m_cText.text = strText;
	}

	//===========================================================.
	// ボタンイベントデータの更新.
	//===========================================================.
	protected void UpdateBtnEventData(PointerEventData cEventData, EUI_BUTTON_TRIGGER_TYPE eTriggerType)
	{
		m_cButtonEventcData.m_cEventData = cEventData;
		m_cButtonEventcData.m_eTriggerType = eTriggerType;
		m_cButtonEventcData.m_cSelectedGameObject = cEventData.pointerPress;
		// A release also ends long-press tracking, as OnPointerUp does.
		if (eTriggerType == EUI_BUTTON_TRIGGER_TYPE.eRELEASE) {
			m_bPressed = false;
			m_fLongPressTime = 0f;
		}
	}

	//===========================================================.
	// クリック.
	//===========================================================.
	public void OnPointerClick(PointerEventData eventData)
	{
		if ((m_eTriggerType & EUI_BUTTON_TRIGGER_TYPE.eRELEASE) != 0) {
			m_cButtonEventcData.m_cEventData = eventData;
			m_cButtonEventcData.m_eTriggerType = EUI_BUTTON_TRIGGER_TYPE.eRELEASE;
			m_cButtonEventcData.m_cSelectedGameObject = eventData.pointerPress;
			m_cParentParts.OnClick(ref m_cButtonEventcData, m_eButtonType, m_nSelectID);
		}
	}

	//===========================================================.
	// 押下.
	//===========================================================.
	public void OnPointerDown(PointerEventData eventData)
	{
		if ((m_eTriggerType & EUI_BUTTON_TRIGGER_TYPE.eDOWN) != 0) {
			m_cButtonEventcData.m_cEventData = eventData;
			m_cButtonEventcData.m_eTriggerType = EUI_BUTTON_TRIGGER_TYPE.eDOWN;
			m_cButtonEventcData.m_cSelectedGameObject = eventData.pointerPress;
			m_cParentParts.OnClick(ref m_cButtonEventcData, m_eButtonType, m_nSelectID);
		}
		// The timer starts even when eDOWN is not in the trigger flags, so long press and
		// per-frame press calls also work for release-only buttons.
		m_fLongPressTime = 0f;
		m_bPressed = true;
	}

	//===========================================================.
	// ポインタが外れた.
	//===========================================================.
	public void OnPointerExit(PointerEventData eventData)
	{
		m_bPressed = false;
		m_fLongPressTime = 0f;
		m_cButtonEventcData.m_cEventData = eventData;
		m_cButtonEventcData.m_eTriggerType = EUI_BUTTON_TRIGGER_TYPE.eRELEASE;
		m_cButtonEventcData.m_cSelectedGameObject = eventData.pointerPress;
		m_cParentParts.OnPointerExitNotify(ref m_cButtonEventcData, m_eButtonType, m_nSelectID);
	}

	//===========================================================.
	// ポインタが入った.
	//===========================================================.
	public void OnPointerEnter(PointerEventData eventData)
	{
		// Entering resets the press state, so a pointer that leaves and comes back while held
		// doesn't resume the long press.
		m_bPressed = false;
		m_fLongPressTime = 0f;
		m_cButtonEventcData.m_cEventData = eventData;
		m_cButtonEventcData.m_eTriggerType = EUI_BUTTON_TRIGGER_TYPE.eRELEASE;
		m_cButtonEventcData.m_cSelectedGameObject = eventData.pointerPress;
		m_cParentParts.OnPointerEnterNotify(ref m_cButtonEventcData, m_eButtonType, m_nSelectID);
	}

	//===========================================================.
	// 離した.
	//===========================================================.
	public void OnPointerUp(PointerEventData eventData)
	{
		m_bPressed = false;
		m_fLongPressTime = 0f;
		m_cButtonEventcData.m_cEventData = eventData;
		m_cButtonEventcData.m_eTriggerType = EUI_BUTTON_TRIGGER_TYPE.eRELEASE;
		m_cButtonEventcData.m_cSelectedGameObject = eventData.pointerPress;
		m_cParentParts.OnPointerUpNotify(ref m_cButtonEventcData, m_eButtonType, m_nSelectID);
	}

	//===========================================================.
	// 選択IDの設定.
	//===========================================================.
	public void SetSelectID(int nID)
	{
		m_nSelectID = nID;
	}

	//===========================================================.
	// 押下状態の解除.
	//===========================================================.
	public void ReleasegPressed()
	{
		// Lets other code stop the per-frame press and long-press calls without a pointer event.
		m_bPressed = false;
		m_fLongPressTime = 0f;
	}

}
