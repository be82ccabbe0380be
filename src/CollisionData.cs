using UnityEngine;

/// <summary>
/// 中のデータ構造
/// </summary>
[System.Serializable]
public class CollisionData
{
	/// <summary>
	/// 当たり判定しているか
	/// </summary>;
	public bool m_bIsCollision = false;
	/// <summary>
	/// 当たった方向
	/// </summary>
	public ECOLLISION_DIRECTION m_eColDir = ECOLLISION_DIRECTION.eNONE;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="eColDir">当たった方向</param>
    /// <param name="bIsCollision">当たり判定しているか</param>
    public CollisionData( ECOLLISION_DIRECTION eColDir, bool bIsCollision )
	{
		// The constructor copies both values as given and does not reject a direction of eNONE
		// paired with true.
		this.m_eColDir = eColDir;
		this.m_bIsCollision = bIsCollision;
	}
}
