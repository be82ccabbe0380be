/*
 * Holds a float interpolation record (start and target values, start time, change duration and an
 * AnimationCurve) and two listener interfaces that receive UI button events by reference.
 */
using UnityEngine;

public struct FloatLerp
{
	public float m_fNext;
	public float m_fStart;
	public float m_fStartTime;
	public float m_fChangeTime;
	public AnimationCurve m_cCurve;
}

/// <summary>
/// UIパーツボタンイベントのインターフェース
/// </summary>
public interface IUIPartsButtonEvent
{
	void OnButtonEventNotify(ref UIButtonEventData cEventData, UI.EBUTTON_NOTIFY_TYPE eNotifyType);
}

/// <summary>
/// UIリストパーツボタンイベントのインターフェース
/// </summary>
public interface IUIPartsListButtonEvent
{
	void OnListButtonEventNotify(ref UIButtonEventData cEventData, UI.EBUTTON_NOTIFY_TYPE eNotifyType, int nIndex );
}
