// Stand-in for the Unity Editor (UnityEditor): AssetDatabase; an asset is a JSON file (public fields and settable properties) at its path under the project folder (the parent of Application.dataPath).
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEditor
{
	public static class AssetDatabase
	{
		static readonly JsonSerializerOptions s_cOptions = new JsonSerializerOptions
		{
			IncludeFields = true,
			IgnoreReadOnlyProperties = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		};

		static string FullPath(string path)
		{
			return Path.Combine(Path.GetDirectoryName(UnityEngine.Application.dataPath), path);
		}

		/// <summary>同じパスのアセットは置き換える。アセット名はファイル名になる</summary>
		public static void CreateAsset(UnityEngine.Object asset, string path)
		{
			asset.name = Path.GetFileNameWithoutExtension(path);
			File.WriteAllText(FullPath(path), JsonSerializer.Serialize(asset, asset.GetType(), s_cOptions));
		}

		public static T LoadAssetAtPath<T>(string assetPath) where T : UnityEngine.Object
		{
			string strFile = FullPath(assetPath);
			if (!File.Exists(strFile)) return null;
			var o = (T)JsonSerializer.Deserialize(File.ReadAllText(strFile), typeof(T), s_cOptions);
			o.name = Path.GetFileNameWithoutExtension(assetPath);
			return o;
		}
	}
}
