/*
 * Static helpers that read and change player parameters during a battle and the player's save data
 * outside it, plus weighted random draws, the system language lookup and Unix time conversion.
 * In-battle counters live in the per-player records from GameParam.GetPlayerParam, while the saved
 * junk point total, unlock lists, play counts and high score live in the single record from
 * GameParam.GetSaveData. Junk point changes are clamped to the minimum or maximum configured for
 * USER_JUNK_POINT in ValueDefineManager. Unlock helpers look rows up in DatabaseManager tables and
 * return early, or return false, until the matching table is loaded. Only SaveBattleData and the
 * two user junk point writers call ScrapDollFileSystem.Save; the other writers change the
 * in-memory record only.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



//!	@brief	ゲームパラメータユーティリティ.
public static class GameParamUtil
{
	//!	@brief	リセット処理.
	public static void Reset()
	{
	
	}


	//!	@brief	初期化.
	public static void Init()
	{
    // Raising the flag is all Init does; GetInitFlag reports false until this or SetInitFlag(true)
    // runs.
    SetInitFlag(true);
	}


  //!	@brief	初期化済みフラグ
  public static bool GetInitFlag()
  {
    return s_bInitFlag;
  }


  public static void SetInitFlag(bool bFlag)
  {
    s_bInitFlag = bFlag;
  }


	//!	@brief	ユーザーデータの初期化確認.
	public static bool CheckInitUsrd()
	{
		return true;
	}


	//!	@brief	デフォルト初期化.
	public static void DefaultInitParam()
	{
	}


  //!	@brief	プレイヤーの一時的なパワーアップ要素のパラメータを初期化.
  public static void InitPlayerPowerupItemData(ECHARACTER_NO ePlayerNo)
  {
    // eNONE is not a player slot, so the call does nothing for it.
    if(ePlayerNo == ECHARACTER_NO.eNONE)
    {
      return;
    }

    int i = (int)ePlayerNo;

		// Only the three item counters are cleared; junk points and destroy counts are kept.
		GameParam.GetPlayerParam(ePlayerNo).m_nItemMoveSpeedPowerup = 0;
		GameParam.GetPlayerParam(ePlayerNo).m_nItemSuctionPowerup	= 0;
		GameParam.GetPlayerParam(ePlayerNo).m_nItemPushPowerup = 0;
  } 



	//!	@brief	プレイヤーの一時的なパワーアップ要素のパラメータ加算呼び出し.
	public static void AddPlayerPowerupItem(ECHARACTER_NO ePlayerNo, Item.EITEM_ID eID)
  {
    if(ePlayerNo == ECHARACTER_NO.eNONE)
    {
      return;
    }

    int i = (int)ePlayerNo;
    
		// Each pickup adds one to its counter with no upper bound: hand cleaner goes to suction,
		// move speed to move speed, oil to push; any other item ID changes nothing.
		switch( eID )
		{
		case Item.EITEM_ID.eID_HAND_CLEANER_POWER_UP:
			GameParam.GetPlayerParam(ePlayerNo).m_nItemSuctionPowerup++;
			break;
		case Item.EITEM_ID.eID_MOVE_SPEED_UP:
			GameParam.GetPlayerParam(ePlayerNo).m_nItemMoveSpeedPowerup++;
			break;
		case Item.EITEM_ID.eID_OIL_POWER_UP:
			GameParam.GetPlayerParam(ePlayerNo).m_nItemPushPowerup++;
			break;
		}
	}



	//!	@brief	プレイヤーのパワーアップアイテム所持数の取得.
	public static int GetPlayerPowerupItemCount(ECHARACTER_NO ePlayerNo, Item.EITEM_ID eID)
	{
    if(ePlayerNo == ECHARACTER_NO.eNONE)
    {
      return 0;
    }

		int nRtn = 0;

    int i = (int)ePlayerNo;
    
		// Uses the same item-to-counter mapping as AddPlayerPowerupItem, so an item outside those
		// three returns 0.
		switch( eID )
		{
		case Item.EITEM_ID.eID_HAND_CLEANER_POWER_UP:
			nRtn = GameParam.GetPlayerParam(ePlayerNo).m_nItemSuctionPowerup;
			break;
		case Item.EITEM_ID.eID_MOVE_SPEED_UP:
			nRtn = GameParam.GetPlayerParam(ePlayerNo).m_nItemMoveSpeedPowerup;
			break;
		case Item.EITEM_ID.eID_OIL_POWER_UP:
			nRtn = GameParam.GetPlayerParam(ePlayerNo).m_nItemPushPowerup;
			break;
		}

		return nRtn;
	}



	//!	@brief	プレイヤゴミごみボイントの加算
	public static void AddPlayerJunkPoint( ECHARACTER_NO eNo, int nAddPoint )
	{
		//サドンデス時は増減しない
		if( BattleManager.IsSuddenDeath() == true )
		{
			return;
		}

		PlayerGameParam pGemeParam = GameParam.GetPlayerParam( eNo );
		// The sum is applied first and then clamped, so nAddPoint may be negative; e.g. with a
		// range of 0 to 9999, 9990 plus 20 stores 9999 and 5 minus 10 stores 0.
		pGemeParam.m_nJunkPoint += nAddPoint;
		
		int nMin = ValueDefineManager.GetMinValue_Int(ValueDefine.EVALUE_DEFINE_ID.USER_JUNK_POINT);
		int nMax = ValueDefineManager.GetMaxValue_Int(ValueDefine.EVALUE_DEFINE_ID.USER_JUNK_POINT);

		if( pGemeParam.m_nJunkPoint < nMin )
		{
			pGemeParam.m_nJunkPoint = nMin;
		}
		else if( nMax < pGemeParam.m_nJunkPoint )
		{
			pGemeParam.m_nJunkPoint = nMax;
		}
	}


	//!	@brief	バトルでの貯めたゴミポイントを取得
	public static int GetPlayerBattleJunkPoint()
	{
    // The rule counts as minus-point if any team's default point is above 0, e.g. defaults {0, 10}
    // return 0 before rush or team totals are looked at.
    if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
		{
			//バトルルールがマイナスポイント制なら０
			int[] anDefaultPoint = GameParam.GetBattleRuleParam( BattleManager.GetBattleMode() ).m_anDefaultPoints;
			for( int i=0; i<anDefaultPoint.Length; ++i )
			{
				if( 0 < anDefaultPoint[i] )
				{
					return 0;
				}
			}
		}

		// Held points are ignored in rush mode: with a coefficient of 100 and wave 7 the result is
		// 700.
		if( ScrapRushManager.IsRushMode() == true )
		{
			//ラッシュモードは到達ウェーブ数に応じたポイント
			return ValueDefineManager.GetParamValue_Int(ValueDefine.EVALUE_DEFINE_ID.RUSH_MODE_WAVE_POINT_COEFFICIENT) * ScrapRushManager.GetCurrentWave();
		}


		int nJunkPoint = 0;

		// Every team from eMIN up to but not including eMAX is visited, and only human-controlled
		// characters make a team count.
		for( GameDefine.ETEAM_TYPE i=GameDefine.ETEAM_TYPE.eMIN; i<GameDefine.ETEAM_TYPE.eMAX; ++i)
		{
			if( GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL )
			{
				//ジャンク強奪の場合は中にプレイヤーが入ってる領地のみを対象にする
				bool	bHasPlayer = false;

				// A territory is counted once if at least one of the team's characters is not
				// CPU-controlled, however many humans it holds; all-CPU teams add nothing.
				List< Character >	pCharaList = BattleUtility.GetTeamCharacters( i );
				for( int j=0; j<pCharaList.Count; ++j )
				{
					if( PlayerManager.IsCpuMode( pCharaList[j].m_ePlayerNo ) == false )
					{
						bHasPlayer = true;
						break;
					}
				}

				if( bHasPlayer == true )
				{
					// The territory is looked up by the team's numeric value.
					Territory	pTerritory = TileManager.GetTerritory( (int)i );
					nJunkPoint += pTerritory.GetPoint();
				}
				
			}
			else
			{
				//ジャンク強奪ではない場合は、所持しているポイントを合算する
				List< Character >	pCharaList = BattleUtility.GetTeamCharacters( i );
				for( int j=0; j<pCharaList.Count; ++j )
				{
					// CPU-controlled characters are skipped, so only human players' junk points
					// are summed.
					bool bCpuMode = PlayerManager.IsCpuMode( pCharaList[j].m_ePlayerNo );
					if( bCpuMode == true )
					{
						continue;
					}

					PlayerGameParam pParam = GameParam.GetPlayerParam( pCharaList[j].m_ePlayerNo );

					nJunkPoint += pParam.m_nJunkPoint;
				}
			}
		}

		return nJunkPoint;
	}


	
	//!	障害物を巻き込んで破壊した回数を加算
	public static void AddObjectFallDestroyCount( Character cChara )
	{
		// Adds one with no cap, unlike the ally and enemy counts below.
		GameParam.GetPlayerParam( cChara.m_ePlayerNo ).m_nBlockFallDestroyCount++;
	}


	//!	プレイヤーを押して破壊した回数を加算
	public static void AddCharacterDestroyCount( Character cPushChara, ref List<Character> lstCharas )
	{		
		//Character型のリストなので味方かどうかはTeamIDで判断する。(味方の場合はTeamIDが同じ → true)
		GameDefine.ETEAM_TYPE Team = cPushChara.GetTeamID();
		
		// Each character in the list counts once, as an ally if it shares the pusher's team ID and
		// as an enemy otherwise; both counts are credited to the pusher, and the ref list is only
		// read.
		for(int i=0; i<lstCharas.Count; i++)
		{
			if(Team == lstCharas[i].GetTeamID())
			{
				//味方に対する破壊回数を更新
				GameParam.GetPlayerParam( cPushChara.m_ePlayerNo ).m_nAllyDestroyCount++;

				//アワードの最大値を4桁に収めて格納しているのでここで補正
				if( 9999 < GameParam.GetPlayerParam( cPushChara.m_ePlayerNo ).m_nAllyDestroyCount )
				{
					GameParam.GetPlayerParam( cPushChara.m_ePlayerNo ).m_nAllyDestroyCount = 9999;
				}
			}
			else
			{
				//敵に対する破壊回数を更新
				GameParam.GetPlayerParam( cPushChara.m_ePlayerNo ).m_nEnemyDestroyCount++;

				//アワードの最大値を4桁に収めて格納しているのでここで補正
				if( 9999 < GameParam.GetPlayerParam( cPushChara.m_ePlayerNo ).m_nEnemyDestroyCount )
				{
					GameParam.GetPlayerParam( cPushChara.m_ePlayerNo ).m_nEnemyDestroyCount = 9999;
				}
			}
		}
	}

	
	
  //!	@brief	バトル開始初期化に伴うプレイヤーパラメーターの初期化
  public static void InitBattlePlayerGameParam()
	{
		// Covers every slot from eNO_1 through ePLAYER_MAX inclusive; only the three destroy
		// counters are reset, not junk points or item counters.
		for( ECHARACTER_NO i = ECHARACTER_NO.eNO_1; i <= ECHARACTER_NO.ePLAYER_MAX; ++i )
		{
			GameParam.GetPlayerParam(i).m_nBlockFallDestroyCount	= 0; //障害物を巻き込んで破壊
			GameParam.GetPlayerParam(i).m_nAllyDestroyCount			= 0;
			GameParam.GetPlayerParam(i).m_nEnemyDestroyCount		= 0;
		}
	}

	//!	@brief	プレイヤーゴミポイントの制限値獲得に伴う行動
	public static bool  IsUpperLimitePlayerJunkPoint()
	{
		int nMax = ValueDefineManager.GetMaxValue_Int(ValueDefine.EVALUE_DEFINE_ID.USER_JUNK_POINT);
		// Compares the saved total, not any player's in-battle points; reaching the maximum
		// exactly counts as at the limit.
		if( nMax <= GameParam.GetSaveData().m_nJunkPoint )
		{
			return true;
		}

		return false;
	}





	//!	キューブ解放関数
	public static void UnlockCube(Stage.ECUBE_ID eID, int nLevel = 1)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CUBE)) { return; }


		int nIndex = 0;
		// The position of eID in GIMMICK_CUBE_TABLE is also its slot in the saved unlock list; an
		// ID not in the table leaves nIndex at 0.
		for (int i = 0; i < GameDefine.GIMMICK_CUBE_TABLE.Length; i++)
		{
			if (GameDefine.GIMMICK_CUBE_TABLE[i] == eID) { nIndex = i; break; }
		}

		int[] pCube = GameParam.GetSaveData().m_aUnlockCubeList;
		// The slot stores a level rather than a flag: 0 means locked, and a later call overwrites
		// any earlier level.
		pCube[nIndex] = nLevel;
	}

	//!キューブ解放確認関数
	public static bool IsUnlockCube(Stage.ECUBE_ID eID, int nLevel = 1)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CUBE)) { return false; }
		
		int nIndex = 0;
		for (int i = 0; i < GameDefine.GIMMICK_CUBE_TABLE.Length; i++)
		{
			if (GameDefine.GIMMICK_CUBE_TABLE[i] == eID) { nIndex = i; break; }
		}

		int[] pCube = GameParam.GetSaveData().m_aUnlockCubeList;
		if( pCube[nIndex] == 0 ){ return false; }

		// Only an exact level match is true, so a cube stored at level 2 asked about the default
		// level 1 returns false.
		if( pCube[nIndex] == nLevel ){ return true; }

		return false;
	}


	//!	スキン解放関数
	public static void UnlockSkin(Chara.ECHARACTER_SKIN_ID eID, bool bVal = true)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CHARACTER_SKIN)) { return; }


		bool[] pSkin = GameParam.GetSaveData().m_aUnlockSkinList;
		// Skin rows are matched by ID, and saved flags are offset by one from table rows, e.g. row
		// 3 writes flag 2.
		for (int i = 0; i < DatabaseManager.s_cCharacterSkin.data.Length; i++)
		{
			if( DatabaseManager.s_cCharacterSkin.data[i].id == (int)eID )
			{
				// The skin's character, found by the row's player hash, is unlocked as well;
				// passing bVal false relocks only the skin and leaves the character unlocked.
				pSkin[i - 1] = bVal;

				//キャラクターもオープンする
				UnlockCharacter(DatabaseManager.s_cCharacterSkin.data[i].player);
				
				break;
			}
		}
	}
	
	//!	スキン解放確認関数
	public static bool IsUnlockSkin(long nHash)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CHARACTER_SKIN)) { return false; }
		
		bool[] pSkin = GameParam.GetSaveData().m_aUnlockSkinList;
		// Matched by label hash with the same one-slot offset; false when no row matches or the
		// table is not loaded.
		for (int i = 0; i < DatabaseManager.s_cCharacterSkin.data.Length; i++)
		{
			if (DatabaseManager.s_cCharacterSkin.data[i].label_hash == nHash)
			{
				return pSkin[i-1];
			}
		}
		
		return false;
	}

	/// <summary>
	/// Same lookup as the hash overload, matched by numeric skin ID instead.
	/// </summary>
	public static bool IsUnlockSkin(Chara.ECHARACTER_SKIN_ID eID)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_CHARACTER_SKIN)) { return false; }
		
		bool[] pSkin = GameParam.GetSaveData().m_aUnlockSkinList;
		for (int i = 0; i < DatabaseManager.s_cCharacterSkin.data.Length; i++)
		{
			if (DatabaseManager.s_cCharacterSkin.data[i].id == (int)eID)
			{
				return pSkin[i-1];
			}
		}
		
		return false;
	}



	//!	キャラクター解放関数
	static void UnlockCharacter(long nHash)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_PLAYER_CHARACTER)) { return; }


		bool[] pChara = GameParam.GetSaveData().m_aUnlockCharacterList;
		// Character rows map to saved flags with the same one-slot offset as skins; a hash with no
		// row changes nothing.
		for (int i = 0; i < DatabaseManager.s_cPlayerCharacter.data.Length; i++)
		{
			if( DatabaseManager.s_cPlayerCharacter.data[i].label_hash == nHash )
			{
				pChara[i-1] = true;
				break;
			}
		}
	}
	
	/// <summary>
	/// Same as the hash overload, matched by character ID.
	/// </summary>
	static void UnlockCharacter(Chara.EPLAYER_CHARACTER_ID eID)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_PLAYER_CHARACTER)) { return; }


		bool[] pChara = GameParam.GetSaveData().m_aUnlockCharacterList;
		for (int i = 0; i < DatabaseManager.s_cPlayerCharacter.data.Length; i++)
		{
			if (DatabaseManager.s_cPlayerCharacter.data[i].id == (int)eID)
			{
				pChara[i - 1] = true;
				break;
			}
		}
	}
	
	//!	キャラクター解放確認関数
	public static bool IsUnlockCharacter(long nHash)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_PLAYER_CHARACTER)) { return false; }
		
		bool[] pChara = GameParam.GetSaveData().m_aUnlockCharacterList;
		for (int i = 0; i < DatabaseManager.s_cPlayerCharacter.data.Length; i++)
		{
			if (DatabaseManager.s_cPlayerCharacter.data[i].label_hash == nHash)
			{
				return pChara[i-1];
			}
		}
		
		return false;
	}
	public static bool IsUnlockCharacter(Chara.EPLAYER_CHARACTER_ID eID)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_PLAYER_CHARACTER)) { return false; }
		
		bool[] pChara = GameParam.GetSaveData().m_aUnlockCharacterList;
		for (int i = 0; i < DatabaseManager.s_cPlayerCharacter.data.Length; i++)
		{
			if (DatabaseManager.s_cPlayerCharacter.data[i].id == (int)eID)
			{
				return pChara[i - 1];
			}
		}
		
		return false;
	}
	


	//ステージパック開放関数
	public static void UnlockStagePack(Stage.ESTAGE_PACK_ID eID, bool bVal = true)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_STAGE_PACK)) { return; }

		int nIndex = 0;
		for (int i = 0; i < DatabaseManager.s_cStagePack.data.Length; i++)
		{
			if( DatabaseManager.s_cStagePack.data[i].id == (int)eID )
			{
				nIndex = i;
				break;
			}
		}

		bool[] pFlag = GameParam.GetSaveData().m_aUnlockStagePackList;
		// Stage pack rows use the same one-slot offset, so a match at row 4 writes flag 3.
		pFlag[nIndex-1] = bVal;
	}

	//ステージパック開放確認関数
	public static bool IsUnlockStagePack(long nHash)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_STAGE_PACK)) { return false; }

		int nIndex = 0;
		for (int i = 0; i < DatabaseManager.s_cStagePack.data.Length; i++)
		{
			if (DatabaseManager.s_cStagePack.data[i].label_hash == nHash)
			{
				nIndex = i;
				break;
			}
		}

		bool[] pFlag = GameParam.GetSaveData().m_aUnlockStagePackList;
		return pFlag[nIndex - 1];
	}

	public static bool IsUnlockStagePack(Stage.ESTAGE_PACK_ID eID)
	{
		if (!DatabaseManager.IsLoaded(SelroZa.EDB_ID.eDB_STAGE_PACK)) { return false; }

		int nIndex = 0;
		for (int i = 0; i < DatabaseManager.s_cStagePack.data.Length; i++)
		{
			if (DatabaseManager.s_cStagePack.data[i].id == (int)eID)
			{
				nIndex = i;
				break;
			}
		}

		bool[] pFlag = GameParam.GetSaveData().m_aUnlockStagePackList;
		return pFlag[nIndex - 1];
	}




	//!ミッションクリア時のインデックスを返す
	public static int GetClearMissionIndex(MissionManager.EMISSION_TYPE eType)
	{
		int[] pClearIndex = GameParam.GetSaveData().m_aClearMissionIndex;
		// The mission type's numeric value is the index into the saved array.
		return pClearIndex[(int)eType];
	}

	//!ミッションゲームが新規プレイかどうか
	public static bool IsNewMissionGame()
	{
		// True until the save data records an existing mission battle.
		return (GameParam.GetSaveData().m_bExistsMissionBattleData == true) ? false : true;
	}



	//!バトルデータの保存
	public static void SaveBattleData()
	{
		// The live teams, territories, characters and player records are read here, so the battle
		// state must still be in place; the result is written to file at the end.
		SaveGameData pSaveData = GameParam.GetSaveData();

		//ゴミポイントを加算する処理
		pSaveData.m_nJunkPoint += GetPlayerBattleJunkPoint();
		
		int nMax = ValueDefineManager.GetMaxValue_Int(ValueDefine.EVALUE_DEFINE_ID.USER_JUNK_POINT);
		// Only the maximum is enforced on this path.
		if( nMax < pSaveData.m_nJunkPoint )
		{
			pSaveData.m_nJunkPoint = nMax;
		}

		for( ECHARACTER_NO i=ECHARACTER_NO.eNO_1; i<=ECHARACTER_NO.ePLAYER_MAX; ++i )
		{
			// Destroy counters of every slot, CPU ones included, are added to the saved totals.
			pSaveData.m_nBlockFallDestroyCount	+= GameParam.GetPlayerParam(i).m_nBlockFallDestroyCount; //障害物を巻き込んで破壊
			pSaveData.m_nAllyDestroyCount		+= GameParam.GetPlayerParam(i).m_nAllyDestroyCount;
			pSaveData.m_nEnemyDestroyCount		+= GameParam.GetPlayerParam(i).m_nEnemyDestroyCount;
			
			//セルフデストロイが０のキャラクターがいたら
			Character pChara = PlayerManager.GetCharacter(i);
			if(pChara != null)
			{
				// CPU characters are excluded only from the no-self-destroy check.
				if (PlayerManager.IsCpuMode(pChara.m_ePlayerNo)) { continue; }
				if(pChara.m_cResultParam.m_nSelfDestroyCount == 0)
				{
					// Any human player ending with zero self-destroys sets the flag; this method
					// never clears it.
					pSaveData.m_bBattleNotDestroy = true;
				}
			}
		}

		// All the changes above are written to file in this one save.
		ScrapDollFileSystem.Save();
	}


	//!	ゴミポイントを使い果たした時の減算処理

	public static void UsedUserDataJunkPoint(int nPoint)
	{
		// Subtracts, clamps to the configured minimum, then saves; e.g. with a minimum of 0, 50
		// minus 80 stores 0.
		GameParam.GetSaveData().m_nJunkPoint -= nPoint;
		int nMin = ValueDefineManager.GetMinValue_Int(ValueDefine.EVALUE_DEFINE_ID.USER_JUNK_POINT);
		if( GameParam.GetSaveData().m_nJunkPoint < nMin )
		{
			GameParam.GetSaveData().m_nJunkPoint = nMin;
		}

		ScrapDollFileSystem.Save();
	}


  //!	ユーザーデータのゴミポイントを加算.
  public static void AddUserDataJunkPoint( int nPoint )
	{
		// Mirror of the spending path: adds, clamps to the maximum, then saves.
		GameParam.GetSaveData().m_nJunkPoint += nPoint;
		int nMax = ValueDefineManager.GetMaxValue_Int(ValueDefine.EVALUE_DEFINE_ID.USER_JUNK_POINT);
		if(GameParam.GetSaveData().m_nJunkPoint > nMax)
    {
			GameParam.GetSaveData().m_nJunkPoint = nMax;
    }

	  ScrapDollFileSystem.Save();
  }


  //	バトルモード毎のプレイ回数を加算
  public static void AddBattlePlayedCount()
  {
    int nMode = (int)BattleManager.GetBattleMode();
    // Indexed by the battle mode's numeric value; memory is changed but no file save happens here.
    GameParam.GetSaveData().m_aBattlePlayedCount[nMode]++;
  }
  
  
  //	ゴミポイントの最高記録の更新
  public static void UpdateJunkPointHighScore()
  {
    int nHighScore = GameParam.GetSaveData().m_nJunkPointHighScore;
    // Recomputes the current battle's points, so it needs the same live battle state as
    // SaveBattleData; the stored record only ever grows.
    int nJunkPoint = GetPlayerBattleJunkPoint();
    if(nHighScore < nJunkPoint)
    {
      nHighScore = nJunkPoint;
    }
    GameParam.GetSaveData().m_nJunkPointHighScore = nHighScore;
  }
	
	//	全プレイヤージャンクポイント制限値でスタート.
	public static void AllPlayerJunkPointMaxBattleStart( )
	{
		// Only sets the saved flag; nothing in this class clears it.
		GameParam.GetSaveData().m_bAllJunkPointMaxStart = true;
	}
  
  //!	ショップの新コンテンツだったら解放
	public static bool UpdateShopContentsUnlockFlag()
	{
		bool bUpdate = false; //解放処理したかどうか。
		
		// Walks every shop ID from eID_NULL up to but not including eID_MAX; each ID that is not
		// locked gets its saved flag set, and the result is true only if at least one flag went
		// from false to true.
		for( Shop.ESHOP_ID i=Shop.ESHOP_ID.eID_NULL; i<Shop.ESHOP_ID.eID_MAX; ++i )
		{
			if(IsShopContentsLock(i) == true)
			{
				continue;
			}
			
			bool bUnlock = GameParam.GetSaveData().m_aShopContentsUnlockFlags[(int)i];
			if(bUnlock == false)
			{
				//アンロック
				GameParam.GetSaveData().m_aShopContentsUnlockFlags[ (int)i ] = true;
				bUpdate = true;
			}
		}

		return bUpdate;
	}
	
	
	//	@brief	カテゴリ毎のデータを取得する.
	public static List< SelroZa.ShopInfo >	GetShopContentData(GameDefine.ESHOP_CATEGORY eCategory)
	{
		// A new list is built on each call, in table order, and is empty when no row has the
		// category.
		List< SelroZa.ShopInfo >	pRtn = new List< SelroZa.ShopInfo >();

		for( int i=0; i<DatabaseManager.s_cShop.data.Length; ++i )
		{
			if( DatabaseManager.s_cShop.data[i].category == (int)eCategory )
			{
				pRtn.Add( DatabaseManager.s_cShop.data[i] );
			}
		}

		return pRtn;
	}


	//!	ショップロック状態を取得
	public static bool IsShopContentsLock(Shop.ESHOP_ID eID)
	{
		// True only when a matching row has an unlock condition, its content is not already owned,
		// and the mission clear count is below what the row requires; an ID with no row counts as
		// unlocked.
		for( int i=0; i<DatabaseManager.s_cShop.data.Length; ++i )
		{
			if( DatabaseManager.s_cShop.data[i].id == (int)eID )
			{
				//アンロック条件のないコンテンツはロックしない
				if( DatabaseManager.s_cShop.data[i].unlock == false )
				{
					return false;
				}

				//所持解除確認。
				switch( DatabaseManager.s_cShop.data[i].category )
				{
				// Category 1 checks the skin by the row's content hash.
				case 1://スキン
					if( IsUnlockSkin(DatabaseManager.s_cShop.data[i].content) == true )
					{
						return false;
					}
					break;	
				// Cube ownership uses IsUnlockCube's default level 1, so only a cube stored at
				// level 1 counts as owned.
				case 2://キューブ
					{
						SelroZa.CubeInfo pCube = StageManager.GetCubeData( DatabaseManager.s_cShop.data[i].content );
						if( IsUnlockCube( (Stage.ECUBE_ID)pCube.id ) == true )
						{
							return false;
						}
					}
					break;
				// Category 3 checks the stage pack by the row's content hash.
				case 3://ステージ
					if( IsUnlockStagePack(DatabaseManager.s_cShop.data[i].content) == true )
					{
						return false;
					}
					break;
				}

				//解除ミッションクリアが済んでいない。
				int nRequireClearCount	= DatabaseManager.s_cShop.data[i].unlock_param;
				MissionManager.EMISSION_TYPE eMissionType = (MissionManager.EMISSION_TYPE)DatabaseManager.s_cShop.data[i].unlock_type;
				int nClearCount			= GameParam.GetSaveData().m_aMissionClearCount[ (int)eMissionType ];
				// E.g. unlock_param 3 with 2 clears stays locked; with 3 or more the loop moves on
				// and the method ends with false.
				if( nClearCount < nRequireClearCount )
				{
					return true;
				}
			}
		}
		return false;
	}



	//!	確率抽選
	public static bool Lottery(int nRate)
	{
		// Range(1, 100) on ints gives 1 to 99, so nRate works as a percent: 0 never wins, 99 or
		// more always wins, and 30 wins for 30 of the 99 values.
		int nRand = UnityEngine.Random.Range(1,100);

		if(nRate >= nRand)
		{
			return true;
		}

		return false;
	}


	//!	抽選
	public static int Lottery( ref int[] aArray )
	{
		//1から99までの乱数
		int nRand = UnityEngine.Random.Range( 1, 100 );
		int nRate = 0;

		// Positive weights are added in order and the first index whose running total reaches the
		// draw wins; e.g. {20, 0, 50} with a draw of 45 returns 2. Returns -1 when the positive
		// weights total less than the draw, which a total of 99 or more rules out.
		for ( int index = 0; index < aArray.Length; ++index ) 
		{
			if ( aArray[index] <= 0 ) {	continue; }
			nRate += aArray[index];

			if ( nRate >= nRand )
			{
				//抽選成功
				return index;
			}
		}
		
		return -1;
	}


	//!	抽選
	public static int Lottery( ref float[] aArray )
	{
		//0.01から100までの乱数
		float fRand = UnityEngine.Random.Range(0.01f, 100);
		float fRate = 0;

		// Same running-total draw with float weights; the float Range can return 100 itself, so
		// the weights must total at least 100 to guarantee a hit.
		for( int index=0; index<aArray.Length; ++index )
		{
			if( aArray[ index ] <= 0 ) continue;
			fRate += aArray[ index ];

			if( fRate >= fRand )
			{
				//抽選成功
				return index;
			}
		}
		
    return -1;
  }


	public static int Lottery_Dec( ref List< int > lst )
  {
		int nCount = lst.Count;
		// The int Range excludes nCount, so indexes run 0 to nCount - 1 with equal chance, and the
		// list must not be empty.
		int nRand = UnityEngine.Random.Range( 0, nCount );
		return lst[ nRand ];
  }


	//!	@brief	システム言語を取得.
	public static SystemLanguage	GetSystemLanguage()
	{
		// Without an initialized Steam session the language falls back to Japanese.
		if( SteamManager.Initialized == true )
		{
			return SteamManager.GetLanguage();
		}

		return SystemLanguage.Japanese;
	}


	//.NET frameworkの日時をUNIXタイムに変換.
	public static long ConvertDateTimeToUnixTime(ref DateTime cDateTime)
	{
		// DateTime subtraction works on ticks and ignores Kind, so the argument is measured as if
		// it were UTC; the cast drops the fraction, e.g. 90.7 seconds after the epoch gives 90.
		return (long)( cDateTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc) ).TotalSeconds;
	}


  //UNIXタイムを.NET frameworkの日時に変換
	public static DateTime ConvertUnixTimeToDateTime(long unixTime)
	{
    // Seconds are counted from the UTC epoch and the result is converted to local time, so 0 gives
    // the epoch as seen in the machine's time zone.
    return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixTime).ToLocalTime();
	}


  
  //!	初期化済みフラグ.
  private static bool			s_bInitFlag	= false; 
}
