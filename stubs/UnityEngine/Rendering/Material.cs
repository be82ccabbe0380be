// Stand-in for Unity (UnityEngine): Material holding its named properties (colours, textures, offsets) in a dictionary, and Shader.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		internal Shader() { }
	}

	public class Material : Object
	{
		const string MAIN_COLOR = "_Color";
		const string MAIN_TEXTURE = "_MainTex";

		/// <summary>名前付きプロパティ(Color / Texture / テクスチャのオフセット)</summary>
		Dictionary<string, object> m_dicProps = new Dictionary<string, object>();
		/// <summary>Renderer.material で複製したときの持ち主</summary>
		internal Renderer m_cOwner;

		internal Material() { shader = new Shader { name = "Standard" }; }
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_dicProps = new Dictionary<string, object>(source.m_dicProps);
		}

		public Shader shader { get; set; }
		/// <summary>"_Color"。未設定なら Standard シェーダーの既定値(白)</summary>
		public Color color
		{
			get { object v; return m_dicProps.TryGetValue(MAIN_COLOR, out v) ? (Color)v : Color.white; }
			set { SetColor(MAIN_COLOR, value); }
		}
		public Texture mainTexture
		{
			get { object v; return m_dicProps.TryGetValue(MAIN_TEXTURE, out v) ? (Texture)v : null; }
			set { m_dicProps[MAIN_TEXTURE] = value; }
		}

		public void SetColor(string name, Color value) { m_dicProps[name] = value; }
		/// <summary>Unity と同じく "名前_ST" (拡大 xy, オフセット zw) のオフセット側を書く</summary>
		public void SetTextureOffset(string name, Vector2 value)
		{
			object v;
			var st = m_dicProps.TryGetValue(name + "_ST", out v) ? (Vector4)v : new Vector4(1f, 1f, 0f, 0f);
			st.z = value.x;
			st.w = value.y;
			m_dicProps[name + "_ST"] = st;
		}
		public void CopyPropertiesFromMaterial(Material mat)
		{
			m_dicProps = new Dictionary<string, object>(mat.m_dicProps);
		}

		internal override Object CloneAsset()
		{
			var c = (Material)base.CloneAsset();
			c.m_dicProps = new Dictionary<string, object>(m_dicProps);
			c.m_cOwner = null;
			return c;
		}
	}
}
