/// <summary>
/// セレクタ
/// </summary>
public class B_ComSelector : B_CompositeBase
{
    public B_ComSelector(ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cRoot,ref B_CompositeBase cParent, string strName)
        : base(ref cBoss, ref cParam, ref cRoot, ref cParent, strName)
    {
    }

    /// <summary>
    /// Never advances under the root, whose CheckNextIndex is false: the whole tree is reset and
    /// false is returned; the index moves on only when the parent agrees.
    /// </summary>
    public override bool CheckNextIndex()
    {
        if(!m_cParentComposite.CheckNextIndex())
        {
            m_cRootComposite.ResetComposite();
            return false;
        }
        m_nCurrentIndex++;

        return true;
    }
}
