/*
 * Pause window that finds itself under the scene's "Canvas" object when first needed, shows three
 * buttons and runs the callback passed to Show for the one pressed. Every button, and Escape while
 * the window is active, plays the click sound and hides the window before its callback runs. The
 * static FInstance is set by Awake or by lookup and cleared on destroy, so after a scene change
 * the next access searches again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TPause_Game_Window : MonoBehaviour
{
	private static TPause_Game_Window FInstance;

	public static TPause_Game_Window Instance
	{
		get
		{
			if( FInstance == null )
			{
				GameObject tObject = THelper.Get_GameObject( "Canvas", true );
				FInstance = THelper.GetChild_Component<TPause_Game_Window>( tObject, "Pause_Game_Window" );
			}
			return FInstance;
		}
	}

	public static bool Is_Active
	{
		get
		{
			// Unlike Instance and Off, this does not search the scene, so it reads false until the
			// window has been found or has woken.
			if( FInstance == null ) return false;
			return FInstance.gameObject.activeSelf;
		}
	}

	public static void Off()
	{
		if( FInstance == null )
		{
			GameObject tObject = THelper.Get_GameObject( "Canvas", true );
			FInstance = THelper.GetChild_Component<TPause_Game_Window>( tObject, "Pause_Game_Window" );
			if( FInstance == null ) return;
		}
		FInstance.gameObject.SetActive( false );
	}

	private Button Back_Button;
	private Button Retry_Button;
	private Button Resume_Button;
	private Text Back_Button_Text;
	private Text Retry_Button_Text;

	private Action FBack_callback;
	private Action FRetry_callback;
	private Action FResume_callback;

	void Awake()
	{
		FInstance = this;

		Back_Button = THelper.GetChild_Component<Button>( gameObject, "Back_Button", true );
		Back_Button.onClick.AddListener( () => {
			On_Button( FBack_callback );
		} );

		Retry_Button = THelper.GetChild_Component<Button>( gameObject, "Retry_Button", true );
		Retry_Button.onClick.AddListener( () => {
			On_Button( FRetry_callback );
		} );

		Resume_Button = THelper.GetChild_Component<Button>( gameObject, "Resume_Button", true );
		Resume_Button.onClick.AddListener( () => {
			On_Button( FResume_callback );
		} );

		Back_Button_Text = THelper.GetChild_Component<Text>( gameObject, "Back_Button_Text", true );
		Retry_Button_Text = THelper.GetChild_Component<Text>( gameObject, "Retry_Button_Text", true );
	}

	void OnDestroy()
	{
		FInstance = null;
	}

	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			// Update only runs while the window is active, so Escape resumes only while it is
			// shown.
			Resume_Button.onClick.Invoke();
		}
	}

	void On_Button( Action _callback )
	{
		THelper.PlaySound( TTitle_Manger.Instance.Click_AudioClip );
		// Hiding first lets a callback call Show again and leave the window open; a null callback
		// only closes it.
		Hide();
		if( _callback != null ) _callback();
	}

	public void Show( Action _back_callback, Action _retry_callback, Action _resume_callback )
	{
		RectTransform tRectTransform = gameObject.GetComponent<RectTransform>();
		tRectTransform.anchorMax = new Vector2( 1f, 1f );
		tRectTransform.anchorMin = new Vector2( 0f, 0f );
		// Stretches over the whole parent but leaves AD_Height free at the top, and moves to the
		// last sibling so it draws over the other UI.
		tRectTransform.offsetMax = new Vector2( 0f, -THelper.AD_Height );
		tRectTransform.offsetMin = new Vector2( 0f, 0f );
		tRectTransform.SetAsLastSibling();

		FBack_callback = _back_callback;
		FRetry_callback = _retry_callback;
		FResume_callback = _resume_callback;
		Back_Button_Text.text = TText_Datas.Instance.Get_Menu_Text( 32 );
		Retry_Button_Text.text = TText_Datas.Instance.Get_Menu_Text( 33 );
		gameObject.SetActive( true );
	}

	public void Hide()
	{
		gameObject.SetActive( false );
	}
}
