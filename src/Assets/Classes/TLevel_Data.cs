/*
 * Holds the player's per-level progress and per-page summaries as process-wide singletons, and
 * shows four levels per row in a scroller cell. TLevel_Datas keeps one record per level number,
 * creating records on first request and filling them in pages of 500 through Decode.
 * TLevel_Page_Datas rebuilds its list from the command array received by the title client.
 * TLevel_Datas_CellView maps its four column offsets onto level numbers of the page chosen in
 * TLevels_Window. It hands each resulting record, or null past the last level, to a
 * TLevel_Data_Group.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class TLevel_Data
{
	public int Level;
	public int Star;
	/// <summary>
	/// TLevel_Data_Group reads a value of exactly 0 as never played and then shows the play icon
	/// instead of stars.
	/// </summary>
	public float Play_Time;
	/// <summary>
	/// Zero means locked; TLevel_Data_Group treats any other value as unlocked.
	/// </summary>
	public int Unlocked;

	public string Data;

	public TLevel_Data()
	{
	}
}

public class TLevel_Datas
{
	private static TLevel_Datas FInstance = null;
	public int Total_CC = 0;
	public int Total_User_Star = 0;
	
	private Dictionary<int, TLevel_Data> FDict = new Dictionary<int, TLevel_Data>();

	public TLevel_Datas()
	{
	}

	/// <summary>
	/// Created lazily on first access and never replaced, so every caller shares one dictionary of
	/// level records.
	/// </summary>
	public static TLevel_Datas	Instance
	{
		get
		{
			if (FInstance == null)
			{
				FInstance = new TLevel_Datas();
			}
			
			return	FInstance;
		}
	}
	
	/// <summary>
	/// Returns null for level numbers below 1. Otherwise it returns the stored record, adding a new
	/// one with only Level set when none exists, so repeated calls for the same level return the
	/// same object.
	/// </summary>
	public TLevel_Data Get_Level_Data(int _level)
	{
		if (_level <= 0) {
			return null;
		}

		TLevel_Data _data = null;
		if (!FDict.TryGetValue(_level, out _data))
		{
			_data = new TLevel_Data();
			_data.Level = _level;
			FDict.Add(_level, _data);
		}
		return _data;
	}

	/// <summary>
	/// Fills progress for one page of up to 500 consecutive levels; page 0 starts at level 1 and
	/// page 2 at level 1001. The star and play-time arrays are read at the same indices as the
	/// unlocked array, so they must be at least as long.
	/// </summary>
	public void Decode(
		int _page,
		int[] _unlocked_ary,
		int[] _star_ary,
		float[] _play_time_ary)
	{
		int _level = _page * 500 + 1;
		for (int i = 0; i < _unlocked_ary.Length; i++)
		{
			TLevel_Data _data = Get_Level_Data(_level + i);
			if (_data == null) {
				continue;
			}
			_data.Unlocked = _unlocked_ary[i];
			_data.Star = _star_ary[i];
			_data.Play_Time = _play_time_ary[i];
		}
	}
}

public class TLevel_Page_Data
{
	public int Page;
	public float Level_Pass_CC;
	public bool Update_Flag;

	public TLevel_Page_Data()
	{
	}
}

public class TLevel_Page_Datas
{
	private static TLevel_Page_Datas FInstance = null;
	
	private List<TLevel_Page_Data> FList = new List<TLevel_Page_Data>();

	public TLevel_Page_Datas()
	{
	}

	public static TLevel_Page_Datas	Instance
	{
		get
		{
			if (FInstance == null)
			{
				FInstance = new TLevel_Page_Datas();
			}
			
			return	FInstance;
		}
	}

	/// <summary>
	/// Number of pages loaded by the last Decode, not a level count.
	/// </summary>
	public int	Total_CC
	{
		get {
			return	FList.Count;
		}
	}

	/// <summary>
	/// Replaces every existing page entry, so the list order follows the order of the received
	/// array.
	/// </summary>
	public void Decode(TTitle_Client.TCmd_Level_Page_Data[] _ary)
	{
		FList.Clear();

		for (int i = 0; i < _ary.Length; i++)
		{
			TTitle_Client.TCmd_Level_Page_Data _t = _ary[i];
			TLevel_Page_Data _data = new TLevel_Page_Data();
			_data.Page = _t.Page;
			_data.Level_Pass_CC = _t.Level_Pass_CC;
			FList.Add(_data);
		}
	}

	/// <summary>
	/// _page is an index into the received list rather than a match on the Page field; out-of-range
	/// indices give null.
	/// </summary>
	public TLevel_Page_Data Get_Level_Page_Data(int _page)
	{
		if (_page < 0 || _page >= FList.Count) {
			return null;
		}
		return FList[_page];
	}

	public void Clear()
	{
		FList.Clear();
	}
}

/// <summary>
/// Column offsets within a page for the four groups of one row; each is added to the page's first
/// level number.
/// </summary>
public class TLevel_Datas_CellView_Data
{
	public int Idx0;
	public int Idx1;
	public int Idx2;
	public int Idx3;

	public TLevel_Datas_CellView_Data()
	{
	}
}

public class TLevel_Datas_CellView : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView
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

	private TLevel_Data_Group	Level_Data_Group0;
	private TLevel_Data_Group	Level_Data_Group1;
	private TLevel_Data_Group	Level_Data_Group2;
	private TLevel_Data_Group	Level_Data_Group3;

	private TLevel_Datas_CellView_Data	FData = null;

	void Awake()
	{
		cellIdentifier = "TLevel_Datas_CellView";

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

		Level_Data_Group0 = THelper.GetChild_Component<TLevel_Data_Group>(gameObject, "Level_Data_Group0", true);
		Level_Data_Group1 = THelper.GetChild_Component<TLevel_Data_Group>(gameObject, "Level_Data_Group1", true);
		Level_Data_Group2 = THelper.GetChild_Component<TLevel_Data_Group>(gameObject, "Level_Data_Group2", true);
		Level_Data_Group3 = THelper.GetChild_Component<TLevel_Data_Group>(gameObject, "Level_Data_Group3", true);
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
	/// Level numbers are the page's first level plus each column offset: with Select_Page 1 and
	/// Idx2 of 3, group 2 gets level 504. Any level above Total_CC is replaced by 0, which
	/// Get_Level_Data answers with null, so that group shows as empty. FData must be set by SetData
	/// before this runs.
	/// </summary>
	public void Update_Data(bool _fader_flag = false)
	{
		int	_level = TLevels_Window.Select_Page * 500 + 1;

		Level_Data_Group0.SetData(TLevel_Datas.Instance.Get_Level_Data((FData.Idx0 + _level) <= TLevel_Datas.Instance.Total_CC ? FData.Idx0 + _level : 0));
		Level_Data_Group1.SetData(TLevel_Datas.Instance.Get_Level_Data((FData.Idx1 + _level) <= TLevel_Datas.Instance.Total_CC ? FData.Idx1 + _level : 0));
		Level_Data_Group2.SetData(TLevel_Datas.Instance.Get_Level_Data((FData.Idx2 + _level) <= TLevel_Datas.Instance.Total_CC ? FData.Idx2 + _level : 0));
		Level_Data_Group3.SetData(TLevel_Datas.Instance.Get_Level_Data((FData.Idx3 + _level) <= TLevel_Datas.Instance.Total_CC ? FData.Idx3 + _level : 0));

		if (_fader_flag)
		{
			FFader_Time = 0.25f;
			FaderColor(FFader_Time);
		}
	}
	
	public void SetData(TLevel_Datas_CellView_Data _data)
	{
		FData = _data;

		Update_Data(true);
	}
	
	public override void RefreshCellView()
	{
		Update_Data(false);
	}
}
