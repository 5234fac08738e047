/*
 * A stopwatch that counts minutes, seconds and hundredths from frame time, capped at 59:59.99.
 * Static helpers build value-only instances from a second count and compare times by their total
 * seconds. Init leaves the watch stopped, so bStop must be cleared before Update's Measure counts
 * anything.
 */
using UnityEngine;

public class MeasureTime : MonoBehaviour {
	double m_dTime;
	private int m_nMilliSecond;
	private int m_nSecond;
	private int m_nMinute;
	private int m_nHour;

	private bool m_bStop;
	
	public double dTime{
		get{return m_dTime;}
	}
	
	public int nMilliSecond{
		get{return m_nMilliSecond;}
		set{m_nMilliSecond = value;}
	}
	
	public int nSecond{
		get{return m_nSecond;}
		set{m_nSecond = value;}
	}
	
	public int nMinute{
		get{return m_nMinute;}
		set{m_nMinute = value;}
	}

	public int nHour{
		get{return m_nHour;}
		set{m_nHour = value;}
	}
	
	public bool bStop{
		get{return m_bStop;}
		set{m_bStop = value;}
	}

	void Start () {
		Init();
	}
	
	public void Init(){
		m_bStop = true;
		m_dTime = 0.0;
		m_nMilliSecond = 0;
		m_nSecond = 0;
		m_nMinute = 0;
		m_nHour = 0;
	}
	
	public void Measure(){
		if(m_bStop){
			return;
		}
		
		// Keeps only the fraction of the current second; what passes a whole second is carried
		// into the next one.
		m_dTime += Time.deltaTime;

		if( m_dTime > 0){
			// The fractional part times 100 gives hundredths from 0 to 99; for example, m_dTime
			// 0.537 yields 53.
			float time = (float)m_dTime - Mathf.Floor((float)m_dTime);
			time *= 100;
			m_nMilliSecond = Mathf.FloorToInt(time);
			// At most one second is carried per frame, and the hundredths read 0 on the frame a
			// second is carried.
			if(m_dTime >= 1.0){
				m_nSecond ++;
				m_nMilliSecond = 0;
				m_dTime -= 1.0;
			}

			if(m_nSecond >= 60){
				m_nSecond = 0;
				m_nMinute ++;

				if(m_nMinute >= 60){
					m_nMinute = 0;
					m_nHour ++;
				}
			}
		}
		
		// Stops at 59:59.99; a frame that steps past it into the next hour is held there too.
		if(m_nHour > 0 || m_nMinute == 59 && m_nSecond == 59 && m_nMilliSecond == 99){
			m_nHour = 0;
			m_nMinute = 59;
			m_nSecond = 59;
			m_nMilliSecond = 99;
			m_bStop = true;
		}
	}

	void Update () {
		Measure();
	}

	/// <summary>
	/// Example: 1 minute, 5 seconds and 25 hundredths give 65.25.
	/// </summary>
	public float TotalTimeToSecond(){
		float second = 0;
		
		if(m_nHour > 0){
			second += m_nHour * 60 * 60;
		}
		if(m_nMinute > 0){
			second += m_nMinute * 60;
		}

		second += m_nSecond;
		second += m_nMilliSecond/100.0f;

		return second;
	}

	public static MeasureTime SecondToTime(int p_nSecond){
		MeasureTime time = Instance();
		// Example: 3725 splits into 1 hour, 2 minutes and 5 seconds; hundredths stay 0.
		if(p_nSecond >= 3600){
			time.nHour = p_nSecond / 3600;
			p_nSecond -= time.nHour * 3600;
		}
		if (p_nSecond >= 60){
			time.nMinute = p_nSecond/ 60;
			p_nSecond -= time.nMinute * 60;
		}
		if(p_nSecond > 0){
			time.nSecond = p_nSecond;
		}

		return time;
	}

	public static MeasureTime Instance(){
		GameObject go = new GameObject();
		MeasureTime time = go.AddComponent<MeasureTime>();
		// A plain value holder: no Start (Init) or Update of its own.
		time.enabled = false;
		// Destroy takes effect after the current frame, so the returned component serves as a
		// holder of field values, not as a live scene object.
		Destroy(go);
		return time;
	}

	public static MeasureTime SecondToTime(float p_fSecond){
		MeasureTime time = Instance();
		if(p_fSecond >= 3600){
			time.nHour = (int)p_fSecond / 3600;
			p_fSecond -= time.nHour * 3600;
		}
		if (p_fSecond >= 60){
			time.nMinute = (int)p_fSecond/ 60;
			p_fSecond -= time.nMinute * 60;
		}
		// The remainder below one second becomes hundredths, truncated: 75.5 gives 1 minute, 15
		// seconds and 50.
		if(p_fSecond > 0){
			time.nSecond = (int)p_fSecond;
			p_fSecond -= time.nSecond;
			time.nMilliSecond = (int)(p_fSecond * 100);
		}

		return time;
	}

	public bool Check_LongTime(MeasureTime p_Time){
		float fTotalTime1 = p_Time.TotalTimeToSecond();
		float fTotalTime2 = this.TotalTimeToSecond();

		// Returns true when p_Time is at least as long as this time, ties included.
		if(fTotalTime1 < fTotalTime2){
			return false;
		}else{
			return true;
		}
	}

	public static MeasureTime LongTime_Get(MeasureTime p_Time1, MeasureTime p_Time2){
		float fTotalTime1 = p_Time1.TotalTimeToSecond();
		float fTotalTime2 = p_Time2.TotalTimeToSecond();
	
		// On equal totals LongTime_Get returns p_Time2, while ShortTime_Get returns p_Time1.
		if(fTotalTime1 > fTotalTime2){
			return p_Time1;
		}else{
			return p_Time2;
		}
	}
	
	public static MeasureTime ShortTime_Get(MeasureTime p_Time1, MeasureTime p_Time2){
		float fTotalTime1 = p_Time1.TotalTimeToSecond();
		float fTotalTime2 = p_Time2.TotalTimeToSecond();
	
		if(fTotalTime1 > fTotalTime2){
			return p_Time2;
		}else{
			return p_Time1;
		}
	}

	public static void Time_DebugLog(MeasureTime p_Time){
		Debug.Log(string.Format("{0}時間 {1}分 {2}秒 {3}", p_Time.nHour, p_Time.nMinute, p_Time.nSecond, p_Time.nMilliSecond));
	}
}
