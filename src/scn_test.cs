/*
 * Shows a draggable debug window whose Load button starts a coroutine that loads the "bg1" texture
 * twice, once asynchronously through a callback and once synchronously, and shows each load as a
 * sprite under its own new "test" object at Y -320. Start creates TADebug and registers the
 * window's draw delegate with it. The async callback and the synchronous path both overwrite the
 * shared texture, sprite and layer fields, so these keep whichever load wrote last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class scn_test : SceneBase
{

    private static string eTAG = "scn_test";

	private Texture2D	texture;
	private Sprite		sprite;
	private Transform	layer;


    private Rect m_TestSoundRect = new Rect(0, 0, 320, 320);
    public void OnTestSoundWindow(int p_WindowID)
    {
        GUILayout.BeginVertical("box");

        if (GUILayout.Button("Load"))
        {
			StartCoroutine (Texture_Load());
        }

        GUILayout.EndVertical();
        GUI.DragWindow(new Rect(0, 0, 320, 480));
    }
    private void onGuiDrawSoundTest(int p_WindowID)
    {
        // The window stays hidden until SoundHelper reports ready.
        if (SoundHelper.instance.isReady == true)
        {
            m_TestSoundRect = GUI.Window(p_WindowID, m_TestSoundRect, OnTestSoundWindow, "TextureLoad Test");
        }
    }


	// Use this for initialization
	void Start () {
        TADebug.Create();
        TADebug.GUIDrawDelegateAppend("Test", onGuiDrawSoundTest);
	}

	private IEnumerator Texture_Load()
	{
		bool	a_bEnd = false;
		{
			LoadTextureAsync.OnTextureLoaded	funcCallback = (p_Tex2d, p_nTag) =>
			{
				// The tag packs two values: a tag of 305 gives back type 3 and map 5, while the 0
				// passed below gives 0 and 0.
				int	a_nBackType = p_nTag / 100;
				int	a_nMapID	= p_nTag % 100;

                texture = p_Tex2d;
				sprite = SpriteCreate (texture);

				a_bEnd = true;

				layer = new GameObject ("test").transform;
				CSTransform.SetPos_Y(layer.transform, -320, true);
				layer.transform.localScale = Vector3.one;

				UISpriteCreate (sprite, def.c_DepthBG, layer, "BG_Gra");
			};
			ResourceManager.PngTextureLoadFromStreamingAssetsAsync ("bg1", 0, funcCallback);

			texture = ResourceManager.PngTextureLoadFromStreamingAssets ("bg1", null);
			sprite = SpriteCreate (texture);

			layer = new GameObject ("test").transform;
			CSTransform.SetPos_Y(layer.transform, -320, true);
			layer.transform.localScale = Vector3.one;

			UISpriteCreate (sprite, def.c_DepthBG, layer, "BG_Gra");

			// Waits one frame at a time until the async callback sets the flag.
			while (a_bEnd == false)
			{
				yield return 0;
			}
		}
		a_bEnd = false;

	}

	private Sprite SpriteCreate(Texture2D tex)
	{
		// At 100 pixels per unit, a 640-pixel-wide texture spans 6.4 world units; the zero pivot
		// puts the origin at the bottom-left.
		float		PIXEL_SIZE	= 100f;
		Vector2		pivot		= Vector2.zero;
		Rect		rectDefault	= new Rect (0f, 0f, tex.width, tex.height);

		var sprite = Sprite.Create (tex, rectDefault, pivot, PIXEL_SIZE);
		return sprite;
	}

	private UI2DSprite UISpriteCreate(Sprite p_Sp, int p_nDepth, Transform p_Parent = null, string p_Name = "UISprite")
	{
		var UISp = (new GameObject(p_Name)).AddComponent<UI2DSprite>();
		UISp.gameObject.transform.parent = p_Parent;

		UISp.sprite2D				= p_Sp;
		UISp.pivot					= UIWidget.Pivot.BottomLeft;
		UISp.depth					= p_nDepth;
		UISp.MakePixelPerfect ();

		// Puts the sprite on its parent's layer; with no parent it keeps the new object's default
		// layer.
		if (p_Parent != null)
		{
			UISp.gameObject.layer		= p_Parent.gameObject.layer;
		}
		UISp.transform.localPosition = Vector3.zero;

		return UISp;
	}
}
