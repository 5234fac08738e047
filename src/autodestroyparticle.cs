/*
 * Destroys a particle effect once its longest particle system has had time to finish. onFinish is
 * called once, at eventCallTime seconds or on destruction, whichever comes first.
 */
using UnityEngine;

public class AutoDestroyParticle : MonoBehaviour {
	public float eventCallTime;

	private float m_fRemainTime;
	private float m_fPastTime;
	public System.Action onFinish = null;

	// Use this for initialization
	void Start () {
		m_fPastTime = 0.0f;
		ParticleSystem psys = GetComponent<ParticleSystem>();
		if( psys != null ){
			// Uses the emission duration plus one particle lifetime; for example, 2 + 1.5 gives
			// 3.5 seconds.
			m_fRemainTime = psys.duration + psys.startLifetime;
		}else{
			ParticleSystem[] childs = GetComponentsInChildren<ParticleSystem>();
			if( childs == null || childs.Length == 0 ){
				// With no particle system at all, the object is destroyed at once and onFinish is
				// never called.
				Destroy (gameObject);
				return;
			}
			foreach( ParticleSystem pssys in childs ){
				float timer = pssys.duration + pssys.startLifetime;
				// The longest child sets the lifetime.
				if( timer > m_fRemainTime ){
					m_fRemainTime = timer;
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
		m_fRemainTime -= Time.deltaTime;
		m_fPastTime += Time.deltaTime;

		// イベント処理
		if( onFinish != null && m_fPastTime >= eventCallTime ){
			onFinish();
			// Cleared after the call, so the callback runs only once.
			onFinish = null;
		}

		if( m_fRemainTime <= 0.0f )
		{
			if( onFinish != null ){
				onFinish();
				onFinish = null;
			}
			Destroy (gameObject);
		}
	}
}
