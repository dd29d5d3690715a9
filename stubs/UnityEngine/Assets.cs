// Stand-in for UnityEngine (the engine): assets and Resources. TextAsset, Texture/Texture2D, Sprite,
// AudioClip, ScriptableObject, Resources, AssetBundle, Animator, ParticleSystem, AudioSource.
// Resources.Load reads the project's Resources folder (setting UNITY_RESOURCES_PATH):
//   - text assets from <path>.txt/.json/.bytes/.csv/.xml (text and bytes for real);
//   - a ScriptableObject settings asset from <path>.json, its keys filling the object's fields
//     (loaded untyped, the JSON names its class in "m_Script", e.g. "DalneRio.LANRENOData");
//   - Texture2D/Sprite from a .png/.jpg file when there is one (bytes kept, size read from the header,
//     pixels read from a PNG in the plain form that EncodeToPNG writes),
//     otherwise a blank 8x8 placeholder named after the asset; AudioClip: a placeholder;
//   - prefabs (GameObject) are engine content: null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes ?? new byte[0]; this.name = name; }
		public byte[] bytes { get { return m_Bytes; } }
		public string text
		{
			get
			{
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}
		public override string ToString() { return text; }
	}

	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		internal int m_Width, m_Height;
		public virtual int width { get { return m_Width; } set { m_Width = value; } }
		public virtual int height { get { return m_Height; } set { m_Height = value; } }
	}

	public sealed class Texture2D : Texture
	{
		Color32[] m_Pixels;
		byte[] m_Encoded;   // bytes given to LoadImage, until pixels change
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			m_Width = Math.Max(1, width); m_Height = Math.Max(1, height); this.format = format;
		}
		internal static Texture2D Placeholder(string name) { return new Texture2D(8, 8) { name = name }; }

		Color32[] Pixels
		{
			get
			{
				if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height)
				{
					m_Pixels = new Color32[m_Width * m_Height];
					var blank = new Color32(205, 205, 205, 255);
					for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = blank;
				}
				return m_Pixels;
			}
		}

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h;
			m_Pixels = null;
			if (data == null || !ReadImageSize(data, out w, out h)) { m_Width = 8; m_Height = 8; m_Encoded = null; return false; }
			m_Width = w; m_Height = h; m_Encoded = (byte[])data.Clone();
			// Pixels are decoded only from the plain PNG form that EncodeToPNG writes; a JPEG or
			// any other PNG gets a blank grey texture of its size, whereas Unity decodes any PNG
			// or JPEG.
			m_Pixels = Png.Decode(data, w, h);
			return true;
		}
		internal static bool ReadImageSize(byte[] d, out int w, out int h)
		{
			w = h = 0;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
			{
				w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
				h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
				return w > 0 && h > 0;
			}
			if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < d.Length)
				{
					if (d[i] != 0xFF) { i++; continue; }
					byte m = d[i + 1];
					int len = (d[i + 2] << 8) | d[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
					{
						h = (d[i + 5] << 8) | d[i + 6]; w = (d[i + 7] << 8) | d[i + 8];
						return w > 0 && h > 0;
					}
					i += 2 + len;
				}
			}
			return false;
		}

		/// <summary>
		/// A no-op here, while Unity's Apply uploads the pixel changes to the GPU.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		public Color32[] GetPixels32() { return (Color32[])Pixels.Clone(); }
		public Color32[] GetPixels32(int miplevel) { return GetPixels32(); }
		public void SetPixels32(Color32[] colors) { SetPixels32(0, 0, m_Width, m_Height, colors); }
		public void SetPixels32(Color32[] colors, int miplevel) { SetPixels32(colors); }
		public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
			if (x < 0 || y < 0 || x + blockWidth > m_Width || y + blockHeight > m_Height) throw new ArgumentException("Texture2D.SetPixels32: block outside the texture");
			var p = Pixels;
			for (int j = 0; j < blockHeight; j++)
				Array.Copy(colors, j * blockWidth, p, (y + j) * m_Width + x, blockWidth);
			m_Encoded = null;
		}
		public void SetPixels(Color[] colors) { SetPixels32(colors.Select(c => (Color32)c).ToArray()); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors) { SetPixels32(x, y, blockWidth, blockHeight, colors.Select(c => (Color32)c).ToArray()); }
		/// <summary>
		/// Nothing is read and the pixels stay as they were, unlike Unity, which copies them from
		/// the active render target.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { m_Encoded = null; }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { m_Encoded = null; }

		public byte[] EncodeToPNG()
		{
			// Bytes loaded from a PNG come back unchanged while the pixels are untouched, whereas
			// Unity always re-encodes from the pixels.
			if (m_Encoded != null && m_Encoded.Length > 8 && m_Encoded[0] == 0x89) return (byte[])m_Encoded.Clone();
			return Png.Encode(Pixels, m_Width, m_Height);
		}
		/// <summary>
		/// No JPEG encoder here: JPEG bytes from LoadImage come back as given, otherwise PNG bytes
		/// are returned, and quality is ignored, while Unity always encodes a JPEG.
		/// </summary>
		public byte[] EncodeToJPG() { return m_Encoded != null && m_Encoded[0] == 0xFF ? (byte[])m_Encoded.Clone() : EncodeToPNG(); }
		public byte[] EncodeToJPG(int quality) { return EncodeToJPG(); }

		static class Png
		{
			public static byte[] Encode(Color32[] px, int w, int h)
			{
				var raw = new MemoryStream();
				for (int y = h - 1; y >= 0; y--)   // PNG rows go top-down; texture rows bottom-up
				{
					raw.WriteByte(0);
					for (int x = 0; x < w; x++) { var c = px[y * w + x]; raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
				}
				var rawBytes = raw.ToArray();
				var z = new MemoryStream();
				z.WriteByte(0x78); z.WriteByte(0x9C);
				using (var ds = new DeflateStream(z, CompressionMode.Compress, true)) ds.Write(rawBytes, 0, rawBytes.Length);
				uint a = 1, b = 0;
				foreach (var v in rawBytes) { a = (a + v) % 65521; b = (b + a) % 65521; }
				WriteBE(z, (b << 16) | a);
				var o = new MemoryStream();
				o.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
				var ihdr = new MemoryStream();
				WriteBE(ihdr, (uint)w); WriteBE(ihdr, (uint)h);
				ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
				Chunk(o, "IHDR", ihdr.ToArray());
				Chunk(o, "IDAT", z.ToArray());
				Chunk(o, "IEND", new byte[0]);
				return o.ToArray();
			}
			// The pixels of a PNG in the form Encode writes (8-bit RGBA, unfiltered rows); null for any other.
			public static Color32[] Decode(byte[] d, int w, int h)
			{
				if (d[0] != 0x89 || d.Length < 33 || d[24] != 8 || d[25] != 6) return null;
				var z = new MemoryStream();
				for (int i = 8, len; i + 12 <= d.Length; i += 12 + len)
				{
					len = (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];
					if (Encoding.ASCII.GetString(d, i + 4, 4) == "IDAT") z.Write(d, i + 8, len);
				}
				var raw = new MemoryStream();
				z.Position = 2;
				using (var ds = new DeflateStream(z, CompressionMode.Decompress)) ds.CopyTo(raw);
				var r = raw.ToArray();
				var px = new Color32[w * h];
				for (int y = 0; y < h; y++)
				{
					int row = y * (w * 4 + 1);
					if (r.Length < row + w * 4 + 1 || r[row] != 0) return null;
					for (int x = 0; x < w; x++) { int k = row + 1 + x * 4; px[(h - 1 - y) * w + x] = new Color32(r[k], r[k + 1], r[k + 2], r[k + 3]); }
				}
				return px;
			}
			static void WriteBE(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
			static void Chunk(Stream s, string type, byte[] data)
			{
				WriteBE(s, (uint)data.Length);
				var t = Encoding.ASCII.GetBytes(type);
				s.Write(t, 0, 4); s.Write(data, 0, data.Length);
				uint crc = 0xFFFFFFFF;
				foreach (var bt in t.Concat(data))
				{
					crc ^= bt;
					for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
				}
				WriteBE(s, crc ^ 0xFFFFFFFF);
			}
		}
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		/// <summary>
		/// Centred on the origin whatever the pivot, whereas Unity offsets a sprite's bounds by its
		/// pivot.
		/// </summary>
		public Bounds bounds { get { var s = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f); return new Bounds(Vector3.zero, s); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			if (Object.IsNull(texture)) { Debug.LogError("Sprite.Create: texture is null"); return null; }
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			var s = Create(texture, rect, pivot, pixelsPerUnit);
			if (s != null) s.border = border;
			return s;
		}
		internal static Sprite FromTexture(Texture2D t)
		{
			return new Sprite { texture = t, rect = new Rect(0f, 0f, t.width, t.height), pivot = new Vector2(t.width / 2f, t.height / 2f), name = t.name };
		}
	}
	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			foreach (var msg in new[] { "Awake", "OnEnable" })
			{
				var m = type.GetMethod(msg, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null) try { m.Invoke(so, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
			return so;
		}
	}

	public static class Resources
	{
		static readonly string[] s_TextExt = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };
		static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg" };
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

		// Stand-in only: prefabs are engine content and aren't written; a test may put an object it
		// built under a prefab's path, as the scene's assets would hold it. Cleared by EngineLoop.Reset.
		public static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>();

		internal static void DropCache() { s_Cache.Clear(); Prefabs.Clear(); }

		public static string RootPath
		{
			get
			{
				var v = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
				if (string.IsNullOrEmpty(v)) v = Path.Combine(Application.dataPath, "Resources");
				return v;
			}
		}

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			path = path.Replace('\\', '/').Trim('/');
			Object prefab;
			if (Prefabs.TryGetValue(path, out prefab)) return prefab;
			string key = RootPath + "|" + systemTypeInstance.FullName + "|" + path;
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached != null) return cached;
			var o = LoadUncached(path, systemTypeInstance);
			if (o != null) s_Cache[key] = o;
			return o;
		}

		static string FindFile(string path, string[] exts)
		{
			string full = Path.Combine(RootPath, path);
			foreach (var e in exts) if (File.Exists(full + e)) return full + e;
			return null;
		}
		static string AssetName(string path) { int i = path.LastIndexOf('/'); return i >= 0 ? path.Substring(i + 1) : path; }

		static Object LoadUncached(string path, Type type)
		{
			string name = AssetName(path);
			if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)) return null;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				var f = FindFile(path, new[] { ".json", ".asset" });
				return f == null ? null : ReadScriptable(File.ReadAllText(f, Encoding.UTF8), type, name);
			}
			if (type == typeof(TextAsset))
			{
				var f = FindFile(path, s_TextExt);
				return f == null ? null : new TextAsset(File.ReadAllBytes(f), name);
			}
			// With no image file, a Texture, Texture2D or Sprite load still gives a blank 8x8
			// placeholder, where Unity returns null for an asset that doesn't exist.
			if (type == typeof(Texture2D) || type == typeof(Texture)) return LoadTexture(path, name);
			if (type == typeof(Sprite)) return Sprite.FromTexture(LoadTexture(path, name));
			// Given whether or not any file exists, with length 0, where Unity returns null for a
			// missing clip.
			if (type == typeof(AudioClip)) return new AudioClip { name = name };
			if (type == typeof(Object))
			{
				var js = FindFile(path, new[] { ".json", ".asset" });
				if (js != null)
				{
					var text = File.ReadAllText(js, Encoding.UTF8);
					var so = ScriptableTypeOf(text);
					if (so != null) return ReadScriptable(text, so, name);
				}
				var f = FindFile(path, s_TextExt);
				if (f != null) return new TextAsset(File.ReadAllBytes(f), name);
				if (FindFile(path, s_ImageExt) != null) return LoadTexture(path, name);
				return null;
			}
			return null;
		}

		static Texture2D LoadTexture(string path, string name)
		{
			var f = FindFile(path, s_ImageExt);
			var t = Texture2D.Placeholder(name);
			if (f != null) t.LoadImage(File.ReadAllBytes(f));
			return t;
		}

		static Type ScriptableTypeOf(string json)
		{
			try
			{
				var data = LitJson.JsonMapper.ToObject(json);
				if (!data.IsObject || !((IDictionary)data).Contains("m_Script")) return null;
				string cls = (string)data["m_Script"];
				var asm = typeof(Resources).Assembly;
				var t = asm.GetType(cls) ?? asm.GetTypes().FirstOrDefault(x => x.Name == cls);
				return t != null && typeof(ScriptableObject).IsAssignableFrom(t) ? t : null;
			}
			catch { return null; }
		}

		internal static ScriptableObject ReadScriptable(string json, Type type, string name)
		{
			var so = ScriptableObject.CreateInstance(type);
			so.name = name;
			LitJson.JsonData data;
			try { data = LitJson.JsonMapper.ToObject(json); }
			catch (Exception e) { Debug.LogException(e); return so; }
			if (!data.IsObject) return so;
			foreach (string key in data.Keys)
			{
				var f = type.GetField(key, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f == null || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
				try { f.SetValue(so, Convert(data[key], f.FieldType)); }
				catch (Exception e) { Debug.LogWarning("Resources: field " + key + " of " + type.Name + ": " + e.Message); }
			}
			return so;
		}

		static object Convert(LitJson.JsonData d, Type t)
		{
			if (d == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return d.IsString ? (string)d : d.ToJson();
			if (t == typeof(bool)) return d.IsBoolean ? (bool)d : d.ToString() == "1" || d.ToString().ToLower() == "true";
			if (t.IsEnum) return d.IsString ? Enum.Parse(t, (string)d, true) : Enum.ToObject(t, (int)d);
			if (t.IsPrimitive)
			{
				object n = d.IsInt ? (object)(int)d : d.IsLong ? (object)(long)d : d.IsDouble ? (object)(double)d : (object)double.Parse(d.ToString(), System.Globalization.CultureInfo.InvariantCulture);
				return System.Convert.ChangeType(n, t, System.Globalization.CultureInfo.InvariantCulture);
			}
			var gm = typeof(LitJson.JsonMapper).GetMethods().First(m => m.Name == "ToObject" && m.IsGenericMethodDefinition && m.GetParameters()[0].ParameterType == typeof(string));
			return gm.MakeGenericMethod(t).Invoke(null, new object[] { d.ToJson() });
		}

		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).OfType<T>().ToArray(); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			path = (path ?? "").Replace('\\', '/').Trim('/');
			string dir = Path.Combine(RootPath, path);
			var result = new List<Object>();
			if (Directory.Exists(dir))
			{
				var names = Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
					.Where(f => !f.EndsWith(".meta"))
					.Select(f => f.Substring(RootPath.Length).Replace('\\', '/').Trim('/'))
					.Select(f => f.Substring(0, f.Length - Path.GetExtension(f).Length))
					.Distinct().OrderBy(f => f, StringComparer.Ordinal);
				foreach (var n in names)
				{
					var o = Load(n, systemTypeInstance);
					if (o != null) result.Add(o);
				}
			}
			else
			{
				var one = Load(path, systemTypeInstance);
				if (one != null && File.Exists(FindFile(path, s_TextExt.Concat(s_ImageExt).Concat(new[] { ".asset" }).ToArray()) ?? "")) result.Add(one);
			}
			return result.ToArray();
		}

	}

	// A downloaded "bundle": it holds the bytes it came from. LoadAsset of a texture/sprite gives a
	// texture named after the asset (the bytes' image when they are one, else a blank placeholder);
	// LoadAsset<TextAsset> gives the bytes as a text asset.
	public sealed class AssetBundle : Object
	{
		internal byte[] m_Bytes;
		internal bool m_Unloaded;
		static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();

		internal static AssetBundle FromBytes(byte[] bytes, string name)
		{
			var ab = new AssetBundle { m_Bytes = bytes ?? new byte[0], name = name ?? "" };
			s_Loaded.Add(ab);
			return ab;
		}

		/// <summary>
		/// True for any name until Unload, unlike Unity, which checks the bundle for an asset of
		/// that name.
		/// </summary>
		public bool Contains(string assetName) { return !m_Unloaded; }

		public Object LoadAsset(string assetName) { return LoadAsset(assetName, typeof(Object)); }
		public T LoadAsset<T>(string assetName) where T : Object { return LoadAsset(assetName, typeof(T)) as T; }
		/// <summary>
		/// The name only names the result: text is always the whole bundle's bytes and a texture is
		/// those bytes read as an image, whereas Unity looks the asset up by name.
		/// </summary>
		public Object LoadAsset(string assetName, Type type)
		{
			if (m_Unloaded) return null;
			if (type == typeof(TextAsset)) return new TextAsset(m_Bytes, assetName);
			if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type)) return null;
			var tex = Texture2D.Placeholder(assetName);
			tex.LoadImage(m_Bytes);
			tex.name = assetName;
			if (type == typeof(Sprite)) return Sprite.FromTexture(tex);
			if (type == typeof(Object) || type == typeof(Texture) || type == typeof(Texture2D)) return tex;
			return null;
		}
		/// <summary>
		/// Done at once, where Unity's request completes over later frames.
		/// </summary>
		public AssetBundleRequest LoadAssetAsync(string name) { return new AssetBundleRequest(LoadAsset(name)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return new AssetBundleRequest(LoadAsset<T>(name)); }
		public Object[] LoadAllAssets() { var a = LoadAsset(Path.GetFileNameWithoutExtension(name)); return a == null ? new Object[0] : new[] { a }; }
		public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets().OfType<T>().ToArray(); }
		public void Unload(bool unloadAllLoadedObjects) { m_Unloaded = true; s_Loaded.Remove(this); }
	}

	public sealed class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; private set; }
		internal AssetBundleRequest(Object a) { asset = a; m_Done = true; }
	}

	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		public float speed { get; set; } = 1f;
		// The last state started with Play and the triggers set (kept for callers/tests to read back).
		public string currentState { get; private set; }
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		/// <summary>
		/// Only the name is recorded; layer and normalizedTime are ignored and nothing animates,
		/// unlike Unity.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
		public void SetTrigger(string name) { m_Params[name] = true; }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		public float GetFloat(string name) { object v; return m_Params.TryGetValue(name, out v) && v is float f ? f : 0f; }
		public void Update(float deltaTime) { }
	}

	public sealed class ParticleSystem : Component
	{
		public bool loop { get; set; }
		public float startLifetime { get; set; } = 5f;
		public bool isPlaying { get; private set; }
		public void Play() { Play(true); }
		/// <summary>
		/// Only isPlaying changes: nothing is emitted and withChildren is ignored, unlike Unity.
		/// </summary>
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool isPlaying { get; private set; }
		public float time { get; set; }
		/// <summary>
		/// No sound plays, and isPlaying stays true until Stop or Pause even for a non-looping
		/// clip, whereas Unity clears it when the clip ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void PlayOneShot(AudioClip c) { }
		public void PlayOneShot(AudioClip c, float volumeScale) { }
	}
}
