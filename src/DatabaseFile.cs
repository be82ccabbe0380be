/*
 * Keeps one static table that ties each master ID to the asset bundle and resource that hold its
 * data, and answers lookups against it. GetMasterName reads the table by position, and the hot
 * reload watcher does the same when it casts a loop index back to an ID. So entry i must describe
 * ID i. DatabaseManager joins an entry's bundle and resource names as "bundle/resource" to build
 * the asset path it loads. The two generic helpers search the deserialized row arrays for the
 * first row whose label_hash or id matches.
 */
using UnityEngine;

//--------------------------------------------------------------------------
// @brief マスター生成管理ファイル
//--------------------------------------------------------------------------
public class DatabaseFileData
{
	/// <summary>
	/// Holds the EDB_ID value cast to int. GetMasterNameToID casts it back, so it must be a valid
	/// member of that enum.
	/// </summary>
	public int		id;
	public string	m_astrAssetBundle;			//! AssetBundleファイル名
	public string	m_astrResourceName;			//! リソースファイル名
}

public class DatabaseFile
{
	/// <summary>
	/// Reads s_cData at the ID's numeric value rather than searching by id. Any value below zero,
	/// or at or above eDB_MAX, returns string.Empty instead of indexing.
	/// </summary>
	public static string GetMasterName( SelroZa.EDB_ID eID )
	{
		if( (int)eID < 0 || (int)eID >= (int)SelroZa.EDB_ID.eDB_MAX){
			return string.Empty;
		}
		return s_cData[(int)eID].m_astrResourceName;
	}
	
	/// <summary>
	/// Matches by comparing string hash codes instead of the strings. Equal names always give equal
	/// hashes, so a correct name is found. For example, "junk" returns the ID stored in the junk
	/// entry. When no entry matches, it returns eDB_MAX, which callers must treat as "not found".
	/// </summary>
	public static SelroZa.EDB_ID GetMasterNameToID(string strName)
	{
		// The input's hash is computed once, outside the loop. Each entry's hash is still
		// recomputed on every call.
		int nCompaireHashcode = strName.GetHashCode();

		for(int i=0; i< s_cData.Length; ++i){

			int nHashcode = s_cData[i].m_astrResourceName.GetHashCode();
			if( nHashcode == nCompaireHashcode ){
				return (SelroZa.EDB_ID)s_cData[i].id;
			}
		}
		return SelroZa.EDB_ID.eDB_MAX;
	}

	/// <summary>
	/// Scans the rows in order and returns the first one whose label_hash equals nHash, so on
	/// duplicate hashes the earlier row wins. A null array and a missing hash both return null, and
	/// callers cannot tell these two cases apart.
	/// </summary>
	public static T GetDatabaseInfoForHash<T>( T[] acInfos, long nHash ) where T : SelroZa.InfoBase
	{
		if( acInfos == null){
			return null;
		}
		for( int i=0; i < acInfos.Length; ++i){
			if( acInfos[i].label_hash == nHash ){
				return acInfos[i];
			}
		}
		return null;	
	}

	/// <summary>
	/// Works like the hash lookup but compares InfoBase.id. It is a linear scan, so its cost grows
	/// with the row count.
	/// </summary>
	public static T GetDatabaseInfoForID<T>( T[] acInfos, int nID ) where T : SelroZa.InfoBase
	{
		if( acInfos == null){
			return null;
		}
		for( int i=0; i < acInfos.Length; ++i){
			if( acInfos[i].id == nID ){
				return acInfos[i];
			}
		}
		return null;	
	}

	/// <summary>
	/// Entry order is significant, because both GetMasterName and the hot reload watcher treat an
	/// array index as the ID. Several resources share a bundle: "stage" holds stage, junk, cube,
	/// stage_select and stage_pack. eDB_JUNK therefore loads from the path "stage/junk".
	/// </summary>
	public static DatabaseFileData[] s_cData = new DatabaseFileData[]{
		// エフェクトデータベース
	    new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_EFFECT, m_astrAssetBundle="effect",				m_astrResourceName="effect_db"		},
	    // ゲーム内テキスト
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_GAMETEXT, m_astrAssetBundle="gametext",			m_astrResourceName="gametext"		},
	    // BGMデータベース
	    new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_SOUND_BGM, m_astrAssetBundle="sounddata",			m_astrResourceName="sound_bgm"		},
	    // SEデータベース
	    new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_SOUND_SE, m_astrAssetBundle="sounddata",			m_astrResourceName="sound_se"		},
	    // ゲーム演出変数
	    new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_VALUE_DEFINE, m_astrAssetBundle="value_define",	m_astrResourceName="value_define"	},
	    // アニメーションイベント
	    new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_MOTION_EVENT, m_astrAssetBundle="anim",			m_astrResourceName="anim_event"		},
	    // ステージ
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_STAGE, m_astrAssetBundle="stage",		            m_astrResourceName="stage"			},
		// 障害物
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_JUNK, m_astrAssetBundle="stage",                    m_astrResourceName="junk"			},
		// キューブ
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_CUBE, m_astrAssetBundle="stage",                    m_astrResourceName="cube"			},
		// アイテム
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eID_ITEM, m_astrAssetBundle="item",                     m_astrResourceName="item"			},
		// アイコン
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eID_UI_ICON, m_astrAssetBundle="ui",                    m_astrResourceName="icon"			},
		// キャラクター
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_CHARACTER, m_astrAssetBundle="character",           m_astrResourceName="character"		},
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_PLAYER_CHARACTER, m_astrAssetBundle="character",    m_astrResourceName="player_character"		},
		// キャラクター振動
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_VIBRATION, m_astrAssetBundle="vibration_data",            m_astrResourceName="vibration"		},
		// キャラスキン
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_CHARACTER_SKIN, m_astrAssetBundle="character",           m_astrResourceName="character_skin"		},
		// アイテムショップ
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_ITEM_SHOP, m_astrAssetBundle="item",                     m_astrResourceName="item_shop"		},
		// 観客
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_AUDIENCE, m_astrAssetBundle="audience",                    m_astrResourceName="audience"		},
		// キャラAI
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_CHARA_AI, m_astrAssetBundle="ai",           m_astrResourceName="chara_ai"		},
		// ミッション
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_MISSION, m_astrAssetBundle="mission",                    m_astrResourceName="mission"		},
		// ステージ紹介
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_STAGE_SELECT, m_astrAssetBundle="stage",                    m_astrResourceName="stage_select"		},
		// ショップページ
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_SHOP, m_astrAssetBundle="shop",                    m_astrResourceName="shop"		},
		// ステージパック
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_STAGE_PACK, m_astrAssetBundle="stage",                    m_astrResourceName="stage_pack"		},
		// NPC人数設定
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_NPC_NUMBER, m_astrAssetBundle="ai",                   m_astrResourceName="npc_number"		},
		// 敵キャラ
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_ENEMY, m_astrAssetBundle="character",                   m_astrResourceName="enemy"		},
		// ボス
		new DatabaseFileData(){ id=(int)SelroZa.EDB_ID.eDB_BOSS_ENEMY, m_astrAssetBundle="character",                   m_astrResourceName="boss_enemy"		},
	};
};
