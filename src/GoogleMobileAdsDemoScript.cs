using UnityEngine;

/// <summary>
/// Empty component; nothing in the shown scripts reads it.
/// </summary>
public class GoogleMobileAdsDemoScript : MonoBehaviour {

}
