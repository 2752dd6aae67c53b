// Stand-in for the game's server (TTitle_Service / TClient sign-in): JSON commands over HTTP on 127.0.0.1, state in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace Title_Server
{
	public class TitleServer
	{
		public const int Code_Length = 8;
		const int Page_Size = 500;
		const int Start_Hints = 3;
		const int Free_Hints = 3;
		const string Code_Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

		class TRecord { public int Star; public float Play_Time; }

		class TUser
		{
			public int Id;
			public string NickName, Country, OS, Image_Url, Code, Update_DateTime;
			public int Hints;
			public SortedDictionary<int, TRecord> Records = new SortedDictionary<int, TRecord>();
		}

		class TReq
		{
			public string Cmd_Id, Job_Id, Device_Id, Item_Type, Data, Code;
			public int Page, Idx, Level, Star;
			public float Play_Time;
		}

		public string Url;
		bool FAdmin;
		HttpListener FListener;
		string FMemo;
		List<string> FLevels = new List<string>();
		List<TUser> FUsers = new List<TUser>();
		Dictionary<string, TUser> FDevices = new Dictionary<string, TUser>();
		Random FRandom = new Random();

		public static TitleServer Start(string url, bool admin)
		{
			TitleServer s = new TitleServer { Url = url.EndsWith("/") ? url : url + "/", FAdmin = admin };
			s.Load_Seed(Path.Combine(Path.GetDirectoryName(typeof(TitleServer).Assembly.Location), "Seed"));
			s.FListener = new HttpListener();
			s.FListener.Prefixes.Add(s.Url);
			s.FListener.Start();
			new Thread(s.Serve) { IsBackground = true }.Start();
			return s;
		}

		public void Stop()
		{
			FListener.Close();
		}

		// Seed/Memo.txt, Seed/Levels/<n>.ini (n = 1, 2, ...; the text of TGame_Manger.Get_Level_Data), Seed/Players.txt; "#" lines are comments.
		void Load_Seed(string dir)
		{
			FMemo = string.Join("\n", File.ReadAllLines(Path.Combine(dir, "Memo.txt")).Where(x => !x.StartsWith("#"))).TrimEnd();
			for (int n = 1; File.Exists(Path.Combine(dir, "Levels", n + ".ini")); n++)
				FLevels.Add(File.ReadAllText(Path.Combine(dir, "Levels", n + ".ini")));
			foreach (string line in File.ReadAllLines(Path.Combine(dir, "Players.txt"))) {
				if (line.Trim() == "" || line.StartsWith("#"))
					continue;
				string[] f = line.Split('|').Select(x => x.Trim()).ToArray();
				TUser u = New_User();
				u.NickName = f[0];
				u.Country = f[1];
				u.OS = f[2];
				u.Image_Url = f[3] == "-" ? "" : Url + "avatar/" + f[3] + ".png";
				u.Update_DateTime = f[4];
				foreach (string r in f[5].Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
					string[] p = r.Split(':');
					u.Records[int.Parse(p[0])] = new TRecord { Star = int.Parse(p[1]), Play_Time = float.Parse(p[2], CultureInfo.InvariantCulture) };
				}
			}
		}

		void Serve()
		{
			while (true) {
				HttpListenerContext ctx;
				try {
					ctx = FListener.GetContext();
				} catch (Exception) {
					return;
				}
				try {
					Handle(ctx);
				} catch (Exception) {
					ctx.Response.StatusCode = 500;
					ctx.Response.Close();
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest req = ctx.Request;
			HttpListenerResponse res = ctx.Response;
			byte[] body = new byte[0];
			res.StatusCode = 200;
			if (req.HttpMethod == "POST") {
				TReq q = null;
				using (StreamReader sr = new StreamReader(req.InputStream, Encoding.UTF8)) {
					try {
						q = JsonSerializer.Deserialize<TReq>(sr.ReadToEnd(), Json);
					} catch (JsonException) {
					}
				}
				object a = q == null ? null : Answer(q);
				if (a == null) {
					res.StatusCode = 400;
				} else {
					res.ContentType = "application/json; charset=utf-8";
					body = JsonSerializer.SerializeToUtf8Bytes(a, Json);
				}
			} else if (req.HttpMethod == "GET" && req.Url.AbsolutePath.StartsWith("/avatar/")) {
				Match m = Regex.Match(req.Url.AbsolutePath, "^/avatar/([0-9a-fA-F]{6})\\.png$");
				if (m.Success) {
					res.ContentType = "image/png";
					body = Png(Convert.ToInt32(m.Groups[1].Value, 16));
				} else {
					res.StatusCode = 404;
				}
			} else {
				res.StatusCode = 404;
			}
			res.ContentLength64 = body.Length;
			res.OutputStream.Write(body, 0, body.Length);
			res.Close();
		}

		object Answer(TReq q)
		{
			TUser u = User(q.Device_Id ?? "");
			List<TUser> ranks;
			switch (q.Job_Id) {
			case "TReq_Login":
				return new { q.Cmd_Id, Job_Id = "TRet_Login", u.Hints, Admin_Flag = FAdmin ? 1 : 0 };
			case "TReq_Title_Data":
				ranks = Ranks();
				return new {
					q.Cmd_Id, Job_Id = "TRet_Title_Data",
					Total_LeaderBoard_User_Count = ranks.Count,
					Owner_LeaderBoard_User_Data = Rank(ranks, ranks.IndexOf(u)),
					Level_Page_Data_ary = Enumerable.Range(0, (FLevels.Count + Page_Size - 1) / Page_Size)
						.Select(p => new { Page = p, Level_Pass_CC = u.Records.Keys.Count(l => (l - 1) / Page_Size == p) }).ToArray(),
					Total_User_Star = u.Records.Values.Sum(r => r.Star),
					Total_Level_Count = FLevels.Count,
					Title_Memo = FMemo };
			case "TReq_Level_Page_Data":
				int first = q.Page * Page_Size + 1;
				int[] levels = Enumerable.Range(first, Math.Clamp(FLevels.Count - first + 1, 0, Page_Size)).ToArray();
				return new {
					q.Cmd_Id, Job_Id = "TRet_Level_Page_Data", q.Page,
					Unlocked_ary = levels.Select(l => l == 1 || u.Records.ContainsKey(l) || u.Records.ContainsKey(l - 1) ? 1 : 0).ToArray(),
					Star_ary = levels.Select(l => u.Records.ContainsKey(l) ? u.Records[l].Star : 0).ToArray(),
					Play_Time_ary = levels.Select(l => u.Records.ContainsKey(l) ? u.Records[l].Play_Time : 0f).ToArray() };
			case "TReq_Play_Game":
				int level = q.Level;
				if (level == 0) {
					level = 1;
					while (u.Records.ContainsKey(level))
						level++;
				}
				return new { q.Cmd_Id, Job_Id = "TRet_Play_Game", Level = level, Data = Level_Data(level) };
			case "TReq_Update_LeaderBoard":
				if (q.Level >= 1 && q.Level <= FLevels.Count) {
					TRecord r = u.Records.GetValueOrDefault(q.Level);
					if (r == null || q.Star > r.Star || (q.Star == r.Star && q.Play_Time < r.Play_Time)) {
						u.Records[q.Level] = new TRecord { Star = q.Star, Play_Time = q.Play_Time };
						u.Update_DateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
					}
				}
				ranks = Ranks();
				return new { q.Cmd_Id, Job_Id = "TRet_Update_LeaderBoard", Total_LeaderBoard_User_Count = ranks.Count, Owner_LeaderBoard_User_Data = Rank(ranks, ranks.IndexOf(u)) };
			case "TReq_LeaderBoard_Data":
				return new { q.Cmd_Id, Job_Id = "TRet_LeaderBoard_Data", q.Idx, Rank_Data = Rank(Ranks(), q.Idx) };
			case "TReq_Use_Hint":
				u.Hints = Math.Max(0, u.Hints - 1);
				return new { q.Cmd_Id, Job_Id = "TRet_Use_Hint", u.Hints };
			case "TReq_Buy_Item":
				u.Hints += Free_Hints;
				return new { q.Cmd_Id, Job_Id = "TRet_Buy_Item", q.Item_Type, Remove_AD_Flag = 0, Remove_AD_Time = 0L, u.Hints };
			case "TReq_Game_Level":
				return new { q.Cmd_Id, Job_Id = "TRet_Game_Level", q.Level, Data = Level_Data(q.Level) };
			case "TReq_Update_Level":
				if (q.Level < 1)
					break;
				while (FLevels.Count < q.Level)
					FLevels.Add("");
				FLevels[q.Level - 1] = q.Data;
				return new { q.Cmd_Id, Job_Id = "TRet_Update_Level", q.Level, q.Data };
			case "TReq_Get_ExChangeCode":
				while (u.Code == null) {
					string code = new string(Enumerable.Range(0, Code_Length).Select(i => Code_Chars[FRandom.Next(Code_Chars.Length)]).ToArray());
					if (!FUsers.Any(x => x.Code == code))
						u.Code = code;
				}
				return new { q.Cmd_Id, Job_Id = "TRet_Get_ExChangeCode", u.Code };
			case "TReq_Set_ExChangeCode":
				string wanted = (q.Code ?? "").Trim().ToUpperInvariant();
				TUser owner = FUsers.FirstOrDefault(x => x.Code != null && x.Code == wanted);
				int error = owner == null ? 1 : owner == u ? 2 : 0;
				if (error == 0)
					FDevices[q.Device_Id ?? ""] = owner;
				return new { q.Cmd_Id, Job_Id = "TRet_Set_ExChangeCode", ErrorNo = error };
			}
			return null;
		}

		string Level_Data(int level)
		{
			return level >= 1 && level <= FLevels.Count ? FLevels[level - 1] : "";
		}

		TUser New_User()
		{
			TUser u = new TUser { Id = FUsers.Count + 1, Hints = Start_Hints };
			FUsers.Add(u);
			return u;
		}

		TUser User(string device)
		{
			TUser u;
			if (!FDevices.TryGetValue(device, out u)) {
				u = New_User();
				u.NickName = "Player" + u.Id;
				u.Country = "tw";
				u.OS = "Android";
				u.Image_Url = "";
				FDevices[device] = u;
			}
			return u;
		}

		static object User_Data(TUser u)
		{
			return new { u.Id, u.NickName, u.Country, u.OS, u.Image_Url };
		}

		// Users with a finished level: most stars first, then least time.
		List<TUser> Ranks()
		{
			return FUsers.Where(u => u.Records.Count > 0)
				.OrderByDescending(u => u.Records.Values.Sum(r => r.Star))
				.ThenBy(u => u.Records.Values.Sum(r => r.Play_Time))
				.ThenBy(u => u.Id).ToList();
		}

		static object Rank(List<TUser> ranks, int idx)
		{
			if (idx < 0 || idx >= ranks.Count)
				return null;
			TUser u = ranks[idx];
			return new {
				Idx = idx, User_Data = User_Data(u), Level = u.Records.Keys.Max(),
				Star = u.Records.Values.Sum(r => r.Star), Play_Time = u.Records.Values.Sum(r => r.Play_Time),
				u.Update_DateTime };
		}

		// A 16x16 PNG of one colour.
		static byte[] Png(int rgb)
		{
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true)) {
				for (int y = 0; y < 16; y++) {
					z.WriteByte(0);
					for (int x = 0; x < 16; x++)
						z.Write(new[] { (byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb });
				}
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", new byte[] { 0, 0, 0, 16, 0, 0, 0, 16, 8, 2, 0, 0, 0 });
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] td = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in td) {
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			Big_Endian(s, (uint)data.Length);
			s.Write(td);
			Big_Endian(s, ~crc);
		}

		static void Big_Endian(Stream s, uint v)
		{
			s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
		}
	}
}
