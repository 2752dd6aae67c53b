/*
 * Plays the options window, hint ads, link buttons and the exit question through Game.Play
 * scripts, each against its own Server. The language test runs two launches on one device, so the
 * choice saved by the first must be read back by the second. Several shows are printed into one
 * string, so later assertions search the whole output or count matches.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class Options_Tests
{
	[Fact]
	public void Options_change_the_language_and_the_choice_holds_at_the_next_start()
	{
		using var server = new Server();
		string device = Game.New_Device();
		// The first show, before the switch, has Chinese selected and the play button in Chinese.
		// After en and Close, the levels window reads in English and the rank line shows no rank
		// of its own.
		string first = Game.Play(server, device, "wait 3\nclick Options_Button\nwait 1\nshow\nclick en_Button\nclick Close_Button\nwait 1\nshow\n");
		Assert.Contains("(zh_TW_Button) \"中文\" disabled", first);
		Assert.Contains("(Play_Game_Button) \"開始遊戲\"", first);
		Assert.Contains("(Play_Game_Button) \"Play\"", first);
		Assert.Contains("Rank_Image_Text: \"Rank -- / 5\"", first);

		// A second launch on the same device starts in English, and its options window has English
		// selected.
		string next = Game.Play(server, device, "wait 3\nshow\nclick Play_Game_Button\nwait 3\nclick Options_Button\nwait 1\nshow\n");
		Assert.DoesNotContain("開始遊戲", next);
		Assert.Contains("[Play_Game_Window]", next);
		Assert.Contains("(en_Button) \"English\" disabled", next);
		Assert.Contains("(Close_Button) \"Close\"", next);
	}

	[Fact]
	public void Free_hints_come_only_after_a_finished_ad()
	{
		using var server = new Server();
		// ask requests hints, accepts, and waits, with three shows. It runs once without an ad and
		// once after "ad ready", so six hint counts are printed. Only the last count reads 6,
		// because just the finished ad adds three hints, while both runs show the ad offer.
		string ask = "click Hints_Button\nwait 1\nshow\nclick OK_Button\nwait 1\nshow\nwait 8\nshow\n";
		string screen = Game.Play(server, Game.New_Device(), "wait 3\n" + ask + "ad ready\n" + ask);
		Assert.Equal(2, Regex.Matches(screen, "Message_Text: \"觀看一段廣告").Count);
		Assert.Single(Regex.Matches(screen, "Message_Text: \"獲得免費提示！\""));
		Assert.Equal(new[] { "3", "3", "3", "3", "3", "6" }, Regex.Matches(screen, "\\(Hints_Button\\) \"(\\d+)\"").Select(m => m.Groups[1].Value));
	}

	[Fact]
	public void Link_buttons_open_their_addresses()
	{
		using var server = new Server();
		// Each button's opening shows up as an OpenURL line in the printed output, which the test
		// searches.
		string screen = Game.Play(server, Game.New_Device(), "wait 3\nclick Mivotec_Button\nclick Rate_Button\n");
		Assert.Contains("OpenURL https://social.example/game-studio/", screen);
		Assert.Contains("OpenURL market://details?id=com.mivotec.playoilpipes", screen);
	}

	[Fact]
	public void Escape_asks_to_leave_and_yes_quits_the_game()
	{
		using var server = new Server();
		string screen = Game.Play(server, Game.New_Device(), "wait 3\nkey escape\nwait 1\nshow\nclick OK_Button\nwait 3\nshow\nclick Exit_Button\n");
		Assert.Contains("Message_Text: \"確定要離開遊戲嗎？\"", screen);
		// A single levels header means only the first show printed. After OK the game quit, so the
		// later show and the Exit_Button click produce nothing, not even a "no button" line.
		Assert.Single(Regex.Matches(screen, "\\[Levels_Window\\]"));
		Assert.DoesNotContain("no button", screen);
	}

	// No closes the question; escape with the options window open closes that window and asks nothing.
	[Theory]
	[InlineData("click Exit_Button\nwait 1\nclick Cancel_Button")]
	[InlineData("click Options_Button\nwait 1\nkey escape")]
	public void The_exit_question_closes_or_is_not_asked(string commands)
	{
		using var server = new Server();
		// Either way, the script ends on the levels window with no memo window and no options
		// window open.
		string screen = Game.Play(server, Game.New_Device(), "wait 3\n" + commands + "\nwait 1\nshow\n");
		Assert.Contains("[Levels_Window]", screen);
		Assert.DoesNotContain("[Memo_Window]", screen);
		Assert.DoesNotContain("[Options_Window]", screen);
	}
}
