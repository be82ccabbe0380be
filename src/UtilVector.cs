/*
 * Static vector helpers for Unity: rotation about one axis by an angle in radians, full and
 * XZ-plane distances, heading angles from Atan2, quadratic and cubic Bézier evaluation, projecting
 * the mouse pointer onto a horizontal plane, wrapping angles into a range, and copying or parsing
 * three or four floats. Every method takes its vectors through ref or out parameters and writes
 * vector results into the caller's variable. No state is kept between calls. GetDistance builds on
 * GetDistanceSqr, GetMouseField3D on NoClampLerp, and the Vector3 clip overloads on their float
 * forms.
 */
using UnityEngine;

/// <summary>
/// ベクトル関連のクラス
/// </summary>
public class UtilVector
{
	//========================================
	// [public]
	//========================================
	/// <summary>
	/// Z軸回転
	/// </summary>
	public static void RotateZ(ref Vector2 rvVec, float fZ)
	{
		// Both originals are saved first because the y line still needs the unrotated x. The
		// rotation is counter-clockwise, so (1,0) rotated by π/2 gives about (0,1).
		float fX = rvVec.x;
		float fY = rvVec.y;
		rvVec.x = (fX * Mathf.Cos(fZ)) - (fY * Mathf.Sin(fZ));
		rvVec.y = (fX * Mathf.Sin(fZ)) + (fY * Mathf.Cos(fZ));
	}

	///==============================
	/// <summary>
	/// X軸回転
	/// </summary>
	public static void RotateX(ref Vector3 rvVec, float fX)
	{
		// Only y and z change, so x is kept as is; (0,1,0) rotated by π/2 gives about (0,0,1).
		float fY = rvVec.y;
		float fZ = rvVec.z;
		rvVec.y = (fY * Mathf.Cos(fX)) - (fZ * Mathf.Sin(fX));
		rvVec.z = (fY * Mathf.Sin(fX)) + (fZ * Mathf.Cos(fX));
	}
	/// <summary>
	/// Y軸回転
	/// </summary>
	public static void RotateY(ref Vector3 rvVec, float fY)
	{
		// The pair is taken in z, x order, so (0,0,1) rotated by π/2 gives about (1,0,0), and y is
		// kept.
		float fZ = rvVec.z;
		float fX = rvVec.x;
		rvVec.z = (fZ * Mathf.Cos(fY)) - (fX * Mathf.Sin(fY));
		rvVec.x = (fZ * Mathf.Sin(fY)) + (fX * Mathf.Cos(fY));
	}
	/// <summary>
	/// Z軸回転
	/// </summary>
	public static void RotateZ(ref Vector3 rvVec, float fZ)
	{
		// Same formula as the Vector2 overload, with z passed through unchanged.
		float fX = rvVec.x;
		float fY = rvVec.y;
		rvVec.x = (fX * Mathf.Cos(fZ)) - (fY * Mathf.Sin(fZ));
		rvVec.y = (fX * Mathf.Sin(fZ)) + (fY * Mathf.Cos(fZ));
	}


	///==============================
	/// <summary>
	/// X軸回転
	/// </summary>
	public static void RotateX(ref Vector4 rvVec, float fX)
	{
		// In the Vector4 overloads w is never touched, nor is the component along the rotation
		// axis.
		float fY = rvVec.y;
		float fZ = rvVec.z;
		rvVec.y = (fY * Mathf.Cos(fX)) - (fZ * Mathf.Sin(fX));
		rvVec.z = (fY * Mathf.Sin(fX)) + (fZ * Mathf.Cos(fX));
	}
	/// <summary>
	/// Y軸回転
	/// </summary>
	public static void RotateY(ref Vector4 rvVec, float fY)
	{
		float fZ = rvVec.z;
		float fX = rvVec.x;
		rvVec.z = (fZ * Mathf.Cos(fY)) - (fX * Mathf.Sin(fY));
		rvVec.x = (fZ * Mathf.Sin(fY)) + (fX * Mathf.Cos(fY));
	}
	/// <summary>
	/// Z軸回転
	/// </summary>
	public static void RotateZ(ref Vector4 rvVec, float fZ)
	{
		float fX = rvVec.x;
		float fY = rvVec.y;
		rvVec.x = (fX * Mathf.Cos(fZ)) - (fY * Mathf.Sin(fZ));
		rvVec.y = (fX * Mathf.Sin(fZ)) + (fY * Mathf.Cos(fZ));
	}










	///==============================
	/// <summary>
	/// ２つのポジション間の距離を得る
	/// </summary>
	public static float GetDistance(ref Vector3 rvPos1, ref Vector3 rvPos2)
	{
		// Square root of GetDistanceSqr; from (0,0,0) to (3,4,0) the square is 25 and the result
		// 5.
		float fDistanceSqr = GetDistanceSqr(ref rvPos1, ref rvPos2);
		fDistanceSqr = Mathf.Sqrt(fDistanceSqr);
		return fDistanceSqr;
	}

	/// <summary>
	/// ２つのポジション間の距離の２乗を得る
	/// </summary>
	public static float GetDistanceSqr(ref Vector3 rvPos1, ref Vector3 rvPos2)
	{
		// No square root is taken, so this suits comparing against a squared threshold.
		float fX, fY, fZ;
		fX = rvPos2.x - rvPos1.x;
		fY = rvPos2.y - rvPos1.y;
		fZ = rvPos2.z - rvPos1.z;
		return (fX * fX) + (fY * fY) + (fZ * fZ);
	}

	///==============================
	/// <summary>
	/// XZ平面での距離の２乗を得る
	/// </summary>
	public static float GetSqDistanceXZ(ref Vector3 rvPos1, ref Vector3 rvPos2)
	{
		// Height is ignored: (0,5,0) to (3,9,4) gives 9 + 16 = 25.
		float fX, fZ;
		fX = rvPos2.x - rvPos1.x;
		fZ = rvPos2.z - rvPos1.z;
		return (fX * fX) + (fZ * fZ);
	}
	/// <summary>
	/// Same sum as GetSqDistanceXZ, with the root taken inline.
	/// </summary>
	public static float GetDistanceXZ(ref Vector3 rvPos1, ref Vector3 rvPos2)
	{
		float fX, fZ;
		fX = rvPos2.x - rvPos1.x;
		fZ = rvPos2.z - rvPos1.z;
		return Mathf.Sqrt((fX * fX) + (fZ * fZ));
	}

	///==============================
	/// <summary>
	/// Z軸方向を得る
	/// </summary>
	public static float GetDirectionZ(ref Vector2 rvVec)
	{
		// The angle is measured from +y and grows counter-clockwise, in the range -π to π: (0,1)
		// gives 0 and (-1,0) gives π/2, which matches RotateZ turning (0,1) by π/2.
		return Mathf.Atan2(-rvVec.x, rvVec.y);
	}

	/// <summary>
	/// Z軸方向を得る
	/// </summary>
	public static float GetDirectionZ(ref Vector2 rvBase, ref Vector2 rvView)
	{
		// Normalizing leaves the Atan2 angle unchanged; when both points are the same, Unity's
		// Normalize yields a zero vector and the result is 0.
		Vector2 vVec = rvView - rvBase;
		vVec.Normalize();
		return Mathf.Atan2(-vVec.x, vVec.y);
	}

	///==============================
	/// <summary>
	/// X軸方向を得る
	/// </summary>
	public static float GetDirectionX(ref Vector3 rvVec)
	{
		// Measured from +z toward -y, matching RotateX: (0,-1,0) gives π/2, the angle that turns
		// (0,0,1) onto it.
		return Mathf.Atan2(-rvVec.y, rvVec.z);
	}

	/// <summary>
	/// X軸方向を得る
	/// </summary>
	public static float GetDirectionX(ref Vector3 rvBase, ref Vector3 rvView)
	{
		// x is cleared so that only the projection onto the YZ plane sets the angle.
		Vector3 vVec = rvView - rvBase;
		vVec.x = 0;
		vVec.Normalize();
		return Mathf.Atan2(-vVec.y, vVec.z);
	}

	/// <summary>
	/// Y軸方向を得る
	/// </summary>
	public static float GetDirectionY(ref Vector3 rvVec)
	{
		// Measured from +z toward +x: (1,0,0) gives π/2, matching RotateY turning (0,0,1) by π/2.
		return Mathf.Atan2(rvVec.x, rvVec.z);
	}
	
	/// <summary>
	/// Y軸方向を得る
	/// </summary>
	public static float GetDirectionY(ref Vector3 rvBase, ref Vector3 rvView)
	{
		// y is cleared, giving the heading on the ground plane; base (0,0,0) and view (1,5,1) give
		// π/4 whatever the height.
		Vector3 vVec = rvView - rvBase;
		vVec.y = 0;
		vVec.Normalize();
		return Mathf.Atan2(vVec.x, vVec.z);
	}

	/// <summary>
	/// Z軸方向を得る
	/// </summary>
	public static float GetDirectionZ(ref Vector3 rvVec)
	{
		return Mathf.Atan2(-rvVec.x, rvVec.y);
	}

	/// <summary>
	/// Z軸方向を得る
	/// </summary>
	public static float GetDirectionZ(ref Vector3 rvBase, ref Vector3 rvView)
	{
		// z is cleared so that only the XY projection counts, as in the Vector2 form.
		Vector3 vVec = rvView - rvBase;
		vVec.z = 0;
		vVec.Normalize();
		return Mathf.Atan2(-vVec.x, vVec.y);
	}

	/// <summary>
	/// X軸方向を得る
	/// </summary>
	public static float GetDirectionX(ref Vector4 rvVec)
	{
		return Mathf.Atan2(-rvVec.y, rvVec.z);
	}

	/// <summary>
	/// X軸方向を得る
	/// </summary>
	public static float GetDirectionX(ref Vector4 rvBase, ref Vector4 rvView)
	{
		// w is not cleared, but Normalize scales every component by the same factor, so the y to z
		// ratio and the angle stay the same.
		Vector4 vVec = rvView - rvBase;
		vVec.x = 0;
		vVec.Normalize();
		return Mathf.Atan2(-vVec.y, vVec.z);
	}

	/// <summary>
	/// Y軸方向を得る
	/// </summary>
	public static float GetDirectionY(ref Vector4 rvVec)
	{
		return Mathf.Atan2(rvVec.x, rvVec.z);
	}

	/// <summary>
	/// Y軸方向を得る
	/// </summary>
	public static float GetDirectionY(ref Vector4 rvBase, ref Vector4 rvView)
	{
		Vector4 vVec = rvView - rvBase;
		vVec.y = 0;
		vVec.Normalize();
		return Mathf.Atan2(vVec.x, vVec.z);
	}

	/// <summary>
	/// Z軸方向を得る
	/// </summary>
	public static float GetDirectionZ(ref Vector4 rvVec)
	{
		return Mathf.Atan2(-rvVec.x, rvVec.y);
	}

	/// <summary>
	/// Z軸方向を得る
	/// </summary>
	public static float GetDirectionZ(ref Vector4 rvBase, ref Vector4 rvView)
	{
		Vector4 vVec = rvView - rvBase;
		vVec.z = 0;
		vVec.Normalize();
		return Mathf.Atan2(-vVec.x, vVec.y);
	}









	/// <summary>
	/// 2次ベジェ補間
	/// </summary>
	public static void BSpline(ref Vector3 rvOut, ref Vector3 rvP0, ref Vector3 rvP1, ref Vector3 rvP2, float fRatio)
	{
		//Pn計算パラメーター
		float fParamP0;
		// Quadratic Bézier weights (1−t)², 2t(1−t) and t², which always sum to 1; at t = 0.5 they
		// are 0.25, 0.5 and 0.25. The curve starts at P0, ends at P2 and is only pulled toward P1.
		float fParamP1;

		//[0.0f : 1.0f]の間で収める
		fRatio = Mathf.Clamp01(fRatio);

		//Pnのパラメーター計算
		float fRatioSq = fRatio * fRatio;
		// fParamP1 holds 1−t and fParamP0 its square, the weight for P0. The clamp above keeps any
		// t beyond 1 at P2.
		fParamP1 = 1.0f - fRatio;
		fParamP0 = fParamP1 * fParamP1;

		//ベジェ補間
		rvOut.x = (rvP0.x * fParamP0) + (rvP1.x * 2.0f * fRatio * fParamP1) + (rvP2.x * fRatioSq);
		rvOut.y = (rvP0.y * fParamP0) + (rvP1.y * 2.0f * fRatio * fParamP1) + (rvP2.y * fRatioSq);
		rvOut.z = (rvP0.z * fParamP0) + (rvP1.z * 2.0f * fRatio * fParamP1) + (rvP2.z * fRatioSq);
	}
	/// <summary>
	/// Same as the Vector3 form, with w blended as well.
	/// </summary>
	public static void BSpline(ref Vector4 rvOut, ref Vector4 rvP0, ref Vector4 rvP1, ref Vector4 rvP2, float fRatio)
	{
		//Pn計算パラメーター
		float fParamP0;
		float fParamP1;

		//[0.0f : 1.0f]の間で収める
		fRatio = Mathf.Clamp01(fRatio);

		//Pnのパラメーター計算
		float fRatioSq = fRatio * fRatio;
		fParamP1 = 1.0f - fRatio;
		fParamP0 = fParamP1 * fParamP1;

		//ベジェ補間
		rvOut.x = (rvP0.x * fParamP0) + (rvP1.x * 2.0f * fRatio * fParamP1) + (rvP2.x * fRatioSq);
		rvOut.y = (rvP0.y * fParamP0) + (rvP1.y * 2.0f * fRatio * fParamP1) + (rvP2.y * fRatioSq);
		rvOut.z = (rvP0.z * fParamP0) + (rvP1.z * 2.0f * fRatio * fParamP1) + (rvP2.z * fRatioSq);
		rvOut.w = (rvP0.w * fParamP0) + (rvP1.w * 2.0f * fRatio * fParamP1) + (rvP2.w * fRatioSq);
	}

	/// <summary>
	/// 3次ベジェ補間
	/// </summary>
	public static void Bezier(ref Vector3 rvOut, ref Vector3 rvP0, ref Vector3 rvP1, ref Vector3 rvP2, ref Vector3 rvP3, float fRatio)
	{
		//Pn計算パラメーター
		float fParamP0;
		// Cubic weights (1−t)³, 3t(1−t)², 3t²(1−t) and t³; at t = 0.5 they are 0.125, 0.375, 0.375
		// and 0.125.
		float fParamP1;

		//[0.0f : 1.0f]の間で収める
		fRatio = Mathf.Clamp01(fRatio);

		//Pnのパラメーター計算
		float fParam = 1.0f - fRatio;
		float fRatioSq = fRatio * fRatio;
		// fParamP1 is (1−t)² and fParamP0 is (1−t)³, reused in every component line below.
		fParamP1 = fParam * fParam;
		float fRatioCb = fRatio * fRatioSq;
		fParamP0 = fParam * fParamP1;

		//ベジェ補間
		rvOut.x = (rvP0.x * fParamP0) + (rvP1.x * 3.0f * fRatio * fParamP1) + (rvP2.x * 3.0f * fRatioSq * fParam) + (rvP3.x * fRatioCb);
		rvOut.y = (rvP0.y * fParamP0) + (rvP1.y * 3.0f * fRatio * fParamP1) + (rvP2.y * 3.0f * fRatioSq * fParam) + (rvP3.y * fRatioCb);
		rvOut.z = (rvP0.z * fParamP0) + (rvP1.z * 3.0f * fRatio * fParamP1) + (rvP2.z * 3.0f * fRatioSq * fParam) + (rvP3.z * fRatioCb);
	}
	/// <summary>
	/// 3次ベジェ補間
	/// </summary>
	public static void Bezier(ref Vector4 rvOut, ref Vector4 rvP0, ref Vector4 rvP1, ref Vector4 rvP2, ref Vector4 rvP3, float fRatio)
	{
		//Pn計算パラメーター
		float fParamP0;
		float fParamP1;

		//[0.0f : 1.0f]の間で収める
		fRatio = Mathf.Clamp01(fRatio);

		//Pnのパラメーター計算
		float fParam = 1.0f - fRatio;
		float fRatioSq = fRatio * fRatio;
		fParamP1 = fParam * fParam;
		float fRatioCb = fRatio * fRatioSq;
		fParamP0 = fParam * fParamP1;

		//ベジェ補間
		rvOut.x = (rvP0.x * fParamP0) + (rvP1.x * 3.0f * fRatio * fParamP1) + (rvP2.x * 3.0f * fRatioSq * fParam) + (rvP3.x * fRatioCb);
		rvOut.y = (rvP0.y * fParamP0) + (rvP1.y * 3.0f * fRatio * fParamP1) + (rvP2.y * 3.0f * fRatioSq * fParam) + (rvP3.y * fRatioCb);
		rvOut.z = (rvP0.z * fParamP0) + (rvP1.z * 3.0f * fRatio * fParamP1) + (rvP2.z * 3.0f * fRatioSq * fParam) + (rvP3.z * fRatioCb);
		rvOut.w = (rvP0.w * fParamP0) + (rvP1.w * 3.0f * fRatio * fParamP1) + (rvP2.w * 3.0f * fRatioSq * fParam) + (rvP3.w * fRatioCb);
	}

	/// <summary>
	/// マウス座標を３次元ベクトルに直す
	/// </summary>
	public static void GetMouseField3D(ref Vector3 rvPos, Camera cCamera, float fOfsH = 0.0f)
	{
		//マウスの座標からカメラ座標系のベクトルを取得する
		//「カメラ→フィールド」のベクトルの取得
		Vector3 vMousePos = Input.mousePosition;
		// Input.mousePosition has a z of 0, so the first point is at depth 0. The copy is then
		// given a depth equal to that point's world height, which makes it a second point on the
		// same pointer ray.
		Vector3 vMousePos0 = vMousePos;
		vMousePos = cCamera.ScreenToWorldPoint(vMousePos);
		vMousePos0.z = vMousePos.y;
		vMousePos0 = cCamera.ScreenToWorldPoint(vMousePos0);

		//視点の高さ分を考慮
		vMousePos.y -= fOfsH;
		// Both points are shifted by fOfsH, so the blend below lands where the ray meets the plane
		// y = fOfsH. rvPos gets that x and z, but its y ends at 0 rather than fOfsH.
		vMousePos0.y -= fOfsH;

		//比率
		float fDiffY = vMousePos.y - vMousePos0.y;
		// Ratio a/(a−b) is where the shifted y reaches 0; with y of 10 and 5 it is 2, past the
		// second point. If the ray does not drop by more than 0.00001, the ratio of 1 returns the
		// second point.
		float fRatio = (fDiffY > 0.00001f) ? vMousePos.y / fDiffY : 1.0f;

		//連続線形補間
		NoClampLerp(ref rvPos, ref vMousePos, ref vMousePos0, fRatio);
	}

	/// <summary>
	/// 補間クランプなし線形補間
	/// </summary>
	public static void NoClampLerp(ref Vector3 rvOut, ref Vector3 rvBase, ref Vector3 rvNext, float fRatio)
	{
		// With no clamp, a ratio above 1 extrapolates: base 0, next 1 and ratio 2 give 2.
		float fBase = 1.0f - fRatio;
		rvOut.x = (rvBase.x * fBase) + (rvNext.x * fRatio);
		rvOut.y = (rvBase.y * fBase) + (rvNext.y * fRatio);
		rvOut.z = (rvBase.z * fBase) + (rvNext.z * fRatio);
	}

	/// <summary>
	/// ループする数値の範囲をクリップ
	/// </summary>
	public static void ClipLoopRange(ref float fValue, float fRange)
	{
		while(fValue > fRange) fValue = fValue - (fRange * 2.0f);
		while(fValue < -fRange) fValue = fValue + (fRange * 2.0f);
	}

	/// <summary>
	/// オイラー角のループクリップ(度数)
	/// </summary>
	public static void ClipEulerDegree(ref float fDegree)
	{
		while(fDegree > 180.0f) fDegree = fDegree - 360.0f;
		while(fDegree < -180.0f) fDegree = fDegree + 360.0f;
	}
	/// <summary>
	/// Each component is stepped by whole turns into -180 to 180, and both ends are kept; (190,
	/// -200, 540) becomes (-170, 160, 180).
	/// </summary>
	public static void ClipEulerDegree(ref Vector3 rvEuler)
	{
		ClipEulerDegree(ref rvEuler.x);
		ClipEulerDegree(ref rvEuler.y);
		ClipEulerDegree(ref rvEuler.z);
	}

	/// <summary>
	/// オイラー角のループクリップ(ラジアン)
	/// </summary>
	public static void ClipEulerRadian(ref float fRadian)
	{
		while(fRadian > Mathf.PI) fRadian = fRadian - (Mathf.PI * 2.0f);
		while(fRadian < -Mathf.PI) fRadian = fRadian + (Mathf.PI * 2.0f);
	}
	/// <summary>
	/// Each component ends in -π to π, one 2π step at a time.
	/// </summary>
	public static void ClipEulerRadian(ref Vector3 rvEuler)
	{
		ClipEulerRadian(ref rvEuler.x);
		ClipEulerRadian(ref rvEuler.y);
		ClipEulerRadian(ref rvEuler.z);
	}









	///==============================
	/// <summary>
	/// 配列のコピー( Vector3 )
	/// </summary>
	public static void Copy(out Vector3 rv, ref float[] afValue)
	{
		// afValue needs at least three entries or indexing throws; extra entries are ignored.
		rv.x = afValue[ 0 ];
		rv.y = afValue[ 1 ];
		rv.z = afValue[ 2 ];
	}

	/// <summary>
	/// 配列のコピー( Vector4 )
	/// </summary>
	public static void Copy(out Vector4 rv, ref float[] afValue)
	{
		// Needs four entries; w comes from index 3.
		rv.x = afValue[ 0 ];
		rv.y = afValue[ 1 ];
		rv.z = afValue[ 2 ];
		rv.w = afValue[ 3 ];
	}

	///==============================
	/// <summary>
	/// パース可能か？( Vector3 )
	/// </summary>
	public static bool TryParse(out Vector3 rvPos, ref string[] astrPos)
	{
		// Counts the successful parses, so the result is true only when all three succeed.
		// float.TryParse writes 0 for a failed entry, so {"1","x","3"} yields (1,0,3) and false.
		// Parsing uses the current culture, and entries after the third are ignored.
		int nRes = 0;
		if( astrPos.Length >= 3 )
		{
			nRes += float.TryParse( astrPos[ 0 ], out rvPos.x ) ? 1 : 0;
			nRes += float.TryParse( astrPos[ 1 ], out rvPos.y ) ? 1 : 0;
			nRes += float.TryParse( astrPos[ 2 ], out rvPos.z ) ? 1 : 0;
		}
		else
		{
			// The out parameter must be assigned on this path too, so it gets GlobalParam.vZero
			// and the method returns false.
			rvPos = GlobalParam.vZero;
		}
		return nRes >= 3;
	}

	public static bool TryParse(out float[] avPos, ref string[] astrPos)
	{
		int nRes = 0;
		// A new three-element array is allocated on every call. With fewer than three strings it
		// holds zeros and the result is false.
		avPos = new float[ 3 ];
		if( astrPos.Length >= 3 )
		{
			nRes += float.TryParse( astrPos[ 0 ], out avPos[ 0 ] ) ? 1 : 0;
			nRes += float.TryParse( astrPos[ 1 ], out avPos[ 1 ] ) ? 1 : 0;
			nRes += float.TryParse( astrPos[ 2 ], out avPos[ 2 ] ) ? 1 : 0;
		}
		else
		{
			avPos[ 0 ] = 0;
			avPos[ 1 ] = 0;
			avPos[ 2 ] = 0;
		}
		return nRes >= 3;
	}
}
