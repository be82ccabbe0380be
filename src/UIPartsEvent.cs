/*
 * Keeps two static listener lists, one for plain button events and one for list button events that
 * carry an index. Each notification is forwarded to every listener in the matching list, in
 * registration order. Registering a listener twice has no effect, unregistering an absent listener
 * does nothing, and ResetEvent empties both lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public static class UIPartsEventDirector {
	//=========================================================.
	// ボタンイベント.
	//=========================================================.
	private	static	List<IUIPartsButtonEvent>	m_lstButtonEventList = new List<IUIPartsButtonEvent>();
	
	//=========================================================.
	//	リセット.
	//=========================================================.
	public static void ResetEvent(){
		//. ボタンイベント.
		m_lstButtonEventList.Clear ();
		// Both lists are cleared, so every listener must register again after a reset.
		m_lstListButtonEventList.Clear ();
	}
	
	//=========================================================.
	//	UIパーツボタンイベント ボタンイベントを取得する機能を登録・解除を行う.
	//=========================================================.
	public static void RegisterUIPartsButtonEvent (IUIPartsButtonEvent cEvent) {
		// Skipping duplicates keeps a listener from being notified twice for one event.
		if (m_lstButtonEventList.Contains (cEvent)) {
			return;
		}
		m_lstButtonEventList.Add(cEvent);
	}
	
	
	//=========================================================.
	public static void UnregisterUIPartsButtonEvent (	IUIPartsButtonEvent cEvent ) {
		if (!m_lstButtonEventList.Contains(cEvent)) {
			return;
		}
		m_lstButtonEventList.Remove(cEvent);
	}


	//=========================================================.
	// ボタンイベントの通知.
	//=========================================================.
	public static void OnButtonEventNotify( 
		ref UIButtonEventData			cEventData,
		UI.EBUTTON_NOTIFY_TYPE			eNotifyType
	){
		// The same data is passed by ref down the loop, so any change a listener makes is seen by
		// later listeners and by the caller.
		for(int i=0;i<m_lstButtonEventList.Count;++i){
			m_lstButtonEventList[i].OnButtonEventNotify (ref cEventData,eNotifyType);
		}
	}

	//=========================================================.
	//	UIパーツリストボタンイベント.
	//	ボタンイベントを取得する機能を登録・解除を行う.
	//=========================================================.
	private	static	List<IUIPartsListButtonEvent>	m_lstListButtonEventList = new List<IUIPartsListButtonEvent>();
	
	//=========================================================.
	public static void RegisterUIPartsListButtonEvent (
		IUIPartsListButtonEvent cEvent 
	){
		// The list button listeners follow the same duplicate rule, so each one is held once.
		if (m_lstListButtonEventList.Contains (cEvent)) {
			return;
		}
		m_lstListButtonEventList.Add(cEvent);
	}
	
	
	//=========================================================.
	public static void UnregisterUIPartsListButtonEvent (
		IUIPartsListButtonEvent cEvent 
	) {
		if (!m_lstListButtonEventList.Contains(cEvent)) {
			return;
		}
		m_lstListButtonEventList.Remove(cEvent);
	}


	//=========================================================.
	// ボタンイベントの通知.
	//=========================================================.
	public static void OnListButtonEventNotify( 
		ref UIButtonEventData			cEventData,
		UI.EBUTTON_NOTIFY_TYPE			eNotifyType,
		int								nIndex
	){
		// nIndex is handed through unchanged; the director doesn't check it.
		for(int i=0;i<m_lstListButtonEventList.Count;++i){
			m_lstListButtonEventList[i].OnListButtonEventNotify (ref cEventData,eNotifyType,nIndex);
		}
	}

}
