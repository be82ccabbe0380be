/*
 * Sets a layer on one object and, by default, on every descendant, recursing depth-first through
 * the children.
 */
using UnityEngine;

/// <summary>
/// ゲームオブジェクト関連の処理
/// </summary>
public static class GameObjectUtil
{
	/// <summary>
	/// レイヤー設定
	/// bChildrenがtrueなら子以下のオブジェクトも同じレイヤーにする
	/// </summary>
	public static void SetLayer( GameObject cObject, int nLayer, bool bChildren = true )
	{
		// A null object is ignored, which also ends the recursion.
		if( cObject == null )
		{
			return;
		}

		cObject.layer = nLayer;

		if( !bChildren )
		{
			return;
		}

		Transform cTrans = cObject.transform;
		for( int i = 0; i < cTrans.childCount; ++i )
		{
			SetLayer( cTrans.GetChild( i ).gameObject, nLayer, true );
		}
	}
}
