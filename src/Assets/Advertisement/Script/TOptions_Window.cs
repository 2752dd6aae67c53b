/*
 * A language-and-close panel under the Canvas. Awake registers the instance, wires each language
 * button to Select_Language and the close button to the callback given to Show, and labels the
 * language buttons. Show places the panel below a strip of THelper.AD_Height at the top, brings it
 * to the front, clears the changed flag and activates it. Select_Language writes TGameData's
 * LanguageFolder and raises Change_SystemLanguage only when the folder actually changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TOptions_Window : MonoBehaviour {
	private Button       zh_TW_Button;
	private Button       en_Button;
	private Button       Close_Button;
	private Text         Close_Button_Text;
	////////////////////////////////////////////////////////////////////////////////
	private static   TOptions_Window FInstance = null;

	public static TOptions_Window Instance
	{
		get
		{
			// The lazy lookup finds the window under the Canvas when Awake has not yet set the
			// instance.
			if (FInstance == null)
			{
				GameObject LCanvas = THelper.Get_GameObject("Canvas", true);
				FInstance = THelper.GetChild_Component<TOptions_Window>(LCanvas, "Options_Window");
			}
			return FInstance;
		}
	}

	public static bool Is_Active
	{
		get
		{
			// Unlike Instance, this does not search, so it reports false until Awake or a lookup
			// has set the instance.
			if (FInstance == null)
			{
				return false;
			}
			else
			{
				return FInstance.gameObject.activeSelf;
			}
		}
	}

	public static void Off()
	{
		// Off searches the same way, and does nothing if no Options_Window exists.
		if (FInstance == null)
		{
			GameObject LCanvas = THelper.Get_GameObject("Canvas", true);
			FInstance = THelper.GetChild_Component<TOptions_Window>(LCanvas, "Options_Window");
			if (FInstance == null)
			{
				return;
			}
		}
		FInstance.gameObject.SetActive(false);
	}
	////////////////////////////////////////////////////////////////////////////////
	private System.Action FClose_callback;
	private bool FChange_SystemLanguage;
	public bool Change_SystemLanguage
	{
		get
		{
			return FChange_SystemLanguage;
		}
	}

	void Awake()
	{
		FInstance = this;

		zh_TW_Button = THelper.GetChild_Component<Button>(this.gameObject, "zh_TW_Button", true);
		zh_TW_Button.onClick.AddListener(delegate ()
		{
			Select_Language("zh_TW");
		});

		en_Button = THelper.GetChild_Component<Button>(this.gameObject, "en_Button", true);
		en_Button.onClick.AddListener(delegate ()
		{
			Select_Language("en");
		});

		Close_Button = THelper.GetChild_Component<Button>(this.gameObject, "Close_Button", true);
		Close_Button.onClick.AddListener(delegate ()
		{
			// Close does not hide the panel itself; with no callback it only plays the click.
			THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
			if (FClose_callback != null)
			{
				FClose_callback();
			}
		});
		Close_Button_Text = THelper.GetChild_Component<Text>(this.gameObject, "Close_Button_Text", true);
		THelper.GetChild_Component<Text>(this.gameObject, "zh_TW_Button_Text", true).text = "中文";
		THelper.GetChild_Component<Text>(this.gameObject, "en_Button_Text", true).text = "English";
	}

	void OnDestroy () {
		FInstance = null;
	}

	void Update () {
		// Update runs only while the panel is active, so Escape closes only a panel that is shown.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Close_Button.onClick.Invoke();
		}
	}

	private void Select_Language(string _folder)
	{
		THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
		// Picking the current language leaves the flag unchanged, and Update_Buttons still
		// disables that button.
		if (TGameData.Instance.LanguageFolder != _folder)
		{
			TGameData.Instance.LanguageFolder = _folder;
			FChange_SystemLanguage = true;
		}
		Update_Buttons();
	}

	// 目前的語言按鈕不可再按。
	private void Update_Buttons()
	{
		zh_TW_Button.interactable = TGameData.Instance.LanguageFolder != "zh_TW";
		en_Button   .interactable = TGameData.Instance.LanguageFolder != "en";
	}

	public void Show(System.Action _close_callback)
	{
		RectTransform L_RectTransform = this.gameObject.GetComponent<RectTransform>();
		L_RectTransform.anchorMax = new Vector2(1, 1);
		L_RectTransform.anchorMin = new Vector2(0, 0);
		// A negative top offset of AD_Height leaves that many units uncovered at the top.
		L_RectTransform.offsetMax = new Vector2(0, -THelper.AD_Height);
		L_RectTransform.offsetMin = new Vector2(0, 0);
		L_RectTransform.SetAsLastSibling();

		FClose_callback        = _close_callback;
		// The flag is reset on every Show, so it reports only changes made during this showing.
		FChange_SystemLanguage = false;
		// The close label is refreshed on each Show, so a language picked earlier is reflected.
		Close_Button_Text.text = TText_Datas.Instance.Get_Menu_Text(4);
		Update_Buttons();
		this.gameObject.SetActive(true);
	}
}
