/*
 * One level slot in the editor's level list. It shows the level number and whether that level's
 * data is empty, requesting the data from the server the first time it is missing. A "Loading.."
 * marker written into the shared level record stops repeat requests, and the event handler redraws
 * the slot when a reply for its level arrives. Clicking the slot opens its level in the editor
 * window.
 */
using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;

public class TEdit_Level_Data_Group : MonoBehaviour {
 private Text Level_Text;
 private Text State_Text;

 private int FLevel;
 private TBusy_Image Busy_Image;

 private Button FSelf_Button;

 private void Awake() {
  Busy_Image = THelper.GetChild_Component<TBusy_Image>(gameObject, "Busy_Image");
  Level_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Text");
  State_Text = THelper.GetChild_Component<Text>(gameObject, "State_Text");

  FSelf_Button = GetComponent<Button>();
  // FLevel is read at click time, so the click opens whatever level the slot was last given.
  FSelf_Button.onClick.AddListener(delegate {
   TEditor_Window.Instance.OnClick_Edit_Level(FLevel);
  });
 }

 private void Start() {
  TEventArgs.OnEventArgs += OnEventArgs;
 }

 private void OnDestroy() {
  TEventArgs.OnEventArgs -= OnEventArgs;
 }

 private void OnEventArgs(TEventArgs e) {
  if (!gameObject.activeSelf) {
   return;
  }

  TEventArgs.IDs _id = e.ID;
  switch (_id) {
   case TEventArgs.IDs.Ret_Game_Level:
    // Replies for other levels are ignored, so only the slot showing the returned level redraws.
    if (e.Get<int>("Level") == FLevel) {
     Update_Data();
    }

    break;
  }
 }

 private void Update() {}

 private void Update_Data() {
  TLevel_Data _data = TLevel_Datas.Instance.Get_Level_Data(FLevel);
  // No record exists for this level, so the whole slot is blanked.
  if (_data == null) {
   Level_Text.gameObject.SetActive(false);
   State_Text.gameObject.SetActive(false);
   Busy_Image.Hide();

   return;
  }

  if (_data.Data == null) {
   // The request is sent once. The marker written below sends later calls into the waiting branch
   // until a reply replaces Data.
   TTitle_Client.Instance.Req_Game_Level(FLevel);
   Level_Text.gameObject.SetActive(false);
   State_Text.gameObject.SetActive(false);
   Busy_Image.Show();
   _data.Data = "Loading..";
   return;
  }

  if (_data.Data == "Loading..") {
   Level_Text.gameObject.SetActive(false);
   State_Text.gameObject.SetActive(false);
   Busy_Image.Show();
   return;
  }

  Busy_Image.Hide();
  // The level currently set in the play window is highlighted in yellow.
  Level_Text.color = TPlay_Game_Window.Instance.Level == FLevel ? Color.yellow : Color.white;
  Level_Text.text = string.Format("{0}", FLevel);
  Level_Text.gameObject.SetActive(true);
  // An empty string marks a level with no content and is shown in red; any other text counts as
  // OK.
  if (_data.Data == string.Empty) {
   State_Text.color = Color.red;
   State_Text.text = "Empty";
  } else {
   State_Text.color = Color.yellow;
   State_Text.text = "OK";
  }

  State_Text.gameObject.SetActive(true);
 }

 public void SetData(int _level) {
  FLevel = _level;

  Update_Data();
 }
}
