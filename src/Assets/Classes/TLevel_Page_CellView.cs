/*
 * A scroller cell that shows two level pages side by side, one per TLevel_Page_Group. SetData
 * binds the pair of page numbers, and Update_Data forwards each to its group. It then starts the
 * quarter-second fade from black that Update and FaderColor run, using colors recorded in Awake.
 * The cell listens for TEventArgs events between Start and OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TLevel_Page_CellView_Data
{
	public int Page0;
	public int Page1;

	public TLevel_Page_CellView_Data()
	{
	}
}

public class TLevel_Page_CellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public static int	Select_Page = 0;

	public static float	CellViewSize = 168f;

	private float	FFader_Time;
	private Text []	FText_ary;
	private Color []	FText_Color_ary;
	private Image []	FImage_ary;
	private Color []	FImage_Color_ary;
	private Outline []	FOutline_ary;
	private Color []	FOutline_Color_ary;
	private Shadow []	FShadow_ary;
	private Color []	FShadow_Color_ary;

	private TLevel_Page_Group	Page_Data_Group0;
	private TLevel_Page_Group	Page_Data_Group1;

	private TLevel_Page_CellView_Data	FData = null;

	void Awake()
	{
		cellIdentifier = "TLevel_Datas_CellView";

		Page_Data_Group0 = THelper.GetChild_Component<TLevel_Page_Group>(gameObject, "Page_Data_Group0", true);
		Page_Data_Group1 = THelper.GetChild_Component<TLevel_Page_Group>(gameObject, "Page_Data_Group1", true);

		FText_ary = transform.GetComponentsInChildren<Text>();
		FText_Color_ary = new Color[FText_ary.Length];
		for (int i = 0; i < FText_Color_ary.Length; i++)
		{
			FText_Color_ary[i] = FText_ary[i].color;
		}
		FImage_ary = transform.GetComponentsInChildren<Image>();
		FImage_Color_ary = new Color[FImage_ary.Length];
		for (int i = 0; i < FImage_Color_ary.Length; i++)
		{
			FImage_Color_ary[i] = FImage_ary[i].color;
		}
		FOutline_ary = transform.GetComponentsInChildren<Outline>();
		FOutline_Color_ary = new Color[FOutline_ary.Length];
		for (int i = 0; i < FOutline_Color_ary.Length; i++)
		{
			FOutline_Color_ary[i] = FOutline_ary[i].effectColor;
		}
		FShadow_ary = transform.GetComponentsInChildren<Shadow>();
		FShadow_Color_ary = new Color[FShadow_ary.Length];
		for (int i = 0; i < FShadow_Color_ary.Length; i++)
		{
			FShadow_Color_ary[i] = FShadow_ary[i].effectColor;
		}
	}

	void Start()
	{
		// Removing with a new delegate in OnDestroy works because delegates compare equal by
		// target and method. Without the removal, the static event would keep a reference to this
		// destroyed cell.
		TEventArgs.OnEventArgs += new TEventArgs.OnEventArgsHandler(OnEventArgs);
	}
	
	void OnDestroy()
	{
		TEventArgs.OnEventArgs -= new TEventArgs.OnEventArgsHandler(OnEventArgs);
	}

	void Update()
	{
		if (FFader_Time > 0.0f)
		{
			FFader_Time -= Time.deltaTime;
			if (FFader_Time < 0.0f)
			{
				FFader_Time = 0.0f;
			}
			FaderColor(FFader_Time);
		}
	}

	bool Is_Selected()
	{
		return TLevels_Page.Select_Data == FData;
	}

	public void Update_Background()
	{
	}

	private void FaderColor(float _t)
	{
		_t /= 0.25f;

		for (int i = 0; i < FText_ary.Length; i++)
		{
			FText_ary[i].color = Color.Lerp(FText_Color_ary[i], Color.black, _t);
		}
		for (int i = 0; i < FImage_ary.Length; i++)
		{
			FImage_ary[i].color = Color.Lerp(FImage_Color_ary[i], Color.black, _t);
		}
		for (int i = 0; i < FOutline_ary.Length; i++)
		{
			FOutline_ary[i].effectColor = Color.Lerp(FOutline_Color_ary[i], Color.black, _t);
		}
		for (int i = 0; i < FShadow_ary.Length; i++)
		{
			FShadow_ary[i].effectColor = Color.Lerp(FShadow_Color_ary[i], Color.black, _t);
		}
	}

	/// <summary>
	/// Ret_LeaderBoard_Data is matched but leads to no action, and other IDs are ignored.
	/// </summary>
	private void OnEventArgs(TEventArgs e)
	{
		switch (e.ID)
		{
		case TEventArgs.IDs.Ret_LeaderBoard_Data:
			break;
		}
	}

	/// <summary>
	/// The page numbers pass through unchanged, and TLevel_Page_Group decides how to show them.
	/// RefreshCellView calls this without the fade, so recycled cells update without flashing.
	/// </summary>
	public void Update_Data(bool _fader_flag = false)
	{
		Page_Data_Group0.SetData(FData.Page0);
		Page_Data_Group1.SetData(FData.Page1);

		if (_fader_flag)
		{
			FFader_Time = 0.25f;
			FaderColor(FFader_Time);
		}
	}
	
	public void SetData(TLevel_Page_CellView_Data _data)
	{
		FData = _data;

		Update_Data(true);
	}
	
	public override void RefreshCellView()
	{
		Update_Data(false);
	}
}
