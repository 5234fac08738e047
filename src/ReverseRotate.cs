using UnityEngine;

public class ReverseRotate : MonoBehaviour {

	[SerializeField]
	public	bool			m_bReverse;
	public	bool			m_bReverseOn = false;

	void FixedUpdate()
	{
		// Burarinpic mode latches the flip on, and only endless-journey mode clears it.
		if( m_bReverse && def.isBurarinpic ){
			m_bReverseOn = true;
		}else if(m_bReverse && def.isEndlessJourney ){
			m_bReverseOn = false;
		}
		if( m_bReverseOn ){
			CSTransform.SetEuler_Z(transform,transform.eulerAngles.z * -1f);
		}
	}
}
