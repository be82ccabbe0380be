/*
 * Shows kill cut-ins on the board: a banner with the attacker's image plus up to four icons of the
 * characters it defeated. There are two slots under the left root and two under the right root.
 * OpenCutIn tries the left slots first, then the right, taking one that is idle or already showing
 * the same attacker, fills its icons through SetKillPlayerIcon and plays that side's animation.
 * UpdateUI marks a slot idle once its animation stops, and idle slots are hidden when the next
 * OpenCutIn begins.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
// ------------------------------------------------------------ 
// Summary : 誰が押したかUI下のボードに表示
// ------------------------------------------------------------ 
public class UIBattleKillCutIn : UIPartsBase
{
    // 左右のどちらから表示するか
    [SerializeField]
    private Transform m_cLeftRootTrans;
    [SerializeField]
    private Transform m_cRightRootTrans;

    public class UIKillCutInData
    {
        public GameObject m_cRootObj;
        public Transform m_cAnimTrans;
        public Transform m_cKillPlayerTrans;
        public Transform m_cKillPlayerLayoutTrans;
        public Image m_cPushCharaBG;
        /// <summary>
        /// True from OpenCutIn until UpdateUI finds the animation stopped.
        /// </summary>
        public bool m_bActive;
        public Image[] m_aKillCharaIconList = new Image[4];

        public int m_nAnimHandle = -1;
        /// <summary>
        /// Player number of the attacker shown, or -1 when idle; a repeat attack by the same
        /// attacker reuses this slot.
        /// </summary>
        public int m_nPushCharaPlayerNo = -1;
    }

    /// <summary>
    /// CutIn画面のセットアップ
    /// </summary>
    private UIKillCutInData[] m_aKillCutInLeftData = new UIKillCutInData[2];
    private UIKillCutInData[] m_aKillCutInRightData = new UIKillCutInData[2];


    public UIBattleKillCutIn()
    {
    }

    private void Start()
    {
        // パーツ登録

        this.RegisterUI(UI.EUI_PARTS_ID.eBATTLE_KILL_CUTIN, true);

        for (int i = 0; i < m_aKillCutInLeftData.Length; i++)
        {
            UIKillCutInData cData = new UIKillCutInData();
            // Both sides use the same child names under their own root, e.g. Obj_KillCutin00, then
            // AnimRoot, Image_KillPlayerBG, LayoutGroup and Image_KillPlayer_00.
            cData.m_cRootObj = UIUtility.GetComponent<Transform>(m_cLeftRootTrans, "Obj_KillCutin" + i.ToString("00")).gameObject;
            cData.m_cAnimTrans = UIUtility.GetComponent<Transform>(cData.m_cRootObj.transform, "AnimRoot");
            cData.m_cPushCharaBG = UIUtility.GetComponent<Image>(cData.m_cAnimTrans, "Image_PushPlayer");
            cData.m_cKillPlayerTrans = UIUtility.GetComponent<Transform>(cData.m_cAnimTrans, "Image_KillPlayerBG");
            cData.m_cKillPlayerLayoutTrans = UIUtility.GetComponent<Transform>(cData.m_cKillPlayerTrans, "LayoutGroup");
            for (int j = 0; j < cData.m_aKillCharaIconList.Length; j++) 
            {
                cData.m_aKillCharaIconList[j] = UIUtility.GetComponent<Image>(cData.m_cKillPlayerLayoutTrans, "Image_KillPlayer_" + j.ToString("00"));
            }
            m_aKillCutInLeftData[i] = cData;
        }

        for (int i = 0; i < m_aKillCutInRightData.Length; i++)
        {
            UIKillCutInData cData = new UIKillCutInData();
            cData.m_cRootObj = UIUtility.GetComponent<Transform>(m_cRightRootTrans, "Obj_KillCutin" + i.ToString("00")).gameObject;
            cData.m_cAnimTrans = UIUtility.GetComponent<Transform>(cData.m_cRootObj.transform, "AnimRoot");
            cData.m_cPushCharaBG = UIUtility.GetComponent<Image>(cData.m_cAnimTrans, "Image_PushPlayer");
            cData.m_cKillPlayerTrans = UIUtility.GetComponent<Transform>(cData.m_cAnimTrans, "Image_KillPlayerBG");
            cData.m_cKillPlayerLayoutTrans = UIUtility.GetComponent<Transform>(cData.m_cKillPlayerTrans, "LayoutGroup");
            for (int j = 0; j < cData.m_aKillCharaIconList.Length; j++)
            {
                cData.m_aKillCharaIconList[j] = UIUtility.GetComponent<Image>(cData.m_cKillPlayerLayoutTrans, "Image_KillPlayer_" + j.ToString("00"));
            }
            m_aKillCutInRightData[i] = cData;
        }

        // 開くプロセスに入らせる
        this.StartOpenUI();
    }

    // -------------------------------------------------------- 
    // Summary   : UIの更新処理
    // -------------------------------------------------------- 
    protected override void UpdateUI()
    {
        for (int i = 0; i < m_aKillCutInLeftData.Length; i++)
        {
            if(m_aKillCutInLeftData[i].m_bActive == true)
            {
                // A finished slot is only marked idle here; its GameObject stays visible until the
                // next OpenCutIn hides idle slots.
                if(IsStopAnimation(m_aKillCutInLeftData[i].m_nAnimHandle) == true)
                {
                    StopAnimation(ref m_aKillCutInLeftData[i].m_nAnimHandle);

                    m_aKillCutInLeftData[i].m_nPushCharaPlayerNo = -1;
                    m_aKillCutInLeftData[i].m_bActive = false;

                }
            }
        }

        for (int i = 0; i < m_aKillCutInRightData.Length; i++)
        {
            if (m_aKillCutInRightData[i].m_bActive == true)
            {
                if (IsStopAnimation(m_aKillCutInRightData[i].m_nAnimHandle) == true)
                {
                    StopAnimation(ref m_aKillCutInRightData[i].m_nAnimHandle);

                    m_aKillCutInRightData[i].m_nPushCharaPlayerNo = -1;
                    m_aKillCutInRightData[i].m_bActive = false;

                }
            }
        }
    }


    /// <summary>
    /// キル演出を行うUIを開く。
    /// </summary>
    /// <param name="cPushChara">アタックしたキャラ</param>
    /// <param name="lstKillPlayers">敵</param>
    public void OpenCutIn(Character cPushChara, ref List<Character> lstKillPlayers)
    {
        // An eNONE attacker has no slot index, so nothing is shown.
        if (cPushChara.m_ePlayerNo == ECHARACTER_NO.eNONE)
        {
            return;
        }

        // A single victim whose player number is eNONE leaves nothing to show, so the cut-in is
        // skipped.
        if (lstKillPlayers.Count == 1 &&
            lstKillPlayers[0].m_ePlayerNo == ECHARACTER_NO.eNONE)
        {
            return;
        }

        int nCharaIndex = (int)cPushChara.m_ePlayerNo;

        SelroZa.CharacterSkinInfo cCharaInfo = CharacterSkinManager.GetCharacterSkinInfo(cPushChara.GetSkinID());

        //他に処理していないかを確認
        for (int i = 0; i < m_aKillCutInLeftData.Length; i++)
        {
            if(m_aKillCutInLeftData[i].m_bActive == false)
            {
                m_aKillCutInLeftData[i].m_cRootObj.SetActive(false);
            }
        }

        for (int i = 0; i < m_aKillCutInRightData.Length; i++)
        {
            if (m_aKillCutInRightData[i].m_bActive == false)
            {
                m_aKillCutInRightData[i].m_cRootObj.SetActive(false);
            }
        }

        // 左から押したら左に表示する
        for (int i = 0; i < m_aKillCutInLeftData.Length; i++)
        {
            // The first left slot that is idle or bound to this attacker wins; reusing a slot
            // restarts its animation with the new victims. Example: if the left slots show players
            // 0 and 1 and player 2 attacks, a right slot is used.
            if (m_aKillCutInLeftData[i].m_bActive == false ||
                m_aKillCutInLeftData[i].m_nPushCharaPlayerNo == nCharaIndex)
            {
                SetKillPlayerIcon(m_aKillCutInLeftData[i], ref lstKillPlayers, nCharaIndex , false);
                
                m_aKillCutInLeftData[i].m_cPushCharaBG.sprite = UIManager.GetIconSprite(cCharaInfo.bat_kill_cutin_left);
                m_aKillCutInLeftData[i].m_nAnimHandle = this.PlayAnimation(m_aKillCutInLeftData[i].m_cAnimTrans, "uianim_battle_kill_cutin_left");
                m_aKillCutInLeftData[i].m_bActive = true;
                m_aKillCutInLeftData[i].m_nPushCharaPlayerNo = nCharaIndex;

                // The root is activated only after the icons, sprite and animation are set.
                m_aKillCutInLeftData[i].m_cRootObj.SetActive(true);
                return;
            }
        }

        //　すみっこに表示する
        for (int i = 0; i < m_aKillCutInRightData.Length; i++)
        {
            // If every right slot is also busy with other attackers, the call returns without
            // showing anything.
            if (m_aKillCutInRightData[i].m_bActive == false ||
                m_aKillCutInRightData[i].m_nPushCharaPlayerNo == nCharaIndex)
            {
                
                SetKillPlayerIcon(m_aKillCutInRightData[i], ref lstKillPlayers,nCharaIndex, true);

                m_aKillCutInRightData[i].m_cPushCharaBG.sprite = UIManager.GetIconSprite(cCharaInfo.bat_kill_cutin_left);
                m_aKillCutInRightData[i].m_nAnimHandle = this.PlayAnimation(m_aKillCutInRightData[i].m_cAnimTrans, "uianim_battle_kill_cutin_right");
                m_aKillCutInRightData[i].m_bActive = true;
                m_aKillCutInRightData[i].m_nPushCharaPlayerNo = nCharaIndex;
                m_aKillCutInRightData[i].m_cRootObj.SetActive(true);
                return;
            }
        }
    }


    // -------------------------------------------------------- 
    // Summary  : ゲームの倒した奴ら表示を更新する。index指定しなくても、順番がかわらず、表示される。
    // -------------------------------------------------------- 
    private void SetKillPlayerIcon(UIKillCutInData cData,ref List<Character> lstKillPlayers, int nPushPlayerNo, bool bRight)
    {
        //全部いったんアクティブを切る
        for (int i = 0; i < cData.m_aKillCharaIconList.Length; i++)
        {
            // All icons are turned off first so icons from an earlier cut-in in this slot do not
            // remain.
            cData.m_aKillCharaIconList[i].gameObject.SetActive(false);
        }

        int nEnemyCount = 0;
         List<Character> lstCharas = new List<Character>();
        // Builds the list of victims to show, skipping the attacker, negative player numbers,
        // repeats of the same character and every enemy after the first.
        for (int i = 0; i < lstKillPlayers.Count; i++)
        {
            int nIndex = (int)lstKillPlayers[i].m_ePlayerNo;

            if (nIndex == nPushPlayerNo)
            {
                continue;
            }

            if(nIndex < 0)
            {
                continue;
            }

            if(lstCharas.Contains(lstKillPlayers[i]))
            {
                continue;
            }

            if (lstKillPlayers[i].GetIsEnemy() == true)
            {
                nEnemyCount++;

                if(nEnemyCount > 1)
                {
                    continue;
                }
            }

            lstCharas.Add(lstKillPlayers[i]);
        }

        // One icon per kept character in list order from image 0. Example: victims [enemyA,
        // enemyB, player 1, player 1] with attacker 0 give two icons, enemyA then player 1.
        for(int i=0;i<lstCharas.Count;i++)
        {
            cData.m_aKillCharaIconList[i].gameObject.SetActive(true);

            SelroZa.CharacterSkinInfo cCharaInfo = CharacterSkinManager.GetCharacterSkinInfo(lstCharas[i].GetSkinID());
            cData.m_aKillCharaIconList[i].sprite = UIManager.GetIconSprite(cCharaInfo.bat_kill_icon);
        }
    }
}
