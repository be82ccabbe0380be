/*
 * Sets the NPC's movement axis to vZero2 on the first service tick only. After that it does
 * nothing until Reset clears the flag and allows one more reset.
 */
using UnityEngine;

/// <summary>
/// 移動ベクトルリセットサービスクラス
/// </summary>
public class Ser_ResetAxis : Service_Base
{
    /// <summary>
    /// 初期化フラグ
    /// </summary>
    private bool m_bInitFlag = false;

    public Ser_ResetAxis(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cInfo, float fTime)
        : base(ref cChara, ref cParam, ref cParent, ref cInfo, fTime)
    {

    }

    /// <summary>
    /// 実行処理
    /// </summary>
    public override void OnService()
    {
        if(m_bInitFlag == false)
        {
            m_cSelf.m_vAxis = GlobalParam.vZero2;
            m_bInitFlag = true;
        }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override  void Reset()
    {
        m_bInitFlag = false;
    }

}
