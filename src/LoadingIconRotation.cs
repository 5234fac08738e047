/*
 * Rotates the object about its local z axis in 45-degree steps, one step every 0.1 seconds, for as
 * long as it exists.
 */
using UnityEngine;
using System.Collections;

public class LoadingIconRotation : MonoBehaviour {

	private float m_RZ = 0.0f;

	// Use this for initialization
	IEnumerator Start () {
		Vector3 rot = Vector3.zero;
		while(true) {
			rot.z -= 45.0f;
			transform.localRotation = Quaternion.Euler(rot);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
