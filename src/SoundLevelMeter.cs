using UnityEngine;

/// <summary>
/// Debug view of the average spectrum level of one AudioSource and of the AudioListener.
/// </summary>
public class SoundLevelMeter : MonoBehaviour
{
	private AudioSource m_AudioSource;

	// Values for each audiotrack
	private float[] m_Spectrum		= new float[1024];
	private float[] m_SpectrumL		= new float[1024];
	private float m_Average = 0;
	private float m_AverageL = 0;

	public static SoundLevelMeter Create(AudioSource p_Source)
	{
		// Each call creates a new GameObject; the caller owns it and must destroy it.
		GameObject g = new GameObject("SoundLevelMeter");
		SoundLevelMeter sm = g.AddComponent<SoundLevelMeter>();
		sm.Init(p_Source);
		return sm;
	}

	private void Init(AudioSource p_Source)
	{
		m_AudioSource = p_Source;
	}

	void Start (){}

	void Update ()
	{
		//Fetch the SpectrumData from the Audiosource
		m_AudioSource.GetSpectrumData(m_Spectrum, 0, FFTWindow.Rectangular);
		
		// Initialize a float with a total of all 1024 spectrum's values.
		float total = 0.0f;
		// Start iterating at 1 instead of 0 because in noisy songs it always
		// returned a higher value. This may be a bug but this fixes it.
		for (int i = 1; i < 1023; i++)
		{	
			// Bins 0 and 1023 are skipped, yet the total is still divided by 1024.
			total = total + m_Spectrum[i];
		}
		
		// Calculate the average volume that we found in the 1024 values.
		m_Average = total / 1024.0f;
		
		// Same for the Listener.
		AudioListener.GetSpectrumData(m_SpectrumL, 0, FFTWindow.Rectangular);

		total = 0.0f;
		
		for (int i = 1; i < 1023; i++)
		{	
			total = total + m_SpectrumL[i];
		}

		m_AverageL = total / 1024.0f;
	}
	
	void OnGUI()
	{
		// The bar width scales with the average: an average of 0.001 gives 320 pixels.
		GUI.Box(new Rect(0,40,m_Average * 500 * 640,200), "Source");
		GUI.Box(new Rect(0,260,m_AverageL * 500 * 640,200), "Listener");
	}	
}
