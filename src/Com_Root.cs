/*
 * Top of an NPC behaviour tree: each Update ticks the root's services and checks every decorator.
 * If all pass, it forwards the tick to the child composite whose index equals
 * m_cParam.m_eCurrentState, so children must be added in ENPC_STATE order. A failed decorator
 * calls ResetComposite. CheckNextIndex always resets and returns false, so a child sequence that
 * finishes asks the root to start over. Reset clears the shared NPC_Param fields: state, previous
 * priority, previous address and target position.
 */
using UnityEngine;

public class Com_Root : Composite_Base
{
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="strName"></param>
    /// <param name="cParent"></param>
    /// <param name="cRoot"></param>
    /// <param name="cInfo"></param>
    public Com_Root(ref NPC_Character cChara, ref NPC_Param cParam, string strName, Composite_Base cParent, Composite_Base cRoot, ref SelroZa.BehaviorAIInfoMstd cInfo)
            : base(ref cChara, ref cParam, strName, ref cParent, ref cRoot, ref cInfo)
    {
    }

    /// <summary>
    /// 処理
    /// </summary>
    public override void Update()
    {
        //サービスの持ち時間処理
        for(int i = 0 ; i < m_listServices.Count ; ++i)
        {
            m_listServices[i].Update();
        }

        //決定削除
        for (int i = 0; i < m_listDecorators.Count; ++i)
        {
            // Any failed decorator triggers ResetComposite, which resets only when this root has
            // no parent; the tick then ends without running a child.
            if (!m_listDecorators[i].CheckIsSuccess())
            {
                 ResetComposite();
                 return;
            }
        }

        // eNONE, the value Reset writes, means no child runs until something else sets a state.
        if(m_cParam.m_eCurrentState != NPC_BT.ENPC_STATE.eNONE)
        {
            // The state enum value is used as a list index, for example state value 2 runs the
            // third composite added.
            m_listComposites[(int)m_cParam.m_eCurrentState].Update();
        }
    }

    public override bool CheckNextIndex()
    {
        // Returning false makes a child Com_Sequence or Com_Selector call
        // m_cRootConposite.ResetComposite as well.
        Reset();

        return false;
    }

    public override Composite_Base.ECOM_TYPE GetComType()
    {
        return Composite_Base.ECOM_TYPE.eROOT;
    }

    public override void Reset()
    {
        // base.Reset already resets order nodes, services and decorators; the loops below then
        // reset each of them a second time.
        base.Reset();

        for(int i = 0 ; i < m_lstOrderNodeList.Count ; i ++ )
        {
            m_lstOrderNodeList[i].Reset();
        }

        for ( int i = 0 ; i < m_listServices.Count ; ++ i )
        {
            m_listServices[i].Reset();
        }

        for (int i = 0; i < m_listDecorators.Count; ++i)
        {
            m_listDecorators[i].Reset();
        }

        //状態を次の更新まで止める
        m_cParam.m_eCurrentState = NPC_BT.ENPC_STATE.eNONE;

            //直前アドレス初期化
        m_cParam.m_eBeforePriority                  
                                                = AI_Search.EPRIORITY.eNOT_SET;

        // Previous address becomes the current tile, stored as x and y of m_cAddress.
        m_cParam.m_cBeforeAddress.x             
                                                = m_cSelf.m_cAddress.x;
        m_cParam.m_cBeforeAddress.y
                                                = m_cSelf.m_cAddress.y;

        m_cParam.m_vTargetPos = GlobalParam.vZero;
    }

}//class Com_Root:Composite_Base
