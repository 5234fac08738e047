/*
 * Holds the data of one bar sprite in a map: its type, amounts, display position, margin and
 * lifecycle flags. Create instantiates the bar prefab held by mapManager, picks the sprite and
 * object name from the type, parents and resets the transform, then copies the arguments into the
 * new component. screenPos combines the bar's local position with its grandparent's, and
 * CheckCatch tells plain and colored types from hole types. OnDestroy raises m_bOnDestroy so that
 * screenPos stops reading transforms once Unity tears the object down.
 */
using UnityEngine;

public class BarData : MonoBehaviour
{
    int m_nZoneNum = 0;

    public UISprite     sprite;         //!< 画像

    /// <summary>
    /// Values 0 to 8 are solid bars and 9 to 17 their hole variants. Each hole value is its solid
    /// counterpart plus 9, so bar_u5 is 1 and bar_u5_hole is 10.
    /// </summary>
    public enum eBarType
    {
        bar_n,      //!< 普通の量 ( ) 緑
        bar_u5 = 1, //!< 上に伸びる ( ) 赤
        bar_u10,    //!< 上に伸びる ( ) 赤
        bar_u15,    //!< 上に伸びる ( ) 赤
        bar_u20,    //!< 上に伸びる ( ) 赤
        bar_d5,     //!< 下に伸びる ( ) 青
        bar_d10,    //!< 下に伸びる ( ) 青
        bar_d15,    //!< 下に伸びる ( ) 青
        bar_d20,    //!< 下に伸びる ( ) 青
        bar_n_hole = 9,   //!< 穴あき
        bar_u5_hole = 10,  //!< 穴あき
        bar_u10_hole = 11,//!< 穴あき
        bar_u15_hole = 12,//!< 穴あき
        bar_u20_hole = 13,//!< 穴あき
        bar_d5_hole = 14,  //!< 穴あき
        bar_d10_hole = 15,//!< 穴あき
        bar_d15_hole = 16,//!< 穴あき
        bar_d20_hole = 17,//!< 穴あき
    };

    [SerializeField]
    int m_nBarType = 0;     //!< バーの種類

    [SerializeField]
    int m_nNumber_Zone;     //!< バーの量 Zone
    [SerializeField]
    int m_nNumber_All;      //!< バーの量 合計
    float m_fShowPos_X;     //!< 表示位置

    float m_fFrontBarMargin;//!< 手前のバーとのマージン

    [SerializeField]
    bool m_bShow = false;   //!< 生成済み
    bool m_bInstance = false;//!< 生成済み
    /// <summary>
    /// Raised in Unity's OnDestroy and checked by screenPos.
    /// </summary>
    bool m_bOnDestroy = false;//!< 削除済み

    /// <summary> 生成したゾーン番号(切り替わる可能性のある物のみ有効) </summary>
    public int nZoneNum
    {
        get { return m_nZoneNum; }
        set { m_nZoneNum = value; }
    }

    /// <summary> バーの種類 </summary>
    public int nBarType
    {
        get { return m_nBarType; }
        set { m_nBarType = value; }
    }

    /// <summary> バーの量 ゾーン </summary>
    public int nNumber_Zone
    {
        get { return m_nNumber_Zone; }
        set { m_nNumber_Zone = value; }
    }
    /// <summary> バーの量 合計 </summary>
    public int nNumber_All
    {
        get { return m_nNumber_All; }
        set { m_nNumber_All = value; }
    }
    /// <summary> 表示位置X </summary>
    public float fShowPos_X
    {
        get { return m_fShowPos_X; }
        set { m_fShowPos_X = value; }
    }

    /// <summary> 手前のバーとのマージン </summary>
    public float fFrontBarMargin
    {
        get { return m_fFrontBarMargin; }
        set { m_fFrontBarMargin = value; }
    }

    /// <summary> 生成済み </summary>
    public bool bShow
    {
        get { return m_bShow; }
        set { m_bShow = value; }
    }

    /// <summary> 生成済み </summary>
    public bool bInstance
    {
        get { return m_bInstance; }
        set { m_bInstance = value; }
    }

    /// <summary> 削除済み </summary>
    public bool bOnDestroy
    {
        get { return m_bOnDestroy; }
        set { m_bOnDestroy = value; }
    }

    /// <summary> スプライトサイズ </summary>
    public static Vector2 spriteSize
    {
        get
        {
            // Fixed 40 by 48 size; a new Vector2 is returned on each read.
            return new Vector2(40, 48);
        }
    }

    /// <summary> インスタンス </summary>
    public static BarData instance
    {
        get
        {
            // Builds a throwaway GameObject only to obtain a BarData, then queues that object for
            // destruction. Unity defers Destroy to later in the frame, after which the returned
            // component belongs to a destroyed object.
            GameObject l_BarInstance = new GameObject();
            l_BarInstance.AddComponent<BarData>();
            BarData l_Bar = l_BarInstance.GetComponent<BarData>();
            Destroy(l_BarInstance);
            return l_Bar;
        }
    }

    /// <summary> バーの座標 </summary>
    public Vector3 screenPos
    {
        get
        {
            // After OnDestroy this returns zero instead of reading the transform. Otherwise the
            // sum assumes the bar sits two levels below a positioned ancestor: a grandparent at
            // (100, 0, 0) and a bar at (20, 5, 0) give (120, 5, 0).
            if (m_bOnDestroy)
            {
                return Vector3.zero;
            }
            Vector3 l_pos = transform.parent.parent.localPosition;
            return l_pos + transform.localPosition;
        }
    }

    public static BarData Create(GameObject p_Parent, int p_nZoneNum, int p_nType, int p_nNumber_All, int p_nNumber_Zone, float p_fFrontBarMargin, float p_fShowPos_X, Vector3 p_Pos)
    {
        // The prefab comes from the static mapManager.s_BarPref, and its own BarData supplies the
        // sprite to rename.
        GameObject l_Bar = Instantiate(mapManager.s_BarPref) as GameObject;

        UISprite l_Sprite = l_Bar.GetComponent<BarData>().sprite;

        // タイプ別
        switch ( p_nType )
        {
		    // Each type sets the atlas sprite and the object name. Hole types use the sprite with
		    // a _b suffix and a name with a _hole suffix. A type outside the enum matches no case
		    // and keeps the prefab's sprite and name.
		    case (int)BarData.eBarType.bar_n:        l_Sprite.spriteName = "bar_n";    l_Bar.name = "bar_n"; break;
		    case (int)BarData.eBarType.bar_n_hole:   l_Sprite.spriteName = "bar_n_b";  l_Bar.name = "bar_n_hole"; break;

		    case (int)BarData.eBarType.bar_u5:       l_Sprite.spriteName = "bar_u5";   l_Bar.name = "bar_u5"; break;
		    case (int)BarData.eBarType.bar_u5_hole:  l_Sprite.spriteName = "bar_u5_b"; l_Bar.name = "bar_u5_hole"; break;

		    case (int)BarData.eBarType.bar_d5:       l_Sprite.spriteName = "bar_d5";   l_Bar.name = "bar_d5"; break;
		    case (int)BarData.eBarType.bar_d5_hole:  l_Sprite.spriteName = "bar_d5_b"; l_Bar.name = "bar_d5_hole"; break;

		    case (int)BarData.eBarType.bar_u10:       l_Sprite.spriteName = "bar_u10";    l_Bar.name = "bar_u10"; break;
		    case (int)BarData.eBarType.bar_u10_hole:  l_Sprite.spriteName = "bar_u10_b";  l_Bar.name = "bar_u10_hole"; break;

		    case (int)BarData.eBarType.bar_d10:       l_Sprite.spriteName = "bar_d10";    l_Bar.name = "bar_d10"; break;
		    case (int)BarData.eBarType.bar_d10_hole:  l_Sprite.spriteName = "bar_d10_b";  l_Bar.name = "bar_d10_hole"; break;

		    case (int)BarData.eBarType.bar_u15:       l_Sprite.spriteName = "bar_u15";    l_Bar.name = "bar_u15"; break;
		    case (int)BarData.eBarType.bar_u15_hole:  l_Sprite.spriteName = "bar_u15_b";  l_Bar.name = "bar_u15_hole"; break;

		    case (int)BarData.eBarType.bar_d15:       l_Sprite.spriteName = "bar_d15";    l_Bar.name = "bar_d15"; break;
		    case (int)BarData.eBarType.bar_d15_hole:  l_Sprite.spriteName = "bar_d15_b";  l_Bar.name = "bar_d15_hole"; break;

		    case (int)BarData.eBarType.bar_u20:       l_Sprite.spriteName = "bar_u20";    l_Bar.name = "bar_u20"; break;
		    case (int)BarData.eBarType.bar_u20_hole:  l_Sprite.spriteName = "bar_u20_b";  l_Bar.name = "bar_u20_hole"; break;

		    case (int)BarData.eBarType.bar_d20:       l_Sprite.spriteName = "bar_d20";    l_Bar.name = "bar_d20"; break;
		    case (int)BarData.eBarType.bar_d20_hole:  l_Sprite.spriteName = "bar_d20_b";  l_Bar.name = "bar_d20_hole"; break;
        }

		// Instantiateに成功していたら実行.
		if (l_Bar != null)
		{
            l_Sprite.enabled = true;
			// 親要素のGameObjectが各パレットにアタッチされたスクリプトから渡されているので
		    // 問答無用でとりあえずの親子付けを実行
		    l_Bar.transform.parent = p_Parent.transform;
		
		    // 色々と初期化
		    l_Bar.transform.localPosition = p_Pos;
            // Scale is reset to one after parenting, since assigning transform.parent keeps world
            // scale and can leave a non-unit local scale.
            l_Bar.transform.localScale = Vector3.one;
		
		    // このままだと影が見切れているので
		    // とりあえず倍率を少し変更
		    CSTransform.SetScale_X(l_Bar.transform.GetChild(0), 1.015f);

            // 中身取得
            BarData l_cs = l_Bar.GetComponent<BarData>();

            // The fields are written directly, bypassing the properties, and m_bInstance marks the
            // bar as built by Create.
            l_cs.gameObject.SetActive( true );
            l_cs.m_nZoneNum = p_nZoneNum;
            l_cs.m_bInstance = true;
            l_cs.m_fFrontBarMargin = p_fFrontBarMargin;
            l_cs.m_nBarType = p_nType;
            l_cs.m_nNumber_All = p_nNumber_All;
            l_cs.m_nNumber_Zone = p_nNumber_Zone;
            l_cs.m_fShowPos_X = p_fShowPos_X;
        }

        return l_Bar.GetComponent<BarData>();
    }

    /// <summary>
    /// Public wrapper that destroys the whole bar object; Unity then calls OnDestroy below.
    /// </summary>
    public void Destroy()
    {
        Destroy(gameObject);
    }
	
    void OnDestroy()
    {
        // Flag read by screenPos and exposed as bOnDestroy.
        m_bOnDestroy = true;
    }

    /// <summary> 取ってもいいバーかどうか </summary>
    public bool CheckCatch()
    {
        // 普通 + 赤 + 青  : 取得可能
        if (false
            || m_nBarType == 0
            || m_nBarType == 1
            || m_nBarType == 5
            || m_nBarType == 2
            || m_nBarType == 6
            || m_nBarType == 3
            || m_nBarType == 7
            || m_nBarType == 4
            || m_nBarType == 8
            )
        {
            // Types 0 through 8, the solid bars, can be taken; hole types 9 to 17 and any other
            // value fall through to false. For example, type 6 returns true and type 15 returns
            // false.
            return true;
        }
        // 穴あき
        return false;
    }

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
