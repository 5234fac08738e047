// Stand-in for iTween (tweening plug-in): each tween is an iTween component on its target that moves,
// scales, rotates or fades it over game time. Hash keys may be in any case; easetype and looptype may
// be enum values or their names as strings. Callbacks go through SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only four ease curves exist here, out of the many iTween offers; any other name passed as a
	/// string makes Enum.Parse throw.
	/// </summary>
	public enum EaseType { linear, easeInOutSine, easeOutBounce, easeOutExpo }
	/// <summary>
	/// Only none and pingPong exist here; iTween also has loop, which restarts the tween from its
	/// start each time.
	/// </summary>
	public enum LoopType { none, pingPong }

	static readonly List<iTween> s_Tweens = new List<iTween>();

	string m_Type;				// move, scale, rotate or color
	Hashtable m_Args;
	float m_fTime, m_fDelay, m_fElapsed;
	EaseType m_Ease;
	LoopType m_Loop;
	bool m_bLocal, m_bStarted, m_bReverse;
	Vector3 m_From, m_To;
	Color m_ColorFrom, m_ColorTo;
	SpriteRenderer m_Renderer;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		// An odd trailing argument is silently dropped here, whereas iTween logs an error and
		// returns null when the count is odd.
		for (int n = 0; n + 1 < args.Length; n += 2) hash[args[n]] = args[n + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }

	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }

	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }

	// Jumps to the given scale and tweens back to the current one.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Hashtable a = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		Vector3 current = target.transform.localScale;
		target.transform.localScale = Target(current, a, "scale");
		a.Remove("x"); a.Remove("y"); a.Remove("z");
		a["scale"] = current;
		Launch(target, a, "scale");
	}

	// Fades the SpriteRenderer of the target and, as iTween does by default, of its children.
	public static void ColorTo(GameObject target, Hashtable args)
	{
		for (int n = 0; n < target.transform.childCount; n++) ColorTo(target.transform.GetChild(n).gameObject, args);
		if (target.GetComponent<SpriteRenderer>() != null) Launch(target, args, "color");
	}

	public static void Pause()
	{
		s_Tweens.RemoveAll(t => t == null);
		foreach (iTween t in s_Tweens) t.enabled = false;
	}

	public static void Resume()
	{
		s_Tweens.RemoveAll(t => t == null);
		foreach (iTween t in s_Tweens) t.enabled = true;
	}

	static void Launch(GameObject target, Hashtable args, string type)
	{
		Hashtable a = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		iTween t = target.AddComponent<iTween>();
		t.m_Type = type;
		t.m_Args = a;
		// Only time is read: a speed key, which iTween turns into a duration, is ignored here, as
		// are keys such as onstart and onupdate.
		t.m_fTime = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
		t.m_fDelay = a.ContainsKey("delay") ? Convert.ToSingle(a["delay"]) : 0f;
		t.m_Ease = a.ContainsKey("easetype") ? Parse<EaseType>(a["easetype"]) : EaseType.easeOutExpo;
		t.m_Loop = a.ContainsKey("looptype") ? Parse<LoopType>(a["looptype"]) : LoopType.none;
		t.m_bLocal = a.ContainsKey("islocal") && (bool)a["islocal"];
		s_Tweens.Add(t);
	}

	static T Parse<T>(object value)
	{
		return value is string ? (T)Enum.Parse(typeof(T), (string)value, true) : (T)value;
	}

	static bool Same(Hashtable x, Hashtable y)
	{
		if (x.Count != y.Count) return false;
		foreach (DictionaryEntry e in x) if (!y.ContainsKey(e.Key) || !Equals(e.Value, y[e.Key])) return false;
		return true;
	}

	static Vector3 Target(Vector3 current, Hashtable a, string vectorKey)
	{
		Vector3 v = a.ContainsKey(vectorKey) ? (Vector3)a[vectorKey] : current;
		if (a.ContainsKey("x")) v.x = Convert.ToSingle(a["x"]);
		if (a.ContainsKey("y")) v.y = Convert.ToSingle(a["y"]);
		if (a.ContainsKey("z")) v.z = Convert.ToSingle(a["z"]);
		return v;
	}

	void Stop()
	{
		s_Tweens.Remove(this);
		enabled = false;
		Destroy(this);
	}

	void OnDestroy()
	{
		s_Tweens.Remove(this);
	}

	// As in iTween, a tween that finds the same one running drops itself, and one that finds another of
	// its kind running stops that one.
	bool Begin()
	{
		foreach (iTween old in GetComponents<iTween>())
		{
			if (old == this || old == null || !old.m_bStarted || !s_Tweens.Contains(old) || old.m_Type != m_Type) continue;
			if (Same(old.m_Args, m_Args))
			{
				Stop();
				return false;
			}
			old.Stop();
		}
		switch (m_Type)
		{
		case "move":
			m_From = m_bLocal ? transform.localPosition : transform.position;
			m_To = Target(m_From, m_Args, "position");
			break;
		case "scale":
			m_From = transform.localScale;
			m_To = Target(m_From, m_Args, "scale");
			break;
		case "rotate":
			m_From = m_bLocal ? transform.localEulerAngles : transform.eulerAngles;
			m_To = Target(m_From, m_Args, "rotation");
			break;
		case "color":
			m_Renderer = GetComponent<SpriteRenderer>();
			m_ColorFrom = m_ColorTo = m_Renderer.color;
			if (m_Args.ContainsKey("color")) m_ColorTo = (Color)m_Args["color"];
			if (m_Args.ContainsKey("alpha")) m_ColorTo.a = Convert.ToSingle(m_Args["alpha"]);
			break;
		}
		return true;
	}

	void Apply(float v)
	{
		switch (m_Type)
		{
		case "move":
			Vector3 p = m_From + (m_To - m_From) * v;
			if (m_bLocal) transform.localPosition = p; else transform.position = p;
			break;
		case "scale":
			transform.localScale = m_From + (m_To - m_From) * v;
			break;
		case "rotate":
			Vector3 r = new Vector3(Angle(m_From.x, m_To.x, v), Angle(m_From.y, m_To.y, v), Angle(m_From.z, m_To.z, v));
			if (m_bLocal) transform.localEulerAngles = r; else transform.eulerAngles = r;
			break;
		case "color":
			if (m_Renderer != null) m_Renderer.color = m_ColorFrom + (m_ColorTo - m_ColorFrom) * v;
			break;
		}
	}

	// Turns the short way round, as iTween does.
	static float Angle(float from, float to, float v)
	{
		float d = ((to - from) % 360f + 540f) % 360f - 180f;
		return from + d * v;
	}

	float Ease(float t)
	{
		switch (m_Ease)
		{
		case EaseType.easeInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
		case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
		case EaseType.easeOutBounce:
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
		}
		return t;
	}

	void Update()
	{
		if (m_fDelay > 0f)
		{
			m_fDelay -= Time.deltaTime;
			if (m_fDelay > 0f) return;
		}
		if (!m_bStarted)
		{
			if (!Begin()) return;
			m_bStarted = true;
		}
		m_fElapsed += Time.deltaTime;
		float t = m_fTime > 0f ? Math.Min(m_fElapsed / m_fTime, 1f) : 1f;
		Apply(Ease(m_bReverse ? 1f - t : t));
		if (t < 1f) return;
		if (m_Loop == LoopType.pingPong)
		{
			m_bReverse = !m_bReverse;
			m_fElapsed = 0f;
		}
		else
		{
			Stop();
		}
		if (m_Args.ContainsKey("oncomplete"))
		{
			GameObject receiver = m_Args["oncompletetarget"] as GameObject ?? gameObject;
			receiver.SendMessage((string)m_Args["oncomplete"], m_Args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
