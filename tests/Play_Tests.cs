/*
 * Plays the game from scripted input and checks the screens it prints. The first group starts a
 * fresh device against its own Server through Game.Play. A script is a newline-separated list of
 * wait, click, key and show commands, and each show adds a screen dump for Game.In_Order and
 * Game.Last to search. The second group loads small boards in-process with Scene.Level and calls
 * the game manager's rules directly. The script constants chain: Win_Level_2 only applies after
 * Play, Win_Level_1 and Next.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Play_Tests
{
	// The Play button (the server's next level), then Level, Ready and Go are over.
	const string Play = "wait 3\nclick Play_Game_Button\nwait 4\n";

	// The swaps that join level 1 (3x5) and level 2 (5x7); a cell's button is y*width+x.
	const string Win_Level_1 = "click Md_Button (4)\nclick Md_Button (3)\nwait 1\nclick Md_Button (5)\nclick Md_Button (4)\nwait 1\n"
		+ "click Md_Button (6)\nclick Md_Button (7)\nwait 1\nclick Md_Button (9)\nclick Md_Button (11)\nwait 1\n";
	/// <summary>
	/// Each pair of clicks swaps two cells, and the wait lets the swap finish. On the 5-wide board,
	/// button 28 is x=3, y=5 (5*5+3).
	/// </summary>
	const string Win_Level_2 = "click Md_Button (13)\nclick Md_Button (6)\nwait 1\nclick Md_Button (5)\nclick Md_Button (13)\nwait 1\n"
		+ "click Md_Button (19)\nclick Md_Button (8)\nwait 1\nclick Md_Button (28)\nclick Md_Button (17)\nwait 1\n"
		+ "click Md_Button (15)\nclick Md_Button (11)\nwait 1\nclick Md_Button (9)\nclick Md_Button (21)\nwait 1\n"
		+ "click Md_Button (27)\nclick Md_Button (22)\nwait 1\nclick Md_Button (23)\nclick Md_Button (26)\nwait 1\n";

	/// <summary>
	/// This is one line per board row, as show prints it. Later rows begin with two spaces because
	/// Board() keeps only lines starting with "  Board ". A ":n" suffix is the state the loaded
	/// board gives a cell before any swap.
	/// </summary>
	const string Level_1 = "Board 0: 1 . .\n  Board 1: . 3 5\n  Board 2: 1 . .\n  Board 3: 5 3 .\n  Board 4: . . 1:2\n";
	/// <summary>
	/// After Win_Level_1 every pipe carries ":1". That is the board shown before "Mission
	/// Complete", and the one the hint displays.
	/// </summary>
	const string Level_1_Joined = "Board 0: 1:1 . .\n  Board 1: 3:1 5:1 .\n  Board 2: . 1:1 .\n  Board 3: . 3:1 5:1\n  Board 4: . . 1:1\n";

	/// <summary>
	/// Frames(10) makes ten dumps 0.03 s apart, which records the win screen as it animates in.
	/// </summary>
	static string Frames(int n) => string.Concat(Enumerable.Repeat("wait 0.03\nshow\n", n));

	// ============================================================================
	//	The jobs, as a player plays them.
	// ============================================================================

	[Fact]
	public void Play_shows_the_level_Ready_Go_and_runs_the_timer()
	{
		using var server = new Server();
		// After the click, the five dumps fall at 0.5, 1.5, 2.5, 4.5 and 6.5 s. The timer text is
		// expected at 00:02 and then 00:04 in the last two.
		string screen = Game.Play(server, Game.New_Device(), "wait 3\nclick Play_Game_Button\nwait 0.5\nshow\nwait 1\nshow\nwait 1\nshow\nwait 2\nshow\nwait 2\nshow\n");
		Game.In_Order(screen, "Timer_Label_Text: \"Level 1 Time:\"", Level_1, "Info_Text: \"第 1 關\"", "Info_Text: \"Ready\"", "Info_Text: \"Go\"",
			"Play_Time_Text: \"00:02<size=20>", "Play_Time_Text: \"00:04<size=20>");
		// By the last dump of the play window, the Level/Ready/Go info window must be closed.
		Assert.DoesNotContain("[Info_Window]", Game.Last(screen, "Play_Game_Window"));
	}

	[Fact]
	public void A_tap_on_the_top_row_is_refused_a_pipe_tapped_twice_stays_and_a_swap_lights_what_it_joins()
	{
		using var server = new Server();
		string screen = Game.Play(server, Game.New_Device(), Play + "click Md_Button (0)\nclick Md_Button (3)\nwait 1\nshow\n"
			+ "click Md_Button (4)\nclick Md_Button (4)\nwait 1\nshow\nclick Md_Button (9)\nclick Md_Button (11)\nwait 1\nshow\n");
		// The refused tap on button 0 and the double tap on 4 both leave Level_1 unchanged.
		// Swapping 9 and 11 (row 3, x=0 and x=2) turns "5 3 ." into ". 3 5", and that lights row
		// 4's 1.
		Game.In_Order(screen, Level_1, Level_1, "Board 0: 1 . .\n  Board 1: . 3 5\n  Board 2: 1 . .\n  Board 3: . 3:2 5:1\n  Board 4: . . 1:1\n");
	}

	[Fact]
	public void Win_shows_the_star_score_the_server_keeps_it_and_Back_Retry_Next_go_on()
	{
		using var server = new Server();
		string screen = Game.Play(server, Game.New_Device(), Play + Win_Level_1 + "wait 3.35\n" + Frames(10) + "key escape\nwait 3\nshow\n"
			+ "click Back_Button\nwait 3\nshow\nclick Page_Data_Group0\nwait 2\nshow\nclick Level_Data_Group0\nwait 4\n"
			+ Win_Level_1 + "wait 8\nclick Retry_Button\nwait 1\nshow\nwait 3\n" + Win_Level_1 + "wait 8\nclick Next_Button\nwait 1\nshow\n");
		// "25%" follows from one of the four levels won (1/4). Level 1's group shows three stars,
		// and level 2's shows Play_Image.
		Game.In_Order(screen, Level_1_Joined, "Info_Text: \"Mission Complete\"", "Rank_Image_Text: \"排名更新中…\"",
			"Rank_Image_Text: \"共 6 位玩家，\\n您排名第 4 名！\"", "Old_Stars_Text: \"x3\"",
			"(Back_Button) \"返回\"\n  (Retry_Button) \"重玩\"\n  (Next_Button) \"下一關\"", "Rank_Image_Text: \"排名 4 / 6\"", "Level_Bar_Text: \"25%\"",
			"(Level_Data_Group0) \"1\" [StarA_0, Star0, StarA_1, Star1, StarA_2, Star2]\n  (Level_Data_Group1) \"2\" [Play_Image]",
			"Timer_Label_Text: \"Level 1 Time:\"", Level_1, "Timer_Label_Text: \"Level 2 Time:\"", "Board 6: . 1:2 . . .");
	}

	[Fact]
	public void A_tap_on_a_bomb_is_Game_Over_then_Retry_or_Back()
	{
		using var server = new Server();
		// Level 3 needs levels 1 and 2 won. Button 8 on its 3-wide board is x=2, y=2 (2*3+2), the
		// B cell.
		string screen = Game.Play(server, Game.New_Device(), Play + Win_Level_1 + "wait 8\nclick Next_Button\nwait 4\n" + Win_Level_2
			+ "wait 8\nclick Next_Button\nwait 4\nshow\nclick Md_Button (8)\nwait 1\nshow\nwait 2\nkey escape\nwait 1\nshow\nclick Retry_Button\nwait 4\nshow\n"
			+ "click Md_Button (8)\nwait 4\nclick Back_Button\nwait 3\nshow\n");
		Game.In_Order(screen, "Level 3 Time:", "Board 2: 1 1 B\n", "Info_Text: \"Game Over\"", "[GameOver_Window]\n  (Back_Button) \"返回\"\n  (Retry_Button) \"重玩\"",
			"Level 3 Time:", "Board 2: 1 1 B\n", "[Levels_Window]");
		// Back must close the play window, so no play window may follow the last Levels dump.
		Assert.DoesNotContain("[Play_Game_Window]", screen.Substring(screen.LastIndexOf("[Levels_Window]")));
		// Escape during Game Over must not open the pause window.
		Assert.DoesNotContain("[Pause_Game_Window]", screen);
	}

	[Fact]
	public void Hints_show_the_answer_for_10_seconds_and_count_down_and_none_left_grants_nothing()
	{
		using var server = new Server();
		// Each 18 s wait outlasts a hint. The fourth click comes with the counter at 0.
		string screen = Game.Play(server, Game.New_Device(), Play + "click Hints_Button\nshow\nwait 3.5\nshow\nwait 14\nshow\n"
			+ "click Hints_Button\nwait 18\nclick Hints_Button\nwait 18\nclick Hints_Button\nwait 2\nshow\n");
		// The joined answer is shown during the hint, then the loaded board returns.
		Game.In_Order(screen, "(Hints_Button) \"2\"", "Info_Text: \"提示！\"", "Hints_Time_Text: \"記住答案！\"", Level_1_Joined, Level_1);
		string last = Game.Last(screen, "Play_Game_Window");
		Assert.Contains("(Hints_Button) \"0\"", last);
		Assert.Contains(Level_1, last);
		// A click with no hints left opens no info window.
		Assert.DoesNotContain("[Info_Window]", last);
	}

	[Fact]
	public void Pause_stops_the_timer_Resume_goes_on_Retry_restarts_and_Back_leaves()
	{
		using var server = new Server();
		string screen = Game.Play(server, Game.New_Device(), Play + "click Md_Button (9)\nclick Md_Button (11)\nclick Pause_Button\nshow\nwait 2\nshow\n"
			+ "click Resume_Button\nwait 1\nshow\nkey escape\nclick Retry_Button\nwait 1\nshow\nwait 4\nkey escape\nshow\nclick Back_Button\nwait 3\nshow\n");
		// This collects every timer text in dump order.
		string[] times = Regex.Matches(screen, "Play_Time_Text: \"(.*?)\"").Select(m => m.Groups[1].Value).ToArray();
		// The first two dumps are 2 s apart while paused, so the timer text must not change.
		Assert.Equal(times[0], times[1]);
		Assert.NotEqual(times[1], times[2]);
		// One second after Retry, the intro is still running, so the timer has been reset and has
		// not started.
		Assert.Equal("00:00<size=20>.00</size>", times[3]);
		Game.In_Order(screen, "[Pause_Game_Window]\n  (Resume_Button)\n  (Retry_Button) \"重玩\"\n  (Back_Button) \"返回\"", "Info_Text: \"第 1 關\"",
			Level_1, "[Pause_Game_Window]", "[Levels_Window]");
		Assert.DoesNotContain("[Play_Game_Window]", screen.Substring(screen.LastIndexOf("[Levels_Window]")));
	}

	// ============================================================================
	//	The rules they rest on, on small boards in-process.
	// ============================================================================

	static string Seed(int level) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Seed", "Levels", level + ".ini"));

	// The Title scene with the play window open on the level, before any frame.
	static TGame_Manger Load(string level)
	{
		Scene.Title();
		TPlay_Game_Window.Instance.Show();
		// Level_Data must be set before Load_Level_Data, which builds the board from it.
		TPlay_Game_Window.Instance.Level_Data = level;
		TGame_Manger.Instance.Load_Level_Data();
		return TGame_Manger.Instance;
	}

	// The board as `show` prints it.
	static string Board()
	{
		var output = new StringWriter();
		Player.Program.Show(output);
		return string.Join("\n", output.ToString().Split('\n').Where(l => l.StartsWith("  Board ")));
	}

	// Level 1 in play on a fresh device: signed in, the Play button, Level, Ready and Go over.
	static void Play_Level_1(Server server)
	{
		Scene.Title(server);
		TTitle_Manger.Instance.OnClick_Play_Button();
		// Four seconds covers the intro, the same as the wait 4 in Play.
		Engine.Run(4);
	}

	[Fact]
	public void Process_Color_Map_lights_pipes_joined_to_the_bottom_marks_open_ends_and_fires_joined_outlets()
	{
		// Column 0 is all 1s down to the bottom row, so every cell is ":1". In column 2 the top 1
		// has an empty cell below it and stays plain, the row-2 1 gets ":2", and the two below it
		// get ":1".
		Load(Scene.Level("1,0,1", "1,0,0", "1,2,1", "1,0,1", "1,0,1"));
		Assert.Equal("  Board 0: 1:1 . 1\n  Board 1: 1:1 . .\n  Board 2: 1:1 2 1:2\n  Board 3: 1:1 . 1:1\n  Board 4: 1:1 . 1:1", Board());
		Transform fx = TFX_Camera.Instance.transform;
		// Exactly one FX_Fire child of the FX camera may be active.
		Assert.Equal(1, Enumerable.Range(0, fx.childCount).Select(fx.GetChild).Count(t => t.name.StartsWith("FX_Fire") && t.gameObject.activeSelf));
	}

	[Theory]
	[InlineData(true, "1,0,0", "3,5,0", "0,1,0", "0,3,5", "0,0,1")]
	[InlineData(true, "1,0,0", "1,0,0", "1,12,0", "1,0,0", "1,0,0")]
	[InlineData(false, "1,0,0", "0,3,5", "1,0,0", "5,3,0", "0,0,1")]
	[InlineData(false, "1,0,0", "1,2,0", "1,0,0", "1,0,0", "1,0,0")]
	public void Check_Mission_Complete_wants_every_pipe_joined_and_skips_bombs(bool complete, params string[] rows)
	{
		// The second case passes with its 12 cell unjoined. The fourth fails on an unjoined 2.
		Assert.Equal(complete, Load(Scene.Level(rows)).Check_Mission_Complete());
	}

	[Theory]
	[InlineData(true, "0,1,0", "0,1,0", "0,12,0", "0,1,0", "0,1,0")]
	[InlineData(false, "1,0,0", "1,0,0", "1,12,0", "1,0,0", "1,0,0")]
	[InlineData(false, "1,0,0", "1,2,12", "1,0,0", "1,0,0", "1,0,0")]
	public void Check_Mission_Bomber_blows_a_bomb_that_a_joined_pipe_points_at(bool blows, params string[] rows)
	{
		TGame_Manger game = Load(Scene.Level(rows));
		Assert.Equal(blows, game.Check_Mission_Bomber());
		// A second call returns false, so a bomb is reported only once.
		Assert.False(game.Check_Mission_Bomber());
	}

	// Shown again while it fades out (a bomb tapped just after "Go"), the info window comes back whole.
	[Fact]
	public void Info_window_shown_again_while_it_hides_comes_back_whole()
	{
		Scene.Title();
		Engine.Step();
		TInfo_Window.Instance.Show("Go");
		Engine.Run(1);
		TInfo_Window.Instance.Hide();
		// Show is called again 0.1 s into the hide.
		Engine.Run(0.1f);
		TInfo_Window.Instance.Show("Game Over");
		Engine.Run(1);
		Assert.True(TInfo_Window.Is_Active);
		// Full scale and an opaque image mean the hide did not finish over the new show.
		Assert.Equal(Vector3.one, TInfo_Window.Instance.transform.localScale);
		Assert.Equal(1f, THelper.GetChild_Component<Image>(TInfo_Window.Instance.gameObject, "Info_Text_Image").color.a);
	}

	[Fact]
	public void Load_Level_Data_then_Get_Level_Data_gives_the_same_text()
	{
		// Loading seed level 4 and writing it back must give the file's text unchanged.
		Assert.Equal(Seed(4), Load(Seed(4)).Get_Level_Data());
	}

	[Theory]
	[InlineData(65.25f, true, "01:05<size=20>.25</size>")]
	[InlineData(65.75f, true, "01 05<size=20>.75</size>")]
	public void Print_Timer_writes_minutes_seconds_and_hundredths_blinking_the_colon_while_running(float time, bool run, string text)
	{
		Scene.Title();
		// The 20 is the size used in the hundredths' size tag.
		Assert.Equal(text, TPlay_Game_Window.Instance.Print_Timer(time, 20, run));
	}

	[Fact]
	public void Time_bar_falls_from_full_over_180_seconds_and_a_star_drops_at_each_third()
	{
		using var server = new Server();
		Play_Level_1(server);
		TPlay_Game_Window play = TPlay_Game_Window.Instance;
		Image bar = THelper.GetChild_Component<Image>(play.gameObject, "Timer_Bar_Image", true);
		foreach (int t in new[] { 1, 59, 61, 119, 121, 179, 181 })
		{
			while (play.Play_Time < t) Engine.Step();
			// For example, at t=61 the fill is about 1-61/180 ≈ 0.66, checked to two decimals.
			Assert.Equal(Math.Max(0f, 1f - play.Play_Time / 180f), bar.fillAmount, 2);
			Assert.Equal(t < 60 ? 3 : t < 120 ? 2 : t < 180 ? 1 : 0, Enumerable.Range(0, 3).Count(play.Is_Display_Star));
		}
	}
}
