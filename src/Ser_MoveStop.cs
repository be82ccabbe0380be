using DG.Tweening;
using UnityEngine;

/// <summary>
/// 動かないサービスクラス
/// </summary>
public class Ser_MoveStop : Service_Base
{
    /// <summary>
    /// 初期化フラグ
    /// </summary>
    private bool m_bInitFlag = false;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    /// <param name="cInfo"></param>
    /// <param name="fTime"></param>
    public Ser_MoveStop(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cInfo, float fTime)
        : base(ref cChara, ref cParam, ref cParent, ref cInfo, fTime)
    { }

    /// <summary>
    /// 実行処理
    /// </summary>
    public override void OnService()
    {
        // Runs once, then does nothing until Reset clears the flag.
        if (m_bInitFlag == false)
        {
            //静止させる
            m_cSelf.m_vAxis = GlobalParam.vZero;

            m_cSelf.m_cAnimator.Play("Idle", 0);


            // Turns to face m_cParam.m_vCubePosition. If the character stands on that exact
            // position, the difference is zero and normalized also returns zero. GetDirection then
            // receives a zero vector.
            Vector3 vTargetTile = (m_cParam.m_vCubePosition - m_cSelf.GetSelfTrans().localPosition).normalized;
            EMOVE_DIRECTION direc = EMOVE_DIRECTION.eNONE;

            CharacterUtil.GetDirection(ref vTargetTile, ref direc);

            m_cSelf.m_eDirection = direc;
            m_bInitFlag = true;
        }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public override void Reset()
    {
        m_bInitFlag = false;
    }
}
