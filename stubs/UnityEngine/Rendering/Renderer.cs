// Stand-in for Unity (UnityEngine): Renderer and its kinds, MeshFilter and Projector; they keep the materials and meshes set on them, nothing is drawn.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off = 0, On = 1 }
	public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
}

namespace UnityEngine
{
	using UnityEngine.Rendering;

	public class Renderer : Component
	{
		/// <summary>プレハブのレンダラーが持つ既定のマテリアル(プレハブが無いので新しいレンダラーはこれを持つ)</summary>
		static Material s_cDefaultMaterial;
		internal static Material DefaultMaterial
		{
			get
			{
				if (!s_cDefaultMaterial) s_cDefaultMaterial = new Material { name = "Default-Material" };
				return s_cDefaultMaterial;
			}
		}

		Material[] m_aMaterials = { DefaultMaterial };

		public bool enabled { get; set; } = true;
		public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
		public bool receiveShadows { get; set; } = true;
		public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;
		public bool useLightProbes { get; set; } = true;
		public Transform probeAnchor { get; set; }

		public Material sharedMaterial
		{
			get { return m_aMaterials.Length > 0 ? m_aMaterials[0] : null; }
			set
			{
				if (m_aMaterials.Length == 0) m_aMaterials = new Material[1];
				m_aMaterials[0] = value;
			}
		}
		public Material[] sharedMaterials
		{
			get { return (Material[])m_aMaterials.Clone(); }
			set { m_aMaterials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		/// <summary>読むと、このレンダラーが複製したものでなければ共有マテリアルを複製して差し替える(Unity と同じ)</summary>
		public Material material
		{
			get { return Instance(0); }
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				var a = new Material[m_aMaterials.Length];
				for (int i = 0; i < a.Length; i++) a[i] = Instance(i);
				return a;
			}
			set { sharedMaterials = value; }
		}

		Material Instance(int nIndex)
		{
			if (nIndex >= m_aMaterials.Length) return null;
			var c = m_aMaterials[nIndex];
			if (!c || ReferenceEquals(c.m_cOwner, this)) return c;
			var n = new Material(c) { name = c.name + " (Instance)" };
			n.m_cOwner = this;
			m_aMaterials[nIndex] = n;
			return n;
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		Transform[] m_aBones = new Transform[0];
		public Transform[] bones
		{
			get { return (Transform[])m_aBones.Clone(); }
			set { m_aBones = value == null ? new Transform[0] : (Transform[])value.Clone(); }
		}
		public Mesh sharedMesh { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class ParticleSystemRenderer : Renderer
	{
		public Mesh mesh { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
		/// <summary>読むと、このフィルターが複製したものでなければ共有メッシュを複製して差し替える(無ければ空のメッシュを作る)</summary>
		public Mesh mesh
		{
			get
			{
				var c = sharedMesh;
				if (c && ReferenceEquals(c.m_cOwner, this)) return c;
				var n = c ? (Mesh)c.CloneAsset() : new Mesh();
				if (c) n.name = c.name + " Instance";
				n.m_cOwner = this;
				sharedMesh = n;
				return n;
			}
			set { sharedMesh = value; }
		}
	}

	public class Projector : Behaviour
	{
		public Material material { get; set; }
	}

	/// <summary>頂点と三角形の入れ物</summary>
	public class Mesh : Object
	{
		Vector3[] m_aVertices = new Vector3[0];
		int[] m_aTriangles = new int[0];
		/// <summary>MeshFilter.mesh で複製したときの持ち主</summary>
		internal MeshFilter m_cOwner;

		public Mesh() { }

		internal override Object CloneAsset()
		{
			var c = (Mesh)base.CloneAsset();
			c.m_cOwner = null;
			return c;
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])m_aVertices.Clone(); }
			set { m_aVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
		}
		public int[] triangles
		{
			get { return (int[])m_aTriangles.Clone(); }
			// Triangle indices are stored without any check in this stub. Unity instead refuses an
			// index list whose length is not a multiple of 3, or whose indices point past the
			// vertex array.
			set { m_aTriangles = value == null ? new int[0] : (int[])value.Clone(); }
		}
		public void Clear()
		{
			m_aVertices = new Vector3[0];
			m_aTriangles = new int[0];
		}
	}
}
