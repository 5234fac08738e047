/*
 * Scales this transform by the ratio of the screen width to the width a reference aspect ratio
 * gives at the current screen height, once in Start. The first factor computed is kept in the
 * static s_fScaling.
 */
using UnityEngine;

public class AutoScaling : MonoBehaviour
{
	public bool isScaling = true;
	public bool isOnlyWidth;

    public static float s_fScaling;
   
    public int m_nAspect_Ver = 16;
    public int m_nAspect_Hor = 9;

    //---------------------------------------------------------------
    public void Setting(bool p_isScaling, bool p_isOnlyWidth)
	{
		isScaling = p_isScaling;
		isOnlyWidth = p_isOnlyWidth;
	}

    void Start ()
    {
		if (isScaling == false) return;

        // With a 9:16 reference, a 1200x1920 screen gives height 120, width 1080 and a factor of
        // about 1.11.
        float height = Screen.height / def.c_AspectRaito.y;
        float width = height * def.c_AspectRaito.x;

        float widthMagnif = Screen.width / width;

		if (isOnlyWidth)
		{
			transform.localScale = new Vector2(widthMagnif, 1);
		}
		else
		{
			transform.localScale = new Vector2(widthMagnif, widthMagnif);
		}

        if( s_fScaling == 0 )
        {
            s_fScaling = widthMagnif;
        }

    }

    void Update ()
    {
	
	}
}
