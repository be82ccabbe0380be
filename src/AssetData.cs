/// <summary>
/// アセットの共通定義
/// </summary>
public static class AssetData
{
	/// <summary>
	/// アセットを置くレイヤー
	/// </summary>
	public enum ELAYER_ID
	{
		/// <summary>
		/// Takes the numeric value of ELAYER.eEFFECT, so both names address one layer.
		/// </summary>
		FRONT_3D_UI = (int)ELAYER.eEFFECT,		// 画面前面に出す3D（エフェクト）
	}
}
