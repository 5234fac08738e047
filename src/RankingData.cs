/*
 * Holds one ranking row (rank, nickname and score strings) and shows it on three labels. Rows are
 * stored in PlayerPrefs under a base key, a field suffix and the row index, so Load and Save with
 * the same base key and m_nIndex round-trip a row.
 */
using UnityEngine;

public class RankingData : MonoBehaviour
{
	public int m_nIndex;
	public string m_Rank;
	public string m_NickName;
	public string m_Score;
	
	public UILabel rank_label;
	public UILabel name_label;
	public UILabel score_label;
	
	string	m_RankSuffix		= "_rank";
	string	m_NameSuffix		= "_name";
	string	m_ScoreSuffix		= "_score";
	
	public void Init(int p_nIndex, string p_Rank, string p_Name, string p_Score)
	{
		m_nIndex   = p_nIndex;
		m_Rank     = p_Rank;
		m_NickName = p_Name;
		m_Score    = p_Score;
	}
	
	public void Load(string p_BaseKey)
	{
		// For example, base key "rk" and index 3 read "rk_rank3", "rk_name3" and "rk_score3".
		m_Rank     = PlayerPrefs.GetString(p_BaseKey + m_RankSuffix + m_nIndex.ToString());
		m_NickName = PlayerPrefs.GetString(p_BaseKey + m_NameSuffix + m_nIndex.ToString());
		m_Score    = PlayerPrefs.GetString(p_BaseKey + m_ScoreSuffix + m_nIndex.ToString());
	}
	
	public void Save(string p_BaseKey)
	{
		PlayerPrefs.SetString(p_BaseKey + m_RankSuffix + m_nIndex.ToString(), m_Rank);
		PlayerPrefs.SetString(p_BaseKey + m_NameSuffix + m_nIndex.ToString(), m_NickName);
		PlayerPrefs.SetString(p_BaseKey + m_ScoreSuffix + m_nIndex.ToString(), m_Score);
		// Preferences are written to disk after every saved row.
		PlayerPrefs.Save();
	}
	
	public void Draw()
	{
		// Empty fields are replaced with "-" in the stored field as well, so a later Save writes
		// "-" rather than an empty string.
		if (string.IsNullOrEmpty(m_Rank)) m_Rank = "-";
		rank_label.text = m_Rank;
		if (string.IsNullOrEmpty(m_NickName)) m_NickName = "-";
		name_label.text = m_NickName;
		if (string.IsNullOrEmpty(m_Score)) m_Score = "-";
		score_label.text = m_Score;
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
