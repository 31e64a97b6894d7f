// Stand-in for Unity's Texture, Texture2D, RenderTexture, TextureFormat, TextAsset, Material and Shader
// (headless engine stand-in): sizes, names and pixels are real; nothing is drawn,
// so a render texture and the screen read back blank. Images are decoded and encoded with StbImageSharp.
using System.Collections.Generic;
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine {
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Texture : Object {
		internal int w, h;
		public int width => w;
		public int height => h;
	}

	// Pixels are stored bottom row first, as Unity addresses them.
	public class Texture2D : Texture {
		internal Color[] pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		/// <summary>
		/// The mipmap flag is ignored and no mip levels exist, whereas Unity builds a mip chain
		/// when the flag is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) {
			w = width; h = height; this.format = format;
			pixels = new Color[width * height];
		}

		// Decodes an image file's bytes; null when they are no image.
		internal static Texture2D Decode(byte[] data) {
			ImageResult img;
			try { img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch { return null; }
			var t = new Texture2D(img.Width, img.Height, TextureFormat.RGBA32, true);
			for (int y = 0; y < img.Height; y++)
				for (int x = 0; x < img.Width; x++) {
					int i = ((img.Height - 1 - y) * img.Width + x) * 4;
					t.pixels[y * img.Width + x] = new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f);
				}
			return t;
		}

		// Copies from the active render texture, or the screen when none: both blank (opaque black).
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) {
			var rt = RenderTexture.active;
			int sw = rt != null ? rt.width : Screen.width, sh = rt != null ? rt.height : Screen.height;
			int x0 = (int)source.x, y0 = (int)source.y;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++) {
					int dx = destX + x, dy = destY + y;
					if (x0 + x >= 0 && x0 + x < sw && y0 + y >= 0 && y0 + y < sh && dx >= 0 && dx < w && dy >= 0 && dy < h)
						pixels[dy * w + dx] = new Color(0, 0, 0, 1);
				}
		}

		public byte[] EncodeToPNG() {
			int n = format == TextureFormat.RGB24 ? 3 : 4;
			var data = new byte[w * h * n];
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++) {
					Color c = pixels[y * w + x];
					int i = ((h - 1 - y) * w + x) * n;
					data[i] = B(c.r); data[i + 1] = B(c.g); data[i + 2] = B(c.b);
					if (n == 4) data[i + 3] = B(c.a);
				}
			var ms = new MemoryStream();
			new ImageWriter().WritePng(data, w, h, n == 3 ? StbImageWriteSharp.ColorComponents.RedGreenBlue : StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
			return ms.ToArray();
		}
		static byte B(float v) => (byte)System.Math.Round(System.Math.Clamp(v, 0f, 1f) * 255f);
	}

	public class RenderTexture : Texture {
		public static RenderTexture active { get; set; }
		/// <summary>
		/// Depth and format are ignored, and nothing is allocated to draw into, whereas Unity
		/// creates buffers of that depth and format.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { w = width; h = height; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { }
	}

	public class TextAsset : Object {
		public string text { get; set; }
		public TextAsset() : this("") { }
		public TextAsset(string text) { this.text = text; }
	}

	public class Shader : Object {
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>
		/// Any name gives a shader, created once and cached for that name, whereas Unity's
		/// Shader.Find returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) {
			if (!found.TryGetValue(name, out var s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object {
		class Slot { public Texture tex; public Vector2 scale = new Vector2(1, 1), offset; }
		Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
		internal Component owner;   // the renderer whose own copy this is

		public Shader shader { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) {
			name = source.name; shader = source.shader; color = source.color;
			foreach (var p in source.slots) slots[p.Key] = new Slot { tex = p.Value.tex, scale = p.Value.scale, offset = p.Value.offset };
		}

		Slot S(string prop) {
			if (!slots.TryGetValue(prop, out var s)) slots[prop] = s = new Slot();
			return s;
		}
		public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
		public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
		public Vector2 mainTextureOffset { get => S("_MainTex").offset; set => S("_MainTex").offset = value; }
		public Texture GetTexture(string propertyName) => S(propertyName).tex;
		public void SetTexture(string propertyName, Texture texture) { S(propertyName).tex = texture; }
		public Vector2 GetTextureScale(string propertyName) => S(propertyName).scale;
		public void SetTextureScale(string propertyName, Vector2 scale) { S(propertyName).scale = scale; }
		/// <summary>
		/// Always returns true and sets up nothing, whereas Unity activates this shader pass for
		/// immediate-mode drawing.
		/// </summary>
		public bool SetPass(int pass) => true;
	}
}
