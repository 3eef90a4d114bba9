// Stand-in for Unity's loading: Resources.Load from prefabs the host registers and from the
// Resources folder beside the program (text to TextAsset, audio to AudioClip, image to
// Texture2D), WWW over HttpClient, and AssetBundle read from a plain file that lists its assets'
// names, each turned into a placeholder texture of that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> sAssets = new Dictionary<string, Object>();
		/// <summary>The folder the Resources files are read from.</summary>
		public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		/// <summary>Host: registers a prefab or asset under its Resources path.</summary>
		public static void Register(string path, Object asset) { sAssets[path] = asset; }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			if (path == null) { return null; }
			if (!sAssets.TryGetValue(path, out Object asset) || asset == null) { asset = LoadFile(path); }
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) { return go.GetComponent(type); }
			return asset != null && type.IsInstanceOfType(asset) ? asset : null;
		}

		static Object LoadFile(string path)
		{
			string dir = Path.Combine(Folder, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) { return null; }
			string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
			if (file == null) { return null; }
			Object asset = AssetFromBytes(Path.GetFileName(path), Path.GetExtension(file).ToLowerInvariant(), File.ReadAllBytes(file));
			sAssets[path] = asset;
			return asset;
		}

		internal static Object AssetFromBytes(string name, string extension, byte[] bytes)
		{
			switch (extension)
			{
				case ".wav":
					// Length from the header: data size over byte rate.
					float length = bytes.Length > 44 ? (bytes.Length - 44) / (float)Math.Max(1, BitConverter.ToInt32(bytes, 28)) : 1f;
					return AudioClip.Create(name, length);
				case ".ogg":
				case ".mp3":
					return AudioClip.Create(name, 1f);
				case ".png":
				case ".jpg":
					var t = new Texture2D(1, 1) { name = name };
					t.LoadImage(bytes);
					return t;
				case ".bundle":
					return new AssetBundle(name, bytes);
				default:
					return new TextAsset(name, bytes);
			}
		}

		public static void UnloadUnusedAssets() { }
	}

	public class AssetBundle : Object
	{
		readonly List<Object> mAssets = new List<Object>();
		/// <summary>A bundle file lists one asset name a line; each becomes a placeholder texture of that name.</summary>
		public AssetBundle(string name, byte[] bytes)
		{
			this.name = name;
			foreach (string line in System.Text.Encoding.UTF8.GetString(bytes).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
			{
				mAssets.Add(new Texture2D(1, 1) { name = line });
			}
		}
		public Object mainAsset { get { return mAssets.FirstOrDefault(); } }
		public Object[] LoadAll() { return mAssets.ToArray(); }
		public Object Load(string name) { return mAssets.FirstOrDefault(a => a.name == name); }
		public bool Contains(string name) { return mAssets.Any(a => a.name == name); }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	/// <summary>An HTTP request run by HttpClient; the engine waits for open requests before each frame, so game time never outruns them.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<WWW> sOpen = new List<WWW>();
		readonly CancellationTokenSource mCancel = new CancellationTokenSource();
		readonly Task mTask;
		byte[] mBytes = new byte[0];
		string mError;
		bool mBundle;

		public string url { get; private set; }
		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				foreach (var h in headers ?? new Dictionary<string, string>())
				{
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value)) { request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
				}
			}
			lock (sOpen) { sOpen.Add(this); }
			mTask = Task.Run(async () =>
			{
				try
				{
					using (HttpResponseMessage response = await sClient.SendAsync(request, mCancel.Token))
					{
						mBytes = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) { mError = (int)response.StatusCode + " " + response.ReasonPhrase; }
					}
				}
				catch (Exception e) { mError = e is OperationCanceledException ? "aborted" : e.GetBaseException().Message; }
				finally { lock (sOpen) { sOpen.Remove(this); } }
			});
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url) { mBundle = true }; }

		public bool isDone { get { return mTask.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? mError : null; } }
		public byte[] bytes { get { return isDone ? mBytes : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture
		{
			get
			{
				var t = new Texture2D(1, 1) { name = url };
				t.LoadImage(bytes);
				return t;
			}
		}
		public AssetBundle assetBundle { get { return isDone && mError == null && mBundle ? new AssetBundle(url, mBytes) : null; } }
		public void Dispose() { if (!mTask.IsCompleted) { mCancel.Cancel(); } }

		/// <summary>Blocks until the open requests end (at most 30 s of real time).</summary>
		internal static void WaitForPending()
		{
			Task[] open;
			lock (sOpen) { open = sOpen.Select(w => w.mTask).ToArray(); }
			if (open.Length > 0) { Task.WaitAll(open, TimeSpan.FromSeconds(30)); }
		}
		internal static void AbortAll()
		{
			lock (sOpen) { foreach (WWW w in sOpen.ToArray()) { w.mCancel.Cancel(); } }
		}
	}
}
