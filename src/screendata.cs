/*
 * Builds and fills a ranking table on screen. Create is a coroutine: it spawns m_nShowMax
 * RankingData rows under this object and stacks them vertically. Once they exist, it fills them
 * from rows saved under keyData, or with blank rows when nothing was saved. It shows the rows and
 * sets bCreate last. DataAdd later writes server results into those rows by index, saves each row
 * under the same key, and marks the key as saved so the next Create loads them. DataAdd relies on
 * the rows Create added to m_DataList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenData : MonoBehaviour
{
	//=========================================================================
	// variables / properties
	//=========================================================================
	//------------------- serialize -------------------
	//ランキングタイプ
	[SerializeField] private Ranking.eType m_Type;
	//モード
	[SerializeField] private def.eGameMode m_Mode;
	//ページ番号
	[SerializeField] private int m_nPageNo;
	//表示するデータ数
	[SerializeField] private int m_nShowMax;
	//データを取得するURL
	[SerializeField] private string m_URL;
	//セーブなどをする際のキー
	[SerializeField] private string m_KeyData;
	//------------------- public -------------------
	//データリスト
	public List<RankingData> m_DataList;
	//------------------- private -------------------
	private Vector2 base_pos = new Vector2(0.0f, 100.0f);
	/// <summary>
	/// Vertical step between rows; negative, so each row sits below the previous one.
	/// </summary>
	private float m_fSaparate_Y = -40.0f;
	//セーブしたかどうか
	[SerializeField] private bool m_bCreate;
	/// <summary>
	/// Serialized default; Create replaces it when the "_save" pref holds "1" or "0".
	/// </summary>
	[SerializeField] private bool m_bSaveData;

	//=========================================================================
	// functions
	//=========================================================================
	//-------------------------------------
	// ランキングタイプ
	//-------------------------------------
	public Ranking.eType type
	{
		get{ return m_Type; }
		set{ m_Type = value; }
	}
	//-------------------------------------
	// モード
	//-------------------------------------
	public def.eGameMode mode
	{
		get{ return m_Mode; }
		set{ m_Mode = value; }
	}
	//-------------------------------------
	// ページNo
	//-------------------------------------
	public int nPageNo
	{
		get{ return m_nPageNo; }
		set{ m_nPageNo = value; }
	}
	//-------------------------------------
	// 表示するデータ数
	//-------------------------------------
	public int nShowMax
	{
		get{ return m_nShowMax; }
		set{ m_nShowMax = value; }
	}
	//-------------------------------------
	// データを取得するURL
	//-------------------------------------
	public string URL
	{
		get{ return m_URL; }
		set{ m_URL = value; }
	}
	//-------------------------------------
	// セーブなどをする際のキー
	//-------------------------------------
	public string keyData
	{
		get{ return m_KeyData; }
		set{ m_KeyData = value; }
	}
	public bool bCreate
	{
		get{ return m_bCreate; }
		set{ m_bCreate = value; }
	}
	//-------------------------------------
	// セーブしたかどうか
	//-------------------------------------
	public bool bSaveData
	{
		get{ return m_bSaveData; }
		set{ m_bSaveData = value; }
	}
	//-------------------------------------
	// 作成
	//-------------------------------------
	public IEnumerator Create()
	{
		for(int a=0; a<m_nShowMax; a++)
		{
			GameObject obj = ResourceManager.PrefabLoadAndInstantiate(defSystem.c_PrefabPath + "RankingData", ResourceManager.eGroup.EXTERNAL);
			obj.transform.parent = transform;
			obj.transform.localScale = Vector2.one;
			// Rows are appended, so the list must start empty for index a to match row a.
			m_DataList.Add(obj.GetComponent<RankingData>());

			// Rows stack downward from base_pos.y in steps of m_fSaparate_Y; with 100 and -40, row
			// 0 sits at 100, row 1 at 60 and row 3 at -20.
			float a_fPos_y = base_pos.y + (m_fSaparate_Y * a);
			CSTransform.SetPos_Y(obj.transform, a_fPos_y, true);

			// Hidden until filled, then shown together at the end.
			obj.SetActive(false);
		}

		// Waits frame by frame until exactly m_nShowMax children exist under this transform.
		while(transform.childCount != m_nShowMax)
			yield return 0;

		// A missing key gives an empty string, which matches neither branch and leaves the
		// serialized value.
		string a_Save = PlayerPrefs.GetString(m_KeyData + "_save");
		if(a_Save == "1")
			m_bSaveData = true;
		else if(a_Save == "0")
			m_bSaveData = false;

		//セーブしていたらロード
		if(m_bSaveData)
		{
			for(int a=0; a<m_nShowMax;a++)
			{
				RankingData data = m_DataList[a];
				// Each row is reset to blank before Load reads its saved values under the key.
				data.Init(a, string.Empty, string.Empty, string.Empty);
				data.Load(m_KeyData);
				data.Draw();
			}
		}
		//通信したことなければ初期データ
		else
		{
			for(int a=0; a<m_nShowMax; a++)
			{
				RankingData data = m_DataList[a];
				data.Init(a, string.Empty, string.Empty, string.Empty);
				data.Draw();
			}
		}

		foreach(RankingData data in m_DataList)
			data.gameObject.SetActive(true);

		m_bCreate = true;
	}
	//-------------------------------------
	// データを挿入する
	//-------------------------------------
	public void DataAdd(JSONObject p_Result)
	{
		// Fills rows in the order the server sent them; the array must not hold more entries than
		// m_nShowMax rows.
		for(int a=0; a<p_Result["ranking"].Count; a++)
		{
			string a_rank = p_Result["ranking"][a]["rank"].str;
			string a_name = unicodeB2S(p_Result["ranking"][a]["name"].str);
			string a_score = p_Result["ranking"][a]["score"].str;

			m_DataList[a].Init(a, a_rank, a_name, a_score);
			m_DataList[a].Save(m_KeyData);
			m_DataList[a].Draw();
		}

		// Written after all rows are saved, so a later Create loads them.
		PlayerPrefs.SetString(m_KeyData + "_save", "1");
		PlayerPrefs.Save();
	}
	//-------------------------------------
	// 文字変換
	//-------------------------------------
	public static string unicodeB2S(string inStr)
	{
		string AHEAD = "\\u";
		if (inStr.IndexOf(AHEAD) < 0)
		{
			return inStr;
		}

		// The text before the first escape, and after each escape's four hex digits, is plain.
		string[] pieces = inStr.Split(new string[] { AHEAD }, System.StringSplitOptions.None);
		string outStr = pieces[0];
		for(int i = 1; i < pieces.Length; i++)
		{
			if (pieces[i].Length < 1)
			{
				continue;
			}

			int charCode = 0;
			try
			{
				// A piece that does not start with four hex digits is dropped silently.
				charCode = int.Parse(pieces[i].Substring(0, 4), System.Globalization.NumberStyles.HexNumber);
				string s = System.Convert.ToChar(charCode).ToString();
				outStr += s + pieces[i].Substring(4);
			}
			catch (System.Exception)
			{
			}
		}

		return outStr;
	}
}
