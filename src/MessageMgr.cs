using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Shows the game's messages: System notices as timed lines in msgHostSystem, Fullscreen texts one
/// at a time in msgHostFullscreen, whose DisableByMsgTerminate hides it once the message ends.
/// </summary>
public class MessageMgr : MonoBehaviour
{
	public enum MessageType
	{
		System,
		Fullscreen
	}

	public class Message
	{
		public string text;
		public MessageType type;
		public Color color;
		public float duration;
		/// <summary>
		/// The skip key does not end it; it runs its full time (the chapter title splash).
		/// </summary>
		public bool unskippable;
		internal float endTime;

		public bool Terminated { get; internal set; }

		public Message(string text, MessageType type) : this(text, type, Color.white, 3f)
		{
		}

		// No caller sets the last two flags.
		public Message(string text, MessageType type, Color color, float duration, bool unskippable = false, bool flagB = false, bool flagC = false)
		{
			this.text = text;
			this.type = type;
			this.color = color;
			this.duration = duration;
			this.unskippable = unskippable;
		}
	}

	static MessageMgr instance;

	/// <summary>
	/// The fullscreen panel: its background Image is switched on by the callers, a Text below it
	/// takes the message, and its DisableByMsgTerminate hides it.
	/// </summary>
	public Transform msgHostFullscreen;
	/// <summary>
	/// Shown on the fullscreen panel while the message can be skipped.
	/// </summary>
	public Image msgHostFullscreenIcon;
	public Text msgHostSystem;

	List<Message> systemMessages = new List<Message>();
	Queue<Message> pending = new Queue<Message>();
	Message current;
	int shownFrame;

	void Awake()
	{
		instance = this;
	}

	public static MessageMgr GetInstance()
	{
		return instance;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public void AddMessage(Message m)
	{
		if (m.type == MessageType.System)
		{
			m.endTime = Time.time + m.duration;
			systemMessages.Add(m);
			RefreshSystem();
			return;
		}
		// A shown message gives way only when its sender allowed it; otherwise the new one waits.
		DisableByMsgTerminate dis = msgHostFullscreen.GetComponent<DisableByMsgTerminate>();
		if (IsFullscreenActive() && current != null && !current.Terminated && !(dis && dis.allowOverride))
		{
			pending.Enqueue(m);
			return;
		}
		if (current != null)
			current.Terminated = true;
		ShowFullscreen(m);
	}

	void ShowFullscreen(Message m)
	{
		current = m;
		shownFrame = Time.frameCount;
		m.endTime = Time.time + m.duration;
		msgHostFullscreen.gameObject.SetActive(true);
		Text txt = msgHostFullscreen.GetComponentInChildren<Text>(true);
		if (txt)
		{
			txt.text = m.text;
			txt.color = m.color;
		}
		DisableByMsgTerminate dis = msgHostFullscreen.GetComponent<DisableByMsgTerminate>();
		if (dis)
		{
			dis.msgObject = m;
			dis.allowOverride = false;
		}
		if (msgHostFullscreenIcon)
			msgHostFullscreenIcon.gameObject.SetActive(!m.unskippable);
	}

	public bool IsFullscreenActive()
	{
		return msgHostFullscreen.gameObject.activeSelf;
	}

	public void ShowSkipMessage()
	{
		AddMessage(new Message("Hold [" + InputManager.GetInstance().GetSkipKeyName() + "] to skip", MessageType.System));
	}

	void RefreshSystem()
	{
		if (!msgHostSystem)
			return;
		string s = string.Empty;
		for (int i = 0; i < systemMessages.Count; i++)
			s += (i > 0 ? "\n" : string.Empty) + systemMessages[i].text;
		msgHostSystem.text = s;
		msgHostSystem.gameObject.SetActive(systemMessages.Count > 0);
	}

	void Update()
	{
		int n = systemMessages.Count;
		for (int i = n - 1; i >= 0; i--)
		{
			if (Time.time >= systemMessages[i].endTime)
			{
				systemMessages[i].Terminated = true;
				systemMessages.RemoveAt(i);
			}
		}
		if (n != systemMessages.Count)
			RefreshSystem();

		if (current == null || current.Terminated)
			return;
		bool skip = !current.unskippable && shownFrame != Time.frameCount && InputManager.GetInstance() && InputManager.GetInstance().GetSkipKeyDown();
		if (Time.time >= current.endTime || skip)
		{
			current.Terminated = true;
			if (pending.Count > 0)
				ShowFullscreen(pending.Dequeue());
		}
	}
}
