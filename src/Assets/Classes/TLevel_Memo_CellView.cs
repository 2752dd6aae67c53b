/*
 * A scroller cell that shows one memo string and opens it in the memo window when its button is
 * clicked. Awake records each child text, image, outline and shadow color. SetData binds the data
 * and starts a quarter-second fade in from black, and Update runs the fade down to zero.
 * RefreshCellView rewrites the text without fading.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class TLevel_Memo_CellView_Data
{
	public string Memo;
}

public class TLevel_Memo_CellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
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

	public AudioClip	Click_AudioClip;

	private Button		Level_Memo_Group;
	private Text		Level_Memo_Text;

	private TLevel_Memo_CellView_Data	FData = null;

	void Awake()
	{
		cellIdentifier = "TLevel_Memo_CellView";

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

		Level_Memo_Group = THelper.GetChild_Component<Button>(gameObject, "Level_Memo_Group", true);
		// The memo window receives the memo, menu text 38 paired with a callback that only hides
		// the window, then an empty string and null. FData is read at click time, so the window
		// shows the memo bound most recently.
		Level_Memo_Group.onClick.AddListener(delegate()
		{
			THelper.PlaySound(Click_AudioClip);
			TMemo_Window.Instance.Show(FData.Memo, TText_Datas.Instance.Get_Menu_Text(38),
			delegate()
			{
				TMemo_Window.Instance.Hide();
			},
			String.Empty,
			null);
		});

		Level_Memo_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Memo_Text", true);
	}

	void Start()
	{
	}
	
	void OnDestroy()
	{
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

	/// <summary>
	/// Dividing by 0.25 matches the fade length set in Update_Data; at zero time left every element
	/// is back to its Awake color.
	/// </summary>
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
	/// FData is dereferenced unconditionally, so SetData has to run before RefreshCellView.
	/// </summary>
	public void Update_Data(bool _fader_flag = false)
	{
		Level_Memo_Text.text = FData.Memo;

		if (_fader_flag)
		{
			FFader_Time = 0.25f;
			FaderColor(FFader_Time);
		}
	}
	
	public void SetData(TLevel_Memo_CellView_Data _data)
	{
		FData = _data;

		Update_Data(true);
	}
	
	public override void RefreshCellView()
	{
		Update_Data(false);
	}
}
