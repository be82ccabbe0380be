// Stand-in for Unity (UnityEngine.UI): Graphic, MaskableGraphic, Image and RawImage that keep what is set (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_cDefaultMaterial;

		Color m_cColor = Color.white;
		Material m_cMaterial;

		/// <summary>
		/// Setting color only stores it, while Unity also marks the vertices dirty.
		/// </summary>
		public virtual Color color { get { return m_cColor; } set { m_cColor = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		/// <summary>未設定なら共有の既定マテリアル(Unity の defaultMaterial)</summary>
		public virtual Material material
		{
			get
			{
				if (m_cMaterial != null) return m_cMaterial;
				if (s_cDefaultMaterial == null) s_cDefaultMaterial = (Material)Assets.Create(typeof(Material), "Default UI Material", null);
				return s_cDefaultMaterial;
			}
			set { m_cMaterial = value; }
		}

		/// <summary>描かないので頂点の作り直しは無い</summary>
		public virtual void SetVerticesDirty() { }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		float m_fFillAmount = 1f;

		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_fFillAmount; } set { m_fFillAmount = Mathf.Clamp01(value); } }
		/// <summary>スプライトの矩形の大きさ(無ければ 0)</summary>
		public float preferredWidth { get { return sprite != null ? sprite.rect.width : 0f; } }
		public float preferredHeight { get { return sprite != null ? sprite.rect.height : 0f; } }
	}

	public class RawImage : MaskableGraphic { }
}
