/*
 * Offers NGUI helpers that shift the depth of every widget in a hierarchy and anchor a widget to a
 * parent transform on all four sides.
 */
using UnityEngine;

public class TANGUIUtil
{
	/// <summary>
	/// DepthOffset
	/// </summary>
	static public void DepthOffset(GameObject root,int p_nDepthOffset)
	{
		UIWidget widget;
		widget = root.GetComponent<UIWidget>();
		if(widget != null){
			widget.depth += p_nDepthOffset;
		}
		
		// This recurses depth-first, so nested children are shifted too.
		for(int i = 0,max = root.transform.childCount;i < max;i++){
			DepthOffset(root.transform.GetChild(i).gameObject,p_nDepthOffset);
		}
	}

	static public void AnchorSet(UIWidget p_Widget,Transform p_Parent)
	{
		p_Widget.leftAnchor.target   = p_Parent;
		p_Widget.rightAnchor.target  = p_Parent;
		p_Widget.bottomAnchor.target = p_Parent;
		p_Widget.topAnchor.target    = p_Parent;
		p_Widget.SetAnchor(p_Parent.gameObject, 0, 0, 0, 0);
	}

}
