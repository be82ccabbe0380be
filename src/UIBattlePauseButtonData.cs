/*
 * Serializable holder of one pause button's transform, Button and cursor object.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class UIBattlePauseButtonData
{
    //ボタンのトランスフォーム
    public Transform cTrans;
    //ボタンのコンポーネント
    public Button m_cButton;
    //カーソル
    public GameObject m_cCursorActive;
}
