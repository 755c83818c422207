// Stand-in for Unity's immediate-mode GUI: it draws nothing; buttons stay unpressed, fields hand back their input, windows run their functions.
namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8, Used = 12 }

	public partial class Event
	{
		public EventType type = EventType.Repaint;
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }

		// With no host sending IMGUI events, every OnGUI call sees a repaint.
		static Event _current;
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
		static void Reset() { skin = null; color = new Color(1f, 1f, 1f, 1f); }

		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, string text) { }
		public static void DrawTexture(Rect position, Texture image) { }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { func(id); return clientRect; }
	}

	public static partial class GUILayout
	{
		static readonly GUILayoutOption option = new GUILayoutOption();
		public static GUILayoutOption Width(float width) { return option; }
		public static GUILayoutOption Height(float height) { return option; }
		public static GUILayoutOption MaxHeight(float maxHeight) { return option; }

		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options) { func(id); return screenRect; }
	}
}
