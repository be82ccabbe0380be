/*
 * Draws each enemy's remaining life stock above its character during the fight phase. It uses five
 * slots, one per entry of EnemyManager's list. A slot is hidden for a dead enemy, an enemy in cube
 * hit stop, an enemy whose remaining-life display is opening, and a small boss.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleEnemyLifeCount : UIPartsBase
{
    /* members */
    private class LifeCountData
    {
        public RectTransform    m_cRectTrans;
        public Text             m_cValue;
    }
    /// <summary>
    /// Five slots, so the prefab needs Obj_Enemy00 to Obj_Enemy04.
    /// </summary>
    private LifeCountData[]     m_aEnemyLifeCountList   = new LifeCountData[5];

    private const float         OFFSET_Y = 0.8f;


    /* methods */
    private void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_ENEMY_LIFE_COUNT, true);
        for (int i = 0; i < m_aEnemyLifeCountList.Length; ++i) {
            LifeCountData cData = new LifeCountData();
            cData.m_cRectTrans  = UIUtility.GetComponent<RectTransform>(m_cTransform, "Obj_Enemy" + i.ToString("00"));
            cData.m_cValue      = UIUtility.GetComponent<Text>(cData.m_cRectTrans, "Text_Value");
            m_aEnemyLifeCountList[i]                    = cData;
            m_aEnemyLifeCountList[i].m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
        }
    }

    protected override void UpdateUI()
    {
        // During the survival last-hit stop, every label is parked each frame. This check runs
        // before the fight check, so it applies even outside the fight phase.
        if (BattleManager.IsSurvivalLastHitStop()) {
            Close();
            return;
        }

        if (!BattleManager.IsBattleFight()) {
            return;
        }

        Camera          cCamera     = CameraManager.GetUICamera();

        // 敵情報を取得
        EnemyManager.EnemyCharacterData[]   cEmemyList  = EnemyManager.GetCharacters();
        for (int i = 0; i < cEmemyList.Length; ++i) {
            if (cEmemyList[i].m_bNullCharacter) {
                continue;
            }
            bool    bInvalid    = false;
            if (cEmemyList[i].m_cCharacter.IsDead()) {
                bInvalid = true;
            }
            if (cEmemyList[i].m_cCharacter.IsCubeHitStopPlaying()) {
                bInvalid = true;
            }
            // Hidden while UIUtility reports this character's remaining life count as opening.
            if (UIUtility.IsOpeningRemainCharaLifeCount(cEmemyList[i].m_cCharacter)) {
                bInvalid = true;
            }
            if (cEmemyList[i].m_eType == EnemyManager.EEMENY_TYPE.eSMALL_BOSS) {
                bInvalid = true;
            }

            if (bInvalid) {
                m_aEnemyLifeCountList[i].m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
            }else {
                Vector3 vPosition  = cEmemyList[i].m_cCharacter.GetSelfTrans().localPosition;
                vPosition.y       += OFFSET_Y;
                // clampを掛ける
                vPosition.x     = Mathf.Clamp(vPosition.x, 0, TileManager.s_TileNum_X - 1);
                vPosition.z     = Mathf.Clamp(vPosition.z, 0, TileManager.s_TileNum_Z - 1);
                m_aEnemyLifeCountList[i].m_cRectTrans.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vPosition, cCamera);
                // Text comes from GetPlayerHpStock and is refreshed every frame.
                m_aEnemyLifeCountList[i].m_cValue.text  = cEmemyList[i].m_cCharacter.GetPlayerHpStock().ToString();
            }
        }
    }

    protected override void Open()
    {
        for (int i = 0; i < m_aEnemyLifeCountList.Length; ++i) {
            m_aEnemyLifeCountList[i].m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
        }
    }
    /// <summary>
    /// Close is also called from UpdateUI during the last-hit stop.
    /// </summary>
    protected override void Close()
    {
        for (int i = 0; i < m_aEnemyLifeCountList.Length; ++i) {
            m_aEnemyLifeCountList[i].m_cRectTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
        }
    }
}
