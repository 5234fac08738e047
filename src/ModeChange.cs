/*
 * Every frame, switches a UI sprite and three lists of scene objects to match the current game
 * mode. The sprite's active state and name come from the mode's flag and name field. The current
 * mode's objects are activated, and objects listed only for other modes are deactivated.
 */
using UnityEngine;
using System.Collections.Generic;

public class ModeChange : MonoBehaviour {
	public UISprite sprite;
	public bool m_bSprite_EJ;
	public bool m_bSprite_BP;
	public bool m_bSprite_Ranking;

	[SerializeField]
	public string spriteName_EJ;
	[SerializeField]
	public string spriteName_BP;
	[SerializeField]
	public string spriteName_Ranking;
	
	public List<GameObject> m_Active_EJ_List;
	public List<GameObject> m_Active_BP_List;
	public List<GameObject> m_Active_Ranking_List;

	void Start () {
	}
	
	void Update () {
		// If no mode flag is set, nothing changes.
		if(def.isEndlessJourney){
			if(sprite != null){
				sprite.gameObject.SetActive(m_bSprite_EJ);
				// An empty name leaves the sprite's current name in place.
				if(!string.IsNullOrEmpty(spriteName_EJ)){
					sprite.spriteName = spriteName_EJ;
				}
			}

			//エンドレスジャーニーに必要なオブジェクトをアクティブに
			if(m_Active_EJ_List.Count != 0){
				// Activation comes first, and the deactivation loops skip anything in the current
				// mode's list, so an object shared by two modes stays active. For example, an
				// object in both the EJ and BP lists stays on in either of those modes.
				foreach(GameObject _go in m_Active_EJ_List){
					_go.SetActive(true);
				}
			}

			//バーディーピックでのみ使用するオブジェクトを非アクティブに
			if(m_Active_BP_List.Count != 0){
				foreach(GameObject _go in m_Active_BP_List){
					if(m_Active_EJ_List.Contains(_go)){continue;}
					_go.SetActive(false);
				}
			}

			//ランキングモードでのみ使用するオブジェクトを非アクティブに
			if(m_Active_Ranking_List.Count != 0){
				foreach(GameObject _go in m_Active_Ranking_List){
					if(m_Active_EJ_List.Contains(_go)){continue;}
					_go.SetActive(false);
				}
			}
		}else if(def.isBurarinpic){
			if(sprite != null){
				sprite.gameObject.SetActive(m_bSprite_BP);
				if(!string.IsNullOrEmpty(spriteName_BP)){
					sprite.spriteName = spriteName_BP;
				}
			}
			
			//バーディーピックに必要なオブジェクトをアクティブに
			if(m_Active_BP_List.Count != 0){
				foreach(GameObject _go in m_Active_BP_List){
					// This is reapplied every frame, so an object turned off elsewhere comes back
					// on by the next Update while this mode holds.
					_go.SetActive(true);
				}
			}

			//エンドレスジャーニーでのみ使用するオブジェクトを非アクティブに
			if(m_Active_EJ_List.Count != 0){
				foreach(GameObject _go in m_Active_EJ_List){
					if(m_Active_BP_List.Contains(_go)){continue;}
					_go.SetActive(false);
				}
			}
			//ランキングモードでのみ使用するオブジェクトを非アクティブに
			if(m_Active_Ranking_List.Count != 0){
				foreach(GameObject _go in m_Active_Ranking_List){
					if(m_Active_BP_List.Contains(_go)){continue;}
					_go.SetActive(false);
				}
			}
		}else if(def.isRanking){
			if(sprite != null){
				sprite.gameObject.SetActive(m_bSprite_Ranking);
				if(!string.IsNullOrEmpty(spriteName_Ranking)){
					sprite.spriteName = spriteName_Ranking;
				}
			}

			//ランキングモードに必要なオブジェクトをアクティブに
			if(m_Active_Ranking_List.Count != 0){
				foreach(GameObject _go in m_Active_Ranking_List){
					_go.SetActive(true);
				}
			}
			
			//エンドレスジャーニーでのみ使用するオブジェクトを非アクティブに
			if(m_Active_EJ_List.Count != 0){
				foreach(GameObject _go in m_Active_EJ_List){
					if(m_Active_Ranking_List.Contains(_go)){continue;}
					_go.SetActive(false);
				}
			}
			//バーディーピックでのみ使用するオブジェクトを非アクティブに
			if(m_Active_BP_List.Count != 0){
				foreach(GameObject _go in m_Active_BP_List){
					if(m_Active_Ranking_List.Contains(_go)){continue;}
					_go.SetActive(false);
				}
			}
		}
	}
}
