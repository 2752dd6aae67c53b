/*
 * A window for exchanging an account by code. One page fetches this account's exchange code from
 * the server, and the other submits a code the player types in. Button handlers send requests
 * through the title client and show the busy overlay. OnEventArgs hides the overlay when the
 * matching reply event arrives, then shows the code or a result message. Show resets both pages
 * and the menu texts each time. Update fades the backing image in over a quarter second and lets
 * Escape act as the close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class TExChange_Accout_Window : MonoBehaviour {
 private static TExChange_Accout_Window FInstance;
 /// <summary>
 /// Fade length and time remaining, in seconds. Update counts the second value down toward zero.
 /// </summary>
 private float FAction_Time0;
 private float FAction_Time1;
 private Image FSelf_Image;

 public static TExChange_Accout_Window Instance {
  get {
   if (FInstance == null) {
    GameObject go = THelper.Get_GameObject("Canvas");
    FInstance = THelper.GetChild_Component<TExChange_Accout_Window>(go, "ExChange_Accout_Window", false);
   }

   return FInstance;
  }
 }

 public static bool Is_Active {
  // Checks only the cached instance without searching, so this is false before the first lookup.
  get { return FInstance != null && FInstance.gameObject.activeSelf; }
 }

 public static void Off() {
  if (FInstance == null) {
   GameObject go = THelper.Get_GameObject("Canvas");
   FInstance = THelper.GetChild_Component<TExChange_Accout_Window>(go, "ExChange_Accout_Window", false);
   if (FInstance == null) {
    return;
   }
  }

  FInstance.gameObject.SetActive(false);
 }

 private Button Close_Button;
 private Text Close_Button_Text;
 private Button Input_Code_Page_Button;
 private Text Input_Code_Page_Button_Text;
 private Button Get_Code_Page_Button;
 private Text Get_Code_Page_Button_Text;

 private GameObject Group0;
 private GameObject Group1;

 private Text Get_Code_Memo_Text;
 private Text Input_Code_Memo_Text;
 private Button Get_Code_Button;
 private Text Get_Code_Button_Text;
 private Button Input_Code_Button;
 private Text Input_Code_Button_Text;

 private Text Exchange_Code_Text;
 private InputField Input_Code_InputField;

 public AudioClip Show_Chest_AudioClip;
 public AudioClip Incorrect_AudioClip;

 private void Awake() {
  FSelf_Image = GetComponent<Image>();

  Close_Button = THelper.GetChild_Component<Button>(gameObject, "Close_Button");
  Close_Button.onClick.AddListener(delegate {
   THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);

   Hide();
  });
  Close_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Close_Button_Text");
  Input_Code_Page_Button = THelper.GetChild_Component<Button>(gameObject, "Input_Code_Page_Button");
  // Switches to the input page (Group1). The two page buttons are toggled so the page already
  // shown cannot be chosen again.
  Input_Code_Page_Button.onClick.AddListener(delegate {
   THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
   Group0.gameObject.SetActive(false);
   Group1.gameObject.SetActive(true);
   Get_Code_Page_Button.interactable = true;
   Input_Code_Page_Button.interactable = false;
  });
  Input_Code_Page_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Input_Code_Page_Button_Text");
  Get_Code_Page_Button = THelper.GetChild_Component<Button>(gameObject, "Get_Code_Page_Button");
  Get_Code_Page_Button.onClick.AddListener(delegate {
   THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
   Group0.gameObject.SetActive(true);
   Group1.gameObject.SetActive(false);
   Get_Code_Page_Button.interactable = false;
   Input_Code_Page_Button.interactable = true;
  });
  Get_Code_Page_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Get_Code_Page_Button_Text");

  Group0 = THelper.GetChild_GameObject(gameObject, "Group0");
  Group1 = THelper.GetChild_GameObject(gameObject, "Group1");

  Get_Code_Memo_Text = THelper.GetChild_Component<Text>(gameObject, "Get_Code_Memo_Text");
  Input_Code_Memo_Text = THelper.GetChild_Component<Text>(gameObject, "Input_Code_Memo_Text");
  Get_Code_Button = THelper.GetChild_Component<Button>(gameObject, "Get_Code_Button");
  // The button stays disabled after the request; Show enables it again only if the client still
  // holds no code.
  Get_Code_Button.onClick.AddListener(delegate {
   TBusy_Window.Instance.Show();
   THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);

   TTitle_Client.Instance.Req_Get_ExChangeCode();
   Get_Code_Button.interactable = false;
  });
  Get_Code_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Get_Code_Button_Text");
  Input_Code_Button = THelper.GetChild_Component<Button>(gameObject, "Input_Code_Button");
  Input_Code_Button.onClick.AddListener(delegate {
   THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);

   // The typed text is sent before the field is cleared. The button is then disabled until the
   // field is refilled.
   TTitle_Client.Instance.Req_Set_ExChangeCode(Input_Code_InputField.text);
   Input_Code_InputField.text = string.Empty;
   Input_Code_Button.interactable = false;
   TBusy_Window.Instance.Show();
  });
  Input_Code_Button_Text = THelper.GetChild_Component<Text>(gameObject, "Input_Code_Button_Text");

  Exchange_Code_Text = THelper.GetChild_Component<Text>(gameObject, "Exchange_Code_Text");
  Input_Code_InputField = THelper.GetChild_Component<InputField>(gameObject, "Input_Code_InputField");
  Input_Code_InputField.onValueChanged.AddListener(delegate(string _value) {
   // Submit is enabled only when the entry fills the field's character limit. For example, with a
   // limit of 8, only an 8-character entry enables it.
   Input_Code_Button.interactable = _value.Length == Input_Code_InputField.characterLimit;
  });
 }

 private void Start() {
  TEventArgs.OnEventArgs += OnEventArgs;
 }

 private void OnDestroy() {
  TEventArgs.OnEventArgs -= OnEventArgs;
 }

 /// <summary>
 /// The handler does not check whether the window is visible, so replies are handled even while it
 /// is hidden.
 /// </summary>
 private void OnEventArgs(TEventArgs e) {
  TEventArgs.IDs _args_id = e.ID;
  switch (_args_id) {
   case TEventArgs.IDs.Ret_Get_ExChangeCode:
    TBusy_Window.Instance.Hide();
    Exchange_Code_Text.text = TTitle_Client.Instance.ExChangeCode;
    break;
   case TEventArgs.IDs.Ret_Set_ExChangeCode:
    TBusy_Window.Instance.Hide();
    // ErrorNo 0 means success: once the player dismisses the message, the screen fades with
    // "ExitGame" and the window hides. Codes 1 and 2 show different error texts and keep the
    // window open. Any other value only hides the busy overlay.
    if (TTitle_Client.Instance.ErrorNo == 0) {
     THelper.PlaySound(Show_Chest_AudioClip);
     TMemo_Window.Instance.Show(TText_Datas.Instance.Get_Menu_Text(48), TText_Datas.Instance.Get_Menu_Text(4), delegate {
      TMemo_Window.Instance.Hide();
      TFader_Image.Instance.FaderIn(0.5f, "ExitGame");
      Hide();
     });
    } else if (TTitle_Client.Instance.ErrorNo == 1) {
     THelper.PlaySound(Incorrect_AudioClip);
     TMemo_Window.Instance.Show(TText_Datas.Instance.Get_Menu_Text(49), TText_Datas.Instance.Get_Menu_Text(4), delegate { TMemo_Window.Instance.Hide(); });
    } else if (TTitle_Client.Instance.ErrorNo == 2) {
     THelper.PlaySound(Incorrect_AudioClip);
     TMemo_Window.Instance.Show(TText_Datas.Instance.Get_Menu_Text(50), TText_Datas.Instance.Get_Menu_Text(4), delegate { TMemo_Window.Instance.Hide(); });
    }

    break;
  }
 }

 private void Update() {
  if (Input.GetKeyDown(KeyCode.Escape)) {
   // Escape reuses the close button's handler, so it also plays the click sound.
   Close_Button.onClick.Invoke();
   return;
  }

  // Worked fade: with both times at 0.25, after 0.1 s the remaining 0.15 gives alpha 1 - 0.6 =
  // 0.4. Clamping at zero keeps the final alpha at exactly 1, after which this branch stops
  // running.
  if (FAction_Time1 > 0) {
   FAction_Time1 -= Time.deltaTime;
   if (FAction_Time1 < 0) {
    FAction_Time1 = 0;
   }

   FSelf_Image.color = new Color(0, 0, 0, 1 - (FAction_Time1 / FAction_Time0));
   return;
  }
 }

 public void Show() {
  RectTransform rt = gameObject.GetComponent<RectTransform>();
  rt.anchorMax = new Vector2(1, 1);
  rt.anchorMin = new Vector2(0, 0);
  // Fills the parent except for a strip of AD_Height left uncovered at the top edge.
  rt.offsetMax = new Vector2(0, -THelper.AD_Height);
  rt.offsetMin = new Vector2(0, 0);
  rt.SetAsLastSibling();

  // Starts a 0.25 s fade. The image is set transparent below, and Update raises its alpha.
  FAction_Time0 = FAction_Time1 = 0.25f;
  Close_Button_Text.text = TText_Datas.Instance.Get_Menu_Text(4);
  Get_Code_Page_Button_Text.text = TText_Datas.Instance.Get_Menu_Text(42);
  Input_Code_Page_Button_Text.text = TText_Datas.Instance.Get_Menu_Text(43);
  Get_Code_Memo_Text.text = TText_Datas.Instance.Get_Menu_Text(44);
  Input_Code_Memo_Text.text = TText_Datas.Instance.Get_Menu_Text(45);
  Get_Code_Button_Text.text = TText_Datas.Instance.Get_Menu_Text(46);
  Input_Code_Button_Text.text = TText_Datas.Instance.Get_Menu_Text(47);

  Get_Code_Page_Button.interactable = false;
  Input_Code_Page_Button.interactable = true;
  Input_Code_InputField.text = string.Empty;
  Input_Code_Button.interactable = false;
  Group0.gameObject.SetActive(true);
  Group1.gameObject.SetActive(false);

  // A code the client already holds is displayed and cannot be requested again. Otherwise a
  // placeholder is shown and the request button is enabled.
  if (string.IsNullOrEmpty(TTitle_Client.Instance.ExChangeCode)) {
   Exchange_Code_Text.text = "?????";
   Get_Code_Button.interactable = true;
  } else {
   Exchange_Code_Text.text = TTitle_Client.Instance.ExChangeCode;
   Get_Code_Button.interactable = false;
  }
  
  FSelf_Image.color = new Color(0, 0, 0, 0);

  gameObject.SetActive(true);
 }

 public void Hide() {
  gameObject.SetActive(false);
 }
}
