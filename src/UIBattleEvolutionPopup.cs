/*
 * Shows a level-up popup above a character, using one of four slots per player number.
 * OpenEvolution marks the player's slot active and binds the character. Each UpdateUI then starts
 * the open animation when the slot has no handle and moves the popup to the character's screen
 * point. It frees the slot once the animation stops or the character reference is null.
 */
using UnityEngine;

public class UIBattleEvolutionPopup : UIPartsBase {
    /* members */
    private class UIEvolutionPopupData
    {
        public RectTransform                    m_cTrans;
        public bool                             m_bActive;
        public Character                        m_cTargetChara;
        /// <summary>
        /// A negative value tells UpdateUI to start the open animation.
        /// </summary>
        public int                              m_nAnimHandle = -1;
    }
    private UIEvolutionPopupData[]              m_aEvolutionList    = new UIEvolutionPopupData[4];


    /* methods */
    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_EVOLUTION_POPUP, true);
        for (int i = 0; i < m_aEvolutionList.Length; ++i) {
            UIEvolutionPopupData cData  = new UIEvolutionPopupData();
            cData.m_cTrans              = UIUtility.GetComponent<RectTransform>(transform, "Obj_Evolution_" + i.ToString("00"));
            cData.m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
            m_aEvolutionList[i]         = cData;
        }
        // 開始
        StartOpenUI();
    }

    protected override void UpdateUI()
    {
        Camera      cCamera     = CameraManager.GetUICamera();
        for (int i = 0; i < m_aEvolutionList.Length; ++i) {
            if (m_aEvolutionList[i].m_bActive) {
                // A slot whose target was cleared is stopped and parked instead of being drawn.
                if(m_aEvolutionList[i].m_cTargetChara == null) {
                    // アニメ終了
                    StopAnimation(ref m_aEvolutionList[i].m_nAnimHandle);

                    m_aEvolutionList[i].m_bActive   = false;
                    m_aEvolutionList[i].m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
                }else {
                    // アニメ再生
                    if (m_aEvolutionList[i].m_nAnimHandle < 0) {
                        m_aEvolutionList[i].m_nAnimHandle = PlayAnimation(m_aEvolutionList[i].m_cTrans, "uianim_battle_fantastic_open");
                    }
                    // 進化レベルアップ表示位置再設定
                    Vector3 vPosition           = m_aEvolutionList[i].m_cTargetChara.GetSelfTrans().localPosition;
                    // Repositioned every frame so the popup follows a moving character.
                    m_aEvolutionList[i].m_cTrans.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vPosition, cCamera);
                    if(IsStopAnimation(m_aEvolutionList[i].m_nAnimHandle)) {
                        // アニメ終了
                        StopAnimation(ref m_aEvolutionList[i].m_nAnimHandle);
                        m_aEvolutionList[i].m_cTargetChara  = null;
                        m_aEvolutionList[i].m_bActive       = false;
                        m_aEvolutionList[i].m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
                    }
                }
            }
        }
    }

    public void OpenEvolution(Character cChara)
    {
        int             nPlayerType = (int)cChara.m_ePlayerNo;
        // m_ePlayerNo cast to int is the slot index, so the number must lie in 0..3.
        m_aEvolutionList[nPlayerType].m_bActive = true;
        m_aEvolutionList[nPlayerType].m_cTargetChara = cChara;
        // Calling again for a player whose popup is running stops that animation before the slot
        // is reused.
        if (m_aEvolutionList[nPlayerType].m_nAnimHandle >= 0) {
            StopAnimation(ref m_aEvolutionList[nPlayerType].m_nAnimHandle);
        }
    }

    public bool IsOpenEvolution(Character cChara)
    {
        // eNONE has no slot, so the method reports false rather than indexing the array.
        if (cChara.m_ePlayerNo == ECHARACTER_NO.eNONE) {
            return false;
        }
        int     nPlayerType     = (int)cChara.m_ePlayerNo;
        return m_aEvolutionList[nPlayerType].m_bActive;
    }


    /* virtual */
    protected override void Open()
    {
        SetActive(true);
    }

    protected override void Close()
    {
        SetActive(false);
    }
}
