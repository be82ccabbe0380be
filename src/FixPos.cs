using UnityEngine;

/// <summary>
/// X・Z 座標の組.
/// </summary>
public struct FixPos
{
	/// <summary>
	/// X.
	/// </summary>
	public float fX;

	/// <summary>
	/// Z.
	/// </summary>
	public float fZ;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="x"></param>
	/// <param name="z"></param>
	public FixPos( float x, float z )
	{
		this.fX = x;
		this.fZ = z;
	}

	/// <summary>
	/// 現在の数値変更用.
	/// </summary>
	/// <param name="x"></param>
	/// <param name="z"></param>
	public void Set( float x, float z )
	{
		this.fX = x;
		this.fZ = z;
	}
}
