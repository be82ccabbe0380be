/*
 * Sets the NPC's movement axis toward the first arrow in m_lstArrows once. It then keeps checking
 * until the NPC's grid address equals that arrow's field address, and finishes. The axis is never
 * recalculated, so the NPC keeps the heading fixed on the first tick.
 */
using UnityEngine;

/// <summary>
/// 矢印キューブに移動するタスクのクラス
/// </summary>
public class Task_ArrowMove : Task_Base
{
    /// <summary>
    /// 初期化フラグ
    /// </summary>
    private bool m_bInitFlag = false;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    public Task_ArrowMove(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent)
        : base(ref cChara, ref cParam, ref cParent)
    {
    }

    /// <summary>
    /// アップデート
    /// </summary>
    public override void Update()
    {
        if (m_bInitFlag == false)
        {
            Vector3 vSelfPosition = m_cSelf.GetSelfTrans().localPosition;
            Vector3 vTargetPosition = m_cParam.m_lstArrows[0].GetSelfTrans().localPosition;

            //目標値までのベクトル
            Vector3 vSubtract = vTargetPosition - vSelfPosition;
            //正規化
            Vector3 vNormalize = vSubtract.normalized;

            // The axis is two-dimensional: world x goes to axis x and world z goes to axis y.
            m_cSelf.m_vAxis.x = vNormalize.x;
            m_cSelf.m_vAxis.y = vNormalize.z;

            m_bInitFlag = true;
        }
        else
        {
            //アドレスが一緒なら終了
            Item_Arrow cTemp = m_cParam.m_lstArrows[0];
            // Both grid coordinates must match exactly. Passing near the tile is not enough.
            if (m_cSelf.m_cAddress.x == cTemp.m_cFieldAddress.x && m_cSelf.m_cAddress.y == cTemp.m_cFieldAddress.y)
            {
                Finish();
            }
        }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override void Reset()
    {
        base.Reset();
        m_bInitFlag = false;
    }
}
