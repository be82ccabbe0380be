/*
 * Runs the battle result screen. It has four player panels that SetViewParam fills, and a phase
 * machine in UpdateUI. The machine waits for every panel's background animation, pauses half a
 * second, slides the junk bank in and plays its Open state. It then rests in eJUNK_BANK_UPDATE,
 * where IsBankOpend is true and the bank is driven through AddBankPoint, PlayBonusCutin and
 * CloseJunkBank. After the bank-out animation it may start the looping button and ends in eFINISH,
 * which IsBankClosed reports. Open sets the starting bank figure to the saved total minus this
 * battle's gains, so later additions count back up.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleResult : UIPartsBase
{
    /// <summary>
    /// UpdateUI advances these phases. eJUNK_BANK_UPDATE is left only through CloseJunkBank (to
    /// eJUNK_BANK_CLOSE) or PlayBonusCutin (to eBONUS_CUTIN, which returns to eJUNK_BANK_OPEN).
    /// </summary>
    private enum EUPDATE_STATE
    {
        ePLAYER_RESULT,
        eJUNK_BANK_OPEN_DELAY,
        eJUNK_BANK_IN,
        eJUNK_BANK_OPEN,
        eJUNK_BANK_UPDATE,
        eJUNK_BANK_CLOSE,
        eBONUS_CUTIN,
        eFINISH
    }

    /// <summary>
    /// Holds the cached children of one player panel; Start finds them by name.
    /// </summary>
    private class UIResultData
    {
        public Transform    m_cTrans;           //!< 自分用の親
        public Transform    m_cBackgroundTrans; //!< 背景用の座標
        public Transform    m_cPointTrans;      //!< 得点オブジェ
        public Transform    m_cSurvivalTrans;   //!< サバイバルオブジェ
        public Transform    m_cBossTrans;       //!< BOSSオブジェ
        public Transform    m_cJunkStealTrans;  //!< 略奪オブジェ
        public Text         m_cPlayerNoText;    //!< プレイヤー番号表示
        public Text         m_cCpuText;         //!< CPU表示
        public Image        m_cBackground;      //!< 背景用のイメージ
        public Image        m_cBackgroundActive;//!< 背景用のイメージ
        public Image        m_cBackgroundDeactive;//!< 背景用のイメージ
        /// <summary>
        /// The panel with rank 1 gets the light-on background in UpdateOpenUI; Close resets this to
        /// 0.
        /// </summary>
        public int          m_nRank;            //!< 順位
        /// <summary>
        /// Set by SetViewParam. Open activates only panels with this set, and Close clears it.
        /// </summary>
        public bool         m_bShow;            //!< 表示するかどうか

        public Text[]       m_aPointValue = new Text[ 3 ];	        //!< 得点
        public Text[]       m_aSurvivalValue = new Text[ 3 ];       //!< サバイバル
        public Text[]       m_aJunkStealValue = new Text[ 3 ];	    //!< ジャンク略奪
        public Text[]       m_aBossValue = new Text[3];		        //!< ボス

        /// <summary>
        /// Image_Rank00 to Image_Rank03; image i stands for rank i + 1.
        /// </summary>
        public Image[]      m_aRank = new Image[ 4 ];               //!< 順位表示用
        public int          m_nBackgroundAnimHandle = -1;			//!< 背景アニメーション用ハンドル
    }

    [SerializeField] private Transform  m_cButtonTrans;             //!< ボタン直下のTransform
    [SerializeField] private Text       m_cBankPoint;               //!< バンクの点数
    [SerializeField] private Image      m_cBonusCutinTutorial;      //!< チュートリアルのカットイン
    [SerializeField] private Image      m_cBonusCutinMission;		//!< ミッションのカットイン

    [SerializeField] private Animator   m_cJunkBankAnimator;        //!< ジャンク金庫のアニメーター
    [SerializeField] private Transform  m_cJunkBankPointTrans;      //!< ジャンク金庫ポイント表示のTransform

    /// <summary>
    /// The figure shown on the bank. Open sets it and AddBankPoint raises it.
    /// </summary>
    private int                 m_nBankPoint;                       //!< バンクポイント
    private EUPDATE_STATE       m_eUpdateState;                     //!< 更新状態
    private float               m_fDelayTime;                       //!< 遅延時間
    private int                 m_nButtonAnimHandle = -1;           //!< ボタンアニメーションハンドル
    private int                 m_nBankAnimHandle = -1;             //!< バンク用アニメーションハンドル
    private int                 m_nBonusCutinAnimHandle = -1;       //!< ボーナスカットイン用アニメーションハンドル


    /// <summary>
    /// Fixed at four panels, matching the index check in SetViewParam.
    /// </summary>
    private UIResultData[]      m_aResultData = new UIResultData[ 4 ];              //!< リザルトデータ

    private void Start()
	{
        RegisterUI( UI.EUI_PARTS_ID.eBATTLE_RESULT, true );
        
        for ( int i = 0; i < m_aResultData.Length; i++ )
        {
            UIResultData cData      = new UIResultData();
            
            // Panels are the children Obj_Player00 to Obj_Player03, named with the "00" number
            // format.
            cData.m_cTrans			= UIUtility.GetComponent< Transform >( transform, "Obj_Player" + i.ToString("00") );

            cData.m_cBackgroundTrans= UIUtility.GetComponent<Transform>( cData.m_cTrans, "BackGround" );
            
            cData.m_cPointTrans     = UIUtility.GetComponent< Transform >( cData.m_cTrans, "Point" );
            cData.m_cSurvivalTrans  = UIUtility.GetComponent< Transform >( cData.m_cTrans, "Survival" );
            cData.m_cJunkStealTrans = UIUtility.GetComponent< Transform >( cData.m_cTrans, "JunkSteal" );
            cData.m_cBossTrans      = UIUtility.GetComponent< Transform >( cData.m_cTrans, "Boss" );
            
            for ( int j = 0; j < cData.m_aPointValue.Length; j++ )
            {
                // Each mode group holds Text_Value00 to Text_Value02.
                cData.m_aPointValue[ j ]        = UIUtility.GetComponent< Text >( cData.m_cPointTrans, "Text_Value" + j.ToString("00") );
                cData.m_aSurvivalValue[ j ]     = UIUtility.GetComponent< Text >( cData.m_cSurvivalTrans, "Text_Value" + j.ToString("00") );
                cData.m_aJunkStealValue[ j ]    = UIUtility.GetComponent< Text >( cData.m_cJunkStealTrans, "Text_Value" + j.ToString("00") );
                cData.m_aBossValue[ j ]         = UIUtility.GetComponent< Text >( cData.m_cBossTrans, "Text_Value" + j.ToString("00") );
            }
			var backgroundTrans = UIUtility.GetComponent<Transform>(cData.m_cTrans, "BackGround");
            cData.m_cBackground         = UIUtility.GetComponent<Image>(backgroundTrans, null);
            cData.m_cBackgroundActive   = UIUtility.GetComponent<Image>(backgroundTrans, "BackGround_Active");
            cData.m_cBackgroundDeactive = UIUtility.GetComponent<Image>(backgroundTrans, "BackGround_Deactive");
            cData.m_cPlayerNoText       = UIUtility.GetComponent< Text >( cData.m_cTrans, "Text_No" );
            cData.m_cCpuText            = UIUtility.GetComponent< Text >( cData.m_cTrans, "Text_Cpu" );
            
            // Each panel must have all four rank images, since SetViewParam writes to every one of
            // them.
            for ( int j = 0; j < cData.m_aRank.Length; j++ )
            {
                cData.m_aRank[ j ] = UIUtility.GetComponent< Image >( cData.m_cTrans, "Image_Rank" + j.ToString("00") );
            }
            m_aResultData[ i ] = cData;
        }

        // The button stays hidden until eJUNK_BANK_CLOSE decides whether to show it.
        m_cButtonTrans.gameObject.SetActive( false );
    }

    /// <summary>
    /// 開く時間の更新
    /// </summary>
    protected override void UpdateOpenUI( bool bChange )
    {
        // On a change, every panel's background handle is stopped. Only a panel with rank 1 then
        // starts the light-on animation; the others get no new animation here.
        if ( bChange )
        {
            for ( int i = 0; i < m_aResultData.Length; i++ )
            {
                StopAnimation(ref m_aResultData[ i ].m_nBackgroundAnimHandle);
                if ( m_aResultData[ i ].m_nRank == 1 )
                {
                    m_aResultData[ i ].m_nBackgroundAnimHandle = PlayAnimation(m_aResultData[ i ].m_cBackgroundTrans, "uianim_battle_player_ui_bg_light_on");
                }
            }
        }
    }

    protected override void UpdateUI()
    {
        switch ( m_eUpdateState )
        {
            case EUPDATE_STATE.ePLAYER_RESULT:
                {
                    bool bEnd = true;
                    // Each handle that has stopped is released as it is found. Any panel still
                    // animating keeps bEnd false, so the check runs again next frame.
                    for ( int i = 0; i < m_aResultData.Length; i++ )
                    {
                        if (IsStopAnimation(m_aResultData[i].m_nBackgroundAnimHandle))
                        {
                            StopAnimation(ref m_aResultData[i].m_nBackgroundAnimHandle);
                        }
                        else
                        {
                            bEnd = false;
                        }
                    }

                    if ( bEnd )
                    {
                        m_eUpdateState  = EUPDATE_STATE.eJUNK_BANK_OPEN_DELAY;
                        // The half-second pause is counted down with GlobalParam.s_DeltaTime in
                        // the next phase.
                        m_fDelayTime    = 0.5f;

                    }
                }
                break;
            case EUPDATE_STATE.eJUNK_BANK_OPEN_DELAY:
                m_fDelayTime -= GlobalParam.s_DeltaTime;
                if ( m_fDelayTime <= 0.0f )
                {
                    m_eUpdateState      = EUPDATE_STATE.eJUNK_BANK_IN;
                    m_nBankAnimHandle   = PlayAnimation("uianim_battle_result_bank_in");
                }
                break;
            case EUPDATE_STATE.eJUNK_BANK_IN:
                if ( IsStopAnimation( m_nBankAnimHandle ) )
                {
                    // After the slide-in finishes, the bank Animator plays Open. eJUNK_BANK_OPEN
                    // then waits until layer 0 reaches normalizedTime 1.0, which is one full pass
                    // of the current state.
                    m_cJunkBankAnimator.Play( "Open" );
                    StopAnimation( ref m_nBankAnimHandle );
                    m_eUpdateState = EUPDATE_STATE.eJUNK_BANK_OPEN;
                }
                break;
            case EUPDATE_STATE.eJUNK_BANK_OPEN:
                if ( m_cJunkBankAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f )
                {
                    m_eUpdateState  = EUPDATE_STATE.eJUNK_BANK_UPDATE;
                }
                break;
            // IsBankOpend returns true only while this phase lasts.
            case EUPDATE_STATE.eJUNK_BANK_UPDATE:
                // SubStateで行う
                break;
            case EUPDATE_STATE.eJUNK_BANK_CLOSE:
                if ( IsStopAnimation( m_nBankAnimHandle ) )
                {
                    // The button plays when this flag ends up false. With bonus 0 the flag is
                    // false and the button shows. In an uncleared mission it is forced false. With
                    // bonus 50 outside an uncleared mission it stays true, and the machine
                    // finishes with no button.
                    bool bPlayButtonAnimation = GameParam.GetGlobalGameParam().m_nBonusJunkPoint > 0;

                    // ミッションでなおかつクリアしていない場合は、ボタンを表示しない
                    if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION && MissionManager.IsClearMission() == false )
                    {
                        bPlayButtonAnimation = false;
                    }

                    if ( bPlayButtonAnimation == false )
                    {
                        m_cButtonTrans.gameObject.SetActive( true );
                        m_nButtonAnimHandle = PlayAnimation( m_cButtonTrans, "uianim_battle_result_button_loop" );
                    }
                    
                    // The bank-out handle is released before eFINISH, which IsBankClosed reports.
                    StopAnimation( ref m_nBankAnimHandle );
                    m_eUpdateState = EUPDATE_STATE.eFINISH;
                }
                break;
            case EUPDATE_STATE.eBONUS_CUTIN:
                // When the cutin ends, the bank plays Open again and must finish once more before
                // the machine returns to eJUNK_BANK_UPDATE.
                if ( IsStopAnimation( m_nBonusCutinAnimHandle ) )
                {
                    m_eUpdateState = EUPDATE_STATE.eJUNK_BANK_OPEN;
                    m_cJunkBankAnimator.Play( "Open" );
                }
                break;
        }
    }

    /// <summary>
    /// 表示パラメータの設定
    /// </summary>
    public void SetViewParam( int nIndex, BattleResultPlayerGameParam cParam, int nRank, Chara.ECHARACTER_SKIN_ID eSkinID )
    {
        // Only indices above 3 are rejected here.
        if ( nIndex > 3 )
        {
            return;
        }

        UIResultData cData = m_aResultData[ nIndex ];
        cData.m_bShow = true;

        // The panel index is also used as the character number for the player lookup, so panel 0
        // shows character number 0.
        ECHARACTER_NO ePlayerNo = ( ECHARACTER_NO )nIndex;
        PlayerManager.PlayerCharacterData cCharaData = PlayerManager.GetPlayerCharacterData( ePlayerNo );
        if ( cCharaData.m_bCpu )
        {
            cData.m_cCpuText.enabled        = true;
            cData.m_cPlayerNoText.enabled   = false;
        }
        else
        {
            cData.m_cCpuText.enabled        = false;
            cData.m_cPlayerNoText.enabled   = true;
        }

        SelroZa.CharacterSkinInfo cSkinInfo = CharacterSkinManager.GetCharacterSkinInfo( eSkinID );
        // The base and Deactive images both take the score-off sprite; only Active takes score-on.
        cData.m_cBackground.sprite          = UIManager.GetIconSprite( cSkinInfo.bat_player_score_off );
        cData.m_cBackgroundActive.sprite    = UIManager.GetIconSprite( cSkinInfo.bat_player_score_on );
        cData.m_cBackgroundDeactive.sprite  = UIManager.GetIconSprite( cSkinInfo.bat_player_score_off );

        EBATTLE_MODE eBattleMode = BattleManager.GetBattleMode();
        // One of the four value groups is shown for a matching mode; any other mode hides all
        // four.
        cData.m_cJunkStealTrans.gameObject.SetActive( eBattleMode == EBATTLE_MODE.eJUNK_STEAL );
        cData.m_cPointTrans.gameObject.SetActive( eBattleMode == EBATTLE_MODE.ePOINT );
        cData.m_cSurvivalTrans.gameObject.SetActive( eBattleMode == EBATTLE_MODE.eSURVIVAL );
        cData.m_cBossTrans.gameObject.SetActive( eBattleMode == EBATTLE_MODE.eBOSS );

        if ( eBattleMode == EBATTLE_MODE.ePOINT )
        {
            cData.m_aPointValue[ 0 ].text = cParam.m_nJunkPoint.ToString();
            cData.m_aPointValue[ 1 ].text = cParam.m_nRareJunkPoint.ToString();
            cData.m_aPointValue[ 2 ].text = cParam.m_nAllJunkPoint.ToString();

            for ( int i = 0; i < cData.m_aRank.Length; i++ )
            {
                // With nRank 2, only m_aRank[1] is enabled; a rank outside 1 to 4 shows no image.
                cData.m_aRank[ i ].enabled = ( nRank == i + 1 );
            }
        }
        else if ( eBattleMode == EBATTLE_MODE.eSURVIVAL )
        {
            cData.m_aSurvivalValue[ 0 ].text = cParam.m_nEnemyDestoryCount.ToString();
            cData.m_aSurvivalValue[ 1 ].text = cParam.m_nSelfDestroyCount.ToString();
            cData.m_aSurvivalValue[ 2 ].text = cParam.m_nAllJunkPoint.ToString();

            // サバイバルは1位のみ表示
            for ( int i = 0; i < cData.m_aRank.Length; i++ )
            {
                cData.m_aRank[ i ].enabled = false;
            }
            // Survival uses only the first rank image, and only for first place.
            if ( nRank == 1 )
            {
                cData.m_aRank[ 0 ].enabled = true;
            }
        }
        else if ( eBattleMode == EBATTLE_MODE.eJUNK_STEAL )
        {
            Character cChara = cCharaData.m_cCharacter;
            // The third junk-steal value is the point total of the team's territory, not a value
            // from cParam.
            Territory cTerritory = TileManager.GetTerritory( ( int )cChara.GetTeamID() );
            cData.m_aJunkStealValue[ 0 ].text = cParam.m_nStealPoint.ToString();
            cData.m_aJunkStealValue[ 1 ].text = cParam.m_nDeliveryPoint.ToString();
            cData.m_aJunkStealValue[ 2 ].text = cTerritory.GetPoint().ToString();

            for ( int i = 0; i < cData.m_aRank.Length; i++ )
            {
                cData.m_aRank[ i ].enabled = ( nRank == i + 1 );
            }
        }
        else if ( eBattleMode == EBATTLE_MODE.eBOSS )
        {
            // Boss mode sets no rank images here; only the mission and rush check below may clear
            // them.
            cData.m_aBossValue[ 0 ].text = cParam.m_nEnemyDestoryCount.ToString();
            cData.m_aBossValue[ 1 ].text = cParam.m_nSelfDestroyCount.ToString();
            cData.m_aBossValue[ 2 ].text = cParam.m_nAllJunkPoint.ToString();
        }

        // ミッションとラッシュモードでは順位を表示しない
        if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION || GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE )
        {
            for ( int i = 0; i < cData.m_aRank.Length; i++ )
            {
                cData.m_aRank[ i ].enabled = false;
            }
        }

        // The stored rank picks the light-on panel in UpdateOpenUI. The reset animation's handle
        // is what ePLAYER_RESULT waits on.
        cData.m_nRank = nRank;
        cData.m_nBackgroundAnimHandle = PlayAnimation( cData.m_cBackgroundTrans, "uianim_battle_player_ui_bg_light_reset" );
    }

    /// <summary>
    /// リセット
    /// </summary>
    protected override void Close()
    {
        // Clearing the show flags and ranks means the next result needs fresh SetViewParam calls.
        // The bank's parent is moved to the disable position.
        SetActive( false );

        for ( int i = 0; i < m_aResultData.Length; i++ )
        {
            m_aResultData[ i ].m_bShow      = false;
            m_aResultData[ i ].m_nRank      = 0;
        }

        m_cJunkBankAnimator.transform.parent.localPosition = GlobalParam.s_vDisablePos3;
    }

    /// <summary>
    /// 開く時
    /// </summary>
    protected override void Open()
	{
        SoundManager.StopCurrentBGM( 0.5f );
        SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_HOME, 0.0f, 0.0f ,true);
        SetActive( true );
        
        for ( int i = 0; i < m_aResultData.Length; i++ )
        {
            // Panels that SetViewParam never filled stay inactive.
            m_aResultData[ i ].m_cTrans.gameObject.SetActive( m_aResultData[ i ].m_bShow );
        }

        // With a saved 1000, battle junk 150 and bonus 50, the bank shows 800 and AddBankPoint
        // counts back up. A saved 100 with battle junk 150 clamps to 0. At the upper limit, the
        // saved total is shown unchanged.
        m_nBankPoint        = GameParam.GetSaveData().m_nJunkPoint;

        // ジャンクバンクの所持上限点を超えている場合はバトル内ジャンクと加算ジャンクを減算しない
        if ( GameParamUtil.IsUpperLimitePlayerJunkPoint() == false )
        {
            m_nBankPoint    -= GameParamUtil.GetPlayerBattleJunkPoint();
            m_nBankPoint    -= GameParam.GetGlobalGameParam().m_nBonusJunkPoint;	// ボーナス分は加算してしまっているのでそれの分も減算する

            if ( m_nBankPoint < 0 )
            {
                m_nBankPoint = 0;
            }
        }

        m_cBankPoint.text   = m_nBankPoint.ToString();

        // Reopening restarts the machine from the panel phase.
        m_eUpdateState      = EUPDATE_STATE.ePLAYER_RESULT;
    }

    /// <summary>
    /// ボタンアニメーションの停止
    /// </summary>
    public void StopButtonAnimation()
    {
        StopAnimation( ref m_nButtonAnimHandle );
        m_cButtonTrans.gameObject.SetActive( false );
    }

    /// <summary>
    /// バンクが開いたかどうか
    /// </summary>
    public bool IsBankOpend()
    {
        // False during the bonus cutin and the reopen that follows it.
        return m_eUpdateState == EUPDATE_STATE.eJUNK_BANK_UPDATE;
    }

    /// <summary>
    /// バンクが閉じたかどうか
    /// </summary>
    public bool IsBankClosed()
    {
        return m_eUpdateState == EUPDATE_STATE.eFINISH;
    }

    /// <summary>
    /// バンクポイントに加算する
    /// </summary>
    public void AddBankPoint( int nAddPoint )
    {
        // The sum is not clamped, and the text is rewritten on every call.
        m_nBankPoint += nAddPoint;
        m_cBankPoint.text = m_nBankPoint.ToString();
    }

    /// <summary>
    /// ジャンク金庫を閉じる
    /// </summary>
    public void CloseJunkBank()
    {
        // The bank-out UI animation and the Animator Close state start together, but
        // eJUNK_BANK_CLOSE waits only on the UI animation handle.
        m_eUpdateState = EUPDATE_STATE.eJUNK_BANK_CLOSE;
        m_nBankAnimHandle = PlayAnimation( "uianim_battle_result_bank_out" );
        m_cJunkBankAnimator.Play( "Close" );

        SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_RESULT_CLOSEBOX );
    }
   
    /// <summary>
    /// ボーナスカットインを再生する
    /// </summary>
    public void PlayBonusCutin()
    {
        m_nBonusCutinAnimHandle = PlayAnimation( "uianim_battle_result_bonus_cutin" );
        m_eUpdateState = EUPDATE_STATE.eBONUS_CUTIN;
        // Each cutin image is enabled only in its own mode; in any other mode both stay off while
        // the animation still plays.
        m_cBonusCutinTutorial.enabled = GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL;
        m_cBonusCutinMission.enabled = GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION;
    }

    /// <summary>
    /// バンクポイント座標を取得
    /// </summary>
    public Transform GetJunkBankPointTrans()
    {
        return m_cJunkBankPointTrans;
    }

    /// <summary>
    /// ゲーム用カメラが入るSE
    /// </summary>
    public void OnPlayCameraInSE()
    {
        SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_RESULT_OPENBOX_CAMERAIN );
    }

}
