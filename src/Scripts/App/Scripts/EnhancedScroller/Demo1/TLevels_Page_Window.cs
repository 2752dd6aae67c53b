using UnityEngine;
using UnityEngine.UI;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;

/// <summary>
/// EnhancedScroller controller for the levels of one level page,
/// shown as rows of four level cells between two border cells.
/// </summary>
public class TLevels_Page_Window : MonoBehaviour, IEnhancedScrollerDelegate
{
	private static TLevels_Page_Window 	FInstance;
	public static TLevels_Page_Window 	Instance {
		get {
			if (FInstance == null) {
				var canvas_go = THelper.Get_GameObject("Canvas", true);

				FInstance = THelper.GetChild_Component<TLevels_Page_Window>(canvas_go, "Levels_Page_Window", false);
			}
			return FInstance;
		}
	}

	public static bool	 				Is_Active { 
		get { 
			if (FInstance == null) return false;
			return FInstance.gameObject.activeSelf; 
		} 
	}

	// 關閉元件。
	public static void 					Off() { 
		if (FInstance == null) {
			var canvas_go = THelper.Get_GameObject("Canvas", true);

			FInstance = THelper.GetChild_Component<TLevels_Page_Window>(canvas_go, "Levels_Page_Window", false);
			if (FInstance == null) return;
		}
		FInstance.gameObject.SetActive(false); 
	}

	private Button 						Close_Button;
	public AudioClip					Show_AudioClip;

	private RectTransform 				FRectTransform;

	// Internal member for the list of game data
	// to display in the scroller
	private SmallList<object> 			FDatas 		= new SmallList<object>();
	public SmallList<object> 			Datas 		{ get { return FDatas; } }

	// This is our scroller we will be a delegate for
	[HideInInspector]
	public EnhancedScroller 			scroller;

	private TLevel_Border_CellView 		FLevel_Border_CellView_Prefab;
	private TLevel_Datas_CellView 		FLevel_Datas_CellView_Prefab;

	private TBusy_Image 					Busy_Image;

	void Awake() {
		Close_Button = THelper.GetChild_Component<Button>(gameObject, "Close_Button", true);
		Close_Button.onClick.AddListener(
			delegate {
				Hide();
				TLevels_Window.Instance.Show();
			}
		);

		Busy_Image 	= THelper.GetChild_Component<TBusy_Image>(gameObject, "Busy_Image0", 	true);

		FRectTransform = gameObject.GetComponent<RectTransform>();

		scroller = THelper.GetChild_Component<EnhancedScroller>(gameObject, "Scroller", true);

		FLevel_Border_CellView_Prefab	= Resources.Load<TLevel_Border_CellView>		("Window/Level_Border_CellView");
		FLevel_Datas_CellView_Prefab	= Resources.Load<TLevel_Datas_CellView>("Window/Level_Datas_CellView");
	}

	// Use this for initialization
	void Start ()
	{
		// tell the scroller that this script will be its delegate
		scroller.Delegate = this;

		TEventArgs.OnEventArgs	+= new TEventArgs.OnEventArgsHandler	(OnEventArgs);
	}

	void OnDestroy() {
		TEventArgs.OnEventArgs	-= new TEventArgs.OnEventArgsHandler	(OnEventArgs);
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Close_Button.onClick.Invoke();
		}
	}

	private void OnEventArgs(TEventArgs e) {
		switch (e.ID) 
		{
			case TEventArgs.IDs.Ret_Level_Page_Data:
				Busy_Image.Hide();
				scroller.RefreshActiveCellViews();
				break;
		}
	}

	// 顯示目前 level 的 pages。
	public void Show(int _page) {
		var rectTransform = gameObject.GetComponent<RectTransform>();
		rectTransform.anchorMax 	= new Vector2(1, 1);
		rectTransform.anchorMin 	= new Vector2(0, 0);
		rectTransform.offsetMax 	= new Vector2(0, -THelper.AD_Height);
		rectTransform.offsetMin 	= new Vector2(0, 0);
		rectTransform.SetAsLastSibling();

		if (!TTitle_Client.Instance.Req_Level_Page_Data(_page)) {
			Busy_Image.Show();
		} else {
			Busy_Image.Hide();
		}

		if (FDatas.Count == 0) {
			FDatas.Add(new TLevel_Border_CellView_Data());

			for (int i=0; i<500; i+=4) {
				FDatas.Add(new TLevel_Datas_CellView_Data(){Idx0 = i, Idx1 = i+1, Idx2 = i+2, Idx3 = i+3});
			}

			FDatas.Add(new TLevel_Border_CellView_Data());

			scroller.ReloadData();
		} else {
			scroller.RefreshActiveCellViews();
		}

		scroller.ScrollPosition	= 0f;

		var rectTransform1 = FRectTransform;
		rectTransform1.anchorMax 	= new Vector2(1, 1);
		rectTransform1.anchorMin 	= new Vector2(0, 0);
		rectTransform1.offsetMax 	= new Vector2(0, -THelper.AD_Height);
		rectTransform1.offsetMin 	= new Vector2(0, 0);

		gameObject.SetActive(true);

		THelper.PlaySound(Show_AudioClip);

		gameObject.SetActive(true);
	}

	// 隱藏視窗。
	public void Hide() {
		gameObject.SetActive(false);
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
		if (FDatas[dataIndex] is TLevel_Border_CellView_Data) return TLevel_Border_CellView.CellViewSize;
		if (FDatas[dataIndex] is TLevel_Datas_CellView_Data) return TLevel_Datas_CellView.CellViewSize;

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

		if (FDatas[dataIndex] is TLevel_Border_CellView_Data) {
			TLevel_Border_CellView_Data data = FDatas[dataIndex] as TLevel_Border_CellView_Data;
			TLevel_Border_CellView result = scroller.GetCellView(FLevel_Border_CellView_Prefab) as TLevel_Border_CellView;

			result.SetData(data);

			return result;
		}

		if (FDatas[dataIndex] is TLevel_Datas_CellView_Data) {
			TLevel_Datas_CellView_Data data = FDatas[dataIndex] as TLevel_Datas_CellView_Data;
			TLevel_Datas_CellView result = scroller.GetCellView(FLevel_Datas_CellView_Prefab) as TLevel_Datas_CellView;
	
			result.SetData(data);

			return result;
		}

		return null;
	}
	#endregion
}
