// Stand-in for Unity's UnityEngine.UI.Selectable with Navigation and ColorBlock: selection, interactability
// and navigation to neighbours (explicit targets, or the nearest one in the direction by transform position).
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation : IEquatable<Navigation>
	{
		[Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		[SerializeField] Mode m_Mode;
		[SerializeField] Selectable m_SelectOnUp;
		[SerializeField] Selectable m_SelectOnDown;
		[SerializeField] Selectable m_SelectOnLeft;
		[SerializeField] Selectable m_SelectOnRight;

		public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
		public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
		public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
		public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
		public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

		public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic }; } }

		public bool Equals(Navigation other)
		{
			return mode == other.mode && selectOnUp == other.selectOnUp && selectOnDown == other.selectOnDown
				&& selectOnLeft == other.selectOnLeft && selectOnRight == other.selectOnRight;
		}
	}

	[Serializable]
	public struct ColorBlock : IEquatable<ColorBlock>
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color selectedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color(1f, 1f, 1f, 1f), highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
					pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f), selectedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
					disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1f, fadeDuration = 0.1f
				};
			}
		}

		public bool Equals(ColorBlock other)
		{
			return normalColor == other.normalColor && highlightedColor == other.highlightedColor && pressedColor == other.pressedColor
				&& selectedColor == other.selectedColor && disabledColor == other.disabledColor
				&& colorMultiplier == other.colorMultiplier && fadeDuration == other.fadeDuration;
		}
	}

	public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }

		static readonly List<Selectable> s_Selectables = new List<Selectable>();

		// The enabled selectables (the destroyed dropped first).
		public static List<Selectable> allSelectables { get { s_Selectables.RemoveAll(s => s == null); return s_Selectables; } }

		[SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
		[SerializeField] Transition m_Transition = Transition.ColorTint;
		[SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] bool m_Interactable = true;
		[SerializeField] Graphic m_TargetGraphic;

		public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; } }
		public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
		public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

		// Turning interaction off drops the selection from this object, as Unity does.
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value) return;
				m_Interactable = value;
				if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
					EventSystem.current.SetSelectedGameObject(null);
			}
		}

		// Interactable, and no CanvasGroup above (up to one ignoring its parents) forbids it.
		public virtual bool IsInteractable()
		{
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
				{
					if (!g.enabled) continue;
					if (!g.interactable) return false;
					if (g.ignoreParentGroups) return true;
				}
			}
			return true;
		}

		protected override void OnEnable() { base.OnEnable(); if (!s_Selectables.Contains(this)) s_Selectables.Add(this); }
		protected override void OnDisable() { s_Selectables.Remove(this); base.OnDisable(); }

		// The nearest enabled, interactable, navigable selectable whose position lies ahead in dir.
		public Selectable FindSelectable(Vector3 dir)
		{
			// Unity measures from the point on this rect's edge facing dir to each candidate
			// rect's centre. This stub uses the two transform positions instead, so an off-centre
			// pivot can pick a different neighbour than Unity would. The score, dot divided by
			// squared distance, is the same as Unity's.
			dir = dir.normalized;
			Vector3 pos = transform.position;
			Selectable best = null;
			float bestScore = float.NegativeInfinity;
			foreach (Selectable sel in allSelectables)
			{
				if (sel == this || !sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;
				Vector3 to = sel.transform.position - pos;
				float dot = Vector3.Dot(dir, to);
				if (dot <= 0f) continue;
				float score = dot / to.sqrMagnitude;
				if (score > bestScore) { bestScore = score; best = sel; }
			}
			return best;
		}

		/// <summary>
		/// Unity turns these directions by this transform's rotation before searching; here the
		/// world axes are used as they are.
		/// </summary>
		public virtual Selectable FindSelectableOnLeft() { return FindOn(Navigation.Mode.Horizontal, m_Navigation.selectOnLeft, Vector3.left); }
		public virtual Selectable FindSelectableOnRight() { return FindOn(Navigation.Mode.Horizontal, m_Navigation.selectOnRight, Vector3.right); }
		public virtual Selectable FindSelectableOnUp() { return FindOn(Navigation.Mode.Vertical, m_Navigation.selectOnUp, Vector3.up); }
		public virtual Selectable FindSelectableOnDown() { return FindOn(Navigation.Mode.Vertical, m_Navigation.selectOnDown, Vector3.down); }

		Selectable FindOn(Navigation.Mode axis, Selectable explicitTarget, Vector3 dir)
		{
			if (m_Navigation.mode == Navigation.Mode.Explicit) return explicitTarget;
			return (m_Navigation.mode & axis) != 0 ? FindSelectable(dir) : null;
		}

		void Navigate(AxisEventData eventData, Selectable sel)
		{
			if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
				case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
				case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
				case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
			}
		}

		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject, eventData);
		}

		/// <summary>
		/// These are empty here. Unity's Selectable records pointer and selection state and applies
		/// its transition to targetGraphic using colors, so nothing in this stub ever tints or
		/// swaps the graphic.
		/// </summary>
		public virtual void OnPointerUp(PointerEventData eventData) { }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }

		public virtual void Select()
		{
			if (EventSystem.current == null || EventSystem.current.alreadySelecting) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}
}
