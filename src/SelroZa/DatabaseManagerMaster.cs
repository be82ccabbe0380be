/*
 * Declares the row and table shapes that DatabaseManager fills by MessagePack deserialization.
 * Each table class derives from MstdBase and holds an array of rows derived from InfoBase. Those
 * rows are what DatabaseFile's generic lookups search by id or label_hash.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------
// @brief マスター用DB部分
//------------------------------------------------------------------------
namespace SelroZa
{
	//------------------------------------------------------------------------
	// @brief マスター共通ヘッダー情報
	//------------------------------------------------------------------------
	public class MstdBase
	{
		public string name;
		public string version;
	};

	//------------------------------------------------------------------------
	// @brief マスター共通ヘッダー情報
	//------------------------------------------------------------------------
	public class InfoBase
	{
		public int id;
		public string label;
		/// <summary>
		/// The key compared by DatabaseFile.GetDatabaseInfoForHash.
		/// </summary>
		public long label_hash;
	}
	//------------------------------------------------------------------------
	// @brief ミッション基準
	//		テーブル名：mission
	//------------------------------------------------------------------------
	[System.Serializable]
	public class MissionInfoMstd : MstdBase
	{
		/// <summary>
		/// The array to pass to GetDatabaseInfoForID or GetDatabaseInfoForHash, for example to find
		/// a mission by id.
		/// </summary>
		public MissionInfo[] data;
	};
	[System.Serializable]
	public class MissionInfo : InfoBase
	{
		public byte type;
		public int  cycle;
		public byte mode;
		public long title;
		public int reward_point;
		public long stage;
		public int battle_time;
		public int enemy_territory_point;
		public int min_enemy_count;
		public int max_enemy_count;
		public long chara_ai;
		public byte npc_mode;
		public long[] npc_number;
		public long[] enemy_type;
		public long boss_enemy;
	};
}	// namespace SelroZa
