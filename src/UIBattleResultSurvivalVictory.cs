/*
 * Shows the survival victory screen and moves the winning characters' result objects under
 * m_cVictoryTrans so they appear with it. When the open state reports a change, the screen
 * requests its own closing.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIBattleResultSurvivalVictory : UIPartsBase
{
    [SerializeField] private Transform m_cVictoryTrans = null;

    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_RESULT_SURVIVAL_VICTORY);

        SetActive(false);
    }

    public void Open(ref List<BattleResultCharacter> lstVictory , ref List<BattleResultCharacter> lstLoser )
    {
        Open();

        for (int nIndex = 0; nIndex < lstVictory.Count; ++nIndex)
        {
            // 勝ちチームは奥に配置
            var vTransform = lstVictory[nIndex].transform;
            // Each winner is reparented, reset to unit scale, turned 180 degrees about Y and keeps
            // only its local x, so the winners line up along x at the anchor's height and depth.
            vTransform.SetParent(m_cVictoryTrans);
            vTransform.localScale = GlobalParam.vOne;
            vTransform.localEulerAngles = new Vector3(0.0f, 180.0f, 0.0f);
            var vRotateVec = vTransform.localPosition;
            vRotateVec.y = 0.0f;
            vRotateVec.z = 0.0f;
            vTransform.localPosition = vRotateVec;
        }
    }

    protected override void UpdateOpenUI(bool bChange)
    {
        if (bChange)
        {
            StartCloseUI();
        }
    }

    protected override void Open()
    {
        m_cTransform.anchoredPosition = GlobalParam.vZero;
        SetActive(true);
    }

    protected override void Close()
    {
        SetActive(false);

        m_cTransform.anchoredPosition = GlobalParam.s_vDisablePos3;
    }
};
