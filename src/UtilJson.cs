using System.Text.Json;

/// <summary>
/// JSONのシリアライズ処理
/// 公開フィールドをそのまま読み書きする
/// </summary>
public static class UtilJson
{
	/// <summary>
	/// 変換モード
	/// </summary>
	public enum EMODE
	{
		LIT,		// LitJson形式（公開フィールドを書き出す）
	}

	/// <summary>
	/// 変換設定
	/// </summary>
	private static JsonSerializerOptions s_cOptions = new JsonSerializerOptions() { IncludeFields = true };

	/// <summary>
	/// オブジェクトをJSON文字列に変換
	/// </summary>
	public static string Serialize( object cObject, EMODE eMode )
	{
		if( cObject == null )
		{
			// A null object becomes an empty object, not the JSON literal null.
			return "{}";
		}
		// eMode is not used. The runtime type is passed, so fields declared on derived classes are
		// written as well.
		return JsonSerializer.Serialize( cObject, cObject.GetType(), s_cOptions );
	}

	/// <summary>
	/// JSON文字列をオブジェクトに変換
	/// </summary>
	public static T Deserialize<T>( string strJson, EMODE eMode )
	{
		return JsonSerializer.Deserialize<T>( strJson, s_cOptions );
	}
}
