// The start: does the engine's part for the headless game (data root, server stand-ins, scenes, frames) and plays
// the typed commands, one a line, as a player's taps and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using Idiom_Site;
using Title_Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
	public static class Program
	{
		public const string Default_Server_Url = "http://127.0.0.1:5180/";

		public static int Main(string[] args)
		{
			return Run(args, Console.In, Console.Out);
		}

		// Args: --data DIR, --admin, --server URL, Tools. Commands: see README.md.
		public static int Run(string[] args, TextReader input, TextWriter output)
		{
			string data = "data", server = null;
			bool admin = false, tools = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--data": data = args[++i]; break;
					case "--admin": admin = true; break;
					case "--server": server = args[++i]; break;
					case "Tools": tools = true; break;
				}
			}

			Engine.Reset(Path.GetFullPath(data));
			Engine.Log = output.WriteLine;
			Scenes.Register();

			TitleServer title = null;
			IdiomSite site = null;
			IWebProxy proxy = HttpClient.DefaultProxy;
			if (tools)
			{
				site = IdiomSite.Start();
				HttpClient.DefaultProxy = new WebProxy(site.ProxyUrl);
				Engine.LoadScene("Tools");
			}
			else
			{
				if (server != null)
				{
					PlayerPrefs.SetString("Server_Url", server);
					PlayerPrefs.Save();
				}
				else title = TitleServer.Start(PlayerPrefs.GetString("Server_Url", Default_Server_Url), admin);
				Engine.LoadScene("Title");
			}

			try
			{
				string line;
				while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
				{
					if (!Command(line.Trim(), output)) break;
				}
			}
			finally
			{
				PlayerPrefs.Save();
				title?.Stop();
				site?.Stop();
				HttpClient.DefaultProxy = proxy;
			}
			return 0;
		}

		// One command; false ends the loop.
		static bool Command(string line, TextWriter output)
		{
			if (line.Length == 0) return true;
			int space = line.IndexOf(' ');
			string verb = space < 0 ? line : line.Substring(0, space);
			string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
			switch (verb)
			{
				case "quit":
					return false;
				case "wait":
					Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "show":
					Show(output);
					break;
				case "key" when rest == "escape":
					Engine.PressKey(KeyCode.Escape);
					Engine.Step();
					break;
				case "click":
					Click(rest, output);
					break;
				case "type" when rest.Contains(" ="):
					int eq = rest.IndexOf(" =");
					Type(rest.Substring(0, eq).Trim(), rest.Substring(eq + 2).TrimStart(), output);
					break;
				default:
					output.WriteLine("unknown command: " + line);
					break;
			}
			return true;
		}

		static void Click(string name, TextWriter output)
		{
			Button button = Find<Button>(name);
			if (button == null) output.WriteLine("no button: " + name);
			else if (!button.interactable) output.WriteLine("disabled: " + name);
			else
			{
				button.onClick.Invoke();
				Engine.Step();
			}
		}

		static void Type(string name, string text, TextWriter output)
		{
			InputField field = Find<InputField>(name);
			if (field == null) output.WriteLine("no input field: " + name);
			else
			{
				field.text = text;
				Engine.Step();
			}
		}

		// The N-th (NAME#N, 1-based) active object of that name with a T, in depth-first scene order.
		static T Find<T>(string name) where T : Component
		{
			int n = 1, hash = name.LastIndexOf('#');
			if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
			else n = 1;
			foreach (GameObject go in Active())
			{
				T t = go.GetComponent<T>();
				if (go.name == name && t != null && --n == 0) return t;
			}
			return null;
		}

		// Every active object of the scene, depth-first.
		static IEnumerable<GameObject> Active()
		{
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
			{
				foreach (GameObject go in Active(root)) yield return go;
			}
		}

		static IEnumerable<GameObject> Active(GameObject go)
		{
			if (!go.activeSelf) yield break;
			yield return go;
			for (int i = 0; i < go.transform.childCount; i++)
			{
				foreach (GameObject child in Active(go.transform.GetChild(i).gameObject)) yield return child;
			}
		}

		// Each active window under the Canvas with its texts, input fields and buttons, in tree order.
		// A button's label (its text "<button>_Text", or its only text) and its marks go on the button's line.
		public static void Show(TextWriter output)
		{
			GameObject canvas = null;
			foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
			{
				if (root.name == "Canvas") canvas = root;
			}
			if (canvas == null || !canvas.activeSelf) return;

			for (int i = 0; i < canvas.transform.childCount; i++)
			{
				GameObject window = canvas.transform.GetChild(i).gameObject;
				if (!window.activeSelf) continue;
				output.WriteLine("[" + window.name + "]");
				HashSet<Text> labels = new HashSet<Text>();
				foreach (GameObject go in Active(window))
				{
					Button button = go.GetComponent<Button>();
					InputField field = go.GetComponent<InputField>();
					Text text = go.GetComponent<Text>();
					if (button != null)
					{
						Text label = Label(button);
						string line = "  (" + go.name + ")";
						if (label != null)
						{
							labels.Add(label);
							if (!string.IsNullOrEmpty(label.text)) line += " " + Quote(label.text);
						}
						line += Marks(go);
						output.WriteLine(button.interactable ? line : line + " disabled");
					}
					if (field != null) output.WriteLine("  " + go.name + " = " + Quote(field.text));
					if (text != null && !labels.Contains(text) && !string.IsNullOrEmpty(text.text))
						output.WriteLine("  " + go.name + ": " + Quote(text.text));
					if (go.GetComponent<TGame_Manger>() != null) Board(go, output);
				}
			}
		}

		// The board under Game_Manger, a line a row: each cell's pipe (the one at its button's position) as its shape
		// number (Spr_No; B a bomb, . none), then ":type" when lit (Spr_Type 1 joined, 2 open end), then L when locked.
		static void Board(GameObject manager, TextWriter output)
		{
			List<TPipes_Image> pipes = new List<TPipes_Image>();
			foreach (GameObject go in Active(manager))
			{
				if (go.GetComponent<TPipes_Image>() != null) pipes.Add(go.GetComponent<TPipes_Image>());
			}
			string row = null;
			foreach (GameObject go in Active(manager))
			{
				TMd_Button cell = go.GetComponent<TMd_Button>();
				if (cell == null) continue;
				if (cell.X == 0)
				{
					if (row != null) output.WriteLine(row);
					row = "  Board " + cell.Y + ":";
				}
				Vector2 at = go.GetComponent<RectTransform>().anchoredPosition;
				TPipes_Image pipe = pipes.Find(p => p.GetComponent<RectTransform>().anchoredPosition == at);
				row += " " + (pipe == null ? "." : (pipe.Spr_No == 12 ? "B" : pipe.Spr_No.ToString())
					+ (pipe.Spr_Type > 0 ? ":" + pipe.Spr_Type : "") + (pipe.Locked_Flag == 1 ? "L" : ""));
			}
			if (row != null) output.WriteLine(row);
		}

		// The active images inside a button (its marks: play, stars, lock, ...), as " [A, B]".
		static string Marks(GameObject button)
		{
			List<string> marks = new List<string>();
			foreach (GameObject go in Active(button))
			{
				if (go != button && go.GetComponent<Image>() != null) marks.Add(go.name);
			}
			return marks.Count == 0 ? "" : " [" + string.Join(", ", marks) + "]";
		}

		static Text Label(Button button)
		{
			Text[] texts = button.GetComponentsInChildren<Text>();
			foreach (Text text in texts)
			{
				if (text.gameObject.name == button.gameObject.name + "_Text") return text;
			}
			return texts.Length == 1 ? texts[0] : null;
		}

		static string Quote(string text)
		{
			return "\"" + (text ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
		}
	}
}
