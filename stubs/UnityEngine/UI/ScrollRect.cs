// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps its scroll position (0..1 per axis, top-left at the start); the
// content is not moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		[SerializeField] RectTransform m_Content;
		[SerializeField] Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		/// <summary>
		/// The getters return the stored value, while Unity's compute it from the content and
		/// viewport bounds.
		/// </summary>
		public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); } }
		public float horizontalNormalizedPosition { get { return m_NormalizedPosition.x; } set { SetNormalizedPosition(value, 0); } }
		public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { SetNormalizedPosition(value, 1); } }

		protected virtual void SetNormalizedPosition(float value, int axis) { m_NormalizedPosition[axis] = value; }

		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
	}
}
