using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;

/// <summary>
/// EnhancedScroller controller for the level pages list, with a title cell,
/// an optional memo cell and the page cells.
/// </summary>
public class TLevels_Page : MonoBehaviour, IEnhancedScrollerDelegate
{
	private RectTransform 				FRectTransform;

	// Internal member for the list of game data
	// to display in the scroller
	private SmallList<object> 			FDatas 		= new SmallList<object>();
	public SmallList<object> 			Datas 		{ get { return FDatas; } }

	// This is our scroller we will be a delegate for
	[HideInInspector]
	public EnhancedScroller 			scroller;

	// This is our cell prefab to use in the scroller
	// it needs to have a EnhancedScrollerCellView component attached
	private TLevel_Title_CellView 		FLevel_Title_CellView_Prefab;
	private TLevel_Page_CellView 		FLevel_Page_CellView_Prefab;
	private TLevel_Memo_CellView 		FLevel_Memo_CellView_Prefab;

	void Awake() {
		FRectTransform = gameObject.GetComponent<RectTransform>();
		scroller = THelper.GetChild_Component<EnhancedScroller>(gameObject, "Scroller", true);

		FLevel_Title_CellView_Prefab	= Resources.Load<TLevel_Title_CellView>("Window/Level_Title_CellView");
		FLevel_Page_CellView_Prefab		= Resources.Load<TLevel_Page_CellView>("Window/Level_Page_CellView");
		FLevel_Memo_CellView_Prefab		= Resources.Load<TLevel_Memo_CellView>("Window/Level_Memo_CellView");
	}

	public void Reset() {
		FDatas.Clear();
	}

	// Use this for initialization
	void Start ()
	{
		// tell the scroller that this script will be its delegate
		scroller.Delegate = this;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	private static TLevels_Page 	FInstance;
	private static object 			FSelect_Data;

	public static object Select_Data { 
		get { 
			return FSelect_Data; 
		} 
		set {
			FSelect_Data = value;

			if (FInstance == null) {
				FInstance = THelper.Get_Component<TLevels_Page>("Levels_Page", false);
			}
			if (FInstance != null) FInstance.scroller.RefreshActiveCellViews(); 
		}
	}

	// 顯示目前玩家狀態。
	public void Show() {
		FDatas.Clear();

		FDatas.Add(new TLevel_Title_CellView_Data());

		if (!string.IsNullOrEmpty(TTitle_Client.Instance.Title_Memo)) {
			FDatas.Add(new TLevel_Memo_CellView_Data(){Memo	= TTitle_Client.Instance.Title_Memo});
		}

		int done_cc = 0;
		for (int i=0; i<TLevel_Page_Datas.Instance.Total_CC; i+=2) {
			FDatas.Add(new TLevel_Page_CellView_Data(){Page0	= i, Page1	= i + 1});
			done_cc++;
		}
		for (int i=done_cc; i<3; i++) {	// 下方空間太少，所以補幾個 data。
			FDatas.Add(new TLevel_Page_CellView_Data(){Page0	= i * 2, Page1	= i * 2 + 1});
		}
		
		scroller.ReloadData();

		gameObject.SetActive(true);
	}

	// 隱藏視窗。
	public void Hide() {
		gameObject.SetActive(false);
	}

	// 重新整理 Active Cell View。
	public void RefreshActiveCellViews() {
		scroller.RefreshActiveCellViews();
	}

	#region EnhancedScroller Handlers

	/// <summary>
	/// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
	/// </summary>
	/// <param name="scroller">The scroller that is requesting the data size</param>
	/// <returns>The number of cells</returns>
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return FDatas.Count;
	}

	/// <summary>
	/// This tells the scroller what the size of a given cell will be. Cells can be any size and do not have
	/// to be uniform. For vertical scrollers the cell size will be the height. For horizontal scrollers the
	/// cell size will be the width.
	/// The scroller will use the larger of this and the cell prefab's size as a minimum.
	/// </summary>
	/// <param name="scroller">The scroller requesting the cell size</param>
	/// <param name="dataIndex">The index of the data that the scroller is requesting</param>
	/// <returns>The size of the cell</returns>
	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		if (FDatas[dataIndex] is TLevel_Title_CellView_Data) return TLevel_Title_CellView.	CellViewSize;
		if (FDatas[dataIndex] is TLevel_Page_CellView_Data) return TLevel_Page_CellView.	CellViewSize;
		if (FDatas[dataIndex] is TLevel_Datas_CellView_Data) return TLevel_Datas_CellView.	CellViewSize;
		if (FDatas[dataIndex] is TLevel_Memo_CellView_Data) return TLevel_Memo_CellView.	CellViewSize;

		return 168;
	}

	/// <summary>
	/// Gets the cell to be displayed. You can have numerous cell types, allowing variety in your list.
	/// Some examples of this would be headers, footers, and other grouping cells.
	/// </summary>
	/// <param name="scroller">The scroller requesting the cell</param>
	/// <param name="dataIndex">The index of the data that the scroller is requesting</param>
	/// <param name="cellIndex">The index of the list. This will likely be different from the dataIndex if the scroller is looping</param>
	/// <returns>The cell for the scroller to use</returns>
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// first, we get a cell from the scroller by passing a prefab.
		// if the scroller finds one it can recycle it will do so, otherwise
		// it will create a new cell.

		if (FDatas[dataIndex] is TLevel_Title_CellView_Data) {
			TLevel_Title_CellView_Data data = FDatas[dataIndex] as TLevel_Title_CellView_Data;
			TLevel_Title_CellView result = scroller.GetCellView(FLevel_Title_CellView_Prefab) as TLevel_Title_CellView;

			result.SetData(data);

			return result;
		}

		if (FDatas[dataIndex] is TLevel_Page_CellView_Data) {
			TLevel_Page_CellView_Data data = FDatas[dataIndex] as TLevel_Page_CellView_Data;
			TLevel_Page_CellView result = scroller.GetCellView(FLevel_Page_CellView_Prefab) as TLevel_Page_CellView;

			result.SetData(data);

			return result;
		}

		if (FDatas[dataIndex] is TLevel_Memo_CellView_Data) {
			TLevel_Memo_CellView_Data data = FDatas[dataIndex] as TLevel_Memo_CellView_Data;
			TLevel_Memo_CellView result = scroller.GetCellView(FLevel_Memo_CellView_Prefab) as TLevel_Memo_CellView;

			result.SetData(data);

			return result;
		}

		return null;
	}
	#endregion
}
