// Stand-in for Unity's Texture, Texture2D, RenderTexture and Sprite: texture sizes and pixels are kept, a sprite is named after
// its texture; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
	public partial class Texture : Object
	{
		protected int _width, _height;
		public virtual int width { get { return _width; } }
		public virtual int height { get { return _height; } }
	}

	public partial class Texture2D : Texture
	{
		Color[] pixels;

		Texture2D() : this(1, 1) { }
		public Texture2D(int width, int height) { Resize(width, height); }

		static Texture2D _white;
		public static Texture2D whiteTexture
		{
			get
			{
				if (_white == null)
				{
					_white = new Texture2D(4, 4);
					_white.name = "UnityWhite";
				}
				return _white;
			}
		}

		void Resize(int w, int h)
		{
			_width = w; _height = h;
			pixels = new Color[w * h];
			for (int i = 0; i < pixels.Length; i++) pixels[i] = new Color(1f, 1f, 1f, 1f);
		}

		public Color GetPixel(int x, int y)
		{
			x = Math.Clamp(x, 0, _width - 1); y = Math.Clamp(y, 0, _height - 1);
			return pixels[y * _width + x];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= _width || y >= _height) return;
			pixels[y * _width + x] = color;
		}
		/// <summary>
		/// Empty here, since SetPixel takes effect at once. Unity's Apply uploads the changed
		/// pixels to the GPU.
		/// </summary>
		public void Apply() { }

		// Takes the size from a PNG or JPEG header; the picture itself is not decoded.
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) return false;
			Resize(w, h);
			return true;
		}

		static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
				h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length && d[i] == 0xFF)
				{
					int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = d[i + 5] << 8 | d[i + 6];
						w = d[i + 7] << 8 | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}
	}

	public partial class RenderTexture : Texture
	{
		bool created;

		public RenderTexture(int width, int height, int depth) { _width = width; _height = height; }

		/// <summary>
		/// Only sets a flag, whereas Unity's Create allocates the texture on the GPU.
		/// </summary>
		public bool Create() { created = true; return true; }
		public bool IsCreated() { return created; }
		public void Release() { created = false; }
	}

	public partial class Sprite : Object
	{
		Sprite() { }

		/// <summary>
		/// The rect and pivot are ignored here, while a Unity sprite keeps them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite s = new Sprite();
			if (texture != null) s.name = texture.name;
			return s;
		}
	}
}
