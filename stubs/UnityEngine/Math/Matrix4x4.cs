// Stand-in for Unity (UnityEngine): Matrix4x4 (fields mRowColumn, column vectors) with TRS, inverse, projection.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Matrix4x4, this stub has no == or != operators (Unity compares the columns
	/// with Vector4's approximate ==), and no zero, transpose, GetColumn or SetTRS members, so
	/// equality here is only the exact per-element Equals.
	/// </summary>
	[Serializable]
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 identity => new Matrix4x4 { m00 = 1f, m11 = 1f, m22 = 1f, m33 = 1f };

		// 列優先 (m00, m10, m20, m30, m01, ...) の添字
		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
					case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
					case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
					case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
					case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
					case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
					case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public float this[int row, int column]
		{
			get => this[row + column * 4];
			set => this[row + column * 4] = value;
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Vector3 vX = q * new Vector3(s.x, 0f, 0f);
			Vector3 vY = q * new Vector3(0f, s.y, 0f);
			Vector3 vZ = q * new Vector3(0f, 0f, s.z);
			return new Matrix4x4
			{
				m00 = vX.x, m10 = vX.y, m20 = vX.z,
				m01 = vY.x, m11 = vY.y, m21 = vY.z,
				m02 = vZ.x, m12 = vZ.y, m22 = vZ.z,
				m03 = pos.x, m13 = pos.y, m23 = pos.z, m33 = 1f,
			};
		}

		// OpenGL 式の透視投影 (Camera.projectionMatrix と同じ形)
		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float f = 1f / (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f);
			return new Matrix4x4
			{
				m00 = f / aspect,
				m11 = f,
				m22 = (zFar + zNear) / (zNear - zFar),
				m23 = 2f * zFar * zNear / (zNear - zFar),
				m32 = -1f,
			};
		}

		// 逆行列 (掃き出し法)。特異なら零行列
		public Matrix4x4 inverse
		{
			get
			{
				Span<double> a = stackalloc double[32];  // 4 行 x 8 列
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
						a[r * 8 + c] = this[r, c];
					a[r * 8 + 4 + r] = 1.0;
				}
				for (int c = 0; c < 4; c++)
				{
					int nPivot = c;
					for (int r = c + 1; r < 4; r++)
						if (Math.Abs(a[r * 8 + c]) > Math.Abs(a[nPivot * 8 + c]))
							nPivot = r;
					if (Math.Abs(a[nPivot * 8 + c]) < 1e-12)
						return new Matrix4x4();
					for (int k = 0; k < 8; k++)
					{
						double d = a[c * 8 + k]; a[c * 8 + k] = a[nPivot * 8 + k]; a[nPivot * 8 + k] = d;
					}
					double dDiv = a[c * 8 + c];
					for (int k = 0; k < 8; k++)
						a[c * 8 + k] /= dDiv;
					for (int r = 0; r < 4; r++)
					{
						if (r == c)
							continue;
						double dMul = a[r * 8 + c];
						for (int k = 0; k < 8; k++)
							a[r * 8 + k] -= dMul * a[c * 8 + k];
					}
				}
				Matrix4x4 m = new Matrix4x4();
				for (int r = 0; r < 4; r++)
					for (int c = 0; c < 4; c++)
						m[r, c] = (float)a[r * 8 + 4 + c];
				return m;
			}
		}

		public Vector3 MultiplyPoint(Vector3 point)
		{
			Vector4 v = this * new Vector4(point.x, point.y, point.z, 1f);
			float w = 1f / v.w;
			return new Vector3(v.x * w, v.y * w, v.z * w);
		}

		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			return new Vector3(
				m00 * point.x + m01 * point.y + m02 * point.z + m03,
				m10 * point.x + m11 * point.y + m12 * point.z + m13,
				m20 * point.x + m21 * point.y + m22 * point.z + m23);
		}

		public Vector3 MultiplyVector(Vector3 vector)
		{
			return new Vector3(
				m00 * vector.x + m01 * vector.y + m02 * vector.z,
				m10 * vector.x + m11 * vector.y + m12 * vector.z,
				m20 * vector.x + m21 * vector.y + m22 * vector.z);
		}

		public static Matrix4x4 operator *(Matrix4x4 lhs, Matrix4x4 rhs)
		{
			// 添字を通さず各要素を書き下す(毎フレーム多く呼ばれるので)。足す順は行 r・列 c ごとに lhs[r,0]*rhs[0,c] から
			return new Matrix4x4
			{
				m00 = lhs.m00 * rhs.m00 + lhs.m01 * rhs.m10 + lhs.m02 * rhs.m20 + lhs.m03 * rhs.m30,
				m01 = lhs.m00 * rhs.m01 + lhs.m01 * rhs.m11 + lhs.m02 * rhs.m21 + lhs.m03 * rhs.m31,
				m02 = lhs.m00 * rhs.m02 + lhs.m01 * rhs.m12 + lhs.m02 * rhs.m22 + lhs.m03 * rhs.m32,
				m03 = lhs.m00 * rhs.m03 + lhs.m01 * rhs.m13 + lhs.m02 * rhs.m23 + lhs.m03 * rhs.m33,
				m10 = lhs.m10 * rhs.m00 + lhs.m11 * rhs.m10 + lhs.m12 * rhs.m20 + lhs.m13 * rhs.m30,
				m11 = lhs.m10 * rhs.m01 + lhs.m11 * rhs.m11 + lhs.m12 * rhs.m21 + lhs.m13 * rhs.m31,
				m12 = lhs.m10 * rhs.m02 + lhs.m11 * rhs.m12 + lhs.m12 * rhs.m22 + lhs.m13 * rhs.m32,
				m13 = lhs.m10 * rhs.m03 + lhs.m11 * rhs.m13 + lhs.m12 * rhs.m23 + lhs.m13 * rhs.m33,
				m20 = lhs.m20 * rhs.m00 + lhs.m21 * rhs.m10 + lhs.m22 * rhs.m20 + lhs.m23 * rhs.m30,
				m21 = lhs.m20 * rhs.m01 + lhs.m21 * rhs.m11 + lhs.m22 * rhs.m21 + lhs.m23 * rhs.m31,
				m22 = lhs.m20 * rhs.m02 + lhs.m21 * rhs.m12 + lhs.m22 * rhs.m22 + lhs.m23 * rhs.m32,
				m23 = lhs.m20 * rhs.m03 + lhs.m21 * rhs.m13 + lhs.m22 * rhs.m23 + lhs.m23 * rhs.m33,
				m30 = lhs.m30 * rhs.m00 + lhs.m31 * rhs.m10 + lhs.m32 * rhs.m20 + lhs.m33 * rhs.m30,
				m31 = lhs.m30 * rhs.m01 + lhs.m31 * rhs.m11 + lhs.m32 * rhs.m21 + lhs.m33 * rhs.m31,
				m32 = lhs.m30 * rhs.m02 + lhs.m31 * rhs.m12 + lhs.m32 * rhs.m22 + lhs.m33 * rhs.m32,
				m33 = lhs.m30 * rhs.m03 + lhs.m31 * rhs.m13 + lhs.m32 * rhs.m23 + lhs.m33 * rhs.m33,
			};
		}

		public static Vector4 operator *(Matrix4x4 lhs, Vector4 vector)
		{
			return new Vector4(
				lhs.m00 * vector.x + lhs.m01 * vector.y + lhs.m02 * vector.z + lhs.m03 * vector.w,
				lhs.m10 * vector.x + lhs.m11 * vector.y + lhs.m12 * vector.z + lhs.m13 * vector.w,
				lhs.m20 * vector.x + lhs.m21 * vector.y + lhs.m22 * vector.z + lhs.m23 * vector.w,
				lhs.m30 * vector.x + lhs.m31 * vector.y + lhs.m32 * vector.z + lhs.m33 * vector.w);
		}

		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++)
				if (!this[i].Equals(other[i]))
					return false;
			return true;
		}

		public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);

		public override int GetHashCode()
		{
			int nHash = 0;
			for (int i = 0; i < 16; i++)
				nHash = nHash * 31 + this[i].GetHashCode();
			return nHash;
		}
	}
}
