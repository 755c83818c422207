// Stand-in for Unity's UI layout: the layout groups hold their settings (children are not arranged); LayoutUtility
// answers the preferred heights the layout elements report.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public interface ILayoutElement
	{
		float minHeight { get; }
		float preferredHeight { get; }
		int layoutPriority { get; }
	}

	public static class LayoutUtility
	{
		public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }
		public static float GetPreferredHeight(RectTransform rect) { return Mathf.Max(GetMinHeight(rect), GetLayoutProperty(rect, e => e.preferredHeight, 0f)); }

		// Among the enabled layout elements on the object, the highest priority that gives a value (not negative) wins;
		// equal priorities give the largest value.
		public static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property, float defaultValue)
		{
			if (rect == null) return 0f;
			float result = defaultValue;
			int priority = int.MinValue;
			foreach (Component c in rect.GetComponents<Component>())
			{
				ILayoutElement e = c as ILayoutElement;
				if (e == null || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
				float v = property(e);
				if (v < 0f) continue;
				if (e.layoutPriority > priority) { priority = e.layoutPriority; result = v; }
				else if (e.layoutPriority == priority && v > result) result = v;
			}
			return result;
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour, ILayoutElement
	{
		public virtual float minHeight { get { return 0f; } }
		public virtual float preferredHeight { get { return 0f; } }
		public virtual int layoutPriority { get { return 0; } }
	}

	public class VerticalLayoutGroup : LayoutGroup { }

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);
		[SerializeField] protected Vector2 m_Spacing = Vector2.zero;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}
}
