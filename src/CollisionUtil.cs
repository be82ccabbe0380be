/*
 * Wraps Physics.Raycast so that each hit is stored in one shared static slot. The hit is copied
 * into the caller's ref argument only when something was hit, so that argument keeps its old value
 * on a miss. RaycastOwnerBeams casts from the creation point toward the target, limited to the
 * distance between the two points.
 */
using UnityEngine;

/// <summary>
///	衝突方向
/// </summary>
public enum ECOLLISION_DIRECTION : int
{
	eNONE   = -1,
eLEFT   = 0,
	eUP,
	eRIGHT,
	eDOWN,

	END,
}

public static class CollisionUtil
{
	private const int MAX_RAYCAST_BUFFER = 1;

	/// <summary>
	/// One slot is shared by every call, and each later call overwrites it. That is why the hit is
	/// copied out before returning.
	/// </summary>
	private static RaycastHit[] s_cRaycastHits = new RaycastHit[MAX_RAYCAST_BUFFER];

	public static bool Raycast(ref Vector3 vPos,ref Vector3 vDir, ref RaycastHit cHit,float fDist, int nMask )
	{
		bool bReslut = false;

		bReslut = Physics.Raycast( vPos, vDir, out s_cRaycastHits[0], fDist, nMask);

		if(bReslut)
		{
			cHit = s_cRaycastHits[0];
		}

		return bReslut;
	}

	public static bool Raycast( ref Ray cRay,ref RaycastHit cRaycastHit)
	{
		bool bReslut = false;

		bReslut = Physics.Raycast( cRay, out s_cRaycastHits[0]);

		if( bReslut )
		{
			cRaycastHit = s_cRaycastHits[0];
		}

		return bReslut;
	
	}



	/// <summary>
	/// レイを飛ばして当たり判定を行う
	/// </summary>
	/// <param name="vTargetPos">目標位置</param>
	/// <param name="vCreatePos">生成位置</param>
	/// <param name="vMask">電流を通すのに必要なマスク</param>
	/// <returns>自分の出したビームが当たる場所</returns>
	public static bool RaycastOwnerBeams( ref RaycastHit cHit ,Vector3 vTargetPos,Vector3 vCreatePos,int nRaycastMask  )
	{
		Vector3 vNormalDir = vTargetPos - vCreatePos;
		
		// ビームの方向を取る
		Vector3 vHitDir = vNormalDir.normalized;
		
		// ビームの距離を取る
		float vHitDist = vNormalDir.magnitude;

		bool bResult = false;
		bResult = CollisionUtil.Raycast(ref vCreatePos, ref vNormalDir, ref cHit, vHitDist, nRaycastMask);

		return bResult;
	}

	
}
