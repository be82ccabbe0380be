// Stand-in for Unity (UnityEngine): colliders holding their shape; world bounds come from the transform (used by Physics raycasts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		/// <summary>生きているコライダー(物理の押し出しで全オブジェクトをたどらないため)</summary>
		internal static readonly HashSet<Collider> s_setAlive = new HashSet<Collider>();
		public Collider() { s_setAlive.Add(this); }
		internal override void OnDestroyInternal()
		{
			s_setAlive.Remove(this);
			base.OnDestroyInternal();
		}

		public bool enabled { get; set; } = true;
		/// <summary>トリガー(重なりを知らせるだけで押し出さない)</summary>
		public bool isTrigger { get; set; }
		/// <summary>自分か親にある Rigidbody</summary>
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>ワールド座標の軸平行の箱(形が分からなければ false)</summary>
		internal virtual bool GetWorldBounds(out Vector3 vMin, out Vector3 vMax)
		{
			vMin = vMax = Vector3.zero;
			return false;
		}

		/// <summary>ローカルの箱(中心, 大きさ)を包むワールドの軸平行の箱</summary>
		internal bool LocalBoxToWorld(Vector3 vCenter, Vector3 vSize, out Vector3 vMin, out Vector3 vMax)
		{
			// Raycasts and pushes in this stub use this enclosing axis-aligned box, unlike Unity,
			// which tests the collider's true shape; a unit cube turned 45° about Y gets a
			// half-width of about 0.71 on X and Z.
			var m = transform.localToWorldMatrix;
			var c = m.MultiplyPoint3x4(vCenter);
			var h = vSize * 0.5f;
			var e = new Vector3(
				Math.Abs(m.m00) * h.x + Math.Abs(m.m01) * h.y + Math.Abs(m.m02) * h.z,
				Math.Abs(m.m10) * h.x + Math.Abs(m.m11) * h.y + Math.Abs(m.m12) * h.z,
				Math.Abs(m.m20) * h.x + Math.Abs(m.m21) * h.y + Math.Abs(m.m22) * h.z);
			vMin = c - e;
			vMax = c + e;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public Vector3 size { get; set; } = Vector3.one;

		internal override bool GetWorldBounds(out Vector3 vMin, out Vector3 vMax) { return LocalBoxToWorld(center, size, out vMin, out vMax); }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;

		/// <summary>半径は拡大率の一番大きい軸に合わせる(Unity と同じ)</summary>
		internal override bool GetWorldBounds(out Vector3 vMin, out Vector3 vMax)
		{
			var s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			var c = transform.TransformPoint(center);
			var e = new Vector3(r, r, r);
			vMin = c - e;
			vMax = c + e;
			return true;
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; } = Vector3.zero;
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		/// <summary>軸(0=X, 1=Y, 2=Z)</summary>
		public int direction { get; set; } = 1;

		internal override bool GetWorldBounds(out Vector3 vMin, out Vector3 vMax)
		{
			float d = radius * 2f, l = Math.Max(height, d);
			var vSize = new Vector3(direction == 0 ? l : d, direction == 1 ? l : d, direction == 2 ? l : d);
			return LocalBoxToWorld(center, vSize, out vMin, out vMax);
		}
	}

	/// <summary>メッシュの当たり。形は見ない(レイは当たらない)</summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}
}
