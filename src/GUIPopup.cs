/*
 * Draws a popup list in immediate-mode OnGUI. A label acts as the button, and a mouse press inside
 * it claims hot control and opens the list. The list is then drawn as a one-column SelectionGrid
 * starting at the button's position. The caller keeps the open flag and the selected index through
 * ref parameters, and the method returns true on the mouse release that ends the choice.
 */
using UnityEngine;

//====================================================
//========== POPUPボタン用クラス =====================
//====================================================

public class GUIPopup {

	private static int popupListHash = "PopupList".GetHashCode();
	
	public static bool List (Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle listStyle) {
		// Strings convert to GUIStyle by name, so this overload uses the skin's button and box
		// styles.
		return List (position, ref showList, ref listEntry, buttonContent, listContent, "button", "box", listStyle);
	}
	
	public static bool List (Rect position, ref bool showList, ref int listEntry, GUIContent buttonContent, GUIContent[] listContent, GUIStyle buttonStyle, GUIStyle boxStyle, GUIStyle listStyle) {

		int controlID = GUIUtility.GetControlID (popupListHash, FocusType.Passive);
		bool done = false;
		
		// コントロール種別ごとに振る舞いを分ける
		switch (Event.current.GetTypeForControl (controlID))
		{
		case EventType.mouseDown:
			if (position.Contains (Event.current.mousePosition))
			{
				// このコントロールを操作していることを宣言
				GUIUtility.hotControl = controlID;
				showList = true;
			}
			break;
		case EventType.mouseUp:
			if (showList)
			{
				// Any mouse release while the list is open counts as done, whether it lands on the
				// list or not; the list closes after this frame's drawing.
				done = true;
			}
			break;
		} 
		
		// ボタンの表示
		GUI.Label (position, buttonContent, buttonStyle);
		
		if (showList)
		{
			// リストの表示領域確保
			Rect listRect = new Rect (position.x, position.y, position.width, listStyle.CalcHeight (listContent[0], 1.0f) * listContent.Length);
			
			// リストを描きます
			GUI.Box (listRect, string.Empty, boxStyle);
			listEntry = GUI.SelectionGrid (listRect, listEntry, listContent, 1, listStyle);
		}
		
		if (done)
			showList = false;
		
		return done; 
	}
}
