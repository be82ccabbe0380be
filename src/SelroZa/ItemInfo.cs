namespace SelroZa {	// DB: Item
	/// <summary>
	/// Serialized container for the Item table rows; each ItemInfo entry in data holds one row's
	/// parameters.
	/// </summary>
	[System.Serializable]
	public class ItemInfoMstd : MstdBase {
		public ItemInfo[] data;
	}

	/// <summary>
	/// アイテム情報のパラメータ
	/// </summary>
	[System.Serializable]
	public class ItemInfo : InfoBase {
		/// <summary>
		/// アイテム名
		/// </summary>
		public long	name;
		/// <summary>
		/// アイテム説明
		/// </summary>
		public long	detail;
		/// <summary>
		/// アイコンテクスチャ
		/// </summary>
		public long	icon;
		/// <summary>
		/// 破壊するかどうか
		/// </summary>
		public bool	destroy;
		/// <summary>
		/// 破壊するまでの時間
		/// </summary>
		public float destroy_time;
		/// <summary>
		/// 使用間隔
		/// </summary>
		public float use_interval;
		/// <summary>
		/// 使用：便利なので追加した
		/// </summary>
		public int	max_use_count;
		/// <summary>
		/// Free-form per-item values; their meaning and count depend on the item.
		/// </summary>
		public float[] item_params;
	}
} //SelroZa
