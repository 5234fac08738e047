// Stand-in of the Unity engine: built-in components (Animator, AudioSource, AudioListener, Camera, Renderer, ParticleSystem, Collider).
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Triggers may have a clip from the layout (time:Event pairs). SetTrigger plays it, speed scales it (0 pauses),
	/// and the clip's events are sent (SendMessage) to this object as its time passes them. A trigger without clip is only recorded.
	/// </summary>
	public class Animator : Behaviour
	{
		[Serializable]
		internal class Clip
		{
			public string name;
			public float[] times;
			public string[] events;
			public string[] args;
		}
		[SerializeField] internal List<Clip> m_Clips = new List<Clip>();
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly HashSet<string> m_Triggers = new HashSet<string>();
		Clip m_Playing;
		float m_Time;
		int m_Next;
		public float speed = 1;

		internal Clip FindClip(string name) { return m_Clips.Find(c => c.name == name); }
		/// <summary>The clip now playing, or the last one played ("" when none).</summary>
		internal string playing { get { return m_Playing != null ? m_Playing.name : ""; } }

		public static int StringToHash(string name) { return name.GetHashCode(); }

		public void SetTrigger(string name)
		{
			Clip c = FindClip(name);
			if (c == null) { m_Triggers.Add(name); return; }
			Play(c);
		}
		public void ResetTrigger(string name) { m_Triggers.Remove(name); }
		public void Play(string state) { Play(state, -1, 0); }
		public void Play(string state, int layer, float normalizedTime) { Clip c = FindClip(state); if (c != null) Play(c); else m_Triggers.Add(state); }
		public void CrossFade(string state, float fade) { Play(state); }
		void Play(Clip c) { m_Playing = c; m_Time = 0; m_Next = 0; }


		internal override void Tick(float dt)
		{
			// the layout's "default" clip is the default state, entered when nothing has played yet
			Clip d;
			if (m_Playing == null && (d = FindClip("default")) != null) Play(d);
			if (m_Playing == null || m_Next >= m_Playing.times.Length) return;
			m_Time += dt * speed;
			Clip c = m_Playing;
			while (m_Playing == c && m_Next < c.times.Length && c.times[m_Next] <= m_Time + 1e-4f && !m_Destroyed)
			{
				int i = m_Next++;
				string a = c.args[i];
				object arg = null;
				int n; float f;
				if (a != null)
					arg = int.TryParse(a, out n) ? n : float.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? (object)f : a.Trim('"');
				if (arg != null) gameObject.SendMessage(c.events[i], arg);
				else gameObject.SendMessage(c.events[i]);
			}
		}
	}

	public enum FFTWindow { Rectangular, Triangle, Hamming, Hanning, Blackman, BlackmanHarris }

	/// <summary>Keeps its state and makes no sound; every clip that starts playing prints a log line.</summary>
	public class AudioSource : Behaviour
	{
		[SerializeField] AudioClip m_Clip;
		// A new clip stops the one playing, as in Unity.
		public AudioClip clip { get { return m_Clip; } set { if (value != m_Clip) Stop(); m_Clip = value; } }
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake = true;
		public float time;
		public int priority = 128;
		bool m_Playing, m_Paused;
		public bool isPlaying { get { return m_Playing && !m_Paused; } }

		void Awake() { if (playOnAwake && clip != null) Play(); }
		public void Play()
		{
			if (clip == null) return;
			m_Playing = true; m_Paused = false; time = 0;
			Engine.Print("AudioSource.Play: " + clip.name + (loop ? " (loop)" : ""));
		}
		public void Stop() { m_Playing = false; m_Paused = false; time = 0; }
		public void Pause() { m_Paused = true; }
		public void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }

		internal override void Tick(float dt)
		{
			if (!isPlaying) return;
			time += dt * Math.Abs(pitch);
			if (time >= clip.length)
			{
				if (loop) time = clip.length > 0 ? time % clip.length : 0;
				else m_Playing = false;
			}
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
		public static void GetSpectrumData(float[] samples, int channel, FFTWindow window) { Array.Clear(samples, 0, samples.Length); }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;
		public Rect rect = new Rect(0, 0, 1, 1);
		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.tag == "MainCamera") return c;
				return null;
			}
		}
		/// <summary>Orthographic: the world point's place in pixels.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float h = orthographicSize * 2, w = h * Screen.width / Screen.height;
			Vector3 d = p - transform.position;
			return new Vector3((d.x + w / 2) / w * Screen.width, (d.y + h / 2) / h * Screen.height, d.z);
		}
	}

	public class Renderer : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Material material = new Material();
		public Material sharedMaterial { get { return material; } set { material = value; } }
		public string sortingLayerName = "Default";
		public int sortingOrder;
		internal MaterialPropertyBlock m_Block = new MaterialPropertyBlock();
		public void SetPropertyBlock(MaterialPropertyBlock b) { m_Block = b; }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		public float duration = 1, startLifetime = 1;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Collider : Component
	{
		[SerializeField] internal bool m_Enabled = true;
		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}
}
