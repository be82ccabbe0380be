/*
 * Drives one NPC's decisions through a behavior tree made of composite, decorator, service and
 * task nodes. SetBehaviorAI stores the behavior data once and builds the tree in a fixed order:
 * first the root with its two searches, its services and its decorators, then the move, attack and
 * exception branches, each added as a child of the root. Execute then updates the root only when
 * the character is neither paused nor dead, a battle or tutorial is running, and m_bDebugFlag is
 * false; StopAI and StartAI toggle that flag. The event methods write flags and targets into
 * m_cParam, which every node receives by ref. The tuning methods rewrite behavior-data entries or
 * reach into the built tree by child and task index, so they depend on the exact build order
 * below.
 */
using UnityEngine;

// ===============================================================================
// NPCÌsÏXNXÌè`
// ===============================================================================
public class NPC_BT : MonoBehaviour
{
    // =======================================================================
    //  True Type
    // =======================================================================
    // õÔ
    public enum ENPC_STATE
    {
        /// <summary>
        /// eNONE is -1, so eMOVE, eATTACK and eEXCEPTION take 0, 1 and 2, and eMAX becomes 3, the
        /// count of real states. The root receives its move, attack and exception branches in that
        /// same order.
        /// </summary>
        eNONE = -1,
        eMOVE,          // Úx¤£
        eATTACK,        // ¤£Xcü¤£é¾ Õå¤£¶_
        eEXCEPTION,     // Úx®_
        eMAX,
    }

    // NPCÌîÌ
    public enum NPC_MODE
    {
        /// <summary>
        /// Same layout as the state enum: eNONE is -1, so the three difficulty levels take 0, 1 and
        /// 2.
        /// </summary>
        eNONE = -1,
        eEASY,          // EASY
        eNORMAL,        // NORMAL
        eHARD,          // HARD
    }

    // TX
    public enum ENPC_SERVICE
    {
        /// <summary>
        /// Unlike the other two enums, eNONE is 0 here, so eSET_TREGET takes 1.
        /// </summary>
        eNONE = 0,
        
        // TΩ
        eSET_TREGET,
    }

    // ===============================================================================
    //  Member
    // ===============================================================================

    // NPC
    [SpaceAttribute(8)]
    [SerializeField] NPC_Character m_cNPC_Character = null;
    // Úx¤£
    [SpaceAttribute(8)]
    [SerializeField] public ENPC_STATE m_eState = ENPC_STATE.eNONE;
    /// <summary>
    /// This parameter block is passed by ref to every node built below, and the event handlers
    /// write into it. It is the channel through which outside events reach the tree.
    /// </summary>
    public NPC_Param m_cParam = new NPC_Param();
    public NPC_Param m_cBeforeParam = new NPC_Param();
    // Ú[gm[h
    private Composite_Base m_cRoot = null;
    // T
    private RootSearch[] m_aRootSearchs = new RootSearch[2];
    // fobO·é?
    [SpaceAttribute(8)]
    [SerializeField] public bool m_bDebugFlag = false;
    // sÏXî ñÌNXÌbN
    private SelroZa.BehaviorAIInfoMstd m_cBehabiorAI = null;
    // ú»t@Oh
    private bool m_bInitFlag = false;

    // ===============================================================================
    //  Functionobh
    // ===============================================================================

    // ===============================================================================
    //  Function : Execute
    //  à e : ´ÌNX©çÄÔÆÄIÈ¤¦ðàªµceB
    // ===============================================================================
    public void Execute()
    {
        //| Pause
        if (m_cNPC_Character.IsPause()) return;
        //| S_»
        if (m_cNPC_Character.IsDead()) return;

        //| uhÌèÄ½
        if (BattleManager.IsBattleFight())
        {
            //| AIªKvw
            if (m_bDebugFlag == false)
            {
                //| AI
                m_cRoot.Update();
            }
        }
        //| `[gAú»AÞY»
        else if (TutorialManager.IsPlaying())
        {
            //| AIªKvw
            if (m_bDebugFlag == false)
            {
                //| AI
                m_cRoot.Update();
            }
        }
    }

    // ===============================================================================
    ///| Touches: Euugu@Êmï
    // ===============================================================================
    public void AddBT()
    {
        //| TkxlAQçà
        AIManager.AddBT(this);
    }

    // ===============================================================================
    ///| Touches: Euugu@Êmï
    // ===============================================================================
    public void AddAutoBT()
    {
        //| TkxlAQçà
        AIManager.AddAutoBT(this);
    }

    // ===============================================================================
    //  Function : CreateComposite
    //  à e : Ú[gm[hðìÁ½èÄSµud
    // ===============================================================================
    private void CreateComposite()
    {
        // The order matters. The root must exist first, because each later branch passes m_cRoot
        // to its nodes and attaches itself with m_cRoot.AddComposite. AttachAttackComposite also
        // reads m_aRootSearchs[1], which only AttachRootComposite fills. The three branches become
        // the root's composites in the order move, attack, exception.
        AttachRootComposite();
        AttachMoveComposite();
        AttachAttackComposite();
        AttachExceptionComposite();
    }

    // ===============================================================================
    //  Function : AttachRootComposite
    //  à e : Ú[gm[hñµud
    // ===============================================================================
    private void AttachRootComposite()
    {
        // The root gets the name "Root" and null for both parent references, since it is the top
        // of the tree. Every node built afterwards receives this same m_cRoot by ref.
        m_cRoot = new Com_Root(ref m_cNPC_Character, ref m_cParam,"Root",null,null, ref m_cBehabiorAI);

        // Both searches are built with 0.0f. Once stored, m_aRootSearchs[0] is Ser_UsuallyCheck
        // and m_aRootSearchs[1] is SearchGround; most priority lookups in this class go through
        // index 1.
        RootSearch cRootSearch0 = new Ser_UsuallyCheck(ref m_cNPC_Character, ref m_cParam, ref m_cRoot, ref m_cBehabiorAI, 0.0f);
        RootSearch cRootSearch1 = new SearchGround    (ref m_cNPC_Character, ref m_cParam, ref m_cRoot, ref m_cBehabiorAI, 0.0f);

        // Besides the root, Ser_CheckTransition is handed the SearchGround instance by ref,
        // linking the transition check to that search.
        Ser_CheckTransition cSer_CheckTransition = new Ser_CheckTransition(ref m_cNPC_Character, ref m_cParam, ref m_cRoot,ref m_cBehabiorAI, ref cRootSearch1);

        // Úx¤£I¹
        Dec_MoveStop cDec_MoveStop = new Dec_MoveStop(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI, 1.5f);

        // sJ
        Dec_State cDec_State = new Dec_State(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

        // The services are added in the order transition check, search 0, search 1.
        // TutorialNotCubePush fetches the root's service at index 0 as Ser_CheckTransition, so
        // this call must stay first.
        m_cRoot.AddService(cSer_CheckTransition);
        m_cRoot.AddService(cRootSearch0);
        m_cRoot.AddService(cRootSearch1);
        // The root has two decorators, added in this order: Dec_MoveStop built with 1.5f, then
        // Dec_State.
        m_cRoot.AddDecorator(cDec_MoveStop);
        m_cRoot.AddDecorator(cDec_State);

        // The searches are kept in the two-slot array so that GetPriorityIndex and the tuning
        // methods can reach them after the build.
        m_aRootSearchs[0] = cRootSearch0;
        m_aRootSearchs[1] = cRootSearch1;

        // sÏXîðZbg
        for(int i=0; i<m_aRootSearchs.Length; i++)
        {
            // Each stored search is handed the behavior data by ref. SetBehaviorAI assigns
            // m_cBehabiorAI before CreateComposite runs, so it is already set here.
            m_aRootSearchs[i].SetBehabiorParam(ref m_cBehabiorAI);
        }
    }

    // ===============================================================================
    //  Function : AttachMoveComposite
    //  à e : Úx¤£Ô
    // ===============================================================================
    private void AttachMoveComposite()
    {
        // These are declared outside the inner block because cDec_MoveComplete and cDec_None are
        // reused later in this method by the defence, escape and arrow branches. cMove_C is the
        // parent of every move child.
        Composite_Base cMove_C;
        Dec_MoveComplete cDec_MoveComplete;
        Dec_None cDec_None;
        Task_Attack cAlly_Task2;
        // ¤£S[ml[h
        {            
            // Com_Move takes m_cRoot twice, as both parent and root, because it hangs directly
            // under the root. Its children are added in this order: Move [0], Cube Move [1], ally
            // area, enemy area, ally defence, escape, push-and-move, ArrowMove [7] and the
            // rush-version push-and-move. That gives indexes 0 to 8, and the "[7]" in the arrow
            // child's name matches its position.
            cMove_C = new Com_Move(ref m_cNPC_Character,ref m_cParam,ref m_cRoot,ref m_cRoot, ref m_cBehabiorAI);
            // One Dec_MoveComplete and one Dec_None are created here and set on several tasks
            // across this method, so those tasks share a single decorator object each.
            cDec_MoveComplete = new Dec_MoveComplete(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
            cDec_None = new Dec_None(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

            Composite_Base cMove_C_child0;
            {
                // In the first move child, Task_Move is guarded by the shared completion decorator
                // and Task_StopTime by the shared Dec_None; they are added in that order.
                cMove_C_child0 = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "Move [0]",ref cMove_C, ref m_cRoot, ref m_cBehabiorAI);
                Task_Move cMove_Child_Task0 = new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child0);
                Task_StopTime cMove_ChildTask1 = new Task_StopTime(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child0,ref m_cBehabiorAI);

                cMove_Child_Task0.SetDec(cDec_MoveComplete);
                cMove_ChildTask1.SetDec(cDec_None);

                cMove_C_child0.AddTask(cMove_Child_Task0);
                cMove_C_child0.AddTask(cMove_ChildTask1);
            }
            cMove_C.AddComposite(cMove_C_child0);

            // GÍÁR[h
            Composite_Base cMove_C_child1 = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "Cube Move [1]",ref cMove_C, ref m_cRoot, ref m_cBehabiorAI);
            {
                // The second move child holds only one Task_Move, gated by the same shared
                // Dec_MoveComplete as the first child.
                Task_Move cMove_Child_Task2 = new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child1);

                cMove_Child_Task2.SetDec(cDec_MoveComplete);

                cMove_C_child1.AddTask(cMove_Child_Task2);
            }
            cMove_C.AddComposite(cMove_C_child1);

            // ¤££eA Óðâ¢tÅ­¤£ü
            Composite_Base cMove_C_child2 = new Com_AllyAreaMove(ref m_cNPC_Character, ref m_cParam, "Ally_Area_Move", ref cMove_C, ref m_cRoot, ref m_cBehabiorAI);
            {
                // Ó¾ÌLN^[Èç
                Dec_Is4WayChara cDec_Is4WayChara = new Dec_Is4WayChara(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

                // The ally-area branch has its own completion decorator. That one instance is
                // added to the branch below and also set on the branch's Task_Attack, so both
                // checks go through the same object.
                Dec_MoveComplete cAlly_Dec_MoveComplete = new Dec_MoveComplete(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

                // ndñÌ´_É¢½çÈ¢
                Dec_CompSendPoint cDEC_CompSendPoint = new Dec_CompSendPoint(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
                
                // Úx¤£µÄé¬ú
                Dec_MoveToFormCobe cDec_MoveToFormCobe = new Dec_MoveToFormCobe(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

                // ¤££eA?(Á}Ví½ÆÌQÆð¢ütÅAfáQ__fndñÌ´_©çÄÞÖ¢©ªü²é½ßètÉ·é)
                Dec_IsTerritoryStay cDec_IsTerritoryStay = new Dec_IsTerritoryStay(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI, Dec_IsTerritoryStay.ETERRITORY_TYPE.eALLY);

                // The ally-area branch gets five decorators, in this order: 4-way character check,
                // move completion, send-point check, move-to-form check, and the ally-territory
                // stay check built with ETERRITORY_TYPE.eALLY.
                cMove_C_child2.AddDecorator(cDec_Is4WayChara);
                cMove_C_child2.AddDecorator(cAlly_Dec_MoveComplete);
                cMove_C_child2.AddDecorator(cDEC_CompSendPoint);
                cMove_C_child2.AddDecorator(cDec_MoveToFormCobe);
                cMove_C_child2.AddDecorator(cDec_IsTerritoryStay);

                // ¢Éà½éÆ¢¤®¤£
                Composite_Base cAllyAreaMove_C_child0 = new Com_ObstacleMove(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child2, ref m_cRoot, ref m_cBehabiorAI);

                // The first composite of the ally-area branch is an obstacle-move composite, built
                // with this branch as its parent.
                cMove_C_child2.AddComposite(cAllyAreaMove_C_child0);

                // U¤£
                cAlly_Task2 = new Task_Attack(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child2);
                // Task_Attack goes into the branch's task list. The obstacle composite above and
                // the wait sequence below go into its composite list.
                cAlly_Task2.SetDec(cAlly_Dec_MoveComplete);
                cMove_C_child2.AddTask(cAlly_Task2);

                // UÑ ÌTC¾üÜÅÌZbg
                Composite_Base cMove_C_child2_child3 = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "Ally_Child[3] Wait", ref cMove_C_child2, ref m_cRoot, ref m_cBehabiorAI);

                // Zbg
                Ser_SetMoveStopTime<Composite_Base> cALLY_MOVE_SET_SEC = new Ser_SetMoveStopTime<Composite_Base>(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child2_child3, ref m_cBehabiorAI, 0.0f, ref cMove_C_child2);

                // ¤£üðZbg
                Ser_ResetAxis cSER_RESET_AXIS = new Ser_ResetAxis(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child2_child3, ref m_cBehabiorAI, 0.0f);

                // Ò@
                Task_Wait cAlly_Task3 = new Task_Wait(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child2, 10.0f);

                // The wait sequence gets two services, both built with 0.0f: a move-stop-time
                // setter that also holds the ally-area branch by ref, then an axis reset. It also
                // gets one Task_Wait of 10.0f under the shared Dec_None.
                cMove_C_child2_child3.AddService(cALLY_MOVE_SET_SEC);
                cMove_C_child2_child3.AddService(cSER_RESET_AXIS);
                cAlly_Task3.SetDec(cDec_None);
                cMove_C_child2_child3.AddTask(cAlly_Task3);

                // The wait sequence becomes the second composite of the ally-area branch, after
                // the obstacle-move composite.
                cMove_C_child2.AddComposite(cMove_C_child2_child3);
            }
            // The ally-area branch becomes child 2 of the move composite.
            cMove_C.AddComposite(cMove_C_child2);

            // Gn£eA Óðâ¢tÅ­¤£ü
            Composite_Base cMove_C_child3 = new Com_EnemyAreaMove(ref m_cNPC_Character, ref m_cParam, "EnemyAreaMove", ref cMove_C, ref m_cRoot, ref m_cBehabiorAI);
            {               
                // ¤£Zbg
                Ser_SetMoveStopTime<Composite_Base> cAllyAreaMove_C_child1_service0 = new Ser_SetMoveStopTime<Composite_Base>(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child3, ref m_cBehabiorAI, 0.0f, ref cMove_C_child3);

                // Ó¾ÌLN^[©mF
                Dec_Is4WayChara cDec_Is4WayChara = new Dec_Is4WayChara(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
                
                // The enemy-area branch has its own completion decorator, separate from the ally
                // branch's instance and from the shared cDec_MoveComplete.
                Dec_MoveComplete cEnemy_Dec_MoveComplete = new Dec_MoveComplete(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
               
                // ¦_nÌ²
                Dec_CompStealPoint cDec_CompStealPoint = new Dec_CompStealPoint(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

                // ¦_nq÷Ì©mF
                Dec_CompSendPoint cDEC_CompSendPoint = new Dec_CompSendPoint(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
                
                // pT¯Ì©?(Á}Ví½ÆÌQÆð¢ütÅAfáQ__fx_Ì³px©çÄÞÖ¢©ªü²é½ßètÉ·é)
                Dec_IsTerritoryStay cDec_IsTerritoryStay = new Dec_IsTerritoryStay(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI, Dec_IsTerritoryStay.ETERRITORY_TYPE.eENEMY);

                // The enemy-area branch has one move-stop-time service, which holds this branch by
                // ref for both of its composite arguments. It then gets four decorators, in this
                // order: steal-point check, completion, send-point check, and the territory stay
                // check built with eENEMY.
                cMove_C_child3.AddService(cAllyAreaMove_C_child1_service0);
                cMove_C_child3.AddDecorator(cDec_CompStealPoint);
                cMove_C_child3.AddDecorator(cEnemy_Dec_MoveComplete);
                cMove_C_child3.AddDecorator(cDEC_CompSendPoint);
                cMove_C_child3.AddDecorator(cDec_IsTerritoryStay);

                // ¢Éà½éÆ¢¤®¤£
                Composite_Base cAllyAreaMove_C_child0 = new Com_ObstacleMove(ref m_cNPC_Character, ref m_cParam, ref cMove_C_child3, ref m_cRoot, ref m_cBehabiorAI);
                // The enemy-area branch has two composites: obstacle move first, then the
                // obstacle-push composite built below.
                cMove_C_child3.AddComposite(cAllyAreaMove_C_child0);

                // ¢©Â
                Composite_Base cAllyAreaMove_C_child1 = new Com_ObstaclePush(ref m_cNPC_Character, ref m_cParam, "EnemyArea[1] Steal Point", ref cMove_C_child3, ref m_cRoot, ref m_cBehabiorAI);
                {
                    // The obstacle-push composite gets an axis-reset service and a Task_Wait of
                    // 30.0f. No decorator is set on this wait.
                    Ser_ResetAxis cSER_RESET_AXIS = new Ser_ResetAxis(ref m_cNPC_Character, ref m_cParam, ref cAllyAreaMove_C_child1, ref m_cBehabiorAI, 0.0f);
                    Task_Wait cTask_Wait = new Task_Wait(ref m_cNPC_Character, ref m_cParam, ref cAllyAreaMove_C_child1, 30.0f);

                    cAllyAreaMove_C_child1.AddService(cSER_RESET_AXIS);
                    cAllyAreaMove_C_child1.AddTask(cTask_Wait);
                }
                // Obstacle push becomes the second composite of the enemy-area branch.
                cMove_C_child3.AddComposite(cAllyAreaMove_C_child1);
            }

            // The enemy-area branch becomes child 3 of the move composite.
            cMove_C.AddComposite(cMove_C_child3);
        }

        // ¤£h[ml[h
        {
            // U¤£
            Composite_Base cDefence_C = new Com_AllyDefence(ref m_cNPC_Character, ref m_cParam, "Ally_Defence", ref cMove_C, ref m_cRoot, ref m_cBehabiorAI);
            // The defence composite gets four decorators, in this order: around-target check, an
            // interval built with 10.0f, a target-death check, and its own completion check.
            Dec_AroundTargetCharacter cAllyDefence_Dec_Child0 = new Dec_AroundTargetCharacter(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
            Dec_Interval cAllyDefence_Dec_Child1 = new Dec_Interval(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI, 10.0f);
            Dec_TargetCharaDeath cAllyDefence_Dec_Child3 = new Dec_TargetCharaDeath(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
            Dec_MoveComplete cDefence_Dec_MoveComplete = new Dec_MoveComplete(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

            cDefence_C.AddDecorator(cAllyDefence_Dec_Child0);
            cDefence_C.AddDecorator(cAllyDefence_Dec_Child1);
            cDefence_C.AddDecorator(cAllyDefence_Dec_Child3);
            cDefence_C.AddDecorator(cDefence_Dec_MoveComplete);

            Task_Move cTask_Move = new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cDefence_C);

            // The defence composite's single Task_Move is gated by the shared Dec_None created for
            // the first move child.
            cTask_Move.SetDec(cDec_None);
            cDefence_C.AddTask(cTask_Move);

            // Ally defence becomes child 4 of the move composite.
            cMove_C.AddComposite(cDefence_C);
        }

        // óh[ml[h[
        {
            // The escape composite gets two decorators, move-to-form first and completion second.
            // It then gets Task_Move followed by Task_Attack, both under the shared Dec_None.
            Composite_Base cEscape_C = new Com_Escape(ref m_cNPC_Character, ref m_cParam, ref cMove_C, ref m_cRoot, ref m_cBehabiorAI);

            // Ó¾ÌLN^[Èç
            Dec_MoveToFormCobe cDec_MoveToFormCobe = new Dec_MoveToFormCobe(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

            //  Äé
            Dec_MoveComplete cEscape_Dec_Child0 = new Dec_MoveComplete(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
            cEscape_C.AddDecorator(cDec_MoveToFormCobe);
            cEscape_C.AddDecorator(cEscape_Dec_Child0);

            // Ú¬
            Task_Move cMore_Task = new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cEscape_C);
            cMore_Task.SetDec(cDec_None);
            cEscape_C.AddTask(cMore_Task);

            // U¤£
            Task_Attack cAttack_Task = new Task_Attack(ref m_cNPC_Character, ref m_cParam, ref cEscape_C);
            cAttack_Task.SetDec(cDec_None);
            cEscape_C.AddTask(cAttack_Task);

            // Escape becomes child 5 of the move composite.
            cMove_C.AddComposite(cEscape_C);
        }

        // subZ[ABÖ¤£C
        {
            // The push-and-move composite gets no decorators, services or children in this class.
            // It is built with the name "Push And Move" and becomes child 6.
            Composite_Base cPushOffMove_C = new Com_PushAndMove(ref m_cNPC_Character, ref m_cParam, "Push And Move",ref cMove_C, ref m_cRoot, ref m_cBehabiorAI);

            cMove_C.AddComposite(cPushOffMove_C);
        }

        // óhÍ
        {
            // In ArrowMove [7], Task_Move is gated by the shared completion decorator.
            // Task_ArrowCreateCube and Task_ArrowMove follow under Dec_None, and the three are
            // added in that order.
            Composite_Base cArrowMove_C = new Com_Sequence(ref m_cNPC_Character,ref m_cParam,"ArrowMove [7]",ref cMove_C, ref m_cRoot,ref m_cBehabiorAI);
            Task_Move cMove_ArrowTask_Child0 = new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cArrowMove_C);
            Task_ArrowCreateCube cMove_ArrowTask_Child1 = new Task_ArrowCreateCube(ref m_cNPC_Character, ref m_cParam, ref cArrowMove_C);
            Task_ArrowMove cMove_ArrowTask_Child2 = new Task_ArrowMove(ref m_cNPC_Character, ref m_cParam, ref cArrowMove_C);

            cMove_ArrowTask_Child0.SetDec(cDec_MoveComplete);
            cMove_ArrowTask_Child1.SetDec(cDec_None);
            cMove_ArrowTask_Child2.SetDec(cDec_None);

            cArrowMove_C.AddTask(cMove_ArrowTask_Child0);
            cArrowMove_C.AddTask(cMove_ArrowTask_Child1);
            cArrowMove_C.AddTask(cMove_ArrowTask_Child2);

            cMove_C.AddComposite(cArrowMove_C);
        }

        // subZ[ABÖ¤£C(huverÌà)
        {
            // The rush-version push-and-move, child 8, also gets no nodes here. SetRushModeParam
            // later finds it by type and reads entry 2 of its m_lstOrderNodeList as a Task_Wait.
            Composite_Base cPushOffMove_C = new Com_PushAndMove_RushVer(ref m_cNPC_Character, ref m_cParam, ref cMove_C, ref m_cRoot, ref m_cBehabiorAI);

            cMove_C.AddComposite(cPushOffMove_C);
        }

        // The move branch is attached only after all its children are in place. It becomes the
        // root's first composite.
        m_cRoot.AddComposite(cMove_C);
    }

    // ===============================================================================
    //  Function : AttachAttackComposite
    //  à e : U¤£Ô
    // ===============================================================================
    private void AttachAttackComposite()
    {
        // The first float parameter of the cube-push priority entry is read once, at build time,
        // and passed to the Task_Wait below as a float value. Later writes to params_float[0]
        // therefore do not change the time already passed to that task. This is why
        // SetInitAutoRushParam also sets the wait time on the task itself.
        int priIndex_cube_push  = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eCUBE_PUSH);
        float cPush_Value       = m_cBehabiorAI.data[priIndex_cube_push].params_float[0];

        // Com_Attack takes m_cRoot as both parent and root, and its name is passed last. A single
        // Dec_None instance guards most tasks of this branch.
        Composite_Base cAttack_C = new Com_Attack(ref m_cNPC_Character,ref m_cParam, ref m_cRoot,ref m_cRoot,ref m_cBehabiorAI, "Attack");
        Dec_None cAttack_C_Child0_Dec = new Dec_None(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
        // This is declared outside the first child's block because the same Ser_MoveStop instance
        // is also added as a service to the Child_Petit [2] sequence.
        Ser_MoveStop cAttack_C_Child0_Service;
        {
            // Child 0 of the attack branch. Its tasks, in order, are a wait of cPush_Value, an
            // attack, a wait of 0.05f and a stop-time task. If params_float[0] is 0.8, the first
            // wait is built with 0.8. SetInitAutoRushParam later reads task 0 here as a Task_Wait
            // and sets it to 0.
            Composite_Base cChildAttack_C0 = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "ChildAttack [0]", ref cAttack_C, ref m_cRoot, ref m_cBehabiorAI);
            {
                // ¦_nü¶ÄÍ¢¯ªÈ¢
                cAttack_C_Child0_Service = new Ser_MoveStop(ref m_cNPC_Character, ref m_cParam, ref cChildAttack_C0, ref m_cBehabiorAI, 0.0f);

                Task_Wait cAttack_Task0 = new Task_Wait(ref m_cNPC_Character, ref m_cParam, ref cChildAttack_C0, cPush_Value);
                Task_Attack cAttack_Task1 = new Task_Attack(ref m_cNPC_Character, ref m_cParam, ref cChildAttack_C0);
                Task_Wait cAttack_Task2 = new Task_Wait(ref m_cNPC_Character, ref m_cParam, ref cChildAttack_C0, 0.05f);

                Task_StopTime cStopTime_Task = new Task_StopTime(ref m_cNPC_Character, ref m_cParam, ref cChildAttack_C0, ref m_cBehabiorAI);

                cChildAttack_C0.AddService(cAttack_C_Child0_Service);

                cAttack_Task0.SetDec(cAttack_C_Child0_Dec);
                cAttack_Task1.SetDec(cAttack_C_Child0_Dec);
                cAttack_Task2.SetDec(cAttack_C_Child0_Dec);
                cStopTime_Task.SetDec(cAttack_C_Child0_Dec);

                cChildAttack_C0.AddTask(cAttack_Task0);
                cChildAttack_C0.AddTask(cAttack_Task1);
                cChildAttack_C0.AddTask(cAttack_Task2);
                cChildAttack_C0.AddTask(cStopTime_Task);
            }
            // This child must stay at composite index 0 of the attack branch, because
            // SetInitAutoRushParam reaches it by that index.
            cAttack_C.AddComposite(cChildAttack_C0);
        }

        // Both random-wait bounds come from the player-attack priority entry: params_float[0] is
        // passed as the first bound and params_float[1] as the second. Both are read once here, so
        // entries 0.5 and 2.0 build the random wait with 0.5 and 2.0.
        int priIndex_attck = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_ATTACK);
        float cRandomMin    = m_cBehabiorAI.data[priIndex_attck].params_float[0];
        float cRandomMax    = m_cBehabiorAI.data[priIndex_attck].params_float[1];
        {
            Composite_Base cChild_Create_Dec = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "Create_Attack [1]", ref cAttack_C, ref m_cRoot, ref m_cBehabiorAI);
            {
                Task_WaitRandom cAttack_C_Child0_Task0 = new Task_WaitRandom(ref m_cNPC_Character, ref m_cParam, ref cChild_Create_Dec, cRandomMin, cRandomMax);

                Task_CreateCube cAttack_C_Child0_Task1 = new Task_CreateCube(ref m_cNPC_Character, ref m_cParam, ref cChild_Create_Dec);

                Task_Attack_NotMove cAttack_C_Child0_Task2 = new Task_Attack_NotMove(ref m_cNPC_Character, ref m_cParam, ref cChild_Create_Dec);

                // The stop-time task in this child is left without a decorator, unlike the three
                // tasks before it.
                Task_StopTime cAttack_C_Child0_Task3 = new Task_StopTime(ref m_cNPC_Character, ref m_cParam, ref cChild_Create_Dec, ref m_cBehabiorAI);

                cAttack_C_Child0_Task0.SetDec(cAttack_C_Child0_Dec);
                cAttack_C_Child0_Task1.SetDec(cAttack_C_Child0_Dec);
                cAttack_C_Child0_Task2.SetDec(cAttack_C_Child0_Dec);

                // The random wait is constructed before the cube task but added after it. The task
                // list is therefore CreateCube, WaitRandom, Attack_NotMove, StopTime, and
                // SetInitAutoRushParam casts index 1 to Task_WaitRandom.
                cChild_Create_Dec.AddTask(cAttack_C_Child0_Task1);
                cChild_Create_Dec.AddTask(cAttack_C_Child0_Task0);
                cChild_Create_Dec.AddTask(cAttack_C_Child0_Task2);
                cChild_Create_Dec.AddTask(cAttack_C_Child0_Task3);
            }
            cAttack_C.AddComposite(cChild_Create_Dec);
        }

        {
            // Child 2 holds a wait of 1.0f, a petit push and a stop-time task. Only the push task
            // gets the Dec_None decorator. SetInitAutoRushParam reads task 0 as a Task_Wait and
            // sets it to 0.
            Composite_Base cChildAttack_C2 = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "Child_Petit [2]",ref cAttack_C, ref m_cRoot, ref m_cBehabiorAI);
            {
                Task_Wait cAttack_Task2_0 = new Task_Wait(ref m_cNPC_Character, ref m_cParam, ref cChildAttack_C2, 1.0f);
                
                Task_PetitPush cAttack_Task2_1 = new Task_PetitPush(ref m_cNPC_Character, ref m_cParam, ref cChildAttack_C2);

                // ÆÈ«x¤£µÄéÌ
                Task_StopTime cStopTime_Task = new Task_StopTime(ref m_cNPC_Character, ref m_cParam, ref cChildAttack_C2, ref m_cBehabiorAI);

                // This is the same Ser_MoveStop instance that child 0 received, so the two
                // sequences hold one service object.
                cChildAttack_C2.AddService(cAttack_C_Child0_Service);
                cAttack_Task2_1.SetDec(cAttack_C_Child0_Dec);
                
                cChildAttack_C2.AddTask(cAttack_Task2_0);
                cChildAttack_C2.AddTask(cAttack_Task2_1);
                cChildAttack_C2.AddTask(cStopTime_Task);
            }
            cAttack_C.AddComposite(cChildAttack_C2);
        }

        // qÊLbNU
        {
            // The rush attack composite gets no nodes here. SetRushModeParam reads entries 4 and 6
            // of its m_listTasks as Task_Wait.
            Composite_Base cChildAttack_C2 = new Com_RushAttack(ref m_cNPC_Character, ref m_cParam, ref cAttack_C, ref m_cRoot, ref m_cBehabiorAI);
            cAttack_C.AddComposite(cChildAttack_C2);
        }

        // The attack branch becomes the root's second composite, after the move branch.
        m_cRoot.AddComposite(cAttack_C);
    }

    // ===============================================================================
    //  Function : AttachExceptionComposite
    //  à e : âO
    // ===============================================================================
    private void AttachExceptionComposite()
    {
        // The exception branch is built with the name "Exception" and m_cRoot as both parent and
        // root. Its children are added in this order: MeteorJunk, Whale, Dodge and PushChara.
        Composite_Base cExceptionComposite = new Com_Exception(ref m_cNPC_Character, ref m_cParam,"Exception", ref m_cRoot,ref m_cRoot,ref m_cBehabiorAI);                
        // One Dec_None instance guards most tasks in the exception branch.
        Dec_None cExceptionComposite_Dec = new Dec_None(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

        // laU
        {
            // MeteorJunk gets completion and move-to-form decorators, then Task_Move and
            // Task_Attack, both under the branch's Dec_None.
            Composite_Base cMeteorJunk_C = new Com_MeteorJunk(ref m_cNPC_Character, ref m_cParam,"MeteorJunk", ref cExceptionComposite, ref m_cRoot, ref m_cBehabiorAI);

            Dec_MoveComplete cDec_MoveComplete = new Dec_MoveComplete(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
            Dec_MoveToFormCobe cDec_MoveToFormCobe = new Dec_MoveToFormCobe(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

            cMeteorJunk_C.AddDecorator(cDec_MoveComplete);
            cMeteorJunk_C.AddDecorator(cDec_MoveToFormCobe);

            Task_Move cMove_Task = new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cMeteorJunk_C);
            Task_Attack cAttack_Task = new Task_Attack(ref m_cNPC_Character, ref m_cParam, ref cMeteorJunk_C);

            cMove_Task.SetDec(cExceptionComposite_Dec);
            cAttack_Task.SetDec(cExceptionComposite_Dec);

            cMeteorJunk_C.AddTask(cMove_Task);
            cMeteorJunk_C.AddTask(cAttack_Task);

            cExceptionComposite.AddComposite(cMeteorJunk_C);
        }

        // dsk
        {
            // The Whale composite gets four decorators, a Task_Move, a Task_Attack, and then two
            // sequences: Whale_PlayerAttack and Whale_Wait.
            Composite_Base cChild_Whale_C = new Com_Whale(ref m_cNPC_Character, ref m_cParam, "Whale", ref cExceptionComposite, ref m_cRoot, ref m_cBehabiorAI);
            {
                Dec_MoveComplete cDec_MoveComplete = new Dec_MoveComplete(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
                Dec_MoveToFormCobe cDec_MoveToFormCobe = new Dec_MoveToFormCobe(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

                Dec_Is4WayChara cDec_Is4WayChara = new Dec_Is4WayChara(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

                // Ó¾ÌLN^Èç
                cChild_Whale_C.AddDecorator(cDec_MoveComplete);
                cChild_Whale_C.AddDecorator(cDec_MoveToFormCobe);
                cChild_Whale_C.AddDecorator(cDec_Is4WayChara);

                Dec_IsWhale cDec_IsWhale = new Dec_IsWhale(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);

                // The whale check is the fourth and last decorator, added after completion,
                // move-to-form and the 4-way check.
                cChild_Whale_C.AddDecorator(cDec_IsWhale);

                // Úx¤£
                Task_Move cTask_Move =new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cChild_Whale_C);
                // This Task_Move is gated by the same completion decorator object that was added
                // to the Whale composite itself.
                cTask_Move.SetDec(cDec_MoveComplete);
                cChild_Whale_C.AddTask(cTask_Move);

                // U¤£
                Task_Attack cTask_Attack = new Task_Attack(ref m_cNPC_Character, ref m_cParam, ref cChild_Whale_C);
                cTask_Attack.SetDec(cExceptionComposite_Dec);
                cChild_Whale_C.AddTask(cTask_Attack);

                // TuÔ
                Composite_Base cChild_Dec = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "Whale_PlayerAttack", ref cChild_Whale_C, ref m_cRoot, ref m_cBehabiorAI);
                {
                    // »Ì©
                    Task_CreateCube cTask_CreateCube = new Task_CreateCube(ref m_cNPC_Character, ref m_cParam, ref cChild_Dec);
                    // ÍÓÆÌÍAÉU¤£µDr×§
                    Task_Attack_NotMove cTask_Attack_NotMove = new Task_Attack_NotMove(ref m_cNPC_Character, ref m_cParam, ref cChild_Dec);
                    // ÄÔðü¶çÄÈ¢Zbg
                    Task_StopTime cTask_StopTime = new Task_StopTime(ref m_cNPC_Character, ref m_cParam, ref cChild_Dec, ref m_cBehabiorAI);

                    // The create-cube and attack-not-move tasks use the branch's Dec_None; the
                    // stop-time task after them gets no decorator.
                    cTask_CreateCube.SetDec(cExceptionComposite_Dec);
                    cTask_Attack_NotMove.SetDec(cExceptionComposite_Dec);

                    cChild_Dec.AddTask(cTask_CreateCube);
                    cChild_Dec.AddTask(cTask_Attack_NotMove);
                    cChild_Dec.AddTask(cTask_StopTime);
                }
                cChild_Whale_C.AddComposite(cChild_Dec);

                // ÒÁÔ
                Composite_Base cChild_Dec1 = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "Whale_Wait", ref cChild_Whale_C, ref m_cRoot, ref m_cBehabiorAI);
                {
                    // Whale_Wait gets a move-stop-time service that holds the Whale composite by
                    // ref, an axis reset built with 0.0f, and a Task_Wait of 50f.
                    Ser_SetMoveStopTime<Composite_Base> cAlly_MoveSetTimer = new Ser_SetMoveStopTime<Composite_Base>(ref m_cNPC_Character, ref m_cParam, ref cChild_Dec1, ref m_cBehabiorAI, 0.0f, ref cChild_Whale_C);
                    Ser_ResetAxis cSer_ResetAxis = new Ser_ResetAxis(ref m_cNPC_Character, ref m_cParam, ref cChild_Dec1, ref m_cBehabiorAI, 0.0f);

                    Task_Wait cWait1 = new Task_Wait(ref m_cNPC_Character, ref m_cParam, ref cChild_Dec1, 50f);

                    cChild_Dec1.AddService(cAlly_MoveSetTimer);
                    cChild_Dec1.AddService(cSer_ResetAxis);

                    cWait1.SetDec(cExceptionComposite_Dec);

                    cChild_Dec1.AddTask(cWait1);
                }
                cChild_Whale_C.AddComposite(cChild_Dec1);

                // Whale becomes the second child of the exception branch.
                cExceptionComposite.AddComposite(cChild_Whale_C);
            }
        }

        // qUñð
        {
            // Dodge has three children: the sequence ChildDodge [0], the Com_Loop "Attack or Move
            // [1]", and the sequence Child RunAway [2].
            Composite_Base cDodge_C = new Com_Dodge(ref m_cNPC_Character, ref m_cParam, "Dodge", ref cExceptionComposite, ref m_cRoot, ref m_cBehabiorAI);
            // This is declared outside the first child's block so that the completion decorator
            // set on ChildDodge [0]'s Task_Move can also be added to the loop composite below.
            Dec_MoveComplete cDec_MoveComplete;

            Composite_Base cChild = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "ChildDodge [0]", ref cDodge_C, ref m_cRoot, ref m_cBehabiorAI);
            {
                Task_Move cTask_Move = new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cChild);
                cDec_MoveComplete = new Dec_MoveComplete(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
                
                Task_StopTime cTask_StopTime = new Task_StopTime(ref m_cNPC_Character, ref m_cParam, ref cChild, ref m_cBehabiorAI);

                cTask_Move.SetDec(cDec_MoveComplete);

                cTask_StopTime.SetDec(cExceptionComposite_Dec);

                cChild.AddTask(cTask_Move);
                cChild.AddTask(cTask_StopTime);
            }
            cDodge_C.AddComposite(cChild);

            Composite_Base cChild1 = new Com_Loop(ref m_cNPC_Character, ref m_cParam, "Attack or Move [1]", ref cDodge_C, ref m_cRoot, ref m_cBehabiorAI);
            {
                Task_Move cTask_Move = new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cChild1);
                Task_Attack cTask_Attack = new Task_Attack(ref m_cNPC_Character, ref m_cParam, ref cChild1);

                // This is a second Dec_MoveStop, built with 1.0f, whereas the root's uses 1.5f.
                Dec_MoveStop cDec_MoveStop = new Dec_MoveStop(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI,1.0f);

                Task_StopTime cTask_StopTime = new Task_StopTime(ref m_cNPC_Character, ref m_cParam, ref cChild1, ref m_cBehabiorAI);

                cTask_Attack.SetDec(cExceptionComposite_Dec);

                // The loop gets two decorators, the shared completion check and the 1.0f move
                // stop. Of its three tasks, move, attack and stop time, only Task_Attack gets a
                // decorator.
                cChild1.AddDecorator(cDec_MoveComplete);
                cChild1.AddDecorator(cDec_MoveStop);

                cChild1.AddTask(cTask_Move);
                cChild1.AddTask(cTask_Attack);
                cChild1.AddTask(cTask_StopTime);
            }
            cDodge_C.AddComposite(cChild1);

            Composite_Base cChild2 = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "Child RunAway [2]", ref cDodge_C, ref m_cRoot, ref m_cBehabiorAI); 
            {
                // Child RunAway [2] holds Task_Move and Task_StopTime, and neither gets a
                // decorator.
                Task_Move cTask_Move = new Task_Move(ref m_cNPC_Character, ref m_cParam, ref cChild2);
                Task_StopTime cTask_StopTime = new Task_StopTime(ref m_cNPC_Character, ref m_cParam, ref cChild2, ref m_cBehabiorAI);

                cChild2.AddTask(cTask_Move);
                cChild2.AddTask(cTask_StopTime);
            }
            cDodge_C.AddComposite(cChild2);

            // Dodge becomes the third child of the exception branch.
            cExceptionComposite.AddComposite(cDodge_C);
        }

        {
            // PushChara has four task objects but six list entries, because the attack and the
            // random wait are each added twice. The order becomes attack, wait, create cube, wait,
            // attack, stop time. Whatever state those two tasks hold is shared between both of
            // their positions.
            Composite_Base cpushChara_C = new Com_Sequence(ref m_cNPC_Character, ref m_cParam, "PushChara",  ref cExceptionComposite, ref m_cRoot, ref m_cBehabiorAI); 
            {
                Task_CreateCube cTask_CreateCube = new Task_CreateCube(ref m_cNPC_Character, ref m_cParam, ref cpushChara_C);
                // The random wait is built with the bounds 0.1f and 0.3f.
                Task_WaitRandom cTask_WaitRandom = new Task_WaitRandom(ref m_cNPC_Character, ref m_cParam, ref cpushChara_C, 0.1f, 0.3f);
                Task_Attack cTask_Attack = new Task_Attack(ref m_cNPC_Character, ref m_cParam, ref cpushChara_C);
                Task_StopTime cTask_StopTime = new Task_StopTime(ref m_cNPC_Character, ref m_cParam, ref cpushChara_C, ref m_cBehabiorAI);

                // Only the create-cube task gets Dec_IsCreateCube. The random wait gets the branch
                // Dec_None, and the attack and stop-time tasks get no decorator.
                Dec_IsCreateCube cDec_IsCreateCude = new Dec_IsCreateCube(ref m_cNPC_Character, ref m_cParam, ref m_cBehabiorAI);
                cTask_CreateCube.SetDec(cDec_IsCreateCude);

                cTask_WaitRandom.SetDec(cExceptionComposite_Dec);

                cpushChara_C.AddTask(cTask_Attack);
                cpushChara_C.AddTask(cTask_WaitRandom);
                cpushChara_C.AddTask(cTask_CreateCube);
                cpushChara_C.AddTask(cTask_WaitRandom);
                cpushChara_C.AddTask(cTask_Attack);
                cpushChara_C.AddTask(cTask_StopTime);
            }
            // PushChara becomes the fourth and last child of the exception branch.
            cExceptionComposite.AddComposite(cpushChara_C);
        }

        // The exception branch becomes the root's third composite.
        m_cRoot.AddComposite(cExceptionComposite);
    }

    // ^L~OÌú±¡L½(g½ÐûàÅØèæ¦é)

    // ===============================================================================
    //  Function : OnAnyAttacked
    //  à e : NÈÌLN^©çU³ê½Ì
    // ===============================================================================
    public void OnAnyAttacked(Character cChara)
    {
        // The unique IDs are compared so that an attack by this NPC's own character does not
        // count. For any other attacker, flag 2 is raised and the attacker replaces
        // m_cTargetChara.
        if(m_cNPC_Character.m_nUuID != cChara.m_nUuID)
        {
             m_cParam.m_listUsually_Params[2].m_bCheckFlag = true;
             m_cParam.m_cTargetChara = cChara;
        }
    }

    // ===============================================================================
    //  Function : OnBeAttacked
    //  à e : NÈÌLN^¼ÌÌLN^U·é­
    // ===============================================================================
    public void OnBeAttacked(Character cChara)
    {
    }

    // ===============================================================================
    //  Function : OnHitChara
    //  à e : NÈÌLN^É½Á½Í½½­
    // ===============================================================================
    public void OnHitChara(Character cChara)
    {
        // There is no self check here. Flag 7 is raised and the hit character replaces any earlier
        // target.
        m_cParam.m_listUsually_Params[7].m_bCheckFlag = true;
        m_cParam.m_cTargetChara = cChara;
    }

    public void OnRankChange(Character cChara)
    {
        // Only another character's rank change raises flag 8. The target is not touched.
        if(cChara.m_nUuID != m_cNPC_Character.m_nUuID)
        {
            m_cParam.m_listUsually_Params[8].m_bCheckFlag = true;
        }
    }

    public void OnEvolution(Character cChara)
    {
        // Same pattern with flag 9: only another character's evolution raises it.
        if(cChara.m_nUuID != m_cNPC_Character.m_nUuID)
        {
            m_cParam.m_listUsually_Params[9].m_bCheckFlag = true;
        }
    }

    // ===============================================================================
    //  Function : OnAppearJunkMeteor
    //  à e : laU
    // ===============================================================================
    public void OnAppearJunkMeteor()
    {
        // This class only ever sets flag 3 to true and never clears it.
        m_cParam.m_listUsually_Params[3].m_bCheckFlag = true;
    }

    // ===============================================================================
    //  Function : OnClashingJunkMeteor
    //  à e : ªÔ©Á½
    // ===============================================================================
    public void OnClashingJunkMeteor()
    {
        // Raises flag 4; this class never clears it.
        m_cParam.m_listUsually_Params[4].m_bCheckFlag = true;
    }

    // ===============================================================================
    //  Function : OnEventCharacter
    //  à e : ddCxg­futãsÉ±éÆ«
    // ===============================================================================
    public void OnEventCharacter()
    {
        // Raises flag 5; this class never clears it.
        m_cParam.m_listUsually_Params[5].m_bCheckFlag = true;
    }

    // ===============================================================================
    //  Function : OnWhale
    //  à e : ddðíµ½Æ«
    // ===============================================================================
    public void OnWhale()
    {
        // Raises flag 6; this class never clears it.
        m_cParam.m_listUsually_Params[6].m_bCheckFlag = true;
    }

    public void OnGoAllyTerritory(Character cTargetChara)
    {
        // Index 22 is the highest flag index this class writes, so m_listUsually_Params must hold
        // at least 23 entries. The given character also replaces the target.
        m_cParam.m_listUsually_Params[22].m_bCheckFlag = true;
        m_cParam.m_cTargetChara = cTargetChara;
    }

    // ===============================================================================
    //  Function : OnPlayerMove_RushVer
    //  à e : vC[ªÚ®µ½
    // ===============================================================================
    public void OnPlayerMove_RushVer()
    {
        // This flag is set here and cleared in OnStopPlayerMove_RushVer. GetPlayerMoveFlag returns
        // it.
        m_cParam.m_bIsPlayerMoveFlag = true;
    }

    // ===============================================================================
    //  Function : OnStopPlayerMove_RushVer
    //  à e : vC[ªÚ®µ½ðmark
    // ===============================================================================
    public void OnStopPlayerMove_RushVer(EnemyCharacter cChara)
    {
        // The given character is removed from AIManager's player-move tracking before the flag is
        // cleared.
        AIManager.RemovePlayerMove(cChara);
        m_cParam.m_bIsPlayerMoveFlag = false;
    }    

    // ===============================================================================
    //  Function : OnPlayerEscape
    //  à e : vC[ªÝè©NZµÄR®ÆµÄìÔÉÝè·é
    // ===============================================================================
    public void OnPlayerEscape(int nX, int nZ)
    {
        // The priority is forced to the rush-version escape, and the search state that the
        // goal-list build below uses is set.
        m_cParam.m_eCurrentPriority = AI_Search.EPRIORITY.ePLAYER_ESCAPE_RUSH_VER;
        m_cParam.m_eSearchState = AstarManager.ESTATE.eIGNORE_ENEMY_PLAYER_CUBE;
        // The grid coordinates go into two places: a world position with y fixed at 0.0f, and a 2D
        // address whose y holds nZ. For nX 3 and nZ 5, the position becomes (3, 0, 5) and the
        // address (3, 5).
        m_cParam.m_vTargetPos.x = nX;
        m_cParam.m_vTargetPos.y = 0.0f;
        m_cParam.m_vTargetPos.z = nZ;
        m_cParam.m_cTargetAddress.x = nX;
        m_cParam.m_cTargetAddress.y = nZ;
        // This fills m_lstMoveToGoal from the character's current address toward m_vTargetPos
        // using the search state set above, so both must be assigned before this call.
        AI_Utility.GetlistGoalPos(ref m_cParam.m_lstMoveToGoal, ref m_cParam.m_vTargetPos, m_cParam.m_eSearchState, ref m_cNPC_Character.m_cAddress);
        // Resetting to 0 makes the move start from the first entry of the newly built goal list.
        m_cParam.m_nMoveToGoalIndex = 0;
    }

    // ===============================================================================
    //  Function : StopAI
    //  à e : OÌAIð~ßé
    // ===============================================================================
    public void StopAI()
    {
        // Setting this flag is what stops Execute from updating the tree; StartAI clears it again.
        m_bDebugFlag = true;

        // Resets the animator to its defaults, then zeroes the input axis and velocity and clears
        // the direction.
        AnimationManager.DefaultAnimatorParameter(m_cNPC_Character.m_cAnimator);
        m_cNPC_Character.m_vAxis.x = 0f;
        m_cNPC_Character.m_vAxis.y = 0f;
        m_cNPC_Character.m_eDirection = EMOVE_DIRECTION.eNONE;
        m_cNPC_Character.m_cRigidBody.velocity = GlobalParam.vZero;

        // The null check lets StopAI run before SetBehaviorAI has built the tree.
        if (m_cRoot != null)
        {
            m_cRoot.ResetComposite();
        }
    }

    // ===============================================================================
    //  Function : StopAI
    //  à e : OÌAIð~ßé
    // ===============================================================================
    public void StopAI(bool IsAnimationReset)
    {
        // Animator and direction are reset only when asked. The stop flag, axis and velocity are
        // changed on every call.
        if (IsAnimationReset)
        {
            AnimationManager.DefaultAnimatorParameter(m_cNPC_Character.m_cAnimator);
            m_cNPC_Character.m_eDirection = EMOVE_DIRECTION.eNONE;
        }
        m_bDebugFlag = true;
        m_cNPC_Character.m_vAxis.x = 0f;
        m_cNPC_Character.m_vAxis.y = 0f;
        m_cNPC_Character.m_cRigidBody.velocity = GlobalParam.vZero;

        if (m_cRoot != null)
        {
            m_cRoot.ResetComposite();
        }
    }

    // ===============================================================================
    //  Function : StartAI
    //  à e : OÌAI
    // ===============================================================================
    public void StartAI()
    {
        // This only clears the stop flag. It does not rebuild or reset the tree.
        m_bDebugFlag = false;
    }

    // ===============================================================================
    //  Function : SetBehaviorAI
    //  à e : ÆÉAIÌÝè
    // ===============================================================================
    public void SetBehaviorAI(ref SelroZa.BehaviorAIInfoMstd cAI)
    {
        // ú»t@OªªÈ¢©ç
        if (!m_bInitFlag)
        {
            // The block runs once per instance; later calls are ignored, so the first behavior
            // data and the tree built from it stay in use. The data must be assigned before
            // CreateComposite, which reads it for parameters and hands it to the nodes.
            m_cBehabiorAI = cAI;
            CreateComposite();
            m_bInitFlag = true;
        }
    }

    // ===============================================================================
    //  Function : GetPriorityIndex
    //  à e : D¦xÌCfbNXæ¾
    // ===============================================================================
    public int GetPriorityIndex(AI_Search.EPRIORITY ePri)
    {
        // Delegates to the SearchGround search at index 1, so it needs SetBehaviorAI to have built
        // the tree first.
        return m_aRootSearchs[1].GetPriorityIndex(ePri);
    }

    // ===============================================================================
    //  Function : GetChara
    //  à e : NPCÌLN^æ¾
    // ===============================================================================
    public NPC_Character GetChara()
    {
        return m_cNPC_Character;
    }

    // ===============================================================================
    //  Function : GetUuID
    //  à e : NPCÌLN^ÌUuIDæ¾
    // ===============================================================================
    public int GetUuID()
    {
        return m_cNPC_Character.m_nUuID;
    }

    // ===============================================================================
    //  Function : GetNo
    //  à e : NPCÌLN^ÌNo
    // ===============================================================================
    public ECHARACTER_NO GetNo()
    {
        return m_cNPC_Character.m_ePlayerNo;
    }
    
    // ===============================================================================
    //  Function : GetPlayerMoveFlag
    //  à e : vC[ªÚ®µðícÁ½©æ¾·é
    // ===============================================================================
    public bool GetPlayerMoveFlag()
    {
        return m_cParam.m_bIsPlayerMoveFlag;
    }

    // ===============================================================================
    //  Function : TutorialCubeChargePush
    //  à e : AIðu¼³üüQÆÉAüQÆÌ·Ìl©ç\¦·é
    // ===============================================================================
    public void TutorialCubeChargePush()
    {
        // Sets both the cube-push entry's first int parameter and its success rate to 100 in the
        // behavior data held by search 1.
        int priIndex_cube_push = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eCUBE_PUSH);
        m_aRootSearchs[1].m_cBehabiorAI.data[priIndex_cube_push].params_int[0] = 100;
        m_aRootSearchs[1].m_cBehabiorAI.data[priIndex_cube_push].success_rate = 100;
    }

    // ===============================================================================
    //  Function : TutorialNotCubePush
    //  à e : AIðu¼³üüQÆÉAüQÆÌ·Ìl©ç\¦·é
    // ===============================================================================
    public void TutorialNotCubePush()
    {
        // Both the cube-move and the cube-push success rates drop to 0.
        int priIndex_cube_move = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eCUBE_MOVE);
        m_aRootSearchs[1].m_cBehabiorAI.data[priIndex_cube_move].success_rate = 0;

        int priIndex_cube_push = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eCUBE_PUSH);
        m_aRootSearchs[1].m_cBehabiorAI.data[priIndex_cube_push].success_rate = 0;

        // Jn_×¼ö¤©ÈÆ«
        int serviceIndex_cube_push = 0;
        // Index 0 matches the position where AttachRootComposite added Ser_CheckTransition. A null
        // result is skipped.
        Ser_CheckTransition cSer_CheckTrans = m_cRoot.GetService<Ser_CheckTransition>(serviceIndex_cube_push);
        if(cSer_CheckTrans != null)
            cSer_CheckTrans.DeleteTransMode();
    }

    public void SetInitRushParam()
    {
        // Writes success_rate 0 for a run of priorities, then 100 for the three rush-version
        // entries at the end. Each index is looked up by priority, so the order of data entries
        // does not matter.
        int nextStateIndex  = m_aRootSearchs[0].GetPriorityIndex(AI_Search.EPRIORITY.eNEXT_STATE);
        m_aRootSearchs[1].m_cBehabiorAI.data[nextStateIndex].success_rate = 0;

        int dodgeIndex      = m_aRootSearchs[0].GetPriorityIndex(AI_Search.EPRIORITY.eATTACK_ANYONE_DODGE_AROUND);
        m_aRootSearchs[1].m_cBehabiorAI.data[dodgeIndex].success_rate = 0;

        int clashingIndex   = m_aRootSearchs[0].GetPriorityIndex(AI_Search.EPRIORITY.eMETEORJUNK);
        m_aRootSearchs[1].m_cBehabiorAI.data[clashingIndex].success_rate = 0;

        int renjyainStateIndex   = m_aRootSearchs[0].GetPriorityIndex(AI_Search.EPRIORITY.eMETEORJUNK_CLASHED);
        m_aRootSearchs[1].m_cBehabiorAI.data[renjyainStateIndex].success_rate = 0;

        int whalsIndex      = m_aRootSearchs[0].GetPriorityIndex(AI_Search.EPRIORITY.eWHALE);
        m_aRootSearchs[1].m_cBehabiorAI.data[whalsIndex].success_rate = 0;

        // CeÌûü
        int charaNexIndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eARROW_PLAYER_ATTACK);
        m_aRootSearchs[1].m_cBehabiorAI.data[charaNexIndex].success_rate = 0;

        int charaEscNexIndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eESCAPE_PLAYER);
        m_aRootSearchs[1].m_cBehabiorAI.data[charaEscNexIndex].success_rate = 0;

        int colCharasndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eCOL_CHARA);
        m_aRootSearchs[1].m_cBehabiorAI.data[colCharasndex].success_rate = 0;

        int charaAtkIndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_ATTACK);
        m_aRootSearchs[1].m_cBehabiorAI.data[charaAtkIndex].success_rate = 0;

        // CeÌûü
        int itemNexIndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eITEM);
        m_aRootSearchs[1].m_cBehabiorAI.data[itemNexIndex].success_rate = 0;

        int rareNexIndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eRARE);
        m_aRootSearchs[1].m_cBehabiorAI.data[rareNexIndex].success_rate = 0;

        int itemArrNexIndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eARROW_ITEM);
        m_aRootSearchs[1].m_cBehabiorAI.data[itemArrNexIndex].success_rate = 0;

        int rareArrNexIndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eARROW_RARE);
        m_aRootSearchs[1].m_cBehabiorAI.data[rareArrNexIndex].success_rate = 0;

        // nüÌûü
        int shopNexIndex        = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eSHOP);
        m_aRootSearchs[1].m_cBehabiorAI.data[shopNexIndex].success_rate = 0;

        int cubeArrowMoveIndex  = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eARROW_CUBE_MOVE);
        m_aRootSearchs[1].m_cBehabiorAI.data[cubeArrowMoveIndex].success_rate = 0;

        // Ú± 0Åÿpµ½ç»Ì±ÏX(0Ì­¥¡)  1Ì¤ÌûÆCgÁ½Æ«PVPÌ«
        int playerMove          = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_MOVE);
        m_aRootSearchs[1].m_cBehabiorAI.data[playerMove].success_rate = 0;

        // PlayerMoveÌÚû
        int playerRushMove      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_MOVE_RUSH_MODE_VER);
        // The rush move, rush attack and rush escape entries are the only ones this method raises,
        // each to 100.
        m_aRootSearchs[1].m_cBehabiorAI.data[playerRushMove].success_rate = 100;

        // PlayerAttackÌûü (½ÉÊíÌ¤ªü¢È¢æ¤É0ÅÚ·)  real‚Ì†‹@”\
        int levelAtkIndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_ATTACK_RUSH_VER);
        m_aRootSearchs[1].m_cBehabiorAI.data[levelAtkIndex].success_rate = 100;

        // vC[ªUÍÎNOÉNÅÚ· real‚ÉÍg¤±Æ¾©ç0ÅÈ·   or„ÅÆ‘¥o—
        int levelEscIndex      = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_ESCAPE_RUSH_VER);
        m_aRootSearchs[1].m_cBehabiorAI.data[levelEscIndex].success_rate = 100;
    }

    public void SetInitAutoRushParam()
    {
        // ÉðvC[æèáç·hv
        int CubePushIndex = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eCUBE_PUSH);

        // dorÉ¼³üö¤³±·é½ßÉÝè
        m_aRootSearchs[1].m_cBehabiorAI.data[CubePushIndex].params_int[0] = 100; 
        // ö¤ã¸¬Ô(D_»÷Ì¸¬ÔðL^)
        m_aRootSearchs[1].m_cBehabiorAI.data[CubePushIndex].params_float[0] = 0.0f; 
        // ÚÌûÅÍ¢¯ê©ç»ìý¢ûY¨è
        m_aRootSearchs[1].m_cBehabiorAI.data[CubePushIndex].success_rate = 100;
        
        // qèÆÅÍ¢¯ê©ç»ìý¢ûY¨è
        int NoneIndex = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eNONE);
        // ã¸¬Ô
        m_aRootSearchs[1].m_cBehabiorAI.data[NoneIndex].params_float[0] = 0.1f;
        // ã¸¬  
        m_aRootSearchs[1].m_cBehabiorAI.data[NoneIndex].params_float[1] = 0.0f;
        // «=Ú±¢é½ß0
        m_aRootSearchs[1].m_cBehabiorAI.data[NoneIndex].params_float[2] = 0.0f;

        // û¼³üÌÔÉÝè
        Com_Attack cAttack_C = m_cRoot.GetComposite<Com_Attack>(Composite_Base.ECOM_TYPE.eATTACK, -1);
        // The attack branch's children are reached by position, so these casts depend on the build
        // order in AttachAttackComposite. A cast that does not match yields null, and the next
        // call on it throws.
        if (cAttack_C != null)
        {
            
            // ÚÍ­¤¬×íÑóg¨è
            Com_Sequence com_Attack_C1 = cAttack_C.m_listComposites[0] as Com_Sequence;
            // Composite 0, task 0 is the wait that was built with cPush_Value, so it is set to 0
            // here directly.
            Task_Wait cWait1 = com_Attack_C1.m_listTasks[0] as Task_Wait;
            // Ò@ÔÝè
            cWait1.SetWaitTime(0);

            // ñÚÍA«Å­¤²Ñóg¨è
            Com_Sequence com_Attack_C2 = cAttack_C.m_listComposites[1] as Com_Sequence;
            // Composite 1, task 1 is the random wait, because CreateCube was added before it. Both
            // bounds become 0.0f.
            Task_WaitRandom cWait2 = com_Attack_C2.m_listTasks[1] as Task_WaitRandom;
            // Ò@ÔÝè
            cWait2.SetRandomTime( 0.0f, 0.0f );

            // OÚÍº¡Å­¤²Ñª¨è
            Com_Sequence com_Attack_C3 = cAttack_C.m_listComposites[2] as Com_Sequence;
            // The variable cWait1 is reused. Composite 2, task 0 is the 1.0f wait of Child_Petit
            // [2], and it drops to 0.
            cWait1 = com_Attack_C3.m_listTasks[0] as Task_Wait;
            cWait1.SetWaitTime(0);
        }
    }

    public void SetRushModeParam()
    {
        // üüö¤³­µë½TuÔÝè
        int cubePushIndex = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eCUBE_PUSH);
        // Both cube-push values come from ScrapRushManager: the getter for the charge push goes
        // into the first int parameter and the push power into the success rate.
        m_aRootSearchs[1].m_cBehabiorAI.data[cubePushIndex].params_int[0] = ScrapRushManager.GetChargePush();
        cubePushIndex = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.eCUBE_PUSH);
        m_aRootSearchs[1].m_cBehabiorAI.data[cubePushIndex].success_rate = ScrapRushManager.GetPushPower();
        // U¤£
        int attackIndex = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_ATTACK_RUSH_VER);
        // The attack distance from ScrapRushManager goes into the first int parameter of the
        // rush-version attack entry.
        m_aRootSearchs[1].m_cBehabiorAI.data[attackIndex].params_int[0] = ScrapRushManager.GetAttackDinstance();

        // The composite is found by type and ECOM_TYPE starting at the root. If nothing is found,
        // the block is skipped.
        Com_PushAndMove_RushVer cPushAndMove = m_cRoot.GetComposite<Com_PushAndMove_RushVer>(m_cRoot, Composite_Base.ECOM_TYPE.ePUSH_AND_MOVE_RUSH_VER, -1);
        if (cPushAndMove != null)
        {
            // «Ì·Ô¶­ê½ÌH
            Task_Wait checkState = cPushAndMove.m_lstOrderNodeList[2] as Task_Wait;
            checkState.SetWaitTime(ScrapRushManager.GetRigorTime());

            cPushAndMove.SetBeforeRigorTime(ScrapRushManager.GetBeforeAttackRigorTime());

        }

        Com_RushAttack cRushAttack = m_cRoot.GetComposite<Com_RushAttack>(m_cRoot, Composite_Base.ECOM_TYPE.ePLAYER_ATTACK_RUSH_VER, -1);
        if (cRushAttack != null)
        {
            // Tasks 4 and 6 of the rush attack receive the before-attack rigor time and the rigor
            // time, the same two getters used for push-and-move above.
            Task_Wait disStop = cRushAttack.m_listTasks[4] as Task_Wait;
            disStop.SetWaitTime(ScrapRushManager.GetBeforeAttackRigorTime());

            Task_Wait checkEnd = cRushAttack.m_listTasks[6] as Task_Wait;
            checkEnd.SetWaitTime(ScrapRushManager.GetRigorTime());
        }
    }

    public void SetSuddenDeathParam()
    {
        // This writes to m_cBehabiorAI directly rather than through search 1; (int)(100.0f) is
        // 100.
        int attackIndex = m_aRootSearchs[1].GetPriorityIndex(AI_Search.EPRIORITY.ePLAYER_ATTACK);
        m_cBehabiorAI.data[attackIndex].success_rate = (int)(100.0f);
    }
}
