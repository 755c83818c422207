// Stand-in for Unity's UnityEngine.UI.Graphic, MaskableGraphic and VertexHelper: colour and raycast target; draws nothing.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled; }

		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

		// The fade ends at once: there are no frames drawn in between.
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

		protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
	}

	public abstract class MaskableGraphic : Graphic { }

	// What a graphic would draw into: nothing is drawn.
	public class VertexHelper : IDisposable
	{
		public void Clear() { }
		public void Dispose() { }
	}
}
