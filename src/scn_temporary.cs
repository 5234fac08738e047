using UnityEngine;
using UnityEngine.SceneManagement;

public class scn_temporary : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Jumps straight to the title scene on start.
		SceneManager.LoadScene (def.c_SceneName_Title);
	}
}
