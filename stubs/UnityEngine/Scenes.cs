// Stand-in for UnityEngine.SceneManagement and UnityEngine.Networking's UnityWebRequest (the Unity engine is not available here).
using System;
using System.Collections.Generic;
using System.Net.Http;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
	/// <summary>
	/// Only Single exists here. Unity also offers Additive.
	/// </summary>
	public enum LoadSceneMode { Single }

	public struct Scene {
		public string name { get; internal set; }
	}

	public static class SceneManager {
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static int active = -1;
		internal static double loadTime;
		static int pending = -1;
		static AsyncOperation pendingOp;
		static int pendingFrame;
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		internal static void Clear() { scenes.Clear(); active = pending = -1; pendingOp = null; sceneLoaded = null; loadTime = 0; }
		static Scene Of(int i) => new Scene { name = i >= 0 ? scenes[i].name : "" };
		internal static int IndexOf(string name) {
			int i = scenes.FindIndex(s => s.name == name);
			if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
			return i;
		}

		public static Scene GetActiveScene() => Of(active);
		public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(IndexOf(name), mode);
		public static void LoadScene(int index, LoadSceneMode mode = LoadSceneMode.Single) {
			if (index < 0 || index >= scenes.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded");
			pending = index; pendingOp = null;
		}
		public static AsyncOperation LoadSceneAsync(int index, LoadSceneMode mode = LoadSceneMode.Single) {
			LoadScene(index, mode);
			pendingOp = new AsyncOperation();
			pendingFrame = Engine.frameCount;
			return pendingOp;
		}

		// At the end of a frame: a requested scene replaces the current one (an async load waits for allowSceneActivation).
		internal static void EndOfFrame() {
			if (pending < 0) return;
			if (pendingOp != null) {
				pendingOp.progress = 0.9f;
				if (!pendingOp.allowSceneActivation || pendingFrame == Engine.frameCount) return;
			}
			int index = pending;
			AsyncOperation op = pendingOp;
			pending = -1; pendingOp = null;
			Switch(index);
			op?.Finish();
		}

		internal static void Switch(int index) {
			foreach (GameObject g in Engine.roots.ToArray())
				if (!g.keep) Engine.DestroyNow(g);
			active = index;
			loadTime = Engine.time;
			Engine.deferAwake++;
			try { scenes[index].build(); } finally { Engine.deferAwake--; }
			foreach (GameObject g in Engine.roots.ToArray()) Engine.Refresh(g);
			sceneLoaded?.Invoke(Of(index), LoadSceneMode.Single);
		}
	}
}

namespace UnityEngine.Networking {
	public class DownloadHandler {
		public byte[] data { get; internal set; } = new byte[0];
		public string text => System.Text.Encoding.UTF8.GetString(data);
		public bool isDone { get; internal set; }
	}
	public class DownloadHandlerBuffer : DownloadHandler { }
	public class UploadHandler { public byte[] data { get; internal set; } }
	public class UploadHandlerRaw : UploadHandler { public UploadHandlerRaw(byte[] data) { this.data = data; } }

	public class UnityWebRequestAsyncOperation : AsyncOperation { }

	// A real HTTP request, made synchronously when sent.
	public class UnityWebRequest : IDisposable {
		/// <summary>
		/// Every request fails after ten seconds. A UnityWebRequest has no timeout unless one is
		/// set.
		/// </summary>
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string url { get; set; }
		public string method { get; set; } = "GET";
		public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
		public UploadHandler uploadHandler { get; set; }
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public long responseCode { get; private set; }

		public UnityWebRequest(string url, string method = "GET") { this.url = url; this.method = method; }
		public static UnityWebRequest Get(string url) => new UnityWebRequest(url);
		public static UnityWebRequest Put(string url, string body) => Put(url, System.Text.Encoding.UTF8.GetBytes(body));
		public static UnityWebRequest Put(string url, byte[] body) => new UnityWebRequest(url, "PUT") { uploadHandler = new UploadHandlerRaw(body) };

		/// <summary>
		/// Blocks until the response is read and returns an operation that is already done. Unity
		/// sends in the background and finishes the operation in a later frame.
		/// </summary>
		public UnityWebRequestAsyncOperation SendWebRequest() {
			try {
				HttpRequestMessage req = new HttpRequestMessage(new HttpMethod(method), url);
				if (uploadHandler != null) req.Content = new ByteArrayContent(uploadHandler.data);
				using (HttpResponseMessage res = client.Send(req)) {
					responseCode = (long)res.StatusCode;
					downloadHandler.data = res.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + res.ReasonPhrase;
				}
			} catch (Exception e) {
				error = e.InnerException?.Message ?? e.Message;
				downloadHandler.data = new byte[0];
			}
			isDone = true;
			downloadHandler.isDone = true;
			UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
			op.Finish();
			return op;
		}
		public UnityWebRequestAsyncOperation Send() => SendWebRequest();
		/// <summary>
		/// Does nothing, where Unity's Dispose frees the request's native resources.
		/// </summary>
		public void Dispose() { }
	}
}
