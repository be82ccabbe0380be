// Stand-in for Unity (UnityEngine.UI): Text that keeps its string and settings, with a plain size estimate (nothing is drawn).
namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
}

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic
	{
		string m_strText = "";

		public virtual string text { get { return m_strText; } set { m_strText = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
		public float lineSpacing { get; set; } = 1f;

		/// <summary>最も長い行の幅の目安: 半角は fontSize の半分、全角は fontSize</summary>
		public virtual float preferredWidth
		{
			get
			{
				float fMax = 0f;
				foreach (var strLine in m_strText.Split('\n'))
				{
					float f = 0f;
					// This is a rough count rather than Unity's font-metric layout, and font is
					// never read.
					foreach (var ch in strLine) f += ch >= '\u1100' ? 1f : 0.5f;
					fMax = Mathf.Max(fMax, f * fontSize);
				}
				return fMax;
			}
		}
		/// <summary>行数 × fontSize × lineSpacing</summary>
		public virtual float preferredHeight
		{
			get { return m_strText.Length == 0 ? 0f : m_strText.Split('\n').Length * fontSize * lineSpacing; }
		}
	}
}
