// Stand-in for Unity's UnityEngine.UI.GraphicRaycaster: finds the raycast-target graphics of its canvas whose rectangle
// holds the pointer's screen position.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : BaseRaycaster
	{
		Canvas canvas { get { return GetComponent<Canvas>(); } }

		public override int sortOrderPriority { get { Canvas c = canvas; return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; } }

		public override Camera eventCamera
		{
			get
			{
				Canvas c = canvas;
				if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay || (c.renderMode == RenderMode.ScreenSpaceCamera && c.worldCamera == null)) return null;
				return c.worldCamera != null ? c.worldCamera : Camera.main;
			}
		}

		// Later graphics in the hierarchy draw on top, so they get the greater depth.
		public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Canvas c = canvas;
			if (c == null) return;
			Camera cam = eventCamera;
			Graphic[] graphics = c.GetComponentsInChildren<Graphic>();
			for (int i = 0; i < graphics.Length; i++)
			{
				Graphic g = graphics[i];
				if (!g.raycastTarget || !g.IsActive() || g.canvas != c) continue;
				if (!Contains(g.rectTransform, eventData.position, cam) || !g.Raycast(eventData.position, cam)) continue;
				resultAppendList.Add(new RaycastResult
				{
					gameObject = g.gameObject, module = this, depth = i, index = resultAppendList.Count,
					sortingOrder = c.sortingOrder, screenPosition = eventData.position
				});
			}
		}

		/// <summary>
		/// Tests the screen-aligned box around the four projected corners, so a rotated graphic is
		/// hit anywhere within that box. Unity's raycaster tests the rectangle itself.
		/// </summary>
		static bool Contains(RectTransform rt, Vector2 screenPoint, Camera cam)
		{
			if (rt == null) return false;
			var corners = new Vector3[4];
			rt.GetWorldCorners(corners);
			float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
			foreach (Vector3 w in corners)
			{
				Vector3 p = cam != null ? cam.WorldToScreenPoint(w) : w;
				minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
				minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
			}
			return screenPoint.x >= minX && screenPoint.x <= maxX && screenPoint.y >= minY && screenPoint.y <= maxY;
		}
	}
}
