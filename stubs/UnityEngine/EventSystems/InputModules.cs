// Stand-in for Unity's input modules: StandaloneInputModule sends move, submit and cancel from the axes and
// buttons to the selected object, and raycasts touches into pointer down, up and click; the mouse pointer is not
// raycast (send it through ExecuteEvents).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class BaseInputModule : UIBehaviour
	{
		public EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

		public abstract void Process();
		public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }
		public virtual void UpdateModule() { }

		protected BaseEventData GetBaseEventData() { return new BaseEventData(eventSystem); }

		protected AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
		{
			var data = new AxisEventData(eventSystem) { moveVector = new Vector2(x, y) };
			// Unity weighs the dead zone against the vector's length, so x 0.5, y 0.4 moves Right
			// there but gives None here.
			if (Mathf.Abs(x) > Mathf.Abs(y)) data.moveDir = x > moveDeadZone ? MoveDirection.Right : x < -moveDeadZone ? MoveDirection.Left : MoveDirection.None;
			else data.moveDir = y > moveDeadZone ? MoveDirection.Up : y < -moveDeadZone ? MoveDirection.Down : MoveDirection.None;
			return data;
		}
	}

	public class StandaloneInputModule : BaseInputModule
	{
		[SerializeField] string m_HorizontalAxis = "Horizontal";
		[SerializeField] string m_VerticalAxis = "Vertical";
		[SerializeField] string m_SubmitButton = "Submit";
		[SerializeField] string m_CancelButton = "Cancel";
		[SerializeField] float m_InputActionsPerSecond = 10;
		[SerializeField] float m_RepeatDelay = 0.5f;

		float m_NextMoveTime;
		int m_ConsecutiveMoveCount;
		Vector2 m_LastMoveVector;

		public string horizontalAxis { get { return m_HorizontalAxis; } set { m_HorizontalAxis = value; } }
		public string verticalAxis { get { return m_VerticalAxis; } set { m_VerticalAxis = value; } }
		public float inputActionsPerSecond { get { return m_InputActionsPerSecond; } set { m_InputActionsPerSecond = value; } }

		// The selection falls to the current one, else the event system's first selected object.
		public override void ActivateModule()
		{
			EventSystem es = eventSystem;
			if (es == null) return;
			GameObject toSelect = es.currentSelectedGameObject;
			if (toSelect == null) toSelect = es.firstSelectedGameObject;
			es.SetSelectedGameObject(toSelect, GetBaseEventData());
		}

		/// <summary>
		/// Unity's module also deselects the current object when it is deactivated; this stub only
		/// resets the repeat count.
		/// </summary>
		public override void DeactivateModule() { m_ConsecutiveMoveCount = 0; }

		public override void Process()
		{
			EventSystem es = eventSystem;
			if (es == null) return;
			bool used = SendUpdateEventToSelectedObject();
			if (es.sendNavigationEvents)
			{
				if (!used) used = SendMoveEventToSelectedObject();
				if (!used) SendSubmitEventToSelectedObject();
			}
			// Unity handles touches before the navigation events, in case they change the
			// selection; here they come after them.
			ProcessTouchEvents();
		}

		readonly Dictionary<int, PointerEventData> m_Touches = new Dictionary<int, PointerEventData>();

		// Each touch is raycast; on Began the topmost hit's handler gets pointer down (its press raycast kept),
		// on Ended or Canceled the pressed object gets pointer up, and a click if the touch ends over it.
		protected bool ProcessTouchEvents()
		{
			for (int i = 0; i < Input.touchCount; i++)
			{
				Touch touch = Input.GetTouch(i);
				bool pressed = touch.phase == TouchPhase.Began, released = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
				if (pressed || !m_Touches.TryGetValue(touch.fingerId, out PointerEventData data))
					m_Touches[touch.fingerId] = data = new PointerEventData(eventSystem) { pointerId = touch.fingerId, position = touch.position };
				data.delta = touch.position - data.position;
				data.position = touch.position;
				var hits = new List<RaycastResult>();
				eventSystem.RaycastAll(data, hits);
				data.pointerCurrentRaycast = hits.Count > 0 ? hits[0] : new RaycastResult();
				GameObject over = data.pointerCurrentRaycast.gameObject;
				// Unity also deselects here when the pressed object's select handler is not the
				// current selection; this stub keeps the selection.
				if (pressed)
				{
					data.eligibleForClick = true;
					data.pressPosition = data.position;
					data.pointerPressRaycast = data.pointerCurrentRaycast;
					data.rawPointerPress = over;
					data.pointerPress = ExecuteEvents.ExecuteHierarchy(over, data, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
				}
				if (released)
				{
					ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
					if (data.eligibleForClick && data.pointerPress != null && data.pointerPress == ExecuteEvents.GetEventHandler<IPointerClickHandler>(over))
						ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
					m_Touches.Remove(touch.fingerId);
				}
			}
			return Input.touchCount > 0;
		}

		protected bool SendUpdateEventToSelectedObject()
		{
			GameObject sel = eventSystem.currentSelectedGameObject;
			if (sel == null) return false;
			BaseEventData data = GetBaseEventData();
			ExecuteEvents.Execute(sel, data, ExecuteEvents.updateSelectedHandler);
			return data.used;
		}

		// The first push moves at once; held, it repeats after repeatDelay, then inputActionsPerSecond times a second.
		protected bool SendMoveEventToSelectedObject()
		{
			float now = Time.unscaledTime;
			Vector2 move = new Vector2(Input.GetAxisRaw(m_HorizontalAxis), Input.GetAxisRaw(m_VerticalAxis));
			if (Mathf.Approximately(move.x, 0f) && Mathf.Approximately(move.y, 0f))
			{
				m_ConsecutiveMoveCount = 0;
				return false;
			}
			// Unity holds a push in a new direction until 1/inputActionsPerSecond after the last
			// move; here such a push moves at once.
			if (Vector2.Dot(move, m_LastMoveVector) <= 0) m_ConsecutiveMoveCount = 0;
			else if (m_ConsecutiveMoveCount > 0 && now < m_NextMoveTime) return false;
			AxisEventData axisData = GetAxisEventData(move.x, move.y, 0.6f);
			if (axisData.moveDir != MoveDirection.None)
			{
				ExecuteEvents.Execute(eventSystem.currentSelectedGameObject, axisData, ExecuteEvents.moveHandler);
				m_NextMoveTime = now + (m_ConsecutiveMoveCount == 0 ? m_RepeatDelay : 1f / m_InputActionsPerSecond);
				m_ConsecutiveMoveCount++;
				m_LastMoveVector = move;
			}
			else
				m_ConsecutiveMoveCount = 0;
			return axisData.used;
		}

		protected bool SendSubmitEventToSelectedObject()
		{
			GameObject sel = eventSystem.currentSelectedGameObject;
			if (sel == null) return false;
			BaseEventData data = GetBaseEventData();
			if (Input.GetButtonDown(m_SubmitButton)) ExecuteEvents.Execute(sel, data, ExecuteEvents.submitHandler);
			if (Input.GetButtonDown(m_CancelButton)) ExecuteEvents.Execute(sel, data, ExecuteEvents.cancelHandler);
			return data.used;
		}
	}
}
