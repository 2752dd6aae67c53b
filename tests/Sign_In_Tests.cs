/*
 * Starts a fresh device against a Server and reads the printed screens. A live server should show
 * the Busy window, then the title data. A server disposed first should leave a memo and never
 * reach the Levels window.
 */
using System.IO;
using Xunit;

public class Sign_In_Tests
{
	[Fact]
	public void Start_signs_in_and_shows_the_title_data()
	{
		using var server = new Server();
		string[] shows = Game.Play(server, Game.New_Device(), "wait 0.04\nshow\nwait 3\nshow\n").Split("[Levels_Window]");
		Assert.Equal(2, shows.Length);
		Assert.Contains("[Busy_Window]", shows[0]);
		Game.In_Order(shows[1], "Total_Level_Image_Text: \"4\"", "Rank_Image_Text: \"排名 -- / 5\"\n  (Play_Game_Button) \"開始遊戲\"",
			"(Level_Memo_Group) \"歡迎來到 Play Oil Pipes！", "Level_Label_Text: \"1 ~ 4\"", "Level_Bar_Text: \"0%\"\n  (Page_Data_Group1) disabled\n  (Page_Data_Group0) disabled");
		Assert.DoesNotContain("[Busy_Window]", shows[1]);
		Assert.DoesNotContain("Exception", shows[1]);
	}

	[Fact]
	public void A_request_that_is_not_answered_raises_disconnect()
	{
		using var server = new Server();
		// Disposing before play leaves nothing to answer the sign-in request.
		server.Dispose();
		string screen = Game.Play(server, Game.New_Device(), "wait 3\nshow\n");
		Assert.Contains("[Memo_Window]", screen);
		Assert.Contains("無法連線", screen);
		Assert.DoesNotContain("[Levels_Window]", screen);
	}
}
