/*
 * Describes the shop master table as serializable classes: ShopInfoMstd wraps an array of ShopInfo
 * rows, each giving an item's category, content hash, point cost and an optional mission-based
 * unlock condition.
 */
using System;

namespace SelroZa
{
	//------------------------------------------------------------------------
	// @brief ショップマスター
	//		テーブル名：shop
	//------------------------------------------------------------------------
	[Serializable]
	public class ShopInfoMstd : MstdBase
	{
		public ShopInfo[] data;
	}

	[Serializable]
	public class ShopInfo : InfoBase
	{
		public int		category;		// カテゴリ（GameDefine.ESHOP_CATEGORY）
		public long		content;		// 商品のラベルハッシュ（スキン・キューブ・ステージパック）
		public int		point;			// 必要ジャンクポイント
		public bool		unlock;			// 解放条件があるか
		public int		unlock_type;	// 解放条件のミッション種類（MissionManager.EMISSION_TYPE）
		public int		unlock_param;	// 解放に必要なミッションクリア回数
	}
}
