/*
 * Drives a modal dialog built from a prefab. Static factories load or take the prefab, instantiate
 * it under a parent panel and configure it, after which Open and Close animate it and report each
 * status change through one delegate. Awake runs when the instance is created active; it finds the
 * named child parts, hides the object and marks it Closed, so nothing shows until Open. Open moves
 * the dialog from Closed to Opening, and the tween's completion moves it to Opened. Only while
 * Opened do the button handlers report a press and call Close, which goes through Closing to
 * Closed, then deactivates and destroys the object.
 */
using UnityEngine;

public class DialogManager : MonoBehaviour
{
    /// <summary>
    /// Only Opening, Opened, Closing and Closed are ever stored as the dialog's state; the three
    /// push values are passed to the delegate and never stored.
    /// </summary>
    public enum eStatus
    {
	    Opening,
	    Opened,
	    Closing,
	    Closed,
	    OKDidPush,
	    CancelDidPush,
        OtherDidPush,
    }

    /// <summary>
    /// Alert keeps only the OK button, centred; YesNo hides the Other button's sprite and label;
    /// Custom leaves the prefab's buttons as they are.
    /// </summary>
    public enum eType
    {
	    Alert,
	    YesNo,
        Custom,
    }
	
	
	public delegate void OnStatusChanged( DialogManager sender, eStatus p_Status );
    /// <summary>
    /// The listener is a single delegate, not an event, so setting del replaces it; Initialize
    /// overwrites it with the factory's argument, so a set made after Create wins.
    /// </summary>
    public OnStatusChanged   del
    {
	    set { m_Delegate = value; }
	    get { return m_Delegate; }
    }
	
	
	private eStatus         m_Status;
    private GameObject      m_Scroll = null;
    private Vector3         m_OrgPos = Vector3.zero;

	private UISprite		m_FadeColorSet;

	private UISprite		m_TitleBgSprite;
	private UILabel			m_TitleLabel;
	
	private UISprite		m_MessageBgSprite;
	private UILabel			m_MessageLabel;
    
    private GameObject      m_OKButton;
	private UISprite		m_OKButtonSprite;
	private UILabel			m_OKButtonLabel;

    private GameObject      m_CancelButton;
	private UISprite		m_CancelButtonSprite;
	private UILabel			m_CancelButtonLabel;

    private GameObject      m_OtherButton;
	private UISprite		m_OtherButtonSprite;
	private UILabel			m_OtherButtonLabel;

    /// <summary>
    /// Set by Initialize, so every dialog made through Create is destroyed after its close
    /// animation.
    /// </summary>
    private bool            m_bDestroyAtClose;

    private OnStatusChanged m_Delegate;

    /// <summary>
    /// The name-based overloads load the prefab from the GUI resource group and forward to the
    /// prefab overload; every factory ends in Create with a prefab.
    /// </summary>
    public static DialogManager CreateYesNo( UIPanel p_ParentPanel,
											 float p_Depth,
										     string p_PrefabName,
										     string p_Title,
										     string p_Message,
										     OnStatusChanged p_Delegate = null )
    {
	    GameObject objPrefab = ResourceManager.PrefabLoad( p_PrefabName, ResourceManager.eGroup.GUI );
	
	    return CreateYesNo( p_ParentPanel,
						    p_Depth,
						    objPrefab,
						    p_Title,
						    p_Message,
						    p_Delegate );
    }
    
    
    public static DialogManager CreateYesNo( UIPanel p_ParentPanel,
											 float p_Depth,
										     GameObject p_Prefab,
										     string p_Title,
										     string p_Message, 
										     OnStatusChanged p_Delegate = null )
    {
	    return Create( p_ParentPanel,
					   p_Depth,
					   p_Prefab,
					   eType.YesNo,
					   p_Title,
					   p_Message,
					   p_Delegate );
   }
    
    
    public static DialogManager CreateAlert( UIPanel p_ParentPanel,
											 float p_Depth,
											 string p_PrefabName,
										     string p_Title,
										     string p_Message,
										     OnStatusChanged p_Delegate = null )
    {
	    GameObject objPrefab = ResourceManager.PrefabLoad( p_PrefabName, ResourceManager.eGroup.GUI );
	
	    return CreateAlert( p_ParentPanel,
							p_Depth,
							objPrefab,
							p_Title,
							p_Message,
							p_Delegate );
    }
    
    
    public static DialogManager CreateAlert( UIPanel p_ParentPanel,
											 float p_Depth,
										     GameObject p_Prefab,
										     string p_Title,
										     string p_Message,
										     OnStatusChanged p_Delegate = null )
    {
	    return Create( p_ParentPanel,
					   p_Depth,
					   p_Prefab,
					   eType.Alert,
					   p_Title,
					   p_Message,
					   p_Delegate );
    }
    
    
    public static DialogManager CreateCustom( UIPanel p_ParentPanel,
											  float p_Depth,
											  string p_PrefabName,
										      string p_Title,
										      string p_Message,
										      OnStatusChanged p_Delegate = null )
    {
	    GameObject objPrefab = ResourceManager.PrefabLoad( p_PrefabName, ResourceManager.eGroup.GUI );
	
	    return CreateCustom( p_ParentPanel,
							 p_Depth,
							 objPrefab,
							 p_Title,
							 p_Message,
							 p_Delegate );
    }
    
    
    public static DialogManager CreateCustom( UIPanel p_ParentPanel,
											  float p_Depth,
										      GameObject p_Prefab,
										      string p_Title,
										      string p_Message,
										      OnStatusChanged p_Delegate = null )
    {
	    return Create( p_ParentPanel,
					   p_Depth,
					   p_Prefab,
					   eType.Custom,
					   p_Title,
					   p_Message,
					   p_Delegate );
    }
	
	
	public static DialogManager Create( UIPanel p_ParentPanel,
										float p_Depth,
										string p_PrefabName,
										eType p_Type,
										string p_Title,
										string p_Message,
										OnStatusChanged p_Delegate = null )
	{
	    GameObject objPrefab = ResourceManager.PrefabLoad( p_PrefabName, ResourceManager.eGroup.GUI );
	
	    return Create( p_ParentPanel,
					   p_Depth,
					   objPrefab,
					   p_Type,
					   p_Title,
					   p_Message,
					   p_Delegate );
    }
    
    
    /// <summary>
    /// The float depth is truncated to int and written to the UIPanel on the dialog's root, which
    /// must exist; the position is zeroed after parenting so the dialog sits at the parent panel's
    /// origin.
    /// </summary>
    public static DialogManager Create( UIPanel p_ParentPanel,
										float p_Depth,
									    GameObject p_Prefab,
									    eType p_Type,
									    string p_Title,
									    string p_Message,
									    OnStatusChanged p_Delegate = null )
    {
        // Instantiating an active prefab runs Awake here, so the child references and the Closed
        // state exist before Initialize runs below.
        GameObject objDialog = Instantiate( p_Prefab ) as GameObject;

		if( p_ParentPanel != null )
		    GameUtils.AttachChild( p_ParentPanel.gameObject, objDialog );
	
		objDialog.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );

	    DialogManager scriptDialog = objDialog.GetComponent<DialogManager>();
	    // A prefab without the script gets one added, and its Awake runs during AddComponent while
	    // the object is still active.
	    if( scriptDialog == null )
		    scriptDialog = objDialog.AddComponent<DialogManager>();

		scriptDialog.GetComponent<UIPanel>().depth = (int)p_Depth;
	
		if( p_ParentPanel != null )
		    GameUtils.LayerSet( objDialog, p_ParentPanel.gameObject.layer );
	
	    scriptDialog.Initialize( p_Type, p_Title, p_Message, p_Delegate );

	    return scriptDialog;
    }
    
    
    private void Initialize( eType p_Type, string p_Title, string p_Message, OnStatusChanged p_Delegate )
    {
	    m_Delegate = p_Delegate;
	
	    if( m_TitleBgSprite != null && m_TitleLabel != null )
	    {
		    // If either the title label or its background is missing, this block is skipped and
		    // the prefab's title stays as it was; otherwise a null title hides both.
		    if( p_Title == null )
		    {
			    m_TitleLabel.enabled = false;
			    m_TitleBgSprite.enabled = false;
		    }
		    else
		    {
			    // The label's local scale is captured before the text is set and written back
			    // afterwards, so any scale change caused by the assignment is undone; the message
			    // label below is handled the same way.
			    Vector3 scale = m_TitleLabel.gameObject.transform.localScale;
                m_TitleLabel.text = p_Title;
               
                m_TitleLabel.gameObject.transform.localScale = scale;
		    }
	    }
	
	    if( m_MessageLabel != null )
	    {
		    // A null message becomes empty, so the prefab's placeholder text is cleared rather
		    // than kept.
		    if( p_Message == null )
			    p_Message = string.Empty;
		
		    Vector3 scale = m_MessageLabel.gameObject.transform.localScale;
            m_MessageLabel.text = p_Message;
            
            m_MessageLabel.gameObject.transform.localScale = scale;
	    }
	
	    switch( p_Type )
	    {
	    case eType.Alert:
		    {
                if (m_CancelButton != null)
                {
                    m_CancelButton.SetActive(false);
                }

                if (m_OtherButton != null)
                {
                    m_OtherButton.SetActive(false);
                }

                if (m_OKButton != null)
                {
                    Vector3 p = m_OKButton.transform.localPosition;
                    // With the other buttons hidden, the OK button is moved to x 0 and keeps its y
                    // and z.
                    p.x = 0;
                    m_OKButton.transform.localPosition = p;
                }
            }
		    break;
	    case eType.YesNo:
		    {
                // Only the sprite and label are disabled here; the Other button object itself
                // stays active.
                if (m_OtherButtonLabel != null)
                {
                    m_OtherButtonLabel.enabled = false;
                }

                if (m_OtherButtonSprite != null)
                {
                    m_OtherButtonSprite.enabled = false;
                }
            }
		    break;
	    case eType.Custom:
		    break;
	    }
	
	    m_bDestroyAtClose = true;
    }
    

	// set アルファベットの表示できるフォントをセットする
	public DialogManager SetMessageFont( UIFont font )
	{
		// Requires the MessageLabel child found in Awake, and returns the dialog so this call can
		// be chained after a factory call.
		m_MessageLabel.bitmapFont = font;

        m_MessageLabel.MakePixelPerfect();

		return this;
	}


    /// <summary>
    /// Acts only from Closed; in any other state the call just returns the dialog.
    /// </summary>
    public DialogManager Open()
    {
        if( m_Status == eStatus.Closed )
        {
            // Activation must come first, because Awake leaves the object inactive; the first
            // activation also runs Start, which sizes the fade sprite and collider.
            gameObject.SetActive( true );
			
			// 下地の黒塗りをふあーっとします
			TweenAlpha.Begin (m_FadeColorSet.gameObject, 0.5f, 0.8f);

            m_Status = eStatus.Opening;
            SendStatus( m_Status );
	
		    Vector3 scale = Vector3.zero;
	        // ScaleFrom sets the Scroll part to zero scale and grows it back to its current scale
	        // over 0.5 s; on completion iTween calls onOpened by name on this object, so that
	        // private method must keep its name.
	        iTween.ScaleFrom( m_Scroll, iTween.Hash( "scale", scale, "islocal", true,
												     "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce,
												     "looptype", iTween.LoopType.none,
												     "oncomplete", "onOpened", "oncompletetarget", gameObject ) );
	    }
	
	    return this;
    }
    
    
    /// <summary>
    /// Does nothing when no listener is set.
    /// </summary>
    private void SendStatus( eStatus p_Status )
    {
        if( m_Delegate != null )
            m_Delegate( this, p_Status );
    }


    private void onOpened()
    {
        m_Status = eStatus.Opened;
        SendStatus( m_Status );
    }


    public void Close()
    {
        // Closing only works from Opened; the buttons take no press before that.
        if( m_Status == eStatus.Opened )
        {
			// 黒塗りのオフリオフ
			TweenAlpha.Begin (m_FadeColorSet.gameObject, 0.5f, 0.0f);

            m_Status = eStatus.Closing;
            SendStatus( m_Status );

            Vector3 scale = Vector3.zero;
		    // ScaleTo shrinks the Scroll part to zero over 0.5 s, then calls onClosed by name on
		    // this object.
		    iTween.ScaleTo( m_Scroll, iTween.Hash( "scale", scale, "islocal", true,
												   "time", 0.5f, "easetype", iTween.EaseType.easeOutBounce,
												   "looptype", iTween.LoopType.none,
												   "oncomplete", "onClosed", "oncompletetarget", gameObject ) );
        }
    }


    /// <summary>
    /// The object is deactivated before Closed is sent, so the listener sees it hidden; Destroy
    /// takes effect at the end of the frame, after the report.
    /// </summary>
    private void onClosed()
    {
        m_Status = eStatus.Closed;
        gameObject.SetActive( false );

        SendStatus( m_Status );

        if( m_bDestroyAtClose == true )
        {
            Object.Destroy( this.gameObject );
        }
    }


    /// <summary>
    /// Each part is looked up by its child name under this object, and a name that is not found
    /// leaves its field null. Open and Close need the Scroll and Fade parts, and SetMessageFont
    /// needs MessageLabel.
    /// </summary>
    void Awake()
    {
        GameObject obj;

        Transform trans = GameUtils.FindTransform( "Scroll", this.gameObject.transform, null );
        if( trans != null )
        {
            m_Scroll = trans.gameObject;
            m_OrgPos = m_Scroll.transform.localPosition;
        }


		trans = GameUtils.FindTransform( "Fade", this.gameObject.transform, null );
		if( trans != null )
		{
			m_FadeColorSet = trans.gameObject.GetComponent<UISprite>();
			// The clear colour makes the backdrop start fully transparent, and Open tweens its
			// alpha up to 0.8.
			m_FadeColorSet.color = Color.clear;
		}


        trans = GameUtils.FindTransform( "OKButton", this.gameObject.transform, null );
        if( trans != null )
        {
            obj = trans.gameObject;
        }
	    else
	    {
	        obj = null;
	    }

        if( obj != null )
        {
            m_OKButton       = obj;
		    // GetComponentInChildren checks the button object itself first, then its children, and
		    // takes the first match.
		    m_OKButtonSprite = obj.GetComponentInChildren<UISprite>();
		    m_OKButtonLabel  = obj.GetComponentInChildren<UILabel>();
        }


        trans = GameUtils.FindTransform( "CancelButton", this.gameObject.transform, null );
        if( trans != null )
        {
            obj = trans.gameObject;
        }
	    else
	    {
	        obj = null;
	    }

        if( obj != null )
        {
            m_CancelButton       = obj;
		    m_CancelButtonSprite = obj.GetComponentInChildren<UISprite>();
		    m_CancelButtonLabel  = obj.GetComponentInChildren<UILabel>();
        }


        trans = GameUtils.FindTransform( "OtherButton", this.gameObject.transform, null );
        if( trans != null )
        {
            obj = trans.gameObject;
        }
	    else
	    {
	        obj = null;
	    }

        if( obj != null )
        {
            m_OtherButton       = obj;
		    m_OtherButtonSprite = obj.GetComponentInChildren<UISprite>();
		    m_OtherButtonLabel  = obj.GetComponentInChildren<UILabel>();
        }


        trans = GameUtils.FindTransform( "MessageLabel", this.gameObject.transform, null );
        if( trans != null )
        {
            obj = trans.gameObject;
        }
	    else
	    {
	        obj = null;
	    }

        if( obj != null )
        {
            m_MessageLabel = obj.GetComponent<UILabel>();
        }


        trans = GameUtils.FindTransform( "TitleLabel", this.gameObject.transform, null );
        if( trans != null )
        {
            obj = trans.gameObject;
        }
	    else
	    {
	        obj = null;
	    }

        if( obj != null )
        {
            m_TitleLabel = obj.GetComponent<UILabel>();
        }


        trans = GameUtils.FindTransform( "TitleBg", this.gameObject.transform, null );
        if( trans != null )
        {
            obj = trans.gameObject;
        }
	    else
	    {
	        obj = null;
	    }

        if( obj != null )
        {
            m_TitleBgSprite = obj.GetComponent<UISprite>();
        }


        trans = GameUtils.FindTransform( "MessageBg", this.gameObject.transform, null );
        if( trans != null )
        {
            obj = trans.gameObject;
        }
	    else
	    {
	        obj = null;
	    }

        if( obj != null )
        {
            m_MessageBgSprite = obj.GetComponent<UISprite>();
        }


		// Hiding here keeps Start from running until Open activates the object; the state starts
		// as Closed, the only state Open accepts.
		gameObject.SetActive( false );
		
		m_Status = eStatus.Closed;
	}
	

	void Start()
	{
        // Falls back to the screen's pixel size when there is no collider or no UIRoot at the
        // hierarchy root.
        Vector3 gray_scale = new Vector3(Screen.width, Screen.height, 1);

        BoxCollider collider = GetComponent<BoxCollider>();
        if (collider != null)
        {
            GameObject obj = this.gameObject.transform.root.gameObject;
            UIRoot root = obj.GetComponent<UIRoot>();
            if (root != null )
            {
                // Converts the screen width to root units at the root's active height and adds 32
                // on each axis; 640x1136 with active height 1136 gives 640*1136/1136 + 32 = 672 by
                // 1168, and the int arithmetic truncates the width.
                gray_scale = new Vector3((int)((Screen.width * root.activeHeight) / Screen.height) + 32, root.activeHeight + 32, 1 );
                collider.size = gray_scale;
            }
        }

        if (m_FadeColorSet != null)
        {
            // The backdrop sprite gets the same size as the collider, so both span the whole view.
            m_FadeColorSet.transform.localScale = gray_scale;
        }
	}
	

	void Update()
	{
	}


    /// <summary>
    /// Each reports its button, then closes; a press while the dialog opens or closes is ignored.
    /// </summary>
    private void onOKButtonDidPush()
    {
        Debug.Log( "onOKButtonDidPush" );

        // The press is reported before Close runs, so the listener receives OKDidPush ahead of
        // Closing.
        if( m_Status != eStatus.Opened ) return;

        SendStatus( eStatus.OKDidPush );

        Close();
    }


    private void onCancelButtonDidPush()
    {
        Debug.Log( "onCancelButtonDidPush" );

        // Cancel follows the same order: CancelDidPush, then Closing, then Closed once the
        // animation ends.
        if( m_Status != eStatus.Opened ) return;

        SendStatus( eStatus.CancelDidPush );

        Close();
    }
    
    
    private void onOtherButtonDidPush()
    {
        Debug.Log( "onOtherButtonDidPush" );

        // Same guard and order for the Other button; a YesNo dialog hides its visuals but leaves
        // this handler unchanged.
        if( m_Status != eStatus.Opened ) return;

        SendStatus( eStatus.OtherDidPush );

        Close();
    }    
}
