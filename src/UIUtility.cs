/*
 * Gives game code one static entry point to the on-screen UI parts, plus a few small UI helpers.
 * Most methods look up a part through UIScreenManager.GetPartsUI by its EUI_PARTS_ID and forward
 * the call when that part is instanced. When the part is not instanced they do nothing or return a
 * fixed default, so callers may use them whether or not the part is loaded. Several battle-result
 * methods check ScrapRushManager.IsRushMode on each call to pick the rush or the normal result
 * part. The remaining helpers parse "key=value" text, format money, convert coordinates and drive
 * a left/right selector button whose UISelectButtonData the caller keeps between calls. The only
 * state held here is a StringBuilder reused by GetStrValueInt.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Text;
using System.Collections.Generic;

/// <summary>
/// UIユーティリティークラス.
/// </summary>
public static class UIUtility
{
	//==============================================================================================================================
	// public - メソッド.

	// 共通 -------------------------------.
	/// <summary> ゲームプレイ時間設定 </summary>
	public static void SetBattleTime(int nPlayTime)
	{
		// The time-limit counter part is looked up on every call rather than cached, so a part
		// created or destroyed between calls is handled; with no such part the time is dropped.
		TimeCounter partsUI = UIScreenManager.GetPartsUI<TimeCounter>(UI.EUI_PARTS_ID.eID_TIME_LIMITE);

		if (null != partsUI)
		{
			partsUI.SetPlayTime(nPlayTime);
		}
	}
	
	// ポーズ ------------------------------.
	/// <summary> ポーズ画面オープン </summary>
	public static void OpenPauseScreen()
	{
		// Open and close both run the pause part's own sequences and are no-ops when the pause
		// part is not instanced.
		UIBattlePause partsUI = UIScreenManager.GetPartsUI<UIBattlePause>(UI.EUI_PARTS_ID.eID_BATTLE_PAUSE);

		if (null != partsUI)
		{
			partsUI.StartOpenUI();
		}
	}

	/// <summary> ポーズ画面クローズ </summary>
	public static void ClosePauseScreen()
	{
		UIBattlePause partsUI = UIScreenManager.GetPartsUI<UIBattlePause>(UI.EUI_PARTS_ID.eID_BATTLE_PAUSE);

		if (null != partsUI)
		{
			partsUI.StartCloseUI();
		}
	}


	/// <summary> ポーズボタンの押したボタン取得 </summary>
	public static EBATTLE_PAUSE_BUTTON_TYPE GetPausePushType()
	{
		UIBattlePause partsUI = UIScreenManager.GetPartsUI<UIBattlePause>(UI.EUI_PARTS_ID.eID_BATTLE_PAUSE);

		if (null != partsUI)
		{
			return partsUI.GetPushButtonType();
		}

		// Reached only when no pause part exists; the caller gets eNONE instead of an exception.
		return EBATTLE_PAUSE_BUTTON_TYPE.eNONE;
	}
	// 共通パーツ --------------------------.
	//デストロイ通知開始
	public static void StartDestroyNotice(Character cChara)
	{
		//KOパーツ取得
		UIBattleDestroyNotice partsUI = UIScreenManager.GetPartsUI<UIBattleDestroyNotice>(UI.EUI_PARTS_ID.eID_BATTLE_DESTROY_NOTICE);

		if (null != partsUI)
		{
			partsUI.StartDestroyNotice(cChara);
		}
	}

	// バトル結果.
	/// <summary>
	/// バトル結果用プレイヤー情報設定
	/// </summary>
	public static void SetBattleResultViewParam( int nIndex, BattleResultPlayerGameParam cParam, int nRank, Chara.ECHARACTER_SKIN_ID eSkinID )
	{
		// This always targets the normal result part, even in rush mode, unlike the bank methods
		// below that switch on IsRushMode.
		UIBattleResult cResult = UIScreenManager.GetPartsUI<UIBattleResult>(UI.EUI_PARTS_ID.eBATTLE_RESULT);

		if (null == cResult)
		{
			return;
		}

		cResult.SetViewParam(nIndex, cParam, nRank, eSkinID);
	}
	public static void StopBattleResultButtonAnimation()
	{
		// Rush mode and normal mode each use their own result part under a separate id. The mode
		// is checked on every call, and only the part for the current mode is touched, even if the
		// other one is also instanced.
		if (ScrapRushManager.IsRushMode())
		{
			UIBattleResultRush cResult2 = UIScreenManager.GetPartsUI<UIBattleResultRush>(UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH);

			if (null != cResult2)
			{
				cResult2.StopButtonAnimation();
			}
		}
		else
		{
			UIBattleResult cResult = UIScreenManager.GetPartsUI<UIBattleResult>(UI.EUI_PARTS_ID.eBATTLE_RESULT);

			if (null != cResult)
			{
				cResult.StopButtonAnimation();
			}
		}
	}
	// 空き箱があいて箱がしまり終わったか確認
	public static bool IsBattleResultBankOpend()
	{
		if (ScrapRushManager.IsRushMode())
		{
			UIBattleResultRush cResult = UIScreenManager.GetPartsUI<UIBattleResultRush>(UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH);

			if (null != cResult)
			{
				return cResult.IsBankOpend();
			}
		}
		else
		{
			UIBattleResult cResult = UIScreenManager.GetPartsUI<UIBattleResult>(UI.EUI_PARTS_ID.eBATTLE_RESULT);

			if (null != cResult)
			{
				return cResult.IsBankOpend();
			}
		}

		// Reached when the result part for the current mode is not instanced; returning true lets
		// a caller polling for the bank to open move on instead of waiting on a part that is not
		// there.
		return true;
	}
	// 空き箱が閉まり終わったか確認
	public static bool IsBattleResultBankClosed()
	{
		if (ScrapRushManager.IsRushMode())
		{
			UIBattleResultRush cResult = UIScreenManager.GetPartsUI<UIBattleResultRush>(UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH);

			if (null != cResult)
			{
				return cResult.IsBankClosed();
			}
		}
		else
		{
			UIBattleResult cResult = UIScreenManager.GetPartsUI<UIBattleResult>(UI.EUI_PARTS_ID.eBATTLE_RESULT);

			if (null != cResult)
			{
				return cResult.IsBankClosed();
			}
		}

		// As in IsBattleResultBankOpend, a missing result part reads as closed.
		return true;
	}
	// 空き箱に加算  数値やアニメを更新
	public static void AddBattleResultBankPoint( int nAddPoint )
	{
		// nAddPoint is forwarded unchanged; this method does no range check on it.
		if (ScrapRushManager.IsRushMode())
		{
			UIBattleResultRush cResult = UIScreenManager.GetPartsUI<UIBattleResultRush>(UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH);

			if (null != cResult)
			{
				cResult.AddBankPoint(nAddPoint);
			}
		}
		else
		{
			UIBattleResult cResult = UIScreenManager.GetPartsUI<UIBattleResult>(UI.EUI_PARTS_ID.eBATTLE_RESULT);

			if (null != cResult)
			{
				cResult.AddBankPoint(nAddPoint);
			}
		}
	}
	// くじ箱を閉じる
	public static void CloseBattleResultBank()
	{
		if (ScrapRushManager.IsRushMode())
		{
			UIBattleResultRush cResult = UIScreenManager.GetPartsUI<UIBattleResultRush>(UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH);

			if (null != cResult)
			{
				cResult.CloseJunkBank();
			}
		}
		else
		{
			UIBattleResult cResult = UIScreenManager.GetPartsUI<UIBattleResult>(UI.EUI_PARTS_ID.eBATTLE_RESULT);

			if (null != cResult)
			{
				cResult.CloseJunkBank();
			}
		}
	}
	// くじ箱位置取得
	public static Transform GetBattleResultJunkBankPointTrans()
	{
		if (ScrapRushManager.IsRushMode())
		{
			UIBattleResultRush cResult = UIScreenManager.GetPartsUI<UIBattleResultRush>(UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH);

			if (null != cResult)
			{
				return cResult.GetJunkBankPointTrans();
			}
		}
		else
		{
			UIBattleResult cResult = UIScreenManager.GetPartsUI<UIBattleResult>(UI.EUI_PARTS_ID.eBATTLE_RESULT);

			if (null != cResult)
			{
				return cResult.GetJunkBankPointTrans();
			}
		}

		// Null when the current mode's result part is missing, so callers must null-check before
		// using the position.
		return null;
	}
	public static void PlayBattleResultBonusCutIn( )
	{
		// Only the normal result part is asked here; in rush mode the cut-in plays only if the
		// normal part also happens to be instanced.
		UIBattleResult cResult = UIScreenManager.GetPartsUI<UIBattleResult>(UI.EUI_PARTS_ID.eBATTLE_RESULT);

		if (null != cResult)
		{
			cResult.PlayBonusCutin();
		}
	}

	// バトルアイテムショップ.
	/// <summary>
	/// ショップバトルアイテムを購入
	/// </summary>
	public static void ShowShopBuyItem(ItemShop cShop, Item.EITEM_ID eItem, int nPoint)
	{
		UIBattleItemShop cResult = UIScreenManager.GetPartsUI<UIBattleItemShop>(UI.EUI_PARTS_ID.eBATTLE_ITEM_SHOP);

		// A missing shop part makes both ShowShopBuyItem and HideShopBuyItem silent no-ops.
		if (null == cResult)
		{
			return;
		}

		cResult.ShowShopBuyItem( cShop, eItem, nPoint );
	}
	/// <summary>
	/// ショップバトルアイテム 見えなくする
	/// </summary>
	public static void HideShopBuyItem(ItemShop cShop)
	{
		UIBattleItemShop cResult = UIScreenManager.GetPartsUI<UIBattleItemShop>(UI.EUI_PARTS_ID.eBATTLE_ITEM_SHOP);

		if (null == cResult)
		{
			return;
		}

		cResult.HideShopBuyItem(cShop);
	}

	/// <summary> キャラクター経験値/進化 : キャラクター進化開始 </summary>
	public static void StartCharaEvolution(Character cChara)
	{
		// Evolution staging is skipped entirely in rush mode, before the part is even looked up;
		// ClearCharaEvolution has no such check and clears in either mode.
		if (ScrapRushManager.IsRushMode())
		{
			return;
		}

		UIBattleEvolution components = UIScreenManager.GetPartsUI<UIBattleEvolution>(UI.EUI_PARTS_ID.eBATTLE_CHARA_EVOLUTION);

		if (null != components)
		{
			components.StartCharaEvolution(cChara);
		}
	}
	/// <summary> キャラクター経験値/進化 : 演出設定を初期化 </summary>
	public static void ClearCharaEvolution()
	{
		UIBattleEvolution components = UIScreenManager.GetPartsUI<UIBattleEvolution>(UI.EUI_PARTS_ID.eBATTLE_CHARA_EVOLUTION);

		if (null != components)
		{
			components.ClearEvolution();
		}
	}
	// 激アツ.
	/// <summary> 激アツを表示する </summary>
	public static void OpenFantastic(Character cChara, ref List<Character> lstDestroyCharas)
	{
		// Like StartCharaEvolution, this display is suppressed in rush mode; IsOpenFantastic has
		// no mode check.
		if (ScrapRushManager.IsRushMode())
		{
			return;
		}

		UIBattleFantastic cResult = UIScreenManager.GetPartsUI<UIBattleFantastic>(UI.EUI_PARTS_ID.eBATTLE_FANTASTIC);

		if (null != cResult)
		{
			// The destroyed-character list is passed by ref straight through, so the part works on
			// the caller's own list variable.
			cResult.OpenFantastic(cChara, ref lstDestroyCharas);
		}
	}
	/// <summary> 激アツを表示しているかを確認 </summary>
	public static bool IsOpenFantastic(Character cChara)
	{
		UIBattleFantastic cResult = UIScreenManager.GetPartsUI<UIBattleFantastic>(UI.EUI_PARTS_ID.eBATTLE_FANTASTIC);

		if (null != cResult)
		{
			return cResult.IsOpenFantastic(cChara);
		}

		// A missing part reports the display as not open.
		return false;
	}

	//撃墜鷲数表示
	public static void OpenRemainCharaLifeCount(Character cChara)
	{
		UIBattleRemainCharaLifeCount cResult = UIScreenManager.GetPartsUI<UIBattleRemainCharaLifeCount>(UI.EUI_PARTS_ID.eBATTLE_REMAIN_CHARA_LIFE_COUNT);

		if (null != cResult)
		{
			cResult.OpenRemainCharaLifeCount(cChara);
		}
	}
	public static bool IsOpeningRemainCharaLifeCount(Character cChara)
	{
		UIBattleRemainCharaLifeCount cResult = UIScreenManager.GetPartsUI<UIBattleRemainCharaLifeCount>(UI.EUI_PARTS_ID.eBATTLE_REMAIN_CHARA_LIFE_COUNT);

		if (null != cResult)
		{
			// Forwards the per-character open state; false when the part is missing.
			return cResult.IsOpening(cChara);
		}
		return false;
	}

	// 進化ノーティフィケーション.
	/// <summary>
	/// 進化ノーティフィケーションを表示する
	/// </summary>
	public static void OpenEvolutionPopup(Character cChara)
	{
		UIBattleEvolutionPopup cResult = UIScreenManager.GetPartsUI<UIBattleEvolutionPopup>(UI.EUI_PARTS_ID.eBATTLE_EVOLUTION_POPUP);

		if (null != cResult)
		{
			// cChara is dereferenced only when the popup part exists, and enemy characters never
			// get an evolution popup.
			if (!cChara.GetIsEnemy())
			{
				cResult.OpenEvolution(cChara);
			}
		}
	}
	/// <summary>
	/// 進化ノーティフィケーション表示中か確認
	/// </summary>
	public static bool IsOpenEvolutionPopup(Character cChara)
	{
		UIBattleEvolutionPopup cResult = UIScreenManager.GetPartsUI<UIBattleEvolutionPopup>(UI.EUI_PARTS_ID.eBATTLE_EVOLUTION_POPUP);

		if (null != cResult)
		{
			if (!cChara.GetIsEnemy())
			{
				// For an enemy this falls through to false, matching OpenEvolutionPopup, which
				// never opens one for enemies.
				return cResult.IsOpenEvolution(cChara);
			}
		}

		return false;
	}
	
	// キューブ設置不可表示.
	/// <summary>
	/// キューブ設置不可ノーティフィケーションを表示する
	/// </summary>
	public static void OpenNotCreateCubeNotify(Character cChara, UIBattleNotCreateCubeNotify.ENG_TYPE eType)
	{
		UIBattleNotCreateCubeNotify cResult = UIScreenManager.GetPartsUI<UIBattleNotCreateCubeNotify>(UI.EUI_PARTS_ID.eBATTLE_NOT_CREATE_CUBE);

		if (null != cResult)
		{
			// The not-create-cube notice follows the same rule as the evolution popup: it is shown
			// only for non-enemy characters.
			if (!cChara.GetIsEnemy())
			{
				cResult.OpenNotCreateCubeNotify(cChara, eType);
			}
		}
	}

	// リスポーン場所表示.
	public static void OpenRespawnIcon(Character cChara, ref FieldAddress cAddress)
	{
		// The field address goes by ref to OpenIcon; CloseRespawnIcon identifies the icon by
		// character alone.
		UIBattleRespawnCharaIcon cResult = UIScreenManager.GetPartsUI<UIBattleRespawnCharaIcon>(UI.EUI_PARTS_ID.eBATTLE_RESPORN_CHARA_ICON);

		if (null != cResult)
		{
			cResult.OpenIcon(cChara, ref cAddress);
		}
	}
	public static void CloseRespawnIcon(Character cChara)
	{
		UIBattleRespawnCharaIcon cResult = UIScreenManager.GetPartsUI<UIBattleRespawnCharaIcon>(UI.EUI_PARTS_ID.eBATTLE_RESPORN_CHARA_ICON);

		if (null != cResult)
		{
			cResult.CloseIcon(cChara);
		}
	}

	//ターン強調カットインの表示.
	public static void OpenKillCutIn(Character cPushChara, ref List<Character> lstKillPlayers) {

		UIBattleKillCutIn cResult = UIScreenManager.GetPartsUI<UIBattleKillCutIn>(UI.EUI_PARTS_ID.eBATTLE_KILL_CUTIN);

		if (null != cResult)
		{
            // The pushing character and the knocked-out list are forwarded as they are, with the
            // list passed by ref.
            cResult.OpenCutIn(cPushChara, ref lstKillPlayers);

		}
	}

	// チュートリアル用スタート演出テキスト 設定.
	public static void SetBattleTutorialStartCutText( string strText )
	{
		UIBattleTutorialStartCut cResult = UIScreenManager.GetPartsUI<UIBattleTutorialStartCut>(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_START_CUT);

		if (null != cResult)
		{
			cResult.SetText(strText);
		}
	}

	// チュートリアル用メッセージテキスト 設定.
	public static void SetBattleTutorialMessageText( string strText )
	{
		UIBattleTutorialMessage cResult = UIScreenManager.GetPartsUI<UIBattleTutorialMessage>(UI.EUI_PARTS_ID.eBATTLE_TUTORIAL_MESSAGE);

		if (null != cResult)
		{
			cResult.SetMessage(strText);
		}
	}

	//テリトリーのポイント送る
	public static void SendInitTerritoryPoint(int nPoint, int nIndex)
	{
		// This sets a point by slot index through SendPoint, while SendPointTeamScoreBoard starts
		// a count for a team through StartCount; both go to the same team score part.
		UIBattleTeamScoreBoard cResult = UIScreenManager.GetPartsUI<UIBattleTeamScoreBoard>(UI.EUI_PARTS_ID.eBATTLE_TEAM_SCORE);

		if (null != cResult)
		{
			cResult.SendPoint(nPoint, nIndex);
		}
	}

	public static void SendPointTeamScoreBoard( GameDefine.ETEAM_TYPE eTeamID, int nPoint)
	{
		UIBattleTeamScoreBoard cResult = UIScreenManager.GetPartsUI<UIBattleTeamScoreBoard>(UI.EUI_PARTS_ID.eBATTLE_TEAM_SCORE);

		if (null != cResult)
		{
			cResult.StartCount(eTeamID, nPoint);
		}
	}

	// ゲーム中のデバッグ用の項目(AI情報).
	/// <summary>
	/// 描画アップデートの調整設定
	/// </summary>
	public static void ViewAIInfo(bool bValue)
	{
		// Forwards bValue to the AI info debug panel's SetViewValue.
		Debug_AIInfoPrint cInfo = UIScreenManager.GetPartsUI<Debug_AIInfoPrint>(UI.EUI_PARTS_ID.eID_DEBUG_AI_INFO);

		if (null != cInfo)
		{
			cInfo.SetViewValue(bValue);
		}
	}
	
	// ボスAI情報表示
	public static void ViewBossAIinfo(bool bValue)
	{
		Debug_BossAIInfo cDebugBossAI = UIScreenManager.GetPartsUI<Debug_BossAIInfo>(UI.EUI_PARTS_ID.eDEBUG_BOSS_AI_INFO);

		if(null != cDebugBossAI )
		{
			cDebugBossAI.SetViewValue( bValue );
		}
	}


	/// <summary>
	/// AI追加ステータス描画切り替え
	/// </summary>
	public static void ViewAIDetailInfo(bool bValue)
	{
		Debug_AIDetail cInfoDetail = UIScreenManager.GetPartsUI<Debug_AIDetail>(UI.EUI_PARTS_ID.eID_DEBUG_AI_DETAIL);

		if (null != cInfoDetail)
		{
			cInfoDetail.SetViewValue(bValue);
		}
	}

	/// <summary>
	/// AIタイプ設定
	/// </summary>
	public static void SetEnemyType(EnemyManager.EEMENY_TYPE eType)
	{

		// The enemy type goes to two debug panels. Each is looked up and skipped on its own, so
		// one missing panel does not stop the other from updating.
		Debug_AIDetail cInfoDetail	= UIScreenManager.GetPartsUI<Debug_AIDetail>(UI.EUI_PARTS_ID.eID_DEBUG_AI_DETAIL);

		if (null != cInfoDetail)
		{
			cInfoDetail.SetEnemyType(eType);
		}

		Debug_AIInfoPrint	cInfo	= UIScreenManager.GetPartsUI<Debug_AIInfoPrint>(UI.EUI_PARTS_ID.eID_DEBUG_AI_INFO);

		if (null != cInfo)
		{
			cInfo.SetEnemyType(eType);
		}
	}

	/// <summary>
	/// AI追加ステータス情報を反映する
	/// </summary>
	public static void ApplyAIDetail(ref EnemyCharacter cChara, ref SelroZa.BehaviorAIInfoMstd cInfo, EnemyManager.EEMENY_TYPE eType)
	{
		Debug_AIDetail cInfoDetail = UIScreenManager.GetPartsUI<Debug_AIDetail>(UI.EUI_PARTS_ID.eID_DEBUG_AI_DETAIL);

		if (null != cInfoDetail)
		{
			// All three references are forwarded by ref, so ApplyText sees the caller's variables
			// directly.
			cInfoDetail.ApplyText(ref cChara, ref cInfo, eType);
		}
	}


	/// <summary>
	/// レフェリーセット
	/// </summary>
	public static void SetRefereeChara(RefereeCharacter cChara)
	{
		UIRefereeComment cRefereeComment = UIScreenManager.GetPartsUI<UIRefereeComment>(UI.EUI_PARTS_ID.eBATTLE_REFEREE_COMMENT);

		if (null != cRefereeComment)
		{
			// The referee character is handed to the comment part by ref.
			cRefereeComment.SetRefereeChara(ref cChara);
		}
	}

	/// <summary>
	/// レフェリーメッセージセット
	/// </summary>
	public static void SendRefereeMessage(string strMessage, int nNo)
	{
		UIRefereeComment cRefereeComment = UIScreenManager.GetPartsUI<UIRefereeComment>(UI.EUI_PARTS_ID.eBATTLE_REFEREE_COMMENT);

		if (null != cRefereeComment)
		{
			// nNo picks the speech side: 0 sets the right message and 1 the left; any other value
			// is silently ignored.
			switch (nNo)
			{
				case 0:
					cRefereeComment.SetRightMessage(strMessage);
					break;
				case 1:
					cRefereeComment.SetLeftMessage(strMessage);
					break;
			}
		}
	}

	/// <summary>
	/// レフェリーコメント初期化
	/// </summary>
	public static void ResetRefereeComment()
	{
		UIRefereeComment cRefereeComment = UIScreenManager.GetPartsUI<UIRefereeComment>(UI.EUI_PARTS_ID.eBATTLE_REFEREE_COMMENT);

		if (null != cRefereeComment)
		{
			cRefereeComment.Reset();
		}
	}

	/// <summary>
	/// 敵キャラ破壊数カウント表示
	/// </summary>
	public static void StartEnemyDestroyCombo(int nCombo)
	{
		UIBattleEnemyDestroyCombo cCombo = UIScreenManager.GetPartsUI<UIBattleEnemyDestroyCombo>(UI.EUI_PARTS_ID.eBATTLE_ENEMY_DESTROY_COMBO);

		if (null != cCombo)
		{
			// StartCombo takes the current count; pause and resume below act on the same combo
			// part without arguments.
			cCombo.StartCombo(nCombo);
		}
	}

	/// <summary>
	/// 敵キャラ破壊数カウント一時停止
	/// </summary>
	public static void PauseEnemyDestroyCombo( )
	{
		UIBattleEnemyDestroyCombo cCombo = UIScreenManager.GetPartsUI<UIBattleEnemyDestroyCombo>(UI.EUI_PARTS_ID.eBATTLE_ENEMY_DESTROY_COMBO);

		if (null != cCombo)
		{
			cCombo.PauseCombo();
		}
	}

	/// <summary>
	/// 敵キャラ破壊数カウント再開
	/// </summary>
	public static void ResumeEnemyDestroyCombo()
	{
		UIBattleEnemyDestroyCombo cCombo = UIScreenManager.GetPartsUI<UIBattleEnemyDestroyCombo>(UI.EUI_PARTS_ID.eBATTLE_ENEMY_DESTROY_COMBO);

		if (null != cCombo)
		{
			cCombo.ResumeCombo();
		}
	}

	///<summary>
	/// ラッシュモード用 キューブ通常設置時間設定 
	///</summary>
	public static void SetPlayerRushCreateBlockUseNormalTime(float fNormalTime)
	{
		UIBattlePlayerRushModeInfo partsUI = UIScreenManager.GetPartsUI<UIBattlePlayerRushModeInfo>(UI.EUI_PARTS_ID.eBATTLE_PLAYER_RUSH_MODE_INFO);
		if( null != partsUI )
		{
			// The rush info part takes the normal block-placement time as given; with no rush info
			// part both rush helpers do nothing.
			partsUI.SetCreateBlockUseTime(fNormalTime);			
		}
	}
	///<summary>
	/// ラッシュモード用 スコア加算 
	///</summary>
	public static void SetPlayerRushScorePoint(int nAddPoint, ref Vector3 vPos, EMOVE_DIRECTION eDir)
	{
		UIBattlePlayerRushModeInfo partsUI = UIScreenManager.GetPartsUI<UIBattlePlayerRushModeInfo>(UI.EUI_PARTS_ID.eBATTLE_PLAYER_RUSH_MODE_INFO);
		if( null != partsUI )
		{
			// The added points, the position by ref and the move direction are forwarded together
			// to SetPoint.
			partsUI.SetPoint(nAddPoint, ref vPos, eDir);
		}
	}

	///<summary>
	/// チーム戦	チームエンブレム 取得
	///</summary>
	public static Sprite GetTeamEmblemSprite( GameDefine.ETEAM_TYPE eTeam )
	{
		// Each of the four listed team values maps to its own icon id, with eMIN yielding the A
		// icon. Any other team value returns null, so callers must null-check the sprite.
		switch (eTeam)
		{
			case GameDefine.ETEAM_TYPE.eMIN:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_A);
			case GameDefine.ETEAM_TYPE.eTEAM_B:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_B);
			case GameDefine.ETEAM_TYPE.eTEAM_C:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_C);
			case GameDefine.ETEAM_TYPE.eTEAM_D:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_D);
		}
		return null;
	}

	///<summary>
	/// チーム戦	チームロゴ 取得
	///</summary>
	public static Sprite GetTeamLogoSprite(GameDefine.ETEAM_TYPE eTeam)
	{
		// Same four-way mapping as GetTeamEmblemSprite, onto the team logo icons; unlisted values
		// give null.
		switch( eTeam )
		{
			case GameDefine.ETEAM_TYPE.eMIN:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_LOGO_A);			
			case GameDefine.ETEAM_TYPE.eTEAM_B:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_LOGO_B);			
			case GameDefine.ETEAM_TYPE.eTEAM_C:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_LOGO_C);			
			case GameDefine.ETEAM_TYPE.eTEAM_D:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_LOGO_D);			
		}
		return null;
	}

	///<summary>
	/// チーム戦	チームロゴ(勝利版) 取得
	///</summary>
	public static Sprite GetTeamVictoryLogoSprite(GameDefine.ETEAM_TYPE eTeam)
	{
		// Same mapping onto the victory logo icons, again null for unlisted values.
		switch (eTeam)
		{
			case GameDefine.ETEAM_TYPE.eMIN:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_LOGO_VICTORY_A);
			case GameDefine.ETEAM_TYPE.eTEAM_B:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_LOGO_VICTORY_B);
			case GameDefine.ETEAM_TYPE.eTEAM_C:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_LOGO_VICTORY_C);
			case GameDefine.ETEAM_TYPE.eTEAM_D:
				return UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_TEAM_LOGO_VICTORY_D);
		}
		return null;
	}

	// ダイアログ系.
	/// <summary>
	/// ダイアログのオープン.
	/// </summary>
	public static void OpenDialog(EDIALOGTYPE eType, ref string strTitle, ref string strInfo, bool bFilter = false)
	{
		// The three OpenDialog overloads differ only in content: title and body text, title and
		// icon, or title, text and icon. bFilter is forwarded unchanged and defaults to false.
		UIDialog cDialog = UIScreenManager.GetPartsUI<UIDialog>(UI.EUI_PARTS_ID.eID_DIALOG);

		if (null != cDialog)
		{
			cDialog.OpenDialog(eType, ref strTitle, ref strInfo, bFilter);
		}
	}

	/// <summary>
	/// ダイアログのオープン.
	/// </summary>
	public static void OpenDialog(EDIALOGTYPE eType, ref string strTitle, UI.EICON_ID eIconID, bool bFilter = false)
	{
		UIDialog cDialog = UIScreenManager.GetPartsUI<UIDialog>(UI.EUI_PARTS_ID.eID_DIALOG);

		if (null != cDialog)
		{
			cDialog.OpenDialog(eType, ref strTitle, eIconID, bFilter);
		}
	}

	/// <summary>
	/// ダイアログのオープン.
	/// </summary>
	public static void OpenDialog(EDIALOGTYPE eType, ref string strTitle, ref string strText, UI.EICON_ID eIconID, bool bFilter = false)
	{
		UIDialog cDialog = UIScreenManager.GetPartsUI<UIDialog>(UI.EUI_PARTS_ID.eID_DIALOG);

		if (null != cDialog)
		{
			cDialog.OpenDialog(eType, ref strTitle, ref strText, eIconID, bFilter);
		}
	}

	/// <summary>
	/// ダイアログのクローズ.
	/// </summary>
	public static void CloseDialog()
	{
		UIDialog cDialog = UIScreenManager.GetPartsUI<UIDialog>(UI.EUI_PARTS_ID.eID_DIALOG);

		if (null != cDialog)
		{
			cDialog.StartCloseUI();
		}
	}

	/// <summary>
	/// ダイアログ決定系ボタンのサウンドID設定.
	/// </summary>
	public static void DecideIDSet( SoundLabel.ESEID eID )
	{
		// Sound ids are forwarded as they are; with no dialog part instanced they are lost, since
		// this class keeps no copy for a later dialog.
		UIDialog cDialog = UIScreenManager.GetPartsUI<UIDialog>(UI.EUI_PARTS_ID.eID_DIALOG);

		if (null != cDialog)
		{
			cDialog.SetDecideID(eID);
		}
	}

	/// <summary>
	/// ダイアログキャンセル系ボタンのサウンドID設定.
	/// </summary>
	public static void ChancelIDSet(SoundLabel.ESEID eID)
	{
		UIDialog cDialog = UIScreenManager.GetPartsUI<UIDialog>(UI.EUI_PARTS_ID.eID_DIALOG);

		if (null != cDialog)
		{
			cDialog.SetCancelID(eID);
		}
	}

	public static void SetDialogTextAnchor(EDIALOG_ANCHOR_TYPE eType)
	{
		UIDialog cDialog = UIScreenManager.GetPartsUI<UIDialog>(UI.EUI_PARTS_ID.eID_DIALOG);

		if (null != cDialog)
		{
			cDialog.SetTextAnchor(eType);
		}
	}

	/// <summary>
	/// ダイアログで押したボタンがなんだったか取得１回とるとリセットするよ！
	/// </summary>
	/// <returns></returns>
	public static EDIALOGPUSHTYPE	GetPushDialogType()
	{
		UIDialog cDialog = UIScreenManager.GetPartsUI<UIDialog>(UI.EUI_PARTS_ID.eID_DIALOG);

		if (null != cDialog)
		{
			return cDialog.GetPushType();
		}

		// ePUSH_ERROR, rather than any button value, marks that no dialog part exists.
		return EDIALOGPUSHTYPE.ePUSH_ERROR;
	}

	/// <summary>
	/// 選択ダイアログ時のボタンのテキスト設定
	/// </summary>
	public static void	SetDialogButtonText( EDIALOGTYPE eDialogType, params string[] aParams )
	{
		UIDialog cDialog = UIScreenManager.GetPartsUI<UIDialog>(UI.EUI_PARTS_ID.eID_DIALOG);

		if (null != cDialog)
		{
			// Texts pass through in the order given; a call with no texts passes an empty array.
			cDialog.ButtonTextSetting(eDialogType, aParams);
		}
	}
	
	// ロード.
	/// <summary>
	/// ロード開始.
	/// </summary>
	public static void UILoadingIconStart(bool bBattleTips)
	{
		// The loading icon and the loading window below are separate parts under different ids;
		// the icon only takes the battle-tips flag on start.
		UILoadingScreen cLoading = UIScreenManager.GetPartsUI<UILoadingScreen>(UI.EUI_PARTS_ID.eID_LOADING_ICON);

		if (null != cLoading)
		{
			cLoading.StartLoading(bBattleTips);
		}
	}

	/// <summary>
	/// ロード終了.
	/// </summary>
	public static void UILoadingIconFinish()
	{
		UILoadingScreen cLoading = UIScreenManager.GetPartsUI<UILoadingScreen>(UI.EUI_PARTS_ID.eID_LOADING_ICON);

		if (null != cLoading)
		{
			cLoading.FinishLoading();
		}
	}

	// ロード ウェイト間があるときなど.
	/// <summary>
	/// ロード開始. ユニークキー保持と同期を考慮
	/// </summary>
	public static void UILoadingWindow_Start()
	{
		UILoadingWindow cLoading = UIScreenManager.GetPartsUI<UILoadingWindow>(UI.EUI_PARTS_ID.eID_LOADING);

		if (null != cLoading)
		{
			// The loading window has start and finish steps, and each step has a matching poll for
			// the end of its animation.
			cLoading.StartLoading();
		}
	}

	/// <summary>
	/// ロード開始アニメ終了 ユニークキー保持と同期を考慮
	/// </summary>
	public static bool UILoadingWindow_IsStartAnimeEnd()
	{
		UILoadingWindow cLoading = UIScreenManager.GetPartsUI<UILoadingWindow>(UI.EUI_PARTS_ID.eID_LOADING);

		if (null != cLoading)
		{
			return cLoading.IsLoadingStartAnimeEnd();
		}

		// Both animation-end polls return false when the window is missing, while IsFadeStop and
		// IsMissionStoryEnd return true in that case. A loop waiting on these polls therefore
		// needs the window instanced to finish.
		return false;
	}

	/// <summary>
	/// ロード終了. ユニークキー保持と同期を考慮
	/// </summary>
	public static void UILoadingWindow_Finish()
	{
		UILoadingWindow cLoading = UIScreenManager.GetPartsUI<UILoadingWindow>(UI.EUI_PARTS_ID.eID_LOADING);

		if (null != cLoading)
		{
			cLoading.LoadingFinish();
		}
	}

	/// <summary>
	/// ロード終了アニメ終了 ユニークキー保持と同期を考慮
	/// </summary>
	public static bool UILoadingWindow_IsFinishAnimeEnd()
	{
		UILoadingWindow cLoading = UIScreenManager.GetPartsUI<UILoadingWindow>(UI.EUI_PARTS_ID.eID_LOADING);

		if (null != cLoading)
		{
			return cLoading.IsLoadingFinishAnimeEnd();
		}

		return false;
	}

	/// <summary>
	/// ロード情報セット. ユニークキー保持と同期を考慮
	/// </summary>
	public static void UILoadingWindow_SetInfo(string strText, float fRate)
	{
		UILoadingWindow cLoading = UIScreenManager.GetPartsUI<UILoadingWindow>(UI.EUI_PARTS_ID.eID_LOADING);

		if (null != cLoading)
		{
			// fRate is forwarded unchecked; no clamping happens here.
			cLoading.SetLoadingInfo(strText, fRate);
		}
	}

	// 通信開始表示
	/// <summary>
	/// 開始
	/// </summary>
	public static void UINetworkConnectionStart()
	{
		UINetworkConnection cConnection = UIScreenManager.GetPartsUI<UINetworkConnection>(UI.EUI_PARTS_ID.eID_NETWORK_CONNECTION);

		if (null != cConnection)
		{
			cConnection.StartConnection();
		}
	}
	/// <summary>
	/// 終了
	/// </summary>
	public static void UINetworkConnectionFinish()
	{
		UINetworkConnection cConnection = UIScreenManager.GetPartsUI<UINetworkConnection>(UI.EUI_PARTS_ID.eID_NETWORK_CONNECTION);

		if (null != cConnection)
		{
			cConnection.FinishConnection();
		}
	}

	// フェード系.
	/// <summary>
	/// 画面フラッシュ.
	/// </summary>
	public static void StartFlash(ref Color color, bool bOverlay = false)
	{
		// Flash and both fades share the one screen filter part and take the color by ref;
		// bOverlay defaults to false.
		UIScreenFilter cFilter = UIScreenManager.GetPartsUI<UIScreenFilter>(UI.EUI_PARTS_ID.eID_SCREENFILTER);

		if (null != cFilter)
		{
			cFilter.StartFlash(ref color, bOverlay);
		}
	}
	
	/// <summary>
	/// 画面変化用画面キャプチャフェードイン開始
	/// </summary>
	public static void ScreenChangeCaptureStart()
	{
		// The capture filter is a separate part from the screen filter. ScreenChangeCaptureStart
		// begins its fade-in, ScreenChangeCaptureEnd starts its fade-out with nAnimeID defaulting
		// to 0, and IsScreenChangeCapture_AnimeEnd polls whether it has stopped.
		UIScreenCaptureFilter cFilter = UIScreenManager.GetPartsUI<UIScreenCaptureFilter>(UI.EUI_PARTS_ID.eID_SCREENCAPTRUEFILTER);

		if (null != cFilter)
		{
			cFilter.StartFadeIn();
		}
	}

	/// <summary>
	/// 画面変化用画面キャプチャフェード終了
	/// </summary>
	public static void ScreenChangeCaptureEnd(int nAnimeID = 0)
	{
		UIScreenCaptureFilter cFilter = UIScreenManager.GetPartsUI<UIScreenCaptureFilter>(UI.EUI_PARTS_ID.eID_SCREENCAPTRUEFILTER);

		if (null != cFilter)
		{
			cFilter.StartFadeOut(nAnimeID);
		}
	}
	/// <summary>
	/// 画面変化用 キャプチャ画面が消え終わったか
	/// </summary>
	public static bool IsScreenChangeCapture_AnimeEnd()
	{
		UIScreenCaptureFilter cFilter = UIScreenManager.GetPartsUI<UIScreenCaptureFilter>(UI.EUI_PARTS_ID.eID_SCREENCAPTRUEFILTER);

		if (null != cFilter)
		{
			return cFilter.IsFadeStop();
		}

		// Unlike IsFadeStop below, a missing capture filter reports false, not true.
		return false;
	}

	/// <summary>
	/// フェード開始（明->暗）.
	/// </summary>
	public static void StartFadeOut(ref Color color, bool bOverlay = false)
	{
		UIScreenFilter cFilter = UIScreenManager.GetPartsUI<UIScreenFilter>(UI.EUI_PARTS_ID.eID_SCREENFILTER);

		if (null != cFilter)
		{
			cFilter.StartFadeOut(ref color, bOverlay);
		}
	}

	/// <summary>
	/// フェード開始（暗->明）.
	/// </summary>
	public static void StartFadeIn(ref Color color, bool bOverlay = false)
	{
		UIScreenFilter cFilter = UIScreenManager.GetPartsUI<UIScreenFilter>(UI.EUI_PARTS_ID.eID_SCREENFILTER);

		if (null != cFilter)
		{
			cFilter.StartFadeIn(ref color, bOverlay);
		}
	}

	/// <summary>
	/// フェードアウト（消える側）のアニメ再生中かどうか.
	/// </summary>
	public static bool IsFadeOutPlayAnim()
	{
		UIScreenFilter cFilter = UIScreenManager.GetPartsUI<UIScreenFilter>(UI.EUI_PARTS_ID.eID_SCREENFILTER);

		if (null != cFilter)
		{
			return cFilter.IsFadeOutPlayAnim();
		}

		return false;
	}

	/// <summary>
	/// フェード停止中かどうか.
	/// </summary>
	public static bool IsFadeStop()
	{
		UIScreenFilter cFilter = UIScreenManager.GetPartsUI<UIScreenFilter>(UI.EUI_PARTS_ID.eID_SCREENFILTER);

		if (null != cFilter)
		{
			return cFilter.IsFadeStop();
		}

		// A missing screen filter counts as stopped, so a wait-until-stopped loop ends. Both
		// play-anim checks return false in that case, consistent with nothing playing.
		return true;
	}

	/// <summary>
	/// フェードイン（現れる場）のアニメ再生中かどうか.
	/// </summary>
	public static bool IsFadeInPlayAnim()
	{
		UIScreenFilter cFilter = UIScreenManager.GetPartsUI<UIScreenFilter>(UI.EUI_PARTS_ID.eID_SCREENFILTER);

		if (null != cFilter)
		{
			return cFilter.IsFadeInPlayAnim();
		}

		return false;
	}

	/// <summary>
	/// フィルタ親設定すべて解除		粉雪ガジェットが出したエフェクトも消えちゃうから注意
	/// </summary>
	public static void AllDetachFilterParent()
	{
		UIScreenFilter cFilter = UIScreenManager.GetPartsUI<UIScreenFilter>(UI.EUI_PARTS_ID.eID_SCREENFILTER);

		if (null != cFilter)
		{
			// Detaches every filter parent at once; DetachFilterParent below removes only the one
			// whose handle is given.
			cFilter.AllDetachFilterParent();
		}
	}
	/// <summary>
	/// フィルタ親設定解除	粉雪ガジェットが出したエフェクトも消えちゃうから注意
	/// </summary>
	public static void DetachFilterParent(ref int nHandle)
	{
		UIScreenFilter cFilter = UIScreenManager.GetPartsUI<UIScreenFilter>(UI.EUI_PARTS_ID.eID_SCREENFILTER);

		if (null != cFilter)
		{
			cFilter.DetachFilterParent(ref nHandle);
		}
	}
	/// <summary>
	/// フィルタ親設定
	/// </summary>
	public static int AttachFilterParent(Transform cParent, bool bAlpha = false)
	{
		UIScreenFilter cFilter = UIScreenManager.GetPartsUI<UIScreenFilter>(UI.EUI_PARTS_ID.eID_SCREENFILTER);

		if (null != cFilter)
		{
			// The returned handle is what DetachFilterParent later takes back by ref; -1 means no
			// screen filter existed to attach to.
			return cFilter.AttachFilterParent(cParent, bAlpha);
		}
						
		return -1;
	}
	
	// システム系 -------------------------.
	/// <summary>
	/// コントローラから操作している場合があるため現在選択されているゲームオブジェクトは取得し、処理してしまう
	/// </summary>
	public static GameObject GetSelectedGameObject()
	{
		// EventSystem.current is null when the scene has no event system. The UnityEngine.Object
		// null check below also treats a destroyed selected object as null, so that case returns
		// null as well.
		EventSystem cEvent = EventSystem.current;

		if (cEvent != null)
		{
			GameObject cGameObject = cEvent.currentSelectedGameObject;

			if (cGameObject != null)
			{
				return cGameObject;
			}
		}
		return null;
	}

	// ストーリー表示
	public static void PlayStartMissionStory()
	{
		UIPictureStoryShow			cShow	= UIScreenManager.GetPartsUI<UIPictureStoryShow>(UI.EUI_PARTS_ID.ePICTURE_STORY_SHOW);

		if(null != cShow)
		{
			cShow.PlayStartMissionStory();
		}
	}

	public static void PlayClearMissionStory()
	{
		UIPictureStoryShow			cShow	= UIScreenManager.GetPartsUI<UIPictureStoryShow>(UI.EUI_PARTS_ID.ePICTURE_STORY_SHOW);

		if(null != cShow)
		{
			cShow.PlayClearMissionStory();
		}
	}

	public static bool IsMissionStoryEnd()
	{
		UIPictureStoryShow			cShow	= UIScreenManager.GetPartsUI<UIPictureStoryShow>(UI.EUI_PARTS_ID.ePICTURE_STORY_SHOW);

		if(null != cShow)
		{
			return cShow.IsStoryEnd();
		}

		// A missing story part counts as ended, so waits on the story do not block.
		return true;
	}

	// パーツ系.
	/// <summary>
	/// 子供のボタンは使用許可
	/// </summary>
	public static	void	SetButtonProcessEnable(UI.EUI_PARTS_ID eType, bool bEnable)
	{
		// These overloads use the untyped part lookup, so they work for any part id. They act on
		// all child buttons, on a named button under a given parent, or on a named button.
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			cParts.SetButtonProcessEnable(bEnable);
		}
	}
	/// <summary>
	/// 指定した子供のボタンは使用許可
	/// </summary>
	public static	void	SetButtonProcessEnable(UI.EUI_PARTS_ID eType, Transform cParent, string strButtonName, bool bEnable)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			cParts.SetButtonProcessEnable(cParent, strButtonName, bEnable);
		}
	}
	/// <summary>
	/// 指定した子供のボタンは使用許可
	/// </summary>
	public static void SetButtonProcessEnable(UI.EUI_PARTS_ID eType, string strButtonName, bool bEnable)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			cParts.SetButtonProcessEnable(strButtonName, bEnable);
		}
	}
	/// <summary>
	/// 全部のパーツを描画
	/// </summary>
	public static	void	SetAllDraw(bool bDraw)
	{
		// Visits every id value from eID_NULL up to 60 by casting and incrementing the enum. Ids
		// whose part is not instanced are skipped, and ids valued 61 or more are never touched.
		for (UI.EUI_PARTS_ID cID = UI.EUI_PARTS_ID.eID_NULL; (int)cID < 61; ++cID)
		{
			UIPartsBase cParts = UIScreenManager.GetPartsUI(cID);

			if (null != cParts)
			{
				if (bDraw == true)
				{
					cParts.ShowPerts();
				}
				else
				{
					cParts.HidePerts();
				}
			}
		}
	}
	/// <summary>
	/// 現在アクティブだったらtrue（遷移中もTrue）
	/// </summary>
	public static bool IsActive(UI.EUI_PARTS_ID eType)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			return cParts.IsActive();
		}

		return false;
	}
	/// <summary> 指定されたENUM の UIが開いてるか：OPEN→CLOSE中はfalse </summary>
	public static bool IsOpend(UI.EUI_PARTS_ID eType)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			// Any state other than eUPDATE reports false.
			return cParts.GetBaseState() == UIPartsBase.ESEQ_STATE.eUPDATE;
		}

		return false;
	}
	/// <summary> 指定されたENUM の UIが閉じてるか？：CLOSE中もTrue </summary>
	public static bool IsClosed(UI.EUI_PARTS_ID eType)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			// An inactive part counts as closed before its state is read; an active one is closed
			// only in state eNONE.
			if (!cParts.IsActive())
			{
				return true;
			}
			return cParts.GetBaseState() == UIPartsBase.ESEQ_STATE.eNONE;
		}

		// A part that is not instanced is reported neither open nor closed, since IsOpend and
		// IsClosed both return false; IsInstance tells that case apart.
		return false;
	}
	/// <summary> 指定されたENUMの UIがインスタンスされているか </summary>
	public static bool IsInstance(UI.EUI_PARTS_ID eType)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);
		return (cParts != null);
	}
	/// <summary>
	/// UIが現在通信中かどうか
	/// </summary>
	public static	bool	IsConnection(UI.EUI_PARTS_ID eType)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			// True only while the part's base state is eCONNECTION; a missing part gives false.
			return cParts.GetBaseState() == UIPartsBase.ESEQ_STATE.eCONNECTION;
		}

		return false;
	}

	/// <summary>
	/// 非表示にする.
	/// </summary>
	public static void Hide(UI.EUI_PARTS_ID eType)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			// Hide and Show toggle drawing through HidePerts and ShowPerts, while Open and Close
			// run the part's StartOpenUI and StartCloseUI sequences; a missing id is ignored.
			cParts.HidePerts();
		}
		else
		{
		}
	}

	/// <summary>
	/// 表示する.
	/// </summary>
	public static void Show(UI.EUI_PARTS_ID eType)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			cParts.ShowPerts();
		}
		else
		{
		}
	}

	/// <summary>
	/// Openポジションから始める
	/// </summary>
	public static void Open( UI.EUI_PARTS_ID eType )
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI( eType );

		if( null != cParts)
		{
			cParts.StartOpenUI();
		}
		else
		{
		}
	}
	/// <summary>
	/// UI閉じる
	/// </summary>
	public static void Close( UI.EUI_PARTS_ID eType )
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI( eType );

		if( null != cParts)
		{
			cParts.StartCloseUI();
		}
		else
		{
		}
	}
	/// <summary>
	/// 描画Flag演算
	/// </summary>
	public static	void	SetActive(UI.EUI_PARTS_ID eType, bool bDraw)
	{
		UIPartsBase cParts = UIScreenManager.GetPartsUI(eType);

		if (null != cParts)
		{
			// Forwards the flag to the part's own SetActive.
			cParts.SetActive(bDraw);
		}
	}
	
	/// <summary>
	/// コンポーネント取得.
	/// </summary>
	/// <param name="cTrans">指定がない際、渡されたコンポーネントからの取得.</param>
	/// <param name="strName">指定した際、ルートからの検索追加.</param>
	public static Type GetComponent<Type>(Transform cTrans = null, string strName = null) where Type : Component
	{
		Type cComponent = null;

		if( null != cTrans )
		{
			// Without a name the component is read from cTrans itself. With a name, Transform.Find
			// searches cTrans's children, and a path containing '/' can reach deeper descendants.
			// A missing child or component yields null.
			if (string.IsNullOrEmpty(strName))
			{
				cComponent = cTrans.GetComponent<Type>();
			}
			else
			{
				Transform cFinder = cTrans.Find(strName);

				if (null != cFinder)
				{
					cComponent = cFinder.GetComponent<Type>();
				}
			}
		}
		else
		{
			cComponent = cTrans.GetComponent<Type>();
		}

		if (null == cComponent)
		{
		}

		return cComponent;
	}

	/// <summary> セーフエリア値取得 </summary>
	public static Rect GetSafeArea()
	{
		// Returns the same fixed rectangle on every call; it does not query the device.
		return new Rect(132, 63, 2172, 1062);
	}

	///<summary>
	/// int型のお金『 , 』変換処理
	///</summary>
	public static string ConvertMoneyFormat( int nMoney )
	{

		string strRet = nMoney.ToString();

		int nLength = strRet.Length;

		//桁数を3で割ってその数'-1'回分','を挿入する
		for (int i = 1; i <= (nLength / 3); i++)
		{
			// Positions count from the right, and inserting at nLength - 3*i shifts only
			// characters after that point, so the next, smaller index stays valid. Example 1234567
			// (length 7, i runs 1..2): insert at 4 gives "1234,567", then at 1 gives "1,234,567".
			// For 123456, i=2 gives nTmp 0 and the loop breaks, so no leading comma is added.
			int nTmp = (nLength - 3 * i);

			//全て挿入したらbreak
			if (nTmp <= 0)
			{
				break;
			}
			strRet = strRet.Insert(nTmp, ",");
		}


		return strRet;
	}


	public static bool	CheckStringOverText( Text cText )
	{
		// sizeDelta.x equals the rect width only when the horizontal anchors coincide.
		// preferredWidth is the width the current text wants with its present settings, so true
		// means the text is wider than the rect.
		float fRectSizeX = cText.rectTransform.sizeDelta.x;
		float fLineSizeX = cText.preferredWidth;

		return (fRectSizeX < fLineSizeX);
	}
	/// <summary>
	/// Shared by every GetStrValueInt call and cleared at the start of each, so no content carries
	/// over between calls.
	/// </summary>
	private static StringBuilder	m_cStringBuilder = new StringBuilder(1024);
	/// <summary>
	/// 数値取得
	/// </summary>
	public static	int	GetStrValueInt( ref string strConvert, ref string strVal )
	{
		m_cStringBuilder.Remove(0, m_cStringBuilder.Length );
		// AppendLine adds a trailing newline, which does not stop the parse because int.TryParse's
		// default style accepts trailing white space.
		m_cStringBuilder.AppendLine(strVal);

		int n = 0;
		// Every occurrence of strConvert is removed, not just a leading one. Example: strVal
		// "HP=120" with strConvert "HP=" leaves "120" plus the newline, which parses to 120;
		// anything still not an integer gives 0.
		m_cStringBuilder.Replace(strConvert, string.Empty);

		int.TryParse(m_cStringBuilder.ToString(), out n);

		return n;
	}
	/// <summary>
	/// 数値取得
	/// </summary>
	public static	float	GetStrValueFloat( ref string strVal )
	{

		float f = 0;

		int n = strVal.IndexOf('=');
		// n becomes the count of characters after the first '=', so Substring takes just that
		// tail. Example "speed=1.5": IndexOf gives 5, the length is 9, n = 3, and Substring(6) is
		// "1.5". With no '=', IndexOf is -1, n equals the length and the whole string is parsed.
		n = strVal.Length - 1 - n;

		// float.TryParse parses with the current culture's number format here; failure leaves 0.
		float.TryParse( strVal.Substring( strVal.Length - n ), out f );

		return f;
	}
	/// <summary>
	/// 文字列取得
	/// </summary>
	public static string GetStrValueString(ref string strVal)
	{
		int n = strVal.IndexOf('=');
		n = strVal.Length - 1 - n;

		// Same tail rule as GetStrValueFloat: the text after the first '=', an empty string when
		// '=' is the last character, or the whole string when there is no '='.
		return strVal.Substring( strVal.Length - n );
	}

	/// <summary>
	///  クリップボードにスコアやレア度等を格納
	/// </summary>
	public static void SetClipBoardString(ref string strValue)
	{
		string strNewValue = strValue;

		// Writes to the system clipboard through GUIUtility.systemCopyBuffer; strValue is taken by
		// ref but not changed.
		GUIUtility.systemCopyBuffer = strNewValue;
	}

	/// <summary>
	/// ローカル座標に入れたタッチの位置を取る
	/// </summary>
	public static Vector2 GetTouchPointInWorld(RectTransform cTrans, ref Vector2 vWorldPos)
	{
		Vector2 vLocalPos = Vector2.zero;

		//　ワールド座標 to ローカル座標 タッチした場所をローカル座標に変換
		RectTransformUtility.ScreenPointToLocalPointInRectangle(cTrans, new Vector2(vWorldPos.x, vWorldPos.y), null, out vLocalPos);

		return vLocalPos;
	}

	/// <summary>
	/// スクリーンスペースオーバーレイ時版位置取得
	/// </summary>
	public static Vector2 ToScreenPositionCaseScreenSpaceOverlay(ref Vector3 vPosition, Camera cCamera)
	{
		// Returns screen pixels from the given camera's projection; this overload does no
		// conversion into a RectTransform.
		return RectTransformUtility.WorldToScreenPoint(cCamera, vPosition);
	}
	/// <summary>
	/// スクリーンスペースカメラ時版位置取得
	/// </summary>
	public static Vector2 ToScreenPositionCaseScreenSpaceCamera(ref Vector3 vPosition, RectTransform cRectTrans)
	{
		// Both shorter overloads fall back to Camera.main: this one for both the UI and world
		// cameras, the next for the world camera only.
		return ToScreenPositionCaseScreenSpaceCamera(ref vPosition, cRectTrans, Camera.main);
	}

	/// <summary>
	/// スクリーンスペースカメラ時版位置取得
	/// </summary>
	public static Vector2 ToScreenPositionCaseScreenSpaceCamera(ref Vector3 vPosition, RectTransform cRectTrans, Camera cUICamera)
	{
		return ToScreenPositionCaseScreenSpaceCamera(ref vPosition, cRectTrans, cUICamera, Camera.main);
	}

	/// <summary>
	/// スクリーンスペースカメラ時版位置取得
	/// </summary>
	public static Vector2 ToScreenPositionCaseScreenSpaceCamera(ref Vector3 vPosition, RectTransform cRectTrans, Camera cUICamera, Camera cWorldCamera)
	{
		// Works in two steps: it projects the world point to screen pixels with the world camera,
		// then maps those pixels into cRectTrans's local space with the UI camera.
		Vector2	vScreenPosition	= RectTransformUtility.WorldToScreenPoint(cWorldCamera, vPosition);
		Vector2	vLocalPoint		= Vector2.zero;

		RectTransformUtility.ScreenPointToLocalPointInRectangle(cRectTrans, vScreenPosition, cUICamera, out vLocalPoint);

		return vLocalPoint;
	}

	//==============================================================================================================================
	// 左右で色を白黒に切り替え可能なボタンオブジェクト.

	/// <summary>
	/// ボタンセレクトデータ取得
	/// </summary>
	public static UISelectButtonData GetSelectButtonData(Transform cParent, string strButtonName, bool bShowArrow = true, params string[] aDisplayNames)
	{
		UISelectButtonData cData		= new UISelectButtonData();
		// The named button must exist under cParent, because its transform is used at once to find
		// the "Image_Left", "Image_Right" and "Text" children. The arrow images start enabled or
		// hidden according to bShowArrow.
		cData.m_cButton					= UIUtility.GetComponent<Button>(cParent, strButtonName);	
		cData.m_cLeftImage				= UIUtility.GetComponent<Image>( cData.m_cButton.transform, "Image_Left" );
		cData.m_cRightImage				= UIUtility.GetComponent<Image>( cData.m_cButton.transform, "Image_Right" );
		cData.m_cValueText				= UIUtility.GetComponent<Text>( cData.m_cButton.transform, "Text" );	
		cData.m_cAnimation				= cData.m_cButton.GetComponent<Animation>();
		cData.m_aDisplayNames			= aDisplayNames;
		cData.m_cLeftImage.enabled		= bShowArrow;
		cData.m_cRightImage.enabled		= bShowArrow;

		// With display names, the first update runs immediately, so it shows a name and may
		// already step the index if left or right input is active at that moment.
		if (cData.m_aDisplayNames.Length > 0)
		{
			UIUtility.UpdateButtonSelectData(cData);
		}

		return cData;
	}
	/// <summary>
	/// 表示名設定
	/// </summary>
	public static void SetButtonSelectDisplayNames(UISelectButtonData cData, params string[] aDisplayNames)
	{
		cData.m_aDisplayNames = aDisplayNames;
		// Replacing the names runs an update at once, which re-applies the stored index and wraps
		// it if it falls outside the new array.
		UIUtility.UpdateButtonSelectData(cData);
	}

	/// <summary>
	/// ボタンセレクトデータ初期化
	/// </summary>
	public static void InitButtonSelectData(UISelectButtonData cData, int nDisplayIndex, bool bActive = false)
	{
		// nDisplayIndex must be a valid index into m_aDisplayNames; the arrows stay hidden unless
		// bActive is true.
		string strData				= cData.m_aDisplayNames[nDisplayIndex];
		cData.m_cValueText.text		= strData;
		cData.m_nSelectedIndex		= nDisplayIndex;
		cData.m_cLeftImage.enabled	= bActive;
		cData.m_cRightImage.enabled = bActive;
	}

	/// <summary>
	/// ボタンセレクトデータ更新
	/// </summary>
	public static int UpdateButtonSelectData(UISelectButtonData cData, int nSelectedInstanceID)
	{
		// Only the button whose GameObject instance id matches nSelectedInstanceID shows its
		// arrows and reads input; every other button keeps its index and hides its arrows.
		bool bSelected				= (nSelectedInstanceID == cData.m_cButton.gameObject.GetInstanceID());
		cData.m_cLeftImage.enabled	= bSelected;
		cData.m_cRightImage.enabled = bSelected;

		if (bSelected == true)
		{
			return UIUtility.UpdateButtonSelectData(cData);
		}

		return cData.m_nSelectedIndex;
	}

	/// <summary>
	/// ボタンセレクトデータ更新
	/// </summary>
	public static int UpdateButtonSelectData(UISelectButtonData cData)
	{
		if (cData.m_aDisplayNames.Length == 0)
		{
			// With no names nothing changes and 0 is returned.
			return 0;
		}

		int nSelect			= cData.m_nSelectedIndex;
		string strData		= string.Empty;

		// Left is checked first, so if both directions report at once the index moves left.
		if (ScrapDollInputManager.IsHorizontalLeft() == true)
		{
			--nSelect;
		}
		else if (ScrapDollInputManager.IsHorizontalRight() == true)
		{
			++nSelect;
		}

		// Wraps at both ends: with three names, index 0 plus left gives 2, and index 2 plus right
		// gives 0. Any stored index already outside the array is also snapped, to the last entry
		// if negative or to 0 if too large.
		if (nSelect < 0)
		{
			nSelect = (cData.m_aDisplayNames.Length - 1);
		}
		else if (nSelect >= cData.m_aDisplayNames.Length)
		{
			nSelect = 0;
		}

		strData						= cData.m_aDisplayNames[nSelect];
		cData.m_cValueText.text		= strData;
		cData.m_nSelectedIndex		= nSelect;

		return nSelect;
	}


} // UIUtility.
