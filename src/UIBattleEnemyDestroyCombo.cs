/*
 * Shows a combo counter that follows player one's character. StartCombo hides every level object,
 * picks the level for the combo count, renders the number and opens. While opening and closing,
 * UpdateTrace keeps the counter over the character, and the close update hides it and resets the
 * level. m_nAnimHandle refers to the current level's in or out animation, which PauseCombo and
 * ResumeCombo freeze and resume.
 */
using UnityEngine;

public class UIBattleEnemyDestroyCombo : UIPartsBase
{
    /* members */
    [System.Serializable]
    public class ComboLevelData
    {
        public GameObject           m_cGameObject;
        public Transform            m_cAnimRoot;
        public UINumberImageRenderer m_cNumberImageRenderer;
        /// <summary>
        /// StartCombo picks the last entry whose count is at or below the combo, so with rising
        /// counts that is the highest level reached.
        /// </summary>
        public int                  m_nShowComboCount;
    }
    [SerializeField]
    private ComboLevelData[]        m_aComboLevelDatas;

    private int                     m_nLevel;

    /// <summary>
    /// Added in local space after the counter is moved to the character's screen point.
    /// </summary>
    private readonly Vector3        OFFSET          = new Vector3(-20f, 200f, 0f);
    private int                     m_nAnimHandle   = -1;


    /* methods */
    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_ENEMY_DESTROY_COMBO, true);

        SetActive(false);
        // 表示範囲外に移動しておく
        m_cTransform.localPosition = GlobalParam.s_vDisablePos3;

        for (int i = 0; i < m_aComboLevelDatas.Length; ++i) {
            m_aComboLevelDatas[i].m_cNumberImageRenderer.Render(99);
            m_aComboLevelDatas[i].m_cGameObject.SetActive(false);
        }
    }

    protected override void UpdateOpenUI(bool bChange)
    {
        UpdateTrace();

        if (bChange) {
            StartCloseUI();
        }
    }


    protected override void UpdateCloseUI(bool bChange)
    {
        UpdateTrace();

        // After the close phase the level returns to 0, and StartCombo keeps 0 if no threshold is
        // reached.
        if (bChange) {
            SetActive(false);
            // 初期化
            m_nLevel    = 0;
        }
    }

    private void UpdateTrace()
    {
        Camera          cCamera     = CameraManager.GetUICamera();
        Character       cTarChara   = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);

        if (cTarChara != null) {
            Vector3     vPosition   = cTarChara.GetSelfTrans().localPosition;
            // スクリーン座標を適用
            m_cTransform.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vPosition, cCamera);
            m_cTransform.localPosition += OFFSET;
        }
    }

    protected override void Open()
    {
        SetActive(true);

        Transform cRoot = m_aComboLevelDatas[m_nLevel].m_cAnimRoot;
        m_nAnimHandle = PlayAnimation(cRoot, "uianim_battle_combo_in");

        // Open restores normal speed, so a combo paused earlier plays again when reopened.
        SetAnimationSpeed(m_nAnimHandle, 1f);
    }


    protected override void Close()
    {
        Transform cRoot = m_aComboLevelDatas[m_nLevel].m_cAnimRoot;
        m_nAnimHandle = PlayAnimation(cRoot, "uianim_battle_combo_out");
    }

    public void StartCombo(int nCombo)
    {
        StopAnimation(ref m_nAnimHandle);

        for (int i = 0; i < m_aComboLevelDatas.Length; ++i) {
            if (m_aComboLevelDatas[i].m_cGameObject.activeInHierarchy) {
                m_aComboLevelDatas[i].m_cGameObject.SetActive(false);
            }
            // Example: counts {1, 10, 30} and nCombo 12 give level 1; nCombo 30 gives level 2.
            if(m_aComboLevelDatas[i].m_nShowComboCount <= nCombo) {
                m_nLevel = i;
            }
        }
        if(!m_aComboLevelDatas[m_nLevel].m_cGameObject.activeInHierarchy) {
            m_aComboLevelDatas[m_nLevel].m_cGameObject.SetActive(true);
        }
        m_aComboLevelDatas[m_nLevel].m_cNumberImageRenderer.Render(nCombo);


        StartOpenUI();
    }

    protected override void OnActiveChanged(bool bActive)
    {
        if (!bActive) {
            m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
        }
    }

    public void PauseCombo()
    {
        SetAnimationSpeed(m_nAnimHandle, 0.0f);
    }
    public void ResumeCombo()
    {
        SetAnimationSpeed(m_nAnimHandle, 1.0f);
    }
}
