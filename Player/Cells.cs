// The scrollers' cell prefabs (Resources "Window/..."), each with the children its cell view and groups look up.
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		// Levels_Page: the title cell (play button, total of levels, rank), the memo cell, the page cells.
		static GameObject Level_Title_CellView()
		{
			// Cell returns an inactive root, full width by the class's CellViewSize tall, with
			// cellIdentifier set; it becomes active only when Register passes it to Prefab.
			GameObject cell = Cell("Level_Title_CellView", typeof(TLevel_Title_CellView), TLevel_Title_CellView.CellViewSize, "TLevel_Title_CellView");
			// With a count of 1, Sprites loads just "Title/Play0", so the array has one element.
			cell.GetComponent<TLevel_Title_CellView>().Play_Sprite_ary = Sprites("Title/Play", 1);
			// Image returns the new GameObject, so the label is nested inside the image rather
			// than placed beside it.
			Text(Image(cell, "Total_Level_Image"), "Total_Level_Image_Text");
			Text(Image(cell, "Rank_Image"), "Rank_Image_Text");
			// Without a label flag, Button adds no text child, so the play label is built
			// separately, with Text and TFlash_Text on one object.
			GameObject play = Button(cell, "Play_Game_Button");
			Image(play, "Play_Game_Image", typeof(TFlash_Image));
			Make(play, "Play_Game_Button_Text", typeof(Text), typeof(TFlash_Text));
			return cell;
		}

		static GameObject Level_Memo_CellView()
		{
			GameObject cell = Cell("Level_Memo_CellView", typeof(TLevel_Memo_CellView), TLevel_Memo_CellView.CellViewSize, "TLevel_Memo_CellView");
			Text(Button(cell, "Level_Memo_Group"), "Level_Memo_Text");
			return cell;
		}

		// Two page buttons a row; its Awake sets the levels' identifier (TLevel_Page_CellView.cs:38).
		static GameObject Level_Page_CellView()
		{
			GameObject cell = Cell("Level_Page_CellView", typeof(TLevel_Page_CellView), TLevel_Page_CellView.CellViewSize, "TLevel_Datas_CellView");
			for (int i = 0; i < 2; i++)
			{
				// The index is appended with no space, so the groups are "Page_Data_Group0" and
				// "Page_Data_Group1".
				GameObject group = Make(cell, "Page_Data_Group" + i, typeof(Image), typeof(Button), typeof(TLevel_Page_Group));
				// Sprites runs inside the loop, so each group gets its own four-element array,
				// "Title/Page_Button0" to "Title/Page_Button3".
				group.GetComponent<TLevel_Page_Group>().Button_Sprite = Sprites("Title/Page_Button", 4);
				Text(group, "Level_Label_Text");
				// The inner Level_Bar_Image is a child of the outer Level_Bar_Image0.
				Image(Image(group, "Level_Bar_Image0"), "Level_Bar_Image");
				Text(group, "Level_Bar_Text");
			}
			return cell;
		}

		static GameObject Level_Border_CellView()
		{
			GameObject cell = Cell("Level_Border_CellView", typeof(TLevel_Border_CellView), TLevel_Border_CellView.CellViewSize, "TLevel_Border_CellView");
			return cell;
		}

		// Four level buttons a row.
		static GameObject Level_Datas_CellView()
		{
			GameObject cell = Cell("Level_Datas_CellView", typeof(TLevel_Datas_CellView), TLevel_Datas_CellView.CellViewSize, "TLevel_Datas_CellView");
			for (int i = 0; i < 4; i++)
			{
				GameObject group = Make(cell, "Level_Data_Group" + i, typeof(Image), typeof(Button), typeof(TLevel_Data_Group));
				group.GetComponent<TLevel_Data_Group>().Bg_Sprite_ary = Sprites("Title/Level_Bg", 4);
				GameObject data = Make(group, "Data_Group");
				Text(data, "Level_Text");
				Image(data, "Play_Image");
				// Each star is a pair: an outer StarA_k image holding a Stark image, with k from 0
				// to 2.
				for (int k = 0; k < 3; k++) Image(Image(data, "StarA_" + k), "Star" + k);
				Image(data, "Locked_Image", typeof(Animation));
				Image(data, "SaveFile_Image", typeof(TFlash_Image));
				// TBusy_Image sits on its own child, and Loading gives that child twelve
				// Loading_Image images.
				Loading(Make(group, "Busy_Image", typeof(TBusy_Image)));
			}
			return cell;
		}

		// TEditor_Window.Edit_Level_CellView_Prefab: five level buttons a row.
		static GameObject Edit_Level_CellView()
		{
			GameObject cell = Cell("Edit_Level_CellView", typeof(TEdit_Level_CellView), TEdit_Level_CellView.CellViewSize, "TEdit_Level_CellView");
			for (int i = 0; i < 5; i++)
			{
				// Unlike the level cells above, these names put the index in parentheses after a
				// space, as in "Level_Data_Group (0)".
				GameObject group = Make(cell, $"Level_Data_Group ({i})", typeof(Image), typeof(Button), typeof(TEdit_Level_Data_Group));
				Text(group, "Level_Text");
				Text(group, "State_Text");
				Loading(Make(group, "Busy_Image", typeof(TBusy_Image)));
			}
			return cell;
		}

		// One leaderboard row.
		static GameObject LeaderBoard_User_CellView()
		{
			GameObject cell = Cell("LeaderBoard_User_CellView", typeof(TLeaderBoard_User_CellView), TLeaderBoard_User_CellView.CellViewSize, "TLeaderBoard_User_CellView");
			// Stretch anchors the button to the whole cell; none of the three texts is named
			// "User_Button_Text", so no single label is tied to the button.
			GameObject button = Stretch(Button(cell, "User_Button"));
			Text(button, "Rank_Text");
			Text(button, "NickName_Text");
			Text(button, "Star_Text");
			return cell;
		}
	}
}
