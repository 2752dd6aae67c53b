/*
 * Shows a scroller cell with the total level count, the player's leaderboard rank and a play
 * button, and can briefly fade all its texts and images in from black. Awake caches every child
 * Text and Image with its starting color and finds the named child widgets. SetData stores the
 * data and redraws with a fade, while RefreshCellView redraws without one. Update drives the fade
 * by counting FFader_Time down to zero each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;

// Level CellView Data 
// - 由於沒有需要中介的對象，所以先不實作該類別。
public class TLevel_Title_CellView_Data {
}

//
// CellView 的條件
// - 需要繼承 EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
// - 在啟始狀態，CellView prefab 的名稱需要與 cellIdentifier 一致。
//
// Level CellView  
// - 類似  ebay goods element 的模式。
// - 本類別負責處理外部值的接收，以及事件的處理。
// - 被 Client 呼叫時，快速的傳入資料，不進行等待與延遲的處理。
// - 由於 cell view 有複寫重整，且會重複利用，因此所有的事件處理，都需要在本類別中進行，不可使用 delegate 的方式，轉到其他類別。
//
public class TLevel_Title_CellView : EnhancedScrollerCellView {
	public static float CellViewSize	= 480;
	/// <summary>
	/// Seconds of fade remaining, where zero means no fade is running; Update_Data sets it to 0.25
	/// when a fade is requested.
	/// </summary>
	private float FFader_Time = 0;
	private Color FDefault_Color;

	private Text[]	FText_ary;
	/// <summary>
	/// Original colors captured in Awake, index-aligned with FText_ary; the fader lerps from these,
	/// so colors set on these Texts after Awake are overwritten whenever a fade runs.
	/// </summary>
	private Color[] FText_Color_ary;

	private Image[] FImage_ary;
	private Color[] FImage_Color_ary;

	public Sprite[] Play_Sprite_ary;

	private Button 	Play_Game_Button;
	private Image 	Play_Game_Image;
	private Text 	Play_Game_Button_Text;

	private Text 	Total_Level_Image_Text;

	private Image 	Rank_Image;
	private Text 	Rank_Image_Text;

	void Awake(){
		cellIdentifier = "TLevel_Title_CellView";

        FText_ary = transform.GetComponentsInChildren<Text>();
        FText_Color_ary = new Color[FText_ary.Length];
        for (int i=0; i<FText_Color_ary.Length; i++) {
        	FText_Color_ary[i] = FText_ary[i].color;
        }

        FImage_ary = transform.GetComponentsInChildren<Image>();
        FImage_Color_ary = new Color[FImage_ary.Length];
        for (int i=0; i<FImage_Color_ary.Length; i++) {
        	FImage_Color_ary[i] = FImage_ary[i].color;
        }

        Play_Game_Button = THelper.GetChild_Component<Button>(gameObject, "Play_Game_Button",	true);
        Play_Game_Button.onClick.AddListener(
        	delegate {
				TTitle_Manger.Instance.OnClick_Play_Button();
        	}
        );

        Play_Game_Image = THelper.GetChild_Component<Image>(gameObject, "Play_Game_Image",	true);
		Play_Game_Button_Text 	= THelper.GetChild_Component<Text>(gameObject, "Play_Game_Button_Text",	true);

        Total_Level_Image_Text = THelper.GetChild_Component<Text>(gameObject, "Total_Level_Image_Text",	true);

        Rank_Image = THelper.GetChild_Component<Image>(gameObject, "Rank_Image", true);
        Rank_Image_Text = THelper.GetChild_Component<Text>(gameObject, "Rank_Image_Text", true);
	}

	void Start() {
		// This subscribes to a static event, so OnDestroy must remove it; an equal delegate on the
		// same method and target removes this subscription.
		TEventArgs.OnEventArgs	+= new TEventArgs.OnEventArgsHandler	(OnEventArgs);
	}

	void OnDestroy() {
		TEventArgs.OnEventArgs	-= new TEventArgs.OnEventArgsHandler	(OnEventArgs);
	}

	void Update () {
		// fader
		if (FFader_Time > 0) {
			FFader_Time -= Time.deltaTime;
			// Clamping to zero makes the last FaderColor call use 0, which restores exactly the
			// captured colors.
			if (FFader_Time < 0) FFader_Time = 0;

			FaderColor(FFader_Time);
		}
	}

	private bool Is_Selected() {
		return TLevels_Page.Select_Data == FData;
	}

	public void Update_Background() {
		
	}
	
	private void FaderColor(float _t) {
		// Normalizes remaining time against the 0.25 s fade: 0.25 gives 1 (fully black), 0.125
		// gives 0.5 (halfway) and 0 gives the original colors.
		_t /= 0.25f;
		for (int i=0; i<FText_ary.Length; i++) {
			FText_ary[i].color = Color.Lerp(FText_Color_ary[i], Color.black, _t);
		}
		for (int i=0; i<FImage_ary.Length; i++) {
			FImage_ary[i].color = Color.Lerp(FImage_Color_ary[i], Color.black, _t);
		}
	}

	private void OnEventArgs(TEventArgs e) {
		switch (e.ID) 
		{
			case TEventArgs.IDs.Ret_LeaderBoard_Data:
				break;
		}
	}

	public void Update_Data(bool _fader_flag = false) {
		Total_Level_Image_Text.text = string.Format("{0}", TLevel_Datas.Instance.Total_CC);
		Play_Game_Image.sprite = Play_Sprite_ary[0];

		Play_Game_Image.GetComponent<TFlash_Image>().Show(false);
		Play_Game_Button_Text.GetComponent<TFlash_Text>().Show(false);
		Play_Game_Button_Text.text	= TText_Datas.Instance.Get_Menu_Text(0x14);

		// The menu text is a format string taking the rank as {0} and the leaderboard total as
		// {1}; without owner data the rank shows as "--".
		Rank_Image_Text.text = string.Format(TText_Datas.Instance.Get_Menu_Text(0x16), 
				TLeaderBoard_Datas.Instance.Owner_LeaderBoard_User_Data == null ? "--" : THelper.Print_Rank(TLeaderBoard_Datas.Instance.Owner_LeaderBoard_User_Data.Idx, true), 
				TLeaderBoard_Datas.Instance.Total_CC
		);

		if (_fader_flag) {
			FFader_Time = 0.25f;
			FaderColor(FFader_Time);
		}
	}

	private TLevel_Title_CellView_Data FData;

	public void SetData(TLevel_Title_CellView_Data _data) {
		FData = _data;
		Update_Data(true);
	}

	public override void RefreshCellView() {
		Debug.Log("RefreshCellView!!!");
		Update_Data(false);
	}
}
