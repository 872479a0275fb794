// Part of the stand-in for the Unity engine: WWW and WWWForm, real HTTP requests made with HttpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	/// <summary>A GET (no data) or POST request running in the background; a coroutine may yield it until isDone.</summary>
	public class WWW : CustomYieldInstruction, IDisposable {
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		int cachedAt = -1;  // a cache load: done from the next frame on, as in Unity (never within the call)
		byte[] data;
		string err;
		AssetBundle bundle;

		public string url { get; }

		public WWW(string url) : this(url, null, null) {}
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) {
			this.url = url;
			Task.Run(() => send(postData, headers));
		}
		WWW(string url, AssetBundle cached) {
			this.url = url;
			bundle = cached;
			data = new byte[0];
			cachedAt = Time.frameCount;
		}

		/// <summary>A bundle from the cache: a blank placeholder bundle, on the next frame (no download).</summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, AssetBundle.Placeholder(url)); }

		async Task send(byte[] postData, Dictionary<string, string> hdrs) {
			try {
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) { req.Content = new ByteArrayContent(postData); }
				foreach (var h in hdrs ?? new Dictionary<string, string>()) {
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null) {
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				using (HttpResponseMessage res = await client.SendAsync(req)) {
					data = await res.Content.ReadAsByteArrayAsync();
					if (!res.IsSuccessStatusCode) { err = (int)res.StatusCode + " " + res.ReasonPhrase; }
				}
			} catch (Exception e) {
				err = e.InnerException?.Message ?? e.Message;
				data = new byte[0];
			}
			done = true;
		}

		public bool isDone { get { return done || cachedAt >= 0 && Time.frameCount > cachedAt; } }
		public override bool keepWaiting { get { return !isDone; } }
		/// <summary>null when the request succeeded.</summary>
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone ? data : new byte[0]; } }
		public string text { get { return isDone ? Encoding.UTF8.GetString(data) : ""; } }
		/// <summary>The downloaded bundle: a blank placeholder once the request succeeded.</summary>
		public AssetBundle assetBundle {
			get {
				if (!isDone || err != null) { return null; }
				return bundle ?? (bundle = AssetBundle.Placeholder(url));
			}
		}
		public void Dispose() {}
	}

	public class WWWForm {
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		/// <summary>The fields, URL-encoded.</summary>
		public byte[] data {
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)))); }
		}
		public Dictionary<string, string> headers {
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}
}
