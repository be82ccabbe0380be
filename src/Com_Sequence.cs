/*
 * Sequence composite: its order nodes run one after another, one node per Update. Update ticks
 * services, then checks decorators and resets the root on failure. It wraps back to 0 when the
 * index has run past the last node, then updates the current node. CheckNextIndex consults the
 * parent only when leaving the last node. A false parent reply resets the root; otherwise the
 * index steps past the end and the next Update wraps it.
 */
using System;
using UnityEngine;

public class Com_Sequence : Composite_Base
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
    public Com_Sequence(ref NPC_Character cChara, ref NPC_Param cParam, string strName,ref Composite_Base cParent,ref Composite_Base cRoot, ref SelroZa.BehaviorAIInfoMstd cInfo)
            : base(ref cChara, ref cParam, strName, ref cParent,ref cRoot, ref cInfo)
    {
    }

    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eSEQUENCE;
    }

    /// <summary>
    /// 処理
    /// </summary>
    public override void Update()
    {
        //サービスの持ち時間処理
        UpdateService();

        //決定削除
        if(!CheckDecorator())
        {
            m_cRootConposite.ResetComposite();
            return;
        }

        // Index past the end, for example 3 nodes with m_nCurrentIndex 3 (3 < 4), resets to 0. The
        // list needs at least one node for UpdateList to index.
        if(m_lstOrderNodeList.Count < (m_nCurrentIndex + 1))
        {
            Reset();
        }


        UpdateList();
    }

    public override bool CheckNextIndex()
    {
        //Check Loop and ParentCheck
        if ( m_lstOrderNodeList.Count == (m_nCurrentIndex + 1 ))
        {
            if(!m_cParentComposite.CheckNextIndex())
            {
                m_cRootConposite.ResetComposite();
                return false;
            }
        }
        
        //Check Next Index 
        m_nCurrentIndex++;

        return true;
    }
    

    public override void Reset()
    {
        base.Reset();
    }

}//class Com_Sequence:Composite_Base
