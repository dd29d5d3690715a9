// Stand-in for UnityEngine (the engine): WWW, WWWForm, Hash128. Real requests: http(s) through
// HttpWebRequest on a worker thread (polled by the loop through isDone), file:// and plain paths read
// from disk. Setting STUB_SERVER_URL sends every http(s) request scheme://HOST[:port]/PATH?Q to
// STUB_SERVER_URL/HOST/PATH?Q (the local server stand-in); the addresses in src/ stay as written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		volatile bool m_Done;
		string m_Error;
		byte[] m_Bytes = new byte[0];
		Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
		AssetBundle m_Bundle;
		string m_CacheFile;
		readonly int m_Frame = Time.frameCount;   // as in the engine, a coroutine waiting on a request resumes no earlier than the next frame

		static WWW()
		{
			ServicePointManager.Expect100Continue = false;
			if (ServicePointManager.DefaultConnectionLimit < 16) ServicePointManager.DefaultConnectionLimit = 16;
		}

		public string url { get; private set; }
		public bool isDone { get { return m_Done; } }
		public override bool keepWaiting { get { return !m_Done || Time.frameCount == m_Frame; } }
		public string error { get { return m_Done ? m_Error : null; } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text
		{
			get
			{
				if (!m_Done) return "";
				var b = m_Bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return m_Done ? m_ResponseHeaders : new Dictionary<string, string>(); } }
		/// <summary>
		/// Unity's progress rises from 0 to 1 as data arrives; in this stub it stays at 0 until the
		/// request has finished and then jumps straight to 1.
		/// </summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(8, 8) { name = "" };
				if (m_Done) t.LoadImage(m_Bytes);
				return t;
			}
		}
		public AssetBundle assetBundle
		{
			get
			{
				if (!m_Done || m_Error != null) return null;
				if (m_Bundle == null) m_Bundle = AssetBundle.FromBytes(m_Bytes, BundleName(url));
				return m_Bundle;
			}
		}

		public WWW(string url) : this(url, (byte[])null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			Start(postData, headers);
		}
		WWW(string url, string cacheFile)
		{
			this.url = url;
			m_CacheFile = cacheFile;
			if (File.Exists(cacheFile)) { m_Bytes = File.ReadAllBytes(cacheFile); m_Done = true; }
			else Start(null, null);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return LoadFromCacheOrDownload(url, version, 0u); }
		/// <summary>
		/// The crc argument is ignored in this stub, so no checksum is ever checked; Unity fails
		/// the load when a downloaded bundle does not match a nonzero crc.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url, CachePath(url, version.ToString())); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return LoadFromCacheOrDownload(url, hash, 0u); }
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url, CachePath(url, hash.ToString())); }
		static string CachePath(string url, string version)
		{
			string key;
			using (var md5 = MD5.Create()) key = BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url ?? ""))).Replace("-", "").ToLowerInvariant();
			return Path.Combine(Path.Combine(Path.Combine(Application.persistentDataPath, "UnityCache"), key), version);
		}

		public static string EscapeURL(string s) { return s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+"); }
		/// <summary>
		/// The Encoding argument is ignored: text is always escaped as UTF-8 through
		/// Uri.EscapeDataString, whereas Unity escapes with the encoding it is given.
		/// </summary>
		public static string EscapeURL(string s, Encoding e) { return EscapeURL(s); }
		public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
		/// <summary>
		/// The Encoding argument is ignored here as well, so the unescaped bytes are always read as
		/// UTF-8, unlike Unity, which decodes with the given encoding.
		/// </summary>
		public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }

		/// <summary>
		/// Does nothing in this stub; in Unity, Dispose aborts a request that is still in progress
		/// and releases its data.
		/// </summary>
		public void Dispose() { }

		static string BundleName(string u)
		{
			u = u ?? "";
			int q = u.IndexOfAny(new[] { '?', '#' });
			if (q >= 0) u = u.Substring(0, q);
			u = u.TrimEnd('/');
			int s = u.LastIndexOf('/');
			return Uri.UnescapeDataString(s >= 0 ? u.Substring(s + 1) : u);
		}

		static readonly Regex s_Http = new Regex(@"^(https?):/+([^/?#]+)(.*)$", RegexOptions.IgnoreCase);

		// Where a request really goes (STUB_SERVER_URL redirect), as a tuple: is it a file, and the target.
		internal static string Target(string u, out bool isFile)
		{
			isFile = false;
			u = (u ?? "").Trim();
			var m = s_Http.Match(u);
			if (m.Success)
			{
				var stub = Environment.GetEnvironmentVariable("STUB_SERVER_URL");
				string rest = m.Groups[3].Value;
				if (!rest.StartsWith("/")) rest = "/" + rest;
				if (string.IsNullOrEmpty(stub)) return m.Groups[1].Value.ToLowerInvariant() + "://" + m.Groups[2].Value + rest;
				string host = m.Groups[2].Value;
				int at = host.LastIndexOf('@'); if (at >= 0) host = host.Substring(at + 1);
				int colon = host.IndexOf(':'); if (colon >= 0) host = host.Substring(0, colon);
				return stub.TrimEnd('/') + "/" + host + rest;
			}
			isFile = true;
			if (u.StartsWith("jar:", StringComparison.OrdinalIgnoreCase)) u = u.Substring(4);
			if (u.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
			{
				u = u.Substring(5);
				while (u.StartsWith("//")) u = u.Substring(1);
				if (!u.StartsWith("/") && !Regex.IsMatch(u, "^[A-Za-z]:")) u = "/" + u;
			}
			int q = u.IndexOf('?');
			if (q >= 0) u = u.Substring(0, q);
			try { u = Uri.UnescapeDataString(u); } catch { }
			return u;
		}

		void Start(byte[] postData, Dictionary<string, string> headers)
		{
			bool isFile;
			string target = Target(url, out isFile);
			if (isFile)
			{
				try { m_Bytes = File.ReadAllBytes(target); }
				catch (Exception) { m_Error = "Couldn't open file " + target; m_Bytes = new byte[0]; }
				m_Done = true;
				return;
			}
			EngineLoop.BeginAsyncWork();
			ThreadPool.QueueUserWorkItem(_ =>
			{
				try { Fetch(target, postData, headers); }
				catch (Exception e) { m_Error = e.Message; }
				finally
				{
					if (m_Error == null && m_CacheFile != null)
						try { Directory.CreateDirectory(Path.GetDirectoryName(m_CacheFile)); File.WriteAllBytes(m_CacheFile, m_Bytes); } catch { }
					m_Done = true;
					EngineLoop.EndAsyncWork();
				}
			});
		}

		void Fetch(string target, byte[] postData, Dictionary<string, string> headers)
		{
			var req = (HttpWebRequest)WebRequest.Create(target);
			req.Timeout = 60000;
			req.ReadWriteTimeout = 60000;
			req.AllowAutoRedirect = true;
			req.Method = postData != null ? "POST" : "GET";
			req.UserAgent = "UnityPlayer/2017.4.0f1 (Android)";
			if (headers != null)
				foreach (var kv in headers)
				{
					switch (kv.Key.ToLowerInvariant())
					{
						case "content-type": req.ContentType = kv.Value; break;
						case "user-agent": req.UserAgent = kv.Value; break;
						case "accept": req.Accept = kv.Value; break;
						case "content-length": case "host": case "connection": break;
						default: req.Headers[kv.Key] = kv.Value; break;
					}
				}
			if (postData != null)
			{
				if (req.ContentType == null) req.ContentType = "application/x-www-form-urlencoded";
				req.ContentLength = postData.Length;
				using (var s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
			}
			HttpWebResponse resp;
			try { resp = (HttpWebResponse)req.GetResponse(); }
			catch (WebException e)
			{
				resp = e.Response as HttpWebResponse;
				if (resp == null) { m_Error = e.Message; return; }
			}
			using (resp)
			{
				var hs = new Dictionary<string, string>();
				hs["STATUS"] = "HTTP/" + resp.ProtocolVersion + " " + (int)resp.StatusCode + " " + resp.StatusDescription;
				foreach (string k in resp.Headers.AllKeys) hs[k.ToUpperInvariant()] = resp.Headers[k];
				var ms = new MemoryStream();
				using (var rs = resp.GetResponseStream()) if (rs != null) rs.CopyTo(ms);
				m_Bytes = ms.ToArray();
				m_ResponseHeaders = hs;
				int code = (int)resp.StatusCode;
				if (code >= 400) m_Error = code + " " + resp.StatusDescription;
			}
		}
	}

	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> m_Fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<string[]> m_Files = new List<string[]>();   // name, fileName, mimeType (bytes in m_FileData)
		readonly List<byte[]> m_FileData = new List<byte[]>();
		readonly string m_Boundary = "----UnityStandin" + Guid.NewGuid().ToString("N").Substring(0, 16);

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { m_Fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? ""))); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_Files.Add(new[] { fieldName, fileName ?? "file.dat", mimeType ?? "application/octet-stream" });
			m_FileData.Add(contents ?? new byte[0]);
		}

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string>
				{
					{ "Content-Type", m_Files.Count > 0 ? "multipart/form-data; boundary=\"" + m_Boundary + "\"" : "application/x-www-form-urlencoded" }
				};
			}
		}

		public byte[] data
		{
			get
			{
				var ms = new MemoryStream();
				if (m_Files.Count == 0)
				{
					bool first = true;
					foreach (var f in m_Fields)
					{
						var part = (first ? "" : "&") + Uri.EscapeDataString(f.Key) + "=" + Escape(f.Value);
						var b = Encoding.ASCII.GetBytes(part);
						ms.Write(b, 0, b.Length);
						first = false;
					}
					return ms.ToArray();
				}
				Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
				foreach (var f in m_Fields)
				{
					w("--" + m_Boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n");
					ms.Write(f.Value, 0, f.Value.Length); w("\r\n");
				}
				for (int i = 0; i < m_Files.Count; i++)
				{
					w("--" + m_Boundary + "\r\nContent-Type: " + m_Files[i][2] + "\r\nContent-disposition: form-data; name=\"" + m_Files[i][0] + "\"; filename=\"" + m_Files[i][1] + "\"\r\n\r\n");
					ms.Write(m_FileData[i], 0, m_FileData[i].Length); w("\r\n");
				}
				w("--" + m_Boundary + "--\r\n");
				return ms.ToArray();
			}
		}

		static string Escape(byte[] utf8)
		{
			var sb = new StringBuilder();
			foreach (var c in utf8)
			{
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '~') sb.Append((char)c);
				else sb.Append('%').Append(c.ToString("X2"));
			}
			return sb.ToString();
		}
	}

	public struct Hash128 : IEquatable<Hash128>
	{
		uint m_U32_0, m_U32_1, m_U32_2, m_U32_3;
		public Hash128(uint u32_0, uint u32_1, uint u32_2, uint u32_3) { m_U32_0 = u32_0; m_U32_1 = u32_1; m_U32_2 = u32_2; m_U32_3 = u32_3; }
		public static Hash128 Parse(string hashString)
		{
			var s = (hashString ?? "").Trim().PadRight(32, '0');
			Func<int, uint> part = i => { uint v; return uint.TryParse(s.Substring(i * 8, 8), System.Globalization.NumberStyles.HexNumber, null, out v) ? v : 0u; };
			return new Hash128(part(0), part(1), part(2), part(3));
		}
		public override string ToString() { return m_U32_0.ToString("x8") + m_U32_1.ToString("x8") + m_U32_2.ToString("x8") + m_U32_3.ToString("x8"); }
		public bool Equals(Hash128 o) { return m_U32_0 == o.m_U32_0 && m_U32_1 == o.m_U32_1 && m_U32_2 == o.m_U32_2 && m_U32_3 == o.m_U32_3; }
		public override bool Equals(object o) { return o is Hash128 h && Equals(h); }
		public override int GetHashCode() { return (int)(m_U32_0 ^ m_U32_1 ^ m_U32_2 ^ m_U32_3); }
		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }
	}
}
