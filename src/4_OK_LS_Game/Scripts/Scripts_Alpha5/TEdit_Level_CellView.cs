/*
 * A scroller row showing five level slots. Awake binds the five child groups named
 * "Level_Data_Group (0)" to "(4)". SetData stores a record of five level numbers, and both SetData
 * and RefreshCellView push each number into its matching group.
 */
using UnityEngine;
using UnityEngine.UI;


using EnhancedUI.EnhancedScroller;

/// <summary>
/// The five level numbers for one row, in slot order.
/// </summary>
public class TEdit_Level_CellView_Data {
 public int Index0;
 public int Index1;
 public int Index2;
 public int Index3;
 public int Index4;
}

public class TEdit_Level_CellView : EnhancedScrollerCellView {
 /// <summary>
 /// One fixed size shared by every row.
 /// </summary>
 public static int CellViewSize = 128;

 private TEdit_Level_Data_Group Level_Data_Group0;
 private TEdit_Level_Data_Group Level_Data_Group1;
 private TEdit_Level_Data_Group Level_Data_Group2;
 private TEdit_Level_Data_Group Level_Data_Group3;
 private TEdit_Level_Data_Group Level_Data_Group4;

 private TEdit_Level_CellView_Data FData;

 private void Awake() {
  Level_Data_Group0 = THelper.GetChild_Component<TEdit_Level_Data_Group>(gameObject, "Level_Data_Group (0)");
  Level_Data_Group1 = THelper.GetChild_Component<TEdit_Level_Data_Group>(gameObject, "Level_Data_Group (1)");
  Level_Data_Group2 = THelper.GetChild_Component<TEdit_Level_Data_Group>(gameObject, "Level_Data_Group (2)");
  Level_Data_Group3 = THelper.GetChild_Component<TEdit_Level_Data_Group>(gameObject, "Level_Data_Group (3)");
  Level_Data_Group4 = THelper.GetChild_Component<TEdit_Level_Data_Group>(gameObject, "Level_Data_Group (4)");
 }

 // Start is called before the first frame update
 private void Start() {}

 // Update is called once per frame
 private void Update() {}

 public void SetData(TEdit_Level_CellView_Data _data) {
  FData = _data;
  Update_Data();
 }

 /// <summary>
 /// Re-reads the stored record, so SetData must have run first; FData is null until then.
 /// </summary>
 public override void RefreshCellView() {
  Update_Data();
 }

 public void Update_Data() {
  Level_Data_Group0.SetData(FData.Index0);
  Level_Data_Group1.SetData(FData.Index1);
  Level_Data_Group2.SetData(FData.Index2);
  Level_Data_Group3.SetData(FData.Index3);
  Level_Data_Group4.SetData(FData.Index4);
 }
}
