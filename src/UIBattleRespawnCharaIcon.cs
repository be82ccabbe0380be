/*
 * Places a respawn icon over the field spot where each waiting character will reappear. Start
 * builds one slot per serialized icon, taking the icon's parent RectTransform as the moving target
 * and parking it at the disable position. OpenIcon fills the slot with the character, address and
 * skin sprite and restarts the respawn animation. UpdateUI then moves each filled slot to the
 * screen projection of its address every frame. CloseIcon hides the image and stops the animation,
 * using the same slot numbering as OpenIcon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleRespawnCharaIcon : UIPartsBase
{
    /// <summary>リスポン情報構造体</summary>
    private class UIRespawnData
    {
        public RectTransform		m_cTrans;				//!< 表示座標用座標
        public Character			m_cChara;				//!< 対応させるキャラ
        public FieldAddress			m_cAddress = new FieldAddress( -999, -999 );//!< 対応させるアドレス
        /// <summary>
        /// -1 means no animation; OpenIcon stops the old handle only when it is above -1.
        /// </summary>
        public int					m_nAnimHandle = -1;		//!< アニメーションハンドル
    }

    /// <summary>
    /// Indexed by player number after the rush-mode shift; Start fills only as many entries as
    /// there are icons.
    /// </summary>
    private UIRespawnData[]			m_aUIRespawnDatas = new UIRespawnData[ 14 ];
    [SerializeField] private Image[]m_aRespawnIcons = new Image[ 8 ];	//!< リスポンアイコン

    private void Start()
    {
        RegisterUI( UI.EUI_PARTS_ID.eBATTLE_RESPORN_CHARA_ICON, true );
        for ( int i = 0; i < m_aRespawnIcons.Length; i++ )
        {
			UIRespawnData cData = new UIRespawnData();
			cData.m_cTrans = m_aRespawnIcons[ i ].transform.parent.GetComponent< RectTransform >();		//Animation Event対応として Parent取得してる。　デザインからの指定なので、修正できるならしたくない
			// The slot stays off screen until OpenIcon assigns a character to it.
			cData.m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
			m_aUIRespawnDatas[ i ] = cData;
        }

        for ( int i = 0; i < m_aRespawnIcons.Length; i++ )
        {
            m_aRespawnIcons[ i ].enabled = false;
        }
        StartOpenUI();
    }

    /// <summary>
    /// アニメーションの再生
    /// </summary>
    protected override void UpdateUI()
    {
        var vCamera = CameraManager.GetUICamera();
        for ( int i = 0; i < m_aUIRespawnDatas.Length; i++ )
        {
            // Only slots that OpenIcon has given a character are moved.
            if ( m_aUIRespawnDatas[ i ].m_cChara != null )
            {
                var vAddress    = m_aUIRespawnDatas[ i ].m_cAddress;
                var vFieldPos   = GlobalParam.vZero;
                // Field address x maps to world x and address y to world z, with world y left at
                // zero; address (3, 5) becomes (3, 0, 5) before the projection.
                vFieldPos.x     = vAddress.x;
                vFieldPos.z     = vAddress.y;
				m_aUIRespawnDatas[ i ].m_cTrans.position = UIUtility.ToScreenPositionCaseScreenSpaceOverlay( ref vFieldPos, vCamera );
            }
        }
    }

    /// <summary>
    /// リスポンアイコンを表示する
    /// </summary>
    public void OpenIcon( Character cChara, ref FieldAddress cAddress )
    {
        // In rush mode, player numbers 10 and above use the slot two lower, so 10 uses slot 8 and
        // 11 uses slot 9; lower numbers keep their own slot.
        int no = (int)cChara.m_ePlayerNo;
        if (ScrapRushManager.IsRushMode())
        {
            // ゼウスのインデックスをずらす＆帰かた
            if ((int)cChara.m_ePlayerNo >= 10)
            {
                no -= 2;
            }
        }
		m_aUIRespawnDatas[ no ].m_cChara	= cChara;
		m_aUIRespawnDatas[ no ].m_cAddress	= cAddress;
		// Reopening a slot first releases its earlier animation, so each slot drives at most one
		// animation handle.
		if ( m_aUIRespawnDatas[ no ].m_nAnimHandle > -1 )
        {
			StopAnimation( ref m_aUIRespawnDatas[ no ].m_nAnimHandle );
        }
        
		// The slot restarts from the off-screen position; from the next frame UpdateUI overwrites
		// this with the projected address.
		m_aUIRespawnDatas[ no ].m_cTrans.position = GlobalParam.s_vDisablePos3;
		m_aUIRespawnDatas[ no ].m_nAnimHandle = PlayAnimation( m_aUIRespawnDatas[ no ].m_cTrans, "uianim_battle_respawn_icon_player" );

        // The sprite is the respawn icon entry from the character's skin info.
        SelroZa.CharacterSkinInfo cSkinInfo = CharacterSkinManager.GetCharacterSkinInfo( cChara.GetSkinID() );
        m_aRespawnIcons[ no ].sprite        = UIManager.GetIconSprite( cSkinInfo.bat_response_icon );
        m_aRespawnIcons[ no ].enabled       = true;
    }

    /// <summary>
    /// リスポンアイコンを消す
    /// </summary>
    public void CloseIcon( Character cChara )
    {
        int no = (int)cChara.m_ePlayerNo;
        if (ScrapRushManager.IsRushMode())
        {
            // ゼウスのインデックスをずらす＆帰かた
            if ((int)cChara.m_ePlayerNo >= 10)
            {
                no -= 2;
            }
        }
        // The slot is found the same way as in OpenIcon. The animation is stopped here even if it
        // is already finished.
        m_aRespawnIcons[ no ].enabled = false;
		StopAnimation( ref m_aUIRespawnDatas[ no ].m_nAnimHandle );
    }

    protected override void Close()
    {
        // Only the images are hidden; the slots keep their character, address and position.
        for ( int i = 0; i < m_aRespawnIcons.Length; i++ )
        {
            m_aRespawnIcons[ i ].enabled = false;
        }
    }
}
