// The windows under the Canvas, each with the children its Awake (and its callers) look up.
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static partial class Scenes
	{
		static GameObject Levels_Window(GameObject canvas)
		{
			// Window gives the object an Image plus the window script and stretches it over the
			// parent, which here is the Canvas.
			GameObject w = Window(canvas, "Levels_Window", typeof(TLevels_Window));
			Image(w, "Title_Image");
			// The scroller sits under Levels_Page, not directly under the window, and both fill
			// their parents.
			GameObject page = Stretch(Make(w, "Levels_Page", typeof(TLevels_Page)));
			Stretch(Make(page, "Scroller", typeof(EnhancedScroller)));
			// Passing true adds a "Hints_Button_Text" child; Free_Hits_Image is a second child
			// that flashes.
			GameObject hints = Button(w, "Hints_Button", true);
			Image(hints, "Free_Hits_Image", typeof(TFlash_Image));
			Button(w, "Rank_Button");
			Button(w, "Options_Button");
			Button(w, "ExcageAccount_Button");
			Button(w, "Rate_Button");
			Button(w, "Mivotec_Button");
			Button(w, "Exit_Button");
			return w;
		}

		static GameObject Levels_Page_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "Levels_Page_Window", typeof(TLevels_Page_Window));
			Stretch(Make(w, "Scroller", typeof(EnhancedScroller)));
			Loading(Make(w, "Busy_Image0", typeof(TBusy_Image)));
			Button(w, "Close_Button");
			return w;
		}

		static GameObject Play_Game_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "Play_Game_Window", typeof(TPlay_Game_Window));
			TPlay_Game_Window play = w.GetComponent<TPlay_Game_Window>();
			// Each Sounds call loads three clips with the index appended, for example
			// "Sound/Girl_Unn0" to "Sound/Girl_Unn2".
			play.Girl_Unn_AudioClip_ary = Sounds("Sound/Girl_Unn", 3);
			play.Girl_Sneeze_AudioClip_ary = Sounds("Sound/Girl_Sneeze", 3);
			play.Girl_Cry_AudioClip_ary = Sounds("Sound/Girl_Cry", 3);

			Text(w, "Timer_Label_Text");
			Text(w, "Play_Time_Text");
			Image(w, "Timer_Bar_Image");
			for (int i = 0; i < 3; i++) Image(w, "Star" + i);
			Image(w, "Hints_Time_Image0");
			Image(w, "Hints_Time_Image1");
			Text(w, "Hints_Time_Text");
			// The board is built after the timer and star children and before the girl, hand and
			// buttons, and in Unity UI later siblings draw over earlier ones.
			Game_Manger(w);
			Image(w, "Girl_Image2", typeof(Animation), typeof(TAuto_Anime_Image));
			Image(w, "Hand_Image");
			Button(w, "Pause_Button");
			Button(w, "Hints_Button", true);
			Button(w, "Options_Button");
			Button(w, "Kingformation_Button");
			// These nine buttons get no label text.
			foreach (string name in new[] { "Menu_Button", "OilPipes_Button", "Bomber_Button", "Locked_Button",
				"EditMap_Button", "QuizMap_Button", "AnsMap_Button", "TestPlay_Button", "Save_Button" })
				Button(w, name);
			return w;
		}

		// The board: 99 cell buttons, 99 pipe images (each with four dash puffs and a lock), the two pointers.
		// TGame_Manger lays the cells out itself; the groups start at the 3x5 board's size (192 a cell).
		static void Game_Manger(GameObject parent)
		{
			// Stretching makes the manager fill Play_Game_Window; the three groups below keep a
			// fixed size instead.
			GameObject gm = Stretch(Make(parent, "Game_Manger", typeof(TGame_Manger)));
			// 576 is three 192-unit cells, which matches the 3-wide board the groups start at.
			GameObject buttons = Size(Make(gm, "Button_Group"), 576, 1216);
			GameObject pipes = Size(Make(gm, "Pipes_Group"), 576, 1216);
			GameObject ptrs = Size(Make(gm, "Ptr_Group"), 576, 1216);

			// The sprite arrays are loaded once, before the loop, and the same arrays are handed
			// to all 99 buttons and pipes: three ground sprites per set and 13 pipe sprites per
			// set (indices 0 to 12).
			Sprite[] ground0 = Sprites("Board/Ground0_", 3), ground1 = Sprites("Board/Ground1_", 3), ground2 = Sprites("Board/Ground2_", 3);
			Sprite[] pipes0 = Sprites("Board/Pipes0_", 13), pipes1 = Sprites("Board/Pipes1_", 13), pipes2 = Sprites("Board/Pipes2_", 13);
			Sprite[] puffs = Sprites("Board/DashPuff", 4);
			// The i-th cell button and the i-th pipe image are made in the same pass, so both
			// groups hold 99 children in the same order.
			for (int i = 0; i < 99; i++)
			{
				TMd_Button md = Size(Make(buttons, $"Md_Button ({i})", typeof(Image), typeof(Button), typeof(TMd_Button)), 192, 192).GetComponent<TMd_Button>();
				md.Sprite_ary0 = ground0;
				md.Sprite_ary1 = ground1;
				md.Sprite_ary2 = ground2;

				// The pipe image is 192 by 192, the same size as its cell button.
				GameObject image = Size(Image(pipes, $"Pipes_Image ({i})", typeof(TPipes_Image)), 192, 192);
				TPipes_Image pipe = image.GetComponent<TPipes_Image>();
				pipe.Pipes_Sprite_ary0 = pipes0;
				pipe.Pipes_Sprite_ary1 = pipes1;
				pipe.Pipes_Sprite_ary2 = pipes2;
				// All four puff images of a pipe share the one puffs array.
				for (int k = 0; k < 4; k++)
					Image(image, $"DashPuff_Image ({k})", typeof(TDashPuff_Image)).GetComponent<TDashPuff_Image>().Sprite_Ary = puffs;
				// The lock is added after the four puffs, so it is the pipe's last child.
				Image(image, "Locked_Image");
			}
			// Ptr_Group was created after Pipes_Group, so both pointers draw over the pipes.
			Image(ptrs, "Ptr_Image0", typeof(TPtr_Image));
			Image(ptrs, "Ptr_Image1", typeof(TPtr_Image));
		}

		static GameObject Editor_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "Editor_Window", typeof(TEditor_Window));
			// This load depends on Register adding the "Window/Edit_Level_CellView" prefab in the
			// same call that registers the Title scene; Program loads scenes only after Register
			// returns.
			w.GetComponent<TEditor_Window>().Edit_Level_CellView_Prefab = Resources.Load<TEdit_Level_CellView>("Window/Edit_Level_CellView");
			Text(w, "Level_Text");
			// The names come out as "Size_3x5_Button" through "Size_9x11_Button".
			foreach (string size in new[] { "3x5", "5x7", "7x9", "9x11" }) Button(w, $"Size_{size}_Button");
			Stretch(Make(w, "Scroller", typeof(EnhancedScroller)));
			// Button returns the GameObject, not its Text, so the labelled text is made here
			// directly so its text can be set.
			Text(Button(w, "Clr_Button"), "Clr_Button_Text").text = "Clear";	// labels the scripts never set
			Text(Button(w, "OK_Button"), "OK_Button_Text").text = "OK";
			Button(w, "Cancel_Button");
			return w;
		}

		static GameObject Star_Score_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "Star_Score_Window", typeof(TStar_Score_Window));
			Image(w, "SpeedLine_Image");
			for (int i = 0; i < 3; i++) Image(w, "Star" + i);
			Text(w, "Old_Stars_Text");
			Text(Image(w, "Rank_Image"), "Rank_Image_Text");
			Text(w, "Play_Time_Text");
			Text(Image(w, "Waiting_Image"), "Waiting_Image_Text");
			Button(w, "Back_Button", true);
			Button(w, "Retry_Button", true);
			Button(w, "Next_Button", true);
			return w;
		}

		static GameObject GameOver_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "GameOver_Window", typeof(TGameOver_Window));
			Image(w, "Mouse_Image");
			Image(w, "BreakHeart_Image");
			Text(Image(w, "Waiting_Image"), "Waiting_Image_Text");
			// Back and Retry are children of Button_Group, not of the window itself.
			GameObject group = Make(w, "Button_Group");
			Button(group, "Back_Button", true);
			Button(group, "Retry_Button", true);
			return w;
		}

		static GameObject Unlocked_Level_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "Unlocked_Level_Window", typeof(TUnlocked_Level_Window));
			GameObject content = Make(w, "Content_Group");
			Text(content, "Message_Text");
			Button(content, "OK_Button", true);
			Button(content, "Cancel_Button");
			return w;
		}

		static GameObject ExChange_Accout_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "ExChange_Accout_Window", typeof(TExChange_Accout_Window));
			Button(w, "Get_Code_Page_Button", true);
			Button(w, "Input_Code_Page_Button", true);
			GameObject get = Make(w, "Group0");
			Text(get, "Get_Code_Memo_Text");
			Text(get, "Exchange_Code_Text");
			Button(get, "Get_Code_Button", true);
			GameObject input = Make(w, "Group1");
			Text(input, "Input_Code_Memo_Text");
			Make(input, "Input_Code_InputField", typeof(Image), typeof(InputField))
				.GetComponent<InputField>().characterLimit = Title_Server.TitleServer.Code_Length;
			Button(input, "Input_Code_Button", true);
			Button(w, "Close_Button", true);
			return w;
		}

		static GameObject LeaderBoard_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "LeaderBoard_Window", typeof(TLeaderBoard_Window));
			GameObject page = Stretch(Make(w, "LeaderBoard_User_Page", typeof(TLeaderBoard_User_Page)));
			Stretch(Make(page, "Scroller", typeof(EnhancedScroller)));
			Button(w, "Close_Button");

			// One user's card, over the list.
			GameObject card = Stretch(Image(w, "LeaderBoard_User_Image"));
			// The close button covers the whole card and is made before the user group, so the
			// group draws above it.
			Stretch(Button(card, "Close_LeaderBoard_User_Image_Button"));
			GameObject user = Make(card, "LeaderBoard_User_Group");
			// The profile image starts with the "Default_ProFile" sprite from Resources.
			Image(user, "ProFile_Image", typeof(TProFile_Image)).GetComponent<Image>().sprite = Resources.Load<Sprite>("Default_ProFile");	// the inspector's default picture
			Image(user, "Flag_Image", typeof(TFlag_Image));
			Image(user, "iOS_Image");
			Image(user, "Android_Image");
			// All seven texts sit directly under LeaderBoard_User_Group.
			foreach (string name in new[] { "Rank_Text", "NickName_Text", "Id_Text", "Level_Text", "Star_Text", "Play_Time_Text", "Update_DateTime_Text" })
				Text(user, name);
			return w;
		}

		static GameObject Options_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "Options_Window", typeof(TOptions_Window));
			Button(w, "zh_TW_Button", true);
			Button(w, "en_Button", true);
			Button(w, "Close_Button", true);
			return w;
		}

		static GameObject Pause_Game_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "Pause_Game_Window", typeof(TPause_Game_Window));
			Button(w, "Resume_Button", true);
			Button(w, "Retry_Button", true);
			Button(w, "Back_Button", true);
			return w;
		}

		static GameObject Info_Window(GameObject canvas)
		{
			// Register also calls this with canvas null; then the window is built as an inactive
			// root, which Prefab activates, instead of as a Canvas child.
			GameObject w = Window(canvas, "Info_Window", typeof(TInfo_Window));
			Text(Size(Image(w, "Info_Text_Image"), 640, 160), "Info_Text");
			return w;
		}

		static GameObject Memo_Window(GameObject canvas)
		{
			GameObject w = Window(canvas, "Memo_Window", typeof(TMemo_Window));
			// Content is 640 wide with zero height, and Message_Text is its only child.
			Text(Size(Make(w, "Content"), 640, 0), "Message_Text");
			Button(w, "OK_Button", true);
			Button(w, "Cancel_Button", true);
			return w;
		}

		static GameObject Message_Toast(GameObject canvas)
		{
			// Unlike the other windows, the toast is not stretched; it keeps a fixed 640 by 160
			// size.
			GameObject w = Size(Make(canvas, "Message_Toast", typeof(Image), typeof(TMessage_Toast)), 640, 160);
			Text(w, "Message_Text");
			return w;
		}

		static GameObject Busy_Window(GameObject canvas)
		{
			// Loading puts the twelve Loading_Image children directly under the window.
			return Loading(Window(canvas, "Busy_Window", typeof(TBusy_Window)));
		}
	}
}
