// Stand-in for Unity (UnityEngine): serialized-field defaults, blank placeholders for unset references, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// シーンやプレハブのファイルが無いので、Unity のデシリアライズの代わりをする。
	/// </summary>
	internal static class Serialization
	{
		/// <summary>プレースホルダーの入れ子の深さの上限</summary>
		const int PLACEHOLDER_DEPTH_MAX = 3;
		static readonly Dictionary<Type, FieldInfo[]> s_dicFields = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<GameObject, int> s_dicDepth = new Dictionary<GameObject, int>();

		/// <summary>Unity がシリアライズするフィールド(public か [SerializeField]、static/readonly/[NonSerialized] 以外)</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			FieldInfo[] a;
			if (s_dicFields.TryGetValue(type, out a)) return a;
			var lst = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && t.Assembly != typeof(Serialization).Assembly; t = t.BaseType)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					// 多次元配列は Unity がシリアライズしない
					if (f.FieldType.IsArray && f.FieldType.GetArrayRank() > 1) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					lst.Add(f);
				}
			}
			a = lst.ToArray();
			s_dicFields[type] = a;
			return a;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition;
		}

		/// <summary>[Serializable] クラスを作る(引数なしのコンストラクタが無ければ、Unity と同じくコンストラクタを呼ばずに作る)</summary>
		internal static object CreateSerializable(Type t)
		{
			return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

		/// <summary>null のシリアライズ値に Unity の既定値を入れる(文字列は ""、配列とリストは空、[Serializable] クラスは new)</summary>
		internal static void ApplyValueDefaults(object obj, int nDepth)
		{
			// Nested classes deeper than depth 7 are left null in this stub. Unity's serialization
			// depth limit is 10.
			if (nDepth > 7) return;
			foreach (var f in SerializedFields(obj.GetType()))
			{
				var ft = f.FieldType;
				var cValue = f.GetValue(obj);
				// 要素数の決まった [Serializable] クラスの配列: Unity は null の要素を持たず、既定値の要素を作る
				if (cValue is Array && IsSerializableClass(ft.GetElementType()))
				{
					var a = (Array)cValue;
					for (int i = 0; i < a.Length; i++)
					{
						if (a.GetValue(i) != null) continue;
						var e = CreateSerializable(ft.GetElementType());
						ApplyValueDefaults(e, nDepth + 1);
						a.SetValue(e, i);
					}
					continue;
				}
				if (cValue != null) continue;
				object v = null;
				if (ft == typeof(string)) v = "";
				else if (ft.IsArray && ft.GetArrayRank() == 1) v = Array.CreateInstance(ft.GetElementType(), 0);
				else if (IsList(ft)) v = Activator.CreateInstance(ft);
				else if (IsSerializableClass(ft))
				{
					v = CreateSerializable(ft);
					ApplyValueDefaults(v, nDepth + 1);
				}
				if (v != null) f.SetValue(obj, v);
			}
		}

		/// <summary>
		/// null の GameObject / Component 参照に、持ち主の子として空のプレースホルダーを作って入れる(名前はフィールド名)
		/// </summary>
		internal static void ApplyPlaceholders(Component c)
		{
			// Unset GameObject and Component references are filled with newly made child objects
			// in this stub. In Unity an unassigned reference field simply stays null.
			if (c is Transform || c.gameObject == null || c.m_bDestroyed) return;
			int nDepth;
			s_dicDepth.TryGetValue(c.gameObject, out nDepth);
			if (nDepth >= PLACEHOLDER_DEPTH_MAX) return;
			FillPlaceholders(c, c.gameObject, nDepth, 0);
		}

		static void FillPlaceholders(object obj, GameObject owner, int nDepth, int nNest)
		{
			if (nNest > 4) return;
			foreach (var f in SerializedFields(obj.GetType()))
			{
				var ft = f.FieldType;
				object v = f.GetValue(obj);
				if (IsSerializableClass(ft))
				{
					if (v != null) FillPlaceholders(v, owner, nDepth, nNest + 1);
					continue;
				}
				if (ft.IsArray && v != null && IsSerializableClass(ft.GetElementType()))
				{
					foreach (var e in (Array)v) { if (e != null) FillPlaceholders(e, owner, nDepth, nNest + 1); }
					continue;
				}
				// 要素数の決まった配列の空き要素(プレハブなら参照が入っている)も埋める
				if (ft.IsArray && ft.GetArrayRank() == 1 && v != null && IsPlaceholderType(ft.GetElementType()))
				{
					var a = (Array)v;
					for (int i = 0; i < a.Length; i++)
					{
						var e = a.GetValue(i);
						if (e == null || !(Object)e) a.SetValue(CreatePlaceholder(ft.GetElementType(), f.Name + "_" + i, owner, nDepth), i);
					}
					continue;
				}
				if (v != null && !(v is Object && !(Object)v)) continue;
				if (!IsPlaceholderType(ft)) continue;
				// 自分と同じ系統の型への参照(対になる相手など)は実行中につなぐもので、プレハブの中身ではない
				if (obj is Component && (ft.IsInstanceOfType(obj) || obj.GetType().IsAssignableFrom(ft))) continue;
				// プレハブ(の代わり)では、同じ GameObject にある型のコンポーネントはそれを指していたものとする(Transform は除く)
				if (owner.m_bPlaceholder && typeof(Component).IsAssignableFrom(ft) && !typeof(Transform).IsAssignableFrom(ft))
				{
					var cSibling = owner.m_lstComponents.FirstOrDefault(x => !x.m_bDestroyed && x != obj && ft.IsInstanceOfType(x));
					if (cSibling != null) { f.SetValue(obj, cSibling); continue; }
				}
				f.SetValue(obj, CreatePlaceholder(ft, f.Name, owner, nDepth));
			}
		}

		static bool IsPlaceholderType(Type ft)
		{
			return ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract);
		}

		static object CreatePlaceholder(Type ft, string strName, GameObject owner, int nDepth)
		{
			// UI の子(持ち主が RectTransform)は UI オブジェクト
			var go = ft == typeof(RectTransform) || owner.transform is RectTransform ? new GameObject(strName, typeof(RectTransform)) : new GameObject(strName);
			go.m_nScene = owner.m_nScene;
			go.m_bPlaceholder = true;
			s_dicDepth[go] = nDepth + 1;
			go.transform.SetParent(owner.transform, false);
			if (ft == typeof(GameObject)) return go;
			if (typeof(Transform).IsAssignableFrom(ft)) return go.transform;
			return go.AddComponent(ft);
		}

		internal static void ApplyDefaults(Component c) { ApplyValueDefaults(c, 0); }
	}

	/// <summary>Instantiate: GameObject の階層をコンポーネントごと複製する</summary>
	internal static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool bWorldStays, Vector3? vPos = null, Quaternion? qRot = null)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var goSrc = original as GameObject ?? (original as Component)?.gameObject;
			if (goSrc == null) return original.CloneAsset();

			var dicMap = new Dictionary<object, object>();
			var lstNew = new List<Component>();
			var goNew = CloneTree(goSrc, dicMap, lstNew);
			goNew.name = goSrc.name + "(Clone)";
			if (parent != null) goNew.transform.SetParent(parent, bWorldStays);
			if (vPos.HasValue) goNew.transform.position = vPos.Value;
			if (qRot.HasValue) goNew.transform.rotation = qRot.Value;

			foreach (var kv in dicMap.ToArray())
			{
				var src = kv.Key as Component;
				if (src != null) CopyFields(src, kv.Value, dicMap, src.GetType().Assembly == typeof(Cloner).Assembly);
			}
			PlayerLoop.OnCloned(lstNew);
			return (Object)dicMap[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> dicMap, List<Component> lstNew)
		{
			var go = src.transform is RectTransform ? new GameObject(src.name, typeof(RectTransform)) : new GameObject(src.name);
			go.m_bActiveSelf = src.m_bActiveSelf;
			go.m_bPlaceholder = src.m_bPlaceholder;
			go.tag = src.tag;
			go.layer = src.layer;
			dicMap[src] = go;
			dicMap[src.transform] = go.transform;
			foreach (var c in src.m_lstComponents)
			{
				if (c is Transform || c.m_bDestroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(go);
				go.m_lstComponents.Add(n);
				dicMap[c] = n;
				lstNew.Add(n);
			}
			foreach (var t in src.transform.m_lstChildren)
			{
				CloneTree(t.gameObject, dicMap, lstNew).transform.SetParent(go.transform, false);
			}
			return go;
		}

		/// <summary>フィールドの複製(エンジン側の型は全フィールド、ゲーム側はシリアライズ対象のみ)</summary>
		static void CopyFields(object src, object dst, Dictionary<object, object> dicMap, bool bAll)
		{
			for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				if (!bAll && t.Assembly == typeof(Cloner).Assembly) bAll = true;
				var aField = bAll
					? t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					: Serialization.SerializedFields(t).Where(f => f.DeclaringType == t).ToArray();
				foreach (var f in aField)
				{
					if (t == typeof(Component) || t == typeof(MonoBehaviour) || f.IsInitOnly) continue;
					// Unity がシリアライズしない型(ゲーム側の [Serializable] でないクラスとその配列・List)は複製せず、複製先のコンストラクタの値のまま
					if (!bAll && !IsSerializedType(f.FieldType)) continue;
					if (t == typeof(Transform) && f.FieldType == typeof(Transform)) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), dicMap));
				}
			}
		}

		/// <summary>Unity がシリアライズする型か(値型・文字列・Object・[Serializable] クラスと、その配列・List。エンジン側の型はそのまま)</summary>
		static bool IsSerializedType(Type t)
		{
			if (t.IsArray) t = t.GetElementType();
			else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
			return !t.IsClass || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == typeof(Cloner).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<object, object> dicMap)
		{
			if (v == null) return null;
			object mapped;
			if (v is Object) return dicMap.TryGetValue(v, out mapped) ? mapped : v;
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string || v is Delegate) return v;
			if (t.IsArray)
			{
				var a = (Array)v;
				var n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), dicMap), i);
				return n;
			}
			if (v is IList && t.IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (var e in (IList)v) n.Add(CopyValue(e, dicMap));
				return n;
			}
			if (v is IDictionary && t.IsGenericType)
			{
				var n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) n[e.Key] = CopyValue(e.Value, dicMap);
				return n;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(v is IEnumerable))
			{
				var n = Serialization.CreateSerializable(t);
				CopyFields(v, n, dicMap, t.Assembly == typeof(Cloner).Assembly);
				return n;
			}
			return v;
		}
	}
}
