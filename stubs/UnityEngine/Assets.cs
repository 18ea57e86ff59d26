// Stand-in for Unity's engine (textures, materials, meshes), written for this project's scripts; not the real engine.
// Textures keep their size, a pixel buffer and the bytes given to LoadImage; images are not decoded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextureFormat
	{
		ARGB32 = 5
	}

	public class Texture : Object
	{
		internal int w;
		internal int h;

		public int width { get { return w; } }
		public int height { get { return h; } }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		internal byte[] imageBytes;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		/// <summary>
		/// format and mipmap are ignored here: pixels are kept as Color values and no mipmap chain
		/// exists, whereas Unity allocates storage in the given format with optional mipmaps.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			Resize(width, height);
		}

		void Resize(int width, int height)
		{
			w = Math.Max(0, width);
			h = Math.Max(0, height);
			pixels = new Color[w * h];   // blank: all clear
		}

		public void SetPixel(int x, int y, Color color)
		{
			// A point outside the texture is dropped here; Unity instead clamps or repeats the
			// coordinates according to the texture's wrap mode.
			if (x < 0 || y < 0 || x >= w || y >= h) return;
			pixels[y * w + x] = color;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			CheckBlock(x, y, blockWidth, blockHeight);
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least blockWidth*blockHeight");
			for (int j = 0; j < blockHeight; j++)
				System.Array.Copy(colors, j * blockWidth, pixels, (y + j) * w + x, blockWidth);
		}

		void CheckBlock(int x, int y, int blockWidth, int blockHeight)
		{
			if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0 || x + blockWidth > w || y + blockHeight > h)
				throw new ArgumentException("Texture rectangle is out of bounds (" + x + " + " + blockWidth + " > " + w + " or " + y + " + " + blockHeight + " > " + h + ")");
		}

		/// <summary>
		/// Empty here; in Unity, Apply uploads the changed pixels to the GPU, and until then
		/// rendering does not show them.
		/// </summary>
		public void Apply() { }

		// Keeps the bytes and takes the size from a PNG or JPEG header; the pixels become a blank buffer of that size.
		public bool LoadImage(byte[] data)
		{
			int iw, ih;
			if (data == null || !ReadImageSize(data, out iw, out ih)) return false;
			imageBytes = (byte[])data.Clone();
			Resize(iw, ih);
			return true;
		}

		internal static bool ReadImageSize(byte[] d, out int width, out int height)
		{
			width = 0;
			height = 0;
			// PNG: signature, then the IHDR chunk with big-endian width and height.
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 0x50 && d[2] == 0x4E && d[3] == 0x47 && d[4] == 0x0D && d[5] == 0x0A && d[6] == 0x1A && d[7] == 0x0A
				&& d[12] == (byte)'I' && d[13] == (byte)'H' && d[14] == (byte)'D' && d[15] == (byte)'R')
			{
				width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return width > 0 && height > 0;
			}
			// JPEG: walk the segments to a start-of-frame marker.
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 3 < d.Length)
				{
					if (d[i] != 0xFF) return false;
					byte marker = d[i + 1];
					if (marker == 0xFF) { i++; continue; }
					if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
					if (marker == 0xD9 || marker == 0xDA) return false;
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						if (i + 8 >= d.Length) return false;
						height = (d[i + 5] << 8) | d[i + 6];
						width = (d[i + 7] << 8) | d[i + 8];
						return width > 0 && height > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		protected internal override Object CloneObject()
		{
			Texture2D t = (Texture2D)base.CloneObject();
			t.pixels = (Color[])pixels.Clone();
			if (imageBytes != null) t.imageBytes = (byte[])imageBytes.Clone();
			return t;
		}
	}

	public class RenderTexture : Texture
	{
		public int depth;

		public RenderTexture(int width, int height, int depth)
		{
			w = width;
			h = height;
			this.depth = depth;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Shader shader;

		public Material() { }
		public Material(Shader shader) { this.shader = shader; }

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }

		public Texture GetTexture(string propertyName)
		{
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		protected internal override Object CloneObject()
		{
			Material m = (Material)base.CloneObject();
			m.textures = new Dictionary<string, Texture>(textures);
			return m;
		}
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always answers a new shader with the asked name, never null; Unity returns null when no
		/// shader of that name is found.
		/// </summary>
		public static Shader Find(string name)
		{
			Shader s = new Shader();
			s.name = name;
			return s;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	// Keeps what is set; the Recalculate/Optimize calls do nothing.
	public class Mesh : Object
	{
		Vector3[] v = new Vector3[0];
		int[] t = new int[0];
		Vector2[] u = new Vector2[0];

		public Mesh() { }

		public Vector3[] vertices { get { return (Vector3[])v.Clone(); } set { v = value != null ? (Vector3[])value.Clone() : new Vector3[0]; } }
		/// <summary>
		/// Any indices are stored here, even ones past the vertex count; Unity reports an error for
		/// triangles that reference vertices past the end.
		/// </summary>
		public int[] triangles { get { return (int[])t.Clone(); } set { t = value != null ? (int[])value.Clone() : new int[0]; } }
		public Vector2[] uv { get { return (Vector2[])u.Clone(); } set { u = value != null ? (Vector2[])value.Clone() : new Vector2[0]; } }
		public int vertexCount { get { return v.Length; } }

		public void Clear()
		{
			v = new Vector3[0];
			t = new int[0];
			u = new Vector2[0];
		}

		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
		public void Optimize() { }

		// Joins the meshes, each moved by its matrix, into this one.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> verts = new List<Vector3>();
			List<int> tris = new List<int>();
			List<Vector2> uvs = new List<Vector2>();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null) continue;
				int start = verts.Count;
				foreach (Vector3 p in ci.mesh.v) verts.Add(ci.transform.MultiplyPoint3x4(p));
				foreach (int i in ci.mesh.t) tris.Add(start + i);
				if (ci.mesh.u.Length == ci.mesh.v.Length) uvs.AddRange(ci.mesh.u);
				else for (int i = 0; i < ci.mesh.v.Length; i++) uvs.Add(Vector2.zero);
			}
			v = verts.ToArray();
			t = tris.ToArray();
			u = uvs.ToArray();
		}

		protected internal override Object CloneObject()
		{
			Mesh m = (Mesh)base.CloneObject();
			m.v = (Vector3[])v.Clone();
			m.t = (int[])t.Clone();
			m.u = (Vector2[])u.Clone();
			return m;
		}
	}

	public class PhysicMaterial : Object
	{
	}
}
