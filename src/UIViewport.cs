using UnityEngine;

/// <summary>
/// This script drags the camera to match the top left and bottom right points.
/// If the target camera is the same size as the screen, then this script gives you a scrolling background.
/// If the target camera is smaller than the screen, then the brackets define the viewport region it renders into.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
    public Camera sourceCamera;
    public Transform topLeft;
    public Transform bottomRight;
    public float fullSize = 1f;

    Camera mCam;

    void Start()
    {
        mCam = GetComponent<Camera>();
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Screen y grows upward, so br.y is the bottom edge. E.g. on a 1000x2000 screen, tl
            // (100,1800) and br (900,200) give the rect (0.1, 0.1, 0.8, 0.8), and the size is
            // fullSize*0.8.
            Rect rect = new Rect(
                tl.x / Screen.width,
                br.y / Screen.height,
                (br.x - tl.x) / Screen.width,
                (tl.y - br.y) / Screen.height);

            float size = fullSize * rect.height;

            // Each property is written only when it changed, not on every frame.
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
