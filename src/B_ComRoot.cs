/// <summary>
/// Runs, each tick, the one child whose list position equals the shared root state, so child order
/// must follow EROOT_STATE; reset clears the state back to eNONE.
/// </summary>
public class B_ComRoot : B_CompositeBase
{
    public enum EROOT_STATE
    {
        eNONE = -1,
        eIDLE,
        eMOVE,
        eCUBE_SHOT,
        eCUBE_SHOT_ALL,
        eLEG_TAIL_ATTACK,
        eLEG_PUSH_ATTACK,
        eATTACK_JUMP,
        eSTUN,
        eDEAD,
    }

    public B_ComRoot(ref BossCharacter cBoss, ref BossParam cParam, B_CompositeBase cRoot = null, B_CompositeBase cParent = null)
        : base(ref cBoss, ref cParam, ref cRoot, ref cParent, "Root")
    {
    }

    public override void UpdateList()
    {
        if (m_cParam.m_eRootState == EROOT_STATE.eNONE)
        {
            return;
        }

        m_lstOrderNodeList[(int)m_cParam.m_eRootState].Update();

    }

    /// <summary>
    /// Reporting no next index makes any child composite that asks to advance reset the whole tree
    /// instead.
    /// </summary>
    public override bool CheckNextIndex() => false;

    public override void Reset()
    {
        m_cParam.m_eRootState = EROOT_STATE.eNONE;
        base.Reset();
    }
}
