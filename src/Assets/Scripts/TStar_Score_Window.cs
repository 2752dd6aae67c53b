/*
 * Runs a result window: a singleton, found or created on demand, that animates the earned stars,
 * reports the result to the leaderboard and then reveals the Back, Retry and Next buttons. Show
 * resets every timer and hides the buttons, then either requests a leaderboard update or, when the
 * editor mode flag is not 0, schedules the buttons for one second later. The leaderboard reply
 * arrives through the static TEventArgs event, which sets the rank text and the ad and button
 * delays. Each frame, Update advances the star pop-in, the ad timer, the button timer and the
 * speed line fade. Each button runs its stored callback, and Hide clears all three callbacks while
 * the window fades out.
 */
using UnityEngine;
using UnityEngine.UI;

//-----------------------------------------------------------------------------
/// <summary>木の実獲得表示ウィンドウ</summary>
//-----------------------------------------------------------------------------
public class TStar_Score_Window : MonoBehaviour
{
	/// <summary>
	/// Cached by Instance and Off; OnDestroy clears it so the next access searches again.
	/// </summary>
	private static TStar_Score_Window FInstance = null;		// このクラスのインスタンス
	private RectTransform FSelf_RectTransform = null;

	private Button	Back_Button;
	private Button	Retry_Button;
	private Button	Next_Button;
	private Text	Back_Button_Text;
	private Text	Retry_Button_Text;
	private Text	Next_Button_Text;
	/// <summary>
	/// Star0 to Star2 in order; only the first _star of them are shown.
	/// </summary>
	private Image[]	Star_Image_ary = new Image[3];
	private Text	Old_Stars_Text;
	private Text	Rank_Image_Text;
	private Text	Play_Time_Text;
	private Image	SpeedLine_Image;
	private Image	Waiting_Image;
	private Text	Waiting_Image_Text;

	public AudioClip	Star_AudioClip;
	public AudioClip	Winner_AudioClip;

	private System.Action	FBack_callback;				// 戻るボタンを押した時の動作
	private System.Action	FRetry_callback;			// リトライボタンを押した時の動作
	private System.Action	FNext_callback;				// すすむボタンを押した時の動作

	private bool 	FDisp_Star_Flag = false;				// 星表示フラグ
	/// <summary>
	/// Seconds left in each star's 0.5 s scale-up; 0 means that star is done.
	/// </summary>
	private float[] Star_Time_ary = new float[3];			// 星表示フェード
	/// <summary>
	/// Seconds before each star's scale-up starts, set to 0.25, 0.75 and 1.25 by Show.
	/// </summary>
	private float[] Star_Delay_Time_ary = new float[3];		// 星表示ディレイ
	/// <summary>
	/// Counts down to revealing the buttons; 0 means no reveal is pending.
	/// </summary>
	private float	FButton_Delay_Time = 0;					// ボタン無効タイマー
	/// <summary>
	/// Counts down to showing the interstitial ad; 0 means no ad is pending.
	/// </summary>
	private float	FAdmob_Delay_Time = 0;					// ボタン無効タイマー

	/// <summary>
	/// Total shown in Old_Stars_Text, raised by one as each star lands.
	/// </summary>
	private int		FOld_Stars = 0;							// 以前の木の実数
	/// <summary>
	/// FColor_Time0 is the speed line fade length and FColor_Time1 the time left in it.
	/// </summary>
	private float	FColor_Time0 = 1;						// フェードタイマー
	private float	FColor_Time1 = 1;						// フェードタイマー
	private bool	FUpdate_LeaderBoard_Flag = false;		// リーダーボードが更新されたかどうかのフラグ

	//-----------------------------------------------------------------------------
	/// <summary>インスタンス取得</summary>
	//-----------------------------------------------------------------------------
	public static TStar_Score_Window Instance
	{
		get
		{ 
			// Prefers an existing child of the Canvas named Star_Score_Window, so a window placed
			// in the scene is reused.
			if ( FInstance == null ) 
			{
				GameObject _canvas = THelper.Get_GameObject( "Canvas" );
				FInstance = THelper.GetChild_Component<TStar_Score_Window>( _canvas, "Star_Score_Window", false );
				if ( FInstance == null )
				{
					TStar_Score_Window _prefab = Resources.Load<TStar_Score_Window>( "Window/Star_Score_Window" );
					// Otherwise builds one from the Resources prefab and parents it to the Canvas.
					FInstance = Instantiate( _prefab ) as TStar_Score_Window;
					FInstance.gameObject.transform.SetParent( _canvas.transform );
					// Reset to 1 because SetParent keeps the world scale by default, which can
					// change the local scale under a scaled Canvas.
					FInstance.gameObject.transform.localScale = Vector3.one;
					// Renamed without the "(Clone)" suffix so later lookups by name, including
					// Off, find this copy.
					FInstance.name = "Star_Score_Window";
				}
			}
			return FInstance;
		}
	}

	//-----------------------------------------------------------------------------
	/// <summary>表示中かどうか</summary>
	//-----------------------------------------------------------------------------
	public static bool Is_Active
	{
		get
		{
			// まだ、インスタンスがないとき
			if ( FInstance == null ) return false;
			// Checks only the window's own active flag and never creates an instance.
			return FInstance.gameObject.activeSelf;
		}
	}

	//-----------------------------------------------------------------------------
	/// <summary>即非表示（起動時用）</summary>
	//-----------------------------------------------------------------------------
	public static void Off()
	{
		// まだ、インスタンスがないとき
		if ( FInstance == null ) 
		{
			GameObject _canvas = THelper.Get_GameObject( "Canvas" );
			FInstance = THelper.GetChild_Component<TStar_Score_Window>( _canvas, "Star_Score_Window", false );
			// Off never instantiates; if the scene has no window, there is nothing to hide.
			if ( FInstance == null ) return;
		}
		FInstance.gameObject.SetActive( false );
	}

	//-----------------------------------------------------------------------------
	/// <summary>Awake関数</summary>
	//-----------------------------------------------------------------------------
	void Awake()
	{
		FSelf_RectTransform = GetComponent<RectTransform>();

		// 戻るボタン設定
		Back_Button = THelper.GetChild_Component<Button>( this.gameObject, "Back_Button" );
		// Each button plays the click sound, runs its callback if one is set, then hides the
		// window; Hide nulls all three callbacks, so a second click during the fade-out runs none.
		Back_Button.onClick.AddListener(() => 
		{ 
			THelper.PlaySound( TTitle_Manger.Instance.Click_AudioClip );
			if ( FBack_callback != null ) FBack_callback();
			this.Hide();
		});

		// リトライボタン設定
		Retry_Button = THelper.GetChild_Component<Button>( this.gameObject, "Retry_Button" );
		Retry_Button.onClick.AddListener(() => 
		{ 
			THelper.PlaySound( TTitle_Manger.Instance.Click_AudioClip );
			if ( FRetry_callback != null ) FRetry_callback();
			this.Hide();
		});

		// すすむボタン設定
		Next_Button = THelper.GetChild_Component<Button>( this.gameObject, "Next_Button" );
		Next_Button.onClick.AddListener(() => 
		{ 
			THelper.PlaySound( TTitle_Manger.Instance.Click_AudioClip );
			if ( FNext_callback != null ) FNext_callback();
			this.Hide();
		});

		// テキストのコンポーネント
		Back_Button_Text = THelper.GetChild_Component<Text>( this.gameObject, "Back_Button_Text" );
		Retry_Button_Text = THelper.GetChild_Component<Text>( this.gameObject, "Retry_Button_Text" );
		Next_Button_Text = THelper.GetChild_Component<Text>( this.gameObject, "Next_Button_Text" );

		// 木の実イメージのコンポーネント
		Star_Image_ary[0] = THelper.GetChild_Component<Image>( this.gameObject, "Star0" );
		Star_Image_ary[1] = THelper.GetChild_Component<Image>( this.gameObject, "Star1" );
		Star_Image_ary[2] = THelper.GetChild_Component<Image>( this.gameObject, "Star2" );

		// 木の実数コンポーネント
		Old_Stars_Text = THelper.GetChild_Component<Text>( this.gameObject, "Old_Stars_Text" );
		Rank_Image_Text = THelper.GetChild_Component<Text>( this.gameObject, "Rank_Image_Text" );
		Play_Time_Text = THelper.GetChild_Component<Text>( this.gameObject, "Play_Time_Text" );
		SpeedLine_Image = THelper.GetChild_Component<Image>( this.gameObject, "SpeedLine_Image" );
		Waiting_Image = THelper.GetChild_Component<Image>( this.gameObject, "Waiting_Image" );
		Waiting_Image_Text = THelper.GetChild_Component<Text>( this.gameObject, "Waiting_Image_Text" );

	}

	//-----------------------------------------------------------------------------
	/// <summary>OnDestroy関数</summary>
	//-----------------------------------------------------------------------------
	public void OnDestroy()
	{
		// インスタンスの開放
		TEventArgs.OnEventArgs -= this.OnEventArgs;
		// Cleared so Instance finds or creates a new window instead of returning the destroyed
		// one.
		FInstance = null;
	}

	//-----------------------------------------------------------------------------
	/// <summary>Start関数</summary>
	//-----------------------------------------------------------------------------
	void Start()
	{
		// Subscribing in Start and unsubscribing in OnDestroy ties the static event to this
		// object's lifetime.
		TEventArgs.OnEventArgs += this.OnEventArgs;
	}

	//-----------------------------------------------------------------------------
	/// <summary>リーダーボード更新結果受信時の処理</summary>
	//-----------------------------------------------------------------------------
	private void OnEventArgs( TEventArgs e )
	{
		switch ( e.ID )
		{
		case TEventArgs.IDs.Ret_Update_LeaderBoard:
			// Idx is zero-based, so adding 1 gives the displayed rank; Idx 0 shows rank 1.
			string _text = string.Format( TText_Datas.Instance.Get_Menu_Text( 35 ), TLeaderBoard_Datas.Instance.Total_CC, TLeaderBoard_Datas.Instance.Owner_LeaderBoard_User_Data.Idx+1 );
			Rank_Image_Text.text = _text;

			if ( TPlay_Game_Window.Instance.Level >= 3 )
			{
				// The ad delay grows with the text length: a 30-character text waits 10 s for the
				// ad and 12 s for the buttons.
				FAdmob_Delay_Time = _text.Length / 3f;
				FButton_Delay_Time = FAdmob_Delay_Time + 2f;
			}
			else
			{
				FAdmob_Delay_Time = 0;
				// Below level 3 no ad is scheduled and the buttons appear after 1 s.
				FButton_Delay_Time = 1f;
			}
			break;
		}
	}

	//-----------------------------------------------------------------------------
	/// <summary>Update関数</summary>
	//-----------------------------------------------------------------------------
	void Update()
	{
		// Escape acts as Back only once that button is visible and interactable, that is, after
		// the button delay; the return skips the rest of this frame.
		if ( Input.GetKeyDown( KeyCode.Escape ) && Back_Button.interactable && Back_Button.gameObject.activeSelf )
		{
			Back_Button.onClick.Invoke();
			return;
		}

		// 星を表示
		if ( FDisp_Star_Flag )
		{
			// Stays true only if every visible star has finished; hidden stars are ignored, so
			// with no stars earned it is true on the first frame.
			bool _anim_flag1 = true;
			for ( int i = 0; i < 3; i++ )
			{
				// 木の実が表示中に
				if ( Star_Image_ary[i].gameObject.activeSelf && Star_Time_ary[i] != 0 )
				{
					_anim_flag1 = false;

					// ディレイ中
					if ( Star_Delay_Time_ary[i] > 0 )
					{
						Star_Delay_Time_ary[i] -= Time.deltaTime;
						if ( Star_Delay_Time_ary[i] < 0 ) Star_Delay_Time_ary[i] = 0;

						// Clamping to 0 first makes this equality hold on exactly one frame, so
						// each star plays its sound and adds to the count once; later frames take
						// the else branch.
						if ( Star_Delay_Time_ary[i] == 0 )
						{
							THelper.PlaySound( Star_AudioClip );
							FOld_Stars++;
							Old_Stars_Text.text = "x" + FOld_Stars.ToString();
						}
					}
					// 表示中
					else
					{
						Star_Time_ary[i] -= Time.deltaTime;
						if ( Star_Time_ary[i] < 0 ) Star_Time_ary[i] = 0;

						// _t runs from 0 to 1 as the 0.5 s counts down; with 0.25 s left, _t is
						// 0.5.
						float _t = 1 - Star_Time_ary[i]/0.5f;
						Star_Image_ary[i].gameObject.transform.localScale = Vector3.one * Mathfx.easeOutElastic( 0, 1, _t );
					}
				}
			}
			if ( _anim_flag1 )
			{
				TFX_Camera.Instance.Display_Confetti_FX( true );
				TPlay_Game_Window.Instance.Hide_Words_Button();
				FDisp_Star_Flag = false;
				THelper.PlayMusic( "Bgm/Waiting" );
				// Shows the waiting image only if the buttons have not appeared yet; the button
				// timer hides it again.
				if ( !Next_Button.gameObject.activeSelf ) Waiting_Image.gameObject.SetActive( true );
			}
		}

		// アドモブディレイ中
		if ( FAdmob_Delay_Time > 0 )
		{
			FAdmob_Delay_Time -= Time.deltaTime;
			if ( FAdmob_Delay_Time < 0 ) FAdmob_Delay_Time = 0;
			// The same clamp-then-compare pattern shows the ad exactly once.
			if ( FAdmob_Delay_Time == 0 ) THelper.Show_Admob_InterstitialAd();
		}

		// ボタン無効タイマー中
		if ( FButton_Delay_Time > 0 )
		{
			FButton_Delay_Time -= Time.deltaTime;
			if ( FButton_Delay_Time < 0 ) FButton_Delay_Time = 0;
			if ( FButton_Delay_Time == 0 )
			{
				// Back, Retry and Next all appear together when the timer reaches 0.
				Back_Button.gameObject.SetActive( true );
				Retry_Button.gameObject.SetActive( true );
				Next_Button.gameObject.SetActive( true );	// すすむボタン
				Waiting_Image.gameObject.SetActive( false );
			}
		}

		// フェード中
		if ( FColor_Time1 > 0 )
		{
			FColor_Time1 -= Time.deltaTime;
			if ( FColor_Time1 < 0 ) FColor_Time1 = 0;
			// Alpha rises from 0 to 1 over FColor_Time0 seconds; with both values set to 1, the
			// alpha is 0.25 after 0.25 s.
			SpeedLine_Image.color = new Color( 1, 1, 1, 1 - FColor_Time1 / FColor_Time0 );
		}
	}

	//-----------------------------------------------------------------------------
	/// <summary>木の実獲得ウィンドウ表示</summary>
	/// <param name="_level">レベル</param>
	/// <param name="_star">獲得木の実数</param>
	/// <param name="_play_time">ゲームプレイ時間</param>
	/// <param name="_old_stars">過去に取得していた木の実の数</param>
	/// <param name="_back_callback">戻るボタンを押した時の動作</param>
	/// <param name="_retry_callback">リトライボタンを押した時の動作</param>
	/// <param name="_next_callback">すすむボタンを押した時の動作</param>
	//-----------------------------------------------------------------------------
	public void Show( int _level, int _star, float _play_time, int _old_stars, System.Action _back_callback, System.Action _retry_callback, System.Action _next_callback )
	{
		FColor_Time1 = FColor_Time0 = 1;
		THelper.PlaySound( Winner_AudioClip );
		// Both timers start idle, so the buttons stay hidden until the leaderboard reply or the
		// branch below sets a delay.
		FButton_Delay_Time = 0;
		FAdmob_Delay_Time = 0;	// アドモブディレイ

		Back_Button.gameObject.SetActive( false );		// 戻るボタン
		Retry_Button.gameObject.SetActive( false );		// リトライボタン
		Next_Button.gameObject.SetActive( false );		// すすむボタン
		Waiting_Image_Text.text = TText_Datas.Instance.Get_Menu_Text( 51 );
		Waiting_Image.gameObject.SetActive( false );

		// リーダーボード情報を更新
		Rank_Image_Text.text = TText_Datas.Instance.Get_Menu_Text( 36 );
		if ( TEditor_Window.Mode_Flag == 0 )
		{
			// Mode 0 reports the result, and the reply comes back through OnEventArgs.
			TTitle_Client.Instance.Req_Update_LeaderBoard( _level, _star, _play_time );
		}
		else
		{
			FAdmob_Delay_Time = 0;
			// Other modes skip the leaderboard and the ad and show the buttons after 1 s.
			FButton_Delay_Time = 1f;
		}

		// The counter starts at the previous total and each star adds 1: an old total of 5 with 3
		// stars ends at x8.
		FOld_Stars = _old_stars;

		// プレイ時間のテキスト設定
		Play_Time_Text.text = TPlay_Game_Window.Instance.Print_Timer( _play_time, 40, false );
		Old_Stars_Text.text = "x" + FOld_Stars.ToString();

		// 木の実イメージ達を表示
		for ( int i = 0; i < 3; i++ )
		{
			// Only stars below the earned count are active, so _star 2 shows Star0 and Star1; all
			// start at scale 0 so Update can grow them.
			Star_Image_ary[i].gameObject.SetActive( _star > i );
			Star_Image_ary[i].gameObject.transform.localScale = Vector3.one * 0;

			Star_Delay_Time_ary[i] = i * 0.5f + 0.25f;
			Star_Time_ary[i] = 0.5f;
		}
		FDisp_Star_Flag = true;

		FBack_callback = _back_callback;
		FRetry_callback = _retry_callback;
		FNext_callback = _next_callback;

		// 初期化
		FSelf_RectTransform.anchorMax = new Vector2( 1, 1 );
		FSelf_RectTransform.anchorMin = new Vector2( 0, 0 );
		FSelf_RectTransform.offsetMax = new Vector2( 0, 0 );
		FSelf_RectTransform.offsetMin = new Vector2( 0, 0 );

		// スピードラインの初期化
		SpeedLine_Image.color = new Color( 1, 1, 1, 0 );

		// メニューテキストを設定
		Back_Button_Text.text = TText_Datas.Instance.Get_Menu_Text( 32 );
		Retry_Button_Text.text = TText_Datas.Instance.Get_Menu_Text( 33 );
		Next_Button_Text.text = TText_Datas.Instance.Get_Menu_Text( 34 );

		// 表示中でなければ
		if ( !this.gameObject.activeSelf )
		{
			// The entrance animation runs only when opening: alpha snaps to 0 and fades to 1 in
			// 0.5 s while scale springs from 2 to 1. A window that is already open only refreshes
			// its content.
			LeanTween.alpha( FSelf_RectTransform, 0, 0 );
			LeanTween.alpha( FSelf_RectTransform, 1, 0.5f );
			this.gameObject.transform.localScale = Vector3.one * 2f;
			LeanTween.scale( FSelf_RectTransform, Vector3.one, 0.5f ).setEaseOutElastic();
			this.gameObject.SetActive( true );
		}

		// 一番にソートして、Hierachyでの管理画面が上に来るように
		this.transform.SetAsLastSibling();
	}

	//-----------------------------------------------------------------------------
	/// <summary>ウィンドウ非表示</summary>
	//-----------------------------------------------------------------------------
	public void Hide()
	{
		// 既に非表示なら
		if ( !this.gameObject.activeSelf ) return;

		// アニメ兼非表示（ボタンの動作は一度だけ）
		FBack_callback = FRetry_callback = FNext_callback = null;
		// Stops the confetti that was started when the stars finished.
		TFX_Camera.Instance.Display_Confetti_FX( false );
		// Fades out and grows to 2x over 0.25 s; the object is deactivated only when the fade
		// completes, so Is_Active stays true until then.
		LeanTween.alpha( FSelf_RectTransform, 0f, 0.25f ).setOnComplete( () =>
		{
			this.gameObject.SetActive( false );
		} );
		LeanTween.scale( FSelf_RectTransform, Vector3.one*2f, 0.25f );
	}
}
