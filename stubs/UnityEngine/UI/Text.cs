// Stand-in for Unity's UnityEngine.UI.Text: holds its text and settings; its preferred size is estimated from the text and font size; draws nothing.
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
	public class Text : MaskableGraphic, ILayoutElement
	{
		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] Font m_Font;
		[SerializeField] int m_FontSize = 14;
		[SerializeField] FontStyle m_FontStyle = FontStyle.Normal;
		[SerializeField] float m_LineSpacing = 1f;
		[SerializeField] bool m_RichText = true;
		[SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
		[SerializeField] bool m_AlignByGeometry;
		[SerializeField] bool m_BestFit;
		[SerializeField] int m_MinSize = 10;
		[SerializeField] int m_MaxSize = 40;
		[SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
		[SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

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
		public Font font { get { return m_Font; } set { m_Font = value; SetAllDirty(); } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; SetAllDirty(); } }
		public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; SetAllDirty(); } }
		public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; SetAllDirty(); } }
		public bool supportRichText { get { return m_RichText; } set { m_RichText = value; SetAllDirty(); } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; SetAllDirty(); } }
		public bool alignByGeometry { get { return m_AlignByGeometry; } set { m_AlignByGeometry = value; } }
		public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; SetAllDirty(); } }
		public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
		public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
		public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; SetAllDirty(); } }
		public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; SetAllDirty(); } }
		public float pixelsPerUnit { get { return 1f; } }
		public override Texture mainTexture { get { return null; } }

		// Estimated metrics: a glyph is half the font size wide and a line is the font size times the line spacing high.
		float CharWidth { get { return m_FontSize * 0.5f; } }
		float LineHeight { get { return m_FontSize * m_LineSpacing; } }
		string[] Lines { get { return (m_RichText ? Regex.Replace(m_Text, "<[^<>]+>", "") : m_Text).Split('\n'); } }

		public virtual float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in Lines) longest = Mathf.Max(longest, line.Length);
				return longest * CharWidth;
			}
		}

		public virtual float preferredHeight
		{
			get
			{
				if (m_Text.Length == 0) return 0f;
				RectTransform rt = rectTransform;
				float width = rt != null ? rt.rect.width : 0f;
				int perLine = m_HorizontalOverflow == HorizontalWrapMode.Wrap && width > 0f ? Mathf.Max(1, Mathf.FloorToInt(width / CharWidth)) : int.MaxValue;
				int count = 0;
				foreach (string line in Lines) count += Mathf.Max(1, Mathf.CeilToInt(line.Length / (float)perLine));
				return count * LineHeight;
			}
		}

		public virtual float minWidth { get { return 0f; } }
		public virtual float minHeight { get { return 0f; } }
		public virtual float flexibleWidth { get { return -1f; } }
		public virtual float flexibleHeight { get { return -1f; } }
		public virtual int layoutPriority { get { return 0; } }
		public virtual void CalculateLayoutInputHorizontal() { }
		public virtual void CalculateLayoutInputVertical() { }

		public void FontTextureChanged() { }
	}
}
