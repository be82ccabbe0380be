/*
 * Composite that moves an NPC and, when it stands on a gimmick panel, switches to a sequence
 * instead. That sequence moves to a target, faces the gimmick, creates a cube and attacks without
 * moving. The constructor builds both children and their decorators, and CheckDecorator picks the
 * child from decorator results. CheckNextIndex returns from the sequence to the plain move or,
 * after the plain move, asks the parent composite to advance.
 */
using UnityEngine;
using SelroZa;

public class Com_ObstacleMove : Composite_Base
{
    //--------------------
    // Decoratorリスト
    //--------------------
    private enum DEC_TYPE
    {
        eNONE = -1,
        /// <summary>
        /// eNONE is -1, so eGOAL is index 0 and eIS_GIMMICK_PANEL is index 1, matching the order of
        /// the AddDecorator calls.
        /// </summary>
        eGOAL,
        eIS_GIMMICK_PANEL,//		ギミックパネル上にいるか
    }

    //--------------------
    // Taskリスト
    //--------------------
    private enum ETASK
    {
        eNONE = -1,
        /// <summary>
        /// Positions in the order list: the move task is added first (0) and the sequence second
        /// (1).
        /// </summary>
        eMOVE, // 移動する

        eMOVE_AND_CREATE_AND_PUSH, // 移動してキューブを生成したのち、押す
    }
    private enum ESTATE
    {
        eNONE = -1,
        eMOVE,
        eMOVE_KEEP_DISTNCE,
    }

    private ESTATE m_eState = ESTATE.eNONE;
    //--------------------------------------------------------------
    // 引　数： なし
    // 戻り値： なし
    // 関　数： 生成処理
    //--------------------------------------------------------------
    public Com_ObstacleMove(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref Composite_Base cRoot,
        ref BehaviorAIInfoMstd cInfo) : base(ref cChara, ref cParam, "ObstacleMove", ref cParent, ref cRoot, ref cInfo)
    {
        Dec_None cNone = new Dec_None(ref cChara , ref cParam , ref cInfo);
        Dec_MoveComplete cGoalDec = new Dec_MoveComplete(ref cChara, ref cParam , ref cInfo);
        Dec_IsGimmickPanel cIsPanel = new Dec_IsGimmickPanel(ref cChara, ref cParam, ref cInfo);

        // The order matters, because CheckDecorator reads the list by DEC_TYPE value.
        AddDecorator(cGoalDec);
        AddDecorator(cIsPanel);

        //--------------------
        // 移動だけ
        //--------------------
        Task_Move cMoveTask = new Task_Move(ref cChara, ref cParam, ref cParent);

        //--------------------
        // とりあえず移動して、移動して練に押す。
        //--------------------
        Composite_Base cMovePushCom = new Com_Sequence(ref cChara , ref cParam , "MOVE_CREATE_ATTACK" , ref cParent , ref cRoot, ref cInfo);
        // The sequence's first task moves to a target and is tied to the target-move-complete
        // decorator; after it come the gimmick-facing task, cube creation and a stationary attack.
        Dec_TargetMoveComplete cTaCreateDec = new Dec_TargetMoveComplete(ref cChara , ref cParam , ref cInfo);
        Task_TargetMove cMoveTaCreateTask = new Task_TargetMove(ref cChara, ref cParam, ref cMovePushCom);
        Task_GimmickDireciton cGimmickDirTask = new Task_GimmickDireciton(ref cChara, ref cParam, ref cMovePushCom);
        Task_CreateCube cCreateTask = new Task_CreateCube(ref cChara, ref cParam, ref cMovePushCom);
        Task_Attack_NotMove cNotMoveAttackTask = new Task_Attack_NotMove(ref cChara, ref cParam, ref cMovePushCom);
        //--------------------
        // Taskの設定
        //--------------------
        cMoveTask.SetDec(cGoalDec);

        cMoveTaCreateTask.SetDec(cTaCreateDec);
        // Tasks are added to the sequence in the order target move, gimmick direction, cube
        // creation, attack.
        cMovePushCom.AddTask(cMoveTaCreateTask);
        cMovePushCom.AddTask(cGimmickDirTask);
        cMovePushCom.AddTask(cCreateTask);
        cMovePushCom.AddTask(cNotMoveAttackTask);
        
        //--------------------
        // リストにTaskを追加
        //--------------------
        AddTask(cMoveTask);
        // The move task and this sequence must be added in this order so that their positions
        // match ETASK.
        AddComposite(cMovePushCom);
        // The node starts in eMOVE.
        m_eState = ESTATE.eMOVE;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数： タイプを返す
    //--------------------------------------------------------------
    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eOBSTACLE_MOVE;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値： なし
    // 関　数： デコレイター処理
    //--------------------------------------------------------------
    public override bool CheckDecorator()
    {
        switch (m_eState)
        {
            case ESTATE.eMOVE:
                {
                    // In eMOVE, a failing eGOAL decorator fails the node before the panel is
                    // checked.
                    if (!m_listDecorators[(int)DEC_TYPE.eGOAL].CheckIsSuccess()) { return false; }

                    if (m_listDecorators[(int)DEC_TYPE.eIS_GIMMICK_PANEL].CheckIsSuccess())
                    {
                        // On a gimmick panel, the sequence replaces the plain move as the current
                        // child.
                        m_nCurrentIndex = (int)ETASK.eMOVE_AND_CREATE_AND_PUSH;
                    }
                }
                break;
            case ESTATE.eMOVE_KEEP_DISTNCE:
                break;
               
        }

        //--------------------
        // 成功
        //--------------------
        return true;
    }
    //-----------------------------------------------------
    // 引　数：なし
    // 戻り値：処理の成否
    // 関　数：そのノードごとの処理終了条件を満たしているかチェック
    //-----------------------------------------------------
    public override bool CheckNextIndex()
    {
        // After the sequence the node drops back to the plain move; after the plain move the
        // parent composite is asked to advance. The result is false in every case.
        if (m_nCurrentIndex == (int)ETASK.eMOVE_AND_CREATE_AND_PUSH)
        {
            m_nCurrentIndex = (int)ETASK.eMOVE;
        }
        else if (m_nCurrentIndex == (int)ETASK.eMOVE)
        {
            m_cParentComposite.CheckNextIndex();
        }

        return false;
    }
}
