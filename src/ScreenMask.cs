/*
 * Covers the parts of the view that fall outside the designed screen size with four NGUI bar
 * sprites. Start hides the bars, waits one frame, positions them, then shows them, and Update
 * repeats the calculation every frame so a changed resolution or viewport is followed. The left
 * and right bars are used only when the view is wider than def.c_ScreenSize.x, and the top and
 * bottom bars only when it is taller than def.c_ScreenSize.y.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ScreenMask
/// </summary>
public class ScreenMask : MonoBehaviour
{
	public UISprite leftSprite;
	public UISprite rightSprite;
	public UISprite bottomSprite;
	public UISprite topSprite;

	IEnumerator Start()
	{
		leftSprite.gameObject.SetActive(false);
		rightSprite.gameObject.SetActive(false);
		bottomSprite.gameObject.SetActive(false);
		topSprite.gameObject.SetActive(false);
		//１フレ遅延する（開発時にコードの都合で、ビューポート設定を後から動的変更することがあり、それへの対応）
		yield return 0;
		
		// The bars are positioned before they are reactivated, so they never appear at stale
		// anchors.
		Calc();

		leftSprite.gameObject.SetActive(true);
		rightSprite.gameObject.SetActive(true);
		bottomSprite.gameObject.SetActive(true);
		topSprite.gameObject.SetActive(true);
	}
	
	void Update()
	{
		Calc();
	}

	/// <summary>
	/// 計算
	/// </summary>
	void Calc()
	{
		// All four bars anchor to this widget's transform, and nothing changes unless the widget
		// has a root.
		UIWidget widget = GetComponentInParent<UIWidget>();
		UIRoot root = widget.root;

		if(root != null)
		{
			float aspect     = (float)Screen.width / (float)Screen.height;
			float virtualSizeY;
			// Twice the inverse of the root's y scale is taken as the visible height in virtual
			// units, and the width follows from the screen aspect.
			virtualSizeY  = 1.0f / root.transform.localScale.y * 2.0f;
			
			float virtualSizeX = virtualSizeY * aspect;
			
			if ( virtualSizeX > def.c_ScreenSize.x ) 
			{
				leftSprite.leftAnchor.target = widget.transform;
				leftSprite.rightAnchor.target = widget.transform;
				leftSprite.bottomAnchor.target = widget.transform;
				leftSprite.topAnchor.target = widget.transform;

				rightSprite.leftAnchor.target = widget.transform;
				rightSprite.rightAnchor.target = widget.transform;
				rightSprite.bottomAnchor.target = widget.transform;
				rightSprite.topAnchor.target = widget.transform;
				
				leftSprite.enabled = true;
				rightSprite.enabled = true;
	
				// Each bar reaches outward by half the excess width plus 2 and overlaps the edge
				// by 2. For an excess of 64, the left bar gets -(int)(63/2)-2 = -33 and the right
				// bar gets (int)(64/2)+2 = 34.
				leftSprite.leftAnchor.absolute = -(int)((virtualSizeX - def.c_ScreenSize.x - 1) / 2) - 2;
				leftSprite.rightAnchor.absolute = 2;
				rightSprite.leftAnchor.absolute = -2;
				rightSprite.rightAnchor.absolute = (int)((virtualSizeX - def.c_ScreenSize.x) / 2) + 2;
			} else {
				leftSprite.enabled = false;
				rightSprite.enabled = false;
			}

			if ( virtualSizeY > def.c_ScreenSize.y ) 
			{
				topSprite.leftAnchor.target = widget.transform;
				topSprite.rightAnchor.target = widget.transform;
				topSprite.bottomAnchor.target = widget.transform;
				topSprite.topAnchor.target = widget.transform;
				
				bottomSprite.leftAnchor.target = widget.transform;
				bottomSprite.rightAnchor.target = widget.transform;
				bottomSprite.bottomAnchor.target = widget.transform;
				bottomSprite.topAnchor.target = widget.transform;
				
				topSprite.topAnchor.absolute = (int)((virtualSizeY - def.c_ScreenSize.y)/2) + 2;
				topSprite.bottomAnchor.absolute = -2;
				bottomSprite.bottomAnchor.absolute = -(int)((virtualSizeY - def.c_ScreenSize.y)/2) - 2;
				bottomSprite.topAnchor.absolute = 2;
				topSprite.enabled = true;
				bottomSprite.enabled = true;
			}else{
				topSprite.enabled = false;
				bottomSprite.enabled = false;
			}

			leftSprite.Invalidate(true);
			rightSprite.Invalidate(true);
			bottomSprite.Invalidate(true);
			topSprite.Invalidate(true);
		}
	}
}
