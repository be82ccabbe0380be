/// <summary>
/// レイヤー(タグ)の定義
/// </summary>
public static class LayerDefine
{
	/// <summary>
	/// The names run in the same order as ELAYER from eDEFAULT to eTILE, with no entry for eMAX, so
	/// a layer added or renamed in one should be changed in the other as well.
	/// </summary>
	public const string DEFAULT = "Default";
	public const string TRANSPARENTFX = "TransparentFX";
	public const string IGNORERAYCAST = "IgnoreRaycast";
	public const string WATER = "Water";
	public const string UI = "UI";
	public const string CAMERA = "Camera";
	public const string CHARA = "Chara";
	public const string MAP = "Map";
	public const string EFFECT = "Effect";
	public const string JUNK = "Junk";
	public const string METAL = "Metal";
	public const string NORMALCUBE = "NormalCube";
	public const string GETJUNK = "GetJunk";
	public const string ITEM = "Item";
	public const string ITEM_BODY = "Item_Body";
	public const string RESULT = "Result";
	public const string FAN = "Fan";
	public const string CHARAEVOLUTION = "CharaEvolution";
	public const string RESPAWNBOX = "RespawnBox";
	/// <summary>
	/// The four team result names differ only in the final letter, A to D, and line up with
	/// eRESULT_JUNK_TEAMA to eRESULT_JUNK_TEAMD (22 to 25).
	/// </summary>
	public const string RESULT_JUNK_TEAMA = "Result_Junk_TeamA";
	public const string RESULT_JUNK_TEAMB = "Result_Junk_TeamB";
	public const string RESULT_JUNK_TEAMC = "Result_Junk_TeamC";
	public const string RESULT_JUNK_TEAMD = "Result_Junk_TeamD";
	public const string TILE = "Tile";
}
