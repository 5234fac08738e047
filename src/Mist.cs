/*
 * Drifts a mist texture left over 90 seconds. Each time the shared AnimationEvent signals that the
 * previous animation ended, it replays a randomly chosen mist animation trigger.
 */
using UnityEngine;
using System.Collections;

public class Mist : MonoBehaviour {
	public enum eDepth{
		Light,
		Normal,
		Deep,
	}
	
	private int m_nDepth;

	public Animator animator;
	public AnimationEvent animevent;
	public UITexture sprite;

	private bool m_bPlaying;

	public int nDepth{
		get{return m_nDepth;}
		set{m_nDepth = value;}
	}
	
	public void Init(eDepth p_nDepth){
		float moveX = sprite.localSize.x * AutoScaling.s_fScaling + this.transform.localPosition.x;
		iTween.MoveTo(this.gameObject, iTween.Hash(
			"x", -moveX,
			"time", 90.0f,
			"islocal", true,
			"easetype", iTween.EaseType.linear));

		m_nDepth = (int)p_nDepth;
	}

	void Update () {
		// A coroutine starts every frame, but while one waits m_bPlaying is true and each new one
		// exits at once.
		StartCoroutine( Animation_Exec() );
	}

	IEnumerator Animation_Exec(){
		if(m_bPlaying){
			yield break;
		}

		int nPtn = Random.Range(1, 4);
		
		string trigStr = string.Empty;
		
		// Normal depth uses the Mist_n_ triggers and Light uses Mist_l_; Deep leaves the prefix
		// empty.
		if(m_nDepth == 1){
			trigStr = "Mist_n_";
		}else if(m_nDepth == 0){
			trigStr = "Mist_l_";
		}

		for(int j = 1; j < 4; j ++){
			if(j != nPtn){
				animator.ResetTrigger(string.Format("{0}{1:00}", trigStr, j));
			}else{
				animator.SetTrigger(string.Format("{0}{1:00}", trigStr,nPtn));
			}
		}

		while(!animevent.bAnimEnd){
			m_bPlaying = true;
			yield return 0;
		}
		
		m_bPlaying = false;
		animevent.bAnimEnd = false;

	}
}
