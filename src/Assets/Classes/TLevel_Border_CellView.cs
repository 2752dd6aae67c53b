/*
 * A scroller cell that, whenever it is given new data, flashes to black and fades back to its
 * authored colors over a quarter second. Awake records the starting colors of each text, image,
 * outline and shadow under the cell. SetData starts the fade through Update_Data, and Update
 * counts the remaining time down each frame. FaderColor blends each element between its recorded
 * color and black, and RefreshCellView redraws without fading.
 */
using UnityEngine;
using UnityEngine.UI;

public class TLevel_Border_CellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
{
	public static float	CellViewSize = 96f;

	private float	FFader_Time;
	private Text []	FText_ary;
	private Color []	FText_Color_ary;
	private Image []	FImage_ary;
	private Color []	FImage_Color_ary;
	private Outline []	FOutline_ary;
	private Color []	FOutline_Color_ary;
	private Shadow []	FShadow_ary;
	private Color []	FShadow_Color_ary;

	private TLevel_Border_CellView_Data	FData = null;

	/// <summary>
	/// GetComponentsInChildren includes the cell's own components and active children only, so
	/// elements inactive at Awake never fade. Outline derives from Shadow, so outlines also land in
	/// the shadow arrays and receive the same blended color twice.
	/// </summary>
	void Awake()
	{
		cellIdentifier = "TLevel_Border_CellView";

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
	/// _t is the time left, scaled so 0.25 seconds maps to 1 (full black) and 0 maps to the
	/// recorded color. With 0.1 s elapsed, 0.15 / 0.25 = 0.6, so each color sits 60% of the way to
	/// black; Color.Lerp clamps values above 1.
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
	/// Setting the full 0.25 seconds and painting immediately means the first frame after binding
	/// is already black.
	/// </summary>
	public void Update_Data(bool _fader_flag = false)
	{
		if (_fader_flag)
		{
			FFader_Time = 0.25f;
			FaderColor(FFader_Time);
		}
	}
	
	public void SetData(TLevel_Border_CellView_Data _data)
	{
		FData = _data;

		Update_Data(true);
	}
	
	public override void RefreshCellView()
	{
		Update_Data(false);
	}
}
