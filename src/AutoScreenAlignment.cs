/*
 * Keeps this widget's anchors inset so its content stays inside the fixed width held by an
 * ancestor AutoScreenSize. The insets are recomputed at Start and on every frame from the current
 * screen ratio and the UIRoot's scale. Awake can spawn a mask prefab as a child on the same layer.
 * Calc takes top and bottom from the ancestor's offsetY and splits any spare width evenly between
 * left and right.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class AutoScreenAlignment : MonoBehaviour {

    static string eTAG = "AutoScreenAlignment";

    public GameObject screenMask = null;

    public AutoScreenAlignment()
    {
    }
	
	void Awake()
    {
        if( screenMask != null )
        {
            GameObject obj = GameObject.Instantiate( screenMask ) as GameObject;
            if( obj != null )
            {
                GameUtils.LayerSet( obj, this.gameObject.layer );
                GameUtils.AttachChild( this.gameObject, obj );
            }
        }
	}

    void Start()
    {
        Calc();
    }

	void Update()
    {
        Calc();
	}

    private void Calc()
    {
        AutoScreenSize autoScreenSize = this.gameObject.GetComponentInParent<AutoScreenSize>();
        if( autoScreenSize != null )
        {
            UIWidget widget = GetComponentInParent<UIWidget>();
            UIRoot root = widget.root;
            if( root != null )
            {
                float aspect = (float)Screen.width / (float)Screen.height;

                float base_height = 1;
                // Two divided by the root's y scale, times width over height, gives the visible
                // width in root units; for example, scale 0.002 on a 1536x2048 screen gives 1000 *
                // 0.75 = 750.
                float current = (base_height / root.transform.localScale.y) * 2;
                float left = current * aspect;

                UIWidget screenSize = gameObject.GetComponent<UIWidget>();
                screenSize.bottomAnchor.absolute = (int)autoScreenSize.offsetY;
                screenSize.topAnchor.absolute = -(int)autoScreenSize.offsetY;
                // With screenSize 640, that 750 leaves 110 spare, so left becomes 55 and right
                // becomes -55; a width at or under screenSize sets both insets to 0.
                if ( left > autoScreenSize.screenSize )
                {
                    screenSize.leftAnchor.absolute = (int)((left - autoScreenSize.screenSize) / 2);
                    screenSize.rightAnchor.absolute = - (int)((left - autoScreenSize.screenSize) / 2);
                }
                else
                {
                    screenSize.leftAnchor.absolute = 0;
                    screenSize.rightAnchor.absolute = 0;
                }
            }
        }
    }
}
