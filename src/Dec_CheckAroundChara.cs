/*
 * Succeeds when m_cParam.m_cTargetChara stands inside a square of half-width m_nAround centred on
 * this character's tile. It compares tile addresses directly, with no team, alive or path checks,
 * and fails when there is no target.
 */
using UnityEngine;


/// <summary>
/// キャラの位置から周囲を指定方向指定範囲見て
/// 引数のキャラがいたら返す
/// </summary>
public class Dec_CheckAroundChara : Decorator_Base
{

    //周りを見る範囲
    private int m_nAround = 0;


    public Dec_CheckAroundChara(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo , int nAround)
            : base(ref cChara, ref cParam, ref cInfo)
    {
        m_nAround = nAround;
    }

    /// <summary>
    /// 決定タイプ
    /// </summary>
    /// <returns></returns>
    public override ETYPE GetDecoratorType()
    {
        return ETYPE.eCHECK_AROUND_CHARA;
    }

    /// <summary>
    /// 自分の周りにターゲットのキャラが居るか
    /// </summary>
    /// <returns></returns>
    public override bool CheckIsSuccess()
    {
        if (m_cParam.m_cTargetChara == null)
        {
            return false;
        }

        // With m_nAround 1 and self at (4,4), a target at (5,3) is found when i is 1 and loop is
        // -1.
        for(int i = -m_nAround ; i < m_nAround + 1 ; ++i)
        {
            for(int loop = -m_nAround ; loop < m_nAround + 1 ; ++loop)
            {
                int addX = m_cSelf.m_cAddress.x + i;
                int addZ = m_cSelf.m_cAddress.y + loop;

                if( m_cParam.m_cTargetChara.m_cAddress.x == addX &&
                    m_cParam.m_cTargetChara.m_cAddress.y == addZ)
                {
                    return true;
                }

            }
        }

        return false;
    }
}
