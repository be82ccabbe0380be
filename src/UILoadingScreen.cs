/*
 * Shows a loading overlay with a tip image and a looping stars animation, picking the tip by the
 * current language. StartLoading ignores calls while the part is active. Otherwise it opens and
 * activates the part, then shows either a battle tip indexed by the battle mode or the next
 * general tip from a permutation shuffled once in Start. UpdateOpenUI starts the stars animation,
 * FinishLoading stops it and starts closing, and UpdateCloseUI deactivates the part. The
 * permutation and its cursor persist across loads, so general tips cycle through the whole set
 * before any tip repeats.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using DG.Tweening;

//*****************************************************************************
// UILoadingScreen
//*****************************************************************************
public class UILoadingScreen : UIPartsBase
{
    /// <summary>
    /// General tips per language, keyed by the SystemLanguage value cast to int. Each of the four
    /// lists holds twelve entries, which lets the one index permutation built from the Japanese
    /// list serve every language. The current language must be one of these keys, because the
    /// Dictionary indexer throws KeyNotFoundException for a missing key.
    /// </summary>
    readonly Dictionary<int, UI.EICON_ID[]> COMMON_TABLE = new Dictionary<int, UI.EICON_ID[]>()
    {
        {(int)SystemLanguage.Japanese, new UI.EICON_ID[]{
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_01,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_02,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_03,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_04,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_05,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_06,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_07,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_08,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_09,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_10,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_11,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_12,
        }},
        {(int)SystemLanguage.English, new UI.EICON_ID[]{
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_01,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_02,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_03,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_04,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_05,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_06,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_07,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_08,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_09,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_10,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_11,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_EN_12,
        }},
        {(int)SystemLanguage.ChineseSimplified, new UI.EICON_ID[]{
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_01,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_02,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_03,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_04,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_05,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_06,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_07,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_08,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_09,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_10,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_11,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CS_12,
        }},
        {(int)SystemLanguage.ChineseTraditional, new UI.EICON_ID[]{
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_01,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_02,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_03,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_04,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_05,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_06,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_07,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_08,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_09,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_10,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_11,
            UI.EICON_ID.eID_ICON_LOAD_COMMON_TIPS_CT_12,
        }},
    };

    /// <summary>
    /// Battle tips, three per language. StartLoading indexes a list directly with the battle mode
    /// cast to int, so that value must be 0, 1 or 2, or the array access throws
    /// IndexOutOfRangeException.
    /// </summary>
    readonly Dictionary<int, UI.EICON_ID[]> BATTLE_TABLE = new Dictionary<int, UI.EICON_ID[]>()
    {
        {(int)SystemLanguage.Japanese, new UI.EICON_ID[]{
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_01,
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_02,
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_03,
        }},
        {(int)SystemLanguage.English, new UI.EICON_ID[]{
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_EN_01,
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_EN_02,
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_EN_03,
        }},
        {(int)SystemLanguage.ChineseSimplified, new UI.EICON_ID[]{
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_CS_01,
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_CS_02,
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_CS_03,
        }},
        {(int)SystemLanguage.ChineseTraditional, new UI.EICON_ID[]{
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_CT_01,
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_CT_02,
            UI.EICON_ID.eID_ICON_LOAD_BAT_TIPS_CT_03,
        }},
    };

    [SerializeField] private Transform m_cStarsTrans = null;
    [SerializeField] private Image m_cTipsImage = null;

    private int m_nStarsAnimHandle = -1;
    /// <summary>
    /// Shuffled positions into a COMMON_TABLE list, not icon IDs; built once in Start.
    /// </summary>
    private int[] m_aCommonRandomTable = null;
    /// <summary>
    /// Position in m_aCommonRandomTable of the next general tip; it wraps to 0 after the last
    /// entry, so the same order repeats in later cycles.
    /// </summary>
    private int m_nCommonTipsIndex = 0;

    //=========================================================================
    // UnityEvents
    //=========================================================================
    private void Start()
    {
        // The part starts hidden, and only StartLoading activates it.
        RegisterUI(UI.EUI_PARTS_ID.eID_LOADING_ICON, true);
        SetActive(false);

        // ランダム配列を作る
        m_aCommonRandomTable = new int[COMMON_TABLE[(int)SystemLanguage.Japanese].Length];
        for (int i = 0; i < m_aCommonRandomTable.Length; i++)
        {
            m_aCommonRandomTable[i] = i;
        }
        // Ordering by a fresh Guid per element gives each index a random sort key, so the result
        // is a random ordering of 0..11, e.g. {7, 2, 11, 0, ...}; this happens only here, once per
        // component.
        m_aCommonRandomTable = m_aCommonRandomTable.OrderBy(i => Guid.NewGuid()).ToArray();
    }

    //=========================================================================
    // UIBaseControl overrides
    //=========================================================================
    protected override void UpdateOpenUI(bool bChange)
    {
        if (bChange)
        {
            // The handle is kept so that FinishLoading can stop this looping animation.
            m_nStarsAnimHandle = PlayAnimation(m_cStarsTrans, "uianim_loading_icon_stars");
        }
    }

    //=========================================================================
    protected override void UpdateCloseUI(bool bChange)
    {
        if (bChange)
        {
            // Deactivation happens here, once the close update reports bChange, and not in
            // FinishLoading.
            SetActive(false);
        }
    }

    //=========================================================================
    // Control functions
    //=========================================================================
    // ローディングスタート
    public void StartLoading(bool bBattleTips)
    {
        // すでに動作中ならスルー
        if (IsActive() == true)
        {
            return;
        }

        StartOpenUI();
        SetActive(true);

        // チップスを表示
        int language = (int)GameParam.GetLanguage();
        if (bBattleTips)
        {
            int mode = (int)GameParam.GetBattleMode();
            // Battle tips skip the shuffle, so a given mode always shows the same image; e.g. mode
            // 1 in English shows the second EN battle tip.
            m_cTipsImage.sprite = UIManager.GetIconSprite(BATTLE_TABLE[language][mode]);
        }
        else
        {
            // With a permutation of {7, 2, ...} and a cursor of 0, position 7 shows the eighth tip
            // of the current language, and the cursor then moves to 1.
            int index = m_aCommonRandomTable[m_nCommonTipsIndex];
            m_cTipsImage.sprite = UIManager.GetIconSprite(COMMON_TABLE[language][index]);

            // ループさせる
            m_nCommonTipsIndex++;
            // With twelve entries the cursor runs 0..11; after the twelfth call it reaches 12 and
            // resets to 0.
            if (m_nCommonTipsIndex >= m_aCommonRandomTable.Length)
            {
                m_nCommonTipsIndex = 0;
            }
        }
    }

    //=========================================================================
    // ローディング終了
    public void FinishLoading()
    {
        // 未SETUPならスルー
        if (GetBaseState() == ESEQ_STATE.eNONE)
        {
            // A part whose base state is still eNONE has not been set up, so there is no animation
            // to stop and nothing to close.
            return;
        }

        // 終了時には強制的に見えなくなる。
        StopAnimation(ref m_nStarsAnimHandle);

        // Closing begins after the stars animation is stopped; the part is hidden later in
        // UpdateCloseUI.
        StartCloseUI();
    }
}
