/*
 * Shows the mission top screen, where the player picks normal or hard missions, starts one or
 * leaves. Open resets the mission fields in save data, saves, and selects normal mission 0. Left
 * or right then toggles the type, which is allowed only after at least one normal clear. RefreshUI
 * mirrors the chosen type in the four active and deactive objects and in save data. Decide moves
 * to battle preparation and cancel goes back a scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIHomeMissionTopScreen : UIPartsBase
{
    [SerializeField]
    private GameObject m_cNormalActiveObj;
    [SerializeField]
    private GameObject m_cNormalDeactiveObj;
    [SerializeField]
    private GameObject m_cHardActiveObj;
    [SerializeField]
    private GameObject m_cHardDeactiveObj;
    [SerializeField]
    private Text m_cHardReleaseInfoText;
    [SerializeField]
    private Image m_cHardReleaseBG;


    // Start is called before the first frame update
    void Start()
    {
        RegisterUI(UI.EUI_PARTS_ID.eHOME_MISSION_TOP, true);

        SetActive(false);
    }

    protected override void UpdateUI()
    {
        if (UIScreenManager.GetFocusParts() != GetPartsID())
        {
            return;
        }

        // The first pad, in index order below 5, that gives handled input acts on it, and the
        // break keeps later pads from also acting in the same update.
        for (GamepadInput.GamePad.Index ePadIndex = GamepadInput.GamePad.Index.Min; (int)ePadIndex < 5; ++ePadIndex)
        {
            //---------------------
            // 操作者設定
            //
            ScrapDollInputManager.SetGamePadOperatorIndex(ePadIndex);

            // Left and right call the same toggle, since there are only two types to switch
            // between.
            if ( ScrapDollInputManager.IsHorizontalRight() )
            {
                ChangeMissionType();
                break;
            }
            else if (ScrapDollInputManager.IsHorizontalLeft() )
            {
                ChangeMissionType();
                break;
            }
            else if (ScrapDollInputManager.IsDecide(true))
            {
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ENTER1);
                SceneHome.ChangeScene(SceneHome.ESEQ_STATE.eBATTLE_PREPARE);
                break;
            }
            else if (ScrapDollInputManager.IsCancel())
            {
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CANCEL);
                SceneHome.BackScene();
                break;
            }
        }

    }

    /// <summary>
    /// Toggles between hard and normal once normal has at least one clear, and any other type
    /// becomes hard. Before the first clear, every press resolves to normal.
    /// </summary>
    private void ChangeMissionType()
    {
        MissionManager.EMISSION_TYPE e = MissionManager.GetCurrentMissionType();
        if (MissionManager.GetClearCount(MissionManager.EMISSION_TYPE.eID_NORMAL) >= 1)
        {
            if(e == MissionManager.EMISSION_TYPE.eID_HARD)
            {
                e = MissionManager.EMISSION_TYPE.eID_NORMAL;
            }
            else
            {
                e = MissionManager.EMISSION_TYPE.eID_HARD;
            }
            
        }
        else
        {
            e = MissionManager.EMISSION_TYPE.eID_NORMAL;
        }

        // Sound, selection and redraw happen only on a real change; for example, with a clear
        // count of 0 and normal already current, e stays normal and nothing happens.
        if (e != MissionManager.GetCurrentMissionType())
        {
            SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHOSE_03);
            MissionManager.SelectMissionType(e);
            RefreshUI();
        }
    }

    protected override void UpdateCloseUI(bool bChange)
    {
        if (bChange)
        {
            SetActive(false);
        }
    }

    /// <summary>
    /// Stores the current type in save data in memory only, since this method makes no save call.
    /// </summary>
    private void RefreshUI()
    {
        MissionManager.EMISSION_TYPE e = MissionManager.GetCurrentMissionType();

        GameParam.GetSaveData().m_nSelectMissionType = (int)e;

        // Any type other than normal is drawn as hard.
        if (e == MissionManager.EMISSION_TYPE.eID_NORMAL)
        {
            m_cNormalActiveObj.SetActive(true);
            m_cNormalDeactiveObj.SetActive(false);
            m_cHardActiveObj.SetActive(false);
            m_cHardDeactiveObj.SetActive(true);
        }
        else
        {
            m_cNormalActiveObj.SetActive(false);
            m_cNormalDeactiveObj.SetActive(true);
            m_cHardActiveObj.SetActive(true);
            m_cHardDeactiveObj.SetActive(false);
        }

        // The hard unlock hint and its background show while normal has no clear, matching the
        // lock in ChangeMissionType.
        if(MissionManager.GetClearCount(MissionManager.EMISSION_TYPE.eID_NORMAL) <= 0)
        {
            m_cHardReleaseInfoText.enabled = true;
            m_cHardReleaseBG.enabled = true;
        }
        else
        {
            m_cHardReleaseInfoText.enabled = false;
            m_cHardReleaseBG.enabled = false;
        }
    }

    protected override void Open()
    {
        SetActive(true);

        UIScreenManager.ChangeFocusParts(GetPartsID());

        // Clears the mission progress fields and saves them before normal mission 0 is selected.
        // RefreshUI then overwrites m_nSelectMissionType with the integer value of the current
        // type.
        GameParam.GetSaveData().m_bExistsMissionBattleData = false;
        GameParam.GetSaveData().m_bClearMission = false;
        GameParam.GetSaveData().m_nSelectMissionIndex = 0;
        GameParam.GetSaveData().m_nSelectMissionType = 1;
        GameParam.GetSaveData().m_nMissionStageCycleIndex = 0;
        ScrapDollFileSystem.Save();

        MissionManager.SelectMissionType(MissionManager.EMISSION_TYPE.eID_NORMAL);
        MissionManager.SelectMission(0);

        RefreshUI();
    }

    protected override void Close()
    {
        // Pairs with the ChangeFocusParts call in Open.
        UIScreenManager.BackFocusParts();
    }
}
