/*
 * Loads the ad manager prefab, stores its AdManager component as a static instance, and
 * initializes it. Init starts the Adfurikun and iMobile managers only when they are assigned in
 * the Inspector. The Google Ads and AppTizer managers are only held and exposed through the
 * properties.
 */
using UnityEngine;


//--------------------------------------------------
// 広告のマネージャー
//--------------------------------------------------
public class AdManager : MonoBehaviour
{
	private	const	string		eTAG	= "AdManager";

	/// <summary>
	/// Set only by Create, so instance returns null until Create has run.
	/// </summary>
	static	AdManager			c_Instance	= null;


	[SerializeField]
	private	AdfurikunManager	m_AdfurikunManager	= null;

	[SerializeField]
	private	iMobileManager		m_iMobileManager		= null;

	[SerializeField]
	private	GoogleAdsManager	m_GoogleAdsManager		= null;

	[SerializeField]
	private	AppTizerManager		m_AppTizerManager		= null;


	public	static	AdManager		instance{
		get{
			return c_Instance;
		}
	}
	public	AdfurikunManager		adfurikunManager{
		get{
			return m_AdfurikunManager;
		}
		set{
			m_AdfurikunManager		= value;
		}
	}

	public	iMobileManager			iMobileManager{
		get{
			return m_iMobileManager;
		}
		set{
			m_iMobileManager		= value;
		}
	}

	public	GoogleAdsManager		googleAdsManager{
		get{
			return m_GoogleAdsManager;
		}
		set{
			m_GoogleAdsManager		= value;
		}
	}

	public	AppTizerManager		appTizerManager{
		get{
			return m_AppTizerManager;
		}
		set{
			m_AppTizerManager		= value;
		}
	}

	public static	AdManager Create()
	{
		// Loads Prefabs/Systems/AdManager from the external group and places it at the origin.
		GameObject	g = ResourceManager.PrefabLoadAndInstantiate("Prefabs/Systems/"+eTAG, ResourceManager.eGroup.EXTERNAL,Vector3.zero);
        c_Instance = g.GetComponent<AdManager>();
		c_Instance.Init();
        return c_Instance;
	}
	public	void Init()
	{
		if( null != m_AdfurikunManager ){
			m_AdfurikunManager.Init();
		}
		if( null != m_iMobileManager ){
			m_iMobileManager.Init();
		}
		// Keeps the object alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
}
