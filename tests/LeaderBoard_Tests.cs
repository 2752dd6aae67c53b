/*
 * Tests the leaderboard window in two ways. Some tests play scripts through Game.Play. Others
 * build the Title scene in this process with Scene.Title, step frames with Engine.Run, and then
 * read the window's controls and TLeaderBoard_Datas directly. Show(null) opens the window, and a
 * frame is run before any data is read so the server's answer has arrived. Card finds a named
 * child component under the window so the user card can be inspected, and Rgb reduces a sprite to
 * its size and one pixel's colour.
 */
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LeaderBoard_Tests
{
	const string Open = "wait 3\nclick Rank_Button\nwait 1\n";

	[Fact]
	public void Rank_button_lists_the_ranks_from_the_server()
	{
		using var server = new Server();
		string screen = Game.Play(server, Game.New_Device(), Open + "show\n");
		Assert.Contains("[LeaderBoard_Window]", screen);
		Assert.Contains("Rank_Text: \"No.1\"\n  NickName_Text: \"阿凱\"\n  Star_Text: \"★ x 11\"", screen);
		Assert.Contains("Rank_Text: \"No.5\"\n  NickName_Text: \"Jin\"\n  Star_Text: \"★ x 1\"", screen);
	}

	[Fact]
	public void A_row_opens_the_users_card_and_close_and_escape_go_back()
	{
		using var server = new Server();
		// Closing the card leaves the list open, which shows[2] checks. Escape then closes the
		// list, which shows[3] checks.
		string[] shows = Game.Play(server, Game.New_Device(), Open + "click User_Button#2\nwait 1\nshow\n" +
			"click Close_LeaderBoard_User_Image_Button\nshow\nkey escape\nwait 1\nshow\n").Split("[Levels_Window]");
		Assert.Contains("NickName_Text: \"Mika\"\n  Id_Text: \"2\"\n  Level_Text: \"Lv3\"\n  Star_Text: \"★ x 8\"\n" +
			"  Play_Time_Text: \"02:04\"\n  Update_DateTime_Text: \"2024/03/05 08:40\"", shows[1]);
		Assert.DoesNotContain("Id_Text", shows[2]);
		Assert.Contains("[LeaderBoard_Window]", shows[2]);
		Assert.DoesNotContain("[LeaderBoard_Window]", shows[3]);
	}

	static T Card<T>(string name) where T : Component
	{
		return THelper.GetChild_Component<T>(TLeaderBoard_Window.Instance.gameObject, name, true);
	}

	static string Rgb(Sprite sprite)
	{
		// On a 100x100 texture, pixel (50, 50) is the middle. Each channel is scaled to 0..255 and
		// rounded by the "0" format, giving strings such as "100x100 224 98 58".
		Color c = sprite.texture.GetPixel(50, 50);
		return $"{sprite.texture.width}x{sprite.texture.height} {c.r * 255:0} {c.g * 255:0} {c.b * 255:0}";
	}

	[Fact]
	public void Rows_are_asked_for_as_they_come_into_view_and_again_with_a_new_ranking()
	{
		using var server = new Server();
		using (var http = new HttpClient()) {
			for (int i = 0; i < 12; i++)	// 17 ranks; the list shows 11 rows of 128 at a time
				http.PostAsync(server.Url, new StringContent("{\"Job_Id\":\"TReq_Update_LeaderBoard\",\"Device_Id\":\"other" + i +
					"\",\"Level\":1,\"Star\":1,\"Play_Time\":200}")).Result.EnsureSuccessStatusCode();
		}
		Scene.Title(server);
		TLeaderBoard_Window.Instance.Show(null);
		Engine.Run(1);
		// After one frame, only the rows in view have been asked for, so index 10 is filled and
		// index 11 is still null.
		Assert.NotNull(TLeaderBoard_Datas.Instance.Get_Data(10));
		Assert.Null(TLeaderBoard_Datas.Instance.Get_Data(11));

		// Scrolling to 17 rows of 128 brings the last rows into view. The next frame fetches them,
		// so index 16 holds the seventeenth rank.
		Card<EnhancedUI.EnhancedScroller.EnhancedScroller>("Scroller").ScrollPosition = 17 * 128;
		Engine.Run(1);
		Assert.Equal("Player17", TLeaderBoard_Datas.Instance.Get_Data(16).User_Data.NickName);

		// Requesting the title data again starts a new ranking. After a frame, index 0 is filled
		// again, which means the rows were asked for once more.
		TTitle_Client.Instance.Req_Title_Data();
		Engine.Run(1);
		Assert.NotNull(TLeaderBoard_Datas.Instance.Get_Data(0));
	}

	[Theory]
	[InlineData(0, "flags/tw", false)]
	[InlineData(1, "flags/jp", true)]
	public void The_card_shows_the_users_flag_and_phone(int idx, string flag, bool ios)
	{
		using var server = new Server();
		Scene.Title(server);
		TLeaderBoard_Window.Instance.Show(null);
		Engine.Run(1);
		// Indexes 0 and 1 pick the first two ranks. The theory names the flag sprite expected for
		// each, and exactly one of the iOS and Android icons is active.
		TLeaderBoard_Window.Instance.Show_LeaderBorad_User_Image(TLeaderBoard_Datas.Instance.Get_Data(idx));
		Assert.Equal(flag, Card<Image>("Flag_Image").sprite.name);
		Assert.Equal(ios, Card<Image>("iOS_Image").gameObject.activeSelf);
		Assert.Equal(!ios, Card<Image>("Android_Image").gameObject.activeSelf);
	}

	[Fact]
	public void The_picture_is_fetched_scaled_and_used_from_the_cache_next_time_and_a_failing_one_shows_the_default()
	{
		// There is no using here because the server is disposed midway. The third request then has
		// no server, and the picture can only come from the cache.
		var server = new Server();
		Scene.Title(server);
		TLeaderBoard_Window.Instance.Show(null);
		Engine.Run(1);
		Image picture = Card<Image>("ProFile_Image");
		Sprite default_picture = picture.sprite;

		TLeaderBoard_Window.Instance.Show_LeaderBorad_User_Image(TLeaderBoard_Datas.Instance.Get_Data(1));	// Mika, e0623a
		Engine.Run(0.5f);
		Assert.Equal("100x100 224 98 58", Rgb(picture.sprite));

		TLeaderBoard_Window.Instance.Show_LeaderBorad_User_Image(TLeaderBoard_Datas.Instance.Get_Data(2));	// Oliver, missing
		Engine.Run(0.5f);
		// A picture the server lacks leaves the very same default sprite object in place, as
		// Assert.Same requires.
		Assert.Same(default_picture, picture.sprite);

		server.Dispose();
		TLeaderBoard_Window.Instance.Show_LeaderBorad_User_Image(TLeaderBoard_Datas.Instance.Get_Data(1));
		Engine.Run(0.5f);
		Assert.Equal("100x100 224 98 58", Rgb(picture.sprite));
	}
}
