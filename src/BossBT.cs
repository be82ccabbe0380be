/*
 * Unity component that builds the boss behaviour tree in Start and ticks it whenever Execute is
 * called. Every node gets the same BossCharacter and BossParam references, so the parameter object
 * is the state the nodes share, including the root state that picks which child runs. The root
 * carries the behaviour-type service, and one child composite is built per root state, each with a
 * single task except the death sequence.
 */
using UnityEngine;

public class BossBT : MonoBehaviour
{
    //-----------------------------------------------------

    // 初期化
    private void Start()
    {
        // Marks that no priority is chosen yet, before the tree is built.
        m_cParam.m_eCurrentPriority = BossAI.EPRIORITY.eNOT_SET;
        CreateComposite();
    }

    //-----------------------------------------------------

    // 変数
    public BossCharacter m_cBoss = null;
    /// <summary>
    /// Created by the field initializer, so it exists before the tree is built; every node keeps
    /// this one object.
    /// </summary>
    public BossParam m_cParam = new BossParam();        // BossAIの変数
    public B_CompositeBase m_cRoot;

    //-----------------------------------------------------

    // 実行ディクト
    public void Execute()
    {

        // m_cRoot is set only by CreateComposite, so calling this before Start has run finds it
        // null.
        m_cRoot.Update();

    }

    //-----------------------------------------------------

    public void CreateComposite()
    {
        // The root must exist first, because nodes copy m_cRoot's value into their fields when
        // built, and a later assignment would not reach them. The remaining calls add children at
        // list positions 0 to 8, which must match EROOT_STATE, since the root indexes its children
        // by that enum.
        AddRootComposite();
        AddIdleComposite();
        AddMoveComposite();
        AddShotCubeCompoiste();
        AddAllShotCubeCompoiste();
        AddTailAttackComposite();
        AddPushAttackComposite();
        AddJumpAttackComposite();
        AddStunComposite();
        AddDeadComposite();
    }


    /// <summary>
    /// ルート
    /// </summary>
    private void AddRootComposite()
    {

        //---------------------------------------
        m_cRoot = new B_ComRoot(ref m_cBoss, ref m_cParam);
        //---------------------------------------
        //サービス
        B_SerSetBehaviorType ser = new B_SerSetBehaviorType(ref m_cBoss, ref m_cParam);
        // The service's priority list is filled before it is attached to the root, which runs it
        // at the start of every tick.
        ser.CreatePriorityList();
        m_cRoot.AddService(ser);
    }

    private void AddIdleComposite()
    {
        // セレクタ
        B_CompositeBase com = new B_ComSelector(ref m_cBoss, ref m_cParam, ref m_cRoot, ref m_cRoot, "Idle");
        B_TaskIdle task = new B_TaskIdle(ref m_cBoss, ref m_cParam, ref com);
        com.AddTask(task);
        // Position 0 in the root's list, matching eIDLE.
        m_cRoot.AddComposite(com);
    }


        private void AddMoveComposite()
    {
        // セレクタ
        B_CompositeBase com = new B_ComSelector(ref m_cBoss, ref m_cParam, ref m_cRoot, ref m_cRoot, "Move");
        B_TaskMove task = new B_TaskMove(ref m_cBoss, ref m_cParam, ref com);
        com.AddTask(task);
        m_cRoot.AddComposite(com);
    }


    private void AddShotCubeCompoiste()
    {
        // セレクタ
        B_CompositeBase com = new B_ComSelector(ref m_cBoss, ref m_cParam, ref m_cRoot, ref m_cRoot, "ShotCube");

        B_TaskShotCube task = new B_TaskShotCube(ref m_cBoss, ref m_cParam, ref com);

        com.AddTask(task);

        m_cRoot.AddComposite(com);

    }

    private void AddAllShotCubeCompoiste()
    {
        // セレクタ
        B_CompositeBase com = new B_ComSelector(ref m_cBoss, ref m_cParam, ref m_cRoot, ref m_cRoot, "AllShotCube");

        B_TaskAllShotCube task = new B_TaskAllShotCube(ref m_cBoss, ref m_cParam, ref com);

        com.AddTask(task);

        m_cRoot.AddComposite(com);

    }


    private void AddTailAttackComposite()
    {
        // セレクタ
        B_CompositeBase com = new B_ComSelector(ref m_cBoss, ref m_cParam, ref m_cRoot, ref m_cRoot, "TailAttack");

        B_TaskLegTailAttack task = new B_TaskLegTailAttack(ref m_cBoss, ref m_cParam, ref com);

        com.AddTask(task);

        m_cRoot.AddComposite(com);

    }

    private void AddPushAttackComposite()
    {
        // セレクタ
        B_CompositeBase com = new B_ComSelector(ref m_cBoss, ref m_cParam, ref m_cRoot, ref m_cRoot, "PushAttack");

        B_TaskLegPanchAttack task = new B_TaskLegPanchAttack(ref m_cBoss, ref m_cParam, ref com);

        com.AddTask(task);

        m_cRoot.AddComposite(com);

    }

    private void AddJumpAttackComposite()
    {
        // セレクタ
        B_CompositeBase com = new B_ComSelector(ref m_cBoss, ref m_cParam, ref m_cRoot, ref m_cRoot, "JumpAttack");

        B_TaskJumpAttack task = new B_TaskJumpAttack(ref m_cBoss, ref m_cParam, ref com);

        com.AddTask(task);

        m_cRoot.AddComposite(com);
    }

    private void AddStunComposite()
    {
        // セレクタ
        B_CompositeBase com = new B_ComSelector(ref m_cBoss, ref m_cParam, ref m_cRoot, ref m_cRoot, "Stun");

        B_TaskStun task = new B_TaskStun(ref m_cBoss, ref m_cParam, ref com);

        com.AddTask(task);

        // Position 7, matching eSTUN; ResetStunTime depends on this.
        m_cRoot.AddComposite(com);

    }

    private void AddDeadComposite()
    {
        // シーケンス
        B_CompositeBase com = new B_ComSeaquence(ref m_cBoss, ref m_cParam, ref m_cRoot, ref m_cRoot, "Dead");

        // A sequence, so the resurrect task runs only after the death task has advanced the index;
        // death is the last root state, at position 8.
        B_TaskDead task = new B_TaskDead(ref m_cBoss, ref m_cParam, ref com);
        B_TaskResurrect task2 = new B_TaskResurrect(ref m_cBoss, ref m_cParam, ref com);

        com.AddTask(task);
        com.AddTask(task2);

        m_cRoot.AddComposite(com);

    }

    public void ResetStunTime()
    {
        // Depends on the stun selector being at position 7 with the stun task first; GetComposite
        // and GetTask return null on a mismatch.
        m_cRoot.GetComposite<B_ComSelector>((int)B_ComRoot.EROOT_STATE.eSTUN).GetTask<B_TaskStun>(0).SetStunTime(100f);
    }

}
