/*
 * Fades an optional MeshRenderer, colored through MaterialColorSet, and an optional UISprite
 * between two colors. FadeIn or FadeOut sets the start and end colors and shows both renderers.
 * Update then interpolates by elapsed time each frame and pushes the color to both targets. When
 * the interpolation reaches one, the fade stops and the renderers hide unless sustain was
 * requested. FadeSkip and Clear move the timer to the end, so the next Update finishes the fade.
 */
using UnityEngine;

public class Fade : MonoBehaviour {
	private MaterialColorSet m_MCS = null;
	private bool	m_bFade	= false;
	private Color	m_Color	= Color.clear;
	private Color	m_FromColor = Color.clear;
	private Color	m_ToColor	= Color.clear;
	private float	m_fDuration = 0.0f;
	private float	m_fTime		= 0.0f;
	private bool	m_bSustain	= false;

	private MeshRenderer m_Rederer = null;

	public bool		isFading {
		get {return m_bFade;}
	}

	void Awake() {
		m_bFade = false;
		m_Color = Color.clear;
		m_bSustain	= false;

		m_MCS = GetComponent<MaterialColorSet>();
		m_Rederer = GetComponent<MeshRenderer>();
		// The renderer starts hidden; EnabledSet shows it again when a fade begins.
		if (m_Rederer != null) {
			m_Rederer.enabled = false;
		}
	}
	void Update() {
		if (m_bFade) {
			float	l_fLerpTime;
			// A duration of zero or less finishes in one frame instead of dividing by zero.
			if (m_fDuration > 0.0f) {
				m_fTime += Time.deltaTime;
				// For example, a duration of 0.5 with 0.1-second frames gives 0.2, 0.4 and so on
				// up to 1.0; Color.Lerp clamps anything above one.
				l_fLerpTime = m_fTime/m_fDuration;
			} else {
				l_fLerpTime = 1.0f;
			}

			m_Color = Color.Lerp(m_FromColor, m_ToColor, l_fLerpTime);
			ColorSet(m_Color);

			if (l_fLerpTime >= 1.0f) {
				m_bFade = false;
				if (!m_bSustain) {
					EnabledSet(false);
				}
			}
		}
	}

	public void FadeIn(Color p_FromColor, float p_fDuration) {
		m_bFade = true;
		m_FromColor		= p_FromColor;
		// A fade in always ends on transparent and never sustains, so the renderers hide when it
		// completes.
		m_ToColor		= Color.clear;
		m_fTime			= 0.0f;
		m_fDuration		= p_fDuration;

		m_bSustain = false;

		EnabledSet(true);
	}

	public void FadeOut(Color p_ToColor, float p_fDuration = 0, bool p_bSustain = true) {
		m_bFade = true;
		// Starts from the last applied color, so a fade out that interrupts a fade in continues
		// from the color reached so far.
		m_FromColor		= m_Color;
		m_ToColor		= p_ToColor;
		m_fTime			= 0.0f;
		m_fDuration		= p_fDuration;

		m_bSustain		= p_bSustain;

		EnabledSet(true);
	}

	public void	DepthSet(int p_nPrio) {
		sprite.depth = p_nPrio;
	}

	public void FadeSkip() {
		if (m_bFade) {
			m_fTime = m_fDuration;
		}
	}

	public void Clear() {
		// While fading, this lets the next Update end the fade and hide the renderers; otherwise
		// it hides them at once.
		if (m_bFade) {
			m_fTime = m_fDuration;
			m_bSustain = false;
		} else {
			EnabledSet(false);
		}
	}

	private void EnabledSet(bool p_bEnable) {
		if (m_Rederer != null) {
			m_Rederer.enabled = p_bEnable;
		}
		if (sprite != null) {
			sprite.enabled = p_bEnable;
		}
	}

	private void ColorSet(Color p_Color) {
		if (m_MCS != null) {
			m_MCS.color = m_Color;
			m_MCS.Apply();
		}

		if (sprite != null) {
			sprite.color = p_Color;
		}
	}

	public UISprite	sprite;
	public UIPanel	root;
}
