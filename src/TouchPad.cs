using UnityEngine;

/// <summary>
/// The touch screen, read through Input: a finger on the screen is mouse button 0.
/// </summary>
public class TouchPad
{
	// 押している間
	public static bool GetMouseButton(int p_nButton)
	{
		return Input.GetMouseButton(p_nButton);
	}

}
