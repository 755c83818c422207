// Stand-in for Unity's UI core: Canvas, CanvasGroup, CanvasRenderer and the text enums and Font; they hold their settings and draw nothing.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	[RequireComponent(typeof(RectTransform))]
	public partial class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public int sortingOrder;
		public bool overrideSorting;
		public int sortingLayerID;
		public string sortingLayerName = "Default";
		public float scaleFactor = 1f;
		public float referencePixelsPerUnit = 100f;
		public float planeDistance = 100f;
		public bool pixelPerfect;
		public bool overridePixelPerfect;

		public bool isRootCanvas { get { Transform p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if (c != null) root = c;
				}
				return root;
			}
		}
		public int renderOrder { get { return sortingOrder; } }
		public Rect pixelRect { get { return new Rect(0f, 0f, Screen.width, Screen.height); } }

		public static void ForceUpdateCanvases() { }
	}

	public partial class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
		public bool ignoreParentGroups;

		public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) { return blocksRaycasts; }
	}

	public partial class CanvasRenderer : Component
	{
		Color m_Color = Color.white;

		public bool cull;
		public bool hasMoved { get { return false; } }
		public int absoluteDepth { get { return -1; } }

		public void SetColor(Color color) { m_Color = color; }
		public Color GetColor() { return m_Color; }
		public void SetAlpha(float alpha) { m_Color.a = alpha; }
		public float GetAlpha() { return m_Color.a; }
		public void Clear() { }
	}

	public partial class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }

		public int fontSize;
		public bool dynamic { get { return true; } }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname) { fontSize = size }; }
	}
}
