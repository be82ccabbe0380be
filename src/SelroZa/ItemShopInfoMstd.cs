namespace SelroZa {	// DB: Item_shop
	/// <summary>
	/// Serialized container for the Item_shop table rows.
	/// </summary>
	[System.Serializable]
	public class ItemShopInfoMstd : MstdBase {
		public ItemShopInfo[] data;
	}
} //SelroZa
