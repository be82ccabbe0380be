using System;
using UnityEngine;


/// <summary>
/// ”手を作るノードのベースのクラス
/// </summary>
[Serializable]
public abstract class Task_Base : AI_Node
{
    /// <summary>
    /// AI参照
    /// </summary>
    protected NPC_Character m_cSelf = null;

    /// <summary>
    /// データ参照先
    /// </summary>
    protected NPC_Param m_cParam = null;

    /// <summary>
    /// デコレータの参照
    /// </summary>
    protected Decorator_Base m_cDecorator = null;

    /// <summary>
    /// 親Compositeの参照
    /// </summary>
    protected Composite_Base m_cParentCom = null;

    /// <summary>
    /// Set by Finish and cleared by Reset.
    /// </summary>
    protected bool m_bFinishFlag = false;

    /// <summary>
    /// デルタタイム
    /// </summary>
    protected float m_fDeltaTime;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    public Task_Base(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent)
    {
        m_cSelf = cChara;
        m_cParam = cParam;
        m_cParentCom = cParent;
    }

    /// <summary>
    /// デコレータのセット
    /// </summary>
    /// <param name="cDec"></param>
    public void SetDec(Decorator_Base cDec)
    {
        m_cDecorator = cDec;
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public virtual void Finish()
    {
        // The parent moves to its next child before this task marks itself finished.
        m_cParentCom.CheckNextIndex();
        m_bFinishFlag = true;
    }

    /// <summary>
    /// 終了フラグの取得
    /// </summary>
    /// <returns></returns>
    public bool GetFinishFlag()
    {
        return m_bFinishFlag;
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override void Reset()
    {
        // Subclasses call base.Reset so the shared timer and finish flag are cleared along with
        // their own state.
        m_fDeltaTime = 0.0f;
        m_bFinishFlag = false;
    }
}
