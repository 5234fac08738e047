/*
 * Counts Timer down each frame and destroys its GameObject once the timer reaches zero or below.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	private float m_fRemainTime;

	public float Timer
	{
		get { return m_fRemainTime; }
		set { m_fRemainTime = value;}
	}

	void Update () {
		m_fRemainTime -= Time.deltaTime;
		if( m_fRemainTime <= 0.0f ){
			Destroy (gameObject);
		}
	}
}
