// Stand-in for the idiom dictionary site (idiom.wlps.kl.edu.tw) that TTools_Manger reads: a forward HTTP proxy on 127.0.0.1 serving its idiom pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Idiom_Site
{
	public class IdiomSite
	{
		static readonly string[] Labels = { "詞目", "拼音", "注音", "相似詞", "相反詞", "出處", "釋義", "例句", "用法" };

		public string ProxyUrl;
		TcpListener FListener;
		Dictionary<int, Dictionary<string, string>> FIdioms = new Dictionary<int, Dictionary<string, string>>();

		public static IdiomSite Start()
		{
			IdiomSite s = new IdiomSite();
			s.Load(Path.Combine(Path.GetDirectoryName(typeof(IdiomSite).Assembly.Location), "Idioms.txt"));
			s.FListener = new TcpListener(IPAddress.Loopback, 0);
			s.FListener.Start();
			s.ProxyUrl = "http://127.0.0.1:" + ((IPEndPoint)s.FListener.LocalEndpoint).Port + "/";
			new Thread(s.Serve) { IsBackground = true }.Start();
			return s;
		}

		public void Stop()
		{
			FListener.Stop();
		}

		// [id] then Label=Value lines.
		void Load(string path)
		{
			Dictionary<string, string> idiom = null;
			foreach (string line in File.ReadAllLines(path)) {
				if (line.StartsWith("[")) {
					idiom = new Dictionary<string, string>();
					FIdioms[int.Parse(line.Trim('[', ']'))] = idiom;
				} else if (idiom != null && line.Contains("=")) {
					idiom[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
				}
			}
		}

		void Serve()
		{
			while (true) {
				TcpClient client;
				try {
					client = FListener.AcceptTcpClient();
				} catch (Exception) {
					return;
				}
				ThreadPool.QueueUserWorkItem(_ => Answer(client));
			}
		}

		// One request a connection: "GET http://idiom.wlps.kl.edu.tw/&id=N HTTP/1.1".
		void Answer(TcpClient client)
		{
			using (client)
			using (NetworkStream ns = client.GetStream()) {
				StreamReader reader = new StreamReader(ns, Encoding.UTF8);
				string line = reader.ReadLine() ?? "";
				while (!string.IsNullOrEmpty(reader.ReadLine())) {
				}
				// Only a GET whose target is an absolute URL on the idiom site with a numeric id
				// is matched. Other methods, other hosts, and ids not loaded from Idioms.txt all
				// get a 404 from here, where a real forward proxy would pass the request on to the
				// named host.
				Match m = Regex.Match(line, @"^GET http://idiom\.wlps\.kl\.edu\.tw/&id=(\d+) ");
				Dictionary<string, string> idiom = null;
				if (m.Success)
					FIdioms.TryGetValue(int.Parse(m.Groups[1].Value), out idiom);
				byte[] body = Encoding.UTF8.GetBytes(idiom == null ? "Not Found" : Page(idiom));
				string head = (idiom == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") +
					"\r\nContent-Type: text/html; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
				ns.Write(Encoding.ASCII.GetBytes(head));
				ns.Write(body);
			}
		}

		// Each label alone on a line after a tab (注音 after two), its value on the next line, "萌典" after the last.
		static string Page(Dictionary<string, string> idiom)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<!DOCTYPE html>\n<html>\n<head>\n<meta charset=\"utf-8\">\n<title>" + idiom["詞目"] + " - 成語典</title>\n</head>\n<body>\n<table>\n");
			foreach (string label in Labels)
				sb.Append("<tr>\n" + (label == "注音" ? "\t\t" : "\t") + "<th>" + label + "</th>\n<td>" + idiom[label] + "</td>\n</tr>\n");
			sb.Append("</table>\n<p>萌典</p>\n</body>\n</html>\n");
			return sb.ToString();
		}
	}
}
