/*
 * Spawns a collectible on a bar and tracks it. Create loads the prefab, parents it and lifts it
 * onto the bar. It takes the sprite and name from the zone number, or uses a fixed bottle item in
 * the isBurarinpic mode, and starts every flag false. CheckInScreen and CheckDestroy test the
 * horizontal position against the screen width padded by half the 96-unit sprite.
 */
using UnityEngine;

public class Item : MonoBehaviour {
	public static string s_Tag = "item";
	/// <summary>
	/// Static initializer: the mode is read once, when the class is first initialized, so a later
	/// mode change does not alter this value.
	/// </summary>
	public static int RECOVERY = def.isBurarinpic? 20:15;
	
	[SerializeField]
	private string m_ItemName;
	private int m_nZoneNum;

	[SerializeField]
	private BarData m_ExistBar;

	/// <summary>
	/// Indexed as [language][zone]; each row holds twelve names, one per zone.
	/// </summary>
	public static string[][] s_ItemName = new string[][]{
		new string[]{"中トロ","パイナップル","トウモロコシ","アラビカ豆","ミラクルフルーツ","オリーブ","サンドイッチ","ジェラート","キャビア","スイカ","バター茶","小籠包"},
		new string[]{"Medium fatty tuna","Pineapple","Corn","Coffee beans","Miracle fruit","Olives","Sandwiches","Gelato","Caviar","Watermelon","Butter tea","Xiaolongbao"}
	};


	private int m_nScore;
	[SerializeField]
	private bool m_bShow;
	private bool m_bMissGet;
	private bool m_bGet;

	[SerializeField]
	public UISprite sprite;

	public string itemName{
		get{return m_ItemName;}
		set{m_ItemName = value;}
	}

	public int nZoneNum{
		get{return m_nZoneNum;}
		set{m_nZoneNum = value;}
	}

	public BarData existBar{
		get{return m_ExistBar;}
		set{m_ExistBar = value;}
	}

	public int nScore{
		get{return m_nScore;}
		set{m_nScore = value;}
	}

	public Vector2 spriteSize{
		get{
			return new Vector2(96, 96);
		}
	}

	public bool bShow{
		get{return m_bShow;}
		set{m_bShow = value;}
	}

	public bool bMissGet{
		get{return m_bMissGet;}
		set{m_bMissGet = value;}
	}

	public bool bGet{
		get{return m_bGet;}
		set{m_bGet = value;}
	}

	[SerializeField]
	public Vector3 screenPos{
		get{
			// Adds only the parent's local position, so the result is in the coordinate space of
			// the parent's parent.
			Vector3 parentPos = transform.parent.localPosition;
			Vector3 relativePos = transform.localPosition;

			return parentPos + relativePos;
		}
	}

	public static Item Create(BarData p_Bar, GameObject p_Parent, Vector3 p_Pos, int p_nZoneNum, int p_nExistIndex){
		string path = defSystem.c_PrefabPath + "Item00";
		GameObject gm =	ResourceManager.PrefabLoadAndInstantiate( path, ResourceManager.eGroup.EXTERNAL );
		Item item = gm.GetComponent<Item>();
		
		if(def.isEndlessJourney || def.isRanking){
			gm.name = string.Format("Item_{0:00}", p_nZoneNum);
		}else if(def.isBurarinpic){
			gm.name = string.Format("Item_b");
		}
				
		gm.transform.parent = p_Parent.transform;
		
		// Sets the item's bottom on the bar's top, then sinks it 30 units: half the item (48) plus
		// half the bar height, minus 30.
		p_Pos.y += item.spriteSize.y / 2 + BarData.spriteSize.y / 2 - 30;
		
		gm.transform.localPosition = new Vector3();
		gm.transform.localPosition = p_Pos;
		
		gm.transform.localScale = Vector3.one;
		
		if(def.isEndlessJourney || def.isRanking){
			// Sprite numbers count from 1, so zone 0 uses item_01.
			item.sprite.spriteName = string.Format("item_{0:00}", p_nZoneNum + 1);
			item.itemName = s_ItemName[(int)def.c_Language][p_nZoneNum];
		}else if(def.isBurarinpic){
			item.sprite.spriteName = "item_b";
			if(def.isJapanese){
				item.itemName = "給水ボトル";
			}else if(def.isEnglish){
				item.itemName = "Energy drink";
			}
		}
		
		item.nZoneNum = p_nZoneNum;
		
		item.bShow = false;
		item.bMissGet = false;
		item.bGet = false;
		
		item.existBar = p_Bar;
		
		return item;
	}
	
	public bool CheckInScreen(){
		float halfWindowWidth = def.c_fFactWidth * 0.5f;
		float halfSpriteWidth = this.spriteSize.x * 0.5f;
		// The visible band is ±(half the screen width + 48); for a screen width of 1000 the item
		// counts as on screen between x = -548 and 548.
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
}
