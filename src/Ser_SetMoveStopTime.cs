/*
 * On the first service tick after construction or Reset, asks the referenced composite whether the
 * move-stop time should change. It then sets the root composite's move-stop decorator check time
 * to 10 seconds if so, or to 1.5 otherwise. m_bChangeFlag records that the 10-second value is in
 * effect, and Reset uses it to restore 1.5 only in that case.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 移動停止時間を変更するサービスクラス
/// </summary>
/// <typeparam name="Type"></typeparam>
public class Ser_SetMoveStopTime<Type> : Service_Base where Type : Composite_Base
{
    /// <summary>
    /// 初期化フラグ
    /// </summary>
    private bool m_bInitFlag = false;

    /// <summary>
    /// 変更済みフラグ
    /// </summary>
    private bool m_bChangeFlag = false;

    /// <summary>
    /// 参照先のComposite
    /// </summary>
    private Type m_cRefComposite = default(Type);

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    /// <param name="cInfo"></param>
    /// <param name="fTime"></param>
    /// <param name="cRef"></param>
    public Ser_SetMoveStopTime(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cInfo, float fTime, ref Type cRef)
        : base(ref cChara, ref cParam, ref cParent, ref cInfo, fTime)
    {
        m_cRefComposite = cRef;
    }

    /// <summary>
    /// 実行処理
    /// </summary>
    public override void OnService()
    {
        if(m_bInitFlag == false)
        {
            // If the reference is null, nothing is changed, yet the init flag is still set below,
            // so there is no retry until Reset.
            if(m_cRefComposite != null)
            {
                if(m_cRefComposite.IsMoveStopTimeChange() == true)
                {
                    // The decorator is looked up from the root composite each time. If it is
                    // missing, neither the time nor the change flag is updated.
                    Dec_MoveStop cStopDec = m_cParentComposite.m_cRootConposite.GetDecorator<Dec_MoveStop>(Decorator_Base.ETYPE.eMOVE_STOP);
                    if(cStopDec != null)
                    {
                        m_bChangeFlag = true;
                        cStopDec.SetCheckTime(10.0f);
                    }
                }
                else
                {
                    Dec_MoveStop cStopDec = m_cParentComposite.m_cRootConposite.GetDecorator<Dec_MoveStop>(Decorator_Base.ETYPE.eMOVE_STOP);
                    if (cStopDec != null)
                    {
                        m_bChangeFlag = false;
                        cStopDec.SetCheckTime(1.5f);
                    }
                }
            }
            m_bInitFlag = true;
        }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_bInitFlag = false;
        // Only undoes the 10-second setting, so a reset after the 1.5 branch leaves the decorator
        // alone.
        if(m_bChangeFlag == true)
        {
            Dec_MoveStop cStopDec = m_cParentComposite.m_cRootConposite.GetDecorator<Dec_MoveStop>(Decorator_Base.ETYPE.eMOVE_STOP);
            if (cStopDec != null)
            {
                m_bChangeFlag = false;
                cStopDec.SetCheckTime(1.5f);
            }
        }
    }
}
