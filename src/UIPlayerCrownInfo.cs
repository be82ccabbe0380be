/*
 * In point battles, shows a crown icon for a player while that character has more than zero junk
 * points and is among those with the most points. An open animation plays when the crown appears,
 * and a close animation plays before it disappears. m_cAnimState holds the running animation, and
 * m_bClose marks a close in progress; the icon is hidden only after the close finishes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerCrownInfo : PlayerUIBehabior
{
    /* members */
    [SerializeField]
    private Image m_cCrownIcon;

    private Animation m_cAnimation;
    private AnimationState m_cAnimState;

    private bool m_bClose;

    /* methods */
    public override void Initialize(GamepadInput.GamePad.Index eIndex, Chara_Status cStatus)
    {
        base.Initialize(eIndex, cStatus);

        m_cAnimation = GetComponent<Animation>();
        m_cCrownIcon.enabled = false;
    }

    public override void ApplyFunc()
    {
        if (BattleManager.GetBattleMode() != EBATTLE_MODE.ePOINT) {
            return;
        }

        // 制御
        if (m_cAnimState != null && m_cAnimState.normalizedTime >= 1f) {
            m_cAnimation.Stop();
            m_cAnimState = null;
            if (m_bClose) {
                m_cCrownIcon.enabled = false;
            }
        }
        if (m_cAnimState == null && m_bClose && m_cCrownIcon.enabled) {
            m_cCrownIcon.enabled = false;
        }

        if (m_cStatus.GetAllJunkPoint() <= 0) {   // ジャンクが0以下なら表示しない
            m_cCrownIcon.enabled = false;
            return;
        }

        int nCharaID = m_cStatus.GetSelfCharacter().m_nUuID;

        List<Character> cLead = BattleManager.GetMostPointCharacter();
        bool bIsLead = false;
        // GetMostPointCharacter can return several characters, so on a tie each of them gets a
        // crown.
        for (int i = 0; i < cLead.Count; ++i) {
            int nLeadCharaID = cLead[i].m_nUuID;
            if (nCharaID == nLeadCharaID) {
                bIsLead = true;
                break;
            }
        }

        if (bIsLead) {
            if (!m_cCrownIcon.enabled) {
                m_cCrownIcon.enabled = true;

                m_bClose = false;
                m_cAnimation.Stop();
                m_cAnimState = m_cAnimation.PlayQueued("uianim_battle_player_crown_open", QueueMode.PlayNow);
            }
        }else {
            if (!m_bClose && m_cCrownIcon.enabled) {
                m_bClose = true;
                m_cAnimation.Stop();
                m_cAnimState = m_cAnimation.PlayQueued("uianim_battle_player_crown_close", QueueMode.PlayNow);
            }
        }
    }
}
