/*
 * A modal message box with up to two buttons, kept as a single instance under the Canvas. Show
 * stores the text and callbacks, hides any button whose label is empty, sizes the content to the
 * message and fades the backdrop in over 0.25 s. The buttons play a click and run their stored
 * callbacks but do not close the window, so callers must call Hide or Off themselves.
 */
using UnityEngine;
using UnityEngine.UI;

public class TMemo_Window : MonoBehaviour {
	[HideInInspector]
	public  Button       OK_Button;
	private Text         OK_Button_Text;
	[HideInInspector]
	public  Button       Cancel_Button;
	private Text         Cancel_Button_Text;
	[HideInInspector]
	private Text         Message_Text;
	////////////////////////////////////////////////////////////////////////////////
	private static   TMemo_Window FInstance = null;
	private  Image       FSelf_Image;
	private RectTransform Content;
	
	/// <summary>
	/// Awake sets FInstance and OnDestroy clears it, so the lookup by name only matters before the
	/// window has woken.
	/// </summary>
	public static TMemo_Window Instance
	{
		get
		{
			if (FInstance == null)
			{
				GameObject LCanvas = THelper.Get_GameObject("Canvas", true);
				FInstance = THelper.GetChild_Component<TMemo_Window>(LCanvas, "Memo_Window");
			}
			return FInstance;
		}
	}

	public static bool Is_Active
	{
		get
		{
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
		if (FInstance == null)
		{
			GameObject LCanvas = THelper.Get_GameObject("Canvas", true);
			FInstance = THelper.GetChild_Component<TMemo_Window>(LCanvas, "Memo_Window");
			if (FInstance == null)
			{
				return;
			}
		}
		FInstance.gameObject.SetActive(false);
	}
	////////////////////////////////////////////////////////////////////////////////
	private string FMessage;
	private string FOK_Label;
	/// <summary>
	/// Either callback may be null, in which case its button only plays the click.
	/// </summary>
	private System.Action FOK_callback;
	private string FCancel_Label;
	private System.Action FCancel_callback;
	public  AudioClip Show_AudioClip;
	private float FAction_Time0;
	private float FAction_Time1;
	void Awake()
	{
		FInstance = this;
		
		FSelf_Image  = this.GetComponent<Image>();
		Message_Text      = THelper.GetChild_Component<Text>(this.gameObject, "Message_Text", true);
		
		OK_Button         = THelper.GetChild_Component<Button>(this.gameObject, "OK_Button", true);
		OK_Button_Text    = THelper.GetChild_Component<Text>  (this.gameObject, "OK_Button_Text", true);
		
		Cancel_Button      = THelper.GetChild_Component<Button>(this.gameObject, "Cancel_Button", true);
		Cancel_Button_Text = THelper.GetChild_Component<Text>  (this.gameObject, "Cancel_Button_Text", true);
		
		OK_Button.onClick.AddListener(delegate ()
		{
			THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
			if (FOK_callback != null)
			{
				FOK_callback();
			}
		});

		Cancel_Button.onClick.AddListener(delegate ()
		{
			THelper.PlaySound(TTitle_Manger.Instance.Click_AudioClip);
			if (FCancel_callback != null)
			{
				FCancel_callback();
			}
		});
		
		Content = THelper.GetChild_Component<RectTransform> (this.gameObject, "Content", true);
	}

	void OnDestroy () {
		FInstance = null;
	}

	void Start () {
		
	}
	
	void Update () {
		// While the window is active, Escape acts as Cancel even when the Cancel button is hidden.
		// With no cancel callback it only plays the click and the window stays open.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Cancel_Button.onClick.Invoke();
			return;
		}
		
		// Backdrop alpha rises from 0 to 1 as FAction_Time1 runs from 0.25 down to 0; with 0.1 s
		// left, alpha is 0.6.
		if (FAction_Time1 > 0)
		{
			FAction_Time1 -= Time.deltaTime;
			if (FAction_Time1 < 0)
			{
				FAction_Time1 = 0;
			}
			FSelf_Image.color = new Color(0, 0, 0, 1 - FAction_Time1 / FAction_Time0);
		}
	}
	
	public void Show(string          _message,
	                 string          _ok_label,        System.Action _ok_callback = null,
	                 string          _cancel_label = "", System.Action _cancel_callback = null)
	{
		RectTransform L_RectTransform = this.gameObject.GetComponent<RectTransform>();
		L_RectTransform.anchorMax = new Vector2(1, 1);
		L_RectTransform.anchorMin = new Vector2(0, 0);
		L_RectTransform.offsetMax = new Vector2(0, -THelper.AD_Height);
		L_RectTransform.offsetMin = new Vector2(0, 0);
		L_RectTransform.SetAsLastSibling();

		FMessage          = _message;
		FOK_Label         = _ok_label;
		FOK_callback      = _ok_callback;
		FCancel_Label     = _cancel_label;
		FCancel_callback  = _cancel_callback;
		Message_Text.text = FMessage;
		OK_Button_Text.text = FOK_Label;
		Cancel_Button_Text.text = FCancel_Label;
		// A null or empty label hides its button. The cancel label defaults to empty, so a call
		// with only a message and an OK label shows a single button.
		OK_Button    .gameObject.SetActive(!string.IsNullOrEmpty(OK_Button_Text.text));
		Cancel_Button.gameObject.SetActive(!string.IsNullOrEmpty(Cancel_Button_Text.text));
		
		FAction_Time0 = FAction_Time1 = 0.25f;
		FSelf_Image.color = new Color(0, 0, 0, 0);
		THelper.PlaySound(Show_AudioClip);
		// The content height follows the text's preferred height so long messages fit.
		Content.sizeDelta = new Vector2(Content.sizeDelta.x, Message_Text.preferredHeight);		
		this.gameObject.SetActive(true);
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
