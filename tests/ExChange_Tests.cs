/*
 * Drives the account-exchange window through Game.Play scripts, each test against a fresh Server,
 * and checks the printed screens. Each show prints the windows, so splitting the output on
 * "[Levels_Window]" gives one piece per show, and piece 0 holds whatever came before the first
 * header. Get_Code opens the window and asks for the code. Code pulls the eight-character code out
 * of a screen, and Input builds the commands that type a code, submit it and print the result.
 */
using System.Text.RegularExpressions;
using Xunit;

public class ExChange_Tests
{
	const string Open = "wait 3\nclick ExcageAccount_Button\nwait 1\n";
	const string Get_Code = Open + "click Get_Code_Button\nwait 1\nshow\n";

	static string Code(string screen)
	{
		// When no eight-character run of capitals and digits follows the label, Groups[1].Value is
		// an empty string rather than an exception, so a missing code shows up as "" in the later
		// asserts.
		return Regex.Match(screen, "Exchange_Code_Text: \"([A-Z0-9]{8})\"").Groups[1].Value;
	}

	static string Input(string code)
	{
		return "type Input_Code_InputField = " + code + "\nclick Input_Code_Button\nwait 1\nshow\n";
	}

	[Fact]
	public void Get_code_shows_the_accounts_code_once_and_keeps_it()
	{
		using var server = new Server();
		string[] shows = Game.Play(server, Game.New_Device(), Open + "show\nclick Get_Code_Button\nwait 1\n" +
			"click Close_Button\nclick ExcageAccount_Button\nshow\n").Split("[Levels_Window]");
		// Before the request the code shows placeholders and the get button is live. After closing
		// and reopening, the code is still there and the button is disabled, so the code is asked
		// for once and kept.
		Assert.Contains("Exchange_Code_Text: \"?????\"\n  (Get_Code_Button) \"取得\"\n", shows[1]);
		Assert.Matches("Exchange_Code_Text: \"[A-Z0-9]{8}\"\n  \\(Get_Code_Button\\) \"取得\" disabled", shows[2]);
	}

	// Device b takes device a's code; OK restarts b, which then signs into a's account (its code is a's).
	[Fact]
	public void An_input_code_moves_this_device_to_that_account_after_the_restart()
	{
		using var server = new Server();
		string a = Game.New_Device(), b = Game.New_Device();
		string code = Code(Game.Play(server, a, Get_Code));
		string screen = Game.Play(server, b, Open + "click Input_Code_Page_Button\n" + Input(code) + "click OK_Button\nwait 2\nshow\n");
		Assert.Contains("Message_Text: \"帳號切換成功！\\n遊戲將重新啟動。\"", screen);
		Assert.Single(Regex.Matches(screen, "Levels_Window"));	// the game quit (ExitGame) before the last show
		// Getting the code on b now returns a's code, which is how the test sees that b belongs to
		// a's account after the restart.
		Assert.Equal(code, Code(Game.Play(server, b, Get_Code)));
	}

	[Fact]
	public void Close_and_escape_close_the_window()
	{
		using var server = new Server();
		string[] shows = Game.Play(server, Game.New_Device(), Open + "click Close_Button\nshow\n" +
			"click ExcageAccount_Button\nkey escape\nshow\n").Split("[Levels_Window]");
		Assert.DoesNotContain("[ExChange_Accout_Window]", shows[1]);
		Assert.DoesNotContain("[ExChange_Accout_Window]", shows[2]);
	}

	// ErrorNo 1: no account has the code; 2: the account's own code. Input is enabled only for a whole code.
	[Fact]
	public void A_wrong_code_or_the_accounts_own_code_is_refused()
	{
		using var server = new Server();
		string device = Game.New_Device();
		string code = Code(Game.Play(server, device, Get_Code));
		// Three pieces are checked. shows[1] follows typing the three letters ABC, shows[2]
		// follows submitting a code no account has, and shows[3] follows OK and then submitting
		// the device's own code, printed by the final Input's show.
		string[] shows = Game.Play(server, device, Open + "click Input_Code_Page_Button\ntype Input_Code_InputField = ABC\nshow\n" +
			Input("ZZZZ9999") + "click OK_Button\n" + Input(code)).Split("[Levels_Window]");
		Assert.Contains("(Input_Code_Button) \"送出\" disabled", shows[1]);
		Assert.Contains("Message_Text: \"兌換碼錯誤，\\n找不到這個帳號。\"", shows[2]);
		Assert.Contains("Message_Text: \"這是目前帳號自己的兌換碼。\"", shows[3]);
	}
}
