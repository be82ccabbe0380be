/*
 * Each UI update places crown markers over the characters that BattleManager reports as holding
 * the most points. Markers that are not needed are parked at the shared disabled position, and
 * marker i follows list entry i.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI3DPlayerCrownController : UIPartsBase
{
    const float HEAD_POS_Y = 50.0f;

    [SerializeField]
    private RectTransform[] m_aCrownTransList = new RectTransform[4];



    void Start()
    {
		RegisterUI(UI.EUI_PARTS_ID.eID_BATTLE_PLAYER_CROWN, true);
        
        // All markers start parked, so none shows before the first update.
        for( int i = 0; i < m_aCrownTransList.Length; i++ )
        {
            m_aCrownTransList[i].localPosition = GlobalParam.s_vDisablePos3;
        }
    }


    protected override void UpdateUI()
    {
        List<Character> cCharaList = BattleManager.GetMostPointCharacter();

        // Markers past the list count are parked; with two leaders, markers 2 and 3 hide.
        for (int i = cCharaList.Count; i < m_aCrownTransList.Length; i++)
        {
            m_aCrownTransList[i].localPosition = GlobalParam.s_vDisablePos3;
        }

        
        Camera cCamera = CameraManager.GetUICamera();
        for (int i = 0; i < cCharaList.Count; i++)
        {
            if( cCharaList[i] != null )
            {
                // A null entry leaves its marker wherever the previous update put it.
                Vector3 vPos = cCharaList[i].GetSelfTrans().localPosition;

                vPos = UIUtility.ToScreenPositionCaseScreenSpaceCamera(ref vPos, m_cTransform);
                vPos.y += HEAD_POS_Y;

                // 対象の座標コンポーネントを更新
                m_aCrownTransList[i].anchoredPosition = vPos;
            }
        }

    }

}
