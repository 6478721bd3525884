// A plain stand-in of Unity (headless): WWW and WWWForm over real HTTP (HttpClient). A request starts when the WWW is
// made; the engine waits for it at the start of the next frame, so it is done by then (a fast network, and the same
// frame count on every run); a coroutine can yield it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// WWWForm turns added fields and files into a URL-encoded or multipart body plus a matching
	/// Content-Type, which a WWW sends over one shared HttpClient. Each WWW registers itself with
	/// Engine, whose FinishRequests waits on it through Finish; only after that do its result
	/// properties show the response.
	/// </summary>
	public sealed class WWWForm
	{
		readonly List<KeyValuePair<string, byte[]>> _fields = new List<KeyValuePair<string, byte[]>>();
		readonly List<Tuple<string, byte[], string, string>> _files = new List<Tuple<string, byte[], string, string>>();
		readonly string _boundary = "----UnityBoundary" + Guid.NewGuid().ToString("N").Substring(0, 16);

		public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
		public void AddField(string fieldName, string value, Encoding e) { _fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? ""))); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
		public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType) { _files.Add(Tuple.Create(fieldName, contents, fileName, mimeType)); }

		public Dictionary<string, string> headers
		{
			get
			{
				return new Dictionary<string, string>
				{
					{ "Content-Type", _files.Count > 0 ? "multipart/form-data; boundary=\"" + _boundary + "\"" : "application/x-www-form-urlencoded" }
				};
			}
		}
		public byte[] data
		{
			get
			{
				if (_files.Count == 0)
					return Encoding.ASCII.GetBytes(string.Join("&", _fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(f.Value)))));
				var ms = new MemoryStream();
				void W(string s) { var b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
				foreach (var f in _fields)
				{
					W("--" + _boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n");
					ms.Write(f.Value, 0, f.Value.Length); W("\r\n");
				}
				foreach (var f in _files)
				{
					W("--" + _boundary + "\r\nContent-Type: " + f.Item4 + "\r\nContent-disposition: form-data; name=\"" + f.Item1 + "\"; filename=\"" + f.Item3 + "\"\r\n\r\n");
					ms.Write(f.Item2, 0, f.Item2.Length); W("\r\n");
				}
				W("--" + _boundary + "--\r\n");
				return ms.ToArray();
			}
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false, UseCookies = false }) { Timeout = TimeSpan.FromSeconds(60) };
		/// Cookies kept as a device's HTTP stack keeps them; Engine.Reset forgets them.
		internal static CookieContainer s_cookies = new CookieContainer();
		readonly string _url;
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		Task _task;
		bool _done;
		byte[] _bytes = new byte[0];
		string _error;
		Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }
		WWW(string url, byte[] postData, Dictionary<string, string> headers, object unused)
		{
			_url = url;
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var h in headers)
				{
					if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase) && request.Content != null)
						request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(h.Value);
					else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
				}
			var cookie = s_cookies.GetCookieHeader(request.RequestUri);
			if (cookie.Length > 0) request.Headers.TryAddWithoutValidation("Cookie", cookie);
			_task = Send(request);
			Engine.TrackRequest(this);
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (var response = await s_client.SendAsync(request, _cancel.Token).ConfigureAwait(false))
				{
					_bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					IEnumerable<string> setCookies;
					if (response.Headers.TryGetValues("Set-Cookie", out setCookies))
						foreach (var c in setCookies) s_cookies.SetCookies(request.RequestUri, c);
					var hs = new Dictionary<string, string>();
					hs["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					foreach (var h in response.Headers.Concat(response.Content.Headers)) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					_responseHeaders = hs;
					if ((int)response.StatusCode >= 400) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (OperationCanceledException) when (_cancel.IsCancellationRequested) { _error = "Request aborted"; }
			catch (Exception e) { _error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host (" + e.Message + ")"; }
		}

		/// Called by the engine at the start of a frame: waits for the request, then it reads as done.
		internal void Finish(TimeSpan wait)
		{
			if (_done) return;
			try { _task.Wait(wait); } catch (AggregateException) { }
			if (_task.IsCompleted) _done = true;
		}

		public string url { get { return _url; } }
		public bool isDone { get { return _done; } }
		/// <summary>
		/// This stub only ever gives 0 or 1, unlike Unity, which reports fractional download
		/// progress.
		/// </summary>
		public float progress { get { return _done ? 1f : 0f; } }
		public override bool keepWaiting { get { return !_done; } }
		public string error { get { return _done ? _error : null; } }
		public byte[] bytes { get { return _done ? _bytes : new byte[0]; } }
		public string text
		{
			get
			{
				if (!_done) return "";
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}
		public Dictionary<string, string> responseHeaders { get { return _done ? _responseHeaders : new Dictionary<string, string>(); } }
		string AssetName { get { var p = new Uri(_url, UriKind.RelativeOrAbsolute); var s = p.IsAbsoluteUri ? p.AbsolutePath : _url; s = s.Substring(s.LastIndexOf('/') + 1); int d = s.LastIndexOf('.'); return d > 0 ? s.Substring(0, d) : s; } }
		/// A placeholder texture holding the downloaded bytes.
		public Texture2D texture { get { var t = Texture2D.Placeholder(AssetName); t.LoadImage(bytes); return t; } }
		public AudioClip audioClip { get { return GetAudioClip(); } }
		/// <summary>
		/// This stub gives an empty clip named after the URL's file and never decodes the
		/// downloaded bytes, unlike Unity, which builds the clip's audio from them.
		/// </summary>
		public AudioClip GetAudioClip() { return new AudioClip { name = AssetName }; }
		public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
		public void Dispose() { if (!_done) _cancel.Cancel(); }

	}


	public static partial class Engine
	{
		static readonly List<WWW> s_requests = new List<WWW>();
		/// The longest a frame waits for an outstanding WWW request.
		public static TimeSpan RequestWait = TimeSpan.FromSeconds(30);

		internal static void TrackRequest(WWW www) { lock (s_requests) s_requests.Add(www); }
		static void FinishRequests()
		{
			WWW[] list;
			lock (s_requests) { list = s_requests.ToArray(); s_requests.Clear(); }
			foreach (var w in list)
			{
				w.Finish(RequestWait);
				if (!w.isDone) lock (s_requests) s_requests.Add(w);
			}
		}
	}
}
