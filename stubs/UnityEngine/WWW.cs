// Stand-in for Unity's WWW download: http(s) through HttpClient (honours HttpClient.DefaultProxy), file:// and paths from disk.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static HttpClient FClient;
		static IWebProxy FClientProxy;
		static readonly object FLock = new object();

		// Made on first use, and again when the Player points HttpClient.DefaultProxy elsewhere.
		static HttpClient Client
		{
			get
			{
				lock (FLock)
				{
					var proxy = HttpClient.DefaultProxy;
					if (FClient == null || !ReferenceEquals(proxy, FClientProxy))
					{
						FClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
						FClientProxy = proxy;
					}
					return FClient;
				}
			}
		}

		readonly Task FTask;
		byte[] FBytes;
		string FError;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				FTask = Task.Run(() => Fetch(url, postData));
			else
			{
				try
				{
					string path = url.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
					FBytes = File.ReadAllBytes(path);
				}
				catch (Exception e) { FError = e.Message; }
				FTask = Task.CompletedTask;
			}
		}

		async Task Fetch(string url, byte[] postData)
		{
			try
			{
				using var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
				}
				using var resp = await Client.SendAsync(req).ConfigureAwait(false);
				FBytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!resp.IsSuccessStatusCode) FError = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
			}
			catch (Exception e) { FError = e.InnerException?.Message ?? e.Message; }
		}

		// Frees the downloaded bytes, as Unity frees the request's native buffers.
		public void Dispose() { FBytes = null; }

		internal void WaitDone() { try { FTask.Wait(); } catch (Exception) { } }

		public bool isDone => FTask.IsCompleted;
		public string error => isDone ? FError : null;
		public byte[] bytes => isDone && FBytes != null ? FBytes : Array.Empty<byte>();
		public string text => isDone ? TextAsset.DecodeText(FBytes) : "";

		// A new texture decoded from the bytes (PNG/JPEG); an 8x8 blank one when they are no image, as Unity.
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(8, 8);
				if (isDone && FBytes != null) t.LoadImage(FBytes);
				return t;
			}
		}
	}
}
