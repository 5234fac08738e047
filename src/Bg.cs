/*
 * Builds and scrolls a four-layer parallax background made of NGUI sprites. Start creates a panel
 * with one child transform per layer, then a coroutine loads the stage's images from streaming
 * assets into textures and sprites. Once the last image arrives, SpriteInit builds the UI sprites
 * and marks the component ready. After that, Update eases the scroll position toward its target
 * each frame, and LayerUpdate places the cloud, far and near layers at different fractions of it,
 * wrapping every 720 units and swapping the image each tile shows. StageChange tears down sprites
 * and textures and reloads for another stage, while the layer objects stay in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Bg : MonoBehaviour {
	/// <summary>
	/// Set true right after SpriteInit by whichever load path finishes the last image.
	/// </summary>
	public bool s_bLoadEnd = false;
	/// <summary>
	/// Tag given to the background panel; Unity only accepts tags that are defined in the project's
	/// tag list.
	/// </summary>
	public static string s_Tag = "BG_Panel";
	/// <summary>
	/// Order matches the layer indices 0 to 3 used by layers, sprites, uiSprites and the texture
	/// tables.
	/// </summary>
	public enum eSpType
	{
		Gra,
		Cloud,
		Far,
		Near,
	}
	/// <summary>
	/// One row per layer: column 0 is the layer's Y when the scroll Y is at c_YMin, column 1 is its
	/// Y at c_YMax, and LayerUpdate interpolates between them. Start shifts the far and near rows
	/// by the top bar's extra scaled height.
	/// </summary>
	int[,] c_LayerOffsetY =
	{
      {0,0},      //通常
      {-150,-190},//雲
      {-353,-400},//遠景
      {-353,-400}, //近景
	};
	public int stageNo = 0;
	public Transform parent = null;
	public UIPanel panel;
	bool m_bInitialized = false;

	/// <summary>
	/// Child transforms of the panel, one per layer; LayerUpdate moves these rather than the
	/// individual sprites.
	/// </summary>
	Transform[] layers = new Transform[]{null,null,null,null,};
	//すべてのテクスチャ情報
	Texture2D[][] textures = new Texture2D[4][];
	/// <summary>
	/// Like textures, indexed [layer][image] and sized per stage by TextureInit_Exec from the
	/// chosen file table. uiSprites is rebuilt by SpriteInit and holds one widget for layer 0 and
	/// three for each other layer.
	/// </summary>
	Sprite[][] sprites = new Sprite[4][];
	UI2DSprite[][] uiSprites = new UI2DSprite[4][];
	//エンドレスジャーニー　ステージの使用テクスチャ情報
	string[][][] c_TexInfo_EJ =
	{
		new string[][]{new string[]{"bg1.png"},       new string[]{"bg1ac1.png","bg1ac2.png","bg1ac1.png"},  new string[]{"bg1ab1.png","bg1ab2.png","bg1ab0.png"},  new string[]{"bg1aa1.png","bg1aa2.png","bg1aa0.png"},},
		new string[][]{new string[]{"bg2.png"}, new string[]{"bg2ac1.png","bg2ac2.png","bg2ac1.png"},  new string[]{"bg2ab1.png","bg2ab2.png","bg2ab0.png"},  new string[]{"bg2aa1.png","bg2aa2.png","bg2aa0.png"},},
		new string[][]{new string[]{"bg3.png"},     new string[]{"bg3ac1.png","bg3ac2.png","bg3ac1.png"},  new string[]{"bg3ab1.png","bg3ab2.png","bg3ab0.png"},  new string[]{"bg3aa1.png","bg3aa2.png","bg3aa0.png"},},
		new string[][]{new string[]{"bg4.png"},    new string[]{"bg4ac1.png","bg4ac2.png","bg4ac1.png"},  new string[]{"bg4ab1.png","bg4ab2.png","bg4ab0.png"},  new string[]{"bg4aa1.png","bg4aa2.png","bg4aa0.png"},},
		new string[][]{new string[]{"bg5.png"},        new string[]{"bg5ac1.png","bg5ac2.png","bg5ac1.png"},  new string[]{"bg5ab1.png","bg5ab2.png","bg5ab0.png"},  new string[]{"bg5aa1.png","bg5aa2.png","bg5aa0.png"},},
		new string[][]{new string[]{"bg6.png"},        new string[]{"bg6ac1.png","bg6ac2.png","bg6ac1.png"},  new string[]{"bg6ab1.png","bg6ab2.png","bg6ab0.png"},  new string[]{"bg6aa1.png","bg6aa2.png","bg6aa0.png"},},
		new string[][]{new string[]{"bg7.png"},       new string[]{"bg7ac1.png","bg7ac2.png","bg7ac1.png"},  new string[]{"bg7ab1.png","bg7ab2.png","bg7ab0.png"},  new string[]{"bg7aa1.png","bg7aa2.png","bg7aa0.png"},},
		new string[][]{new string[]{"bg8.png"},    new string[]{"bg8ac1.png","bg8ac2.png","bg8ac1.png"},  new string[]{"bg8ab1.png","bg8ab2.png","bg8ab0.png"},  new string[]{"bg8aa1.png","bg8aa2.png","bg8aa0.png"},},
		new string[][]{new string[]{"bg9.png"},     new string[]{"bg9ac1.png","bg9ac2.png","bg9ac1.png"},  new string[]{"bg9ab1.png","bg9ab2.png","bg9ab0.png"},  new string[]{"bg9aa1.png","bg9aa2.png","bg9aa0.png"},},
		new string[][]{new string[]{"bg10.png"},     new string[]{"bg10ac1.png","bg10ac2.png","bg10ac1.png"},  new string[]{"bg10ab1.png","bg10ab2.png","bg10ab0.png"},  new string[]{"bg10aa1.png","bg10aa2.png","bg10aa0.png"},},
		new string[][]{new string[]{"bg11.png"},   new string[]{"bg11ac1.png","bg11ac2.png","bg11ac1.png"},  new string[]{"bg11ab1.png","bg11ab2.png","bg11ab0.png"},  new string[]{"bg11aa1.png","bg11aa2.png","bg11aa0.png"},},
		new string[][]{new string[]{"bg12.png"},   new string[]{"bg12ac1.png","bg12ac2.png","bg12ac1.png"},  new string[]{"bg12ab1.png","bg12ab2.png","bg12ab0.png"},  new string[]{"bg12aa1.png","bg12aa2.png","bg12aa0.png"},},
	};
	//ガレージ　ステージの使用テクスチャ情報
	string[][][] c_TexInfo_BP =
	{
		new string[][]{new string[]{"bg1.png"},       new string[]{"bg1ac1.png","bg1ac2.png","bg1ac1.png"},  new string[]{"bg1ab1.png","bg1ab2.png","bg1ab0.png"},  new string[]{"bg1aa1.png","bg1aa2.png","bg1aa0.png"},},
		new string[][]{new string[]{"bg12.png"},   new string[]{"bg12ac1.png","bg12ac2.png","bg12ac1.png"}, new string[]{"bg12ab1.png","bg12ab2.png","bg12ab0.png"}, new string[]{"bg12aa1.png","bg12aa2.png","bg12aa0.png"},},
		new string[][]{new string[]{"bg11.png"},      new string[]{"bg11ac1.png","bg11ac2.png","bg11ac1.png"}, new string[]{"bg11ab1.png","bg11ab2.png","bg11ab0.png"}, new string[]{"bg11aa1.png","bg11aa2.png","bg11aa0.png"},},
		new string[][]{new string[]{"bg10.png"},    new string[]{"bg10ac1.png","bg10ac2.png","bg10ac1.png"},  new string[]{"bg10ab1.png","bg10ab2.png","bg10ab0.png"},  new string[]{"bg10aa1.png","bg10aa2.png","bg10aa0.png"},},
		new string[][]{new string[]{"bg9.png"},      new string[]{"bg9ac1.png","bg9ac2.png","bg9ac1.png"},  new string[]{"bg9ab1.png","bg9ab2.png","bg9ab0.png"},  new string[]{"bg9aa1.png","bg9aa2.png","bg9aa0.png"},},
		new string[][]{new string[]{"bg8.png"},      new string[]{"bg8ac1.png","bg8ac2.png","bg8ac1.png"},  new string[]{"bg8ab1.png","bg8ab2.png","bg8ab0.png"},  new string[]{"bg8aa1.png","bg8aa2.png","bg8aa0.png"},},
		new string[][]{new string[]{"bg7.png"},      new string[]{"bg7ac1.png","bg7ac2.png","bg7ac1.png"},  new string[]{"bg7ab1.png","bg7ab2.png","bg7ab0.png"},  new string[]{"bg7aa1.png","bg7aa2.png","bg7aa0.png"},},
		new string[][]{new string[]{"bg6.png"},       new string[]{"bg6ac1.png","bg6ac2.png","bg6ac1.png"},  new string[]{"bg6ab1.png","bg6ab2.png","bg6ab0.png"},  new string[]{"bg6aa1.png","bg6aa2.png","bg6aa0.png"},},
		new string[][]{new string[]{"bg5.png"},       new string[]{"bg5ac1.png","bg5ac2.png","bg5ac1.png"},  new string[]{"bg5ab1.png","bg5ab2.png","bg5ab0.png"},  new string[]{"bg5aa1.png","bg5aa2.png","bg5aa0.png"},},
		new string[][]{new string[]{"bg4.png"},       new string[]{"bg4ac1.png","bg4ac2.png","bg4ac1.png"},  new string[]{"bg4ab1.png","bg4ab2.png","bg4ab0.png"},  new string[]{"bg4aa1.png","bg4aa2.png","bg4aa0.png"},},
		new string[][]{new string[]{"bg3.png"},      new string[]{"bg3ac1.png","bg3ac2.png","bg3ac1.png"},  new string[]{"bg3ab1.png","bg3ab2.png","bg3ab0.png"},  new string[]{"bg3aa1.png","bg3aa2.png","bg3aa0.png"},},
		new string[][]{new string[]{"bg2.png"},      new string[]{"bg2ac1.png","bg2ac2.png","bg2ac1.png"},  new string[]{"bg2ab1.png","bg2ab2.png","bg2ab0.png"},  new string[]{"bg2aa1.png","bg2aa2.png","bg2aa0.png"},},
	};

	/// <summary>
	/// Image index shown per 720-unit tile, repeating every 9 tiles: tiles 0 to 7 alternate images
	/// 0 and 1, and tile 8 shows image 2.
	/// </summary>
	int[] c_nScrollInfo = { 0, 1, 0, 1, 0, 1, 0, 1, 2 };
	
	/// <summary>
	/// True once SpriteInit has built every layer's widgets; StageChange clears it until the reload
	/// finishes.
	/// </summary>
	public bool isReady{
		get{return m_bInitialized;}
	}
	
	/// <summary>
	/// Start runs later than AddComponent, so stageNo and parent can still be set on the returned
	/// instance before loading begins.
	/// </summary>
	public static Bg Create(GameObject root)
	{
		return root.AddComponent<Bg>();
	}
	
	/// <summary>
	/// Destroys only the component, which runs OnDestroy and removes the layer objects.
	/// </summary>
	public static void Remove(Bg p_BG)
	{
		Destroy(p_BG);
	}
	
	void Start () {
		m_bInitialized = false;
		
		// Without an explicit parent, the panel hangs under this component's own object.
		if(parent == null){
			parent = this.transform;
		}
		
		// Layers must exist before loading starts, because the sync path can reach SpriteInit
		// inside this same TextureInit call.
		LayerInit();
		TextureInit(stageNo);

		// Needs a child named wndbar carrying a UISprite under scn_game.uiRootBottom; if it is
		// missing, FindChild returns null and this line throws.
		GameObject topbar = scn_game.uiRootBottom.transform.FindChild("wndbar").gameObject;
		Vector2 topbarSize = topbar.GetComponent<UISprite>().localSize;
		// Extra height the bar gains from scaling, truncated to int. Example: a height of 80 at
		// scale 1.25 gives 100 - 80 = 20.
		int Yadjust = (int)(topbarSize.y * AutoScaling.s_fScaling - topbarSize.y);
		// Only the far and near rows move. LayerUpdate reads these offsets every frame, so the
		// shift applies even if the sprites were already built.
		c_LayerOffsetY[2, 0] += Yadjust;
		c_LayerOffsetY[2, 1] += Yadjust;
		c_LayerOffsetY[3, 0] += Yadjust;
		c_LayerOffsetY[3, 1] += Yadjust;
	}
	
	/// <summary>
	/// Each Scroll method clamps the scroll Y to c_YMin..c_YMax, and LayerUpdate maps that range to
	/// 0..1.
	/// </summary>
	float c_YMin = 0;
	/// <summary>
	/// Largest distance pos may move in a single ScrollUpdate call.
	/// </summary>
	public float c_ScrollDeltaLimit = 10;
	float c_YMax = 200;
	
	
	/// <summary>
	/// pos is the eased scroll position that Update draws from, and targetPos is where it is
	/// heading. deltaPos is the last frame's movement, and lastPos is the pos it was measured from.
	/// </summary>
	Vector3 pos;
	Vector3 targetPos;
	Vector3 lastPos;
	Vector3 deltaPos;
	
	void LayerInit(){
		panel = new GameObject("BG_Panel"+stageNo).AddComponent<UIPanel>();
		panel.tag = s_Tag;
		panel.transform.parent = parent;
		panel.transform.localPosition = Vector3.zero;
		panel.transform.localScale = Vector3.one;
		
		
		for(int i=0; i<4; i++){
			layers[i] = new GameObject("BG_Layer_"+i).transform;
			layers[i].parent = panel.transform;
			// Places each layer at its column-0 offset; LayerUpdate overwrites this every frame
			// once ready, while layer 0 keeps it.
			CSTransform.SetPos_Y(layers[i].transform,c_LayerOffsetY[i, 0], true);	//※
			layers[i].transform.localScale = Vector3.one;
		}
	}
	
	/// <summary>
	/// Destroying each layer object also destroys the UI sprites parented under it.
	/// </summary>
	void LayerRelease(){

		for(int i=0; i<4; i++){
			if(layers[i]!=null){
				Destroy(layers[i].gameObject);
			}
		}
	}

	void TextureInit(int p_nStageNo){
		// Started by name so StageChange can stop an earlier run before it calls this again.
		StartCoroutine("TextureInit_Exec" ,p_nStageNo);
	}

	/// <summary>
	/// Stores the stage, picks its file table, loads every image one at a time, and calls
	/// SpriteInit after the last. Each image is tagged layer*100+index so the async callback can
	/// find its slot. For example, near layer 3, index 2 gets 302, which decodes as 302/100 = 3 and
	/// 302%100 = 2, so each layer holds at most 100 images.
	/// </summary>
	System.Collections.IEnumerator TextureInit_Exec(int p_nStageNo){
		stageNo = p_nStageNo;
		string[][] stageTex = null;
		// Endless and ranking modes index c_TexInfo_EJ and Burarinpic indexes c_TexInfo_BP by
		// stageNo, which must be 0 to 11. stageTex is used unchecked below, so one of these flags
		// must be set.
		if( def.isEndlessJourney
		||  def.isRanking)
		{
			//エンドレスジャーニー　ランキング

			stageTex = c_TexInfo_EJ[stageNo];
		}
		else if(def.isBurarinpic)
		{
			//ガレージ

			stageTex = c_TexInfo_BP[stageNo];
		}

		// Counts down to zero; every stage row holds 1+3+3+3 = 10 names, so ten loads are
		// expected.
		int a_nNeedTexNum = 0;

		for(int i = 0; i<4; i++){
			// Fresh arrays per layer, sized from the table, so a stage change never reuses old
			// slots.
			textures[i] = new Texture2D[stageTex[i].Length];
			sprites[i] = new Sprite[stageTex[i].Length];
			a_nNeedTexNum += stageTex[i].Length;
		}
		
		// Set by the callback; the loop waits on it, so only one async load is in flight at a
		// time.
		bool a_bEnd = false;

		LoadTextureAsync.OnTextureLoaded textureLoaded = (Texture2D tex2d  ,int tag) =>
		{
			int layerNo = tag / 100;
			int texID = tag % 100;
			// Repeat wrap is set before the sprite is made from the texture.
			tex2d.wrapMode = TextureWrapMode.Repeat;
			textures[layerNo][texID] = tex2d;
			sprites[layerNo][texID] = SpriteCreate(tex2d);
			--a_nNeedTexNum;
			// Only the final callback builds the widgets, so SpriteInit finds every sprite slot
			// filled.
			if(a_nNeedTexNum <= 0){
				SpriteInit();
				s_bLoadEnd = true;
			}

			a_bEnd = true;
		};

		for( int layerId=0 ; layerId<4; layerId++ ){
			for( int imgNo=0; imgNo<stageTex[layerId].Length; imgNo++ ){
				int a_nTag = (layerId*100)+imgNo;

				if(def.c_bLoadAsync_Bg){
					// The async loader gets the full name with .png; the sync path below strips it
					// first.
					ResourceManager.PngTextureLoadFromStreamingAssetsAsync(stageTex[layerId][imgNo] ,a_nTag,textureLoaded);
	                while(!a_bEnd){
	                    yield return 0;
	                }
	                // Reset before the next request so the wait blocks again.
	                a_bEnd = false;
				}
	            else
	            {
					// stageTex is a row of the shared table, so this rewrites the stored name.
					// Later loads of the same stage find no .png, and Replace leaves the name as
					// is.
					stageTex[layerId][imgNo] = stageTex[layerId][imgNo].Replace(".png" ,string.Empty);
	            	Texture2D tex = ResourceManager.PngTextureLoadFromStreamingAssets	(
							                stageTex[layerId][imgNo]
							                ,null
					);

					tex.wrapMode = TextureWrapMode.Repeat;
					textures[layerId][imgNo] = tex;
					sprites[layerId][imgNo] = SpriteCreate(tex);


					// Same countdown as the callback; on this path the whole loop can finish
					// before the first yield.
					--a_nNeedTexNum;
					if(a_nNeedTexNum <= 0){
						SpriteInit();
						s_bLoadEnd = true;
					}

					while(tex == null){
						yield return 0;
					}
	            }
			}
		}
		yield return 0;
	}
	/// <summary>
	/// Destroys the sprites before the textures they were made from, then nulls each layer's slot.
	/// All four slots must already have been allocated by TextureInit_Exec.
	/// </summary>
	void TextureRelease(){
		for( int layerNo=0; layerNo< sprites.GetLength(0); layerNo++ ){
			for( int imgNo=0; imgNo<sprites[layerNo].GetLength(0); imgNo++ ){
				Destroy(sprites[layerNo][imgNo]);
			}
			sprites[layerNo] = null;
		}
		
		for( int layerNo=0; layerNo<textures.GetLength(0); layerNo++ ){
			for( int imgNo=0; imgNo<textures[layerNo].GetLength(0); imgNo++ ){
				Destroy(textures[layerNo][imgNo]);
			}
			textures[layerNo] = null;
		}
	}
	
	/// <summary>
	/// Builds the widgets from the loaded sprites: one backdrop on layer 0 and three tiles on each
	/// other layer. Depth is c_DepthBG plus the layer number, so nearer layers draw on top.
	/// LayerUpdate replaces the images chosen here on the first frame after m_bInitialized turns
	/// true.
	/// </summary>
	void SpriteInit(){
		uiSprites = new UI2DSprite[4][];
		int layerNo = 0;
		
		UI2DSprite spriteA,spriteB,spriteC;
		
		layerNo = 0 ;
		//スプライト作成
		spriteA = UISpriteCreate(sprites[layerNo][0] ,def.c_DepthBG ,layers[layerNo] ,"BG_Gra");
		// LayerUpdate never moves layer 0, so it gets AutoScaling, and its edges are anchored to
		// parent with zero offsets instead.
		spriteA.gameObject.AddComponent<AutoScaling>().Setting(true,true);
		spriteA.GetComponent<UI2DSprite>().pivot = UIWidget.Pivot.Center;
		if(parent != null){
			spriteA.SetAnchor(parent.gameObject, 0, 0, 0, 0);
			spriteA.UpdateAnchors();
		}
		uiSprites[layerNo] = new UI2DSprite[1];
		uiSprites[layerNo][0] = spriteA;
		
		
		
		layerNo =1;
		//スプライト作成
		spriteA = UISpriteCreate(sprites[layerNo][0] ,def.c_DepthBG +layerNo ,layers[layerNo] ,"BG_Cloud");
		spriteB = UISpriteCreate(sprites[layerNo][1] ,def.c_DepthBG +layerNo ,layers[layerNo] ,"BG_Cloud");
		// The third cloud tile starts with image 0 again; the near tiles below start with images
		// 0, 1, 1.
		spriteC = UISpriteCreate(sprites[layerNo][0] ,def.c_DepthBG +layerNo ,layers[layerNo] ,"BG_Cloud");
		
		if(parent != null){
			Transform_Set(spriteA ,spriteB ,spriteC);
		}



		uiSprites[layerNo] = new UI2DSprite[3];
		uiSprites[layerNo][0] = spriteA;
		uiSprites[layerNo][1] = spriteB;
		uiSprites[layerNo][2] = spriteC;
		
		
		layerNo = 2;
		//スプライト作成
		spriteA = UISpriteCreate(sprites[layerNo][0] ,def.c_DepthBG +layerNo ,layers[layerNo] ,"BG_Far");
		spriteB = UISpriteCreate(sprites[layerNo][1] ,def.c_DepthBG +layerNo ,layers[layerNo] ,"BG_Far");
		spriteC = UISpriteCreate(sprites[layerNo][2] ,def.c_DepthBG +layerNo ,layers[layerNo] ,"BG_Far");
		
		if(parent != null){
			Transform_Set(spriteA ,spriteB ,spriteC);
		}





		uiSprites[layerNo] = new UI2DSprite[3];
		uiSprites[layerNo][0] = spriteA;
		uiSprites[layerNo][1] = spriteB;
		uiSprites[layerNo][2] = spriteC;



		
		
		
		layerNo = 3;
		//スプライト作成
		spriteA = UISpriteCreate(sprites[layerNo][0] ,def.c_DepthBG +layerNo ,layers[layerNo] ,"BG_Near");
		spriteB = UISpriteCreate(sprites[layerNo][1] ,def.c_DepthBG +layerNo ,layers[layerNo] ,"BG_Near");
		spriteC = UISpriteCreate(sprites[layerNo][1] ,def.c_DepthBG +layerNo ,layers[layerNo] ,"BG_Near");
		
		if(parent != null){
			Transform_Set(spriteA ,spriteB ,spriteC);
		}



		uiSprites[layerNo] = new UI2DSprite[3];
		uiSprites[layerNo][0] = spriteA;
		uiSprites[layerNo][1] = spriteB;
		uiSprites[layerNo][2] = spriteC;
		
		
		m_bInitialized = true;

		// Leaves the panel inactive, so nothing is drawn until it is activated. The panel is a
		// separate object from this component, so this component's Update keeps scrolling
		// meanwhile.
		panel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// いまやってるは、ガレージの奴。
	/// </summary>
	/// <param name="sp0">Sprite 0.</param>
	/// <param name="sp1">Sprite 1.</param>
	/// <param name="sp2">Sprite 2.</param>
	public void Transform_Set(UI2DSprite sp0 ,UI2DSprite sp1 ,UI2DSprite sp2){
		
		// Places the tiles by their bottom-left pivots: sp2 at minus half the width, sp0 720 to
		// the right of it, and sp1 1440 to the right of it. With a width of 1280, that is -640, 80
		// and 800. LayerUpdate fills slot 0 with the current tile's image, slot 1 with the next
		// and slot 2 with the previous, matching this middle, right, left order.
		float effectArea = def.c_fFactWidth / 2;
		sp0.transform.localPosition = new Vector3(-effectArea+720,0,0);//720x480　最低量指定解像度　
		sp1.transform.localPosition = new Vector3(-effectArea+720+720,0,0);
		sp2.transform.localPosition = new Vector3(-effectArea,0,0);

		if(def.isBurarinpic){
			CSTransform.SetScale_X(sp0.transform, 1f);
			CSTransform.SetScale_X(sp1.transform, 1f);
			CSTransform.SetScale_X(sp2.transform, 1f);
		}
	}
	
	/// <summary>
	/// Null-safe at both levels, so it can run even if SpriteInit never did; it destroys each
	/// widget's object and finally leaves uiSprites null.
	/// </summary>
	void SpriteRelease(){
		if(uiSprites == null){return;}
		for( int layerNo=0; layerNo < uiSprites.GetLength(0); layerNo++ ){
			if(uiSprites[layerNo]==null){continue;}
			for( int imgNo=0; imgNo<uiSprites[layerNo].GetLength(0); imgNo++ ){
				Destroy(uiSprites[layerNo][imgNo].gameObject);
				uiSprites[layerNo][imgNo] = null;
			}
			uiSprites[layerNo] = null;
		}
		uiSprites = null;
	}
	
	/// <summary>
	/// スプライトを作る。
	/// </summary>
	/// <returns>The create.</returns>
	/// <param name="tex">Tex.</param>
	Sprite SpriteCreate(Texture2D tex){
		
		// The sprite covers the whole texture, with a bottom-left pivot at 100 pixels per unit.
		float a_Pixel = 100;
		
		Vector2 pivot = Vector2.zero;
		Rect rect = new Rect(0,0, tex.width ,tex.height);
		return Sprite.Create(tex, rect, pivot ,a_Pixel);
	}
	
	/// <summary>
	/// Creates a named widget under p_Parent and sizes it to the sprite's pixel size with
	/// MakePixelPerfect. It copies the parent's Unity layer so the same camera draws it, and zeroes
	/// the position after parenting, so callers place it afterwards.
	/// </summary>
	UI2DSprite UISpriteCreate(Sprite p_Sp ,int p_nDepth ,Transform p_Parent=null ,string p_Name="UISprite"){
		UI2DSprite a_uiSP = new GameObject(p_Name).AddComponent<UI2DSprite>();
		
		a_uiSP.gameObject.transform.parent = p_Parent;
		
		a_uiSP.sprite2D = p_Sp;
		a_uiSP.pivot = UIWidget.Pivot.BottomLeft;
		a_uiSP.depth = p_nDepth;
		a_uiSP.MakePixelPerfect();
		
		if(p_Parent != null){
			a_uiSP.gameObject.layer = p_Parent.gameObject.layer;
		}
		
		a_uiSP.transform.localPosition = Vector3.zero;
		return a_uiSP;
	}
	
	/// <summary>
	/// Jumps straight to (x, y) and zeroes deltaPos, so the first ScrollUpdate reports no movement
	/// from an old position.
	/// </summary>
	public void ScrollInit(float x, float y){
		ScrollSet(x ,y);
		
		lastPos = pos;
		deltaPos = Vector3.zero;
	}
	
	/// <summary>
	/// Snaps both target and pos. Unlike ScrollInit, it keeps lastPos, so the next ScrollUpdate's
	/// deltaPos includes the jump.
	/// </summary>
	public void ScrollSet(float x, float y){
		targetPos = new Vector3(x, y, 0);
		
		if(targetPos.y < c_YMin)
		{ targetPos.y = c_YMin; }
		if(targetPos.y > c_YMax)
		{ targetPos.y = c_YMax; }

		pos = targetPos;
	}
	
	/// <summary>
	/// Moves only the target, by a relative step; the local deltaPos hides the field of the same
	/// name. Y is clamped, X is not.
	/// </summary>
	public void ScrollAdd(float x, float y){
		
		Vector3 deltaPos = new Vector3(x, y, 0);
		targetPos += deltaPos;

		if(targetPos.y < c_YMin)
		{ targetPos.y = c_YMin; }
		if(targetPos.y > c_YMax)
		{ targetPos.y = c_YMax; }
	}
	
	/// <summary>
	/// Sets an absolute target without snapping; ScrollUpdate eases pos toward it.
	/// </summary>
	public void ScrollTo(float x, float y){
		targetPos = new Vector3(x, y, 0);
		
		if(targetPos.y < c_YMin)
		{ targetPos.y = c_YMin; }
		if(targetPos.y > c_YMax)
		{ targetPos.y = c_YMax; }
	}
	
	public void ScrollUpdate(float deltaTime){
		
		// Lerp with 0.1 eases toward the target by a tenth per frame. The step ignores deltaTime,
		// so the speed depends on frame rate.
		Vector3 movePos = Vector3.Lerp( pos, targetPos,0.1f );
		Vector3 delta = movePos - pos;
		
		// Caps the step. For example, pos (0,0) with target (500,0) gives a lerped step of 50,
		// which is cut to c_ScrollDeltaLimit, 10 by default.
		if(delta.magnitude > c_ScrollDeltaLimit){
			
			delta.Normalize();
			delta *= c_ScrollDeltaLimit;
			movePos = pos + delta;
		}
		
		pos = movePos;
		
		// deltaPos records the actual movement after the cap.
		deltaPos = pos - lastPos;
		lastPos = pos;
	}
	
	void Update () {
		// Nothing runs until SpriteInit has finished, since LayerUpdate needs the widgets.
		if (m_bInitialized==false) { return; }

		ScrollUpdate(Time.deltaTime);
		
		//キャラの移動は即なので　背景をスクロールずらして修正する。
		
		Vector3 a_Cloud_Pos = new Vector3(pos.x *0.5f ,pos.y);
		// Clouds move at half the scroll X, far at 0.3 and near at 0.75. All three share the
		// scroll Y, and layer 0 is not scrolled.
		LayerUpdate(1,a_Cloud_Pos);
		
		//背景も動かすんだけど、キャラが動く分と追いつくまで時間がかかるので、前フレーム伝搬問題をおこす。
		//これは、リロードの差のタイミングを考えればあまり気にしないでいいものなのか
		
		Vector3 a_Far_Pos = new Vector3(pos.x *0.3f ,pos.y);
		LayerUpdate(2,a_Far_Pos);
		
		Vector3 a_Near_Pos = new Vector3(pos.x *0.75f ,pos.y);
		LayerUpdate(3,a_Near_Pos);
	}

	/// <summary>
	/// Includes inactive widgets, so it still finds them while SpriteInit has the panel switched
	/// off.
	/// </summary>
	public UI2DSprite[] Sprites_AllGet(){
		return panel.GetComponentsInChildren<UI2DSprite>(true);
	}

	/// <summary>
	/// Collects the widgets once at the start, so ones built later are not faded. The fraction fed
	/// to def.Linear is elapsed/p_fFadeTime: 0.5 s at 0.1 s per frame gives 0.2, 0.4 and so on.
	/// Only alpha changes; the colour is kept.
	/// </summary>
	public IEnumerator FadeIn(float p_fFadeTime){
		float a_fTime = 0;

		UI2DSprite[] a_Sprites = Sprites_AllGet();
		while(a_fTime <p_fFadeTime){
			a_fTime += Time.deltaTime;
			float a_fDiv = 0;
			if(p_fFadeTime == 0){
				a_fDiv = 1.0f;
			}else{
				a_fDiv = a_fTime * (1.0f/p_fFadeTime);
			}
			float a_fAlpha = def.Linear(0.0f ,1.0f ,a_fDiv);
			for(int i=0; i<a_Sprites.Length; i++){
				a_Sprites[i].color = new Color(a_Sprites[i].color.r ,a_Sprites[i].color.g ,a_Sprites[i].color.b ,a_fAlpha);
			}
			yield return 0;
		}
		yield return 0;
	}
	
	/// <summary>
	/// Same loop as FadeIn but from 1 toward 0, with the reciprocal of the duration worked out
	/// first and then multiplied by the elapsed time.
	/// </summary>
	public IEnumerator FadeOut(float p_fFadeTime){
		float a_fTime = 0;
		UI2DSprite[] a_Sprites = Sprites_AllGet();
		while(a_fTime <p_fFadeTime){
			a_fTime += Time.deltaTime;

			float a_fDiv = 0;
			if(p_fFadeTime == 0){
				a_fDiv = 1.0f;
			}else{
				a_fDiv = 1.0f/p_fFadeTime;

			}
			float a_fAlpha = def.Linear(1.0f ,0.0f ,a_fTime * a_fDiv);
			for(int i=0; i<a_Sprites.Length; i++){
				a_Sprites[i].color = new Color(a_Sprites[i].color.r ,a_Sprites[i].color.g ,a_Sprites[i].color.b ,a_fAlpha);
			}
			yield return 0;
		}
		yield return 0;
	}

	
	/// <summary>
	/// Maps Y to the layer's offset range, and X to a tile shift plus an image choice. Example,
	/// cloud layer with p_Pos (1500, 100): r = 100/200 = 0.5, so Y = -150 + (-40 * 0.5) = -170. The
	/// tile is x = 2 and X = 1500 % 720 = 60. The images come from c_nScrollInfo[2], [3] and [1],
	/// which gives 0, 1 and 1.
	/// </summary>
	void LayerUpdate(int p_nLayerNo ,Vector3 p_Pos){
		float r = (p_Pos.y-c_YMin) / (c_YMax - c_YMin);
		if(r<0){ r=0; }
		if(r>1){ r=1; }

		// For a negative X, % keeps the sign and Abs folds the tile count, so -1500 gives tile 2
		// and X = -60, mirroring the right side.
		int x = Mathf.Abs((int)(p_Pos.x / 720));

		p_Pos.x = p_Pos.x % 720f;
		p_Pos.x = (int)p_Pos.x;
		p_Pos.y = (int)(c_LayerOffsetY[p_nLayerNo, 0] + (c_LayerOffsetY[p_nLayerNo, 1] - c_LayerOffsetY[p_nLayerNo, 0]) * r);
		p_Pos.z = (int)p_Pos.z;


		int layerMax = c_nScrollInfo.Length;
		// Adding layerMax keeps the -1 neighbour index non-negative at x = 0: (9 + 0 - 1) % 9 = 8,
		// which selects image 2.
		int i = c_nScrollInfo[(layerMax + x + 0) % layerMax];
		int i1 = c_nScrollInfo[(layerMax + x + 1) % layerMax];
		int i2 = c_nScrollInfo[(layerMax + x - 1) % layerMax];

		uiSprites[p_nLayerNo][0].sprite2D = sprites[p_nLayerNo][i];
		if(uiSprites[p_nLayerNo][0]!=null){
			uiSprites[p_nLayerNo][0].MakePixelPerfect();
		}
		
		uiSprites[p_nLayerNo][1].sprite2D = sprites[p_nLayerNo][i1];
		if(uiSprites[p_nLayerNo][1]!=null){
			uiSprites[p_nLayerNo][1].MakePixelPerfect();
		}


		if(uiSprites[p_nLayerNo].Length>2){
			uiSprites[p_nLayerNo][2].sprite2D = sprites[p_nLayerNo][i2];
			if(uiSprites[p_nLayerNo][2]!=null){
				uiSprites[p_nLayerNo][2].MakePixelPerfect();
			}
		}

		if(layers[p_nLayerNo]!=null){
			layers[p_nLayerNo].transform.localPosition = p_Pos;
		}
		
	}
	
	/// <summary>
	/// Order matters. Clearing the flag first stops Update reaching LayerUpdate, and the named
	/// coroutine is stopped so an earlier load in progress does not continue. Widgets are released
	/// before the sprites and textures they show.
	/// </summary>
	public void StageChange(int p_nStageNo){
		m_bInitialized = false;
		StopCoroutine("TextureInit_Exec");
		SpriteRelease();
		TextureRelease();
		// Resources.UnloadUnusedAssets runs asynchronously, and its operation is not awaited
		// before the reload starts.
		Resources.UnloadUnusedAssets();
		TextureInit(p_nStageNo);
	}
	
	
	/// <summary>
	/// Removes the layer objects whenever the component goes, whether through Remove or because its
	/// object is destroyed.
	/// </summary>
	void OnDestroy(){
		m_bInitialized = false;
		LayerRelease();
	}
	
}
