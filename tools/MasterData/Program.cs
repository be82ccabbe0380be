/*
 * Converts every master JSON file, in sorted path order, into a MessagePack file at the mirrored
 * path, then copies a few of those outputs into Resources. Rows under "data" that have a label but
 * no label_hash get a hash before deserializing. The copy step reads files written by the
 * conversion loop, so it must run after it.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// マスターデータ変換: Resources/master/&lt;バンドル&gt;/&lt;名前&gt;.json を、ゲームの SelroZa 型に読み込んで
/// Resources/StreamingAssets/assetbundle/&lt;バンドル&gt;/&lt;名前&gt; に MessagePack で書き出す。
/// JSON の "$type" が型名。各行の label_hash は省略すると label から作る。
/// 使い方: dotnet run --project tools/MasterData [リポジトリのルート]
/// </summary>
public static class MasterDataBuilder
{
	public static int Main(string[] aArgs)
	{
		string strRoot = aArgs.Length > 0 ? aArgs[0] : ".";
		string strSrc = Path.Combine(strRoot, "Resources", "master");
		string strDst = Path.Combine(strRoot, "Resources", "StreamingAssets", "assetbundle");
		var cOptions = new JsonSerializerOptions { IncludeFields = true };
		cOptions.Converters.Add(new ByteArrayConverter());
		foreach (string strFile in Directory.GetFiles(strSrc, "*.json", SearchOption.AllDirectories).OrderBy(f => f))
		{
			JsonObject cJson = JsonNode.Parse(File.ReadAllText(strFile)).AsObject();
			// The name must resolve in the assembly holding SceneMain; an unknown name throws and
			// stops the whole run.
			Type cType = typeof(SceneMain).Assembly.GetType(cJson["$type"].GetValue<string>(), true);
			cJson.Remove("$type");
			foreach (JsonNode cRow in cJson["data"]?.AsArray() ?? new JsonArray())
			{
				JsonObject cObj = cRow as JsonObject;
				// A label_hash given in the JSON, even 0, is kept; a JSON null counts as missing.
				if (cObj != null && cObj["label"] != null && cObj["label_hash"] == null)
				{
					cObj["label_hash"] = LabelHash(cObj["label"].GetValue<string>());
				}
			}
			object cData = cJson.Deserialize(cType, cOptions);
			// For example, master/effect/effect_db.json becomes assetbundle/effect/effect_db, with
			// no extension.
			string strOut = Path.Combine(strDst, Path.ChangeExtension(Path.GetRelativePath(strSrc, strFile), null));
			Directory.CreateDirectory(Path.GetDirectoryName(strOut));
			File.WriteAllBytes(strOut, new MsgPack.ObjectPacker().Pack(cData));
			Console.WriteLine(strOut);
		}
		foreach (string strName in EDITOR_RESOURCES)
		{
			string strCopy = Path.Combine(strRoot, "Resources", strName + ".bytes");
			Directory.CreateDirectory(Path.GetDirectoryName(strCopy));
			// This throws if that master file was not converted above; existing copies are
			// overwritten.
			File.Copy(Path.Combine(strDst, strName), strCopy, true);
			Console.WriteLine(strCopy);
		}
		return 0;
	}

	/// <summary>タイムラインエディターが Resources から読むマスター(写しを Resources/&lt;バンドル&gt;/&lt;名前&gt;.bytes に置く)</summary>
	static readonly string[] EDITOR_RESOURCES = { "effect/effect_db", "sounddata/sound_bgm", "sounddata/sound_se" };

	/// <summary>byte[] は数値の配列で書く</summary>
	sealed class ByteArrayConverter : System.Text.Json.Serialization.JsonConverter<byte[]>
	{
		public override byte[] Read(ref Utf8JsonReader cReader, Type cType, JsonSerializerOptions cOptions)
		{
			// Values are narrowed unchecked, so 256 becomes 0 and -1 becomes 255.
			return JsonSerializer.Deserialize<int[]>(ref cReader).Select(n => (byte)n).ToArray();
		}
		public override void Write(Utf8JsonWriter cWriter, byte[] aValue, JsonSerializerOptions cOptions)
		{
			JsonSerializer.Serialize(cWriter, aValue.Select(n => (int)n).ToArray());
		}
	}

	/// <summary>ラベルのハッシュ(FNV-1a 32bit)</summary>
	public static long LabelHash(string strLabel)
	{
		uint nHash = 2166136261;
		foreach (char c in strLabel)
		{
			// This hashes UTF-16 code units, not UTF-8 bytes, and the multiply wraps modulo 2^32.
			nHash = (nHash ^ c) * 16777619;
		}
		// The hash is reinterpreted as signed, so values from 0x80000000 up come out negative;
		// 0x80000000 gives -2147483648.
		return (int)nHash;
	}
}
