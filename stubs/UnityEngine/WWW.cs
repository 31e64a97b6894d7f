// Stand-in for Unity's WWW (headless engine stand-in): file:// URLs and bare paths
// are read from disk at once; http(s):// is fetched on a task with HttpClient (which honours http_proxy),
// and isDone turns true when it ends, so a coroutine yielding it resumes then.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW : IDisposable {
		volatile bool done;
		volatile float got;
		byte[] data;
		string err;
		Texture2D tex;

		public string url { get; }
		public bool isDone => done;
		public float progress => done ? 1f : got;
		public string error => done ? err : null;
		public byte[] bytes => done ? data : null;
		public string text => done && data != null ? new StreamReader(new MemoryStream(data)).ReadToEnd() : "";

		// Decoded once; undecodable data gives an 8x8 blank, as Unity gives its placeholder.
		public Texture2D texture {
			get {
				if (!done) return null;
				if (tex == null) {
					tex = (data != null ? Texture2D.Decode(data) : null) ?? new Texture2D(8, 8);
					string p = url.Split('?', '#')[0];
					tex.name = Path.GetFileNameWithoutExtension(p.Substring(p.LastIndexOfAny(new[] { '/', '\\' }) + 1));
				}
				return tex;
			}
		}

		// Lets the download go; a texture already read from it stays.
		public void Dispose() { data = null; }

		public WWW(string url) {
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) {
				Task.Run(Fetch);
				return;
			}
			string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
			try { data = File.ReadAllBytes(path); }
			catch (Exception e) { err = "Couldn't open file " + path + ": " + e.Message; }
			done = true;
		}

		async Task Fetch() {
			try {
				using var client = new HttpClient();
				using var resp = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
				long? len = resp.Content.Headers.ContentLength;
				var ms = new MemoryStream();
				using (var s = await resp.Content.ReadAsStreamAsync()) {
					var buf = new byte[65536];
					for (int n; (n = await s.ReadAsync(buf, 0, buf.Length)) > 0;) {
						ms.Write(buf, 0, n);
						if (len > 0) got = System.Math.Min(0.99f, (float)ms.Length / len.Value);
					}
				}
				data = ms.ToArray();
				if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
			}
			catch (Exception e) { err = e.Message; }
			done = true;
		}
	}
}
