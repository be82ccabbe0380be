/*
 * Shows the Scrap Rush result screen. Open fills the score texts and computes the point breakdown.
 * UpdateUI then steps through m_eUpdateState: it plays an optional high-score cut-in, waits, plays
 * the bank-in animation and opens the storage box. The sequence then waits in eJUNK_BANK_UPDATE,
 * which IsBankOpend reports, while an outside caller adds points through AddBankPoint and finally
 * calls CloseJunkBank. The close animation leads to eFINISH, which IsBankClosed reports, and the
 * confirm button is shown at that point only when no bonus junk points remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleResultRush : UIPartsBase
{
    // 各スコアの表示
    private class UIResultData
    {
        public Text m_cUsername = null;       // プレイヤー名
        public Text m_cWave = null;           // 到達したWave
        public Text m_cMaxCombo = null;       // 最大コンボ数
        public Text m_cPlayTime = null;       // プレイ時間
        public Text m_cEnemyDestroyCount = null;  // 倒したエネミー数
        public Text m_cWavePoint = null;      // Waveポイント
        public Text m_cEnemyPoint = null;      // エネミーボーナスポイント
        public Text m_cDestroyPoint = null;   // 討伐ポイント
        public Text m_cComboPoint = null;     // コンボポイント
        public Text m_cSumPoint = null;       // 合計ポイント
    };

    /// <summary>
    /// Root under which Start looks up every score text by child name, so prefab child names must
    /// match the strings used there.
    /// </summary>
    [SerializeField] private Transform m_cScoreTrans = null;              // スコア部分のTransform
    [SerializeField] private Transform m_cButtonTrans = null;             // 決定ボタンのTransform
    [SerializeField] private Text m_cBankPoint = null;                    // 貯蔵Pt

    [SerializeField] private Animator m_cJunkBankAnimator = null;         // 貯蔵ボックスのAnimator
    [SerializeField] private Transform m_cJunkBankPointTrans = null;      // スクラップの落下座標

    /// <summary>
    /// Animation handles returned by PlayAnimation; -1 until something has been played.
    /// </summary>
    private int m_nButtonAnimHandle = -1;
    private int m_nBankAnimHandle = -1;
    private int m_nHighScoreCutinAnimHandle = -1;

    /// <summary>
    /// Stored point count shown in m_cBankPoint; Open sets its starting value and AddBankPoint
    /// raises it.
    /// </summary>
    private int m_nBankPoint;

    // Updateの状態
    EUPDATE_STATE m_eUpdateState;

    // DataControl
    private UIResultData m_cResultData = new UIResultData();

    /// <summary>
    /// Countdown in seconds used only by the eJUNK_BANK_OPEN_DELAY step.
    /// </summary>
    private float m_fDelayTime;     // 待機時間

    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH);

        // 各テキストの取得
        m_cResultData.m_cUsername = UIUtility.GetComponent<Text>(m_cScoreTrans, "Text_UserName_Value");
        // Each group is found by name under m_cScoreTrans and its value text by name under that
        // group; the user name and sum texts are looked up directly under m_cScoreTrans.
        m_cResultData.m_cWave = UIUtility.GetComponent<Text>(m_cScoreTrans.Find("Wave"), "Text_Wave_Value");
        m_cResultData.m_cMaxCombo = UIUtility.GetComponent<Text>(m_cScoreTrans.Find("MaxCombo"), "Text_MaxComboCount_Value");
        m_cResultData.m_cPlayTime = UIUtility.GetComponent<Text>(m_cScoreTrans.Find("PlayTime"), "Text_PlayTime_Value");
        m_cResultData.m_cEnemyDestroyCount = UIUtility.GetComponent<Text>(m_cScoreTrans.Find("DestroyCount"), "Text_EnemyDestroyCount_Value");
        m_cResultData.m_cWavePoint = UIUtility.GetComponent<Text>(m_cScoreTrans.Find("WavePoint"), "Text_WavePoint_Value");
        m_cResultData.m_cEnemyPoint = UIUtility.GetComponent<Text>(m_cScoreTrans.Find("EnemyPoint"), "Text_EnemyPoint_Value");
        m_cResultData.m_cDestroyPoint = UIUtility.GetComponent<Text>(m_cScoreTrans.Find("DestroyPoint"), "Text_DestroyPoint_Value");
        m_cResultData.m_cComboPoint = UIUtility.GetComponent<Text>(m_cScoreTrans.Find("ComboPoint"), "Text_ComboPoint_Value");
        m_cResultData.m_cSumPoint = UIUtility.GetComponent<Text>(m_cScoreTrans, "Text_SumPoint_Value");

        // The confirm button stays hidden until the eJUNK_BANK_CLOSE step shows it.
        m_cButtonTrans.gameObject.SetActive(false);
    }

    protected override void UpdateOpenUI(bool bChange)
    {
        // Open leaves the state at eNONE, which has no case in UpdateUI, so nothing runs until
        // this starts the sequence.
        if (bChange)
        {
            m_eUpdateState = EUPDATE_STATE.eHIGH_SCORE_CUTIN;
        }
    }

    protected override void UpdateUI()
    {
        switch (m_eUpdateState)
        {
            case EUPDATE_STATE.eHIGH_SCORE_CUTIN: // ハイスコアか判定
                // The cut-in is optional; either way the state moves on in the same update, and
                // the delay step waits on the cut-in handle.
                if (ScrapRushManager.IsUpdateHighScore())
                {
                    // ハイスコアカットインの演出を開始
                    m_nHighScoreCutinAnimHandle = PlayAnimation("uianim_battle_result_rush_highscore_cutin");
                }

                // 貯蔵箱開放に移行
                m_eUpdateState = EUPDATE_STATE.eJUNK_BANK_OPEN_DELAY;
                // Half-second pause that only starts counting once the cut-in animation has
                // stopped.
                m_fDelayTime = 0.5f;
                break;
            case EUPDATE_STATE.eJUNK_BANK_OPEN_DELAY:
                {
                    if (IsStopAnimation(m_nHighScoreCutinAnimHandle))
                    {
                        // Counts down by the global frame delta; at 0.016 s per frame the 0.5 s
                        // delay ends after about 32 frames.
                        m_fDelayTime -= GlobalParam.s_DeltaTime;
                        if (m_fDelayTime <= 0.0f)
                        {
                            // 貯蔵箱開放に移行
                            m_eUpdateState = EUPDATE_STATE.eJUNK_BANK_IN;
                            m_nBankAnimHandle = PlayAnimation("uianim_battle_result_bank_in");
                        }
                    }
                }
                break;
            case EUPDATE_STATE.eJUNK_BANK_IN: // 貯蔵箱開始アニメーションが終了
                {
                    // The box Animator is only told to open after the bank-in UI animation has
                    // finished.
                    if (IsStopAnimation(m_nBankAnimHandle))
                    {
                        // 貯蔵箱アニメーション開始
                        m_cJunkBankAnimator.Play("Open");

                        // Stopping the handle here lets the same field hold the bank-out animation
                        // that CloseJunkBank starts later.
                        StopAnimation(ref m_nBankAnimHandle);

                        m_eUpdateState = EUPDATE_STATE.eJUNK_BANK_OPEN;
                    }
                }
                break;
            case EUPDATE_STATE.eJUNK_BANK_OPEN: // 貯蔵箱が開き始めた
                {
                    // Reads layer 0; normalizedTime counts plays of the current state, so 1.0
                    // means the Open clip has played through once.
                    var animatorInfo = m_cJunkBankAnimator.GetCurrentAnimatorStateInfo(0);
                    if ( animatorInfo.normalizedTime >= 1.0f )
                    {
                        m_eUpdateState = EUPDATE_STATE.eJUNK_BANK_UPDATE;
                    }
                }
                break;
            // The sequence waits here until CloseJunkBank moves it on; meanwhile AddBankPoint can
            // update the display.
            case EUPDATE_STATE.eJUNK_BANK_UPDATE:
                break;
            case EUPDATE_STATE.eJUNK_BANK_CLOSE: // 貯蔵箱が閉じ始めた
                {
                    if (IsStopAnimation(m_nBankAnimHandle))
                    {
                        // The button appears only when no bonus junk points are left; the state
                        // still reaches eFINISH either way.
                        if (GameParam.GetGlobalGameParam().m_nBonusJunkPoint <= 0)
                        {
                            m_cButtonTrans.gameObject.SetActive(true);
                            m_nButtonAnimHandle = PlayAnimation(m_cButtonTrans, "uianim_battle_result_button_loop");
                        }

                        StopAnimation(ref m_nBankAnimHandle);

                        m_eUpdateState = EUPDATE_STATE.eFINISH;
                    }
                }
                break;
        }
    }

    protected override void Close()
    {
        SetActive(false);

        m_cTransform.localPosition = GlobalParam.s_vDisablePos3;

        // The storage box Animator's parent is moved off-screen as well as this part's own
        // transform.
        m_cJunkBankAnimator.transform.parent.localPosition = GlobalParam.s_vDisablePos3;
    }

    protected override void Open()
    {
        SoundManager.StopCurrentBGM(0.5f);
        SoundManager.PlayBGM(SoundLabel.EBGMID.eID_SND_BGM_HOME, 0, 0, true, false);

        SetActive(true);

        // LvPtはリザルト演出途中で更新かける
        m_nBankPoint = GameParam.GetSaveData().m_nJunkPoint;
        // The amount shown first is the saved total minus this battle's junk points; AddBankPoint
        // then raises it. For example, a saved total of 1200 with 300 earned shows 900.
        m_nBankPoint -= GameParamUtil.GetPlayerBattleJunkPoint();

        // マイナスになったら強制で0にする
        if (m_nBankPoint < 0)
        {
            // For example, a saved total of 200 with 350 earned gives -150, which is shown as 0.
            m_nBankPoint = 0;
        }

        m_cBankPoint.text = m_nBankPoint.ToString();

        m_cResultData.m_cUsername.text = GameParam.s_strUserName;
        m_cResultData.m_cWave.text = ScrapRushManager.GetCurrentWave().ToString();
        m_cResultData.m_cEnemyDestroyCount.text = ScrapRushManager.GetPlayerEnemyDestroyCount().ToString();
        m_cResultData.m_cMaxCombo.text = GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nRushMaxComboCount.ToString();
        m_cResultData.m_cEnemyPoint.text = GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nRushEnemyPoint.ToString();

        // Play time is in whole seconds, and TotalMinutes is truncated, so hours fold into
        // minutes: 3725 seconds gives 62 minutes and Seconds 5, shown as "05".
        var playTimeSpan = new System.TimeSpan(0, 0, ScrapRushManager.GetPlayResultTime());
        int wMinute = (int)playTimeSpan.TotalMinutes;
        int wSeconds = playTimeSpan.Seconds;
        m_cResultData.m_cPlayTime.text = GameTextManager.GetText(GameText.EGAMEID.eBATTLE_RUSH_RESULT_PLAYTIME_UNIT)
                                                .Replace("{MINUTE}", wMinute.ToString())
                                                .Replace("{SECONDS}", wSeconds.ToString("00"));

        // Each point value is a raw count times a coefficient from ValueDefineManager; for
        // example, a max combo of 12 with a coefficient of 10 gives 120.
        int NComboValue = GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nRushMaxComboCount * ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_COMBO_POINT_COEFFICIENT);
        m_cResultData.m_cComboPoint.text = NComboValue.ToString();

        int NDestroyValue = ScrapRushManager.GetPlayerEnemyDestroyCount() * ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_DESTROY_POINT_COEFFICIENT);
        m_cResultData.m_cDestroyPoint.text = NDestroyValue.ToString();

        int NWaveValue = ScrapRushManager.GetCurrentWave() * ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_WAVE_POINT_COEFFICIENT);
        m_cResultData.m_cWavePoint.text = NWaveValue.ToString();

        // The sum adds the three computed values plus the enemy bonus point as it is, with no
        // coefficient, so it matches the displayed breakdown.
        int NSumValue = NDestroyValue + NWaveValue + NComboValue + GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nRushEnemyPoint;
        m_cResultData.m_cSumPoint.text = NSumValue.ToString();

        // Holds UpdateUI idle until UpdateOpenUI starts the sequence at the cut-in step.
        m_eUpdateState = EUPDATE_STATE.eNONE;
    }

    public void StopButtonAnimation()
    {
        StopAnimation(ref m_nButtonAnimHandle);
        m_cButtonTrans.gameObject.SetActive(false);
    }

    /// <summary>
    /// True while the sequence is waiting for CloseJunkBank, after the box has fully opened.
    /// </summary>
    public bool IsBankOpend()
    {
        return m_eUpdateState == EUPDATE_STATE.eJUNK_BANK_UPDATE;
    }

    public bool IsBankClosed()
    {
        return m_eUpdateState == EUPDATE_STATE.eFINISH;
    }

    /// <summary>
    /// Updates the text on every call, so repeated calls during the open state count the display up
    /// step by step.
    /// </summary>
    public void AddBankPoint(int nAddPoint)
    {
        m_nBankPoint += nAddPoint;
        m_cBankPoint.text = m_nBankPoint.ToString();
    }

    /// <summary>
    /// Sets eJUNK_BANK_CLOSE from whatever state is current. The bank-out UI animation handle is
    /// what that step waits on, while the box Animator plays Close alongside it.
    /// </summary>
    public void CloseJunkBank()
    {
        m_eUpdateState = EUPDATE_STATE.eJUNK_BANK_CLOSE;
        m_nBankAnimHandle = PlayAnimation("uianim_battle_result_bank_out");
        m_cJunkBankAnimator.Play("Close");

        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_RESULT_CLOSEBOX);
    }

    public Transform GetJunkBankPointTrans()
    {
        return m_cJunkBankPointTrans;
    }

    public void OnPlayCameraInSE()
    {
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_RESULT_OPENBOX_CAMERAIN);
    }

    // 状態一覧
    private enum EUPDATE_STATE
    {
        /// <summary>
        /// The order follows the sequence UpdateUI steps through; eNONE and eFINISH have no case,
        /// so UpdateUI does nothing in them.
        /// </summary>
        eNONE = 0,
        eHIGH_SCORE_CUTIN,
        eJUNK_BANK_OPEN_DELAY,
        eJUNK_BANK_IN,
        eJUNK_BANK_OPEN,
        eJUNK_BANK_UPDATE,
        eJUNK_BANK_CLOSE,
        eFINISH
    }
};
