/*
 * On each tick, scans all player characters, skipping null-network entries and dead ones. It
 * computes the grid cost between the NPC's address and each remaining player with
 * AI_Utility.CalcCost, and stores the cheapest one as the target. The two address fields are
 * reused across calls rather than allocated per tick.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// 一番距離の近いプレイヤーを取得サービスクラス
/// </summary>
public class Ser_SetNearPlayer : Service_Base
{
    /// <summary>
    /// 自分座標アドレス
    /// </summary>
    private FieldAddress m_cSelfAddress = new FieldAddress();

    /// <summary>
    /// 他者座標アドレス
    /// </summary>
    private FieldAddress m_cOtherAddress = new FieldAddress();

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    /// <param name="cInfo"></param>
    public Ser_SetNearPlayer(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cInfo)
        : base(ref cChara, ref cParam, ref cParent, ref cInfo, 0.0f)
    { }

    /// <summary>
    /// 実行処理
    /// </summary>
    public override void OnService()
    {
        //全キャラクター情報の取得
        PlayerManager.PlayerCharacterData[] playerData = PlayerManager.GetCharacters();

        //最小値を見つける探査法(これがベスト)
        int nRetNum = -1;
        // The nRetNum < 0 test below makes the first live candidate win outright, so a cost above
        // 999 is still chosen.
        int nMinRange = 999;
        Character cTarget = null;

        m_cSelfAddress.x = m_cSelf.m_cAddress.x;
        m_cSelfAddress.y = m_cSelf.m_cAddress.y;
        //最近傍を抜き出す
        for (int i = 0; i < playerData.Length; i++)
        {
            //nullarネットワークのキャラクターかどうか
            if (playerData[i].m_bNullCharacter == true)
            {
                continue;
            }

            //生存してなかったらcontinue;
            if (playerData[i].m_bIsAlive == false)
            {
                continue;
            }

            cTarget = playerData[i].m_cCharacter;

            m_cOtherAddress.x = cTarget.m_cAddress.x;
            m_cOtherAddress.y = cTarget.m_cAddress.y;

            // コスト合計が一番小さいやつを探す
            int nSumMinRange = AI_Utility.CalcCost(ref m_cSelfAddress, ref m_cOtherAddress);
            // The comparison is strict, so on a tie the earlier player index is kept.
            if (nRetNum < 0 || nMinRange > nSumMinRange)
            {
                nMinRange = nSumMinRange;
                nRetNum = i;
            }
        }

        // When no player qualifies, the previous target is left in place instead of being cleared.
        if (nRetNum >= 0)
        {
            m_cParam.m_cTargetChara = playerData[nRetNum].m_cCharacter;
        }
    }
}
