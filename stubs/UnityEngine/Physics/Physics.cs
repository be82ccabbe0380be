// Stand-in for Unity (UnityEngine): Physics queries (ray against the live colliders' world boxes) and the ignored collision pairs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>レイの当たり(ゲームは中身を読まないので内部の値だけ)</summary>
	public struct RaycastHit
	{
		internal Collider m_cCollider;
		internal Vector3 m_vPoint, m_vNormal;
		internal float m_fDistance;
	}

	public static class Physics
	{
		/// <summary>"Ignore Raycast"(レイヤー 2)以外</summary>
		const int DEFAULT_RAYCAST_LAYERS = ~(1 << 2);

		/// <summary>衝突を無視する組(インスタンス ID の組)</summary>
		static readonly HashSet<KeyValuePair<int, int>> s_setIgnored = new HashSet<KeyValuePair<int, int>>();

		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
		{
			if (collider1 == null || collider2 == null) return;
			int a = collider1.GetInstanceID(), b = collider2.GetInstanceID();
			var key = new KeyValuePair<int, int>(Math.Min(a, b), Math.Max(a, b));
			if (ignore) s_setIgnored.Add(key);
			else s_setIgnored.Remove(key);
		}

		public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS)
		{
			return RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask);
		}

		/// <summary>アクティブで有効なコライダーの箱に当て、近い順に results に詰めて数を返す(始点が中にある箱には当たらない)</summary>
		public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS)
		{
			var vDir = direction.normalized;
			if (vDir == Vector3.zero) return 0;
			var lst = new List<RaycastHit>();
			foreach (var go in PlayerLoop.SceneObjects())
			{
				if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) continue;
				foreach (var c in go.m_lstComponents)
				{
					var col = c as Collider;
					Vector3 vMin, vMax, vNormal;
					float t;
					if (col == null || col.m_bDestroyed || !col.enabled || !col.GetWorldBounds(out vMin, out vMax)) continue;
					if (!RayBox(origin, vDir, vMin, vMax, out t, out vNormal) || t > maxDistance) continue;
					lst.Add(new RaycastHit { m_cCollider = col, m_vPoint = origin + vDir * t, m_vNormal = vNormal, m_fDistance = t });
				}
			}
			lst.Sort((x, y) => x.m_fDistance.CompareTo(y.m_fDistance));
			int n = Math.Min(lst.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = lst[i];
			return n;
		}

		/// <summary>レイと軸平行の箱(スラブ法)。入る面までの距離と面の法線</summary>
		static bool RayBox(Vector3 o, Vector3 d, Vector3 vMin, Vector3 vMax, out float fHit, out Vector3 vNormal)
		{
			float[] ao = { o.x, o.y, o.z }, ad = { d.x, d.y, d.z }, aMin = { vMin.x, vMin.y, vMin.z }, aMax = { vMax.x, vMax.y, vMax.z };
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int nAxis = -1;
			fHit = 0f;
			vNormal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(ad[i]) < 1e-8f)
				{
					if (ao[i] < aMin[i] || ao[i] > aMax[i]) return false;
					continue;
				}
				float t1 = (aMin[i] - ao[i]) / ad[i], t2 = (aMax[i] - ao[i]) / ad[i];
				if (t1 > t2) { float f = t1; t1 = t2; t2 = f; }
				if (t1 > tNear) { tNear = t1; nAxis = i; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			if (nAxis < 0 || tNear < 0f) return false;
			fHit = tNear;
			float s = ad[nAxis] > 0f ? -1f : 1f;
			vNormal = new Vector3(nAxis == 0 ? s : 0f, nAxis == 1 ? s : 0f, nAxis == 2 ? s : 0f);
			return true;
		}
	}
}
