// Stand-in for the Unity engine: rendering parts keep their state (nothing is drawn):
// renderers, materials with their properties, textures with their pixels; particles are not simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[NonSerialized] private bool m_OwnsMaterial;

		public bool enabled { get; set; } = true;
		/// <summary>
		/// Unity's isVisible means some camera renders the renderer; here it is only enabled and
		/// active in its hierarchy.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
		public Material sharedMaterial { get; set; }

		// This renderer's own copy of its material, made on first access.
		public Material material
		{
			get
			{
				if (!m_OwnsMaterial) {
					Material shared = sharedMaterial;
					sharedMaterial = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material();
					m_OwnsMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_OwnsMaterial = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		private readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		private readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		internal override Object CloneAsset()
		{
			return new Material(this);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string name, Color value) { colors[name] = value; }
		public Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : Color.white; }
		public void SetTexture(string name, Texture value) { textures[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGBA32 = 4
	}

	public class Texture : Object
	{
		public int width { get; internal set; }
		public int height { get; internal set; }
	}

	public class Texture2D : Texture
	{
		private readonly Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		/// <summary>
		/// The mipmap flag is ignored here, while Unity builds a mip chain when it is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
			this.format = format;
			pixels = new Color[width * height];
		}

		internal override Object CloneAsset()
		{
			Texture2D copy = new Texture2D(width, height, format, true);
			Array.Copy(pixels, copy.pixels, pixels.Length);
			return copy;
		}

		public TextureFormat format { get; }

		public Color GetPixel(int x, int y) { return pixels[Index(x, y)]; }
		public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

		// A block of blockWidth x blockHeight pixels from (x, y), rows from the bottom.
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors.Length < blockWidth * blockHeight) {
				throw new ArgumentException("Array size must be at least width*height");
			}
			for (int j = 0; j < blockHeight; j++) {
				Array.Copy(colors, j * blockWidth, pixels, Index(x, y + j), blockWidth);
			}
		}

		/// <summary>
		/// Unity uploads the pixels to the GPU here; this stub does nothing.
		/// </summary>
		public void Apply()
		{
		}

		/// <summary>
		/// Unity clamps or repeats out-of-range GetPixel coordinates by wrap mode; this stub throws
		/// instead.
		/// </summary>
		private int Index(int x, int y)
		{
			if (x < 0 || y < 0 || x >= width || y >= height) {
				throw new ArgumentException("Texture2D pixel (" + x + ", " + y + ") out of bounds");
			}
			return y * width + x;
		}
	}

	// Particles are not simulated.
	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
		public float startSize { get; set; } = 1f;
		public float startLifetime { get; set; } = 5f;

		/// <summary>
		/// Unlike Unity's, Emit makes no particle and ignores its arguments.
		/// </summary>
		public void Emit(Vector3 position, Vector3 velocity, float size, float lifetime, Color color) { }
	}
}
