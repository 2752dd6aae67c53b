/*
 * Drives the levels menu panel under the scene's Canvas. It wires its child buttons to click
 * sounds, confirmation dialogs, fade transitions and other windows. It slides the title image back
 * and forth and keeps the panel's top edge clear of the ad height reported by THelper. A static
 * accessor finds the panel by name when first needed, and the chosen page number is cached in a
 * static field backed by PlayerPrefs. Showing the panel refreshes the page cells and the hint
 * count; picking a page hides it and opens the page window on that index.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class TLevels_Window : MonoBehaviour {
	private static   TLevels_Window FInstance = null;
	/// <summary>
	/// Resolved lazily by child name under the Canvas. Awake never assigns FInstance, so Is_Active
	/// reports false until Instance or Off has run the lookup.
	/// </summary>
	public static TLevels_Window Instance
	{
		get
		{
			if (FInstance == null)
			{
				GameObject LCanvas = THelper.Get_GameObject("Canvas", true);
				FInstance = THelper.GetChild_Component<TLevels_Window>(LCanvas, "Levels_Window");
			}
			return FInstance;
		}
	}
	public static bool Is_Active
	{
		get
		{
			if (FInstance == null)
			{
				return false;
			}
			else
			{
				return FInstance.gameObject.activeSelf;
			}
		}
	}
	/// <summary>
	/// Hides the panel, running the same lookup first if needed; when the lookup yields null it
	/// returns without doing anything.
	/// </summary>
	public static void Off()
	{
		if (FInstance == null)
		{
			GameObject LCanvas = THelper.Get_GameObject("Canvas", true);
			FInstance = THelper.GetChild_Component<TLevels_Window>(LCanvas, "Levels_Window");
			if (FInstance == null)
			{
				return;
			}
		}
		FInstance.gameObject.SetActive(false);
	}
	////////////////////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////////////////////
	private TLevels_Page FLevels_Page;
	private Button       Exit_Button;
	[HideInInspector]
	public  Button       Hints_Button;
	[HideInInspector]
	public  Text         Hints_Button_Text;
		   
	private Button       Mivotec_Button;
	private Button       Rank_Button;
	private Button       Rate_Button;
	private Button       Options_Button;
	private TFlash_Image Free_Hits_Image;
	
	private Button       ExcageAccount_Button;
	
	private Image        Title_Image;
	/// <summary>
	/// Slide direction of the title image: a positive value moves it from x -500 to +500, anything
	/// else moves it the other way.
	/// </summary>
	private int          FBackground_Dir;
	private float        Background_Time0 = 90.0f;
	/// <summary>
	/// Seconds left in the current pass. It starts at 0, so on the first frame it clamps to 0 and
	/// puts the image at x -500. The timer then resets to 90 and the direction flips to +1, so the
	/// visible motion starts as a left-to-right pass.
	/// </summary>
	private float        Background_Time1;
	/// <summary>
	/// Last ad height applied to the layout; Update compares it with THelper.AD_Height so the
	/// offsets are only re-applied when that height changes.
	/// </summary>
	private float        FAD_Height;
	////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		FLevels_Page = THelper.GetChild_Component<TLevels_Page>  (this.gameObject, "Levels_Page", true);
		Exit_Button  = THelper.GetChild_Component<Button>        (this.gameObject, "Exit_Button",  true);
		// Opens a confirmation in the memo window. OK hands the fader 1 and "ExitGame"; Cancel
		// only hides the dialog.
		Exit_Button.onClick.AddListener(delegate ()
		{
			THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
			TMemo_Window.Instance.Show(TText_Datas.Instance.Get_Menu_Text(17), TText_Datas.Instance.Get_Menu_Text(18), delegate()
			{
				TFader_Image.Instance.FaderIn(1, "ExitGame");
			}, TText_Datas.Instance.Get_Menu_Text(19), delegate()
			{
				TMemo_Window.Instance.Hide();
			});
		});
		
		Hints_Button = THelper.GetChild_Component<Button>(this.gameObject, "Hints_Button", true);
		// Hides the free-hints flash, then asks in the memo window. On OK, a rewarded video plays
		// if the ads service reports it ready. Otherwise the helper's interstitial is shown, and
		// its callback is treated as Finished, so that path also requests the hints.
		Hints_Button.onClick.AddListener(delegate ()
		{
			
			THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
			Free_Hits_Image.Hide();
			TMemo_Window.Instance.Show(TText_Datas.Instance.Get_Menu_Text(26), TText_Datas.Instance.Get_Menu_Text(6), delegate()
			{
				TMemo_Window.Off();
				
				if (Advertisement.IsReady("rewardedVideo")) 
				{
					var options = new ShowOptions
					{
						resultCallback = Buy_Free_Hints_HandleShowResult
					};
					
					Advertisement.Show("rewardedVideo", options);
				} else
				{
					THelper.Show_Admob_InterstitialAd( delegate(){
						Buy_Free_Hints_HandleShowResult(ShowResult.Finished);
					});
				}
			}, TText_Datas.Instance.Get_Menu_Text(7), delegate()
			{
				TMemo_Window.Off();
			});
		});
		Hints_Button_Text = THelper.GetChild_Component<Text>(this.gameObject, "Hints_Button_Text", true);
		
		Mivotec_Button = THelper.GetChild_Component<Button>(this.gameObject, "Mivotec_Button", true);
		Mivotec_Button.onClick.AddListener(delegate ()
		{
			THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
			Application.OpenURL("https://social.example/game-studio/");
		});
		
		Rank_Button = THelper.GetChild_Component<Button>(this.gameObject, "Rank_Button", true);
		// Fades in, shows the leaderboard behind the fade, then fades out. The leaderboard's close
		// callback repeats the same fade to turn itself off.
		Rank_Button.onClick.AddListener(delegate ()
		{
			THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
			TFader_Image.Instance.FaderIn(0.25f, delegate() {
				TLeaderBoard_Window.Instance.Show(delegate () {
					TFader_Image.Instance.FaderIn(0.25f, delegate() {
						TLeaderBoard_Window.Off();
						TFader_Image.Instance.FaderOut(0.25f, null);
					});
				});
				TFader_Image.Instance.FaderOut(0.25f, null);
			});
		});
		
		Rate_Button = THelper.GetChild_Component<Button>(this.gameObject, "Rate_Button", true);
		Rate_Button.onClick.AddListener(delegate ()
		{
			THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
			Application.OpenURL("market://details?id=com.mivotec.playoilpipes");
		});
		
		
		Options_Button = THelper.GetChild_Component<Button>(this.gameObject, "Options_Button", true);
		Options_Button.onClick.AddListener(delegate ()
		{
			THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
			TFader_Image.Instance.FaderIn(0.25f, delegate() {
				TOptions_Window.Instance.Show(delegate () {
					TFader_Image.Instance.FaderIn(0.25f, delegate() {
						// The text tables are reloaded and the hint count and cells redrawn only
						// when the language was changed; the options window is closed in either
						// case.
						if (TOptions_Window.Instance.Change_SystemLanguage)
						{
							TText_Datas.Instance.Init();
							Update_Language();
						}
						TOptions_Window.Off();
						TFader_Image.Instance.FaderOut(0.25f, null);
					});
				});
				TFader_Image.Instance.FaderOut(0.25f, null);
			});
		});
		Free_Hits_Image = THelper.GetChild_Component<TFlash_Image>(this.gameObject, "Free_Hits_Image", true);
		
		ExcageAccount_Button = THelper.GetChild_Component<Button>(this.gameObject, "ExcageAccount_Button", true);
		ExcageAccount_Button.onClick.AddListener(delegate ()
		{
			TExChange_Accout_Window.Instance.Show();
		});
		
		Title_Image = THelper.GetChild_Component<Image>(this.gameObject, "Title_Image", true);
	}
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Escape opens the exit confirmation only while the page list is visible and none of the
		// memo, leaderboard, options, score or pause windows is active.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log("!!!!");
			if (TMemo_Window     .Is_Active == false &&
			    TLeaderBoard_Window .Is_Active == false &&
			    TOptions_Window     .Is_Active == false &&
			    TStar_Score_Window  .Is_Active == false &&
			    TPause_Game_Window  .Is_Active == false &&	
			    FLevels_Page.gameObject.activeSelf == true)
			{
				Exit_Button.onClick.Invoke();
			}
		}
		// Re-stretches the panel over its parent with the top edge lowered by the ad height. For
		// example, an AD_Height of 100 gives offsetMax (0, -100).
		if (THelper.AD_Height != FAD_Height)
		{
			FAD_Height = THelper.AD_Height;
			
			RectTransform L_RectTransform = this.gameObject.GetComponent<RectTransform>();
			L_RectTransform.anchorMax = new Vector2(1, 1);
			L_RectTransform.anchorMin = new Vector2(0, 0);
			L_RectTransform.offsetMax = new Vector2(0, -THelper.AD_Height);
			L_RectTransform.offsetMin = new Vector2(0, 0);
		}
		
		// LRate runs from 0 to 1 as Background_Time1 counts down from 90 to 0. With 45 s left,
		// LRate is 0.5 and x is 0 in either direction.
		if (Title_Image.gameObject.activeSelf == true)
		{
			Background_Time1 -= Time.deltaTime;
			if (Background_Time1 < 0)
			{
				Background_Time1 = 0;
			}
			float LRate;
			Vector3 LPostion = Vector3.zero;
			LRate = 1 - Background_Time1 / Background_Time0;
			if (FBackground_Dir > 0)
			{
				LPostion.x = Mathf.Lerp(-500.0f, 500, LRate);
			}
			else
			{
				LPostion.x = Mathf.Lerp(500.0f,-500, LRate);
			}
			LPostion.z = 0;
			Title_Image.transform.localPosition = LPostion;
			
			// At the end of a pass the timer restarts and the direction reverses, so the image
			// swings between -500 and +500.
			if (Background_Time1 == 0)
			{
				Background_Time1  = Background_Time0;
				FBackground_Dir = FBackground_Dir > 0 ? -1 : +1;
			}
		}
	}
	////////////////////////////////////////////////////////////////////////////////
	public void Show()
	{
		// Recording the height here stops the next Update from redoing the same layout.
		FAD_Height = THelper.AD_Height;
		RectTransform L_RectTransform = this.gameObject.GetComponent<RectTransform>();
		L_RectTransform.anchorMax = new Vector2(1, 1);
		L_RectTransform.anchorMin = new Vector2(0, 0);
		L_RectTransform.offsetMax = new Vector2(0, -THelper.AD_Height);
		L_RectTransform.offsetMin = new Vector2(0, 0);
		
		// Moving to last sibling makes the panel draw above the other Canvas children.
		this.gameObject.transform.SetAsLastSibling();
		FLevels_Page.Show();
		
		Free_Hits_Image.Show(true);
		Update_Language();
		
		this.gameObject.SetActive(true);
	}
	
	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
	
	public void RefreshActiveCellViews()
	{
		FLevels_Page.RefreshActiveCellViews();
	}
	
	/// <summary>
	/// A value of -1 means not yet read. The getter loads it from PlayerPrefs, defaulting to 0, and
	/// the setter writes and saves at once. Assigning FSelect_Page directly skips saving.
	/// </summary>
	public   static   int  FSelect_Page = -1;
	public static int Select_Page
	{
		get
		{
			if (FSelect_Page == -1)
			{
				FSelect_Page = PlayerPrefs.GetInt("Select_Page", 0);
			}
			return FSelect_Page;
		}
		set
		{
			FSelect_Page = value;
			PlayerPrefs.SetInt("Select_Page", FSelect_Page);
			PlayerPrefs.Save();
		}
	}
	////////////////////////////////////////////////////////////////////////////////
	private void Update_Language()
	{
		// Writes the user's current hint count into the hints button and redraws the visible page
		// cells, going through the static Instance.
		Instance.Hints_Button_Text    .text = string.Format("{0}", TUsers.Instance.Hints);
		Instance.FLevels_Page.RefreshActiveCellViews();
     }
	////////////////////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////////////////////
	void Buy_Free_Hints_HandleShowResult (ShowResult _result)
	{
		// Only Finished requests the "Free_Hints" item, with 0 as the second argument; Skipped and
		// Failed grant nothing.
		switch (_result)
		{
		case ShowResult.Finished:
			TTitle_Client.Instance.Req_Buy_Item("Free_Hints", 0);
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}
	
	////////////////////////////////////////////////////////////////////////////////
	////////////////////////////////////////////////////////////////////////////////
	public void Update_Level_Page()
	{
		FLevels_Page.RefreshActiveCellViews();
	}
	////////////////////////////////////////////////////////////////////////////////
	public void OnClick_Page(int _page)
	{
		// Assigning through Select_Page saves the choice before the page window opens on it.
		Select_Page = _page;
		Instance.Hide();
		TLevels_Page_Window.Instance.Show(Select_Page);		
	}
}
