/*
 * Displays one level as a button tile and routes clicks on it. Update_Data picks the tile's
 * background and visible parts from the bound record: empty, locked, unlocked but unplayed, or
 * played with up to three stars. A click on a locked level offers an unlock window when a rewarded
 * video is ready. Confirming unlocks directly for admin users, or else plays the video and unlocks
 * only when it finishes. Clicks on unlocked levels go to the title manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class TLevel_Data_Group : MonoBehaviour
{
	private Text		Level_Text;

	private Image []	StarA_ary = new Image[3];
	private Image []	Star_ary = new Image[3];

	private Image		Play_Image;
	private Image		Self_Image;
	private Image		Locked_Image;
	private Animation	Locked_Image_Animation;
	private GameObject	Data_Group;

	private TBusy_Image			Busy_Image;

	public Sprite[]				Bg_Sprite_ary;

	private TFlash_Image		SaveFile_Image;

	private Button				Self_Button;
	public AudioClip			Click_AudioClip;
	public AudioClip			Block_AudioClip;

	private TLevel_Data			FData = null;

	void Awake()
	{
		Level_Text = THelper.GetChild_Component<Text>(gameObject, "Level_Text", true);
		Play_Image = THelper.GetChild_Component<Image>(gameObject, "Play_Image", true);
		for (int i = 0; i < 3; i++)
		{
			StarA_ary[i] = THelper.GetChild_Component<Image>(gameObject, string.Format("StarA_{0}", i), true);
			Star_ary[i] = THelper.GetChild_Component<Image>(gameObject, string.Format("Star{0}", i), true);
		}
		Locked_Image = THelper.GetChild_Component<Image>(gameObject, "Locked_Image", true);
		Locked_Image_Animation = Locked_Image.GetComponent<Animation>();
		Data_Group = THelper.GetChild_GameObject(gameObject, "Data_Group", true);
		Busy_Image = THelper.GetChild_Component<TBusy_Image>(gameObject, "Busy_Image", true);

		Self_Image = GetComponent<Image>();
		Self_Button = GetComponent<Button>();
		// The handler reads FData when clicked, not when registered, so it acts on the record
		// bound by the latest SetData. Without a ready video, or when the unlock window is
		// cancelled, the block sound and lock animation play instead.
		Self_Button.onClick.AddListener(delegate()
		{
			if (FData != null) {
				if (FData.Unlocked == 0) {
					if (Advertisement.IsReady("rewardedVideo"))
					{
						THelper.PlaySound(Click_AudioClip);
						TUnlocked_Level_Window.Instance.Show(delegate()
						{
							if (TUsers.Instance.Admin_Flag)
							{
								TTitle_Manger.Instance.OnClick_Locked_Level_Button(FData.Level);
							} else {
								ShowOptions _options = new ShowOptions();
								_options.resultCallback = Unlocked_Level_HandleShowResult;
								Advertisement.Show("rewardedVideo", _options);
							}
						}, delegate()
						{
							THelper.PlaySound(Block_AudioClip);
							Locked_Image_Animation.Play();
						});
					} else {
						THelper.PlaySound(Block_AudioClip);
						Locked_Image_Animation.Play();
					}
				} else {
					TTitle_Manger.Instance.OnClick_Level_Button(FData.Level);
				}
			}
		});

		SaveFile_Image = THelper.GetChild_Component<TFlash_Image>(gameObject, "SaveFile_Image", true);
	}

	void Start()
	{
	}

	public void OnDestroy()
	{
	}

	void Update()
	{
	}

	/// <summary>
	/// Bg_Sprite_ary needs at least four entries: index 3 for no level, 2 for locked, 0 for
	/// unlocked with zero play time, and 1 for played. Star_ary shows one filled star per point, so
	/// Star of 2 lights the first two and any value above 2 lights all three.
	/// </summary>
	public void Update_Data()
	{
		if (FData == null) {
			Busy_Image.gameObject.SetActive(false);
			Data_Group.gameObject.SetActive(false);
			Self_Image.sprite = Bg_Sprite_ary[3];
			Self_Button.interactable = false;
		} else {
			Busy_Image.gameObject.SetActive(false);
			Data_Group.gameObject.SetActive(true);
			Level_Text.text = string.Format("{0}", FData.Level);
			Self_Button.interactable = true;
			if (FData.Unlocked == 0) {
				Locked_Image.gameObject.SetActive(true);
				StarA_ary[0].gameObject.SetActive(false);
				StarA_ary[1].gameObject.SetActive(false);
				StarA_ary[2].gameObject.SetActive(false);
				Play_Image.gameObject.SetActive(false);
				Self_Image.sprite = Bg_Sprite_ary[2];
				SaveFile_Image.Hide();
			} else {
				Locked_Image.gameObject.SetActive(false);
				if (FData.Play_Time == 0.0f) {
					StarA_ary[0].gameObject.SetActive(false);
					StarA_ary[1].gameObject.SetActive(false);
					StarA_ary[2].gameObject.SetActive(false);
					Play_Image.gameObject.SetActive(true);
					Self_Image.sprite = Bg_Sprite_ary[0];
				} else {
					StarA_ary[0].gameObject.SetActive(true);
					StarA_ary[1].gameObject.SetActive(true);
					StarA_ary[2].gameObject.SetActive(true);
					Star_ary[0].gameObject.SetActive(FData.Star > 0);
					Star_ary[1].gameObject.SetActive(FData.Star > 1);
					Star_ary[2].gameObject.SetActive(FData.Star > 2);
					Play_Image.gameObject.SetActive(false);
					Self_Image.sprite = Bg_Sprite_ary[1];
				}
				SaveFile_Image.Hide();
			}
		}
	}
	
	public void SetData(TLevel_Data _data)
	{
		FData = _data;

		Update_Data();
	}

	/// <summary>
	/// Only a finished video unlocks; skipped or failed views leave the level locked. FData is read
	/// when this callback runs, not when the video started.
	/// </summary>
	private void Unlocked_Level_HandleShowResult (ShowResult result)
	{
		switch (result) {
		case ShowResult.Finished:
			TTitle_Manger.Instance.OnClick_Locked_Level_Button(FData.Level);
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}

}
