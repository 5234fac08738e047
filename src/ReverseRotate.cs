using UnityEngine;

public class ReverseRotate : MonoBehaviour {

	[SerializeField]
	public	bool			m_bReverse;
	public	bool			m_bReverseOn = false;
	// 今ミラーしているか
	private	bool			m_bRotated = false;

	void FixedUpdate()
	{
		// Burarinpic mode latches the flip on, and only endless-journey mode clears it.
		if( m_bReverse && def.isBurarinpic ){
			m_bReverseOn = true;
		}else if(m_bReverse && def.isEndlessJourney ){
			m_bReverseOn = false;
		}
		// The angle is mirrored once when the flip turns on, and back once when it turns off.
		if( m_bReverseOn != m_bRotated ){
			m_bRotated = m_bReverseOn;
			CSTransform.SetEuler_Z(transform,transform.eulerAngles.z * -1f);
		}
	}
}
