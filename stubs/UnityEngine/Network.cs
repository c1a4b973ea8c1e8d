// Stand-in for the game engine's web requests and content packs (UnityEngine): a real HTTP GET
// with progress, and pack files that name the stand-in object they hold.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	public class WWW {
		static readonly HttpClient client = new HttpClient();
		internal static int inFlight;
		volatile bool done;
		float fraction;

		readonly string url;
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return done; } }
		public float progress { get { return Volatile.Read(ref fraction); } }

		public WWW(string url) {
			this.url = url;
			Interlocked.Increment(ref inFlight);
			Task.Run(Fetch);
		}

		async Task Fetch() {
			try {
				using (HttpResponseMessage response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead)) {
					response.EnsureSuccessStatusCode();
					long total = response.Content.Headers.ContentLength ?? -1;
					MemoryStream data = new MemoryStream();
					using (Stream s = await response.Content.ReadAsStreamAsync()) {
						byte[] buffer = new byte[4096];
						int n;
						while ((n = await s.ReadAsync(buffer, 0, buffer.Length)) > 0) {
							data.Write(buffer, 0, n);
							if (total > 0)
								Volatile.Write(ref fraction, (float)data.Length / total);
						}
					}
					bytes = data.ToArray();
					Volatile.Write(ref fraction, 1f);
				}
			} catch (Exception e) {
				error = e.Message;
			} finally {
				Interlocked.Decrement(ref inFlight);
				done = true;
			}
		}

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	/// <summary>A pack file is text whose first line names the object it holds.</summary>
	public class AssetBundle : Object {
		Object main;

		public Object mainAsset { get { return main; } }

		public static AssetBundle LoadFromFile(string path) {
			return File.Exists(path) ? LoadFromMemory(File.ReadAllBytes(path)) : null;
		}

		static AssetBundle LoadFromMemory(byte[] data) {
			string content = Encoding.UTF8.GetString(data).Split('\n')[0].Trim();
			Object main = Engine.LoadBundleContent(content);
			return main == null ? null : new AssetBundle { main = main, name = content };
		}

		public void Unload(bool unloadAllLoadedObjects) {
			// Unload(true) here destroys only a main object that is a game object, whereas Unity
			// destroys every object loaded from the bundle.
			if (unloadAllLoadedObjects && main is GameObject go)
				Engine.MarkDestroyed(go);
			destroyed = true;
		}
	}
}
