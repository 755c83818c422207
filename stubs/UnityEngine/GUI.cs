// Stand-in for Unity's immediate-mode GUI: it draws nothing; buttons stay unpressed and fields unchanged unless the host
// clicks or types (EngineHost.ClickGUI, TypeGUI); windows run their functions after the OnGUI
// calls of the frame.
namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	public partial class Event
	{
		public EventType type = EventType.Repaint;
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

		// With no host sending IMGUI events, every OnGUI call sees a repaint.
		static Event _current;
		/// <summary>
		/// Never null here, even when set to null; Unity gives null outside OnGUI.
		/// </summary>
		public static Event current { get { return _current; } set { _current = value ?? new Event(); } }

		static Event() { _current = new Event(); EngineHost.Resetting += () => _current = new Event(); }
	}

	public enum ScaleMode { StretchToFill = 0, ScaleAndCrop = 1, ScaleToFit = 2 }

	public partial class GUISkin : ScriptableObject { }

	public sealed class GUILayoutOption { }

	public static partial class GUI
	{
		public delegate void WindowFunction(int id);

		public static GUISkin skin;
		public static Color color;

		static GUI() { Reset(); EngineHost.Resetting += Reset; }
		static void Reset() { skin = null; color = new Color(1f, 1f, 1f, 1f); s_Windows.Clear(); }

		// As in Unity, window functions run after the OnGUI that placed them (EngineHost.Frame calls RunWindows).
		internal static readonly System.Collections.Generic.List<(int id, WindowFunction func)> s_Windows = new System.Collections.Generic.List<(int, WindowFunction)>();
		internal static void RunWindows()
		{
			var list = s_Windows.ToArray();
			s_Windows.Clear();
			foreach (var w in list)
			{
				try { w.func(w.id); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
		}

		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { s_Windows.Add((id, func)); return clientRect; }
	}

	public static partial class GUILayout
	{
		static readonly GUILayoutOption option = new GUILayoutOption();

		// The host's clicks wait for the first control drawn with that text; its typing goes to the next text field drawn.
		internal static readonly System.Collections.Generic.List<string> s_Clicks = new System.Collections.Generic.List<string>();
		internal static string s_Typed;
		static GUILayout() { EngineHost.Resetting += () => { s_Clicks.Clear(); s_Typed = null; }; }
		static bool Clicked(string text) { return s_Clicks.Remove(text); }
		static string Typed(string text) { string t = s_Typed; s_Typed = null; return t == null ? text : text + t; }
		/// <summary>
		/// Ignores the size and returns one shared option, as do Height and MaxHeight; Unity builds
		/// an option that holds the given value.
		/// </summary>
		public static GUILayoutOption Width(float width) { return option; }
		public static GUILayoutOption Height(float height) { return option; }
		public static GUILayoutOption MaxHeight(float maxHeight) { return option; }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return Clicked(text); }
		/// <summary>
		/// Always false, so no host click reaches it; in Unity it is true on the frame it is
		/// clicked.
		/// </summary>
		public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
		/// <summary>
		/// Returns the value unchanged and takes no host click; in Unity a click flips it.
		/// </summary>
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return Typed(text); }
		public static string TextArea(string text, params GUILayoutOption[] options) { return Typed(text); }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			int i = System.Array.FindIndex(texts, t => s_Clicks.Contains(t));
			if (i < 0) return selected;
			Clicked(texts[i]);
			return i;
		}
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { GUI.s_Windows.Add((id, func)); return screenRect; }
	}
}
