// Stand-in for Unity's UnityEngine.UI.Graphic, MaskableGraphic and VertexHelper: colour, material and raycast target; draws nothing.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] protected Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { if (m_Color != value) { m_Color = value; SetVerticesDirty(); } } }
		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }
		public virtual Material defaultMaterial { get { return null; } }
		public virtual Material material { get { return m_Material != null ? m_Material : defaultMaterial; } set { if (m_Material != value) { m_Material = value; SetMaterialDirty(); } } }
		public virtual Material materialForRendering { get { return material; } }
		public virtual Texture mainTexture { get { return null; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		public int depth { get { return -1; } }

		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }

		public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
		public virtual void SetLayoutDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void SetNativeSize() { }
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return isActiveAndEnabled; }

		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }

		// The fades end at once: there are no frames drawn in between.
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true); }
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
		{
			Color c = canvasRenderer.GetColor();
			if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
			if (useAlpha) c.a = targetColor.a;
			canvasRenderer.SetColor(c);
		}
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }

		protected override void OnEnable() { base.OnEnable(); SetAllDirty(); }
	}

	public abstract class MaskableGraphic : Graphic
	{
		[SerializeField] bool m_Maskable = true;

		public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }
		public virtual void RecalculateMasking() { }
		public virtual void RecalculateClipping() { }
	}

	// Collects the vertices a graphic would draw.
	public class VertexHelper : IDisposable
	{
		readonly List<Vector3> m_Positions = new List<Vector3>();
		readonly List<Color> m_Colors = new List<Color>();
		readonly List<Vector2> m_Uv0S = new List<Vector2>();
		readonly List<int> m_Indices = new List<int>();

		public int currentVertCount { get { return m_Positions.Count; } }
		public int currentIndexCount { get { return m_Indices.Count; } }

		public void Clear() { m_Positions.Clear(); m_Colors.Clear(); m_Uv0S.Clear(); m_Indices.Clear(); }
		public void AddVert(Vector3 position, Color color, Vector2 uv0) { m_Positions.Add(position); m_Colors.Add(color); m_Uv0S.Add(uv0); }
		public void AddTriangle(int idx0, int idx1, int idx2) { m_Indices.Add(idx0); m_Indices.Add(idx1); m_Indices.Add(idx2); }
		public void Dispose() { Clear(); }
	}
}
