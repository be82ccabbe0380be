/*
 * Composite that keeps an NPC in place and pushes whatever is next to it. A player takes priority
 * over a cube, and with neither present the node waits. The constructor builds two decorators, a
 * wait task, a cube-push task and a player-push sequence made of a push plus a short wait.
 * CheckDecorator picks the child each pass. CheckNextIndex returns to waiting after a push, or
 * asks the parent composite to advance after a wait.
 */
using UnityEngine;
using SelroZa;

public class Com_ObstaclePush : Composite_Base
{
    //--------------------
    // Decoratorリスト
    //--------------------
    private enum EDEC_TYPE
    {
        eNONE = -1,
        /// <summary>
        /// eNONE is -1, so eAROUND_CUBE is index 0 and eAROUND_PLAYER is index 1, matching the
        /// AddDecorator calls.
        /// </summary>
        eAROUND_CUBE,			    //キューブの前後に居るかどうか
        eAROUND_PLAYER,             //プレイヤーの周りに居るかどうか
    }

    //--------------------
    // Taskリスト
    //--------------------
    private enum ETASK
    {
        eNONE = -1,
        /// <summary>
        /// Positions 0, 1 and 2 follow the order of the AddTask, AddTask and AddComposite calls at
        /// the end of the constructor.
        /// </summary>
        eWAIT, // 待機
        eCUBE_PUSH, // キューブを押す
        ePLAYER_PUSH, // プレイヤーを押す
    }

    //--------------------------------------------------------------
    // 引　数： なし
    // 戻り値： なし
    // 関　数： 生成処理
    //--------------------------------------------------------------
    public Com_ObstaclePush(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent , 
        ref Composite_Base cRoot, ref BehaviorAIInfoMstd cInfo ) :
        base(ref cChara, ref cParam, strName , ref cParent, ref cRoot, ref cInfo)
    {
        // A local variable is needed because this cannot be passed by ref; the node becomes the
        // ref parent of its own children.
        Composite_Base cThisCom = this;
        //--------------------
        // Decoratorの構築
        //--------------------
        Dec_None cNone = new Dec_None(ref cChara , ref cParam , ref cInfo);
        Dec_AroundCube cAraoundCube = new Dec_AroundCube(ref cChara, ref cParam, ref cInfo);
        Dec_AroundPlayer cAroundPlayer = new Dec_AroundPlayer(ref cChara, ref cParam, ref cInfo);

        AddDecorator(cAraoundCube);
        AddDecorator(cAroundPlayer);
        //--------------------
        // Taskの構築
        //--------------------

        // 待機
        Task_Wait cWaitTask = new Task_Wait(ref cChara, ref cParam, ref cParent , 30f);

        // プレイヤー押す
        Composite_Base cPlayerPushTask = new Com_Sequence(ref cChara, ref cParam, "PlayerPush", ref cThisCom , ref cRoot , ref cInfo);
        // The player push is followed by a 0.3f wait inside the same sequence.
        Task_PlayerPush cPushTask = new Task_PlayerPush(ref cChara, ref cParam, ref cPlayerPushTask);
        Task_Wait cPlayerPushWaitTask = new Task_Wait(ref cChara, ref cParam, ref cPlayerPushTask , 0.3f);
        cPlayerPushTask.AddTask(cPushTask);
        cPlayerPushTask.AddTask(cPlayerPushWaitTask);
        
        // キューブ押す
        Task_CubePush cCubePushTask = new Task_CubePush(ref cChara, ref cParam, ref cThisCom);

        //--------------------
        // Taskに設定するDecoratorの設定
        //--------------------
        cWaitTask.SetDec(cNone);
        // The wait, player-push and cube-push tasks all share the one Dec_None instance.
        cPushTask.SetDec(cNone);
        cCubePushTask.SetDec(cNone);

        //--------------------
        // 動作Listにtaskを追加
        //--------------------
        AddTask(cWaitTask);
        // The order must match ETASK: wait, then cube push, then the player-push sequence.
        AddTask(cCubePushTask);
        AddComposite(cPlayerPushTask);
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値：なし
    // 関　数： タイプを返す
    //--------------------------------------------------------------
    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eOBSTACLE_STOP;
    }

    //--------------------------------------------------------------
    // 引　数：なし
    // 戻り値： なし
    // 関　数： デコレイター処理
    //--------------------------------------------------------------
    public override bool CheckDecorator()
    {
        //--------------------
        // Listから検査
        //--------------------
        if (m_listDecorators[(int)EDEC_TYPE.eAROUND_PLAYER].CheckIsSuccess())
        {
            // A nearby player is checked first and wins over a cube. With neither present, the
            // current index is left unchanged and the node still succeeds.
            m_nCurrentIndex = (int)ETASK.ePLAYER_PUSH;
        }
        else if (m_listDecorators[(int)EDEC_TYPE.eAROUND_CUBE].CheckIsSuccess())
        {
            m_nCurrentIndex = (int)ETASK.eCUBE_PUSH;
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
        // After a wait the parent is asked to advance; after either push the node goes back to
        // waiting. The result is always true.
        if (m_nCurrentIndex == (int)ETASK.eWAIT)
        {
            m_cParentComposite.CheckNextIndex();
        }
        else
        {
            m_nCurrentIndex = (int)ETASK.eWAIT;
        }

        return true;
    }
}
