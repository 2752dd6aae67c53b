/*
 * Checks the levels screens end to end through Game.Play scripts, and checks the level and page
 * decoders directly without any server. Win_Level_1 plays level 1 to a finish, so later screens
 * show its stars and level 2 opened. Page opens the first page cell. A script that begins with "ad
 * ready" makes the ad ready inside the launch when that line is read, which changes what a locked
 * level does.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

public class Levels_Tests
{
	const string Page = "wait 3\nclick Page_Data_Group0\nwait 1\n";

	// Level 1 (3x5) from the Play button: four swaps make the answer, then back to the levels window.
	const string Win_Level_1 = "click Play_Game_Button\nwait 3\nclick Md_Button (4)\nclick Md_Button (3)\nwait 1\n" +
		"click Md_Button (5)\nclick Md_Button (4)\nwait 1\nclick Md_Button (6)\nclick Md_Button (7)\nwait 1\n" +
		"click Md_Button (9)\nclick Md_Button (11)\nwait 8\nclick Back_Button\nwait 4\n";

	[Fact]
	public void Memo_cell_opens_the_memo_and_ok_closes_it()
	{
		using var server = new Server();
		// shows[1] is the memo opened from its cell, and shows[2] is the screen after OK.
		string[] shows = Game.Play(server, Game.New_Device(), "wait 3\nclick Level_Memo_Group\nshow\nclick OK_Button\nshow\n").Split("[Levels_Window]");
		Assert.Contains("[Memo_Window]\n  Message_Text: \"歡迎來到 Play Oil Pipes！", shows[1]);
		Assert.Contains("(OK_Button) \"確定\"", shows[1]);
		Assert.DoesNotContain("Cancel_Button", shows[1]);
		Assert.DoesNotContain("[Memo_Window]", shows[2]);
	}

	[Fact]
	public void Page_cell_shows_the_levels_marks_and_close_or_escape_go_back()
	{
		using var server = new Server();
		string device = Game.New_Device();
		// shows[0] holds the first show's page window. Equal(3, …) below checks that the header
		// appeared only twice across the three shows.
		string[] shows = Game.Play(server, device, "wait 3\n" + Win_Level_1 + "click Page_Data_Group0\nwait 1\nshow\n" +
			"click Close_Button\nshow\nclick Page_Data_Group0\nwait 1\nkey escape\nshow\n").Split("[Levels_Window]");
		// After the win, level 1 shows all three star slots, level 2 has a play mark, and levels 3
		// and 4 are still locked.
		Assert.Contains("(Level_Data_Group0) \"1\" [StarA_0, Star0, StarA_1, Star1, StarA_2, Star2]\n" +
			"  (Level_Data_Group1) \"2\" [Play_Image]\n  (Level_Data_Group2) \"3\" [Locked_Image]\n" +
			"  (Level_Data_Group3) \"4\" [Locked_Image]\n  (Level_Data_Group0) disabled\n", shows[0]);
		Assert.DoesNotContain("[Levels_Page_Window]", shows[1] + shows[2]);
		Assert.Equal(3, shows.Length);
		// The chosen page is saved as integer Select_Page in the device's persistent PlayerPrefs
		// file, so it outlives the run.
		Assert.Contains("i\tSelect_Page\t0", File.ReadAllText(Path.Combine(device, "Persistent", "PlayerPrefs.txt")));
	}

	[Fact]
	public void Locked_level_stays_locked_without_an_ad()
	{
		using var server = new Server();
		string screen = Game.Play(server, Game.New_Device(), Page + "click Level_Data_Group1\nwait 1\nshow\n");
		Assert.Contains("[Levels_Page_Window]\n  (Level_Data_Group0) \"1\" [Play_Image]\n  (Level_Data_Group1) \"2\" [Locked_Image]", screen);
		Assert.DoesNotContain("[Unlocked_Level_Window]", screen);
		Assert.DoesNotContain("[Play_Game_Window]", screen);
	}

	// With an ad ready: the unlock window; OK plays the level, an admin's at once, another user's after the ad.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Locked_level_with_an_ad_ready_is_played_after_ok(bool admin)
	{
		using var server = new Server(admin);
		// Both the admin and non-admin cases must reach level 2's play window within the wait
		// after OK.
		string screen = Game.Play(server, Game.New_Device(), "ad ready\n" + Page + "click Level_Data_Group1\nshow\nclick OK_Button\nwait 3\nshow\n");
		Assert.Contains("[Unlocked_Level_Window]\n  Message_Text: \"觀看一段廣告，\\n即可解鎖這個關卡！\"\n  (OK_Button) \"確定\"", screen);
		Assert.Contains("[Play_Game_Window]\n  Timer_Label_Text: \"Level 2 Time:\"", screen);
	}

	// A page's arrays go to levels page*500+1 onward; other levels keep theirs; level 0 and below have none.
	[Fact]
	public void Decode_places_a_pages_arrays_from_its_first_level()
	{
		TLevel_Datas datas = new TLevel_Datas();
		// Page 1 starts at 1*500+1 = 501, so the two entries land on 501 and 502. Levels 1 and 500
		// keep their zero defaults, and level 0 has no entry at all.
		datas.Decode(1, new[] { 1, 0 }, new[] { 3, 0 }, new[] { 12.5f, 0f });
		TLevel_Data first = datas.Get_Level_Data(501);
		Assert.Equal((1, 3, 12.5f), (first.Unlocked, first.Star, first.Play_Time));
		Assert.Equal(0, datas.Get_Level_Data(502).Unlocked);
		Assert.Equal(0, datas.Get_Level_Data(1).Unlocked);
		Assert.Equal(0, datas.Get_Level_Data(500).Star);
		Assert.Null(datas.Get_Level_Data(0));
	}

	// The title data's pages are the only pages: one past the last (or before the first) has no page data.
	[Fact]
	public void A_page_past_the_last_has_no_page_data()
	{
		TLevel_Page_Datas pages = new TLevel_Page_Datas();
		// Only page 0 is given, so pages 1 and -1 come back null rather than as a default entry.
		pages.Decode(new[] { new TTitle_Client.TCmd_Level_Page_Data { Page = 0, Level_Pass_CC = 250 } });
		Assert.Equal(250, pages.Get_Level_Page_Data(0).Level_Pass_CC);
		Assert.Null(pages.Get_Level_Page_Data(1));
		Assert.Null(pages.Get_Level_Page_Data(-1));
	}
}
