// Stand-in for Unity's UnityEngine.UI.Text: holds its text and font size; its preferred size is estimated from the text and font size; draws nothing.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic, ILayoutElement
	{
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] int m_FontSize = 14;

		public virtual string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (m_Text == v) return;
				m_Text = v;
				SetVerticesDirty();
				SetLayoutDirty();
			}
		}
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetAllDirty(); } }

		// Estimated metrics: a glyph is half the font size wide, a line is the font size high; rich-text tags take no room and lines wrap.
		float CharWidth { get { return m_FontSize * 0.5f; } }
		string[] Lines { get { return Regex.Replace(m_Text, "<[^<>]+>", "").Split('\n'); } }

		public virtual float preferredHeight
		{
			get
			{
				if (m_Text.Length == 0) return 0f;
				RectTransform rt = rectTransform;
				float width = rt != null ? rt.rect.width : 0f;
				int perLine = width > 0f ? Mathf.Max(1, Mathf.FloorToInt(width / CharWidth)) : int.MaxValue;
				int count = 0;
				foreach (string line in Lines) count += Mathf.Max(1, Mathf.CeilToInt(line.Length / (float)perLine));
				return count * (float)m_FontSize;
			}
		}

		public virtual float minHeight { get { return 0f; } }
		public virtual int layoutPriority { get { return 0; } }
	}
}
