// Stand-in for Unity (UnityEngine): Quaternion with Unity's maths (Euler angles in Z, X, Y order).
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Quaternion : IEquatable<Quaternion>
	{
		public const float kEpsilon = 1E-06f;

		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

		public static Quaternion Inverse(Quaternion q)
		{
			float fSqr = Dot(q, q);
			return fSqr > 0f ? new Quaternion(-q.x / fSqr, -q.y / fSqr, -q.z / fSqr, q.w / fSqr) : q;
		}

		// Unity は Z, X, Y の順に回す (q = qY * qX * qZ)
		public static Quaternion Euler(float x, float y, float z)
		{
			double dX = x * Math.PI / 360.0, dY = y * Math.PI / 360.0, dZ = z * Math.PI / 360.0;
			Quaternion qX = new Quaternion((float)Math.Sin(dX), 0f, 0f, (float)Math.Cos(dX));
			Quaternion qY = new Quaternion(0f, (float)Math.Sin(dY), 0f, (float)Math.Cos(dY));
			Quaternion qZ = new Quaternion(0f, 0f, (float)Math.Sin(dZ), (float)Math.Cos(dZ));
			return qY * qX * qZ;
		}

		public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

		/// <summary>
		/// This property is read-only in this stub, whereas Unity's eulerAngles can also be set.
		/// </summary>
		public Vector3 eulerAngles
		{
			get
			{
				double qx = x, qy = y, qz = z, qw = w;
				double fSqr = qx * qx + qy * qy + qz * qz + qw * qw;
				if (fSqr <= 0.0)
					return Vector3.zero;
				double s = 2.0 / fSqr;
				double m00 = 1.0 - s * (qy * qy + qz * qz), m02 = s * (qx * qz + qw * qy);
				double m10 = s * (qx * qy + qw * qz), m11 = 1.0 - s * (qx * qx + qz * qz), m12 = s * (qy * qz - qw * qx);
				double m20 = s * (qx * qz - qw * qy), m22 = 1.0 - s * (qx * qx + qy * qy);
				double dX = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -m12)));
				double dY, dZ;
				if (Math.Abs(m12) < 0.999999)
				{
					dY = Math.Atan2(m02, m22);
					dZ = Math.Atan2(m10, m11);
				}
				else
				{
					// ジンバルロック: Z を 0 にして Y に寄せる
					dY = Math.Atan2(-m20, m00);
					dZ = 0.0;
				}
				return new Vector3(Wrap360(dX), Wrap360(dY), Wrap360(dZ));
			}
		}

		private static float Wrap360(double dRad)
		{
			double dDeg = dRad * 180.0 / Math.PI;
			dDeg %= 360.0;
			if (dDeg < 0.0)
				dDeg += 360.0;
			return dDeg >= 360.0 ? 0f : (float)dDeg;
		}

		public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 vZ = forward.normalized;
			if (vZ == Vector3.zero)
				return identity;
			Vector3 vX = Vector3.Cross(upwards, vZ).normalized;
			if (vX == Vector3.zero)
			{
				// 上方向と平行: 前 (0,0,1) から forward へ回す
				Vector3 vAxis = Vector3.Cross(Vector3.forward, vZ);
				float fDot = Vector3.Dot(Vector3.forward, vZ);
				if (fDot < -0.999999f)
					return new Quaternion(0f, 1f, 0f, 0f);
				return Normalize(new Quaternion(vAxis.x, vAxis.y, vAxis.z, 1f + fDot));
			}
			Vector3 vY = Vector3.Cross(vZ, vX);
			return FromAxes(vX, vY, vZ);
		}

		// 正規直交な軸 (回転行列の列) から
		private static Quaternion FromAxes(Vector3 vX, Vector3 vY, Vector3 vZ)
		{
			float m00 = vX.x, m01 = vY.x, m02 = vZ.x;
			float m10 = vX.y, m11 = vY.y, m12 = vZ.y;
			float m20 = vX.z, m21 = vY.z, m22 = vZ.z;
			float fTrace = m00 + m11 + m22;
			float s;
			if (fTrace > 0f)
			{
				s = (float)Math.Sqrt(fTrace + 1f) * 2f;
				return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			if (m00 > m11 && m00 > m22)
			{
				s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			if (m11 > m22)
			{
				s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
			return new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
		}

		private static Quaternion Normalize(Quaternion q)
		{
			float fMag = (float)Math.Sqrt(Dot(q, q));
			return fMag < Mathf.Epsilon ? identity : new Quaternion(q.x / fMag, q.y / fMag, q.z / fMag, q.w / fMag);
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float fX = rotation.x * 2f, fY = rotation.y * 2f, fZ = rotation.z * 2f;
			float fXX = rotation.x * fX, fYY = rotation.y * fY, fZZ = rotation.z * fZ;
			float fXY = rotation.x * fY, fXZ = rotation.x * fZ, fYZ = rotation.y * fZ;
			float fWX = rotation.w * fX, fWY = rotation.w * fY, fWZ = rotation.w * fZ;
			return new Vector3(
				(1f - (fYY + fZZ)) * point.x + (fXY - fWZ) * point.y + (fXZ + fWY) * point.z,
				(fXY + fWZ) * point.x + (1f - (fXX + fZZ)) * point.y + (fYZ - fWX) * point.z,
				(fXZ - fWY) * point.x + (fYZ + fWX) * point.y + (1f - (fXX + fYY)) * point.z);
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs) => Dot(lhs, rhs) > 1f - kEpsilon;
		public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

		public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		public override bool Equals(object other) => other is Quaternion q && Equals(q);
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		public override string ToString()
			=> string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
	}
}
