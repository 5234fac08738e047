using UnityEngine;

/// <summary>
/// Empty component; nothing in the scripts reads it.
/// </summary>
public class GoogleMobileAdsDemoScript : MonoBehaviour {

}
