using System;

/// <summary>
/// サービスベース
/// </summary>
[Serializable]
public abstract class Service_Base
{
    /// <summary>
    /// サービス更新間隔
    /// </summary>
    public float m_fUpdateTime = 0.0f;

    /// <summary>
    /// 現在の時間
    /// </summary>
    public float m_fCurrentTime = 0.0f;

    /// <summary>
    /// AI参照先
    /// </summary>
    public NPC_Character m_cSelf = null;

    /// <summary>
    /// データ参照先
    /// </summary>
    public NPC_Param m_cParam = null;

    /// <summary>
    /// BehaviorAIデータ参照先
    /// </summary>
    public SelroZa.BehaviorAIInfoMstd m_cBehabiorAI = null;

    /// <summary>
    /// 参照先のCompositeノード
    /// </summary>
    public Composite_Base m_cParentComposite = null;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cSelf"></param>
    /// <param name="cParam"></param>
    /// <param name="cBehabiorAIInfo"></param>
    /// <param name="cParent"></param>
    public Service_Base(ref NPC_Character cSelf, ref NPC_Param cParam,ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cBehabiorAIInfo, float fUpdateTime)
    {
        m_cSelf = cSelf;
        m_cParam = cParam;
        m_cParentComposite = cParent;
        m_cBehabiorAI = cBehabiorAIInfo;
        m_fUpdateTime = fUpdateTime;
    }

    /// <summary>
    /// アップデート
    /// </summary>
    public virtual void Update()
    {
        // OnService fires only when the accumulated time is strictly greater than the interval, so
        // an interval of 0 fires on every frame that has a positive delta. The counter is reset to
        // 0, which discards any overshoot. With an interval of 0.5 and frames of 0.3, it fires at
        // 0.6, then again at the next 0.6.
        m_fCurrentTime += GlobalParam.s_DeltaTime;
        if(m_fCurrentTime > m_fUpdateTime)
        {
            OnService();
            m_fCurrentTime = 0.0f;
        }
    }

    /// <summary>
    /// 同期処理
    /// </summary>
    public abstract void OnService();

    /// <summary>
    /// リセット
    /// </summary>
    public virtual void Reset()
    {
    }
}
