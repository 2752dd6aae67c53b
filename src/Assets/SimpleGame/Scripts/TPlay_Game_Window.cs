/*
 * Runs the in-game screen for one level. Awake wires the HUD and level-editor buttons, and Update
 * runs a timed state machine from setup through Ready and Go into play, then into a
 * mission-complete or game-over sequence. Callers open the screen with Show or Start_Game, and
 * TGame_Manger reports the end of play through Next_Mission_Complete or Next_GameOver. Each step
 * is queued with Next and applied by Update once its delay has run out. During play a 180-second
 * budget drains a time bar and removes the three stars at each third of that budget, and the stars
 * still visible become the score. Replies for hint use and level saves arrive through the
 * TEventArgs event.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using System;

public class TPlay_Game_Window : MonoBehaviour
{
	/// <summary>
	/// Cached window, found by the object name "Play_Game_Window" on first use of Instance or Off.
	/// </summary>
	private static TPlay_Game_Window FInstance;

	public AudioClip StarIn_AudioClip;
	public AudioClip StarOut_AudioClip;
	public AudioClip Click_AudioClip;
	public AudioClip Error_AudioClip;
	public AudioClip Mission_Complete_AudioClip;
	public AudioClip Ready_AudioCkip;
	public AudioClip Go_AudioCkip;
	public AudioClip Show_Female_Wow_AudioClip;
	public AudioClip Fall_Down_AudioClip;
	public AudioClip Bomer_Warn_AudioClip;
	public AudioClip GameOver_AudioClip;
	public AudioClip Clock_Tick_AudioClip;
	public AudioClip Clock_AudioClip;
	public AudioClip Fight_AudioClip;
	public AudioClip Connected_AudioClip;

	public AudioClip[] Girl_Unn_AudioClip_ary;
	public AudioClip[] Girl_Sneeze_AudioClip_ary;
	public AudioClip Show_Drop_Heart_AudioClip;
	public AudioClip[] Girl_Cry_AudioClip_ary;

	/// <summary>
	/// Seconds spent in Wait_Input. It grows only while no overlay window is open and is reset in
	/// Start_Game0.
	/// </summary>
	float FPlay_Time;

	[HideInInspector]
	public int Level;
	[HideInInspector]
	public string Level_Data;

	Image Time_Bar_Image;
	Text Play_Time_Text;
	[HideInInspector]
	public Text Hints_Button_Text;

	Button Pause_Button;
	[HideInInspector]
	public Button Hints_Button;
	Button Options_Button;

	[HideInInspector]
	public Text Timer_Label_Text;
	[HideInInspector]
	public Image Hand_Image;

	/// <summary>
	/// Per-star state for the three score stars, indexed 0 to 2. A direction of 1 grows the star
	/// in, -1 shrinks it out and 0 means idle. Star_Time counts the 0.5 s animation down, and
	/// Star_Delay holds the wait before that animation starts.
	/// </summary>
	Image[] Star_Image_ary = new Image[3];
	int[] Star_Dir_ary = new int[3];
	float[] Star_Time_ary = new float[3];
	float[] Star_Delay_Time_ary = new float[3];

	TAuto_Anime_Image Girl_Image2;
	Button Kingformation_Button;

	Button Menu_Button;
	Button OilPipes_Button;
	Button Bomber_Button;

	Button EditMap_Button;
	Button QuizMap_Button;
	Button AnsMap_Button;
	Button TestPlay_Button;
	Button Save_Button;
	Button Locked_Button;

	RectTransform Pipes_Group;

	bool FOnClick_Ans_Button;

	enum TGameState
	{
		/// <summary>
		/// None marks "no step". FNext_GameState holds it whenever no transition is pending.
		/// </summary>
		None = 0,

		Start_Game = 1,
		Start_Game0 = 2,

		Display_Level = 3,
		Display_Ready = 4,
		Display_Go = 5,
		Display_Go1 = 6,
		Wait_Input = 7,

		Display_Mission_Complete0 = 8,
		Display_Mission_Complete1 = 9,
		Display_Mission_Complete2 = 10,

		Display_Star_Score = 11,

		Display_GameOver0 = 12,
		Display_GameOver1 = 13,
		Display_GameOver2 = 14
	}

	/// <summary>
	/// FNext_GameState and FNext_Delay form a pending transition that Update applies when the delay
	/// reaches zero. FGameState is the step whose entry actions have already run.
	/// </summary>
	TGameState FNext_GameState;
	TGameState FGameState;
	float FNext_Delay;

	/// <summary>
	/// FPlay_Star_Time0 is the full star budget in seconds and FPlay_Star_Time1 is what remains.
	/// Their ratio drives both the time bar and the star losses.
	/// </summary>
	float FPlay_Star_Time0, FPlay_Star_Time1;
	float FFireWork_Time;

	float FDisplay_InputOK_Time, FDisplay_InputOK_Time0, FDisplay_InputOK_Time1;

	float FMouse_Down_Time;
	Vector3 FMouse_Down_Pos;

	int FWords_Count;
	int FWords_Level;

	float FAD_Height;

	/// <summary>
	/// Display_Go1 picks a track as Level modulo the 15 entries, so level 16 reuses index 1.
	/// </summary>
	string[] Bgm_ary = new string[] {
		"Bgm/After_School_Jamboree",
		"Bgm/Cha_Cappella",
		"Bgm/Darktown_Strutters_Ball",
		"Bgm/Swipesy_Cakewalk",
		"Bgm/How_About_It",
		"Bgm/London_Bridge_instrumental",
		"Bgm/Lovable_Clown_Sit_Com",
		"Bgm/Merengue_de_Limon",
		"Bgm/Mr_Sunny_Face",
		"Bgm/Rainy_Day_Games",
		"Bgm/Take_Me_Out_to_the_Ballgame",
		"Bgm/Prizefighter",
		"Bgm/Toy_Piano",
		"Bgm/Twirly_Tops",
		"Bgm/Dog_and_Pony_Show"
	};

	List<Vector3> FFirework_Pos_List = new List<Vector3>();

	public static TPlay_Game_Window Instance
	{
		get
		{
			// Resolves the window by name only once; later calls return the cached reference.
			if( FInstance == null )
				FInstance = THelper.Get_Component<TPlay_Game_Window>( "Play_Game_Window", false );
			return FInstance;
		}
	}

	public static bool Is_Active
	{
		get
		{
			// Returns false when the instance has never been resolved, without attempting a
			// lookup.
			if( FInstance == null ) return false;
			return FInstance.gameObject.activeSelf;
		}
	}

	public static void Off()
	{
		// Unlike Is_Active, this looks the window up first so that a never-opened window can still
		// be hidden. It does nothing if no such object exists.
		if( FInstance == null )
		{
			FInstance = THelper.Get_Component<TPlay_Game_Window>( "Play_Game_Window", false );
			if( FInstance == null ) return;
		}
		FInstance.Hide();
	}

	public float Play_Time
	{
		get { return FPlay_Time; }
	}

	public bool Is_Display_Star( int _idx )
	{
		// While a star is idle its visibility decides the answer. While it animates, a star
		// growing in already counts as shown and a star shrinking out already counts as gone, so
		// Update drops stars one at a time.
		if( Star_Dir_ary[ _idx ] == 0 ) return Star_Image_ary[ _idx ].gameObject.activeSelf;
		return Star_Dir_ary[ _idx ] == 1;
	}

	void Display_Star( int _idx, int _flag, float _delay )
	{
		// Flag 1 grows the star from scale 0, flag -1 shrinks it from scale 1, and any other value
		// hides it at once and cancels its animation.
		switch( _flag )
		{
		case 1 :
			Star_Image_ary[ _idx ].transform.localScale = Vector3.one * 0f;
			Star_Image_ary[ _idx ].gameObject.SetActive( true );
			Star_Dir_ary[ _idx ] = 1;
			Star_Time_ary[ _idx ] = 0.5f;
			Star_Delay_Time_ary[ _idx ] = _delay;
			
			// With no delay the sound plays now. Otherwise the star loop in Update plays it when
			// the delay runs out.
			if( _delay == 0f ) THelper.PlaySound( StarIn_AudioClip );
			break;
		case -1 :
			Star_Image_ary[ _idx ].transform.localScale = Vector3.one * 1f;
			Star_Image_ary[ _idx ].gameObject.SetActive( true );
			Star_Dir_ary[ _idx ] = -1;
			Star_Time_ary[ _idx ] = 0.5f;
			Star_Delay_Time_ary[ _idx ] = _delay;
			
			if( _delay == 0f ) THelper.PlaySound( StarOut_AudioClip );
			break;
		default :
			Star_Image_ary[ _idx ].gameObject.SetActive( false );
			Star_Dir_ary[ _idx ] = 0;
			Star_Delay_Time_ary[ _idx ] = 0f;
			break;
		}
	}

	void Awake()
	{
		// Caches child widgets by name and attaches every button handler. The handlers read each
		// other's button fields at click time, so all lookups finish before any click can arrive.
		Hand_Image = THelper.GetChild_Component<Image>( gameObject, "Hand_Image", true );

		Star_Image_ary[ 0 ] = THelper.GetChild_Component<Image>( gameObject, "Star0", true );
		Star_Image_ary[ 1 ] = THelper.GetChild_Component<Image>( gameObject, "Star1", true );
		Star_Image_ary[ 2 ] = THelper.GetChild_Component<Image>( gameObject, "Star2", true );

		Time_Bar_Image = THelper.GetChild_Component<Image>( gameObject, "Timer_Bar_Image", true );

		Play_Time_Text = THelper.GetChild_Component<Text>( gameObject, "Play_Time_Text", true );
		Timer_Label_Text = THelper.GetChild_Component<Text>( gameObject, "Timer_Label_Text", true );

		Pause_Button = THelper.GetChild_Component<Button>( gameObject, "Pause_Button", true );
		Pause_Button.onClick.AddListener( () => {

			// The three callbacks go to the title screen, restart this same level, and simply
			// resume.
			TPause_Game_Window.Instance.Show(
				() => {
					TTitle_Manger.Instance.OnNext_Req_Title_Data();
				},
				() => {
					TTitle_Manger.Instance.OnNext_Req_Play_Game( Level );
				},
				() => {
				}
			);

		} );

		Hints_Button = THelper.GetChild_Component<Button>( gameObject, "Hints_Button", true );
		Hints_Button.onClick.AddListener( () => {

			// Hints work only while the player is in the play phase.
			if( FGameState == TGameState.Wait_Input )
			{
				if( TUsers.Instance.Hints <= 0 )
				{
					// With no hints left, a rewarded video is preferred. If none is ready, an
					// interstitial is shown instead, and its close is treated as a finished video,
					// so the free-hints request is still sent.
					if( Advertisement.IsReady( "rewardedVideo" ) )
					{
						var options = new ShowOptions { resultCallback = Buy_Free_Hints_HandleShowResult };
						Advertisement.Show( "rewardedVideo", options );
					}
					else
					{
						THelper.Show_Admob_InterstitialAd( () => Buy_Free_Hints_HandleShowResult( ShowResult.Finished ) );
					}
				}
				else if( TGame_Manger.Instance.Next_Use_Hint() )
				{
					// The local count drops only after Next_Use_Hint accepts the hint. The server
					// call follows, and its Ret_Use_Hint reply refreshes the label.
					TUsers.Instance.Hints--;
					TTitle_Client.Instance.Req_Use_Hint();
				}
			}

		} );

		Options_Button = THelper.GetChild_Component<Button>( gameObject, "Options_Button", true );
		Options_Button.onClick.AddListener( () => {

			// Fades to cover the screen, opens Options, then fades back. On close, a second fade
			// covers the teardown.
			TFader_Image.Instance.FaderIn( 0.25f, () => {

				TOptions_Window.Instance.Show( () => {

					TFader_Image.Instance.FaderIn( 0.25f, () => {

						// A language change reloads the text tables before the label is rebuilt.
						if( TOptions_Window.Instance.Change_SystemLanguage )
						{
							TText_Datas.Instance.Init();
							Update_Language();
						}
						
						TOptions_Window.Off();

						TFader_Image.Instance.FaderOut( 0.25f, null );
					} );
				} );

				TFader_Image.Instance.FaderOut( 0.25f, null );
			} );

		} );

		Hints_Button_Text = THelper.GetChild_Component<Text>( gameObject, "Hints_Button_Text", true );

		Girl_Image2      = THelper.GetChild_Component<TAuto_Anime_Image>( gameObject, "Girl_Image2", true );

		Kingformation_Button = THelper.GetChild_Component<Button>( gameObject, "Kingformation_Button", true );
		Kingformation_Button.onClick.AddListener( () => {
		} );
	
		Menu_Button = THelper.GetChild_Component<Button>( gameObject, "Menu_Button", true );
		Menu_Button.onClick.AddListener( () => {

			TEditor_Window.Instance.Show();

		} );

		// OilPipes, Bomber and Locked act as radio buttons for TEditor_Window.Item_Flag 0, 1 and
		// 2. The chosen one is disabled and the other two are enabled.
		OilPipes_Button = THelper.GetChild_Component<Button>( gameObject, "OilPipes_Button", true );
		OilPipes_Button.onClick.AddListener( () => {

			// EditMap_Button is interactable only when another view is showing, so this returns to
			// the edit view before the item changes.
			if( EditMap_Button.interactable )
			{
				EditMap_Button.onClick.Invoke();
			}

			TEditor_Window.Item_Flag = 0;

			OilPipes_Button.interactable = false;
			Bomber_Button.interactable = true;
			Locked_Button.interactable = true;

		} );

		Bomber_Button = THelper.GetChild_Component<Button>( gameObject, "Bomber_Button", true );
		Bomber_Button.onClick.AddListener( () => {

			if( EditMap_Button.interactable )
			{
				EditMap_Button.onClick.Invoke();
			}

			TEditor_Window.Item_Flag = 1;

			OilPipes_Button.interactable = true;
			Bomber_Button.interactable = false;
			Locked_Button.interactable = true;

		} );

		Locked_Button = THelper.GetChild_Component<Button>( gameObject, "Locked_Button", true );
		Locked_Button.onClick.AddListener( () => {

			if( EditMap_Button.interactable )
			{
				EditMap_Button.onClick.Invoke();
			}

			TEditor_Window.Item_Flag = 2;

			OilPipes_Button.interactable = true;
			Bomber_Button.interactable = true;
			Locked_Button.interactable = false;

		} );

		EditMap_Button = THelper.GetChild_Component<Button>( gameObject, "EditMap_Button", true );
		// Mode_Flag 2 means a test play is running; editing drops it back to 1. The item buttons
		// keep their radio state, and the board is redrawn in view 0.
		EditMap_Button.onClick.AddListener( () => {

			if( TEditor_Window.Mode_Flag == 2 )
				TEditor_Window.Mode_Flag = 1;

			EditMap_Button.interactable = false;
			QuizMap_Button.interactable = true;
			AnsMap_Button.interactable = true;
			TestPlay_Button.interactable = true;
			Save_Button.interactable = true;
			OilPipes_Button.interactable = TEditor_Window.Item_Flag != 0;
			Bomber_Button.interactable = TEditor_Window.Item_Flag != 1;
			Locked_Button.interactable = TEditor_Window.Item_Flag != 2;

			TGame_Manger.Instance.Disp_Map( 0 );

		} );

		QuizMap_Button = THelper.GetChild_Component<Button>( gameObject, "QuizMap_Button", true );
		QuizMap_Button.onClick.AddListener( () => {

			// Quiz_Map runs before every check. If Check_Quiz_Map_OK fails, no button or mode
			// changes.
			TGame_Manger.Instance.Quiz_Map();
			if( TGame_Manger.Instance.Check_Quiz_Map_OK() )
			{
				TEditor_Window.Mode_Flag = 1;

				EditMap_Button.interactable = true;
				QuizMap_Button.interactable = false;
				AnsMap_Button.interactable = true;
				TestPlay_Button.interactable = true;

				TGame_Manger.Instance.Disp_Map( 2 );
			}
		} );

		AnsMap_Button = THelper.GetChild_Component<Button>( gameObject, "AnsMap_Button", true );
		AnsMap_Button.onClick.AddListener( () => {

			TGame_Manger.Instance.Quiz_Map();
			if( TGame_Manger.Instance.Check_Quiz_Map_OK() )
			{
				TEditor_Window.Mode_Flag = 1;

				EditMap_Button.interactable = true;
				QuizMap_Button.interactable = true;
				AnsMap_Button.interactable = false;
				TestPlay_Button.interactable = true;

				TGame_Manger.Instance.Disp_Map( 1 );
			}
		} );

		TestPlay_Button = THelper.GetChild_Component<Button>( gameObject, "TestPlay_Button", true );
		TestPlay_Button.onClick.AddListener( () => {

			// Starts a test play of the edited map. Mode_Flag 2 plus a snapshot of the level data
			// lets the normal game sequence run on it, and every editor button except EditMap is
			// locked until the player returns to editing.
			TGame_Manger.Instance.Quiz_Map();
			if( TGame_Manger.Instance.Check_Quiz_Map_OK() )
			{
				TEditor_Window.Mode_Flag = 2;
				Instance.Level_Data = TGame_Manger.Instance.Get_Level_Data();

				EditMap_Button.interactable = true;
				QuizMap_Button.interactable = false;
				AnsMap_Button.interactable = false;
				TestPlay_Button.interactable = false;
				Save_Button.interactable = false;
				Bomber_Button.interactable = false;
				OilPipes_Button.interactable = false;
				Locked_Button.interactable = false;

				Next( TGameState.Start_Game, 0f );
			}
		} );

		Save_Button = THelper.GetChild_Component<Button>( gameObject, "Save_Button", true );
		Save_Button.onClick.AddListener( () => {

			TGame_Manger.Instance.Quiz_Map();
			if( TGame_Manger.Instance.Check_Quiz_Map_OK() )
			{
				// Stays disabled until the Ret_Update_Level event re-enables it, which stops a
				// second save while one is in flight.
				Save_Button.interactable = false;
				
				Instance.Level_Data = TGame_Manger.Instance.Get_Level_Data();
				TTitle_Client.Instance.Req_Update_Level( Instance.Level, Instance.Level_Data );
			}
		} );

		Pipes_Group = THelper.GetChild_Component<RectTransform>( gameObject, "Pipes_Group", true );
	}

	void OnEventArgs( TEventArgs e )
	{
		// Events are ignored while the window is hidden.
		if( !gameObject.activeSelf ) return ;

		switch( e.ID )
		{
		case TEventArgs.IDs.Ret_Use_Hint :
			Hints_Button_Text.text = TUsers.Instance.Hints.ToString();
			break;
		case TEventArgs.IDs.Ret_Update_Level:
			Save_Button.interactable = true;
			break;
		}
	}

	void Start()
	{
		// Initializes ads once, and only on platforms that support them.
		if( Advertisement.isSupported && !Advertisement.isInitialized )
		{
			Advertisement.Initialize( "UNITY_ADS_GAME_ID", false );
		}

		Girl_Image2.Hide();
		Hand_Image.gameObject.SetActive( false );


		// Subscribes in Start and unsubscribes in OnDestroy, so the handler lives as long as the
		// object.
		TEventArgs.OnEventArgs += OnEventArgs;		
	}

	void OnDestroy()
	{
		TEventArgs.OnEventArgs -= OnEventArgs;
	}

	void Next( TGameState _state, float delay = 0f )
	{
		// Only records the request; Update performs the transition once the delay reaches zero.
		// Passing None also clears the current state at once.
		FNext_Delay = delay;
		FNext_GameState = _state;
		if( _state == TGameState.None )
			FGameState = TGameState.None;
	}

	bool IsNext( TGameState _state )
	{
		// True when _state is current and no other transition is waiting.
		return ( FGameState == _state && FNext_GameState == TGameState.None );
	}

	public string Print_Timer( float _time, int _font, bool _run )
	{
		// Example: 75.437 s gives min 1, sec 15 and csec 43, which prints "01:15" followed by
		// ".43" in the rich-text size _font.
		int _min = (int)_time / 60;
		int _sec = (int)_time % 60;
		int _csec = (int)( _time * 100f % 100f );

		// When running, the colon becomes a space for the last 30 hundredths of each second, so it
		// blinks.
		if( _run ) _run = _csec > 70;

		if( !_run )
			return string.Format( "{0:00}:{1:00}<size={3}>.{2:00}</size>", _min, _sec, _csec, _font );
		else
			return string.Format( "{0:00} {1:00}<size={3}>.{2:00}</size>", _min, _sec, _csec, _font );
	}

	void Update()
	{
		// Escape opens the pause window only when no other overlay is open.
		if( Input.GetKeyDown( KeyCode.Escape ) && !TMemo_Window.Is_Active && ! TLeaderBoard_Window.Is_Active && !TOptions_Window.Is_Active
		     && !TStar_Score_Window.Is_Active && !TPause_Game_Window.Is_Active && !TUnlocked_Level_Window.Is_Active
		     && !TEditor_Window.Is_Active && !TGameOver_Window.Is_Active )
		{
			Pause_Button.onClick.Invoke();
			return;
		}

		// The clock and the star budget advance only in Wait_Input with no overlay active.
		// Otherwise the timer text is redrawn without blinking.
		if( !TOptions_Window.Is_Active && !TPause_Game_Window.Is_Active && !TMemo_Window.Is_Active && !TMessage_Toast.Is_Active
		     && FGameState == TGameState.Wait_Input )
		{
			{
				FPlay_Time += Time.deltaTime;
				FPlay_Star_Time1 -= Time.deltaTime;

				// Unity clamps fillAmount to 0..1, so the bar rests at 0 once the budget is used
				// up.
				Time_Bar_Image.fillAmount = FPlay_Star_Time1 / FPlay_Star_Time0;

				Play_Time_Text.text = Print_Timer( FPlay_Time, 20, true );

				// Only the highest visible star is tested. With 180 s, star 2 goes after 60 s,
				// star 1 after 120 s and star 0 at 180 s.
				if( Is_Display_Star( 2 ) )
				{
					if( Time_Bar_Image.fillAmount <= 0.6666f ) Display_Star( 2, -1, 0f );
				}
				else if( Is_Display_Star( 1 ) )
				{
					if( Time_Bar_Image.fillAmount <= 0.3333f ) Display_Star( 1, -1, 0f );
				}
				else if( Is_Display_Star( 0 ) )
				{
					if( Time_Bar_Image.fillAmount <= 0f ) Display_Star( 0, -1, 0f );
				}

				if( Input.GetMouseButtonDown( 0 ) )
				{
					FMouse_Down_Pos = Input.mousePosition;
					FMouse_Down_Time = Time.realtimeSinceStartup;
				}

				// On level 1 outside the editor, a hand hint appears after
				// FDisplay_Hand_Delay_Time while the game manager waits for input, and it is
				// hidden again once it stops waiting.
				if( Level == 1 && TEditor_Window.Mode_Flag == 0 )
				{
					if( !Hand_Image.gameObject.activeSelf )
					{
						if( TGame_Manger.Instance.IsWait_Input() )
						{
							FDisplay_Hand_Delay_Time -= Time.deltaTime;
							if( FDisplay_Hand_Delay_Time < 0f ) FDisplay_Hand_Delay_Time = 0f;
							if( FDisplay_Hand_Delay_Time == 0f ) Display_Hand_Image();
						}
					}
					else if( !TGame_Manger.Instance.IsWait_Input() )
					{
						Hand_Image.gameObject.SetActive( false );
					}
				}
			}
		}
		else
		{
			Play_Time_Text.text = Print_Timer( FPlay_Time, 20, false );
		}

		if( FNext_Delay > 0f )
		{
			FNext_Delay -= Time.deltaTime;
			// Clamping to exactly zero lets the equality test below fire.
			if( FNext_Delay < 0f ) FNext_Delay = 0f;
		}

		// Each step's entry actions run once, on the frame its delay expires.
		if( FNext_Delay == 0 && FNext_GameState != TGameState.None )
		{
			FGameState = FNext_GameState;
			FNext_GameState = TGameState.None;

			switch( FGameState )
			{
			case TGameState.Start_Game :
				TEditor_Window.Off();
				THelper.StopMusic( 0f );

				Hand_Image.gameObject.SetActive( false );
				Hints_Button_Text.text = TUsers.Instance.Hints.ToString();

				TGame_Manger.Instance.Show();

				// In editor mode 1, switches the editor back to the edit view before play setup
				// continues.
				if( EditMap_Button.gameObject.activeSelf &&  TEditor_Window.Mode_Flag == 1 )
				{
					EditMap_Button.onClick.Invoke();
				}

				Next( TGameState.Start_Game0, 0f );
				break;
			case TGameState.Start_Game0 :
				FPlay_Time = 0f;
				// Sets a fresh 180 s budget. The bar starts empty and fills up to the budget ratio
				// during the Ready and Go steps.
				FPlay_Star_Time0 = 180f;
				FPlay_Star_Time1 = FPlay_Star_Time0;

				FWords_Level = 0;

				Time_Bar_Image.fillAmount = 0f;

				Next( TGameState.Display_Level, 0f );
				break;
			case TGameState.Display_Level :
				string level = string.Format( TText_Datas.Instance.Get_Menu_Text( 52 ), Level );
				TInfo_Window.Instance.Show( level );

				// Editor mode 1 skips Ready and Go and goes straight to the music and play phase.
				if( TEditor_Window.Mode_Flag == 1 )
				{
					Next( TGameState.Display_Go1, 0f );
				}
				else
				{
					Next( TGameState.Display_Ready, 1f );
				}
				break;
			case TGameState.Display_Ready :
				// At the start the ratio is 1, so all three stars grow in, staggered by 0, 0.25
				// and 0.5 s.
				Display_Star( 0, FPlay_Star_Time1 / FPlay_Star_Time0 > 0f ? 1 : 0, 0f );
				Display_Star( 1, FPlay_Star_Time1 / FPlay_Star_Time0 > 0.3333f ? 1 : 0, 0.25f );
				Display_Star( 2, FPlay_Star_Time1 / FPlay_Star_Time0 > 0.6666f ? 1 : 0, 0.5f );

				TInfo_Window.Instance.Show( "Ready" );
				THelper.PlaySound( Ready_AudioCkip );

				Next( TGameState.Display_Go, 1f );
				break;
			case TGameState.Display_Go :
				{
					THelper.PlaySound( Go_AudioCkip );
					TInfo_Window.Instance.Show( "Go" );

					Next( TGameState.Display_Go1, 0.125f );
				}
				break;
			case TGameState.Display_Go1 :
				THelper.PlayMusic( Bgm_ary[ Level % Bgm_ary.Length ], 5f, 5f, true );
				TInfo_Window.Instance.Hide();

				Next( TGameState.Wait_Input, 0f );
				break;
			case TGameState.Wait_Input :
				// Runs once on entering play and hands input control to the game manager.
				TGame_Manger.Instance.Next_Wiat_Input();
				break;
			case TGameState.Display_Mission_Complete0 :
				Next( TGameState.Display_Mission_Complete1, 0.5f );
				break;
			case TGameState.Display_Mission_Complete1 :
				Girl_Image2.Show();

				Next( TGameState.Display_Mission_Complete2, 1.5f );
				break;
			case TGameState.Display_Mission_Complete2 :
				THelper.PlaySound( Mission_Complete_AudioClip );
				TInfo_Window.Instance.Show( "Mission Complete" );

				// Bounds of the pipe area, taken from its four world corners. The ten fireworks
				// below land at random points inside them, started 0.1 s apart (0 to 0.9 s).
				Vector3[] screenCorners = new Vector3[ 4 ];
				Pipes_Group.GetWorldCorners( screenCorners );
				
				float left   = float.PositiveInfinity;
				float right  = float.NegativeInfinity;
				float bottom = float.PositiveInfinity;
				float top    = float.NegativeInfinity;
				
				for( int i = 0; i < 4; i++ )
				{
					if( screenCorners[ i ].x < left ) left = screenCorners[ i ].x;
					if( screenCorners[ i ].x > right ) right = screenCorners[ i ].x;
					if( screenCorners[ i ].y < bottom ) bottom = screenCorners[ i ].y;
					if( screenCorners[ i ].y > top ) top = screenCorners[ i ].y;
				}
				for( int i = 0; i < 10; i++ )
					TFX_Camera.Instance.Display_Fire_Work_FX( new Vector3( UnityEngine.Random.Range( left, right ), UnityEngine.Random.Range( bottom, top ), 0f ), i * 0.1f );

				Next( TGameState.Display_Star_Score, 1.5f );
				break;
			case TGameState.Display_Star_Score :
				TFX_Camera.Instance.Clear_Fire();
				TInfo_Window.Instance.Hide();

				// The score is the number of star images still active, from 0 to 3.
				int star = 0;
				if( Star_Image_ary[ 0 ].gameObject.activeSelf ) star++;
				if( Star_Image_ary[ 1 ].gameObject.activeSelf ) star++;
				if( Star_Image_ary[ 2 ].gameObject.activeSelf ) star++;

				// The user's total stars, excluding what this level already holds.
				int total_star = TLevel_Datas.Instance.Total_User_Star - TLevel_Datas.Instance.Get_Level_Data( Level ).Star;
				TStar_Score_Window.Instance.Show( Level, star, FPlay_Time, total_star,
				                                 () => {
					TTitle_Manger.Instance.OnNext_Req_Title_Data();
				},
				                                 () => {
					{
						// Outside the editor this replays the level; inside it, the player returns
						// to the edit view.
						if( TEditor_Window.Mode_Flag == 0 )
						{
							TTitle_Manger.Instance.OnNext_Req_Play_Game( Instance.Level );
						}
						else
						{
							Check_Edit_Mode( true );
						}
					}
				},
				                                 () => {
					{
						if( TEditor_Window.Mode_Flag == 0 )
						{
							TTitle_Manger.Instance.OnNext_Req_Play_Game( 0 );
						}
						else
						{
							Check_Edit_Mode( true );
						}
					}
				} );
				break;
			case TGameState.Display_GameOver0 :
				THelper.StopMusic( 2f );
				THelper.PlaySound( GameOver_AudioClip );
				TInfo_Window.Instance.Show( "Game Over" );

				Next( TGameState.Display_GameOver1, 2f );
				break;
			case TGameState.Display_GameOver1 :
				TInfo_Window.Instance.Hide();
				THelper.PlayMusic( "Bgm/gameover", 0f, 0f, false );
				TFX_Camera.Instance.Clear_Fire();

				TGameOver_Window.Instance.Show( () => {
					TTitle_Manger.Instance.OnNext_Req_Title_Data();
				},
				                               () => {
					{
						TTitle_Manger.Instance.OnNext_Req_Play_Game( Level );
					}
				} );
				break;
			}
		}

		// During Ready, Go and Go1 the bar rises at one full bar per second until it reaches the
		// budget ratio. Reaching it in Go1 also queues Wait_Input.
		if( FGameState == TGameState.Display_Go1 ||  FGameState == TGameState.Display_Ready || FGameState == TGameState.Display_Go )
		{
			float time = FPlay_Star_Time1 / FPlay_Star_Time0;
			if( Time_Bar_Image.fillAmount < time ) 
				Time_Bar_Image.fillAmount += Time.deltaTime;
			if( Time_Bar_Image.fillAmount >= time )
			{
				Time_Bar_Image.fillAmount = time;

				if( FGameState == TGameState.Display_Go1 ) Next( TGameState.Wait_Input, 0f );
			}
		}

		// While in Complete1, removes one random stored position every 0.125 s and shows a
		// firework there.
		if( FGameState == TGameState.Display_Mission_Complete1 && FFirework_Pos_List.Count > 0 )
		{
			FFireWork_Time -= Time.deltaTime;
			if( FFireWork_Time < 0f ) FFireWork_Time = 0f;
			if( FFireWork_Time == 0f )
			{
				int n = UnityEngine.Random.Range( 0, FFirework_Pos_List.Count );
				TFX_Camera.Instance.Display_Fire_Work_FX( FFirework_Pos_List[ n ] );

				FFirework_Pos_List.RemoveAt( n );
				FFireWork_Time = 0.125f;
			}
		}

		for( int i = 0; i < 3; i++ )
		{
			// Skips idle stars. A star first waits out its delay, playing its sound on the frame
			// the delay hits zero, and only then animates.
			if( Star_Dir_ary[ i ] == 0 || Star_Time_ary[ i ] == 0f ) continue;

			if( Star_Delay_Time_ary[ i ] > 0f )
			{
				Star_Delay_Time_ary[ i ] -= Time.deltaTime;
				if( Star_Delay_Time_ary[ i ] < 0f ) Star_Delay_Time_ary[ i ] = 0f;
				if( Star_Delay_Time_ary[ i ] == 0f )
				{
					if( Star_Dir_ary[ i ] > 0 )
					{
						THelper.PlaySound( StarIn_AudioClip );
					}
					else
					{
						THelper.PlaySound( StarOut_AudioClip );
					}
				}
			}
			else
			{
				Star_Time_ary[ i ] -= Time.deltaTime;
				if( Star_Time_ary[ i ] < 0f ) Star_Time_ary[ i ] = 0f;

				// Progress from 0 to 1 over 0.5 s. For example, 0.2 s remaining gives 1 - 0.4 =
				// 0.6.
				float time = 1f - Star_Time_ary[ i ] / 0.5f;
				if( Star_Dir_ary[ i ] > 0 )
				{
					Star_Image_ary[ i ].transform.localScale = Vector3.one * Mathfx.easeOutElastic( 0f, 1f, time );
				}
				else
				{
					Star_Image_ary[ i ].transform.localScale = Vector3.one * Mathfx.easeInElastic( 1f, 0f, time );
				}

				if( Star_Time_ary[ i ] == 0f )
				{
					// A finished shrink hides the star, so its active state then records the
					// score. The direction returns to idle either way.
					if( Star_Dir_ary[ i ] < 0 ) Star_Image_ary[ i ].gameObject.SetActive( false );
					Star_Dir_ary[ i ] = 0;
				}
			}
		}

		// Re-anchors the window to fill its parent, minus the ad height at the top, whenever that
		// height changes. The board layout is then refreshed.
		if( THelper.AD_Height != FAD_Height )
		{
			FAD_Height = THelper.AD_Height;

			RectTransform _rt_main = gameObject.GetComponent< RectTransform >();
			_rt_main.anchorMax = new Vector2( 1f, 1f );
			_rt_main.anchorMin = new Vector2( 0f, 0f );
			_rt_main.offsetMax = new Vector2( 0f, -THelper.AD_Height );
			_rt_main.offsetMin = new Vector2( 0f, 0f );

			TGame_Manger.Instance.Update_Rect();
		}

		// The hand loops on a 1.5 s cycle while no overlay is open.
		if( !TOptions_Window.Is_Active && !TPause_Game_Window.Is_Active && !TMemo_Window.Is_Active && !TMessage_Toast.Is_Active
		     && Hand_Image.gameObject.activeSelf )
		{
			FDisplay_Hand_Time1 -= Time.deltaTime;
			if( FDisplay_Hand_Time1 < 0f ) FDisplay_Hand_Time1 = 0f;
			float time = 1f - FDisplay_Hand_Time1 / FDisplay_Hand_Time0;
			// It stays invisible for the first half, then bounces from scale 1 to 0.75 while
			// fading in from alpha 0.5 to 1.
			if( time < 0.5f )
			{
				Hand_Image.color = new Color( 1, 1, 1, 0 );
			}
			else
			{
				Hand_Image.transform.localScale = Vector3.one * Mathfx.easeOutBounce( 1f, 0.75f, ( time - 0.5f ) / 0.5f );
				Hand_Image.color = new Color( 1f, 1f, 1f, Mathfx.easeOutBounce( 0.5f, 1f, ( time - 0.5f ) / 0.5f ) );
			}

			// The press effect fires once per cycle, at 65% of the cycle (about 0.98 s).
			if( time > 0.65f && !FDisplay_Hand_FX )
			{
				FDisplay_Hand_FX = true;

				Vector3 _pos = Hand_Image.transform.position;
				// The hand's world position is given z 10 before it is passed to the press effect.
				_pos.z = 10;
				TFX_Camera.Instance.Display_UI_Press_FX( _pos );
			}

			// Restarts the cycle and re-arms the press effect.
			if( FDisplay_Hand_Time1 == 0f )
			{
				FDisplay_Hand_FX = false;
				FDisplay_Hand_Time1 = FDisplay_Hand_Time0;
			}
		}
	}

	float FFixedUpdate_Time;

	void FixedUpdate()
	{
		FFixedUpdate_Time -= Time.fixedDeltaTime;
		if( FFixedUpdate_Time > 0f ) return;
		FFixedUpdate_Time += 0.075f;
	}

	////////////////////////////////////////////////////////

	public void Start_Game()
	{
		// Queues the sequence from its first step, without the reset and layout that Show
		// performs.
		Next( TGameState.Start_Game, 0f );
	}

	public void Show()
	{
		// Closes the level pickers, resets the HUD and layout, and then queues Start_Game. The
		// steps that follow run in Update.
		TLevels_Window.Off();
		TLevels_Page_Window.Off();

		FWords_Level = 0;
		Hand_Image.gameObject.SetActive( false );

		TFX_Camera.Instance.Show();

		FAD_Height = THelper.AD_Height;

		RectTransform _rt_main = gameObject.GetComponent< RectTransform >();
		_rt_main.anchorMax = new Vector2( 1f, 1f );
		_rt_main.anchorMin = new Vector2( 0f, 0f );
		_rt_main.offsetMax = new Vector2( 0f, -THelper.AD_Height );
		_rt_main.offsetMin = new Vector2( 0f, 0f );

		// Moves the window last among its siblings so it draws above them.
		transform.SetAsLastSibling();
		Update_Language();
		gameObject.SetActive( true );

		// A zero budget leaves both the bar and the stars empty until Start_Game0 sets the real
		// budget.
		FPlay_Star_Time0 = 
		FPlay_Star_Time1 = 0f;

		Time_Bar_Image.fillAmount = 0f;

		Display_Star( 0, 0, 0f );
		Display_Star( 1, 0, 0f );
		Display_Star( 2, 0, 0f );

		// The editor controls appear only when TEditor_Window.Mode_Flag is non-zero.
		Menu_Button.gameObject.SetActive( TEditor_Window.Mode_Flag != 0 );
		OilPipes_Button.gameObject.SetActive( TEditor_Window.Mode_Flag != 0 );
		Bomber_Button.gameObject.SetActive( TEditor_Window.Mode_Flag != 0 );
		EditMap_Button.gameObject.SetActive( TEditor_Window.Mode_Flag != 0 );
		QuizMap_Button.gameObject.SetActive( TEditor_Window.Mode_Flag != 0 );
		AnsMap_Button.gameObject.SetActive( TEditor_Window.Mode_Flag != 0 );
		TestPlay_Button.gameObject.SetActive( TEditor_Window.Mode_Flag != 0 );
		Save_Button.gameObject.SetActive( TEditor_Window.Mode_Flag != 0 );
		Locked_Button.gameObject.SetActive( TEditor_Window.Mode_Flag != 0 );

		OilPipes_Button.interactable = TEditor_Window.Item_Flag != 0;
		Bomber_Button.interactable = TEditor_Window.Item_Flag != 1;
		Locked_Button.interactable = TEditor_Window.Item_Flag != 2;

		Hand_Image.gameObject.SetActive( false );

		TGame_Manger.Instance.Update_Rect();

		Next( TGameState.Start_Game, 0f );
	}

	public void Update_Language()
	{
		// The label is built from a fixed English format with only the level number filled in.
		Timer_Label_Text.text = string.Format( "Level {0} Time:", Level );
	}

	public void Hide_Words_Button()
	{
	}

	int Rand_Seed;

	int geti()
	{
		int[] u = { 1 << 30, 0, 0, 1 << 30, 0, 1 << 30, 1 << 30, 0 };
		Rand_Seed = u[ Rand_Seed & 7 ] | ( Rand_Seed >> 1 );
		return Rand_Seed & 0x7fffffff;
	}
	
	int Get_Rand( int _min, int _max )
	{
		// Maps geti into the range from _min to _max inclusive, and returns 0 when that range is
		// reversed. For example, _min 2 and _max 5 gives modulo 4, plus 2, which is 2 to 5.
		if( _max < _min ) return 0;
		return geti() % ( _max - _min + 1 ) + _min;
	}
	
	void Buy_Free_Hints_HandleShowResult( ShowResult result )
	{
		// Only a finished video asks the server for the free hints; skipped and failed results do
		// nothing.
		switch( result )
		{
		case ShowResult.Finished:
			TTitle_Client.Instance.Req_Buy_Item( "Free_Hints", 0 );
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}

	void OnApplicationFocus( bool hasFocus )
	{
		if( !hasFocus && FGameState == TGameState.Wait_Input )
		{
		}
	}

	public void Hide()
	{
		TFX_Camera.Off();
		gameObject.SetActive( false );
	}

	float FDisplay_Hand_Time0, FDisplay_Hand_Time1, FDisplay_Hand_Delay_Time;

	bool FDisplay_Hand_FX;
	
	void Display_Hand_Image()
	{
		// Vector3.zero from the game manager means there is no target, so the hand stays hidden.
		Vector3 _pos = TGame_Manger.Instance.Get_Display_Hand_Image_Pos();

		if( _pos == Vector3.zero ) return;

		Hand_Image.transform.position = _pos;
		Hand_Image.gameObject.SetActive( true );

		FDisplay_Hand_FX = false;
		// Starts a fresh 1.5 s animation cycle with the press effect armed.
		FDisplay_Hand_Time0 = 1.5f;
		FDisplay_Hand_Time1 = 1.5f;
	}
	
	Rect GetScreenRect( RectTransform rectTransform )
	{
		// Converts each world corner to screen space through Camera.main and returns their
		// bounding rectangle.
		Vector3[] _screen_corners = new Vector3[ 4 ];
		rectTransform.GetWorldCorners( _screen_corners );
		
		float _left   = float.PositiveInfinity;
		float _right  = float.NegativeInfinity;
		float _bottom = float.PositiveInfinity;
		float _top    = float.NegativeInfinity;
		
		for( int i = 0; i < 4; i++ )
		{
			Vector3 _screen_pos = Camera.main.WorldToScreenPoint( _screen_corners[ i ] );
			if( _screen_pos.x < _left ) _left = _screen_pos.x;
			if( _screen_pos.x > _right ) _right = _screen_pos.x;
			if( _screen_pos.y < _bottom ) _bottom = _screen_pos.y;
			if( _screen_pos.y > _top ) _top = _screen_pos.y;
		}
		
		Rect _rc = new Rect( _left, _bottom, _right - _left, _top - _bottom );
		
		return _rc;
	}

	public bool Check_Edit_Mode( bool _f )
	{
		// Switches to the edit view when it is not already showing, or always when _f is true.
		// Returns whether the switch happened.
		if( EditMap_Button.interactable || _f )
		{
			EditMap_Button.onClick.Invoke();

			return true;
		}
		return false;
	}

	public void Next_Mission_Complete()
	{
		// Starts the win sequence after 0.5 s: Complete0, Complete1 with the girl animation,
		// Complete2 with the fireworks, then the star score.
		Next( TGameState.Display_Mission_Complete0, 0.5f );

	}

	public void Next_GameOver()
	{
		// Starts the loss sequence after 0.5 s: music fades out, "Game Over" shows for 2 s, then
		// the game-over window opens.
		Next( TGameState.Display_GameOver0, 0.5f );
	}
}
