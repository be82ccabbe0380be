// Stand-in for Unity (UnityEngine): GameObject with its components, active state, tag, layer and Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_lstComponents = new List<Component>();
		internal bool m_bActiveSelf = true;
		/// <summary>所属シーン(0 はアセット=シーン外)</summary>
		internal int m_nScene;
		/// <summary>
		/// プレハブ等の代わりの空オブジェクトか。
		/// 元のプレハブが持つはずの子やコンポーネントは、探されたときにその場で作る
		/// </summary>
		internal bool m_bPlaceholder;
		Transform m_cTransform;
		string m_strTag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Array.Empty<Type>()) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_nScene = PlayerLoop.CurrentSceneHandle;
			bool bRect = components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
			m_cTransform = bRect ? new RectTransform() : new Transform();
			m_cTransform.Attach(this);
			m_lstComponents.Add(m_cTransform);
			PlayerLoop.RegisterGameObject(this);
			foreach (var t in components)
			{
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
			}
		}
		/// <summary>シーン外(アセット)の GameObject を作る</summary>
		internal static GameObject CreateAsset(string name)
		{
			int nSave = PlayerLoop.CurrentSceneHandle;
			PlayerLoop.CurrentSceneHandle = 0;
			try { return new GameObject(name) { m_bPlaceholder = true }; }
			finally { PlayerLoop.CurrentSceneHandle = nSave; }
		}

		public Transform transform { get { return m_cTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_bActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (var t = m_cTransform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_bActiveSelf) return false;
				}
				return true;
			}
		}
		public bool isStatic { get; set; }
		/// <summary>
		/// Any int is kept here, whereas Unity accepts only layers 0 to 31 and logs an error for
		/// other values.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when a tag that is not
		/// defined in the project is set.
		/// </summary>
		public string tag { get { return m_strTag; } set { m_strTag = value; } }
		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(m_nScene); } }
		internal bool IsInScene { get { return m_nScene != 0; } }

		public void SetActive(bool value)
		{
			if (m_bActiveSelf == value) return;
			bool bBefore = activeInHierarchy;
			m_bActiveSelf = value;
			bool bAfter = activeInHierarchy;
			if (bBefore != bAfter) PlayerLoop.OnHierarchyActiveChanged(this, bAfter);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType)) return m_cTransform;
			if (!(m_cTransform is RectTransform) && componentType.GetCustomAttributes(typeof(RequireComponent), true).Cast<RequireComponent>().Any(r => r.m_Type0 == typeof(RectTransform)))
			{
				ConvertToRectTransform();
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.Attach(this);
			m_lstComponents.Add(c);
			Serialization.ApplyDefaults(c);
			foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (var t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
				{
					if (t != null && GetComponent(t) == null) AddComponent(t);
				}
			}
			PlayerLoop.OnComponentAdded(c);
			return c;
		}

		/// <summary>UI コンポーネントを付けたときの Transform から RectTransform への置き換え</summary>
		void ConvertToRectTransform()
		{
			var cNew = new RectTransform();
			cNew.Attach(this);
			m_cTransform.MoveTo(cNew);
			m_lstComponents[m_lstComponents.IndexOf(m_cTransform)] = cNew;
			m_cTransform = cNew;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (var c in m_lstComponents)
			{
				if (!c.m_bDestroyed && type.IsInstanceOfType(c)) return c;
			}
			// When nothing matches on a placeholder object, FillComponent may add the requested
			// component and return it, whereas Unity's GetComponent gives null when no such
			// component exists.
			return m_bPlaceholder ? FillComponent(type) : null;
		}
		/// <summary>空オブジェクトに、探されたコンポーネントを足す</summary>
		/// エンジン側の型はいつでも足す。ゲーム側の型は、まだゲーム側のコンポーネントを持たないときだけ
		/// (それがこのオブジェクトの正体になる)、かつデータを持つだけの型(メソッドが無い)でないときだけ足す。
		Component FillComponent(Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || m_bDestroyed) return null;
			var cEngine = typeof(GameObject).Assembly;
			if (type.Assembly != cEngine)
			{
				if (m_lstComponents.Any(c => c.GetType().Assembly != cEngine)) return null;
				bool bBehaviour = false;
				for (var t = type; t != null && t.Assembly != cEngine; t = t.BaseType)
				{
					bBehaviour |= t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly).Any(m => !m.IsSpecialName);
				}
				if (!bBehaviour) return null;
			}
			if (type == typeof(RectTransform))
			{
				ConvertToRectTransform();
				return m_cTransform;
			}
			return AddComponent(type);
		}
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type)
		{
			return m_lstComponents.Where(c => !c.m_bDestroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			return ComponentsInChildren(type, includeInactive).FirstOrDefault() ?? (m_bPlaceholder ? FillComponent(type) : null);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return ComponentsInChildren(type, includeInactive).ToArray();
		}
		internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) yield break;
			foreach (var c in GetComponents(type)) yield return c;
			foreach (var child in m_cTransform.m_lstChildren.ToArray())
			{
				foreach (var c in child.gameObject.ComponentsInChildren(type, includeInactive)) yield return c;
			}
		}
		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (var t = m_cTransform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponents(type).FirstOrDefault();
				if (c != null) return c;
			}
			return null;
		}


		/// <summary>名前またはパスで、シーン中の有効なオブジェクトを探す</summary>
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool bRooted = name.StartsWith("/");
			string strPath = name.TrimStart('/');
			string[] aPart = strPath.Split('/');
			foreach (var go in PlayerLoop.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != aPart[aPart.Length - 1]) continue;
				var t = go.transform;
				bool bMatch = true;
				for (int i = aPart.Length - 2; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.name != aPart[i]) { bMatch = false; break; }
				}
				if (bMatch && (!bRooted || t.parent == null)) return go;
			}
			return null;
		}

		internal override void OnDestroyInternal()
		{
			base.OnDestroyInternal();
			PlayerLoop.UnregisterGameObject(this);
		}
	}
}
