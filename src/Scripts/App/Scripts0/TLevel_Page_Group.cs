/*
 * Shows one page button of the level selector, covering a 500-level range with a label and a
 * pass-progress bar. SetData stores the page number and redraws. A page with no data hides the
 * label and bar, uses the fourth sprite for every button state and disables the button. Clicking
 * plays a sound and reports the page to TLevels_Window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// Level Element
// - 類似 ebay goods element 的模式。
// - 本類別負責處理呈現效果。
public class TLevel_Page_Group : MonoBehaviour {
	/// <summary>
	/// Must hold at least four sprites: indices 0 to 2 for highlighted, pressed and disabled on
	/// pages with data, and index 3 for every state on empty pages.
	/// </summary>
	public Sprite[] Button_Sprite;

	private Text 	Level_Label_Text;
	private Image 	Level_Bar_Image;
	private Image 	Level_Bar_Image0;
	private Text 	Level_Bar_Text;

	void Awake() {
		Level_Label_Text	= THelper.GetChild_Component<Text>(gameObject, "Level_Label_Text", true);
		Level_Bar_Image0 = THelper.GetChild_Component<Image>(gameObject, "Level_Bar_Image0", true);
		Level_Bar_Image 	= THelper.GetChild_Component<Image>(gameObject, "Level_Bar_Image", true);
		Level_Bar_Text 	= THelper.GetChild_Component<Text>(gameObject, "Level_Bar_Text", true);

		FSelf_Button = GetComponent<Button>();
        FSelf_Button.onClick.AddListener(
			delegate {
				THelper.PlaySound(Click_AudioClip);

				TLevels_Window.Instance.OnClick_Page(FPage);
			}
		);
	}
	private Button 					FSelf_Button;
	public AudioClip 	Click_AudioClip;

	void Start () {
	
	}
	
	void Update () {

	}

	private int FPage;

	public void Update_Data() {
		SpriteState state = FSelf_Button.spriteState;

		TLevel_Page_Data page = TLevel_Page_Datas.Instance.Get_Level_Page_Data(FPage);
		if (page == null) {
			Level_Bar_Image0.gameObject.SetActive(false);
			Level_Label_Text.gameObject.SetActive(false);
			Level_Bar_Image.gameObject.SetActive(false);
			Level_Bar_Text.gameObject.SetActive(false);

			state.highlightedSprite	= Button_Sprite[3];
			state.pressedSprite		= Button_Sprite[3];
			state.disabledSprite	= Button_Sprite[3];

			FSelf_Button.spriteState	= state;

			FSelf_Button.interactable = false;
		} else {
			Level_Bar_Image0.gameObject.SetActive(true);
			Level_Label_Text.gameObject.SetActive(true);
			Level_Bar_Image.gameObject.SetActive(true);
			Level_Bar_Text.gameObject.SetActive(true);

			state.highlightedSprite	= Button_Sprite[0];
			state.pressedSprite		= Button_Sprite[1];
			state.disabledSprite	= Button_Sprite[2];

			FSelf_Button.spriteState	= state;

			// Caps the range end at the total level count: page 2 with 1200 levels gives last
			// 1200, the label "1001 ~ 1200" and a span of 200 levels as divisor.
			int last = Mathf.Min(TLevel_Datas.Instance.Total_CC, FPage * 500 + 500);
			float per = page.Level_Pass_CC / (last - FPage * 500);

			Level_Label_Text.text = string.Format("{0} ~ {1}", FPage * 500 + 1, last);
			Level_Bar_Image.fillAmount 	= per;
			// The percent format scales by 100, so a fill of 0.5 shows as "50%".
			Level_Bar_Text.text 		= string.Format("{0:0.##%}", per);

			FSelf_Button.interactable = true;
		}
	}

	/// <summary>
	/// 設定資料，資料不同才需要重新載入。
	/// </summary>
	/// <param name="_page">頁碼</param>
	public void SetData(int _page) {
		FPage = _page;
		Update_Data();
	}
}
