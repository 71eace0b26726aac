// Stand-in for the Unity engine (namespace UnityEngine), which these machines lack: see README.
// WWW: real HTTP (GET, and POST with body and headers) through HttpClient on a background task; file:// and plain
// paths read the file. A coroutine can yield it (it waits until isDone). WWWForm builds form bodies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(100) };

		readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
		volatile bool m_done;
		volatile float m_progress;
		byte[] m_bytes = new byte[0];
		string m_error;
		Dictionary<string, string> m_headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WWW(string url) { Begin(url, null, null); }
		public WWW(string url, WWWForm form) { Begin(url, form.data, form.headers); }
		public WWW(string url, byte[] postData) { Begin(url, postData, null); }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) { Begin(url, postData, headers); }
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			Dictionary<string, string> h = new Dictionary<string, string>();
			if (headers != null) foreach (DictionaryEntry e in headers) h[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
			Begin(url, postData, h);
		}

		/// <summary>
		/// Both overloads ignore version and crc and download again on every call; Unity keeps a
		/// cache keyed by version and can hand back the stored copy.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

		public string url { get; private set; }
		public bool isDone { get { return m_done; } }
		public float progress { get { return m_done ? 1f : m_progress; } }
		/// <summary>
		/// uploadProgress jumps from 0 to 1 on completion and bytesDownloaded stays 0 until then,
		/// unlike Unity, which reports these as the transfer proceeds.
		/// </summary>
		public float uploadProgress { get { return m_done ? 1f : 0f; } }
		public int bytesDownloaded { get { return m_done ? m_bytes.Length : 0; } }
		public override bool keepWaiting { get { return !m_done; } }
		public ThreadPriority threadPriority { get; set; }

		/// <summary>Null on success; the status ("404 Not Found") or the failure's message otherwise.</summary>
		public string error { get { return m_done ? m_error : null; } }
		public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
		public int size { get { return bytes.Length; } }
		public string text
		{
			get
			{
				if (!m_done) { Debug.LogError("WWW is not ready downloading yet"); return ""; }
				byte[] b = m_bytes;
				int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(b, skip, b.Length - skip);
			}
		}
		/// <summary>Response headers (names case-insensitive), with the status line under "STATUS".</summary>
		public Dictionary<string, string> responseHeaders { get { return m_done ? m_headers : new Dictionary<string, string>(); } }

		public Texture2D texture
		{
			get { Texture2D t = new Texture2D(2, 2); if (m_done) t.LoadImage(m_bytes); return t; }
		}
		public Texture2D textureNonReadable { get { return texture; } }
		public void LoadImageIntoTexture(Texture2D tex) { if (tex != null && m_done) tex.LoadImage(m_bytes); }
		public AudioClip audioClip { get { return GetAudioClip(false); } }
		public AudioClip GetAudioClip(bool threeD) { return GetAudioClip(threeD, false); }
		public AudioClip GetAudioClip(bool threeD, bool stream) { return GetAudioClip(threeD, stream, AudioType.UNKNOWN); }
		public AudioClip GetAudioClip(bool threeD, bool stream, AudioType audioType)
		{
			// The result is always an empty clip of zero samples named after the URL, with the
			// downloaded bytes, threeD and audioType ignored, whereas Unity decodes the downloaded
			// audio.
			return AudioClip.Create(Path.GetFileNameWithoutExtension(url ?? "clip"), 0, 1, 44100, stream);
		}
		public AudioClip GetAudioClipCompressed() { return audioClip; }
		public AssetBundle assetBundle
		{
			get { return m_done && m_error == null ? AssetBundle.CreateFromMemoryImmediate(m_bytes) : null; }
		}

		public void Dispose() { if (!m_done) m_cancel.Cancel(); }

		void Begin(string requestUrl, byte[] postData, Dictionary<string, string> headers)
		{
			url = requestUrl;
			Dictionary<string, string> h = headers == null ? new Dictionary<string, string>() : new Dictionary<string, string>(headers);
			CancellationToken token = m_cancel.Token;
			Task.Run(async () =>
			{
				try
				{
					Uri uri;
					if (!Uri.TryCreate(requestUrl, UriKind.Absolute, out uri) || uri.IsFile)
					{
						string path = uri != null && uri.IsFile ? uri.LocalPath : requestUrl;
						if (File.Exists(path)) m_bytes = File.ReadAllBytes(path);
						else m_error = "Couldn't open file " + path;
						return;
					}
					using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
					{
						string contentType = "application/x-www-form-urlencoded";
						if (postData != null) req.Content = new ByteArrayContent(postData);
						foreach (KeyValuePair<string, string> kv in h)
						{
							if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { contentType = kv.Value; continue; }
							if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
								req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
						}
						if (req.Content != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
						using (HttpResponseMessage res = await s_client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, token))
						{
							Dictionary<string, string> rh = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
							rh["STATUS"] = "HTTP/" + res.Version + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
							foreach (KeyValuePair<string, IEnumerable<string>> kv in res.Headers) rh[kv.Key] = string.Join(", ", kv.Value);
							foreach (KeyValuePair<string, IEnumerable<string>> kv in res.Content.Headers) rh[kv.Key] = string.Join(", ", kv.Value);
							m_headers = rh;
							long? total = res.Content.Headers.ContentLength;
							using (Stream s = await res.Content.ReadAsStreamAsync(token))
							using (MemoryStream ms = new MemoryStream())
							{
								byte[] buf = new byte[81920];
								int n;
								while ((n = await s.ReadAsync(buf, 0, buf.Length, token)) > 0)
								{
									ms.Write(buf, 0, n);
									if (total.HasValue && total.Value > 0) m_progress = Math.Min(0.99f, (float)ms.Length / total.Value);
								}
								m_bytes = ms.ToArray();
							}
							if ((int)res.StatusCode >= 400) m_error = (int)res.StatusCode + " " + res.ReasonPhrase;
						}
					}
				}
				catch (OperationCanceledException) when (token.IsCancellationRequested) { m_error = "Request aborted"; }
				catch (Exception e) { m_error = e.InnerException != null ? e.Message + " (" + e.InnerException.Message + ")" : e.Message; }
				finally { m_done = true; }
			});
		}

		public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
		public static string EscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in e.GetBytes(s))
			{
				char c = (char)b;
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
				else if (c == ' ') sb.Append('+');
				else sb.Append('%').Append(b.ToString("x2"));
			}
			return sb.ToString();
		}
		public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
		public static string UnEscapeURL(string s, Encoding e)
		{
			if (s == null) return null;
			List<byte> bytes = new List<byte>();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '+') bytes.Add((byte)' ');
				else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
				{ bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
				else bytes.AddRange(e.GetBytes(c.ToString()));
			}
			return e.GetString(bytes.ToArray());
		}
	}

	/// <summary>A form body: url-encoded fields, or multipart when binary data is added.</summary>
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
		readonly List<Tuple<string, byte[], string, string>> m_files = new List<Tuple<string, byte[], string, string>>();
		readonly string m_boundary = "----StandInBoundary" + Guid.NewGuid().ToString("N");

		public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		/// <summary>
		/// The encoding argument is ignored and the value is sent as UTF-8 through the other
		/// overload, while Unity encodes the value with the given encoding.
		/// </summary>
		public void AddField(string fieldName, string value, Encoding e) { AddField(fieldName, value); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
		{
			m_files.Add(Tuple.Create(fieldName, contents ?? new byte[0], fileName ?? "file.dat", mimeType ?? "application/octet-stream"));
		}
		public Dictionary<string, string> headers
		{
			get
			{
				Dictionary<string, string> h = new Dictionary<string, string>();
				h["Content-Type"] = m_files.Count == 0 ? "application/x-www-form-urlencoded" : "multipart/form-data; boundary=\"" + m_boundary + "\"";
				return h;
			}
		}
		public byte[] data
		{
			get
			{
				if (m_files.Count == 0)
				{
					List<string> parts = new List<string>();
					foreach (KeyValuePair<string, string> kv in m_fields) parts.Add(WWW.EscapeURL(kv.Key) + "=" + WWW.EscapeURL(kv.Value));
					return Encoding.UTF8.GetBytes(string.Join("&", parts));
				}
				using (MemoryStream ms = new MemoryStream())
				{
					Action<string> w = s => { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); };
					foreach (KeyValuePair<string, string> kv in m_fields)
						w("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + kv.Key + "\"\r\n\r\n" + kv.Value + "\r\n");
					foreach (Tuple<string, byte[], string, string> f in m_files)
					{
						w("--" + m_boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\nContent-Type: " + f.Item4 + "\r\n\r\n");
						ms.Write(f.Item2, 0, f.Item2.Length);
						w("\r\n");
					}
					w("--" + m_boundary + "--\r\n");
					return ms.ToArray();
				}
			}
		}
	}
}
