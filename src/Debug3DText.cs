/*
 * Defines a plain data holder that pairs an active flag with the Transform and TextMesh of one
 * debug 3D label, plus an empty MonoBehaviour for such labels.
 */
using UnityEngine;

//=================================================
//! @brief	デバッグ用3D文字データ
//=================================================
public class Debug3DTextData
{
    public bool m_bActive;  //!< アクティブかどうか。
    public Transform m_cTrans;  //!< 座標情報。
    public TextMesh m_cTextMesh;    //!< メッシュ。
}

//=================================================
//! @brief	デバッグ用３ｄテキスト表示スクリプト
//=================================================
public class Debug3DText : MonoBehaviour 
{

}
