/*
 * Decides how an enemy reacts when something is next to it: it waits, pushes a cube, or runs a
 * push, create cube, wait, push sequence against an opposing character. The constructor builds
 * three order nodes in a fixed order: the wait task at 0, the CubePush sequence at 1 and the
 * Push_Create_Push sequence at 2. It registers the cube check before the player check, so the
 * decorator list matches EDEC_TYPE. CheckDecorator and CheckNextIndex only move m_nCurrentIndex
 * between those three slots. From the wait slot it re-checks the surroundings, and from either
 * sequence it goes back to waiting.
 */
using UnityEngine;

/// <summary>
/// 敵専用
/// 障害物があった時、障害物に向かって進む動きを止める
/// ①ブロック判定がNULLの時　　一番前のタイル番号を受け取りブロックを生成
/// ②ブロック判定があり移動方向にブロックか
/// 　Yes　プレイヤーを押して０．５秒止まる
/// 　No　ブロック判定があり背と対処に　ブロックを押して0.5秒止まる
/// </summary>
public class Com_ObstacleStop : Composite_Base
{
    /// <summary>
    /// 子で使用する決定
    /// </summary>
    private enum EDEC_TYPE
    {
        /// <summary>
        /// Enum values are used directly as indices into m_listDecorators, so their order must
        /// match the AddDecorator calls in the constructor.
        /// </summary>
        eNONE = -1,

        eAROUND_CUBE,		//壁などがあるかの判定
        eAROUND_PLAYER,     //プレイヤーが前方にいるかの判定
    };

    /// <summary>
    /// 子で使用タスク
    /// </summary>
    private enum ETASK
    {
        /// <summary>
        /// Enum values mirror the intended task roles; the indices actually selected are the
        /// literals 0, 1 and 2 in CheckDecorator and CheckNextIndex.
        /// </summary>
        eNONE = -1,

        eWAIT,              //待ち
        eCUBE_PUSH,			//前方にブロックがあった時
        ePLAYER_PUSH,       //前方にプレイヤーがあった時
    };

    public Com_ObstacleStop(ref NPC_Character cChara, ref NPC_Param cParam, string strName, ref Composite_Base cParent, ref Composite_Base cRoot, ref SelroZa.BehaviorAIInfoMstd cInfo)
        : base(ref cChara, ref cParam, strName, ref cParent, ref cRoot, ref cInfo)
    {
        Dec_None cDec_None = new Dec_None(ref cChara, ref cParam, ref cInfo);
        Dec_AroundCube cDec_AroundCube = new Dec_AroundCube(ref cChara, ref cParam, ref cInfo);
        Dec_AroundPlayer cDec_AroundPlayer = new Dec_AroundPlayer(ref cChara, ref cParam, ref cInfo);
        // Registration order fixes the indices: the cube check lands at 0 (eAROUND_CUBE) and the
        // player check at 1 (eAROUND_PLAYER).
        AddDecorator(cDec_AroundCube);
        AddDecorator(cDec_AroundPlayer);

        Task_Wait cTask_Wait = new Task_Wait(ref cChara, ref cParam, ref cParent, 30.0f);

        //キューブを生成して
        Composite_Base cCom_Push_Create_Push = this;
        // The sequence takes this composite as its parent, so when it advances past its last node
        // it calls this class's CheckNextIndex, which sends control back to the wait slot.
        Composite_Base cComSeq_Push_Create_Push = new Com_Sequence(ref cChara, ref cParam, "Push_Create_Push", ref cCom_Push_Create_Push /*親*/, ref cRoot, ref cInfo);
        Task_PlayerPush cTask_Push = new Task_PlayerPush(ref cChara, ref cParam, ref cComSeq_Push_Create_Push);
        Task_CreateCube cTask_Create = new Task_CreateCube(ref cChara, ref cParam, ref cComSeq_Push_Create_Push);
        Task_Wait cTask_Wait_0 = new Task_Wait(ref cChara, ref cParam, ref cComSeq_Push_Create_Push, 1.5f);
        cComSeq_Push_Create_Push.AddTask(cTask_Push);
        cComSeq_Push_Create_Push.AddTask(cTask_Create);
        cComSeq_Push_Create_Push.AddTask(cTask_Wait_0);
        cComSeq_Push_Create_Push.AddTask(cTask_Push);


        // Second branch: push the cube found by Dec_AroundCube, then hold for the 1.5f wait.
        Composite_Base cCom_CubePush = this;
        Composite_Base cComSeq_CubePush = new Com_Sequence(ref cChara, ref cParam, "CubePush", ref cCom_CubePush /*親*/, ref cRoot, ref cInfo);
        Task_CubePush cTask_CubePush = new Task_CubePush(ref cChara, ref cParam, ref cComSeq_CubePush);
        Task_Wait cTask_Wait2 = new Task_Wait(ref cChara, ref cParam, ref cComSeq_CubePush, 1.5f);
        cComSeq_CubePush.AddTask(cTask_CubePush);
        cComSeq_CubePush.AddTask(cTask_Wait2);


        //待ち決定セット
        cTask_Wait.SetDec(cDec_None);
        //タスクセット
        cTask_Push.SetDec(cDec_None);
        cTask_CubePush.SetDec(cDec_None);

        // Adding in this order gives the order-node indices the class relies on: 0 wait, 1
        // CubePush sequence, 2 Push_Create_Push sequence.
        AddTask(cTask_Wait);
        AddComposite(cComSeq_CubePush);
        AddComposite(cComSeq_Push_Create_Push);
    }

    public override ECOM_TYPE GetComType()
    {
        return ECOM_TYPE.eOBSTACLE_STOP;
    }

    /// <summary>
    /// 決定チェック
    /// </summary>
    public override bool CheckDecorator()
    {
        // プレイヤー接近し　前方ブロックなし
        if(m_listDecorators[(int)EDEC_TYPE.eAROUND_PLAYER].CheckIsSuccess())
        {
            // The player check runs first, so an adjacent opposing character wins over an adjacent
            // cube. On success it has also written that character's tile to
            // m_cParam.m_vPlayerPosition.
            m_nCurrentIndex = 2;
        }
        //ブロック前方あり
        else if (m_listDecorators[(int)EDEC_TYPE.eAROUND_CUBE].CheckIsSuccess())
        {
            // Dec_AroundCube has stored the cube's tile in m_cParam.m_vCubePosition before
            // returning true.
            m_nCurrentIndex = 1;
        }

        // Always succeeds, so this composite never resets the tree through its own decorators. If
        // neither check hits, m_nCurrentIndex keeps its previous value.
        return true;
    }

    public override bool CheckNextIndex()
    {
        //待ちなら
        if(m_nCurrentIndex == 0)
        {
            // Leaving the wait slot re-runs both neighbour checks to pick slot 1 or 2; the return
            // value is ignored.
            CheckDecorator();
        }
        else
        { 
        // Any other slot, that is a finished sequence, returns to the wait task.
        m_nCurrentIndex = 0;
        }

        return true;
    }

}//class Com_ObstacleStop : Composite_Base〈終わり〉
