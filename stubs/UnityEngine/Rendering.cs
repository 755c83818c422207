// Stand-in for Unity's renderers, materials, shaders, Graphics, GL and Gizmos: the renderers keep what they are given; nothing is drawn.
namespace UnityEngine
{
	public partial class Renderer : Component
	{
		bool _enabled = true;
		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public int sortingOrder;
	}

	public partial class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public partial class Shader : Object
	{
		/// <summary>
		/// This stub never returns null: any name yields a new Shader carrying that name. Unity
		/// returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
	}

	public partial class Material : Object
	{
		/// <summary>
		/// The shader argument is ignored in this stub, whereas Unity's constructor gives the
		/// material that shader.
		/// </summary>
		public Material(Shader shader) { name = string.Empty; }

		public void SetFloat(string name, float value) { }
		public void SetInt(string name, int value) { }
		public void SetVector(string name, Vector4 value) { }
		public void SetTexture(string name, Texture value) { }
		public bool SetPass(int pass) { return true; }
	}

	public static partial class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static partial class GL
	{
		public const int LINES = 1;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex3(float x, float y, float z) { }
	}

	public static partial class Gizmos
	{
		public static Color color;

		static Gizmos() { Reset(); EngineHost.Resetting += Reset; }
		static void Reset() { color = new Color(1f, 1f, 1f, 1f); }

		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}
}

namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
	public enum CullMode { Off = 0, Front = 1, Back = 2 }
}
