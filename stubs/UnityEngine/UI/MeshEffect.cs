// Stand-in for Unity (UnityEngine.UI): UIVertex, VertexHelper as a plain vertex stream, BaseMeshEffect and Shadow.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Only position and colour are here, while Unity's UIVertex also has normal, tangent and UV
	/// channels.
	/// </summary>
	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}
}

namespace UnityEngine.UI
{
	/// <summary>三角形リストの頂点列をそのまま持つ</summary>
	public class VertexHelper
	{
		readonly List<UIVertex> m_lstVertices = new List<UIVertex>();

		public void Clear() { m_lstVertices.Clear(); }
		public void GetUIVertexStream(List<UIVertex> stream)
		{
			stream.Clear();
			stream.AddRange(m_lstVertices);
		}
		public void AddUIVertexTriangleStream(List<UIVertex> verts) { m_lstVertices.AddRange(verts); }
	}

	public abstract class BaseMeshEffect : UIBehaviour
	{
		Graphic m_cGraphic;

		protected Graphic graphic
		{
			get
			{
				if (m_cGraphic == null) m_cGraphic = GetComponent<Graphic>();
				return m_cGraphic;
			}
		}

		public abstract void ModifyMesh(VertexHelper vh);
	}

	public class Shadow : BaseMeshEffect
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
		/// <summary>
		/// Set without a limit here, whereas Unity's Shadow clamps each component to ±600.
		/// </summary>
		public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
		public bool useGraphicAlpha { get; set; } = true;

		/// <summary>頂点を複製してずらし、影の色にする(複製が先、元が後)</summary>
		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive()) return;
			var lst = new List<UIVertex>();
			vh.GetUIVertexStream(lst);
			int nCount = lst.Count;
			for (int i = 0; i < nCount; i++)
			{
				var v = lst[i];
				lst.Add(v);
				v.position += new Vector3(effectDistance.x, effectDistance.y, 0f);
				Color32 c = effectColor;
				if (useGraphicAlpha) c.a = (byte)(c.a * lst[i].color.a / 255);
				v.color = c;
				lst[i] = v;
			}
			vh.Clear();
			vh.AddUIVertexTriangleStream(lst);
		}
	}
}
