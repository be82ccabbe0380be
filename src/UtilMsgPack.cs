/// <summary>
/// MessagePackのシリアライズ処理
/// マスターデータとセーブデータの変換に使う
/// </summary>
public static class UtilMsgPack
{
	/// <summary>
	/// 変換器（使い回す）
	/// </summary>
	private static MsgPack.ObjectPacker s_cObjPacker = new MsgPack.ObjectPacker();

	/// <summary>
	/// オブジェクトをバイト列に変換
	/// </summary>
	public static byte[] Serialize<T>( T cObject )
	{
		// Every call goes through the single shared packer held in the static field.
		return s_cObjPacker.Pack( cObject );
	}

	/// <summary>
	/// バイト列をオブジェクトに変換
	/// </summary>
	public static T Deserialize<T>( byte[] aBytes )
	{
		// T must match the type that produced the bytes.
		return s_cObjPacker.Unpack<T>( aBytes );
	}
}
