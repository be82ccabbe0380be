/*
 * Victory cut-in that shows one logo per winning team. Icons are indexed by team enum value, and
 * closing clears every sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBattleResultVictoryCutIn : UIPartsBase
{
    [SerializeField] private Image[] m_aTeamIconList = new Image[4];

    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_RESULT_VICTORY_CUTIN);

        SetActive(false);
    }

    protected override void Open()
    {
        SetActive(true);
    }

    protected override void Close()
    {
        SetActive(false);

        for (int nIndex = 0; nIndex < m_aTeamIconList.Length; ++nIndex)
        {
            m_aTeamIconList[nIndex].sprite = null;
        }
    }

    public void SetVictoryTeams(ref List<GameDefine.ETEAM_TYPE> lstTeams)
    {
        // 一旦全てのチームアイコンを非表示
        for (int nIndex = 0; nIndex < m_aTeamIconList.Length; ++nIndex)
        {
            m_aTeamIconList[nIndex].gameObject.SetActive(false);
        }

        // 勝利したチームのアイコンのみ表示
        for (int nIndex = 0; nIndex < lstTeams.Count; ++nIndex)
        {
            // The team value cast to int picks the slot, so it must be below
            // m_aTeamIconList.Length (4 by default); a team listed twice just sets the same slot
            // again.
            m_aTeamIconList[(int)lstTeams[nIndex]].gameObject.SetActive(true);
            m_aTeamIconList[(int)lstTeams[nIndex]].sprite = UIUtility.GetTeamVictoryLogoSprite(lstTeams[nIndex]);
        }
    }
};
