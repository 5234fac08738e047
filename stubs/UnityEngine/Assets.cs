// Stand-in of the Unity engine: assets and loading (Resources, TextAsset, AudioClip, Texture2D, Sprite, Material, WWW,
// WWWForm, AsyncOperation, AssetBundle, SceneManager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text { get { return new UTF8Encoding(false).GetString(m_Bytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return m_Bytes; } }
		public override string ToString() { return text; }
	}

	public class AudioClip : Object
	{
		public float length { get; internal set; }
		/// <summary>A placeholder clip: its length comes from the WAV header when there is one, else 0.</summary>
		internal static AudioClip FromFile(string path, string name)
		{
			AudioClip c = new AudioClip { name = name };
			byte[] b = File.ReadAllBytes(path);
			if (b.Length >= 44 && Encoding.ASCII.GetString(b, 0, 4) == "RIFF")
			{
				int rate = BitConverter.ToInt32(b, 28);
				if (rate > 0) c.length = (b.Length - 44) / (float)rate;
			}
			return c;
		}
	}

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	/// <summary>Art is not drawn: a texture only keeps its size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// Does nothing here, while Unity compresses the texture's pixel data.
		/// </summary>
		public void Compress(bool highQuality) { }
		/// <summary>
		/// Only a PNG's size is read here; a JPG, which Unity's LoadImage also decodes, gives false
		/// and leaves the size as it was.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			// PNG: width and height sit in the IHDR chunk
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			// The pivot and pixelsPerUnit arguments are ignored, unlike Unity, which keeps them on
			// the sprite.
			return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	public class Material : Object { }

	public class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
		public void SetColor(string n, Color c) { m_Colors[n] = c; }
		public void Clear() { m_Colors.Clear(); }
	}

	/// <summary>Resources.Load from the data root's Resources folder; prefabs are cached templates.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		internal static void Reset() { s_Cache.Clear(); }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string b = Path.Combine(Layout.DataRoot, "Resources", path);
			Object o;
			if (s_Cache.TryGetValue(path + "|" + type.Name, out o) && o != null) return o;
			string name = Path.GetFileName(path);
			if ((type == typeof(Object) || type == typeof(GameObject)) && File.Exists(b + ".prefab")) o = Layout.LoadPrefab(path);
			else if (type.IsAssignableFrom(typeof(TextAsset)) && (File.Exists(b + ".json") || File.Exists(b + ".txt") || File.Exists(b + ".bytes")))
			{
				// Only .json, .txt and .bytes files become a TextAsset here, tried in that order;
				// Unity also accepts other text extensions such as .xml and .csv.
				string f = File.Exists(b + ".json") ? b + ".json" : File.Exists(b + ".txt") ? b + ".txt" : b + ".bytes";
				o = new TextAsset(File.ReadAllBytes(f)) { name = name };
			}
			else if (type.IsAssignableFrom(typeof(AudioClip)) && File.Exists(b + ".wav")) o = AudioClip.FromFile(b + ".wav", name);
			if (o != null) s_Cache[path + "|" + type.Name] = o;
			return o;
		}
		/// <summary>
		/// Frees nothing and is finished at once, while Unity's call is a real asynchronous
		/// operation that unloads assets no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { m_Done = true }; }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		internal Action m_Activate;
		internal int m_Frame;
		public bool isDone { get { return m_Done; } }
		/// <summary>
		/// A scene still loading reports a fixed 0.5, or 0.9 while activation is held back, whereas
		/// Unity reports the load's real progress, which stops at 0.9 until activation is allowed.
		/// </summary>
		public float progress { get { return m_Done ? 1f : allowSceneActivation ? 0.5f : 0.9f; } }
		public bool allowSceneActivation { get; set; } = true;
	}

	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>No bundles are built: a bundle holds nothing.</summary>
	public class AssetBundle : Object
	{
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { m_Done = true }; }
	}

	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { m_Fields.Add(new KeyValuePair<string, string>(name, value ?? "")); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
		public byte[] data { get { return new FormUrlEncodedContent(m_Fields).ReadAsByteArrayAsync().Result; } }
	}

	/// <summary>file:// is read at once, http(s):// for real; the host waits for requests in flight before each frame.</summary>
	public class WWW : YieldInstruction, IDisposable
	{
		static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
		static readonly List<WWW> s_InFlight = new List<WWW>();
		Task m_Task;
		byte[] m_Bytes;
		string m_Error;
		public string url { get; private set; }

		public WWW(string url) : this(url, (HttpContent)null) { }
		public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.m_Fields)) { }
		public WWW(string url, byte[] postData) : this(url, new ByteArrayContent(postData)) { }
		WWW(string url, HttpContent post)
		{
			this.url = url;
			if (url.StartsWith("file://"))
			{
				string p = url.Substring(7);
				if (File.Exists(p)) m_Bytes = File.ReadAllBytes(p);
				else { m_Bytes = new byte[0]; m_Error = "Couldn't open file " + p; }
				return;
			}
			if (!url.StartsWith("http://") && !url.StartsWith("https://")) { m_Bytes = new byte[0]; m_Error = "Unsupported URL"; return; }
			m_Task = Fetch(post);
			lock (s_InFlight) s_InFlight.Add(this);
		}

		async Task Fetch(HttpContent post)
		{
			try
			{
				HttpResponseMessage r = post == null ? await s_Http.GetAsync(url) : await s_Http.PostAsync(url, post);
				byte[] b = await r.Content.ReadAsByteArrayAsync();
				if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
				m_Bytes = b;
			}
			catch (Exception e)
			{
				m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
				m_Bytes = new byte[0];
			}
		}

		/// <summary>Waits (real time, bounded) for every request in flight.</summary>
		internal static void WaitInFlight(double seconds)
		{
			Task[] l;
			lock (s_InFlight) { l = s_InFlight.ConvertAll(w => w.m_Task).ToArray(); s_InFlight.Clear(); }
			if (l.Length > 0) Task.WaitAll(l, TimeSpan.FromSeconds(seconds));
		}

		public bool isDone { get { return m_Task == null || m_Task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
		public string text { get { return isDone ? new UTF8Encoding(false).GetString(m_Bytes) : ""; } }
		/// <summary>The picture's size when it is a PNG, else Unity's small placeholder for missing art.</summary>
		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(8, 8) { name = Path.GetFileNameWithoutExtension(url) };
				t.LoadImage(bytes);
				return t;
			}
		}
		public void Dispose() { }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? "").Replace("%20", "+"); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	/// <summary>Scenes are layouts Scenes/NAME.scene, loaded at the end of the frame.</summary>
	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, AsyncOperation>> s_Pending = new List<KeyValuePair<string, AsyncOperation>>();
		static Scene s_Active;
		internal static void Reset() { s_Pending.Clear(); s_Active = new Scene(); }

		public static Scene GetActiveScene() { return s_Active; }
		public static void LoadScene(string name) { LoadScene(name, LoadSceneMode.Single); }
		public static void LoadScene(string name, LoadSceneMode mode)
		{
			s_Pending.Add(new KeyValuePair<string, AsyncOperation>(name, new AsyncOperation { m_Frame = Time.frameCount, m_Activate = () => Load(name, mode) }));
		}
		public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(name, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation { m_Frame = Time.frameCount + 1, m_Activate = () => Load(name, mode) };
			s_Pending.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		/// <summary>Loads at once (the host's first scene, tests).</summary>
		internal static void Load(string name, LoadSceneMode mode)
		{
			if (!System.IO.File.Exists(Layout.ScenePath(name)))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded: there is no " + Layout.ScenePath(name));
				return;
			}
			if (mode == LoadSceneMode.Single) Engine.ClearScene();
			Layout.LoadScene(name);
			if (mode == LoadSceneMode.Single) s_Active = new Scene { name = name };
		}

		internal static void EndOfFrame()
		{
			foreach (KeyValuePair<string, AsyncOperation> p in s_Pending.ToArray())
			{
				AsyncOperation op = p.Value;
				if (Time.frameCount < op.m_Frame || !op.allowSceneActivation) continue;
				s_Pending.Remove(p);
				op.m_Activate();
				op.m_Done = true;
			}
		}
	}
}

namespace UnityEngine.UI
{
	// NGUI draws the interface; nothing of uGUI is called, only the namespace is imported.
	internal static class Namespace { }
}
