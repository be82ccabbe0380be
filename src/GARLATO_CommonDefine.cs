/*! @file CommonDefine.cs
 *  @brief 共通の設定.
 *  @date 2013/03/08
 */

using UnityEngine;

//-------------------------------------------------------------------------------------------------
/*! 選択中のゲームオブジェクト情報を格納する構造体
 *  @date   2014/10/22
 */
public struct UIButtonEventData
{
    /// <summary>
    /// The three fields together describe one UI button event: the pointer data, the selected
    /// object and the trigger type.
    /// </summary>
    public UnityEngine.EventSystems.PointerEventData m_cEventData;            //!< PointerEventData
    public GameObject m_cSelectedGameObject;                                  //!< 選択中のゲームオブジェクト
    public UI.EUI_BUTTON_TRIGGER_TYPE m_eTriggerType;                         //!< トリガーの種類
};

//-------------------------------------------------------------------------------------------------
/*! Vector用線形補完情報構造体.
 *  @date 2014/12/09
 */
public struct Vector3Lerp
{
    /// <summary>
    /// Being a struct, a Vector3Lerp is copied on assignment, but m_cCurve is an array reference,
    /// so the copies share the same curve array.
    /// </summary>
    public Vector3 m_vNext;             //!< 次点
    public Vector3 m_vStart;            //!< 前回点
    public float m_fStartTime;          //!< 線形補完開始時間
    public float m_fChangeTime;         //!< 保管にかける時間
    public AnimationCurve[] m_cCurve;   //!< 補完カーブ
};

//---<EOF>---
