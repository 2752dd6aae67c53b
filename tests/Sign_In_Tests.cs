using System.IO;
using Xunit;

public class Sign_In_Tests
{
	[Fact]
	public void Start_signs_in_and_shows_the_title_data()
	{
		using var server = new Server();
		string screen = Game.Play(server, Game.New_Device(), "wait 3\nshow\n");
		Assert.Contains("[Levels_Window]", screen);
		Assert.Contains("Total_Level_Image_Text: \"4\"", screen);
		Assert.Contains("Level_Label_Text: \"1 ~ 4\"", screen);
		Assert.DoesNotContain("[Busy_Window]", screen);
		Assert.DoesNotContain("Exception", screen);
	}

	[Fact]
	public void A_request_that_is_not_answered_raises_disconnect()
	{
		using var server = new Server();
		server.Dispose();
		string screen = Game.Play(server, Game.New_Device(), "wait 3\nshow\n");
		Assert.Contains("[Memo_Window]", screen);
		Assert.Contains("無法連線", screen);
		Assert.DoesNotContain("[Levels_Window]", screen);
	}
}
