using UnityEngine;

/// <summary>
/// フィールド上のマス番号(x:横, y:奥)
/// </summary>
[System.Serializable]
public struct FieldAddress
{
	/// <summary>
	/// 横方向のマス番号
	/// </summary>
	public int x;

	/// <summary>
	/// 奥方向のマス番号(ワールドのZ)
	/// </summary>
	public int y;

	/// <summary>
	/// どのマスも指さないアドレス
	/// </summary>
	public static FieldAddress MaxAddress
	{
		get { return new FieldAddress(int.MaxValue, int.MaxValue); }
	}

	/// <summary>
	/// マス番号から生成
	/// </summary>
	public FieldAddress(int nX, int nY)
	{
		x = nX;
		y = nY;
	}

	/// <summary>
	/// 座標(X,Z)から生成。一番近いマスに丸める
	/// </summary>
	public FieldAddress(float fX, float fZ)
	{
		// World Z becomes y, so X 2.4 and Z 3.6 give the address (2, 4).
		x = BattleUtility.RoundToInt(fX);
		y = BattleUtility.RoundToInt(fZ);
	}

	/// <summary>
	/// マス番号を設定
	/// </summary>
	public void Set(int nX, int nY)
	{
		x = nX;
		y = nY;
	}
}
