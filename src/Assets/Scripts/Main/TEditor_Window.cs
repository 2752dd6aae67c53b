using System;
using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

/// <summary>
/// 選項 Window
/// </summary>
public class TEditor_Window : MonoBehaviour, IEnhancedScrollerDelegate
{
    #region 屬性与変数

    private static TEditor_Window FInstance;

    private Button Cancel_Button;
    private Text Level_Text;
    private Button Clr_Button;
    private Button OK_Button;
    private Text Clr_Button_Text;
    private Text OK_Button_Text;

    private Button Size_3x5_Button;
    private Button Size_5x7_Button;
    private Button Size_7x9_Button;
    private Button Size_9x11_Button;

    [NonSerialized]
    public static int Mode_Flag;
    [NonSerialized]
    public static int Item_Flag;

    public static string Edit_Data_Ini = String.Empty;
    [HideInInspector]
    public EnhancedScroller scroller;

    private SmallList<object> FDatas = new SmallList<object>();
    private int FSize_X;
    private int FSize_Y;

    /// <summary>
    /// 回傳 TEditor_Window
    /// </summary>
    public static TEditor_Window Instance
    {
        get
        {
            if (ReferenceEquals(FInstance, null))
            {
                FInstance = THelper.Get_Component<TEditor_Window>("Editor_Window", false);
            }
            return FInstance;
        }
    }

    /// <summary>
    /// 回傳 Win 目前是否啟用
    /// </summary>
    public static bool Is_Active
    {
        get
        {
            if (ReferenceEquals(FInstance, null))
            {
                return false;
            }
            else
            {
                return FInstance.gameObject.activeSelf;
            }
        }
    }

    public TEdit_Level_CellView Edit_Level_CellView_Prefab;

    #endregion

    #region 函數

    /// <summary>
    /// 關閉显示屏幕
    /// </summary>
    public static void Off()
    {
        if (ReferenceEquals(FInstance, null))
        {
            FInstance = THelper.Get_Component<TEditor_Window>("Editor_Window", false);
            if (ReferenceEquals(FInstance, null))
            {
                return;
            }
        }

        FInstance.Hide();
    }

    private void Awake()
    {
        Cancel_Button = THelper.GetChild_Component<Button>(gameObject, "Cancel_Button");
        Cancel_Button.onClick.AddListener(() =>
        {
            Hide();
        });

        Level_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Text");

        Clr_Button = THelper.GetChild_Component<Button>(gameObject, "Clr_Button");
        Clr_Button.onClick.AddListener(() =>
        {
            TGame_Manger.Instance.Clr_Map();
            TGame_Manger.Instance.Disp_Map(0);
            Hide();
        });

        OK_Button = THelper.GetChild_Component<Button>(gameObject, "OK_Button");
        OK_Button.onClick.AddListener(() =>
        {
            bool _isUpdate = false;
            if (!Size_3x5_Button.interactable) _isUpdate = (TGame_Manger.Instance.OilPipes_Width != 3 || TGame_Manger.Instance.OilPipes_Height != 5);
            if (!Size_5x7_Button.interactable) _isUpdate = (TGame_Manger.Instance.OilPipes_Width != 5 || TGame_Manger.Instance.OilPipes_Height != 7);
            if (!Size_7x9_Button.interactable) _isUpdate = (TGame_Manger.Instance.OilPipes_Width != 7 || TGame_Manger.Instance.OilPipes_Height != 9);
            if (!Size_9x11_Button.interactable) _isUpdate = (TGame_Manger.Instance.OilPipes_Width != 9 || TGame_Manger.Instance.OilPipes_Height != 11);

            if (_isUpdate)
            {
                TGame_Manger.Instance.Change_Map_Size(FSize_X, FSize_Y);
                TGame_Manger.Instance.Load_Level_Data();
            }

            TPlay_Game_Window.Instance.Check_Edit_Mode(true);
            TPlay_Game_Window.Instance.Start_Game();

            Hide();
        });

        Clr_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Clr_Button_Text");
        OK_Button_Text = THelper.GetChild_Component<Text>(gameObject, "OK_Button_Text");

        Size_3x5_Button = THelper.GetChild_Component<Button>(gameObject, "Size_3x5_Button");
        Size_3x5_Button.onClick.AddListener(() =>
        {
            FSize_X = 3; FSize_Y = 5;
            Size_3x5_Button.interactable = false;
            Size_5x7_Button.interactable = true;
            Size_7x9_Button.interactable = true;
            Size_9x11_Button.interactable = true;
        });
        Size_5x7_Button = THelper.GetChild_Component<Button>(gameObject, "Size_5x7_Button");
        Size_5x7_Button.onClick.AddListener(() =>
        {
            FSize_X = 5; FSize_Y = 7;
            Size_3x5_Button.interactable = true;
            Size_5x7_Button.interactable = false;
            Size_7x9_Button.interactable = true;
            Size_9x11_Button.interactable = true;
        });
        Size_7x9_Button = THelper.GetChild_Component<Button>(gameObject, "Size_7x9_Button");
        Size_7x9_Button.onClick.AddListener(() =>
        {
            FSize_X = 7; FSize_Y = 9;
            Size_3x5_Button.interactable = true;
            Size_5x7_Button.interactable = true;
            Size_7x9_Button.interactable = false;
            Size_9x11_Button.interactable = true;
        });
        Size_9x11_Button = THelper.GetChild_Component<Button>(gameObject, "Size_9x11_Button");
        Size_9x11_Button.onClick.AddListener(() =>
        {
            FSize_X = 9; FSize_Y = 11;
            Size_3x5_Button.interactable = true;
            Size_5x7_Button.interactable = true;
            Size_7x9_Button.interactable = true;
            Size_9x11_Button.interactable = false;
        });

        scroller = THelper.GetChild_Component<EnhancedScroller>(gameObject, "Scroller");
    }

    private void Start()
    {
        scroller.Delegate = this;

        TEventArgs.OnEventArgs += OnEventArgs;
    }

    private void OnDestroy()
    {
        TEventArgs.OnEventArgs -= OnEventArgs;
    }

    /// <summary>
    /// 事件回応
    /// </summary>
    /// <param name="e"></param>
    private void OnEventArgs(TEventArgs e)
    {
        if (!this.gameObject.activeSelf) return;

        switch (e.ID)
        {
            case TEventArgs.IDs.Ret_Game_Level:
                break;

            case TEventArgs.IDs.Ret_Update_Level:
                break;
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Cancel_Button.onClick.Invoke();
        }
    }

    /// <summary>
    /// 開啟显示屏幕
    /// </summary>
    public void Show()
    {
        RectTransform Img_RectT = gameObject.GetComponent<RectTransform>();
        Img_RectT.anchorMax = new Vector2(1f, 1f);
        Img_RectT.anchorMin = new Vector2(0f, 0f);
        Img_RectT.offsetMax = new Vector2(0f, -THelper.AD_Height);
        Img_RectT.offsetMin = new Vector2(0f, 0f);

        gameObject.SetActive(true);

        this.transform.SetAsLastSibling();

        if (Datas.Count == 0)
        {
            TEdit_Level_CellView_Data _data;
            for (int i = 0; i < TLevel_Datas.Instance.Total_CC + 100; i += 5)
            {
                _data = new TEdit_Level_CellView_Data();
                _data.Index0 = (i + 1);
                _data.Index1 = (i + 2);
                _data.Index2 = (i + 3);
                _data.Index3 = (i + 4);
                _data.Index4 = (i + 5);
                Datas.Add(_data);
            }

            scroller.ReloadData();
        }
        else
        {
            scroller.RefreshActiveCellViews();
        }

        Update_Data();
    }

    /// <summary>
    /// 更新資料
    /// </summary>
    public void Update_Data()
    {
        Level_Text.text = TPlay_Game_Window.Instance.Level.ToString();
        TPlay_Game_Window.Instance.Timer_Label_Text.text = String.Format("Level {0} Time:", TPlay_Game_Window.Instance.Level);
        TGame_Manger.Instance.Load_Level_Data();

        Size_3x5_Button.interactable = !(TGame_Manger.Instance.OilPipes_Width == 3 && TGame_Manger.Instance.OilPipes_Height == 5);
        Size_5x7_Button.interactable = !(TGame_Manger.Instance.OilPipes_Width == 5 && TGame_Manger.Instance.OilPipes_Height == 7);
        Size_7x9_Button.interactable = !(TGame_Manger.Instance.OilPipes_Width == 7 && TGame_Manger.Instance.OilPipes_Height == 9);
        Size_9x11_Button.interactable = !(TGame_Manger.Instance.OilPipes_Width == 9 && TGame_Manger.Instance.OilPipes_Height == 11);
    }

    /// <summary>
    /// 关闭显示屏幕
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    #endregion

    #region EnhancedScroll disp

    public SmallList<object> Datas
    {
        get { return FDatas; }
    }

    /// <summary>
    /// This tells the scroller the number of cells that should have room allocated. This should be the length of your data array.
    /// </summary>
    /// <param name="scroller">The scroller that is requesting the data size</param>
    /// <returns>The number of cells</returns>
    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return Datas.Count;
    }

    /// <summary>
    /// This tells the scroller what the size of a given cell will be. Cells can be any size and do
    /// not need to be uniform. For vertical scrollers the cell size will be the height. For horizontal
    /// scroller the size will be the width.
    /// </summary>
    /// <param name="scroller">The scroller requesting the cell size</param>
    /// <param name="dataIndex">The index of the data that the scroller is requesting</param>
    /// <returns>The size of the cell</returns>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        if (Datas[dataIndex] is TEdit_Level_CellView_Data)
        {
            return TEdit_Level_CellView.CellViewSize;
        }

        return 128f;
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
        if (Datas[dataIndex] is TEdit_Level_CellView_Data)
        {
            TEdit_Level_CellView_Data data0 = Datas[dataIndex] as TEdit_Level_CellView_Data;

            TEdit_Level_CellView cellView0 = scroller.GetCellView(Edit_Level_CellView_Prefab) as TEdit_Level_CellView;

            cellView0.SetData(data0);

            return cellView0;
        }
        return null;
    }

    public void OnClick_Edit_Level(int _level)
    {
        TLevel_Data _leveldata = TLevel_Datas.Instance.Get_Level_Data(_level);
        TPlay_Game_Window.Instance.Level = _level;
        TPlay_Game_Window.Instance.Level_Data = _leveldata.Data;

        Update_Data();
        scroller.RefreshActiveCellViews();
    }
    #endregion
}
