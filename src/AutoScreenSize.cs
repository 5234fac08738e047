/*
 * Sets a UIRoot's virtual height, or an orthographic camera's view, from a fixed screen width and
 * the device ratio. The resulting width and height are exposed as screenScale, together with a
 * vertical offsetY that AutoScreenAlignment reads. Awake seeds screenScale at twice screenSize on
 * both axes, and CalcHeight runs once in Start and replaces that value only when a UIRoot is
 * present. ScreenToWorld is a separate static mapping from pixel coordinates to a centred space of
 * fixed size.
 */
using UnityEngine;

public class AutoScreenSize : MonoBehaviour
{
    public bool         fitHorizon = true;                 // 横幅を維持（縦向きのとき）
    public float        screenSize = 640;                  // 画面の横幅（固定）

    public float offsetY;

    private Vector3        m_ScreenScale;
    public Vector3 screenScale
    {
        get
        {
            return m_ScreenScale;
        }
    }

    void Awake()
    {
        m_ScreenScale = new Vector3( screenSize * 2, screenSize * 2, 1 );
    }

	void Start () 
    {
        CalcHeight();
	}
	
	void Update ()
    {
	}


    private void CalcHeight()
    {
        UIRoot root = this.gameObject.GetComponent<UIRoot>();
        if( root != null )
        {
            float aspect = (float)Screen.height / (float)Screen.width;                 // マニュアルアスペクト

            float tmpScreenSize;            // 画面座標スケール

            if (fitHorizon) // 横幅維持
            {
                // The ratio here is height over width, so below 1.5 covers landscape and
                // near-square screens; height stays at the root's maximum and width follows, so a
                // maximum of 1000 at ratio 0.5 gives 2000.
                if (aspect < 1.5f )         // 起動時などの横向きを縦向きに変えた場合に対処
                {
                    root.manualHeight = root.maximumHeight;
                    tmpScreenSize = root.manualHeight / aspect;
                }
                else if (aspect > 1.7777778f)   // それより縦長の場合は16:9に固定
                {
                    tmpScreenSize = screenSize;                               // 画面座標スケールもスケーリング
                    root.manualHeight = (int)(screenSize * aspect);
                    // Both operands are ints, so the halved difference is truncated before it is
                    // stored; offsetY keeps its earlier value in every other branch.
                    offsetY = (root.manualHeight - root.maximumHeight) / 2;
                }
                else
                {
                    // A 640x960 screen gives ratio 1.5, so manualHeight becomes 960 and the width
                    // stays 640.
                    root.manualHeight = (int)(screenSize * aspect);
                    tmpScreenSize = screenSize;
                }
            }
            else
            {
                root.manualHeight = (int)screenSize;
                tmpScreenSize = screenSize / aspect;
            }

            m_ScreenScale = new Vector3( tmpScreenSize, root.manualHeight, 1 );
        }
        else
        {
            // this is camera
            Camera camera = this.GetComponent<Camera>();
            // Orthographic size is half the view's height, so the camera spans screenSize units
            // vertically.
            camera.orthographicSize = screenSize / 2;
        }
    }


    public static Vector3 ScreenToWorld(Vector3 screenPos)
    {
        float w, h;
        // This ratio is width over height, the inverse of the ratio used in CalcHeight.
        float aspect = ((float)Screen.width / Screen.height);
        if (aspect < 1.5f)
        {
            // 横長
            w = 480.0f;
            // The product is cast to int before it is divided by the int screen width, so h is
            // truncated; a 640x960 screen gives w 480 and h 720.
            h = (int)(w * Screen.height) / Screen.width;
        }
        else
        {
            // 縦長
            h = 720.0f;     // 16 : 9の時の画面サイズ
            w = (int)(h * Screen.width) / Screen.height;        // 横長のスクリーンの場合はサイズが大きくなくてはならない
        }

        // Pixels are scaled to the fixed size and shifted by half of it, which puts the screen
        // centre at 0; pixel (320,480) on a 640x960 screen maps to (0,0).
        float worldX = screenPos.x * (w / (float)Screen.width) - w / 2.0f;
        float worldY = screenPos.y * (h / (float)Screen.height) - h / 2.0f;

        Vector3 worldPos;
        worldPos.x = worldX;
        worldPos.y = worldY;
        worldPos.z = 0;

        return worldPos;
    }
}
