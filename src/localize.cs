/*
 * Every frame, this sets a sprite's name or a label's text to the Japanese or English value
 * according to the language flags in def, and can also move it to a matching local position.
 */
using UnityEngine;

[AddComponentMenu ("ExampleStudio/プロジェクト/ローカライズスクリプト")]
public class localize : MonoBehaviour {

	public enum eLocalizeType {
		texture
		,label
	}

	public UISprite	texture;
	public bool		bOffset_Texture;
	public string	textureName_j;
	public Vector2	textureOffset_j;
	public string	textureName_e;
	public Vector2	textureOffset_e;
	public bool		bOffset_Label;
	public UILabel	label;
	public string	labelText_j;
	public Vector2	labelOffset_j;
	public string	labelText_e;
	public Vector2	labelOffset_e;

	void Update () {
		// When both are assigned, only the sprite is updated and the label is left alone.
		if( texture != null ) {

			if( def.isJapanese ) {
				texture.spriteName = textureName_j;
				if( bOffset_Texture == true ) {
					// Assigning a Vector2 to localPosition sets z to 0.
					texture.transform.localPosition = textureOffset_j;
				}
			}
			else if( def.isEnglish ) {
				texture.spriteName = textureName_e;
				if( bOffset_Texture == true ) {
					texture.transform.localPosition = textureOffset_e;
				}
			}
			// This runs even when neither language flag is set, sizing the sprite to its current
			// image.
			texture.MakePixelPerfect();
		
		} else if( label != null ) {

			if( def.isJapanese ) {
				label.text = labelText_j;
				if( bOffset_Label == true ) {
					label.transform.localPosition = labelOffset_j;
				}
			}
			else if( def.isEnglish ) {
				label.text = labelText_e;
				if( bOffset_Label == true ) {
					label.transform.localPosition = labelOffset_e;
				}
			}
		}
	}

}
