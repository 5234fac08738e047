/*
 * Every frame, draws the player's power as a gauge fill, turns it red at low power and plays
 * warning sounds. A coroutine blinks the gauge base.
 */
using UnityEngine;
using System.Collections;

public class LifeGage : MonoBehaviour {
	public UISprite life;
	public UISprite barbase;
	
	public Player player;
	
	private bool m_bWarning1;
	private bool m_bWarning2;

	void Start () {
	}
	
	void Update () {
		PowerDraw();
	}
	
	public void PowerDraw(){
		if(player == null){
			return;
		}
		
		int power = player.nPower;

		// Power runs on a 0 to 100 scale, so 35 gives a fill of 0.35.
		float percent = power * 0.01f;

		life.fillAmount = percent;
		if(power <= 35){
			// The first warning plays only when power equals exactly 35. Rising above 35 clears
			// both flags, so each warning can sound again.
			if(power == 35){
				if(!m_bWarning1){
					m_bWarning1 = true;
					SoundHelper.instance.SePlay(SoundHelper.eNo.jgl_warning);
				}
			}else if(power <= 15){
				if(!m_bWarning2){
					m_bWarning2 = true;
					SoundHelper.instance.SePlay(SoundHelper.eNo.jgl_warning,true);
				}
			}
			life.color = Color.red;
		}else{
			m_bWarning1 = false;
			m_bWarning2 = false;
			life.color = Color.white;
		}
	}
	
	public IEnumerator PowerZero_Anim(){
		int count = 0;
		float timer = 0.0f;
		while(count <= 15){
			timer += Time.deltaTime;
			if(timer >= 0.3f){
				bool bShow = barbase.gameObject.activeSelf;
				bShow ^= true;
				barbase.gameObject.SetActive(bShow);
				timer = 0.0f;
				count ++;
			}
			
			yield return 0;
		}

		yield break;
	}
}
