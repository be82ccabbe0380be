//==============================================================.
// スクロールビューの制御全般.
//==============================================================.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable, so Unity can store and edit it inside the serialized fields of a component.
/// </summary>
[Serializable]
public class ScrollNodeData {
	//==========================================================.
	// 現在のノード数分だけ必要.
	//==========================================================.
	public int					m_cInstanceID = -1;					//. ノード番号.
	/// <summary>
	/// Both index fields start at -1 until other code assigns them.
	/// </summary>
	public int					m_cListIndex = -1;					//. リスト番号.

	//==========================================================.
	// リストの位置情報を保持.
	//==========================================================.
	public	RectTransform			m_cRectTrans;						//. Transform.
	public	Vector2					m_vStartPos = new Vector2(0,0);		//. ノードの開始位置.
	public	UIScrollItemBase		m_cNodeBase;						//. ノードの基底クラス.
	public	UIPartsButton[]			m_acButton;							//. ボタンコンポーネント.
	public	UI.ENODELIST_TYPE		m_eNodeType;						//. ノードタイプ.
}
