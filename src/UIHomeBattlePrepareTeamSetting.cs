/*
 * Runs the team setting step of battle preparation for four players. It keeps two sets of player
 * slots, one under the solo menu and one under the team menu, and points m_aPlayers at the set
 * that matches m_bTeamBattle. Open resets both sets from each player's skin and calls
 * RefleshBattleRuleTeam, which must happen before any UpdateUI because m_aPlayers is null until
 * then. Each frame, UpdateUI dispatches on a two-state sequence: selection reads the pads, moves
 * players between teams and records decisions, and a warning dialog is shown when a final decision
 * would put all four on one team.
 */
using UnityEngine;
using UnityEngine.UI;
using GamepadInput;
using System.Collections.Generic;

public class UIHomeBattlePrepareTeamSetting : UIPartsBase
{
	// 定数定義.
	const float OFFSET_POS_X = 940.0f;


	// シリアライズ.
	[SerializeField] Transform			m_cSoloMenuTrans		= null;
	[SerializeField] Transform			m_cTeamMenuTrans		= null;
	[SerializeField] Text				m_cTeamBattleText		= null;
	[SerializeField] Text				m_cSingleBattleText		= null;
	[SerializeField] GameObject			m_cRuleGameObject		= null;
	[SerializeField] UIHomeBattlePrepareScreen m_cBattlePrepare	= null;
	/// <summary>
	/// Colours for the player number text, indexed by skin variant. GetSkinColor uses indices 0 to
	/// 8.
	/// </summary>
	[SerializeField] Color[]			m_aSkinColors			= new Color[9];

	private class TeamData
	{
		public Image m_cLogoImage;
	};

	private class PlayerData
	{
		public RectTransform		m_cTrans		= null;
		public Image				m_cCharaPanel	= null;
		public Image				m_cOKPanel		= null;
		public bool					m_bDecide;
		public GameDefine.ETEAM_TYPE	m_eTeam;

		public Text					m_cPlayerNo		= null;

		public Vector3				m_vDefaultPos	= GlobalParam.vZero;
	};

	private enum EUPDATE_STATE
	{
		eSELECT,
		eWARNING_DIALOG,
	};

	private TeamData[]			m_aTeams				= new TeamData[2];
	private PlayerData[]		m_aSoloPlayers			= new PlayerData[4];
	private PlayerData[]		m_aTeamPlayers			= new PlayerData[4];
	/// <summary>
	/// Points to either m_aSoloPlayers or m_aTeamPlayers and is assigned only by
	/// RefleshBattleRuleTeam.
	/// </summary>
	private PlayerData[]		m_aPlayers;
	private bool				m_bTeamBattle;
	/// <summary>
	/// Holds player indices in the order they were decided through pad One, or all four in solo
	/// mode. A cancel from pad One pops the last entry, so decisions are undone in reverse order.
	/// </summary>
	private List<int>			m_lstReadyOkHistory		= new List<int>();

	UtilSequence<EUPDATE_STATE>	m_eUpdateState			= new UtilSequence<EUPDATE_STATE>();

	void Start()
	{
		RegisterUI( UI.EUI_PARTS_ID.eHOME_BATTLE_PREPARE_TEAM, true );

		for( int i = 0; i < m_aTeams.Length; i++ )
		{
			TeamData cData = new TeamData();
			// Binds to children Image_Logo_00 and Image_Logo_01 of the team menu. Open assigns
			// their sprites.
			cData.m_cLogoImage = UIUtility.GetComponent<Image>(m_cTeamMenuTrans, "Image_Logo_" + i.ToString("00") );
			m_aTeams[i] = cData;
		}

		for( int i = 0; i < m_aTeamPlayers.Length; i++ )
		{
			m_aTeamPlayers[i] = CreatePlayerData( m_cTeamMenuTrans, i );
		}

		for( int i = 0; i < m_aSoloPlayers.Length; i++ )
		{
			m_aSoloPlayers[i] = CreatePlayerData( m_cSoloMenuTrans, i );
		}

		// The part stays hidden until Open is called.
		SetActive( false );
	}

	private PlayerData CreatePlayerData( Transform cTrans, int nIndex )
	{
		// 選択時点ではスキンが未確定なので、ここでは列挙分引っ張る
		PlayerData	cPlayerData					= new PlayerData();
		cPlayerData.m_cTrans					= UIUtility.GetComponent<RectTransform>(cTrans, "Obj_Player" + nIndex.ToString("00") );
		cPlayerData.m_cCharaPanel				= UIUtility.GetComponent<Image>(		cPlayerData.m_cTrans, "Image_BG" );
		cPlayerData.m_cOKPanel					= UIUtility.GetComponent<Image>(		cPlayerData.m_cTrans, "Image_OK" );
		cPlayerData.m_cPlayerNo					= UIUtility.GetComponent<Text>(			cPlayerData.m_cTrans, "Text_No" );
		// The layout position at Start is the base that RefleshPlayerTeam returns to or offsets
		// from.
		cPlayerData.m_vDefaultPos				= cPlayerData.m_cTrans.anchoredPosition;

		return cPlayerData;

	}

	//-------------------------------------------------------
	// リフレッシュ.
	//-------------------------------------------------------
	protected override void UpdateUI()
	{
		// Input is read only while this part has focus and the parent screen's ready-OK animation
		// has finished.
		if(UIScreenManager.GetFocusParts() != GetPartsID())     return;
		if(!m_cBattlePrepare.IsReadyOKAnimClosed())				return;

		switch(m_eUpdateState.GetSequence())
		{
		case EUPDATE_STATE.eSELECT:
			{
				UpdateSelect();
				break;
			}
		case EUPDATE_STATE.eWARNING_DIALOG:
			{
				UpdateWarningDialog();
				break;
			}
		}
	}

	private void UpdateSelect()
	{
		// どこかのパッドからキャンセルボタンが押されたら画面を閉じる
		for( GamePad.Index eIndex = GamePad.Index.Min; (int)eIndex < (int)GamePad.Index.Max; ++eIndex )
		{
			// ScrapDollInputManager reads one operator pad at a time, so each loop sets it per pad
			// before querying, and finishing branches reset it to GamePad.Index.Min.
			ScrapDollInputManager.SetGamePadOperatorIndex(eIndex);
			if( ScrapDollInputManager.IsCancel() )
			{
				bool bBackEnable = true;
				for( int i = 0; i < m_aPlayers.Length; i++ )
				{
					if( m_aPlayers[i].m_bDecide )
					{
						bBackEnable = false;
						break;
					}
				}
				if( bBackEnable )
				{
					StartCloseUI();
					SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_CANCEL, 0 );
					ScrapDollInputManager.SetGamePadOperatorIndex(GamePad.Index.Min);
					return;
				}
			}
		}

		// Junk steal fixes the rule to teams, so left or right does not toggle it there. A toggle
		// clears the current set's decisions and the history, and RefleshBattleRuleTeam then swaps
		// sets and resets their default teams. The frame continues under the new rule.
		if(GameParam.GetBattleMode() != EBATTLE_MODE.eJUNK_STEAL)
		{
			// 左右が押されたかどうかはどこかしらのパッドから押されていれば通して貰える
			for( GamePad.Index eIndex = GamePad.Index.Min; (int)eIndex < (int)GamePad.Index.Max; ++eIndex )
			{
				ScrapDollInputManager.SetGamePadOperatorIndex(eIndex);
				if( ScrapDollInputManager.IsRightButtonPush() || ScrapDollInputManager.IsLeftButtonPush() )
				{
					SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_CHOSE, 0 );
					m_bTeamBattle = !m_bTeamBattle;
					for( int i = 0; i < m_aPlayers.Length; i++ )
					{
						m_aPlayers[i].m_bDecide				= false;
						RefleshPlayerTeam( i );
					}
					m_lstReadyOkHistory.Clear();
					RefleshBattleRuleTeam();
					ScrapDollInputManager.SetGamePadOperatorIndex(GamePad.Index.Min);
					break;
				}
			}
		}

		// Solo mode has no team to pick, so a decide from any pad marks all four players at once
		// and logs 0 to 3 in the history.
		if( !m_bTeamBattle )
		{
			for( GamePad.Index eIndex = GamePad.Index.Min; (int)eIndex < (int)GamePad.Index.Max; ++eIndex )
			{ 
				ScrapDollInputManager.SetGamePadOperatorIndex(eIndex);

				// どこかからパッドの決定ボタンが推されたらすべてのプレイヤーが決定になる
				if( ScrapDollInputManager.IsDecide(false) )
				{
					for( int i = 0; i < m_aPlayers.Length; i++ )
					{
						m_aPlayers[i].m_bDecide				= true;
						RefleshPlayerTeam( i );
						m_lstReadyOkHistory.Add(i);
					}
					SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_ENTER1, 0 );
					ScrapDollInputManager.SetGamePadOperatorIndex(GamePad.Index.Min);
					break;
				}
			}
			return;
		}

		// 1Pから順に探索していく
		for( GamePad.Index eIndex = GamePad.Index.Min; (int)eIndex < (int)GamePad.Index.Max; ++eIndex )
		{
			int			i		= (int)eIndex;
			bool		bEnable = ScrapDollInputManager.EasyGetPadEnable( eIndex );

			if( bEnable == true )
			{
				ScrapDollInputManager.SetGamePadOperatorIndex(eIndex);
			}
			else
			{
				// ジョイパッド非接続だが、有効にしていいかどうかチェック
				bool bContinueFlag = false;
				ScrapDollInputManager.SetGamePadOperatorIndex(GamePad.Index.Min);
				// Pad Two waits for player 0 to decide. Pad Three waits for player 1 only when pad
				// Two is also disconnected. Pad Four waits for player 1 when Two is disconnected
				// and for player 2 when Three is disconnected. A waiting player is skipped for
				// this frame.
				switch( eIndex )
				{
				case GamePad.Index.Two:
					if( m_aPlayers[0].m_bDecide == false )
					{
						bContinueFlag = true;
					}
					break;
				case GamePad.Index.Three:
					if( ScrapDollInputManager.EasyGetPadEnable( GamePad.Index.Two ) == false )
					{
						// 2P用が無効\な場合、1PとくっつくのでOK必要
						if( m_aPlayers[1].m_bDecide == false )
						{
							bContinueFlag = true;
						}
					}
					break;
				case GamePad.Index.Four:
					if( ScrapDollInputManager.EasyGetPadEnable( GamePad.Index.Two ) == false )
					{
						// 2P用が無効\な場合、1PとくっつくのでOK必要
						if( m_aPlayers[1].m_bDecide == false )
						{
							bContinueFlag = true;
						}
					}
					if( ScrapDollInputManager.EasyGetPadEnable( GamePad.Index.Three ) == false )
					{
						// 3P用が無効\な場合、2PとくっつくのでOK必要
						if( m_aPlayers[2].m_bDecide == false )
						{
							bContinueFlag = true;
						}
					}
					break;
				}
				if( bContinueFlag )
				{
					continue;
				}
			}

			if( m_aPlayers[i].m_bDecide == false )
			{
				// 左
				if( ScrapDollInputManager.IsHorizontalLeft() )
				{
					// Team values cycle between eMIN and eTEAM_B: stepping below 0 wraps to
					// eTEAM_B, and stepping past eTEAM_B wraps to eMIN.
					m_aPlayers[i].m_eTeam--;
					SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_CHOSE, 0 );
					if( m_aPlayers[i].m_eTeam < 0 )
					{
						m_aPlayers[i].m_eTeam = GameDefine.ETEAM_TYPE.eTEAM_B;
					}
					RefleshPlayerTeam( i );
					break;
				}

				// 右
				if( ScrapDollInputManager.IsHorizontalRight() )
				{
					m_aPlayers[i].m_eTeam++;
					SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_CHOSE, 0 );
					if( m_aPlayers[i].m_eTeam > GameDefine.ETEAM_TYPE.eTEAM_B )
					{
						m_aPlayers[i].m_eTeam = GameDefine.ETEAM_TYPE.eMIN;
					}
					RefleshPlayerTeam( i );
					break;
				}

				// 決定
				if( ScrapDollInputManager.IsDecide(false) )
				{

					// 全員同じチームの場合
					if(IsAllPlayerSameTeam())
					{
						// The check runs before this player is marked. Because it needs three
						// players already decided, it judges the final line-up, and if all four
						// would be on one team the decision is refused.
						m_eUpdateState.ChangeSequence(EUPDATE_STATE.eWARNING_DIALOG);
						return;
					}
					m_aPlayers[i].m_bDecide				= true;
					RefleshPlayerTeam( i );
					SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_ENTER1, 0 );
					// Only decisions made through pad One are logged, which lets pad One undo them
					// later in order.
					if( ScrapDollInputManager.GetGamePadOperatorIndex() == GamePad.Index.One )
					{
						m_lstReadyOkHistory.Add(i);
					}
					break;
				}
			}
			else
			{
				// キャンセル
				if( ScrapDollInputManager.IsCancel() )
				{
					// A cancel from pad One with a non-empty history undoes the latest logged
					// decision, which may belong to another player. Otherwise the cancel clears
					// only this player's decision.
					if( ScrapDollInputManager.GetGamePadOperatorIndex() == GamePad.Index.One && m_lstReadyOkHistory.Count > 0 )
					{
						int nLastIndex	= m_lstReadyOkHistory.Count-1;
						int nLastPlayer	= m_lstReadyOkHistory[nLastIndex];
						m_aPlayers[nLastPlayer].m_bDecide = false;
						RefleshPlayerTeam( nLastPlayer );
						m_lstReadyOkHistory.RemoveAt( nLastIndex );
					}
					else
					{
						m_aPlayers[i].m_bDecide = false;
						RefleshPlayerTeam( i );
					}
					SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_CANCEL, 0 );
					break;
				}
			}

		}
	}

	private void UpdateWarningDialog()
	{
		// On the first pass the OK dialog opens and the init flag is set so the dialog is not
		// reopened. Pressing OK returns to selection with the operator pad reset.
		if(!m_eUpdateState.GetSequenceInit())
		{
			string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SAME_TEAM_WARNING_TITLE );
			string strMessage = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_SAME_TEAM_WARNING_INFO );
			UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref strTitle, ref strMessage, true );
			m_eUpdateState.SetSequenceInit(true);
		}
		if(UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK)
		{
			ScrapDollInputManager.SetGamePadOperatorIndex(GamePad.Index.Min);
			m_eUpdateState.ChangeSequence(EUPDATE_STATE.eSELECT);
		}
	}

	private void RefleshPlayerTeam( int nIndex )
	{
		// In team mode, team value 0 keeps the default position and any other team moves the slot
		// right by OFFSET_POS_X. In solo mode every slot stays at its default position.
		int			nTeam		= (int)m_aPlayers[nIndex].m_eTeam;

		if( m_bTeamBattle )
		{
			if( nTeam == 0 )
			{
				m_aPlayers[nIndex].m_cTrans.anchoredPosition =  m_aPlayers[nIndex].m_vDefaultPos;
			}
			else
			{
				m_aPlayers[nIndex].m_cTrans.anchoredPosition = m_aPlayers[nIndex].m_vDefaultPos + GlobalParam.vRight * OFFSET_POS_X;
			}
		}
		else
		{
			m_aPlayers[nIndex].m_cTrans.anchoredPosition = m_aPlayers[nIndex].m_vDefaultPos;
		}

		m_aPlayers[nIndex].m_cOKPanel.enabled = m_aPlayers[nIndex].m_bDecide;

		// The team index is written to the player's game parameters only when a decision is made.
		// Clearing a decision leaves the last written value in place.
		if( m_aPlayers[nIndex].m_bDecide )
		{
			GameParam.GetPlayerParam((ECHARACTER_NO)nIndex).m_nTeamIndex = nTeam;
		}
	}

	private void RefleshBattleRuleTeam()
	{
		m_cTeamBattleText.enabled		= m_bTeamBattle;
		m_cSingleBattleText.enabled		= !m_bTeamBattle;

		// チーム数によって選択されているコンテンツを変更する
		if( m_bTeamBattle )
		{
			// Team mode starts with players 0 and 1 against 2 and 3. Solo mode puts each player on
			// its own team: eMIN, eTEAM_B, eTEAM_C and eTEAM_D.
			m_aPlayers						= m_aTeamPlayers;
			m_aPlayers[0].m_eTeam			= GameDefine.ETEAM_TYPE.eMIN;
			m_aPlayers[1].m_eTeam			= GameDefine.ETEAM_TYPE.eMIN;
			m_aPlayers[2].m_eTeam			= GameDefine.ETEAM_TYPE.eTEAM_B;
			m_aPlayers[3].m_eTeam			= GameDefine.ETEAM_TYPE.eTEAM_B;
		}
		else
		{
			m_aPlayers						= m_aSoloPlayers;
			m_aPlayers[0].m_eTeam			= GameDefine.ETEAM_TYPE.eMIN;
			m_aPlayers[1].m_eTeam			= GameDefine.ETEAM_TYPE.eTEAM_B;
			m_aPlayers[2].m_eTeam			= GameDefine.ETEAM_TYPE.eTEAM_C;
			m_aPlayers[3].m_eTeam			= GameDefine.ETEAM_TYPE.eTEAM_D;
		}

		m_cSoloMenuTrans.gameObject.SetActive( !m_bTeamBattle );
		m_cTeamMenuTrans.gameObject.SetActive(  m_bTeamBattle );

		for( int i = 0; i < m_aPlayers.Length; i++ )
		{
			RefleshPlayerTeam(i);
		}
	}

	protected override void UpdateCloseUI( bool bChange )
	{
		if( bChange )
		{
			SetActive( false );
		}
	}

	//-------------------------------------------------------
	// 画面を開く
	//-------------------------------------------------------
	protected override void Open()
	{
		SetActive( true );

		// ジャンクスチールの場合は選択できない
		if( GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
		{
			// Junk steal forces team battle and hides the rule selector. In other modes
			// m_bTeamBattle keeps its previous value, which is false on first use.
			m_bTeamBattle = true;
			// コンテンツ非表示
			m_cRuleGameObject.SetActive(false);
		}
		else
		{
			// コンテンツ表示
			m_cRuleGameObject.SetActive(true);
		}

		for( int i = 0; i < m_aTeams.Length; i++ )
		{
			m_aTeams[i].m_cLogoImage.sprite = UIUtility.GetTeamLogoSprite((GameDefine.ETEAM_TYPE)i);
		}

		// cTmpColor is shared by every slot of both sets. GetSkinColor leaves it unchanged for a
		// skin it does not list, so such a slot takes the last colour assigned, or black before
		// any.
		Color cTmpColor = GlobalParam.cColorBlack;

		for( int i=0; i < m_aSoloPlayers.Length; ++i )
		{
			m_aSoloPlayers[i].m_bDecide				= false;
			m_aSoloPlayers[i].m_cCharaPanel.enabled	= true;
			m_aSoloPlayers[i].m_cOKPanel.enabled	= false;

			PlayerGameParam cParam					= GameParam.GetPlayerParam((ECHARACTER_NO)i);
			Chara.ECHARACTER_SKIN_ID eSkin			= (Chara.ECHARACTER_SKIN_ID)cParam.m_nSkinID;
			SelroZa.CharacterSkinInfo cSkinInfo		= CharacterSkinManager.GetCharacterSkinInfo( eSkin );


			// Panel sprites are named by the skin info of the player with the same index. The team
			// set below repeats this.
			m_aSoloPlayers[i].m_cCharaPanel.sprite	= UIManager.GetIconSprite( cSkinInfo.battleprepare_teamsettings_chara_panel );
			m_aSoloPlayers[i].m_cOKPanel.sprite		= UIManager.GetIconSprite( cSkinInfo.battleprepare_teamsettings_ok_panel );

			GetSkinColor( ref cTmpColor, eSkin );
			m_aSoloPlayers[i].m_cPlayerNo.color = cTmpColor;

		}

		for( int i=0; i < m_aTeamPlayers.Length; ++i )
		{
			m_aTeamPlayers[i].m_bDecide				= false;
			m_aTeamPlayers[i].m_cCharaPanel.enabled	= true;
			m_aTeamPlayers[i].m_cOKPanel.enabled	= false;

			PlayerGameParam cParam					= GameParam.GetPlayerParam((ECHARACTER_NO)i);
			Chara.ECHARACTER_SKIN_ID eSkin			= (Chara.ECHARACTER_SKIN_ID)cParam.m_nSkinID;
			SelroZa.CharacterSkinInfo cSkinInfo		= CharacterSkinManager.GetCharacterSkinInfo( eSkin );

			m_aTeamPlayers[i].m_cCharaPanel.sprite	= UIManager.GetIconSprite( cSkinInfo.battleprepare_teamsettings_chara_panel );
			m_aTeamPlayers[i].m_cOKPanel.sprite		= UIManager.GetIconSprite( cSkinInfo.battleprepare_teamsettings_ok_panel );

			GetSkinColor( ref cTmpColor, eSkin );
			m_aTeamPlayers[i].m_cPlayerNo.color = cTmpColor;
		}

		// Lays out the active set, clears the history, and restarts selection with focus taken and
		// the operator pad reset.
		RefleshBattleRuleTeam();
		m_lstReadyOkHistory.Clear();

		UIScreenManager.ChangeFocusParts(GetPartsID());
		ScrapDollInputManager.SetGamePadOperatorIndex(GamePad.Index.Min);
		m_eUpdateState.ChangeSequence(EUPDATE_STATE.eSELECT);
	}

	//-------------------------------------------------------
	// 画面を閉じる
	//-------------------------------------------------------
	protected override void Close()
	{
		UIScreenManager.BackFocusParts();
	}

	//-------------------------------------------------------
	// 全プレイヤー同じチームか
	//-------------------------------------------------------
	public bool IsAllPlayerSameTeam()
	{
		int nDecideNum = 0;
		for( int i = 0; i < m_aPlayers.Length; ++i )
		{
			if( m_aPlayers[i].m_bDecide )
			{
				nDecideNum++;
			}
		}

		// At least three players must already be decided. With fewer, false is returned without
		// looking at teams.
		if(nDecideNum < m_aPlayers.Length-1)
		{
			return false;
		}

		int nTeamANum = 0;
		for( int i = 0; i < m_aPlayers.Length; ++i )
		{
			if( (int)m_aPlayers[i].m_eTeam== 0 )
			{
				nTeamANum++;
			}
		}

		// Counts are compared with 4, the slot count, so true means every slot, decided or not,
		// holds team value 0 or every slot holds eTEAM_B.
		if(nTeamANum == 4)
		{
			return true;
		}

		int nTeamBNum = 0;
		for( int i = 0; i < m_aPlayers.Length; ++i )
		{
			if( m_aPlayers[i].m_eTeam == GameDefine.ETEAM_TYPE.eTEAM_B )
			{
				nTeamBNum++;
			}
		}

		if(nTeamBNum == 4)
		{
			return true;
		}
		return false;	
	}

	//-------------------------------------------------------
	// 全プレイヤーの準備が完了しているか
	//-------------------------------------------------------
	public bool IsReadyOK()
	{
		// Returns true only when every slot of the current set is decided.
		bool bOK = true;
		for( int i = 0; i < m_aPlayers.Length; ++i )
		{
			if( !m_aPlayers[i].m_bDecide )
			{
				bOK = false;
			}
		}
		return bOK;
	}

	// 画面を戻す
	public void BackScreen()
	{
		// Clears all decisions and the history and gives focus back to this part, without changing
		// teams or the rule.
		for( int i = 0; i < m_aPlayers.Length; ++i )
		{
			m_aPlayers[i].m_bDecide				= false;
			RefleshPlayerTeam( i );
		}
		m_lstReadyOkHistory.Clear();

		UIScreenManager.ChangeFocusParts(GetPartsID());
	}

	// スキンID:色
	private void GetSkinColor( ref Color cColor, Chara.ECHARACTER_SKIN_ID eSkinID )
	{
		// Skins DOLL_01_n and DOLL_02_n share colour index n-1, so DOLL_02_03 gives
		// m_aSkinColors[2]. DOLL_02_09 alone maps to index 8, and any other skin leaves cColor as
		// passed in.
		switch( eSkinID )
		{
		case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01: case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_01:
			cColor = m_aSkinColors[0];
			break;
		case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02: case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_02:
			cColor = m_aSkinColors[1];
			break;
		case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03: case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_03:
			cColor = m_aSkinColors[2];
			break;
		case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04: case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_04:
			cColor = m_aSkinColors[3];
			break;
		case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_05: case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_05:
			cColor = m_aSkinColors[4];
			break;
		case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_06: case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_06:
			cColor = m_aSkinColors[5];
			break;
		case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_07: case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_07:
			cColor = m_aSkinColors[6];
			break;
		case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_08: case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_08:
			cColor = m_aSkinColors[7];
			break;
		case Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_02_09:
			cColor = m_aSkinColors[8];
			break;
		}
	}
}
