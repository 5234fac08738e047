// Stand-in for NGUI's tweens (UITweener, TweenScale, TweenAlpha): they run over game time and, when
// done, send callWhenFinished to eventReceiver.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut }
	public enum Style { Once }

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;

	float m_fFactor;
	bool m_bForward = true;

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.duration = duration;
		comp.m_fFactor = 0f;
		comp.m_bForward = true;
		comp.style = Style.Once;
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.enabled = true;
		return comp;
	}

	public void Play(bool forward)
	{
		m_bForward = forward;
		enabled = true;
	}

	protected void Sample(float factor)
	{
		float v = factor;
		if (method == Method.EaseIn) v = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - factor));
		else if (method == Method.EaseOut) v = Mathf.Sin(0.5f * Mathf.PI * factor);
		OnUpdate(v);
	}

	protected abstract void OnUpdate(float v);

	void Update()
	{
		// Uses scaled game time here; NGUI's tweens ignore the time scale by default and keep
		// running while Time.timeScale is 0.
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		m_fFactor = Mathf.Clamp01(m_fFactor + (m_bForward ? step : -step));
		Sample(m_fFactor);
		if (m_bForward ? m_fFactor < 1f : m_fFactor > 0f) return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float v) { transform.localScale = from + (to - from) * v; }
}

// Fades the widget or panel on its object.
public class TweenAlpha : UITweener
{
	float m_fFrom, m_fTo;

	float value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color.a;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) { Color c = w.color; c.a = value; w.color = c; }
			UIPanel p = GetComponent<UIPanel>();
			if (p != null) p.alpha = value;
		}
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.m_fFrom = comp.value;
		comp.m_fTo = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f);
			comp.enabled = false;
		}
		return comp;
	}

	protected override void OnUpdate(float v) { value = m_fFrom + (m_fTo - m_fFrom) * v; }
}
