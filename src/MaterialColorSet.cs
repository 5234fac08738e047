/*
 * Tints the MeshRenderer through a property block, so the shared material asset is not changed.
 */
using UnityEngine;

public class MaterialColorSet : MonoBehaviour {

	public Color color = Color.white;
	
	// Use this for initialization
	void Start () {
		Apply ();
	}

	public void Apply () {
		var mr = gameObject.GetComponent<MeshRenderer> ();
		// If the renderer or material is missing, the whole GameObject is destroyed, not just this
		// component.
		if (mr == null) {
			Destroy (gameObject);
			return;
		}
		var mat = mr.sharedMaterial;
		if (mat == null) {
			Destroy (gameObject);
			return;
		}
		var pp = new MaterialPropertyBlock ();
		pp.Clear ();
		// The same color goes to three shader property names, so different shaders pick it up.
		pp.SetColor ("_Color", color);
		pp.SetColor ("_TextColor", color);
		pp.SetColor ("_TintColor", color);
		mr.SetPropertyBlock (pp);
	}

	// Update is called once per frame
	void Update () {
	
	}
}
