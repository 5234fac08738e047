using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One zone of the map: its counts from Texts/mapData, its bars, the holes punched in them, the
/// in-zone bar indices where walkers, items and enemies appear, the ones already made, and its
/// background. new zoneData() is the empty placeholder of a zone not loaded yet.
/// </summary>
public class zoneData
{
	// メンバ変数
	private int m_nZoneNum;				// ゾーン番号
	private int m_nEnemyNum;			// 敵キャラ出現数
	private int m_nBarNum;				// 足場数
	private int m_nManNum;				// 一輪車出現数
	private int m_nHoleNum;				// 一輪車穴あけ数
	private int m_nItemNum;				// アイテム出現数
	private float m_fScrollSpeed;		// スクロールスピード
	private bool m_bConnectedHole;		// 一輪車穴あけ連続可能か
	private int m_nCreateCount;			// 生成した足場の数

	private List<BarData> m_BarList			= new List<BarData>();	// 足場
	private List<int> m_nManList			= new List<int>();		// 一輪車が出る足場番号
	private List<int> m_nItemList			= new List<int>();		// アイテムが出る足場番号
	private List<int> m_nEnemyList			= new List<int>();		// 敵キャラが出る足場番号
	private List<int> m_nManMovePtnList		= new List<int>();		// 一輪車移動ルール
	private List<int> m_nEnemyShow_PerList	= new List<int>();		// 敵キャラ出現率
	private List<Man> m_ManList				= new List<Man>();		// 出ている一輪車
	private List<Item> m_ItemList			= new List<Item>();		// 出ているアイテム
	private List<Enemy> m_EnemyList			= new List<Enemy>();	// 出ている敵キャラ
	private Bg m_BgData;				// 背景

	#region プロパティ
	public int nZoneNum { get { return m_nZoneNum; } }
	public int nEnemyNum { get { return m_nEnemyNum; } }
	public int nBarNum { get { return m_nBarNum; } }
	public int nManNum { get { return m_nManNum; } }
	public int nHoleNum { get { return m_nHoleNum; } }
	public int nItemNum { get { return m_nItemNum; } }
	public float fScrollSpeed { get { return m_fScrollSpeed; } }
	public bool bConnectedHole { get { return m_bConnectedHole; } }
	public int nCreateCount { get { return m_nCreateCount; } set { m_nCreateCount = value; } }

	public List<BarData> barList { get { return m_BarList; } }
	public List<int> nManList { get { return m_nManList; } }
	public List<int> nItemList { get { return m_nItemList; } }
	public List<int> nEnemyList { get { return m_nEnemyList; } }
	public List<int> nManMovePtnList { get { return m_nManMovePtnList; } }
	public List<int> nEnemyShow_PerList { get { return m_nEnemyShow_PerList; } }
	public List<Man> manList { get { return m_ManList; } }
	public List<Item> itemList { get { return m_ItemList; } }
	public List<Enemy> enemyList { get { return m_EnemyList; } }
	public Bg BgData { get { return m_BgData; } }
	#endregion //-- プロパティ

	/// <summary>
	/// 生成: punches p_nHoleNum holes, draws the spawn bars and starts the zone's background on
	/// p_GameRoot. Returns this zone, filled.
	/// </summary>
	public zoneData Create(int p_nZoneNum, int p_nEnemyNum, int p_nBarNum, int p_nManNum, int p_nHoleNum, int p_nItemNum, int p_nScrollSpeed, bool p_bConnectedHole, List<int> p_nManMovePtnList, List<int> p_nEnemyShow_PerList, List<BarData> p_BarList, GameObject p_GameRoot)
	{
		m_nZoneNum			= p_nZoneNum;
		m_nEnemyNum			= p_nEnemyNum;
		m_nBarNum			= p_nBarNum;
		m_nManNum			= p_nManNum;
		m_nHoleNum			= p_nHoleNum;
		m_nItemNum			= p_nItemNum;
		m_fScrollSpeed		= p_nScrollSpeed;
		m_bConnectedHole	= p_bConnectedHole;
		m_nManMovePtnList	= p_nManMovePtnList;
		m_nEnemyShow_PerList = p_nEnemyShow_PerList;
		m_BarList			= p_BarList;

		// 穴あけ: the hole type of each bar is its plain type + 9 (BarData.eBarType)
		foreach (int a_nIndex in BarIndex_RandomGet(m_nHoleNum, m_bConnectedHole))
		{
			m_BarList[a_nIndex].nBarType += 9;
		}

		// 出現する足場の番号 (mapManager.CheckCreate* で nCreateCount と照合)
		m_nManList		= BarIndex_RandomGet(m_nManNum, true);
		m_nItemList		= BarIndex_RandomGet(m_nItemNum, true);
		m_nEnemyList	= BarIndex_RandomGet(m_nEnemyNum, true);

		// 背景
		m_BgData = Bg.Create(p_GameRoot);
		m_BgData.stageNo = m_nZoneNum;

		return this;
	}

	/// <summary>
	/// Up to p_nNum different in-zone bar indices drawn at random among the bars that can be
	/// caught, leaving out the zone's first def.c_nStartBarNum bars (where the player starts and
	/// continues) and its last bar (the checkpoint). Unless p_bConnected, no two are side by side.
	/// </summary>
	List<int> BarIndex_RandomGet(int p_nNum, bool p_bConnected)
	{
		List<int> a_List = new List<int>();		// 候補
		for (int i = def.c_nStartBarNum; i < m_nBarNum - 1; i++)
		{
			if (m_BarList[i].CheckCatch()) { a_List.Add(i); }
		}

		List<int> a_Result = new List<int>();
		while (a_Result.Count < p_nNum && a_List.Count > 0)
		{
			int a_nIndex = a_List[Random.Range(0, a_List.Count)];
			a_Result.Add(a_nIndex);
			a_List.Remove(a_nIndex);
			if (!p_bConnected)
			{
				// 隣は候補から外す
				a_List.Remove(a_nIndex - 1);
				a_List.Remove(a_nIndex + 1);
			}
		}
		return a_Result;
	}
}
