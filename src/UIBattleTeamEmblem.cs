/*
 * Keeps a team emblem above each living player character. Open picks each icon's sprite from its
 * character's team, and UpdateUI repositions every icon on each update. Icons and characters share
 * an index, so PlayerManager.GetCharacters must return no more entries than m_aTeamEmblemIcons
 * holds. Close, which Start also runs, parks every icon off-screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleTeamEmblem : UIPartsBase
{
    [SerializeField]
    private Sprite[] m_aTeamEmblemSprites = new Sprite[4];
	
    [SerializeField]
    private Image[] m_aTeamEmblemIcons = new Image[4];
    
    private const float OFFSET_Y = 30.0f;

    void Start()
	{
        RegisterUI(UI.EUI_PARTS_ID.eBATTLE_TEAM_EMBLEM);

        Close();
    }

	protected override void UpdateUI()
    {
        var plCharacters = PlayerManager.GetCharacters();
        for (int nIndex = 0; nIndex < plCharacters.Length; ++nIndex)
        {
            var plyChar = plCharacters[nIndex];
            if (plyChar.m_bNullCharacter)
            {   // キャラクターが存在しなければ次へ
                continue;
            }
            
            Transform plyCharTransform = plyChar.m_cCharacter.GetSelfTrans();
            Vector3 vScreenPos = plyCharTransform.localPosition;
            // The emblem of a dead character, or of one with the evolution popup or Fantastic
            // display open, is moved off-screen rather than deactivated.
            if (!plyChar.m_cCharacter.m_bIsAliveFlag
                || UIUtility.IsOpenEvolutionPopup(plyChar.m_cCharacter)
                || UIUtility.IsOpenFantastic(plyChar.m_cCharacter))
            {
                vScreenPos = GlobalParam.s_vDisablePos3;
            }
            else
            {
                // The character's local position is converted to screen space through the UI
                // camera, then raised by OFFSET_Y (30 units) so the emblem sits above the
                // character.
                vScreenPos = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vScreenPos, CameraManager.GetUICamera());
                vScreenPos.y += OFFSET_Y;
            }
            m_aTeamEmblemIcons[nIndex].rectTransform.position = vScreenPos;
        }
    }

    protected override void Open()
    {
        SetActive(true);
        
        var plCharacters = PlayerManager.GetCharacters();
        for (int nIndex = 0; nIndex < plCharacters.Length; ++nIndex)
        {
            var plyChar = plCharacters[nIndex];
            if (plyChar.m_bNullCharacter)
            {   // キャラクターが存在しなければ次へ
                continue;
            }

            int iTeamNo = (int)plyChar.m_eTeamID;
            // The team ID indexes the sprite array directly, so it must be below
            // m_aTeamEmblemSprites.Length.
            m_aTeamEmblemIcons[nIndex].sprite = m_aTeamEmblemSprites[iTeamNo];
        }
    }

	protected override void Close()
    {
        for (int nIndex = 0; nIndex < m_aTeamEmblemIcons.Length; ++nIndex)
        {
            m_aTeamEmblemIcons[nIndex].rectTransform.position = GlobalParam.s_vDisablePos3;
        }

        SetActive(false);
    }
};
