/*
 * Shows an evolution banner for characters one at a time. StartCharaEvolution appends to a queue
 * and opens the banner unless it is already open. Open fills both banner copies with the front
 * character's skin sprites and an effect color. When the open phase reports bChange, the front
 * entry is dropped and the sprites are cleared. The banner then reopens for the next queued
 * character, or closes if the queue is empty. ClearEvolution empties the queue and hides
 * everything at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleEvolution : UIPartsBase {
    /* members */
    [System.Serializable]
    public class UIEvolutionData
    {
        public Image            m_cCharaView;
        /// <summary>
        /// Three background layers per entry; Open gives layers 0 and 2 the bg_00 sprite and layer
        /// 1 the bg_01 sprite.
        /// </summary>
        public Image[]          m_aBackground           = new Image[3];
        public Image[]          m_aBackgroundEffects    = new Image[3];
    }
    [SerializeField]
    private UIEvolutionData[]   m_aEvolutionList        = new UIEvolutionData[2];

    /// <summary>
    /// Queue of characters waiting for the banner; index 0 is the one being shown.
    /// </summary>
    private List<Character>     m_lstTargetCharas       = new List<Character>();

    private bool                m_bOpenWait;

    /* methods */
    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_CHARA_EVOLUTION, true);
    }

    protected override void UpdateOpenUI(bool bChange)
    {
        if (bChange) {
            // 先頭のデータを削除する
            m_lstTargetCharas.RemoveAt(0);

            // 表示をクリアしておく
            for (int i = 0; i < m_aEvolutionList.Length; ++i) {
                for (int j = 0; j < m_aEvolutionList[i].m_aBackground.Length; ++j) {
                    m_aEvolutionList[i].m_aBackground[j].sprite = null;
                }
                // The effect images keep their color; only sprites are cleared.
                m_aEvolutionList[i].m_cCharaView.sprite         = null;
            }


            // Example: with two characters queued, the first finish leaves one and reopens for it;
            // the second finish leaves none and closes.
            if (m_lstTargetCharas.Count > 0) {
                StartOpenUI();
            }else {
                StartCloseUI();
            }
        }
    }

    public void StartCharaEvolution(Character cChara)
    {
        m_lstTargetCharas.Add(cChara);
        // A character added while the banner is open only waits in the queue; the level-up sound
        // plays only when a new open starts here.
        if(GetBaseState() == ESEQ_STATE.eOPEN) {
            return;
        }
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_LVUP, 0f);
        StartOpenUI();
    }

    protected override void Open()
    {
        Character cPlayer   = m_lstTargetCharas[0];
        int nPlayerType     = (int)cPlayer.m_ePlayerNo;
        Color cColor        = GlobalParam.cColorBlack;
        // cColor starts at GlobalParam.cColorBlack, and GetEffectColor overwrites it only for the
        // skins it lists.
        GetEffectColor(cPlayer.GetSkinID(), ref cColor);

        SelroZa.CharacterSkinInfo cSkinInfo   = CharacterSkinManager.GetCharacterSkinInfo(cPlayer.GetSkinID());

        for(int i = 0; i < m_aEvolutionList.Length; ++i) {
            m_aEvolutionList[i].m_aBackground[0].sprite            = UIManager.GetIconSprite(cSkinInfo.bat_player_evolution_bg_00);
            m_aEvolutionList[i].m_aBackground[1].sprite            = UIManager.GetIconSprite(cSkinInfo.bat_player_evolution_bg_01);
            m_aEvolutionList[i].m_aBackground[2].sprite            = UIManager.GetIconSprite(cSkinInfo.bat_player_evolution_bg_00);
            for (int j = 0; j < m_aEvolutionList[i].m_aBackgroundEffects.Length; ++j) {
                m_aEvolutionList[i].m_aBackgroundEffects[j].color = cColor;
            }
            m_aEvolutionList[i].m_cCharaView.sprite             = UIManager.GetIconSprite(cSkinInfo.bat_player_evolution_chara);
        }

        SetActive(true);
    }

    /// <summary>
    /// Clears the sprites, drops every queued character and deactivates without going through the
    /// close phase.
    /// </summary>
    public void ClearEvolution()
    {
        for (int i = 0; i < m_aEvolutionList.Length; ++i) {
            for (int j = 0; j < m_aEvolutionList[i].m_aBackground.Length; ++j) {
                m_aEvolutionList[i].m_aBackground[j].sprite = null;
            }
            m_aEvolutionList[i].m_cCharaView.sprite         = null;
        }
        m_lstTargetCharas.Clear();
        SetActive(false);
    }


    /// <summary>
    /// Maps a skin ID to the HTML color used for the background effect images. The switch has no
    /// default, so any other skin leaves cColor as the caller passed it.
    /// </summary>
    private void GetEffectColor(Chara.ECHARACTER_SKIN_ID eSkinID, ref Color cColor)
    {
        switch (eSkinID) {
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01:
            // TryParseHtmlString writes cColor through out, replacing the incoming value.
            ColorUtility.TryParseHtmlString("#FFED00FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02:
            ColorUtility.TryParseHtmlString("#FFED00FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03:
            ColorUtility.TryParseHtmlString("#FF0000FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04:
            ColorUtility.TryParseHtmlString("#FF0000FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_05:
            ColorUtility.TryParseHtmlString("#FF5A00FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_06:
            ColorUtility.TryParseHtmlString("#FF2F00FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_07:
            ColorUtility.TryParseHtmlString("#5D00FFFF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_08:
            ColorUtility.TryParseHtmlString("#FF00F8FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01:
            ColorUtility.TryParseHtmlString("#FFED00FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02:
            ColorUtility.TryParseHtmlString("#00EAFFFF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03:
            ColorUtility.TryParseHtmlString("#9D00FFFF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04:
            ColorUtility.TryParseHtmlString("#FF0000FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_05:
            ColorUtility.TryParseHtmlString("#FFD800FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_06:
            ColorUtility.TryParseHtmlString("#BC00FFFF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_07:
            ColorUtility.TryParseHtmlString("#3EFF00FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_08:
            ColorUtility.TryParseHtmlString("#FF0000FF", out cColor);
            break;
        case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09:
            ColorUtility.TryParseHtmlString("#AE56E5FF", out cColor);
            break;
        }
    }

}
