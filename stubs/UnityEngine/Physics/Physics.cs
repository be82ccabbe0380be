// Stand-in for Unity (UnityEngine): Physics queries (ray against the live colliders' world boxes), ignored collision pairs, and pushing overlapping rigidbodies apart.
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
		/// <summary>重力加速度</summary>
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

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

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>一番近い当たり</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DEFAULT_RAYCAST_LAYERS)
		{
			var aHits = new RaycastHit[1];
			bool bHit = RaycastNonAlloc(origin, direction, aHits, maxDistance, layerMask) > 0;
			hitInfo = aHits[0];
			return bHit;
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
			// Sorting nearest-first is extra here: Unity leaves the order of RaycastNonAlloc
			// results undefined.
			lst.Sort((x, y) => x.m_fDistance.CompareTo(y.m_fDistance));
			int n = Math.Min(lst.Count, results.Length);
			for (int i = 0; i < n; i++) results[i] = lst[i];
			return n;
		}

		/// <summary>重なりとみなす深さ(接しているだけなら押し出さない)</summary>
		const float CONTACT_OFFSET = 0.001f;

		/// <summary>
		/// 物理の 1 ステップ(毎フレーム FixedUpdate の後にプレイヤーループが呼ぶ)。
		/// 動く剛体(キネマティックでない)のコライダーが他のコライダーに重なっていたら、一番浅い軸の向きに押し出す
		/// (固定された軸には押さない。相手も動く剛体なら半分ずつ)。その前に動く剛体を速度と重力で動かす
		/// </summary>
		internal static void Simulate()
		{
			// 速度(と重力・抵抗)で動かす。固定された軸には動かない。プレハブの中身の代わり(プレースホルダー)は設定が無いので動かさない
			float dt = Time.deltaTime;
			foreach (var rb in Rigidbody.s_setAlive)
			{
				var go = rb.gameObject;
				if (rb.m_bDestroyed || rb.isKinematic || go == null || go.m_bPlaceholder || !go.IsInScene || go.m_bDestroyed || !go.activeInHierarchy) continue;
				// Only linear velocity moves the body here: mass, angular velocity and rotation
				// take no part, and overlaps are later undone by shifting position with no
				// friction, unlike Unity's physics engine.
				Vector3 v = rb.useGravity ? rb.velocity + gravity * dt : rb.velocity;
				v *= Mathf.Clamp01(1f - rb.drag * dt);
				if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
				if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
				if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
				rb.velocity = v;
				if (v != Vector3.zero) rb.transform.position += v * dt;
			}

			var lst = new List<Body>();
			bool bMoving = false;
			foreach (var col in Collider.s_setAlive)
			{
				Vector3 vMin, vMax;
				var go = col.gameObject;
				if (col.m_bDestroyed || !col.enabled || col.isTrigger || go == null || !go.IsInScene || go.m_bDestroyed || !go.activeInHierarchy) continue;
				if (!col.GetWorldBounds(out vMin, out vMax)) continue;
				Rigidbody rb = null;
				// Only a Rigidbody on the collider's own GameObject is taken; in Unity a collider
				// on a child of a Rigidbody belongs to that body, but here it counts as not moving
				// and is never pushed.
				foreach (var c in go.m_lstComponents) { if (c is Rigidbody && !c.m_bDestroyed) { rb = (Rigidbody)c; break; } }
				var cBody = new Body { m_cCollider = col, m_cRigidbody = rb, m_vMin = vMin, m_vMax = vMax };
				cBody.m_bMoving = rb != null && !rb.isKinematic;
				bMoving |= cBody.m_bMoving;
				lst.Add(cBody);
			}
			if (!bMoving) return;
			foreach (var e in lst)
			{
				if (!e.m_bMoving) continue;
				foreach (var o in lst)
				{
					if (o == e) continue;
					Vector3 vPush = Depenetration(e.m_vMin, e.m_vMax, o.m_vMin, o.m_vMax, e.m_cRigidbody.constraints, e.m_cCollider is CapsuleCollider || e.m_cCollider is SphereCollider);
					// 同じ剛体に付いたコライダー同士と、無視する組は押し出さない
					if (vPush == Vector3.zero || o.m_cCollider.attachedRigidbody == e.m_cRigidbody || IsIgnored(e.m_cCollider, o.m_cCollider)) continue;
					if (o.m_bMoving) vPush *= 0.5f;
					e.m_cRigidbody.transform.position += vPush;
					// 押し戻された向きへ進む速度は止まる(接触)
					Vector3 vVel = e.m_cRigidbody.velocity;
					if (vPush.x * vVel.x < 0f) vVel.x = 0f;
					if (vPush.y * vVel.y < 0f) vVel.y = 0f;
					if (vPush.z * vVel.z < 0f) vVel.z = 0f;
					e.m_cRigidbody.velocity = vVel;
					e.m_cCollider.GetWorldBounds(out e.m_vMin, out e.m_vMax);
				}
			}
		}

		/// <summary>押し出しの計算に使うコライダーの写し</summary>
		sealed class Body
		{
			public Collider m_cCollider;
			public Rigidbody m_cRigidbody;
			public Vector3 m_vMin, m_vMax;
			public bool m_bMoving;
		}

		static bool IsIgnored(Collider a, Collider b)
		{
			int na = a.GetInstanceID(), nb = b.GetInstanceID();
			return s_setIgnored.Contains(new KeyValuePair<int, int>(Math.Min(na, nb), Math.Max(na, nb)));
		}

		/// <summary>箱 a を箱 b から出す移動(重なっていなければ 0)。a が丸い(カプセル・球)なら b の縦の角には丸く当たり、角から離れる向きに出る(角で滑る)</summary>
		static Vector3 Depenetration(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, RigidbodyConstraints eConstraints, bool bRound)
		{
			Span<float> aLo = stackalloc[] { aMin.x, aMin.y, aMin.z }, aHi = stackalloc[] { aMax.x, aMax.y, aMax.z }, bLo = stackalloc[] { bMin.x, bMin.y, bMin.z }, bHi = stackalloc[] { bMax.x, bMax.y, bMax.z };
			int nAxis = -1;
			float fBest = float.MaxValue, fSign = 0f;
			for (int i = 0; i < 3; i++)
			{
				float fOverlap = Math.Min(aHi[i], bHi[i]) - Math.Max(aLo[i], bLo[i]);
				if (fOverlap <= CONTACT_OFFSET) return Vector3.zero;
				if ((eConstraints & (RigidbodyConstraints)(2 << i)) != 0) continue;
				// 中心が相手の中心より小さい側なら負の向きに出す
				float fPush = aLo[i] + aHi[i] < bLo[i] + bHi[i] ? -(aHi[i] - bLo[i]) : bHi[i] - aLo[i];
				if (Math.Abs(fPush) < fBest) { fBest = Math.Abs(fPush); fSign = fPush; nAxis = i; }
			}
			if (nAxis < 0) return Vector3.zero;
			// Round colliders get a rounded contact only against the other box's vertical edges,
			// in the XZ plane; everywhere else both shapes are treated as their boxes, unlike
			// Unity, which tests the true capsule or sphere.
			float cx = (aMin.x + aMax.x) * 0.5f, cz = (aMin.z + aMax.z) * 0.5f, r = (aMax.x - aMin.x) * 0.5f;
			float px = Math.Max(bMin.x, Math.Min(cx, bMax.x)), pz = Math.Max(bMin.z, Math.Min(cz, bMax.z));
			if (bRound && px != cx && pz != cz && (eConstraints & (RigidbodyConstraints)10) == 0)
			{
				float dx = cx - px, dz = cz - pz, d = (float)Math.Sqrt(dx * dx + dz * dz);
				return d >= r ? Vector3.zero : new Vector3(dx / d * (r - d), 0f, dz / d * (r - d));
			}
			return new Vector3(nAxis == 0 ? fSign : 0f, nAxis == 1 ? fSign : 0f, nAxis == 2 ? fSign : 0f);
		}

		/// <summary>レイと軸平行の箱(スラブ法)。入る面までの距離と面の法線</summary>
		static bool RayBox(Vector3 o, Vector3 d, Vector3 vMin, Vector3 vMax, out float fHit, out Vector3 vNormal)
		{
			Span<float> ao = stackalloc[] { o.x, o.y, o.z }, ad = stackalloc[] { d.x, d.y, d.z }, aMin = stackalloc[] { vMin.x, vMin.y, vMin.z }, aMax = stackalloc[] { vMax.x, vMax.y, vMax.z };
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
