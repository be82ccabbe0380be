using UnityEngine;

/// <summary>
/// Builds a fixed seven-step rush attack sequence. The steps are: create cube, start charge
/// animation, wait 1.0f, stop charge, wait 2.0f, attack, wait 2.0f. Com_Sequence's Update and
/// CheckNextIndex drive the steps in that order. UpdateList stops movement and applies the stored
/// facing while the first step is current. Reset also clears the animator's "IsCharge" flag so an
/// interrupted charge does not leave it set.
/// </summary>
public class Com_RushAttack : Com_Sequence
{
    public Com_RushAttack(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref Composite_Base cRoot, ref SelroZa.BehaviorAIInfoMstd cInfo)
            : base(ref cChara, ref cParam, "RushAttack", ref cParent, ref cRoot, ref cInfo)
    {
        //親のポインタを入れとく
        Composite_Base cCom = this;

        Dec_None cDec_None = new Dec_None(ref cChara, ref cParam, ref cInfo);


        Task_Attack cTask_Attack0 = new Task_Attack(ref cChara, ref cParam, ref cCom);

        Task_PlayChargeMortion cTask_Charge            = new Task_PlayChargeMortion(ref cChara, ref cParam, ref cCom);
        Task_StopChargeMotion cTask_ChargeStop = new Task_StopChargeMotion(ref cChara, ref cParam, ref cCom);

        Task_Wait cTask_WaitCharge                          = new Task_Wait(ref cChara, ref cParam, ref cCom, /*ため時間*/1.0f);
        Task_Wait cTask_WaitAttack                          = new Task_Wait(ref cChara, ref cParam, ref cCom, /*攻撃前の待ち*/2.0f);
        // Only wait without a SetDec call; the other tasks share cDec_None.
        Task_Wait cTask_WaitFinish                          = new Task_Wait(ref cChara, ref cParam, ref cCom, /*攻撃終了後の硬直*/2.0f);


        Task_CreateCube cTask_CreateCube                    = new Task_CreateCube(ref cChara, ref cParam, ref cCom);


        cTask_Charge                               .SetDec(cDec_None);
        cTask_ChargeStop                                    .SetDec(cDec_None);
        cTask_WaitCharge                                    .SetDec(cDec_None);
        cTask_WaitAttack                                   .SetDec(cDec_None);
        cTask_CreateCube                                    .SetDec(cDec_None);
        cTask_Attack0.SetDec(cDec_None);

        // Order-node indices 0 through 6 follow this AddTask order.
        AddTask(cTask_CreateCube);
        AddTask(cTask_Charge);
        AddTask(cTask_WaitCharge);
        AddTask(cTask_ChargeStop);
        AddTask(cTask_WaitAttack);
        AddTask(cTask_Attack0);
        AddTask(cTask_WaitFinish);

    }

    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.ePLAYER_ATTACK_RUSH_VER;
    }

    public override void UpdateList()
    {
        // Runs on every tick spent at index 0, the create-cube step, not only on entry.
        if(m_nCurrentIndex == 0)
        {

            //次のイベントの時には止める
            m_cSelf.m_vAxis.x       = 0;
            m_cSelf.m_vAxis.y       = 0;
            // Facing comes from m_cParam.m_eDirection so the cube is created in the direction the
            // AI chose.
            m_cSelf.m_eDirection    = m_cParam.m_eDirection;

        }

        base.UpdateList();

    }

    public override void Reset()
    {
        base.Reset();

        //チャージが終わっているかもしれないのでアニメーターも戻す
        m_cSelf.m_cAnimator.SetBool("IsCharge", false);

    }

}//cmposit_Com_RushAttack
