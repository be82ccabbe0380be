/*
 * Shows a player's panel background. Initialize loads team or solo panel sprites from the
 * character's skin and starts in the light-off state. Each ApplyFunc call then plays the light-on
 * or light-off animation when the character's alive flag differs from the remembered state.
 * m_bActiveBG holds that state, so an animation plays only on a transition and not on every call.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackGround : PlayerUIBehabior
{
    /* members */
    private Animation m_cAnimation;
    /// <summary>
    /// True after light-on was played; ApplyFunc compares it with the character's alive flag.
    /// </summary>
    private bool m_bActiveBG;

    private Image m_cBaseBG;
    private Image m_cActiveBG;
    private Image m_cDeactiveBG;
    private Image m_cDeadBG;

    /* methods */
    private void Awake()
    {
        m_cAnimation = GetComponent<Animation>();
        m_cBaseBG = transform.GetComponent<Image>();
        // Child images are looked up by name, so renaming these objects in the prefab breaks
        // Awake.
        m_cActiveBG = transform.Find("BackGround_Active").GetComponent<Image>();
        m_cDeactiveBG = transform.Find("BackGround_Deactive").GetComponent<Image>();
        m_cDeadBG = transform.Find("DeadBG").GetComponent<Image>();
    }

    public override void Initialize(GamepadInput.GamePad.Index eIndex, Chara_Status cStatus)
    {
        base.Initialize(eIndex, cStatus);

        SelroZa.CharacterSkinInfo cSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(cStatus.GetSelfCharacter().GetSkinID());
        // The base and active layers share the lit panel sprite; the deactive and dead layers
        // share the off sprite.
        if (BattleUtility.IsTeamBattle()){
            m_cBaseBG.sprite = UIManager.GetIconSprite(cSkinInfo.bat_player_panel_team);
            m_cActiveBG.sprite = UIManager.GetIconSprite(cSkinInfo.bat_player_panel_team);
            m_cDeactiveBG.sprite = UIManager.GetIconSprite(cSkinInfo.bat_player_panel_off_team);
            m_cDeadBG.sprite = UIManager.GetIconSprite(cSkinInfo.bat_player_panel_off_team);
        }else{
            m_cBaseBG.sprite = UIManager.GetIconSprite(cSkinInfo.bat_player_panel);
            m_cActiveBG.sprite = UIManager.GetIconSprite(cSkinInfo.bat_player_panel);
            m_cDeactiveBG.sprite = UIManager.GetIconSprite(cSkinInfo.bat_player_panel_off);
            m_cDeadBG.sprite = UIManager.GetIconSprite(cSkinInfo.bat_player_panel_off);
        }
        // Reset to off, so the first ApplyFunc call with a live character plays light-on.
        m_cAnimation.PlayQueued("uianim_battle_player_ui_bg_light_off", QueueMode.PlayNow);
        m_bActiveBG = false;
    }

    public override void ApplyFunc()
    {
        // プレイヤーの生存してる・してないで反映させる
        if (m_cStatus.GetSelfCharacter().m_bIsAliveFlag) {
            if (!m_bActiveBG) {
                m_cAnimation.PlayQueued("uianim_battle_player_ui_bg_light_on", QueueMode.PlayNow);
                m_bActiveBG = true;
            }
        } else {
            if (m_bActiveBG) {
                m_cAnimation.PlayQueued("uianim_battle_player_ui_bg_light_off", QueueMode.PlayNow);
                m_bActiveBG = false;
            }
        }
    }
}
