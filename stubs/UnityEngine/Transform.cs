// Stand-in for Unity (UnityEngine): Transform with real parent/child maths, and RectTransform holding its values.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, System.Collections.IEnumerable
	{
		internal readonly List<Transform> m_lstChildren = new List<Transform>();
		Transform m_cParent;
		Vector3 m_vLocalPosition = Vector3.zero;
		Quaternion m_qLocalRotation = Quaternion.identity;
		Vector3 m_vLocalScale = Vector3.one;

		public Vector3 localPosition { get { return m_vLocalPosition; } set { m_vLocalPosition = value; } }
		public Quaternion localRotation { get { return m_qLocalRotation; } set { m_qLocalRotation = value; } }
		public Vector3 localScale { get { return m_vLocalScale; } set { m_vLocalScale = value; } }
		public Vector3 localEulerAngles { get { return m_qLocalRotation.eulerAngles; } set { m_qLocalRotation = Quaternion.Euler(value); } }

		public Transform parent { get { return m_cParent; } set { SetParent(value, true); } }
		internal Transform root { get { var t = this; while (t.m_cParent != null) t = t.m_cParent; return t; } }
		public int childCount { get { return m_lstChildren.Count; } }
		public int hierarchyCapacity { get; set; } = 1;

		internal Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.TRS(m_vLocalPosition, m_qLocalRotation, m_vLocalScale);
				return m_cParent != null ? m_cParent.localToWorldMatrix * m : m;
			}
		}

		public Vector3 position
		{
			get { return m_cParent != null ? m_cParent.TransformPoint(m_vLocalPosition) : m_vLocalPosition; }
			set { m_vLocalPosition = m_cParent != null ? m_cParent.InverseTransformPoint(value) : value; }
		}
		public Quaternion rotation
		{
			get { return m_cParent != null ? m_cParent.rotation * m_qLocalRotation : m_qLocalRotation; }
			set { m_qLocalRotation = m_cParent != null ? Quaternion.Inverse(m_cParent.rotation) * value : value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale
		{
			get
			{
				var s = m_vLocalScale;
				for (var p = m_cParent; p != null; p = p.m_cParent) s = Vector3.Scale(s, p.m_vLocalScale);
				return s;
			}
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this) return;
			Vector3 vPos = position;
			Quaternion qRot = rotation;
			Vector3 vScale = lossyScale;
			bool bWasActive = gameObject.activeInHierarchy;
			m_cParent?.m_lstChildren.Remove(this);
			m_cParent = p;
			if (p != null)
			{
				p.m_lstChildren.Add(this);
				if (gameObject.m_nScene != p.gameObject.m_nScene) SetSceneRecursive(p.gameObject.m_nScene);
			}
			if (worldPositionStays)
			{
				rotation = qRot;
				position = vPos;
				var ps = p != null ? p.lossyScale : Vector3.one;
				m_vLocalScale = new Vector3(Div(vScale.x, ps.x), Div(vScale.y, ps.y), Div(vScale.z, ps.z));
			}
			bool bNowActive = gameObject.activeInHierarchy;
			if (bWasActive != bNowActive) PlayerLoop.OnHierarchyActiveChanged(gameObject, bNowActive);
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }
		void SetSceneRecursive(int nScene)
		{
			gameObject.m_nScene = nScene;
			foreach (var c in m_lstChildren) c.SetSceneRecursive(nScene);
		}
		public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.rotation = rotation; this.position = position; }

		public Transform GetChild(int index) { return m_lstChildren[index]; }
		/// <summary>
		/// A root Transform always reports sibling index 0 in this stub, unlike Unity, where a root
		/// gives its index among the root objects of its scene.
		/// </summary>
		public int GetSiblingIndex() { return m_cParent != null ? m_cParent.m_lstChildren.IndexOf(this) : 0; }
		public void SetSiblingIndex(int index)
		{
			// Root objects are not reordered in this stub, so the call does nothing for them,
			// unlike Unity, where SetSiblingIndex also reorders the roots of a scene.
			if (m_cParent == null) return;
			var l = m_cParent.m_lstChildren;
			l.Remove(this);
			l.Insert(System.Math.Clamp(index, 0, l.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		/// <summary>パス("a/b/c")で子を探す(非アクティブも対象)</summary>
		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform found = null;
				foreach (var c in t.m_lstChildren) { if (c.name == part) { found = c; break; } }
				if (found == null)
				{
					// When a path part is missing under a placeholder object, this stub creates an
					// empty child with that name and carries on, so the lookup cannot fail.
					// Unity's Transform.Find never creates objects and returns null for a missing
					// child.
					if (!t.gameObject.m_bPlaceholder) return null;
					var go = t is RectTransform ? new GameObject(part, typeof(RectTransform)) : new GameObject(part);
					go.m_nScene = t.gameObject.m_nScene;
					go.m_bPlaceholder = true;
					go.transform.SetParent(t, false);
					found = go.transform;
				}
				t = found;
			}
			return t;
		}

		internal Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		internal Vector3 InverseTransformPoint(Vector3 p) { return localToWorldMatrix.inverse.MultiplyPoint3x4(p); }
		public Vector3 TransformVector(Vector3 v) { return localToWorldMatrix.MultiplyVector(v); }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void LookAt(Vector3 worldPosition)
		{
			var d = worldPosition - position;
			if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, Vector3.up);
		}


		/// <summary>親子関係と値を別の Transform に移す(RectTransform への置き換え用)</summary>
		public System.Collections.IEnumerator GetEnumerator() { return m_lstChildren.ToArray().GetEnumerator(); }

		internal void MoveTo(Transform cNew)
		{
			cNew.m_vLocalPosition = m_vLocalPosition;
			cNew.m_qLocalRotation = m_qLocalRotation;
			cNew.m_vLocalScale = m_vLocalScale;
			cNew.m_cParent = m_cParent;
			if (m_cParent != null) m_cParent.m_lstChildren[m_cParent.m_lstChildren.IndexOf(this)] = cNew;
			foreach (var c in m_lstChildren) { c.m_cParent = cNew; cNew.m_lstChildren.Add(c); }
			m_lstChildren.Clear();
			m_cParent = null;
		}

		internal override void OnDestroyInternal()
		{
			base.OnDestroyInternal();
			m_cParent?.m_lstChildren.Remove(this);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		/// <summary>アンカー基準の位置(アンカーとピボットは中央として localPosition に持つ)</summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
		/// <summary>
		/// The rect is always centred on the pivot and sized only by sizeDelta. In Unity, the rect
		/// follows the pivot, and stretched anchors add the parent's size to it.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y); } }
		public Vector2 offsetMin
		{
			get { return anchoredPosition - sizeDelta * 0.5f; }
			set
			{
				var d = value - offsetMin;
				sizeDelta -= d;
				anchoredPosition += d * 0.5f;
			}
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + sizeDelta * 0.5f; }
			set
			{
				var d = value - offsetMax;
				sizeDelta += d;
				anchoredPosition += d * 0.5f;
			}
		}
	}
}
