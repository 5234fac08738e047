/*
 * Pages a help window through six sprite images, named window_help1 to window_help6. The opening
 * page depends on the game mode. Button presses carrying a GeneralData value step the page forward
 * or back, wrapping at either end.
 */
using UnityEngine;

public class Help : MonoBehaviour {
	public enum eButton{
		Next_R,
		Next_L
	}
	public int m_nPageNo;
	public int m_nPageMax;

	public GameObject btn_next_r;
	public GameObject btn_next_l;
	public UISprite wnd_help;

	/// <summary>
	/// Race mode opens on the fourth page and ranking mode on the sixth.
	/// </summary>
	void Start () {
		if(def.isEndlessJourney){
			// Endless journey mode only resets the index and keeps whatever sprite the window
			// already shows.
			m_nPageNo = 0;
		}else if(def.isBurarinpic){
			m_nPageNo = 3;
			int number = m_nPageNo + 1;
			wnd_help.spriteName = string.Format("window_help{0}", number);
		}else if(def.isRanking){
			m_nPageNo = 5;
			wnd_help.spriteName = string.Format("window_help{0}", 6);
		}
		
		m_nPageMax = 6;
	}

	public void NextButtonDidPush(int p_nButtonNo){
		switch(p_nButtonNo){
		case (int)eButton.Next_R:
			m_nPageNo ++;
			// Wraps past the last page: index 5 plus one gives 6 % 6 = 0.
			m_nPageNo %= m_nPageMax;
			break;
		case (int)eButton.Next_L:
			m_nPageNo --;
			if(m_nPageNo < 0){
				m_nPageNo = m_nPageMax - 1;
			}
			m_nPageNo %= m_nPageMax;
			break;
		default:
			break;
		}

		// Sprite names count from 1, so index 0 shows window_help1.
		int number = m_nPageNo + 1;
		wnd_help.spriteName = string.Format("window_help{0}", number);
	}

	public void onButtonDidPush(GameObject p_Sender){
		GeneralData data = p_Sender.GetComponent<GeneralData>();
		
		// A sender without GeneralData keeps -1, which matches no button and does nothing.
		int nType = -1;
		if(data != null){
			nType = data.intValue;
		}
		
		switch(nType){
		case (int)eButton.Next_R:
			SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
			NextButtonDidPush(nType);
			break;
		case (int)eButton.Next_L:
			SoundHelper.instance.SePlay(SoundHelper.eNo.se_ok);
			NextButtonDidPush(nType);
			break;
		default:
			break;
		}
	}
}
