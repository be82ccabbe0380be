/*
 * Shows a debug panel about one enemy type's AI: a summary of the character's wave, speed and push
 * power, followed by selected entries of its behaviour table for the current NPC mode.
 * SetEnemyType picks the type, and SetViewValue(true) shows the panel and allows updates.
 * ApplyText, called with an enemy's data, rewrites the two Text fields only when that enemy's type
 * matches. Close resets the type and hides the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Debug_AIDetail : UIPartsBase
{
    public class DetailData
    {
        public Text m_cTypeText = null;   // 現在のAIプライオリティ.
        public Text m_cDetailText = null;  // 敵のタイプ.
    }

    /// <summary>
    /// Filter compared against the type passed to ApplyText; it stays at the enum's zero value
    /// until SetEnemyType or Close sets it.
    /// </summary>
    private EnemyManager.EEMENY_TYPE m_eType;

    private DetailData m_cData = new DetailData();

    /// <summary>
    /// Gate for ApplyText; only SetViewValue(true) sets it, and hiding or Close clears it.
    /// </summary>
    private bool m_bIsAlly = false;

    private const string NEW_LINE = "\n";

    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eID_DEBUG_AI_DETAIL, true);

        // Binds the Texts by exact object name from everything GameDefine.GetAllObject returns for
        // this panel; if a name is not found, its field stays null.
        var cObjs = GameDefine.GetAllObject(this.gameObject);
        for (int i = 0; i < cObjs.Count; i++)
        {
            if(cObjs[i].name == "Type")
            {
                m_cData.m_cTypeText = cObjs[i].GetComponent<Text>();
            }
            else if(cObjs[i].name == "Detail")
            {
                m_cData.m_cDetailText = cObjs[i].GetComponent<Text>();
            }
        }

        // Starts hidden, so nothing shows until SetViewValue(true).
        this.gameObject.SetActive(false);
    }

    public void ApplyText( ref EnemyCharacter cChara, ref SelroZa.BehaviorAIInfoMstd cInfo, EnemyManager.EEMENY_TYPE eType )
    {
        //　自分の担当のみ取得出来るように.
        if (!this.m_bIsAlly)
        {
            return;
        }

        //　共通するタイプのみ格納する.
        if (eType == m_eType)
        {
            m_cData.m_cTypeText.text = m_eType.ToString();

            int nMode = AIManager.s_nCurrentNPC_Mode;
            // The table is split into three equal blocks of nStageNum entries, and nMode picks the
            // block; e.g. 90 entries give blocks of 30, and mode 2 starts at index 60.
            int nStageNum = cInfo.data.Length / 3;
            int nNpcBtInfoIndex = nMode * nStageNum;

            string strText = String.Empty;

            //　Summary.
            strText += "this chara wave is " + ScrapRushManager.GetCurrentWave().ToString() + NEW_LINE;
            strText += "スピード " + cChara.m_fVel + NEW_LINE;
            strText += "攻撃力 " + cChara.m_cStatus.GetCubePushPower() + NEW_LINE;

            strText += NEW_LINE;

            //　ここから詳細データ.
            strText += "ここからAIの情報だぜー" + NEW_LINE;

            // Walks exactly one block. The block starts at a multiple of nStageNum, so nPhaseIndex
            // % nStageNum is the offset inside it; with 30 per block and mode 2, the entries
            // printed are 67, 72 and 82.
            for (int nPhaseIndex = nNpcBtInfoIndex; nPhaseIndex < nNpcBtInfoIndex + nStageNum; nPhaseIndex++)
            {
                //　アクション、リアクション、ディスタンスのみ表示.
                if (nPhaseIndex % nStageNum == 7 || nPhaseIndex % nStageNum == 12 || nPhaseIndex % nStageNum == 22)
                {
                    strText += "名前 ";
                    strText += ((AI_Search.EPRIORITY)cInfo.data[nPhaseIndex].priority).ToString() + NEW_LINE;
                    strText += "確率 ";
                    strText += cInfo.data[nPhaseIndex].success_rate + NEW_LINE;
                    strText += "Int パラメーター1 ";
                    strText += "[" + cInfo.data[nPhaseIndex].params_int[0] + "]" + NEW_LINE;
                    strText += "Int パラメーター2 ";
                    strText += "[" + cInfo.data[nPhaseIndex].params_int[1] + "]" + NEW_LINE;
                    // The third int and float parameters are printed only when they are non-zero,
                    // while the first two always appear.
                    if (cInfo.data[nPhaseIndex].params_int[2] != 0)
                    {
                        strText += "Int パラメーター3 ";
                        strText += "[" + cInfo.data[nPhaseIndex].params_int[2] + "]" + NEW_LINE;
                    }
                    strText += "Float パラメーター1 ";
                    strText += "[" + cInfo.data[nPhaseIndex].params_float[0] + "]" + NEW_LINE;
                    strText += "Float パラメーター2 ";
                    strText += "[" + cInfo.data[nPhaseIndex].params_float[1] + "]" + NEW_LINE;
                    if (cInfo.data[nPhaseIndex].params_float[2] != 0)
                    {
                        strText += "Float パラメーター3 ";
                        strText += "[" + cInfo.data[nPhaseIndex].params_float[2] + "]" + NEW_LINE;
                    }
                }
            }
            // The previous text is replaced in one assignment, once the whole string is built.
            m_cData.m_cDetailText.text = strText;
        }
    }

    public void SetViewValue( bool bValue )
    {
        if (bValue)
        {
            StartOpenUI();
            this.m_bIsAlly = true;
            this.gameObject.SetActive(true);
        }
        else
        {
            this.m_bIsAlly = false;
            this.gameObject.SetActive(false);
        }
    }

    public void SetEnemyType( EnemyManager.EEMENY_TYPE eType )
    {
        this.m_eType = eType;
    }

    protected override void Close()
    {
        this.m_eType = EnemyManager.EEMENY_TYPE.eENEMY_1;
        this.m_bIsAlly = false;
        // The Text contents stay as they are; the next matching ApplyText after reopening rewrites
        // them.
        this.gameObject.SetActive(false);
    }
}
