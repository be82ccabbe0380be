/*
 * Shows, for each of nine character slots, a group of up to four icons that follows the attacking
 * character on screen during the pre-fantastic 3D camera sequence. OpenFantastic fills the slot
 * indexed by the attacker's player number with icons of the characters it defeated and marks the
 * slot active. UpdateUI then starts the open animation, moves the slot to the target's screen
 * position every frame, and resets the slot once the animation ends or the target is gone. Start
 * builds every slot and parks it at the disabled position until it is used.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// ------------------------------------------------------------------------ 
// Summary : ファンタスティック※前の３Dカメラ演出中のみ表示するもの
// ------------------------------------------------------------------------ 
public class UIBattleFantastic : UIPartsBase
{

    /// <summary>
    /// One entry per player number: OpenFantastic and IsOpenFantastic index this array with the
    /// cast ECHARACTER_NO value, so that value has to lie in 0..8.
    /// </summary>
    private UIFantasticData[] m_aFantasticList = new UIFantasticData[9];

    private List<int> m_lstRequestList = new List<int>();

    // -------------------------------------------------------- 
    // Summary   : ファンタスティックデータ
    // -------------------------------------------------------- 
    private class UIFantasticData
    {
        /// <summary>
        /// Root of the slot; it is hidden by moving it to GlobalParam.s_vDisablePos3, not by
        /// deactivating it.
        /// </summary>
        public RectTransform m_cTrans;

        public bool m_bActive;

        /// <summary>
        /// Character the icons follow; if this becomes null while the slot is active, UpdateUI
        /// resets the slot.
        /// </summary>
        public Character m_cTargetChara;

        /// <summary>
        /// Four images found under children named Image, Image_01, Image_02 and Image_03;
        /// OpenFantastic fills them in that order.
        /// </summary>
        public Image[] m_aImageList = new Image[4];

        /// <summary>
        /// Negative means the open animation has not started yet; UpdateUI starts it when it finds
        /// this below zero.
        /// </summary>
        public int m_nAnimHandle = -1;
    }

    private void Start()
    {
        // パーツ登録
        this.RegisterUI(UI.EUI_PARTS_ID.eBATTLE_FANTASTIC, true);

        // 表示物の位置を非表示座標へ移動
        for (int i = 0; i < m_aFantasticList.Length; i++)
        {
            UIFantasticData cData = new UIFantasticData();
            // Slot i is looked up as a child named Obj_Fantastic_ plus i as two digits, e.g. i = 3
            // gives Obj_Fantastic_03.
            cData.m_cTrans = UIUtility.GetComponent<RectTransform>(this.transform, "Obj_Fantastic_" + i.ToString("00"));
            cData.m_aImageList[0] = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image");
            cData.m_aImageList[1] = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_01");
            cData.m_aImageList[2] = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_02");
            cData.m_aImageList[3] = UIUtility.GetComponent<Image>(cData.m_cTrans, "Image_03");
            cData.m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
            for (int j = 0; j < cData.m_aImageList.Length; j++)
            {
                // Sprites start cleared because OpenFantastic compares each new sprite against
                // these to detect duplicates.
                cData.m_aImageList[j].sprite = null;
            }
            m_aFantasticList[i] = cData;
        }

        // 開くプロセスに入る
        this.StartOpenUI();
    }
  
    // -------------------------------------------------------- 
    // Summary   : UIの更新処理
    // -------------------------------------------------------- 
    protected override void UpdateUI()
    {
        // Fetched once per frame and shared by every slot's world-to-screen conversion.
        Camera cUICamera = CameraManager.GetUICamera();
        for (int i = 0; i < m_aFantasticList.Length; i++)
        {
            // 開いているならターゲットの位置に移動したりする
            if (m_aFantasticList[i].m_bActive)
            {
                if (m_aFantasticList[i].m_cTargetChara == null)
                {
                    // Target lost while shown: the slot is reset at once instead of waiting for
                    // its animation to finish.
                    this.StopAnimation(ref m_aFantasticList[i].m_nAnimHandle);
                    m_aFantasticList[i].m_bActive = false;
                    m_aFantasticList[i].m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
                    for (int j = 0; j < m_aFantasticList[i].m_aImageList.Length; j++)
                    {
                        m_aFantasticList[i].m_aImageList[j].sprite = null;
                    }
                    continue;
                }

                // アニメーションが開始していないなら開始する
                if (m_aFantasticList[i].m_nAnimHandle < 0)
                {
                    // While an evolution popup is open for the target, the slot stays off-screen
                    // and the handle stays negative, so the start is retried on the next frame.
                    if (UIUtility.IsOpenEvolutionPopup(m_aFantasticList[i].m_cTargetChara) == false)
                    {
                        m_aFantasticList[i].m_nAnimHandle = this.PlayAnimation(m_aFantasticList[i].m_cTrans, "uianim_battle_fantastic_open");
                    }
                    else
                    {
                        m_aFantasticList[i].m_cTrans.position = GlobalParam.s_vDisablePos3;
                        continue;
                    }
                }

                Vector3 vTargetPos = GlobalParam.s_vDisablePos3;
                if (m_aFantasticList[i].m_cTargetChara.m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
                {
                    // 敵飛行モードは３ＤＵＩなのでワールドから取得
                    vTargetPos = m_aFantasticList[i].m_cTargetChara.GetSelfTrans().position;
                }
                else
                {
                    vTargetPos = m_aFantasticList[i].m_cTargetChara.GetSelfTrans().localPosition;
                }
                

                // Reapplied every frame so the icons keep following a moving target.
                m_aFantasticList[i].m_cTrans.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vTargetPos, cUICamera); ;

                // 表示Imageのアニメーションが終わってたら非アクティブにする。
                if (this.IsStopAnimation(m_aFantasticList[i].m_nAnimHandle) == true)
                {
                    // A finished animation ends the display: handle, target and flag are cleared
                    // and the sprites nulled, so the next OpenFantastic starts from empty icons.
                    this.StopAnimation(ref m_aFantasticList[i].m_nAnimHandle);
                    m_aFantasticList[i].m_cTargetChara = null;
                    m_aFantasticList[i].m_bActive = false;
                    m_aFantasticList[i].m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
                    for (int j = 0; j < m_aFantasticList[i].m_aImageList.Length; j++)
                    {
                        m_aFantasticList[i].m_aImageList[j].sprite = null;
                    }
                }
            }
        }
    }

    public void OpenFantastic(Character cChara, ref List<Character> lstDestroyCharas)
    {
        // Next image position to fill; it advances for every listed character that is not skipped.
        int nCount = 0;

        //　いっぱいくるし、倒した相手が同じ敵なら表示するアイコンはまとめる
        int nEnemyCount = 0;

        int nCharaIndex = (int)cChara.m_ePlayerNo;
        // A fresh open turns all four images off first; if the slot is already active, images
        // enabled by an earlier call keep their state.
        if(m_aFantasticList[nCharaIndex].m_bActive == false)
        {
            for(int i = 0; i < m_aFantasticList[nCharaIndex].m_aImageList.Length; i++)
            {
                m_aFantasticList[nCharaIndex].m_aImageList[i].enabled = false;
            }
        }

        m_aFantasticList[nCharaIndex].m_bActive = true;
        m_aFantasticList[nCharaIndex].m_cTargetChara = cChara;


        // Skips cChara itself and every enemy after the first. A character whose player number is
        // eNONE takes a position but gets no sprite and is not enabled. A sprite already present
        // in any image is still written but is not enabled again. Example: list [cChara, enemyA,
        // enemyB, player 2] puts enemyA in image 0, skips enemyB, and puts player 2 in image 1.
        for (int i = 0; i < lstDestroyCharas.Count; i++)
        {
            bool bSameFlag = false;

            //残さないやつは除外
            int nDestoyCharaIndex = (int)lstDestroyCharas[i].m_ePlayerNo;
            if(nCharaIndex == nDestoyCharaIndex)
            {
                continue;
            }

            if (lstDestroyCharas[i].GetIsEnemy() == true)
            {
                nEnemyCount++;

                if(nEnemyCount > 1)
                {
                    continue;
                }
            }

            if (lstDestroyCharas[i].m_ePlayerNo == ECHARACTER_NO.eNONE)
            {
                bSameFlag = true;
            }
            else
            {
                SelroZa.CharacterSkinInfo cCharaInfo = CharacterSkinManager.GetCharacterSkinInfo(lstDestroyCharas[i].GetSkinID());

                Sprite cSprite = UIManager.GetIconSprite(cCharaInfo.bat_crush);

                for (int j = 0; j < m_aFantasticList[nCharaIndex].m_aImageList.Length; j++)
                {
                    if (m_aFantasticList[nCharaIndex].m_aImageList[j].sprite == cSprite)
                    {
                        bSameFlag = true;
                        break;
                    }
                }

                //表示するIconのセット
                m_aFantasticList[nCharaIndex].m_aImageList[nCount].sprite = cSprite;
            }

           

            if (!bSameFlag) 
            {
                m_aFantasticList[nCharaIndex].m_aImageList[nCount].enabled = true;
            }

            nCount++;
        }

        // 再度開く時は必ずアニメーション終了させる
        if (m_aFantasticList[nCharaIndex].m_nAnimHandle >= 0)
        {
            this.StopAnimation(ref m_aFantasticList[nCharaIndex].m_nAnimHandle);
        }
    }

    public bool IsOpenFantastic(Character cChara)
    {
        // eNONE has no slot, so false is returned without indexing the array.
        if (cChara.m_ePlayerNo == ECHARACTER_NO.eNONE)
        {
            return false;
        }

        int nCharaIndex = (int)cChara.m_ePlayerNo;

        return m_aFantasticList[nCharaIndex].m_bActive;
    }

    /// 表示設定
    protected override void Open()
    {
        this.SetActive(true);
    }

    // 非表示設定
    protected override void Close()
    {
        this.SetActive(false);
    }
}
