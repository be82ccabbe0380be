/*
 * Selector composite: each advance asks the parent's CheckNextIndex first and only then moves to
 * the next child. If the parent refuses, it resets the root and reports failure. Update and Reset
 * add nothing to Composite_Base.
 */
using UnityEngine;

public class Com_Selector : Composite_Base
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
    public Com_Selector(ref NPC_Character cChara,ref NPC_Param cParam, string strName, ref Composite_Base cParent,ref Composite_Base cRoot, ref SelroZa.BehaviorAIInfoMstd cInfo)
            : base(ref cChara, ref cParam, strName, ref cParent,ref cRoot, ref cInfo)
    {
    }

    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eSELECTOR;
    }

    /// <summary>
    /// 処理
    /// </summary>
    public override void Update()
    {
        base.Update();
    }


    public override bool CheckNextIndex()
    {
        //親がもし無かったら最初からやり直し
        if(!m_cParentComposite.CheckNextIndex())
        {
            m_cRootConposite.ResetComposite();
            return false;
        }

        // No bound check here; UpdateList indexes m_lstOrderNodeList with the new value on the
        // next Update.
        m_nCurrentIndex++;

        return true;
    }

    public override void Reset()
    {
        base.Reset();
    }

}//class Com_Selector:Composite_Base
