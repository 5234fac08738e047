/*
 * A walker standing on a bar. Create loads the prefab, draws a movement pattern at random from the
 * given list to set its time value, then parents and flips it. Update only advances the walk or
 * idle sprite frames. Rotate_Update, the screen checks and Damage_Exec are not driven by Update
 * and must be called from outside, as must the bMove, bAnim and bStop settings that steer the
 * animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Man : MonoBehaviour {
	public static string s_Tag = "man";

	public enum eMovePtn{
		Normal = 0,
		Stop,
		Spd_Fast,
		Spd_Slow,
		Spd_Fastest,
	}

	[SerializeField]
	private int m_nZoneNum;
	[SerializeField]
	private int m_nMoveBarCount;
	[SerializeField]
	private int m_nShowBarNum;
	[SerializeField]
	private int m_nMovePtn;
	
	[SerializeField]
	private BarData m_ExistBar;

	[SerializeField]
	private bool m_bMove;
	[SerializeField]
	private bool m_bDead;
	[SerializeField]
	private bool m_bShow;
	private bool m_bSePlay;

	private float m_fAddTo_Y;

	/// <summary>
	/// Set by OnDestroy so that a running Damage_Exec coroutine and Rotate_Update stop touching a
	/// destroyed object.
	/// </summary>
	private bool m_bOnDestroy;
	[SerializeField]
	private bool m_bStop;
	private bool m_bAnim;
	private float m_fOneBarPerTime;

	public UISprite sprite;

	#region Accessor
	public int nZoneNum{
		get{return m_nZoneNum;}
		set{m_nZoneNum = value;}
	}

	public int nMoveBarCount{
		get{return m_nMoveBarCount;}
		set{m_nMoveBarCount = value;}
	}

	public int nShowBarNum{
		get{return m_nShowBarNum;}
		set{m_nShowBarNum = value;}
	}

	public int nMovePtn{
		get{return m_nMovePtn;}
		set{m_nMovePtn = value;}
	}
	
	public BarData existBar{
		get{return m_ExistBar;}
		set{m_ExistBar = value;}
	}

	public bool bMove{
		get{return m_bMove;}
		set{m_bMove = value;}
	}

	public bool bDead{
		get{return m_bDead;}
		set{m_bDead = value;}
	}

	public bool bShow{
		get{return m_bShow;}
		set{m_bShow = value;}
	}

	public bool bSePlay{
		get{return m_bSePlay;}
		set{m_bSePlay = value;}
	}
	
	public float fAddTo_Y{
		get{return m_fAddTo_Y;}
		set{m_fAddTo_Y = value;}
	}

	public Vector2 spriteSize{
		get{
			return new Vector2(70, 140);
		}
	}

	public bool bOnDestroy{
		get{return m_bOnDestroy;}
		set{m_bOnDestroy = value;}
	}

	public bool bStop{
		get{return m_bStop;}
		set{m_bStop = value;}
	}

	public bool bAnim{
		get{return m_bAnim;}
		set{m_bAnim = value;}
	}

	public float fOneBarPerTime{
		get{return m_fOneBarPerTime;}
		set{m_fOneBarPerTime = value;}
	}

	public Vector3 screenPos{
		get{
			Vector3 parentPos = transform.parent.localPosition;
			Vector3 relativePos = transform.localPosition;

			return parentPos + relativePos;
		}
	}
	#endregion Accessor

	public static Man Create(int p_nZoneNum, BarData p_Bar, GameObject p_Parent, Vector3 p_Pos, int p_nExistIndex, List<int> p_nManMovePtnList){
		GameObject gm = ResourceManager.PrefabLoadAndInstantiate( defSystem.c_PrefabPath + "Man" , ResourceManager.eGroup.EXTERNAL);
		Man man = gm.GetComponent<Man>();

		man.nZoneNum = p_nZoneNum;
		man.existBar = p_Bar;
		
		// Random.Range with int bounds excludes the maximum, so a list of three patterns picks
		// index 0, 1 or 2; an empty list throws on the index.
		int nIdx = Random.Range(0, p_nManMovePtnList.Count);
		man.nMovePtn = p_nManMovePtnList[nIdx];

		// 歩く速さを決定
		float defTime = 1.4f;
		// Time per pattern from the 1.4 base: Normal and Stop 1.4, Spd_Fast 0.7, Spd_Slow 2.8,
		// Spd_Fastest about 0.467; any other value leaves it at 0.
		switch(man.nMovePtn){
		case (int)eMovePtn.Normal:
			man.fOneBarPerTime = defTime;
			break;
		case (int)eMovePtn.Stop:
			man.fOneBarPerTime = defTime;
			break;
		case (int)eMovePtn.Spd_Fast:
			man.fOneBarPerTime = defTime * 0.5f;
			break;
		case (int)eMovePtn.Spd_Slow:
			man.fOneBarPerTime = defTime * 2.0f;
			break;
		case (int)eMovePtn.Spd_Fastest:
			man.fOneBarPerTime = defTime / 3.0f;
			break;
		}

		man.nShowBarNum = p_nExistIndex;

		man.bMove = false;
		man.bDead = false;
		man.bShow = false;
		man.bSePlay = false;

		gm.transform.parent = p_Parent.transform;

		gm.transform.localPosition = p_Pos;

		gm.transform.localScale = Vector3.one;
		
		// Turns the object 180 degrees about Y, which mirrors the sprite horizontally.
		CSTransform.SetEuler_Y(gm.transform, 180.0f);

		return man;
	}

	public bool CheckInScreen(){
		float halfWindowWidth = def.c_fFactWidth * 0.5f;
		// Uses the sprite's current size, while CheckDestroy uses the fixed 70-unit width from
		// spriteSize.
		float halfSpriteWidth = this.sprite.localSize.x * 0.5f;
		float start_x = (halfWindowWidth) + halfSpriteWidth;

		Vector3 pos = this.screenPos;

		if(start_x < pos.x){return false;}
		if(pos.x < -start_x){return false;}
		
		return true;
	}
	
	public bool CheckDestroy(){
		float halfWindowWidth = def.c_fFactWidth * 0.5f;
		float halfSpriteWidth = this.spriteSize.x * 0.5f;
		float start_x = (halfWindowWidth) + halfSpriteWidth;

		if(m_bShow){
			if(this.screenPos.x <= (-start_x)){
				return true;
			}
		}

		return false;
	}

	public IEnumerator Damage_Exec(mapManager p_MapMan){
		m_bStop = true;
		m_bMove = false;
		m_bAnim = false;

		SoundHelper.instance.SePlay(SoundHelper.eNo.se_fall);
		// Removing any iTween component, here and on each frame below, keeps a running tween from
		// moving the walker while it falls.
		if(gameObject.GetComponent<iTween>()){Destroy(gameObject.GetComponent<iTween>());}

		float a_fTime = 0.0f;

		bool a_bEnd = false;
		while(!a_bEnd){
			if(m_bOnDestroy){
				yield break;
			}
			if(gameObject.GetComponent<iTween>()){Destroy(gameObject.GetComponent<iTween>());}
			a_fTime += Time.deltaTime;
			// Drops 8 units per frame, so the fall distance depends on frame rate; the loop ends
			// once about 2 seconds of frames have passed.
			CSTransform.AddPos_Y(transform, -8.0f, true);
			yield return 0;

			if(a_fTime >= 2.0f){
				a_bEnd = true;
			}
		}

		m_bDead = true;
		if(this.gameObject != null){
			Destroy(this.gameObject);	
		}
	}

	void OnDestroy(){
		m_bOnDestroy = true;
	}

	float m_fTime;
	int m_nSpNum;
	public void Animation_Exec(){
		if(!m_bAnim){
			return;
		}
		
		bool bAnimate = false;
		float translatePeriod = 0.0f;
		List<int> spriteNoList = new List<int>();
		// The idle animation plays only for the Stop pattern while not moving: frames walker6 and
		// walker7, one second each.
		if(!m_bMove && m_nMovePtn == (int)eMovePtn.Stop){
			translatePeriod = 1.0f;
			for(int i = 6; i <= 7; i ++){
				spriteNoList.Add(i);
			}
			bAnimate = true;
		}else if(!m_bDead && m_bMove){
			// The walk uses 0.14 seconds per frame, scaled per pattern: Spd_Fast 0.112, Spd_Slow
			// 0.168, Spd_Fastest 0.07.
			translatePeriod = 0.14f;
			if(m_nMovePtn == (int)eMovePtn.Spd_Fast){
				translatePeriod *= 0.8f;
			}else if(m_nMovePtn == (int)eMovePtn.Spd_Slow){
				translatePeriod *= 1.2f;
			}else if(m_nMovePtn == (int)eMovePtn.Spd_Fastest){
				translatePeriod *= 0.5f;
			}

			for(int i = 1; i <= 5; i ++){
				spriteNoList.Add(i);
			}
			bAnimate = true;
		}

		if(!bAnimate){return;}
		
		m_fTime += Time.deltaTime;
		if(m_fTime >= translatePeriod){
			m_nSpNum ++;
			// m_nSpNum is shared by both frame lists, so the modulo keeps it in range after a
			// switch: index 4 in the walk list becomes 5 % 2 = 1, which is walker7. At most one
			// frame change happens per Update, however long the frame was.
			m_nSpNum %= spriteNoList.Count;
			m_fTime = 0.0f;
			sprite.spriteName = string.Format("walker{0}", spriteNoList[m_nSpNum]);
		}
	}

	public void Rotate_Update(){
		if(m_ExistBar == null){return;}
		if(m_bOnDestroy){return;}

		// A bar of type bar_uN sets a Z angle of -N and bar_dN sets +N; other bar types leave the
		// rotation unchanged.
		switch((BarData.eBarType)m_ExistBar.nBarType){
			case BarData.eBarType.bar_u5:
				CSTransform.SetEuler_Z(transform, -5.0f);
				break;
			case BarData.eBarType.bar_u10:
				CSTransform.SetEuler_Z(transform, -10.0f);
				break;
			case BarData.eBarType.bar_u15:
				CSTransform.SetEuler_Z(transform, -15.0f);
				break;
			case BarData.eBarType.bar_u20:
				CSTransform.SetEuler_Z(transform, -20.0f);
				break;
			case BarData.eBarType.bar_d5:
				CSTransform.SetEuler_Z(transform, 5.0f);
				break;
			case BarData.eBarType.bar_d10:
				CSTransform.SetEuler_Z(transform, 10.0f);
				break;
			case BarData.eBarType.bar_d15:
				CSTransform.SetEuler_Z(transform, 15.0f);
				break;
			case BarData.eBarType.bar_d20:
				CSTransform.SetEuler_Z(transform, 20.0f);
				break;
		}
	}

	void Start () {
	}
	
	void Update () {
		Animation_Exec();
	}
}
