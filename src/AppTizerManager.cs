/*
 * Holds a public URL string preset to a custom app scheme, and a ViewWebPage method whose body is
 * empty.
 */
using UnityEngine;

//--------------------------------------------------
// AppTizerのマネージャー
//--------------------------------------------------
public class AppTizerManager : MonoBehaviour {
	
	public	string		URL	= "hamutower://";
	
	//================================
	// スキームを起動
	//--------------------------------
	public	void ViewWebPage()
	{
	}
}
