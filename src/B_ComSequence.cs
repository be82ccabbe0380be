/// <summary>
/// シーケンス
/// </summary>
public class B_ComSeaquence : B_CompositeBase
{
    public B_ComSeaquence(ref BossCharacter cBoss, ref BossParam cParam,ref B_CompositeBase cRoot, ref B_CompositeBase cParent, string strName)
        : base(ref cBoss, ref cParam, ref cRoot, ref cParent, strName)
    {
    }


    /// <summary>
    /// Advances freely before the last node; at the last one, a refusing parent makes it reset the
    /// whole tree. With two tasks under the root, index 0 moves to 1, then index 1 resets.
    /// </summary>
    public override bool CheckNextIndex()
    {
        if(m_lstOrderNodeList.Count == (m_nCurrentIndex + 1)&& 
            !m_cParentComposite.CheckNextIndex())
        {
            m_cRootComposite.ResetComposite();
            return false;
        }

        m_nCurrentIndex++;


        return true;
    }


}
