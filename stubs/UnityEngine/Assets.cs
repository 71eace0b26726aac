// Stand-in for the Unity engine (namespace UnityEngine), which these machines lack: see README.
// Assets: TextAsset, textures, sprites, audio clips, materials, shaders, fonts, meshes; Resources.Load from the game's
// Resources folder (a blank placeholder where art is missing, null for a missing TextAsset; a "*.prefab" text file
// there is a prefab: its GameObjects and components); AssetBundle (holds nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes = new byte[0];
		public TextAsset() { }
		public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(string name, byte[] bytes) { this.name = name; m_bytes = bytes ?? new byte[0]; }
		public byte[] bytes { get { return m_bytes; } }
		public string text
		{
			get
			{
				int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
		public static ScriptableObject CreateInstance(string className) { Type t = PlayerLoop.FindType(className); return t == null ? null : CreateInstance(t); }
	}

	public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
	public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
	public enum TextureFormat
	{
		Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, R16 = 9, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14,
		PVRTC_RGB2 = 30, PVRTC_RGBA2 = 31, PVRTC_RGB4 = 32, PVRTC_RGBA4 = 33, ETC_RGB4 = 34, ATC_RGB4 = 35, ATC_RGBA8 = 36,
		ETC2_RGB = 45, ETC2_RGBA8 = 47, ASTC_RGB_4x4 = 48,
	}
	public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, RGB565 = 4, ARGB4444 = 5, Default = 7 }

	public class Texture : Object
	{
		internal int m_width, m_height;
		public virtual int width { get { return m_width; } set { m_width = value; } }
		public virtual int height { get { return m_height; } set { m_height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; } = 1;
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(width == 0 ? 0 : 1f / width, height == 0 ? 0 : 1f / height); } }
		public IntPtr GetNativeTexturePtr() { return IntPtr.Zero; }
	}

	/// <summary>A texture with a pixel buffer; LoadImage reads the size of PNG/JPEG data (pixels stay blank).</summary>
	public class Texture2D : Texture
	{
		Color[] m_pixels;
		internal override void OnCloned() { if (m_pixels != null) m_pixels = (Color[])m_pixels.Clone(); }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { m_width = width; m_height = height; this.format = format; mipmapCount = mipmap ? 1 : 1; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap, bool linear) : this(width, height, format, mipmap) { }
		public TextureFormat format { get; private set; }
		public int mipmapCount { get; private set; }
		public bool alphaIsTransparency { get; set; }
		public static Texture2D whiteTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Filled(16, Color.white)); return t; } }
		public static Texture2D blackTexture { get { Texture2D t = new Texture2D(4, 4); t.SetPixels(Filled(16, Color.clear)); return t; } }

		Color[] Pixels
		{
			get
			{
				int n = Math.Max(0, m_width * m_height);
				if (m_pixels == null || m_pixels.Length != n) m_pixels = new Color[n];
				return m_pixels;
			}
		}
		static Color[] Filled(int n, Color c) { Color[] a = new Color[n]; for (int i = 0; i < n; i++) a[i] = c; return a; }

		public Color GetPixel(int x, int y)
		{
			if (m_width == 0 || m_height == 0) return Color.clear;
			x = Mathf.Clamp(x, 0, m_width - 1); y = Mathf.Clamp(y, 0, m_height - 1);
			return Pixels[y * m_width + x];
		}
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_width), (int)(v * m_height)); }
		public void SetPixel(int x, int y, Color color)
		{
			if (x < 0 || y < 0 || x >= m_width || y >= m_height) return;
			Pixels[y * m_width + x] = color;
		}
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color32[] GetPixels32() { Color[] p = Pixels; Color32[] r = new Color32[p.Length]; for (int i = 0; i < p.Length; i++) r[i] = p[i]; return r; }
		public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
		public void SetPixels(Color[] colors) { if (colors != null) Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel) { SetPixels(x, y, blockWidth, blockHeight, colors); }
		public void SetPixels32(Color32[] colors) { if (colors == null) return; Color[] p = Pixels; for (int i = 0; i < p.Length && i < colors.Length; i++) p[i] = colors[i]; }
		public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { m_width = width; m_height = height; m_pixels = null; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Compress(bool highQuality) { }

		/// <summary>Takes the size from PNG or JPEG data; false if the data is neither.</summary>
		public bool LoadImage(byte[] data)
		{
			int w, h;
			if (!ImageSize(data, out w, out h)) return false;
			m_width = w; m_height = h; m_pixels = null;
			return true;
		}
		public bool LoadImage(byte[] data, bool markNonReadable) { return LoadImage(data); }
		public void LoadRawTextureData(byte[] data) { }

		internal static bool ImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d == null) return false;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return true;
			}
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte marker = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6];
						w = (d[i + 7] << 8) | d[i + 8];
						return true;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		/// <summary>A real PNG (8-bit RGBA) of the pixel buffer.</summary>
		public byte[] EncodeToPNG()
		{
			Color32[] px = GetPixels32();
			using (MemoryStream raw = new MemoryStream())
			{
				for (int y = m_height - 1; y >= 0; y--)
				{
					raw.WriteByte(0);
					for (int x = 0; x < m_width; x++) { Color32 c = px[y * m_width + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
				}
				byte[] idat;
				using (MemoryStream z = new MemoryStream())
				{
					using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
					idat = z.ToArray();
				}
				using (MemoryStream png = new MemoryStream())
				{
					png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
					byte[] ihdr = new byte[13];
					BE(ihdr, 0, m_width); BE(ihdr, 4, m_height); ihdr[8] = 8; ihdr[9] = 6;
					Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", idat); Chunk(png, "IEND", new byte[0]);
					return png.ToArray();
				}
			}
		}
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
		public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }
		static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] len = new byte[4]; BE(len, 0, data.Length); s.Write(len, 0, 4);
			byte[] t = Encoding.ASCII.GetBytes(type); s.Write(t, 0, 4); s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte[] part in new[] { t, data })
				foreach (byte b in part) { crc ^= b; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			byte[] c = new byte[4]; BE(c, 0, (int)(crc ^ 0xFFFFFFFF)); s.Write(c, 0, 4);
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; this.depth = depth; }
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format) : this(width, height, depth) { this.format = format; }
		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		public bool IsCreated() { return true; }
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) { return new RenderTexture(width, height, depthBuffer, format); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
	}

	public enum SpriteMeshType { FullRect = 0, Tight = 1 }
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f)); } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{ Sprite s = Create(texture, rect, pivot, pixelsPerUnit); s.border = border; return s; }
	}

	public enum AudioDataLoadState { Unloaded = 0, Loading = 1, Loaded = 2, Failed = 3 }
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, MPEG = 13, OGGVORBIS = 14, WAV = 20 }

	/// <summary>An audio clip without sound data (length from the samples given to Create).</summary>
	public sealed class AudioClip : Object
	{
		float[] m_data = new float[0];
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }
		public bool isReadyToPlay { get { return true; } }
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool preloadAudioData { get { return true; } }
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, m_data = new float[Math.Max(0, lengthSamples * channels)] };
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) { return Create(name, lengthSamples, channels, frequency, stream); }
		public bool GetData(float[] data, int offsetSamples) { Array.Copy(m_data, Math.Min(offsetSamples, m_data.Length), data, 0, Math.Min(data.Length, m_data.Length - Math.Min(offsetSamples, m_data.Length))); return true; }
		public bool SetData(float[] data, int offsetSamples) { Array.Copy(data, 0, m_data, offsetSamples, Math.Min(data.Length, m_data.Length - offsetSamples)); return true; }
	}

	public sealed class Shader : Object
	{
		static readonly Dictionary<string, int> s_ids = new Dictionary<string, int>();
		public static Shader Find(string name) { return new Shader { name = name }; }
		public static int PropertyToID(string name)
		{
			lock (s_ids) { int id; if (!s_ids.TryGetValue(name, out id)) { id = s_ids.Count + 1; s_ids[name] = id; } return id; }
		}
		internal static string IdName(int id) { lock (s_ids) { foreach (KeyValuePair<string, int> kv in s_ids) if (kv.Value == id) return kv.Key; } return "#" + id; }
		public bool isSupported { get { return true; } }
		public int maximumLOD { get; set; }
		public int renderQueue { get { return 2000; } }
		public static int globalMaximumLOD { get; set; }
		public static void SetGlobalColor(string name, Color value) { }
		public static void SetGlobalFloat(string name, float value) { }
		public static void SetGlobalVector(string name, Vector4 value) { }
		public static void SetGlobalTexture(string name, Texture value) { }
		public static void EnableKeyword(string keyword) { }
		public static void DisableKeyword(string keyword) { }
	}

	/// <summary>A material that keeps the properties set on it.</summary>
	public class Material : Object
	{
		Dictionary<string, object> m_props = new Dictionary<string, object>();
		internal override void OnCloned() { m_props = new Dictionary<string, object>(m_props); }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { if (source != null) { shader = source.shader; CopyPropertiesFromMaterial(source); name = source.name; } }
		public Material(string contents) { shader = new Shader { name = "Custom" }; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public int passCount { get { return 1; } }
		public string[] shaderKeywords { get; set; } = new string[0];
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }
		T Get<T>(string name, T def) { object v; return m_props.TryGetValue(name, out v) && v is T ? (T)v : def; }
		public bool HasProperty(string name) { return true; }
		public bool HasProperty(int id) { return true; }
		public void SetColor(string name, Color c) { m_props[name] = c; }
		public void SetColor(int id, Color c) { SetColor(Shader.IdName(id), c); }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public Color GetColor(int id) { return GetColor(Shader.IdName(id)); }
		public void SetFloat(string name, float v) { m_props[name] = v; }
		public void SetFloat(int id, float v) { SetFloat(Shader.IdName(id), v); }
		public float GetFloat(string name) { return Get(name, 0f); }
		public float GetFloat(int id) { return GetFloat(Shader.IdName(id)); }
		public void SetInt(string name, int v) { SetFloat(name, v); }
		public void SetInt(int id, int v) { SetFloat(id, v); }
		public int GetInt(string name) { return (int)GetFloat(name); }
		public void SetVector(string name, Vector4 v) { m_props[name] = v; }
		public void SetVector(int id, Vector4 v) { SetVector(Shader.IdName(id), v); }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		public Vector4 GetVector(int id) { return GetVector(Shader.IdName(id)); }
		public void SetMatrix(string name, Matrix4x4 m) { m_props[name] = m; }
		public Matrix4x4 GetMatrix(string name) { return Get(name, Matrix4x4.identity); }
		public void SetTexture(string name, Texture t) { m_props[name] = t; }
		public void SetTexture(int id, Texture t) { SetTexture(Shader.IdName(id), t); }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public Texture GetTexture(int id) { return GetTexture(Shader.IdName(id)); }
		public void SetTextureOffset(string name, Vector2 v) { m_props[name + "_ST.offset"] = v; }
		public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
		public void SetTextureScale(string name, Vector2 v) { m_props[name + "_ST.scale"] = v; }
		public Vector2 GetTextureScale(string name) { return Get(name + "_ST.scale", Vector2.one); }
		public void CopyPropertiesFromMaterial(Material mat) { foreach (KeyValuePair<string, object> kv in mat.m_props) m_props[kv.Key] = kv.Value; }
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
		public bool IsKeywordEnabled(string keyword) { return false; }
		public bool SetPass(int pass) { return true; }
	}

	public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
	public struct CharacterInfo
	{
		public int index; public Rect uv; public Rect vert; public float width; public int size; public FontStyle style; public bool flipped;
		public int advance { get { return (int)width; } set { width = value; } }
		public int glyphWidth { get { return (int)vert.width; } }
		public int glyphHeight { get { return (int)Mathf.Abs(vert.height); } }
		public int minX { get { return (int)vert.x; } }
		public int maxX { get { return (int)(vert.x + vert.width); } }
		public int minY { get { return (int)(vert.y + vert.height); } }
		public int maxY { get { return (int)vert.y; } }
	}

	/// <summary>A dynamic font without glyph data: every character is a blank square of the asked size.</summary>
	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public string[] fontNames { get; set; } = new string[0];
		public bool dynamic { get { return true; } }
		public int fontSize { get { return 16; } }
		public int ascent { get { return 14; } }
		public int lineHeight { get { return 18; } }
		public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
		public delegate void FontTextureRebuildCallback();
		public static event Action<Font> textureRebuilt;
		public FontTextureRebuildCallback textureRebuildCallback { get; set; }
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public bool GetCharacterInfo(char ch, out CharacterInfo info) { return GetCharacterInfo(ch, out info, 16, FontStyle.Normal); }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) { return GetCharacterInfo(ch, out info, size, FontStyle.Normal); }
		public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
		{
			if (size <= 0) size = 16;
			info = new CharacterInfo { index = ch, size = size, style = style, width = size, vert = new Rect(0, 0, size, -size), uv = new Rect(0, 0, 0, 0) };
			return true;
		}
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
		public static string[] GetOSInstalledFontNames() { return new string[0]; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector2[] uv2 { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Color32[] colors32 { get; set; } = new Color32[0];
		public Vector4[] tangents { get; set; } = new Vector4[0];
		public int[] triangles { get; set; } = new int[0];
		public int vertexCount { get { return vertices.Length; } }
		public int subMeshCount { get; set; } = 1;
		public Bounds bounds { get; set; }
		public void Clear() { Clear(true); }
		public void Clear(bool keepVertexLayout) { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors = new Color[0]; colors32 = new Color32[0]; triangles = new int[0]; }
		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(); return; }
			Bounds b = new Bounds(vertices[0], Vector3.zero);
			foreach (Vector3 v in vertices) b.Encapsulate(v);
			bounds = b;
		}
		public void RecalculateNormals() { }
		public void MarkDynamic() { }
		public void SetTriangles(int[] triangles, int submesh) { this.triangles = triangles; }
		public int[] GetTriangles(int submesh) { return triangles; }
		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { triangles = indices; }
	}
	public enum MeshTopology { Triangles = 0, Quads = 2, Lines = 3, LineStrip = 4, Points = 5 }

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>Loads from the game's Resources folder (PlayerLoop.resourcesFolder). Files load as their type; where the
	/// file is missing, art (textures, audio, prefabs, materials ...) loads as a blank placeholder and a TextAsset as null.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			string key = systemTypeInstance.FullName + ":" + path;
			Object cached;
			if (s_cache.TryGetValue(key, out cached) && cached) return cached;
			Object asset = LoadFresh(path, systemTypeInstance);
			if (asset != null) s_cache[key] = asset;
			return asset;
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest { asset = Load(path, type) };
			r.Complete();
			return r;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<T> l = new List<T>();
			foreach (Object o in LoadAll(path, typeof(T))) if (o is T) l.Add((T)o);
			return l.ToArray();
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> list = new List<Object>();
			string dir = Path.Combine(PlayerLoop.resourcesFolder, path ?? "");
			if (!Directory.Exists(dir)) return list.ToArray();
			HashSet<string> seen = new HashSet<string>();
			foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
			{
				if (file.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				string rel = Path.GetRelativePath(PlayerLoop.resourcesFolder, file).Replace('\\', '/');
				rel = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
				if (!seen.Add(rel)) continue;
				Object o = Load(rel, systemTypeInstance);
				if (o != null && systemTypeInstance.IsInstanceOfType(o)) list.Add(o);
			}
			return list.ToArray();
		}
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { GC.Collect(); AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			List<T> l = new List<T>();
			foreach (Object o in FindObjectsOfTypeAll(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> l = new List<Object>();
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (type.IsInstanceOfType(go)) l.Add(go);
				foreach (Component c in go.ComponentsSnapshot()) if (type.IsInstanceOfType(c)) l.Add(c);
			}
			foreach (Object o in s_cache.Values) if (o && type.IsInstanceOfType(o) && !l.Contains(o)) l.Add(o);
			return l.ToArray();
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(PlayerLoop.resourcesFolder, path);
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string fileName = Path.GetFileName(f);
				if (fileName.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				if (Path.GetFileNameWithoutExtension(f) == stem || fileName == stem) return f;
			}
			return null;
		}

		static readonly string[] s_imageExt = { ".png", ".jpg", ".jpeg", ".tga", ".psd", ".bmp", ".gif" };
		static readonly string[] s_audioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };

		static Object LoadFresh(string path, Type type)
		{
			string name = Path.GetFileName(path);
			string file = FindFile(path);
			if (file != null)
			{
				string ext = Path.GetExtension(file).ToLowerInvariant();
				byte[] bytes = File.ReadAllBytes(file);
				bool image = Array.IndexOf(s_imageExt, ext) >= 0, audio = Array.IndexOf(s_audioExt, ext) >= 0;
				if (image && (type.IsAssignableFrom(typeof(Texture2D))))
				{
					Texture2D t = new Texture2D(2, 2) { name = name };
					t.LoadImage(bytes);
					return t;
				}
				if (image && type == typeof(Sprite))
				{
					Texture2D t = new Texture2D(2, 2) { name = name };
					t.LoadImage(bytes);
					return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
				}
				if (audio && type.IsAssignableFrom(typeof(AudioClip))) return AudioClip.Create(name, 0, 1, 44100, false);
				if (ext == ".prefab" && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
				{
					GameObject prefab = LoadPrefab(name, File.ReadAllLines(file));
					return type.IsAssignableFrom(typeof(GameObject)) ? prefab : (Object)prefab.GetComponent(type);
				}
				if (!image && !audio && type.IsAssignableFrom(typeof(TextAsset)) && ext != ".prefab" && ext != ".mat" && ext != ".asset")
					return new TextAsset(name, bytes);
			}
			return Placeholder(name, type);
		}

		/// <summary>A prefab written as text (the stand-in for Unity's prefab files): one line per GameObject,
		/// "Path/To/Object: ComponentType, ComponentType" (the first line is the root; '#' starts a comment), and the
		/// serialized values as "Path/To/Object.ComponentType.field = value" (see PrefabValue).</summary>
		static GameObject LoadPrefab(string name, string[] lines)
		{
			GameObject root = null;
			List<string> links = new List<string>();
			foreach (string raw in lines)
			{
				string line = raw.Split('#')[0].Trim();
				if (line.Length == 0) continue;
				if (line.Contains("=")) { links.Add(line); continue; }
				int colon = line.IndexOf(':');
				string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
				string[] types = colon < 0 ? new string[0] : line.Substring(colon + 1).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				GameObject go;
				if (root == null) go = root = new GameObject(name, false);
				else
				{
					string[] parts = path.Split('/');
					Transform parent = root.transform;
					for (int i = 1; i < parts.Length - 1; i++) parent = parent.Find(parts[i]) ?? parent;
					go = new GameObject(parts[parts.Length - 1], false);
					go.transform.SetParentRaw(parent, false);
				}
				foreach (string t in types)
				{
					Type type = PlayerLoop.FindType(t.Trim());
					if (type == null) Debug.LogWarning("Prefab " + name + ": component " + t.Trim() + " is not in this build");
					else go.AddComponent(type);
				}
			}
			root = root ?? new GameObject(name, false);
			foreach (string link in links)
			{
				string left = link.Split('=')[0].Trim(), target = link.Split('=')[1].Trim();
				int fieldDot = left.LastIndexOf('.'), typeDot = left.LastIndexOf('.', fieldDot - 1);
				Component owner = PrefabChild(root, left.Substring(0, typeDot)).GetComponent(PlayerLoop.FindType(left.Substring(typeDot + 1, fieldDot - typeDot - 1)));
				SetPrefabMember(root, owner, left.Substring(fieldDot + 1), target);
			}
			return root;
		}

		static void SetPrefabMember(GameObject root, object owner, string member, string target)
		{
			const System.Reflection.BindingFlags any = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			System.Reflection.FieldInfo field = owner.GetType().GetField(member, any);
			if (field != null) field.SetValue(owner, PrefabValue(root, target, field.FieldType));
			else { System.Reflection.PropertyInfo property = owner.GetType().GetProperty(member, any); property.SetValue(owner, PrefabValue(root, target, property.PropertyType)); }
		}

		/// <summary>A serialized value: text for a string, a number or bool, "A, B" for an array or list (an empty element is
		/// null), an object of a plain serializable class as "member: value; member: value", an object of this prefab, or a
		/// resource.</summary>
		static object PrefabValue(GameObject root, string target, Type type)
		{
			if (type == typeof(string)) return target;
			if (target.Length == 0) return null;
			if (type.IsPrimitive) return Convert.ChangeType(target, type, System.Globalization.CultureInfo.InvariantCulture);
			bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
			if (type.IsArray || list)
			{
				string[] parts = target.Split(',');
				Type element = list ? type.GetGenericArguments()[0] : type.GetElementType();
				Array values = Array.CreateInstance(element, parts.Length);
				for (int i = 0; i < parts.Length; i++) values.SetValue(PrefabValue(root, parts[i].Trim(), element), i);
				return list ? Activator.CreateInstance(type, values) : values;
			}
			if (type.IsClass && !typeof(Object).IsAssignableFrom(type))
			{
				object value = Activator.CreateInstance(type);
				foreach (string pair in target.Split(';')) SetPrefabMember(root, value, pair.Split(':')[0].Trim(), pair.Split(':')[1].Trim());
				return value;
			}
			if (target.Split('/')[0] != root.name) return Load(target, type);
			GameObject go = PrefabChild(root, target);
			return typeof(Component).IsAssignableFrom(type) ? (object)go.GetComponent(type) : go;
		}

		static GameObject PrefabChild(GameObject root, string path)
		{
			Transform t = root.transform;
			foreach (string part in path.Split('/').Skip(1)) t = t.Find(part);
			return t.gameObject;
		}

		/// <summary>The blank stand-in for art that is not in the Resources folder; null for data (TextAsset).</summary>
		internal static Object Placeholder(string name, Type type)
		{
			if (type == typeof(TextAsset)) return null;
			if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, false);
			if (typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				GameObject prefab = new GameObject(name, false);
				return prefab.AddComponent(type);
			}
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = name };
			if (type == typeof(AudioClip)) return AudioClip.Create(name, 0, 1, 44100, false);
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(2, 2) { name = name }, new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
			if (type == typeof(Material)) return new Material(Shader.Find("Unlit/Texture")) { name = name };
			if (type == typeof(Shader)) return Shader.Find(name);
			if (type == typeof(Font)) return new Font(name);
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) { ScriptableObject so = ScriptableObject.CreateInstance(type); so.name = name; return so; }
			if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
			{
				Object o = (Object)Activator.CreateInstance(type); o.name = name; return o;
			}
			return null;
		}
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
		public Object[] allAssets { get; internal set; } = new Object[0];
	}

	/// <summary>Unity's bundle format cannot be read here: a bundle opens, holds no assets of its own, and gives
	/// the same placeholders as Resources for art asked for by name.</summary>
	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get { return Resources.Placeholder(name, typeof(GameObject)); } }
		public bool isStreamedSceneAssetBundle { get { return false; } }
		static AssetBundle Open(string name) { return new AssetBundle { name = name ?? "bundle" }; }
		public static AssetBundleCreateRequest CreateFromMemory(byte[] binary) { AssetBundleCreateRequest r = new AssetBundleCreateRequest { assetBundle = Open("memory") }; r.Complete(); return r; }
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return Open("memory"); }
		public static AssetBundle CreateFromFile(string path) { return File.Exists(path) ? Open(Path.GetFileNameWithoutExtension(path)) : null; }
		public static AssetBundle LoadFromFile(string path) { return CreateFromFile(path); }
		public static AssetBundle LoadFromMemory(byte[] binary) { return Open("memory"); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return CreateFromMemory(binary); }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { AssetBundleCreateRequest r = new AssetBundleCreateRequest { assetBundle = CreateFromFile(path) }; r.Complete(); return r; }
		public bool Contains(string name) { return false; }
		public Object Load(string name) { return Load(name, typeof(Object)); }
		public Object Load(string name, Type type) { return Resources.Placeholder(name, type); }
		public T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }
		public Object LoadAsset(string name) { return Load(name); }
		public Object LoadAsset(string name, Type type) { return Load(name, type); }
		public T LoadAsset<T>(string name) where T : Object { return Load<T>(name); }
		public AssetBundleRequest LoadAsync(string name, Type type) { AssetBundleRequest r = new AssetBundleRequest { asset = Load(name, type) }; r.Complete(); return r; }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return LoadAsync(name, type); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAsync(name, typeof(T)); }
		public Object[] LoadAll() { return new Object[0]; }
		public Object[] LoadAll(Type type) { return (Object[])Array.CreateInstance(typeof(Object), 0); }
		public Object[] LoadAllAssets() { return new Object[0]; }
		public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
	}
}
