/*
 * Keeps a single leaderboard window under the scene's Canvas and shows one player's details in a
 * popup over it. Instance finds that window as a child of Canvas, or builds it from a prefab. Show
 * sizes it to fill the space below the ad banner, fills the user page and brings it to the front.
 * The close button and the Escape key both go to the cancel callback if Show was given one, and
 * otherwise to Hide. Show_LeaderBorad_User_Image fills the detail popup, and Update fades its
 * black backdrop in over 0.25 seconds.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class TLeaderBoard_Window : MonoBehaviour
{
	// ============================================================================
	//	Instance.
	// ============================================================================
	static	TLeaderBoard_Window	FInstance					= null;
	/// <summary>
	/// Looks first for an existing child named LeaderBoard_Window under Canvas. Only if there is
	/// none does it load the prefab from Resources at Window/LeaderBoard_Window and place it under
	/// Canvas. The new object is given that same name, so later searches by Off find it too.
	/// </summary>
	public static TLeaderBoard_Window	Instance {
		get { 
			if( FInstance == null ) {
				GameObject	_canvas_go						= THelper.Get_GameObject( "Canvas", true );
				FInstance	= THelper.GetChild_Component< TLeaderBoard_Window >( _canvas_go, "LeaderBoard_Window", false );
				if( FInstance == null ) {
					TLeaderBoard_Window	_prefab				= Resources.Load< TLeaderBoard_Window >( "Window/LeaderBoard_Window" );
					FInstance	= Instantiate( _prefab ) as TLeaderBoard_Window;
					FInstance.gameObject.transform.SetParent( _canvas_go.transform );
					// Resets the scale after SetParent so the instance does not keep whatever
					// scale it picked up from the canvas.
					FInstance.gameObject.transform.localScale = Vector3.one;
					FInstance.name								= "LeaderBoard_Window";
				}
			}
			return	FInstance; 
		}
	}
	/// <summary>
	/// Returns false, instead of creating the window, when no instance has been cached yet.
	/// </summary>
	public static bool Is_Active {
		get {
			if( FInstance == null ) {
				return	false;
			}
			return	FInstance.gameObject.activeSelf;
		}
	}
	/// <summary>
	/// Looks up an existing window but never creates one. If none exists, it returns and nothing
	/// happens.
	/// </summary>
	public static void Off() {
		if( FInstance == null ) {
			GameObject	_canvas_go						= THelper.Get_GameObject( "Canvas", true );
			FInstance	= THelper.GetChild_Component< TLeaderBoard_Window >( _canvas_go, "LeaderBoard_Window", false );
			if( FInstance == null ) {
				return;
			}
		}
		FInstance.gameObject.SetActive( false );
	}
	/// <summary>
	/// Does nothing until Instance, Off or Awake-time use has cached a window, so calling it early
	/// is harmless.
	/// </summary>
	public static void Clear() {
		if( FInstance == null ) {
			return;
		}
		FInstance.Clear_Page();
	}
	
	Button					Close_Button					= null;
	TLeaderBoard_User_Page	FLeaderBoard_User_Page			= null;
	Image					LeaderBoard_User_Image			= null;
	Button					Close_LeaderBoard_User_Image_Button	= null;
	GameObject				LeaderBoard_User_Group			= null;
	TProFile_Image			ProFile_Image					= null;
	TFlag_Image				Flag_Image						= null;
	Text					Rank_Text						= null;
	Text					Id_Text							= null;
	Text					NickName_Text					= null;
	Text					Star_Text						= null;
	Text					Play_Time_Text					= null;
	Text					Level_Text						= null;
	Text					Update_DateTime_Text			= null;
	Image					iOS_Image						= null;
	Image					Android_Image					= null;

	// ============================================================================
	//	Sound.
	// ============================================================================
	float					FAction_Time0					= 0.0f;
	float					FAction_Time1					= 0.0f;
	/// <summary>
	/// Sound played by Show; it is assigned in the inspector because the field is public.
	/// </summary>
	public AudioClip		Show_AudioClip					= null;

	// ============================================================================
	//	Function.
	// ============================================================================
	System.Action			FCancel_callback				= null;
	/// <summary>
	/// Resolves every child by name. The lookups for the detail popup search inside
	/// LeaderBoard_User_Group, so those names must sit under that group and not only somewhere
	/// under the window.
	/// </summary>
	void	Awake() {
		Close_Button			= THelper.GetChild_Component< Button >( this.gameObject, "Close_Button", true );
		Close_Button.onClick.AddListener( () => {
			THelper.PlaySound( TTitle_Manger.Instance.Click_AudioClip );
			if( FCancel_callback != null ) {
				FCancel_callback();
			} else {
				Hide();
			}
		} );
		FLeaderBoard_User_Page			= THelper.GetChild_Component< TLeaderBoard_User_Page >( this.gameObject, "LeaderBoard_User_Page", true );
		LeaderBoard_User_Image			= THelper.GetChild_Component< Image >( this.gameObject, "LeaderBoard_User_Image", true );
		Close_LeaderBoard_User_Image_Button	= THelper.GetChild_Component< Button >( this.gameObject, "Close_LeaderBoard_User_Image_Button", true );
		// Hides only the detail popup and leaves the leaderboard list open.
		Close_LeaderBoard_User_Image_Button.onClick.AddListener( () => {
			LeaderBoard_User_Image.gameObject.SetActive( false );
		} );
		LeaderBoard_User_Group			= THelper.GetChild_GameObject( LeaderBoard_User_Image.gameObject,  "LeaderBoard_User_Group", true );
		ProFile_Image					= THelper.GetChild_Component< TProFile_Image >( LeaderBoard_User_Group, "ProFile_Image", true );
		Flag_Image						= THelper.GetChild_Component< TFlag_Image >( LeaderBoard_User_Group, "Flag_Image", true );
		Rank_Text						= THelper.GetChild_Component< Text >( LeaderBoard_User_Group, "Rank_Text", true );
		Id_Text							= THelper.GetChild_Component< Text >( LeaderBoard_User_Group, "Id_Text", true );
		NickName_Text					= THelper.GetChild_Component< Text >( LeaderBoard_User_Group, "NickName_Text", true );
		Star_Text						= THelper.GetChild_Component< Text >( LeaderBoard_User_Group, "Star_Text", true );
		Play_Time_Text					= THelper.GetChild_Component< Text >( LeaderBoard_User_Group, "Play_Time_Text", true );
		Level_Text						= THelper.GetChild_Component< Text >( LeaderBoard_User_Group, "Level_Text", true );
		iOS_Image						= THelper.GetChild_Component< Image >( LeaderBoard_User_Group, "iOS_Image", true );
		Android_Image					= THelper.GetChild_Component< Image >( LeaderBoard_User_Group, "Android_Image", true );
		Update_DateTime_Text				= THelper.GetChild_Component< Text >( LeaderBoard_User_Group, "Update_DateTime_Text", true );
	}
	public void	Clear_Page() {
		FLeaderBoard_User_Page.Datas.Clear();
	}
	/* ////////////////////////////////////////////////////////////////////////////
	**	Init
	*/
	void	Start() {
	}
	/* ////////////////////////////////////////////////////////////////////////////
	**	Update
	*/
	// Update is called once per frame
	void	Update() {
		// Escape goes through the close button's handler, so it plays the click sound and takes
		// the same callback-or-Hide path as a tap.
		if( Input.GetKeyDown( KeyCode.Escape ) ) {
			Close_Button.onClick.Invoke();
		}
		// FAction_Time1 only becomes positive after Show_LeaderBorad_User_Image sets both timers
		// to 0.25, so the division below never has a zero FAction_Time0.
		if( FAction_Time1 > 0.0f ) {
			FAction_Time1	-= Time.deltaTime;
			if( FAction_Time1 < 0.0f ) {
				FAction_Time1	= 0.0f;
			}
			// Alpha rises from 0 to 1 as the timer runs out. For example, after 0.125 s
			// FAction_Time1 is 0.125, and 1 - 0.125/0.25 gives an alpha of 0.5.
			LeaderBoard_User_Image.color	= new Color( 0.0f, 0.0f, 0.0f, 1.0f - ( FAction_Time1 / FAction_Time0 ) );
		}
	}
	/* ////////////////////////////////////////////////////////////////////////////
	**	Show Window.
	*/
	public void Show( System.Action _cancel_callback ) {
		FCancel_callback					= _cancel_callback;
		RectTransform	_rect_transform		= this.gameObject.GetComponent< RectTransform >();
		// The anchors stretch the window over its whole parent. The top offset then pulls the top
		// edge down by THelper.AD_Height; with 100, the window stops 100 units below the top.
		_rect_transform.anchorMax			= new Vector2( 1.0f, 1.0f );
		_rect_transform.anchorMin			= new Vector2( 0.0f, 0.0f );
		_rect_transform.offsetMax			= new Vector2( 0.0f, -THelper.AD_Height );
		_rect_transform.offsetMin			= new Vector2( 0.0f, 0.0f );
		THelper.PlaySound( Show_AudioClip );
		// Moving it to the last sibling draws it above the other Canvas children.
		this.transform.SetAsLastSibling();
		FLeaderBoard_User_Page.Show();
		// Each Show starts with the detail popup closed.
		LeaderBoard_User_Image.gameObject.SetActive( false );
		this.gameObject.SetActive( true );
	}
	public void Hide() {
		this.gameObject.SetActive( false );
	}
	public void Show_LeaderBorad_User_Image( TLeaderBoard_Data _data )
	{
		// Rows whose Flag is zero or negative open no popup at all.
		if( _data.Flag <= 0 ) {
			return;
		}
		LeaderBoard_User_Image.gameObject.SetActive( true );
		// Starts the fade timer and a fully transparent backdrop. Update then raises the alpha
		// each frame.
		FAction_Time0	= FAction_Time1	= 0.25f;
		LeaderBoard_User_Image.color	= new Color( 0.0f, 0.0f, 0.0f, 0.0f );

		Rank_Text.text	= THelper.Print_Rank( _data.Idx, false );
		Star_Text.text	= string.Format( "★ x {0}", _data.Star );
		Play_Time_Text.text = THelper.Print_Timer( _data.Play_Time );
		Level_Text.text	= string.Format( "Lv{0}", _data.Level );
		// Without User_Data, the fields for the player's identity are blanked and the icons are
		// hidden, so no values from a previous row stay on screen.
		if( _data.User_Data != null ) {
			NickName_Text.text	= _data.User_Data.NickName;
			Id_Text.text		= _data.User_Data.Id.ToString();
			ProFile_Image.Show( _data.User_Data );
			Flag_Image.Country_Code		= _data.User_Data.Country;
			// Each platform icon shows only for an exact match on the OS string. Any other value
			// hides both icons.
			iOS_Image.gameObject.SetActive( _data.User_Data.OS == "iOS" );
			Android_Image.gameObject.SetActive( _data.User_Data.OS == "Android" );
		} else {
			NickName_Text.text	= Id_Text.text	= string.Empty;
			ProFile_Image.Empty();
			Flag_Image.Hiden();
			iOS_Image.gameObject.SetActive( false );
			Android_Image.gameObject.SetActive( false );
		}
		Update_DateTime_Text.text	= THelper.Print_DateTime( _data.Update_DateTime );
	}
}
