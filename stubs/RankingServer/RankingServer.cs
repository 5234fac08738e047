// Stand-in of the game's ranking server, as src/SendScore.cs calls it (GET, query string):
//   getuserid.php                          -> {"response":"OK","uid":"..."}
//   sendranking.php?gid=&uid=&sc=&name=    -> {"response":"OK"}  keeps the user's best score and last name
//   getranking.php?gid=&uid=&md=           -> {"response":"OK","myrank":"..","ranking":[{"rank":"..","name":"..","score":".."},..]}
// Every value is a JSON string. A missing or bad parameter gives HTTP 400 {"response":"NG"}.
// State lives in memory. Usage: RankingServer PORT
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;

class RankingServer
{
	class Entry { public string uid; public string name; public long score; }

	// game id -> entries in the order each user first sent
	static Dictionary<string, List<Entry>> s_Games = new Dictionary<string, List<Entry>>();

	static void Main(string[] args)
	{
		string prefix = "http://127.0.0.1:" + int.Parse(args[0]) + "/wePr2gut/";
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => { c.Cancel = true; listener.Stop(); }))
		using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; listener.Stop(); }))
		{
			Console.WriteLine("RankingServer listening on " + prefix);
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { break; }	// stopped by a signal
				Handle(ctx);
			}
		}
		Console.WriteLine("RankingServer stopped");
	}

	static void Handle(HttpListenerContext p_Ctx)
	{
		string raw = p_Ctx.Request.RawUrl;
		int q = raw.IndexOf('?');
		string path = q < 0 ? raw : raw.Substring(0, q);
		var query = HttpUtility.ParseQueryString(q < 0 ? "" : raw.Substring(q + 1));
		int status = 200;
		string body;
		try
		{
			switch (path)
			{
			case "/wePr2gut/getuserid.php":
				body = "{\"response\":\"OK\",\"uid\":\"" + Guid.NewGuid().ToString("N") + "\"}";
				break;
			case "/wePr2gut/sendranking.php":
				body = Send(Need(query, "gid"), Need(query, "uid"), long.Parse(Need(query, "sc")), query["name"] ?? "");
				break;
			case "/wePr2gut/getranking.php":
				body = Get(Need(query, "gid"), Need(query, "uid"), int.Parse(Need(query, "md")));
				break;
			default:
				status = 404;
				body = "{\"response\":\"NG\"}";
				break;
			}
		}
		catch (Exception)	// a parameter missing or not a number
		{
			status = 400;
			body = "{\"response\":\"NG\"}";
		}
		Console.WriteLine(status + " " + raw);
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		p_Ctx.Response.StatusCode = status;
		p_Ctx.Response.ContentType = "application/json; charset=utf-8";
		p_Ctx.Response.ContentLength64 = bytes.Length;
		p_Ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		p_Ctx.Response.Close();
	}

	static string Need(System.Collections.Specialized.NameValueCollection p_Query, string p_Key)
	{
		string value = p_Query[p_Key];
		if (string.IsNullOrEmpty(value)) throw new FormatException(p_Key);
		return value;
	}

	static string Send(string p_Gid, string p_Uid, long p_Score, string p_Name)
	{
		if (!s_Games.TryGetValue(p_Gid, out List<Entry> list))
			s_Games[p_Gid] = list = new List<Entry>();
		Entry e = list.Find(x => x.uid == p_Uid);
		if (e == null)
			list.Add(e = new Entry { uid = p_Uid, score = p_Score });
		e.score = Math.Max(e.score, p_Score);
		e.name = p_Name;
		return "{\"response\":\"OK\"}";
	}

	static string Get(string p_Gid, string p_Uid, int p_Max)
	{
		List<Entry> list;
		s_Games.TryGetValue(p_Gid, out list);
		// Best first; equal scores share a rank (1, 2, 2, 4), earlier senders listed first.
		var sorted = (list ?? new List<Entry>()).OrderByDescending(x => x.score).ToList();
		var rows = new List<string>();
		string myrank = "-";
		for (int i = 0; i < sorted.Count; i++)
		{
			int rank = sorted.FindIndex(x => x.score == sorted[i].score) + 1;
			if (sorted[i].uid == p_Uid) myrank = rank.ToString();
			if (i < p_Max)
				rows.Add("{\"rank\":\"" + rank + "\",\"name\":\"" + Escape(sorted[i].name) + "\",\"score\":\"" + sorted[i].score + "\"}");
		}
		return "{\"response\":\"OK\",\"myrank\":\"" + myrank + "\",\"ranking\":[" + string.Join(",", rows) + "]}";
	}

	// Every character as \uXXXX: valid JSON for any parser, and the form ScreenData.unicodeB2S
	// turns back into the name when the parser hands the string over unescaped.
	static string Escape(string p_Text)
	{
		return string.Concat(p_Text.Select(c => "\\u" + ((int)c).ToString("x4")));
	}
}
