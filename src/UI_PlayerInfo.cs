/*
 * Drives one player's battle panel. Initialize binds the panel to a character status, loads the
 * face icon into five stock images and sets up the background and crown parts. Update then
 * refreshes the stock icons, level up gauge and junk text each frame until HiddenUI clears the
 * setup flag. SetJunkPoint stores a start and a target value that Reflesh interpolates between,
 * and fever time in local point battles masks the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlayerInfo : MonoBehaviour
{
    [SerializeField]
    private Canvas m_cCanvas = null;

    [SerializeField]
    private Text m_cHpStockCount = null;
    [SerializeField]
    private GameObject m_cHpStockGameObject = null;
    /// <summary>
    /// Filled by name from children Image_Icon00 to Image_Icon04, the index padded to two digits;
    /// icons 0 to 3 are single stocks and icon 4 is the full-stock icon.
    /// </summary>
    private Image[] m_aHpStockList = new Image[5];


    // ジャンク
    [SerializeField]
    private Text m_cJunkPoint = null;

    [SerializeField]
    private Image m_cGaugeNormal = null;
    [SerializeField]
    private Image m_cGaugeMax = null;

    [SerializeField]
    private GameObject m_cGradeGameObject = null;


    [SerializeField]
    private Image m_cLifeIcon = null;
    


    // 背景
    [SerializeField]
    private BackGround m_cBackground = null;


    // 王冠
    [SerializeField]
    private UIPlayerCrownInfo m_cCrownInfo = null;

    private GamepadInput.GamePad.Index m_eIndex;
    private bool m_bSetup = false;

    private Chara_Status m_cCharaStatus = null;

    // ライフ
    private int m_nPrevHpStock = 0;

    // ジャンク
    private int m_nResultPoint = 0;
    /// <summary>
    /// Start and target of the junk count animation; when they are equal, no animation runs.
    /// </summary>
    private int m_nStartPoint = 0;
    private float m_fStartLerpPointTime = 0.0f;



    private Color m_cDeactiveColor = GlobalParam.cColorGray;



    public void Initialize(GamepadInput.GamePad.Index eIndex, Chara_Status cStatus)
    {
        SelroZa.CharacterInfo cCharaInfo = PlayerManager.GetCharacterInfo(cStatus.GetSelfCharacter().GetCharaID());

        for (int i = 0; i < m_aHpStockList.Length; i++)
        {
            m_aHpStockList[i] = UIUtility.GetComponent<Image>(m_cHpStockGameObject.transform, "Image_Icon" + i.ToString("00"));
            m_aHpStockList[i].sprite = UIManager.GetIconSprite(cCharaInfo.face_icon);
        }


        m_cCharaStatus = cStatus;

        
		(m_cCanvas).enabled = true;

        m_bSetup = true;

        // Replaces the gray default with the parsed color used for lost stocks.
        ColorUtility.TryParseHtmlString("#595757", out m_cDeactiveColor);

        for( int i = 0; i < 4; i++ )
        {
            // HPストック非表示
            m_aHpStockList[i].gameObject.SetActive(false);
        }
        m_aHpStockList[4].gameObject.SetActive(true);

        // HP残数表示
        if( GameParam.GetBattleMode() == EBATTLE_MODE.eBOSS ||
            GameParam.GetBattleMode() == EBATTLE_MODE.eSURVIVAL )
        {
            (m_cHpStockCount).enabled = true;
        }
        else
        {
            (m_cHpStockCount).enabled = false;
        }

        
        // -1 never matches a real stock count, so in boss and survival modes the Reflesh call
        // below always redraws the stock icons.
        m_nPrevHpStock = -1;
        Reflesh();


        // 背景
        m_cBackground.Initialize(eIndex, cStatus);

        // 王冠
        m_cCrownInfo.Initialize(eIndex, cStatus);


        SetJunkPoint(cStatus.GetAllJunkPoint());
    }



    public void HiddenUI()
    {
        // Parks the panel and disables its canvas; clearing m_bSetup stops Update from refreshing
        // it.
        transform.localPosition = GlobalParam.s_vDisablePos3;
		(m_cCanvas).enabled = false;
        m_bSetup = false;
    }

    private void Update()
    {
        if (!m_bSetup) return;

        Reflesh();

        // 背景
        m_cBackground.ApplyFunc();

        // 王冠
        m_cCrownInfo.ApplyFunc();
    }


    // 更新処理
    private void Reflesh()
    {
        // ライフ
        if (GameParam.GetBattleMode() == EBATTLE_MODE.eBOSS ||
            GameParam.GetBattleMode() == EBATTLE_MODE.eSURVIVAL )
        {
            int nNowHpStock = m_cCharaStatus.GetSelfCharacter().GetPlayerHpStock();
            if (m_nPrevHpStock != nNowHpStock)
            {
                // A full stock of 5 is shown as icon 4 alone, in white, instead of as four icons.
                if (nNowHpStock == 5)
                {
                    for( int i = 0; i < m_aHpStockList.Length-1; i++)
                    {
                        m_aHpStockList[i].gameObject.SetActive(false);
                    }
                    m_aHpStockList[4].gameObject.SetActive(true);

                    m_aHpStockList[4].color = GlobalParam.cColorWhite;
                }
                else
                {
                    m_aHpStockList[4].gameObject.SetActive(false);

                    // Below five, icons 0 to 3 all show and the first nNowHpStock of them are
                    // white; a stock of 2 gives icons 0 and 1 white and icons 2 and 3 gray.
                    for (int i = 0; i < m_aHpStockList.Length - 1; i++)
                    {
                        m_aHpStockList[i].gameObject.SetActive(true);

                        if (nNowHpStock > i)
                        {
                            m_aHpStockList[i].color = GlobalParam.cColorWhite;
                        }
                        else
                        {
                            m_aHpStockList[i].color = m_cDeactiveColor;
                        }
                    }
                }

                m_nPrevHpStock = nNowHpStock;
            }
        }


        // At 1 or more the level up gauge is full: the normal fill image hides, and the max image
        // and grade object appear.
        float fNeedJunkNormalized = m_cCharaStatus.GetNeedLevelupJunkCountNormalized();
        (m_cGaugeNormal).enabled = (fNeedJunkNormalized < 1.0f);
        m_cGaugeNormal.fillAmount = fNeedJunkNormalized;
        (m_cGaugeMax).enabled = (fNeedJunkNormalized >= 1.0f);
        m_cGradeGameObject.SetActive((fNeedJunkNormalized >= 1.0f));


        // ジャンク数
        if (m_nStartPoint != m_nResultPoint)
        {
            // The count animates over one unit of GlobalParam.s_Time; Mathf.Lerp clamps the rate,
            // so afterwards the text stays at the target.
            float fRate = (GlobalParam.s_Time - m_fStartLerpPointTime) / 1.0f;
            int nLerpP = (int)Mathf.Lerp(m_nStartPoint, m_nResultPoint, fRate);
            m_cJunkPoint.text = nLerpP.ToString();
        }

        // Checked after the count is written, so the mask replaces the number every frame while
        // the condition holds.
        if ( BattleManager.IsFerverTime() && BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT &&
            GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
        {
            // フィーバータイムに突入したのでマスクを表示
            m_cJunkPoint.text = "????";
        }
        

    }

    public GameDefine.ETEAM_TYPE GetTeamID()
    {
        return m_cCharaStatus.GetSelfCharacter().GetTeamID();
    }

    public bool IsHidden()
    {
        return (!m_cCanvas.enabled);
    }


    // ジャンクポイントの設定処理
    public void SetJunkPoint(int nPoint, bool bLerp = false)
    {
        if (bLerp)
        {
            // Starts from the previous target, not from the value on screen; with a target of 10
            // and a new value of 30 it counts from 10 to 30.
            m_nStartPoint = m_nResultPoint;
            m_nResultPoint = nPoint;
            m_fStartLerpPointTime = GlobalParam.s_Time;
        }
        else
        {
            // With start and target equal, Reflesh leaves this text alone apart from the fever
            // mask.
            m_nStartPoint = nPoint;
            m_nResultPoint = nPoint;
            m_cJunkPoint.text = nPoint.ToString();
        }
    }
}
