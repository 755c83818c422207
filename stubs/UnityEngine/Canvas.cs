// Stand-in for Unity's UI core (Canvas, CanvasGroup and CanvasRenderer): they hold their settings and draw nothing.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public partial class Canvas : Behaviour
	{
		public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
		public Camera worldCamera;
		public int sortingOrder;
	}

	public partial class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool ignoreParentGroups;
	}

	public partial class CanvasRenderer : Component
	{
		Color m_Color = Color.white;

		public void SetAlpha(float alpha) { m_Color.a = alpha; }
		public float GetAlpha() { return m_Color.a; }
	}
}
