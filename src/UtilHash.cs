/// <summary>
/// 文字列ハッシュ
/// </summary>
public static class UtilHash
{
	/// <summary>
	/// Unity(Mono)の string.GetHashCode と同じ値を返す
	/// データや定数に保存されたハッシュと比べるときに使う(.NET の GetHashCode は実行ごとに変わるため)
	/// </summary>
	public static int GetStringHash(string str)
	{
		int nHash = 0;
		for (int i = 0; i < str.Length; ++i)
		{
			// unchecked lets overflow wrap around. For example, "ab" gives 97*31+98 = 3105.
			nHash = unchecked(nHash * 31 + str[i]);
		}
		return nHash;
	}
}
