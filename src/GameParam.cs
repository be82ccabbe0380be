/*
 * Holds the game's shared state in static fields: global, per-player, battle and item parameters,
 * plus the current save data. SetDefaultParam rebuilds everything except the save. When save data
 * is already present, it also grows each save array to its required length and fills the new slots
 * with a default. SetDefaultSaveData builds a fresh save, and LoadSaveData swaps in a loaded one.
 * Most accessors dereference these fields without checks, so SetDefaultParam must run before the
 * parameter getters and setters, and a save must exist before SetLanguage or the system-flag
 * methods are called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class GameParam
{
	/// <summary>
	/// Created by SetDefaultParam; stays null until then.
	/// </summary>
	private static GlobalGameParam			s_cGlobalGameParam;
	private static PlayerGameParam[]		s_aPlayerGameParams;
	private static BattleGameParam			s_cBattleGameParam;
	private static BattleItemGameParam		s_cItemGameParam;
	/// <summary>
	/// Null until SetDefaultSaveData or LoadSaveData assigns it, and IsNewGame reports exactly that
	/// state.
	/// </summary>
	private static SaveGameData				s_cSaveData;

	/// <summary>
	/// Both names start as "[UNDEFINE]"; the EasyGetUserInfo methods replace only the user name.
	/// </summary>
	public static string s_strAppName;
	public static string s_strUserName;

	static GameParam()
    {
		s_strAppName = "[UNDEFINE]";
		s_strUserName = "[UNDEFINE]";
    }

	//ゲームパラメーター初期化
	public static bool	IsNewGame()
	{
		return ( s_cSaveData == null );
	}
	public static void SetDefaultSaveData()
	{
		// The array sizes below are repeated in SetDefaultParam's extension calls, so a size
		// change must be made in both places or loaded saves will be padded to a different length.
		s_cSaveData = new SaveGameData();

		s_cSaveData.m_aUnlockCubeList				 = new int[GameDefine.GIMMICK_CUBE_TABLE.Length];
		s_cSaveData.m_aUnlockSkinList				 = new bool[18];
		s_cSaveData.m_aUnlockCharacterList			 = new bool[2];
		s_cSaveData.m_aUnlockStagePackList			 = new bool[8];

		s_cSaveData.m_aClearMissionIndex			 = new int[3];
		s_cSaveData.m_aMissionClearCount			 = new int[3];
		for( int i=0 ; i<s_cSaveData.m_aClearMissionIndex.Length; i++ )
		{
			// -1 marks that no mission has been cleared, the same fill value that SetDefaultParam
			// pads with.
			s_cSaveData.m_aClearMissionIndex[i] = -1;
		}
		s_cSaveData.m_nSelectMissionIndex			 = 0;
		s_cSaveData.m_nSelectMissionType			 = 1;

		s_cSaveData.m_aItemMoveSpeedPowerupList		 = new int[4];
		s_cSaveData.m_aItemPushPowerupList			 = new int[4];
		s_cSaveData.m_aItemSuctionPowerupList		 = new int[4];

		s_cSaveData.m_aBattlePlayedCount			 = new int[3];

		s_cSaveData.m_aSystemFlags					 = new int[12];
		s_cSaveData.m_aShopContentsUnlockFlags		 = new bool[26];

		s_cSaveData.m_aRushWaveScoreList			 = new int[5];
		s_cSaveData.m_aRushSumPointScoreList		 = new int[5];
		s_cSaveData.m_aRushScoreDateTimeList		 = new long[5];

		// The initial unlocks and the language come after every array above is allocated, so this
		// save is complete before it is modified.
		GameParamUtil.UnlockCube					 ( Stage.ECUBE_ID.eID_CUBE_001, 1);											//前期解放Cube
		GameParamUtil.UnlockStagePack				 ( Stage.ESTAGE_PACK_ID.eID_SIMPLE, true);									//前期解放Stage
		GameParamUtil.UnlockStagePack				 ( Stage.ESTAGE_PACK_ID.eID_ARROW, true);									//前期解放Stage
		GameParamUtil.UnlockSkin					 ( Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_01, true);						//前期解放Skin
		GameParamUtil.UnlockSkin					 ( Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_02, true);						//前期解放Skin
		GameParamUtil.UnlockSkin					 ( Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_03, true);						//前期解放Skin
		GameParamUtil.UnlockSkin					 ( Chara.ECHARACTER_SKIN_ID.eID_SKIN_DOLL_01_04, true);						//前期解放Skin
		s_cSaveData.m_nLangauge						 = (int)GameParamUtil.GetSystemLanguage();									//言語
		s_cSaveData.m_nTrialVersion_CanBattlePlayCount = ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.TRIAL_VERSION_BATTLE_PLAY_COUNT );//体験版での遊べる最大回数

        // Shop unlock flags are recomputed last, after the initial unlocks are in place.
        GameParamUtil.UpdateShopContentsUnlockFlag();
	}
	public static void	SetDefaultParam()
	{
		//生成
		s_cGlobalGameParam		= new GlobalGameParam();
		// Four player slots, which GetPlayerParam indexes by ECHARACTER_NO.
		s_aPlayerGameParams		= new PlayerGameParam[ 4 ];
		s_cBattleGameParam		= new BattleGameParam();
		s_cItemGameParam		= new BattleItemGameParam();

		//プレイヤー
		for( int i=0; i<s_aPlayerGameParams.Length; i++ )
		{
			s_aPlayerGameParams[i]							= new PlayerGameParam();
			s_aPlayerGameParams[i].m_nTeamIndex				= i;
			s_aPlayerGameParams[i].m_nGimmickCubeID			= 1;
			s_aPlayerGameParams[i].m_nCharacterID			= 1;
			// Skin IDs run from 1 to 4 by slot; for example, slot 2 gets skin 3.
			s_aPlayerGameParams[i].m_nSkinID				= 1 + i;
		}

		//バトルゲームパラメーター
		SetDefaultBattleRule( EBATTLE_MODE.ePOINT );
		// Needs s_cBattleGameParam created above, because SetDefaultBattleRule writes into its
		// rule objects.
		SetDefaultBattleRule( EBATTLE_MODE.eSURVIVAL );
		SetDefaultBattleRule( EBATTLE_MODE.eJUNK_STEAL );
		SetDefaultBattleRule( EBATTLE_MODE.eBOSS );

		//デフォルト設定
		SetDefaultItemSetting();

		//セーブデータ配列拡張処理
		if( s_cSaveData != null )
		{
			// Pads arrays from shorter, older saves up to the current sizes. For example, an
			// 8-entry m_aSystemFlags grows to 12 with zeros at indices 8 to 11. Longer arrays are
			// left unchanged, and null arrays are created full of the default.
			SaveDataExtensionArray( ref s_cSaveData.m_aUnlockCubeList			 , GameDefine.GIMMICK_CUBE_TABLE.Length	, 0 );
			SaveDataExtensionArray( ref s_cSaveData.m_aUnlockSkinList			 , 18									, false );
			SaveDataExtensionArray( ref s_cSaveData.m_aUnlockCharacterList		 , 2									, false );
			SaveDataExtensionArray( ref s_cSaveData.m_aUnlockStagePackList		 , 8									, false );	
			SaveDataExtensionArray( ref s_cSaveData.m_aClearMissionIndex		 , 3									, -1 );
			SaveDataExtensionArray( ref s_cSaveData.m_aMissionClearCount		 , 3									,  0 );
			SaveDataExtensionArray( ref s_cSaveData.m_aItemMoveSpeedPowerupList	 , 4									,  0 );
			SaveDataExtensionArray( ref s_cSaveData.m_aItemPushPowerupList		 , 4									,  0 );
			SaveDataExtensionArray( ref s_cSaveData.m_aItemSuctionPowerupList	 , 4									,  0 );
			SaveDataExtensionArray( ref s_cSaveData.m_aBattlePlayedCount		 , 3									,  0 );
			SaveDataExtensionArray( ref s_cSaveData.m_aSystemFlags				 , 12									,  0 );
			SaveDataExtensionArray( ref s_cSaveData.m_aShopContentsUnlockFlags	 , 26									, false );
			SaveDataExtensionArray( ref s_cSaveData.m_aRushSumPointScoreList	 , 5									,  0 );
			SaveDataExtensionArray( ref s_cSaveData.m_aRushWaveScoreList		 , 5									,  0 );
			SaveDataExtensionArray( ref s_cSaveData.m_aRushScoreDateTimeList	 , 5									,  0L );

			GameParamUtil.UpdateShopContentsUnlockFlag();
		}
	}
	/// <summary>
	/// Takes the array by ref so that a resized or newly created array replaces the caller's field.
	/// </summary>
	private static void	SaveDataExtensionArray<T>( ref T[] aArray, int nLength, T cDefault )
	{
		if( aArray != null )
		{
			if( nLength <= aArray.Length )
			{
				//拡張不要
				return;
			}

			T[] aTempArray = new T[aArray.Length];
			for( int i = 0 ; i < aArray.Length ; i++ )
			{
				aTempArray[i] = aArray[i];
			}

			Array.Resize( ref aArray, nLength );
			for( int i = 0 ; i < nLength ; i++ )
			{
				// Keeps old values at indices below the old length and fills the rest with the
				// default; for example, old length 3 and new length 5 keeps indices 0 to 2 and
				// sets 3 and 4 to cDefault.
				if(  i <= (aTempArray.Length - 1) )
				{
					aArray[i] = aTempArray[i];
				}
				else
				{
					aArray[i] = cDefault;
				}
			}
		}
		else
		{
			// A missing array is created at the full length with every slot set to the default.
			aArray = new T[nLength];
			for( int i = 0 ; i < nLength ; i++ )
			{
				aArray[i] = cDefault;
			}
		}
	}
	//セーブデータ取得
	public static SaveGameData	GetSaveData()
	{
		return s_cSaveData;
	}
	public static void				LoadSaveData( SaveGameData cData )
	{
		s_cSaveData = cData;
	}

	//言語取得
	public static SystemLanguage	GetLanguage()
	{
		// The initial value is overwritten on both branches below.
		SystemLanguage eLangauge = SystemLanguage.Japanese;
		if( s_cSaveData == null )
		{
			eLangauge = GameParamUtil.GetSystemLanguage();
		}
		else
		{
			eLangauge = (SystemLanguage)s_cSaveData.m_nLangauge;
		}

		// Only these four languages pass through, whether they come from the system or from the
		// save; any other value, such as French, becomes English.
		switch( eLangauge )
		{
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
		case SystemLanguage.English:
		case SystemLanguage.Japanese:
			return eLangauge;
		}

		return SystemLanguage.English;
	}

	//言語設定
	public static void SetLanguage( SystemLanguage eLangauge )
	{
		// Dereferences the save without a null check, so a save must exist; the value is stored
		// unchecked and filtered later by GetLanguage.
		s_cSaveData.m_nLangauge = (int)eLangauge;
	}
	
	//システムフラグ設定
	public static int	GetSystemFlag( GameDefine.ESYSTEM_FLAG_ID eID )
	{
		// The enum's integer value indexes the 12-entry flag array, so IDs must stay below 12.
		return s_cSaveData.m_aSystemFlags[ (int)eID ];
	}
	public static void	SetSystemFlag( GameDefine.ESYSTEM_FLAG_ID eID, int nValue )
	{
		s_cSaveData.m_aSystemFlags[ (int)eID ] = nValue;
	}

	//ゲームモード
	public static void						SetGameMode( GameDefine.EGAME_MODE eMode )
	{
		s_cGlobalGameParam.m_eGameMode = eMode;
	}
	public static GameDefine.EGAME_MODE		GetGameMode()
	{
		return s_cGlobalGameParam.m_eGameMode;
	}

	//グローバルゲームパラメーター
	public static GlobalGameParam					GetGlobalGameParam()
	{
		return s_cGlobalGameParam;
	}
	
	//参加人数
	public static void  SetPlayerJoinCount( int nJoinCount )
	{
		s_cBattleGameParam.m_nPlayerJoinCount = nJoinCount;
	}
	public static int   GetPlayerJoinCount()
	{
		return s_cBattleGameParam.m_nPlayerJoinCount;		
	}

	//バトルモード			
	public static void		SetBattleMode( EBATTLE_MODE eMode )
	{
		s_cBattleGameParam.m_eBattleMode = eMode;
	}
	public static EBATTLE_MODE  GetBattleMode()
	{
		return s_cBattleGameParam.m_eBattleMode;
	}

	//ライフストック
	public static void		SetPlayerMaxHpStock( int nStock )
	{
		// Clamps only the upper bound: 7 becomes 5, while 0 and negative values are stored as
		// given.
		if( nStock > BattleGameParam.MAX_PLAYER_HP_STOCK_COUNT )
		{
			nStock = BattleGameParam.MAX_PLAYER_HP_STOCK_COUNT;
		}
		s_cBattleGameParam.m_nPlayerMaxHpStock = nStock;
	}
	public static int		GetPlayerMaxHpStock()
	{
		return s_cBattleGameParam.m_nPlayerMaxHpStock;
	}

	//----------------------------------------------------------------------
	//バトルパラメータ
	//----------------------------------------------------------------------
	public static BattleGameParam		GetBattleParam()
	{
		return s_cBattleGameParam;	
	}

	//バトルルールパラメータ
	public static BattleRuleGameParam	GetBattleRuleParam( EBATTLE_MODE eMode )
	{
		// Returns null for modes that GetRuleParam does not handle.
		return s_cBattleGameParam.GetRuleParam( eMode );
	}

	//デフォルトのバトルルールの設定
	public static void			SetDefaultBattleRule( EBATTLE_MODE eMode )
	{
		BattleRuleGameParam param = GetBattleRuleParam( eMode );

		param.m_nUILimiteTimeIndex	= 1;
		param.m_nUIPlayerLifeIndex	= 2;
		// Time limit is in units of 60 per UI step: index 1 gives 120. Life equals index plus one:
		// index 2 gives 3.
		param.m_nLimiteTime			= ( param.m_nUILimiteTimeIndex + 1 ) * 60;
		param.m_nPlayerLife			= ( param.m_nUIPlayerLifeIndex + 1 );
		// Replaces the points with a new zero-filled four-entry array.
		param.m_anDefaultPoints		= new int[4];

	}

	//----------------------------------------------------------------------
	//アイテムパラメーター
	//----------------------------------------------------------------------
	public static BattleItemGameParam	GetBattleItemParam()
	{
		return s_cItemGameParam;
	}
	public static void					SetDefaultItemSetting()
	{
		s_cItemGameParam.m_bAppear = true;
		// Enables the appearance of every item type.
		for( int i=0; i<s_cItemGameParam.m_abItemAppear.Length; i++)
		{
			s_cItemGameParam.m_abItemAppear[i] = true;
		}
	}

	//プレイヤーデータ取得
	public static PlayerGameParam		GetPlayerParam( ECHARACTER_NO eNo )
	{
		//プレイヤー
		int nNoIndex = (int)eNo;
		// No range check, so eNo must map to 0 to 3 or the lookup throws.
		return s_aPlayerGameParams[nNoIndex];
	}

	//----------------------------------------------------------------------
	//汎用処理
	//----------------------------------------------------------------------
	//ディクショナリから値を取得
	private static V GetDictionaryValue<K,V>( Dictionary<K,V> dic, K key) where V : class
	{
		// Returns null when the key is missing, which is why V is restricted to reference types.
		V value = null;
		if( dic.TryGetValue( key, out value ) )
		{
			return value;
		}
		return null;
	}

	//ディクショナリからKeyがあれば追加、なければ値を更新
	private static void SetOrAddDictionary<K,V> ( Dictionary<K,V> dic, K key, V val )
	{
		// Replaces the value of an existing key or adds a new entry, so a repeated key never
		// throws.
		if( dic.ContainsKey( key ) )
		{
			dic[key] = val;
		}
		else
		{
			dic.Add( key, val );
		}
	}

	//ディクショナリから値のみ取得
	private static VAL[] DicValueToArray<KEY,VAL>( Dictionary<KEY,VAL> cDic )
	{
		int   nLen = cDic.Values.Count;
		VAL[] aVals = new VAL[nLen];

		// Values are copied in the dictionary's enumeration order; an empty dictionary yields an
		// empty array.
		if( nLen > 0 )
		{
			cDic.Values.CopyTo( aVals, 0 );
		}
		return aVals;
	}
	
	//簡易ユーザー情報取得(Windows用)
	public static bool	EasyGetUserInfo_Windows()
	{
		// Of the values gathered here, only the user name is stored in shared state, and the
		// method returns true in every case.
		string strUserName = System.Environment.UserName;
		string strPCName   = System.Environment.MachineName;
		string[] aArgs     = System.Environment.GetCommandLineArgs();
		string strAppName  = "[UNDEFINE]";
		if( aArgs != null && aArgs.Length > 0 )
		{
			// The first argument is the executable path, and GetFileName strips its directory
			// part.
			strAppName = aArgs[0];
			strAppName = System.IO.Path.GetFileName( strAppName );
		}

		s_strUserName = strUserName;

		return true;
	}

	//簡易ユーザー情報取得(Switch用)
    public static bool EasyGetUserInfo_Switch()
    {
        nn.Result		result;
        nn.account.Uid	uid;
        nn.account.Nickname nickname;

        result		= new nn.Result();
        uid			= new nn.account.Uid();
        nickname	= new nn.account.Nickname();

        // The nickname is stored and true returned only when both calls succeed; any failure
        // returns false and leaves s_strUserName unchanged.
        result = nn.account.Account.GetLastOpenedUser( ref uid );
        if( result.IsSuccess() )
        {
            result = nn.account.Account.GetNickname( ref nickname, uid );
            if( result.IsSuccess() )
            {
                s_strUserName = nickname.name;
            	return true;
            }
        }

        return false;
    }
}
