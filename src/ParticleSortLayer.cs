using UnityEngine;

/// <summary>
/// Puts the particle renderer on the "foreground" sorting layer, in the given order.
/// </summary>
public class ParticleSortLayer : MonoBehaviour
{
	public int sortLayer;

	// Use this for initialization
	void Start ()
	{
		this.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = "foreground";
		// A higher sortLayer draws above lower ones within the layer.
		this.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = sortLayer;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
