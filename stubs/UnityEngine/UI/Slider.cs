// Stand-in for Unity's UnityEngine.UI.Slider: the value is kept within its range and onValueChanged is raised
// when it changes; moving along the slider's axis steps the value.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Slider : Selectable, IDragHandler
	{
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] Direction m_Direction = Direction.LeftToRight;
		[SerializeField] float m_MinValue = 0f;
		[SerializeField] float m_MaxValue = 1f;
		[SerializeField] bool m_WholeNumbers;
		[SerializeField] protected float m_Value;
		[SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

		public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
		public float minValue { get { return m_MinValue; } set { if (m_MinValue != value) { m_MinValue = value; Set(m_Value); } } }
		public float maxValue { get { return m_MaxValue; } set { if (m_MaxValue != value) { m_MaxValue = value; Set(m_Value); } } }
		public bool wholeNumbers { get { return m_WholeNumbers; } set { if (m_WholeNumbers != value) { m_WholeNumbers = value; Set(m_Value); } } }
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

		public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value); } }

		float ClampValue(float input)
		{
			float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			return m_WholeNumbers ? Mathf.Round(v) : v;
		}

		protected virtual void Set(float input, bool sendCallback = true)
		{
			float v = ClampValue(input);
			if (m_Value == v) return;
			// Unlike Unity's, no fill or handle rect is updated here; only the stored value and
			// the callback change.
			m_Value = v;
			if (sendCallback) m_OnValueChanged.Invoke(v);
		}

		bool horizontal { get { return m_Direction == Direction.LeftToRight || m_Direction == Direction.RightToLeft; } }
		bool reversed { get { return m_Direction == Direction.RightToLeft || m_Direction == Direction.TopToBottom; } }
		float stepSize { get { return m_WholeNumbers ? 1f : (m_MaxValue - m_MinValue) * 0.1f; } }

		// Along its own axis the slider takes the move as a step of its value, unless an explicit neighbour is set.
		public override void OnMove(AxisEventData eventData)
		{
			if (!IsActive() || !IsInteractable()) { base.OnMove(eventData); return; }
			bool alongAxis = (eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right) == horizontal;
			bool increase = eventData.moveDir == MoveDirection.Right || eventData.moveDir == MoveDirection.Up;
			Selectable next = eventData.moveDir == MoveDirection.Left ? FindSelectableOnLeft() : eventData.moveDir == MoveDirection.Right ? FindSelectableOnRight()
				: eventData.moveDir == MoveDirection.Up ? FindSelectableOnUp() : FindSelectableOnDown();
			if (alongAxis && next == null) Set(increase != reversed ? value + stepSize : value - stepSize);
			else base.OnMove(eventData);
		}

		public override Selectable FindSelectableOnLeft() { return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnLeft(); }
		public override Selectable FindSelectableOnRight() { return navigation.mode == Navigation.Mode.Automatic && horizontal ? null : base.FindSelectableOnRight(); }
		public override Selectable FindSelectableOnUp() { return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnUp(); }
		public override Selectable FindSelectableOnDown() { return navigation.mode == Navigation.Mode.Automatic && !horizontal ? null : base.FindSelectableOnDown(); }

		/// <summary>
		/// Empty here; Unity's slider sets its value from the pointer's position while dragging, so
		/// in this stub only code and move events change the value.
		/// </summary>
		public virtual void OnDrag(PointerEventData eventData) { }
	}
}
