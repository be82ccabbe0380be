/*
 * Pools four notice objects that pop up over a destroyed character. StartDestroyNotice takes the
 * first free slot, places it at the character's screen point and plays an up or down animation.
 * UpdateUI frees a slot and parks it at the disable position once its animation stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleDestroyNotice : UIPartsBase {
    /* members */
    private class UIDestroyNoticeData
    {
        public bool                     m_bActive;
        public Transform                m_cTrans;
        public int                      m_nAnimHandle = -1;
    }
    private UIDestroyNoticeData[]       m_aNoticeList       = new UIDestroyNoticeData[4];

    /* methods */
    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eID_BATTLE_DESTROY_NOTICE, true);
        for (int i = 0; i < m_aNoticeList.Length; ++i) {
            UIDestroyNoticeData cData   = new UIDestroyNoticeData();
            // Children must be named Obj_Notice00 to Obj_Notice03 to match the array size.
            cData.m_cTrans              = UIUtility.GetComponent<Transform>(m_cTransform, "Obj_Notice" + i.ToString("00"));
            cData.m_cTrans.localPosition= GlobalParam.s_vDisablePos3;

            m_aNoticeList[i]            = cData;
        }
        // 開始
        StartOpenUI();
    }

    protected override void UpdateUI()
    {
        for (int i = 0; i < m_aNoticeList.Length; ++i) {
            if (!m_aNoticeList[i].m_bActive) {
                continue;
            }
            if (IsStopAnimation(m_aNoticeList[i].m_nAnimHandle)) {
                StopAnimation(ref m_aNoticeList[i].m_nAnimHandle);

                m_aNoticeList[i].m_bActive = false;
                m_aNoticeList[i].m_cTrans.localPosition = GlobalParam.s_vDisablePos3;
            }
        }
    }

    public void StartDestroyNotice(Character cDesChara)
    {
        for (int i = 0; i < m_aNoticeList.Length; ++i) {
            // If all four slots are active, the loop ends without showing a notice, so that
            // destruction is not announced.
            if (m_aNoticeList[i].m_bActive) {
                continue;
            }

            Camera cCamera          = CameraManager.GetUICamera();
            Vector3 vPosition       = RectTransformUtility.WorldToScreenPoint(cCamera, cDesChara.transform.localPosition);

            // Screen-space y grows upward. A point below mid-height gets the downward animation,
            // lowered by 50 px; any other point gets the upward one, raised by 100 px. For
            // example, with a height of 1080, y = 300 becomes 250 and plays down.
            if ((Screen.height / 2f) > vPosition.y) {
                vPosition.y -= 50f;
                m_aNoticeList[i].m_nAnimHandle = PlayAnimation(m_aNoticeList[i].m_cTrans, "uianim_battle_destroy_notice_down");
            }else {
                vPosition.y += 100f;
                m_aNoticeList[i].m_nAnimHandle = PlayAnimation(m_aNoticeList[i].m_cTrans, "uianim_battle_destroy_notice_up");
            }
            m_aNoticeList[i].m_cTrans.position  = vPosition;
            m_aNoticeList[i].m_bActive          = true;
            break;
        }
    }
}
