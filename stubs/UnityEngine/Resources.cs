// Stand-in for Unity (UnityEngine): Resources and AssetBundle; text/bytes assets read from the resources folder, other assets are blank placeholders named for the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_aBytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_aBytes = Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] aBytes) { m_aBytes = aBytes; }
		public byte[] bytes { get { return m_aBytes; } }
		public string text { get { return Encoding.UTF8.GetString(m_aBytes); } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		/// <summary>
		/// No Awake or OnEnable is called on the new object here. Unity calls both when it creates
		/// a ScriptableObject instance.
		/// </summary>
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			Serialization.ApplyValueDefaults(o, 0);
			return o;
		}
	}

	/// <summary>アセットの生成: テキストはバイト列から、それ以外は空のプレースホルダー</summary>
	internal static class Assets
	{
		internal static Object Create(Type type, string strName, byte[] aBytes)
		{
			if (type == typeof(TextAsset) || (type == typeof(Object) && aBytes != null && aBytes.Length > 0))
			{
				return aBytes == null ? null : new TextAsset(aBytes) { name = strName };
			}
			Object o;
			if (type == typeof(GameObject) || type == typeof(Object)) o = CreatePrefab(strName, aBytes);
			else if (typeof(Component).IsAssignableFrom(type)) return CreatePrefab(strName, aBytes).GetComponent(type) ?? GameObject.CreateAsset(strName).AddComponent(type);
			else if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				// ScriptableObject のアセットは JSON(公開フィールド)で持つ
				o = aBytes != null && aBytes.Length > 0
					? (Object)System.Text.Json.JsonSerializer.Deserialize(aBytes, type, new System.Text.Json.JsonSerializerOptions { IncludeFields = true })
					: ScriptableObject.CreateInstance(type);
			}
			else if (type == typeof(RuntimeAnimatorController) && aBytes != null && aBytes.Length > 0)
			{
				// アニメーターコントローラーのデータ(JSON)
				o = new RuntimeAnimatorController { m_cData = AnimatorControllerData.Parse(aBytes, strName) };
			}
			else o = (Object)Activator.CreateInstance(type, true);
			o.name = strName;
			return o;
		}

		/// <summary>
		/// プレハブの代わり。中身があれば JSON で {"コンポーネント型名": {公開フィールド}, ..., "$children": {"子の名前": {同じ形}}}
		/// (データだけを持つコンポーネント用。エンジン側のコンポーネントは公開プロパティも、アセットの参照は Resources のパスで)。
		/// 無ければ空のプレースホルダー
		/// </summary>
		static GameObject CreatePrefab(string strName, byte[] aBytes)
		{
			var go = GameObject.CreateAsset(strName);
			if (aBytes == null || aBytes.Length == 0 || aBytes[0] != (byte)'{') return go;
			// 兄弟や子のコンポーネントへの参照は全部そろってから埋める(先に付けたものが後のものを指せるように)
			var lstOuter = PlayerLoop.s_lstPrefabComponents;
			PlayerLoop.s_lstPrefabComponents = new List<Component>();
			using (var doc = System.Text.Json.JsonDocument.Parse(aBytes))
			{
				FillPrefab(go, doc.RootElement);
			}
			var lst = PlayerLoop.s_lstPrefabComponents;
			PlayerLoop.s_lstPrefabComponents = lstOuter;
			foreach (var c in lst) Serialization.ApplyPlaceholders(c);
			return go;
		}

		static void FillPrefab(GameObject go, System.Text.Json.JsonElement cRoot)
		{
			var cOptions = new System.Text.Json.JsonSerializerOptions { IncludeFields = true };
			var cAssemblies = System.Runtime.Loader.AssemblyLoadContext.GetLoadContext(typeof(Assets).Assembly).Assemblies.ToArray();
			foreach (var p in cRoot.EnumerateObject())
			{
				if (p.Name == "$children")
				{
					foreach (var cChild in p.Value.EnumerateObject())
					{
						var goChild = GameObject.CreateAsset(cChild.Name);
						goChild.transform.SetParent(go.transform, false);
						FillPrefab(goChild, cChild.Value);
					}
					continue;
				}
				Type t = cAssemblies.Select(a => a.GetType(p.Name)).First(x => x != null);
				var c = go.AddComponent(t);
				foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
				{
					System.Text.Json.JsonElement v;
					if (p.Value.TryGetProperty(f.Name, out v)) f.SetValue(c, System.Text.Json.JsonSerializer.Deserialize(v, f.FieldType, cOptions));
				}
				if (t.Assembly != typeof(Assets).Assembly) continue;
				foreach (var pi in t.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
				{
					System.Text.Json.JsonElement v;
					if (!pi.CanWrite || pi.GetIndexParameters().Length > 0 || !p.Value.TryGetProperty(pi.Name, out v)) continue;
					pi.SetValue(c, typeof(Object).IsAssignableFrom(pi.PropertyType)
						? Resources.Load(v.GetString(), pi.PropertyType)
						: System.Text.Json.JsonSerializer.Deserialize(v, pi.PropertyType, cOptions));
				}
			}
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		internal Object m_cAsset;
		internal ResourceRequest(Func<Object> cLoad) : base(1, null) { m_cOnFinish = () => m_cAsset = cLoad(); }
		public Object asset { get { return m_cAsset; } }
	}

	public static class Resources
	{
		static readonly string[] s_aTextExt = { ".bytes", ".txt", ".json", ".csv", ".xml", ".yaml", ".html", ".htm", ".fnt" };
		static readonly Dictionary<string, Object> s_dicCache = new Dictionary<string, Object>();

		static string FindFile(string strPath)
		{
			string strBase = Path.Combine(Application.resourcesPath, strPath);
			return s_aTextExt.Select(e => strBase + e).FirstOrDefault(File.Exists);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string strKey = systemTypeInstance.FullName + ":" + path;
			Object o;
			if (s_dicCache.TryGetValue(strKey, out o) && o) return o;
			string strFile = FindFile(path);
			if (systemTypeInstance == typeof(TextAsset) && strFile == null) return null;
			// When no file is found, every type but TextAsset still gets a blank placeholder in
			// this stub. Unity's Load returns null for a path that has no asset.
			byte[] aBytes = strFile != null ? File.ReadAllBytes(strFile) : null;
			o = Assets.Create(systemTypeInstance, Path.GetFileName(path), aBytes);
			s_dicCache[strKey] = o;
			return o;
		}
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(() => Load<T>(path)); }
		/// <summary>
		/// Only the single asset at the path itself is returned in this stub. Unity loads every
		/// asset in the folder or file at that path.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			var o = Load<T>(path);
			return o != null ? new[] { o } : new T[0];
		}
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.FindObjectsOfType(type).Concat(s_dicCache.Values.Where(v => v && type.IsInstanceOfType(v))).Distinct().ToArray();
		}
		/// <summary>
		/// Nothing is unloaded here, and the load cache keeps every asset it has returned. Unity
		/// frees the assets that nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(1, null); }
	}

	/// <summary>
	/// アセットバンドル。代役の形式: 中身がそのまま 1 つのアセットのバイト列(テキスト)。空なら空のプレースホルダー。
	/// 1 行目が "AssetBundleManifest" のものはマニフェストで、続く行が "バンドル名: 依存 依存 ..."。
	/// </summary>
	public class AssetBundle : Object
	{
		readonly byte[] m_aBytes;
		AssetBundle(byte[] aBytes, string strName) { m_aBytes = aBytes ?? new byte[0]; name = strName; }

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
			return new AssetBundle(File.ReadAllBytes(path), Path.GetFileName(path));
		}
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			return new AssetBundleCreateRequest(new AssetBundle(binary, "bundle"));
		}

		bool IsManifest { get { return Text.StartsWith("AssetBundleManifest"); } }
		string Text { get { return Encoding.UTF8.GetString(m_aBytes); } }

		/// <summary>
		/// Gives the bundle's own file name in this stub. Unity lists the paths of the assets
		/// stored in the bundle.
		/// </summary>
		public string[] GetAllAssetNames() { return new[] { name }; }
		public Object[] LoadAllAssets()
		{
			if (IsManifest) return new Object[] { new AssetBundleManifest(Text) };
			return new[] { Assets.Create(typeof(Object), name, m_aBytes) };
		}
		public AssetBundleRequest LoadAllAssetsAsync(Type type)
		{
			return new AssetBundleRequest(() => new[] { Assets.Create(type, name, m_aBytes) });
		}
		/// <summary>サブアセット(マルチスプライト等): テキストの各行が 1 つの名前。空なら 1 つ</summary>
		public AssetBundleRequest LoadAssetWithSubAssetsAsync(string name, Type type)
		{
			return new AssetBundleRequest(() =>
			{
				var aName = Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
				if (aName.Length == 0) aName = new[] { name };
				return aName.Select(n => Assets.Create(type, n.Trim(), null)).ToArray();
			});
		}
		/// <summary>バンドルを破棄する(Unity と同じく、以後このバンドルは null と等しい)</summary>
		public void Unload(bool unloadAllLoadedObjects) { m_bDestroyed = true; }
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		readonly AssetBundle m_cBundle;
		internal AssetBundleCreateRequest(AssetBundle cBundle) : base(1, null) { m_cBundle = cBundle; }
		public AssetBundle assetBundle { get { return m_cBundle; } }
	}

	public class AssetBundleRequest : AsyncOperation
	{
		Object[] m_aAssets;
		internal AssetBundleRequest(Func<Object[]> cLoad) : base(1, null) { m_cOnFinish = () => m_aAssets = cLoad(); }
		public Object[] allAssets { get { return m_aAssets; } }
	}

	public class AssetBundleManifest : Object
	{
		readonly Dictionary<string, string[]> m_dicDepend = new Dictionary<string, string[]>();
		internal AssetBundleManifest(string strText)
		{
			foreach (var line in strText.Split('\n').Skip(1))
			{
				int n = line.IndexOf(':');
				if (n < 0) continue;
				m_dicDepend[line.Substring(0, n).Trim()] = line.Substring(n + 1).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			}
		}
		public string[] GetDirectDependencies(string assetBundleName)
		{
			string[] a;
			return m_dicDepend.TryGetValue(assetBundleName, out a) ? a : new string[0];
		}
	}
}
