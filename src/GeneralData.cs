/*
 * Holds loose values of several types for other components to read.
 */
using UnityEngine;

public class GeneralData : MonoBehaviour 
{
	public int intValue;
	public string stringValue;
	public object objValue;

	public int[] intArrayValue;
	public string[] stringArrayValue;
	public object[] objArrayValue;

}
