// Stand-in for Unity (UnityEngine): Object with its null semantics after Destroy, Instantiate and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int s_nNextID;
		int m_nInstanceID;
		string m_strName = "";
		internal bool m_bDestroyed;

		public Object() { m_nInstanceID = --s_nNextID; }

		public virtual string name { get { return m_strName; } set { m_strName = value ?? ""; } }
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_nInstanceID; }

		/// <summary>Destroy された後は null と等しい</summary>
		internal bool IsAlive { get { return !m_bDestroyed; } }

		public override bool Equals(object other)
		{
			var o = other as Object;
			if (o == null && other != null) return false;
			return CompareBaseObjects(this, o);
		}
		public override int GetHashCode() { return m_nInstanceID; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>
		/// A destroyed object counts as null, as in Unity, but here two different destroyed objects
		/// also compare equal to each other, whereas Unity compares two non-null references by
		/// instance ID and so keeps them unequal.
		/// </summary>
		static bool CompareBaseObjects(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.m_bDestroyed;
			bool bNull = ReferenceEquals(b, null) || b.m_bDestroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
		public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_bDestroyed; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (ReferenceEquals(obj, null) || obj.m_bDestroyed) return;
			PlayerLoop.ScheduleDestroy(obj, t);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_nScene = SceneManagement.SceneManager.DONT_DESTROY_HANDLE;
		}

		/// <summary>破棄時の内部処理</summary>
		internal virtual void OnDestroyInternal() { m_bDestroyed = true; }

		/// <summary>アセットの複製(GameObject/Component 以外)</summary>
		internal virtual Object CloneAsset()
		{
			var c = (Object)MemberwiseClone();
			c.m_nInstanceID = --s_nNextID;
			c.m_bDestroyed = false;
			c.m_strName = m_strName + "(Clone)";
			return c;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, true); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return Instantiate(original, parent, false); }
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object
		{
			return (T)Cloner.Clone(original, parent, instantiateInWorldSpace);
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static Object[] FindObjectsOfType(Type type)
		{
			var lst = new List<Object>();
			foreach (var go in PlayerLoop.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) lst.Add(go);
				foreach (var c in go.m_lstComponents)
				{
					if (!type.IsInstanceOfType(c)) continue;
					var b = c as Behaviour;
					if (b != null && !b.enabled) continue;
					lst.Add(c);
				}
			}
			return lst.ToArray();
		}
	}
}
