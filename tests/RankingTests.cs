/*
 * Starts one external ranking server process per test class on a free loopback port and hands its
 * URL to each test through the RANKING_SERVER_URL variable. Most tests play a semicolon-separated
 * script through Host.Play or a game script through GameTests.Play, then match the printed log of
 * labels, taps and music. Send adds other players' rows by fetching a uid first and then posting
 * the score under it. All tests in the class share one server, so rows sent by one test stay
 * visible to the others.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The ranking server stand-in on a free loopback port, for the time of one test class.</summary>
public sealed class RankingServer : IDisposable
{
	readonly Process m_Process;
	public readonly string Url;

	public RankingServer()
	{
		// Binding to port 0 makes the system choose a free port, which is read back and released
		// so the server process can bind it.
		var a_Listener = new TcpListener(IPAddress.Loopback, 0);
		a_Listener.Start();
		int a_nPort = ((IPEndPoint)a_Listener.LocalEndpoint).Port;
		a_Listener.Stop();
		var a_Info = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "RankingServer.dll")}\" {a_nPort}") { RedirectStandardOutput = true };
		m_Process = Process.Start(a_Info);
		// Blocks until the server prints a line containing "listening", so no request is sent
		// before it accepts connections.
		while (!m_Process.StandardOutput.ReadLine().Contains("listening")) { }
		// Reads the rest of the redirected output in the background so the server never stalls on
		// a full pipe.
		System.Threading.Tasks.Task.Run(() => m_Process.StandardOutput.ReadToEnd());
		Url = $"http://127.0.0.1:{a_nPort}/wePr2gut/";
	}

	/// <summary>Another player's score, sent as the game sends it.</summary>
	public void Send(string p_Name, int p_nScore)
	{
		using (var a_Http = new HttpClient())
		{
			string a_Reply = a_Http.GetStringAsync(Url + "getuserid.php").Result;
			// The uid is the 32 characters right after the seven-character marker "uid":" in the
			// reply.
			string a_Uid = a_Reply.Substring(a_Reply.IndexOf("\"uid\":\"") + 7, 32);
			a_Http.GetStringAsync($"{Url}sendranking.php?gid=untei_ra&uid={a_Uid}&sc={p_nScore}&name={p_Name}").Wait();
		}
	}

	/// <summary>
	/// Waiting for the exit after the kill means the process and its port are gone before the
	/// fixture is dropped.
	/// </summary>
	public void Dispose() { m_Process.Kill(); m_Process.WaitForExit(); }
}

/// <summary>T7 (and G7): the ranking fetched, listed and sent through SendScore and Ranking as the game joins them.</summary>
public class RankingTests : IClassFixture<RankingServer>
{
	/// <summary>
	/// The shared server is the reason later rank checks accept any single digit rather than one
	/// exact place.
	/// </summary>
	readonly RankingServer m_Server;

	public RankingTests(RankingServer p_Server) { m_Server = p_Server; }

	[Fact]
	public void TitleRankingListsTheServersRowsSendsTheNameAndCoolsDown()
	{
		m_Server.Send("Zed", 5000);
		// The second send comes straight after the first and is refused during the cooldown, as is
		// the upload; after wait 30 the last send is accepted.
		string a_Out = Host.Play("wait 4; tap btn_ranking; wait 3; show screen_EJ/RankingData(Clone); tap btn_nameedit; type Dave; wait 1; tap btn_send; wait 3; show wnd_ranking(Clone)/MyData_EJ; tap btn_send; tap btn_upload; wait 30; tap btn_send",
			null, ("RANKING_SERVER_URL", m_Server.Url));
		Assert.Contains("name  UILabel.text=\"Zed\"\n  score  UILabel.text=\"5000\"", a_Out.Replace("\r", ""));
		Assert.Contains("MyData_EJ\n  rank  UILabel.text=\"2\"\n  name  UILabel.text=\"Dave\"", a_Out.Replace("\r", ""));
		Assert.Contains("tap btn_send: no enabled collider", a_Out);
		Assert.Contains("tap btn_upload: no enabled collider", a_Out);
		// Ending on the echoed command means the final send printed no refusal, so the cooldown
		// had ended by then.
		Assert.EndsWith("> tap btn_send\n", a_Out.Replace("\r", ""));
	}

	[Fact]
	public void ATypedNameIsCutToSixLettersInTheProfileAndTheRankingSend()
	{
		// The same nine-letter name goes through both the profile edit and the ranking name edit.
		string a_Out = Host.Play("wait 4; tap btn_edit; wait 1.5; tap btn_name; type Alexander; wait 1; show username_label; tap infobar_profile/root/btn_back; wait 1.5; "
			+ "tap btn_ranking; wait 3; tap btn_nameedit; type Alexander; wait 1; tap btn_send; wait 3; show wnd_ranking(Clone)/MyData_EJ", null, ("RANKING_SERVER_URL", m_Server.Url));
		Assert.Contains("username_label  UILabel.text=\"Alexan\"", a_Out);
		Assert.Matches("MyData_EJ\n  rank  UILabel.text=\"[1-9]\"\n  name  UILabel.text=\"Alexan\"", a_Out.Replace("\r", ""));
	}

	[Fact]
	public void TheResultsRankingFetchesTheRowsSendsTheScoreAndGoesBack()
	{
		// an Endless Journey run leaves the ranking score at its first 100, level with the title test's
		string a_Out = GameTests.Play(GameTests.Script("endless") + "tap btn_ranking\nwait 3\nshow wnd_ranking(Clone)/MyData_EJ\ntap btn_send\nwait 3\n"
			+ "show wnd_ranking(Clone)/MyData_EJ\nshow wnd_ranking(Clone)/screen_EJ\ntap infobar_ranking/root/btn_back\nwait 1.5\nshow wnd_result(Clone)/evaluate", ("RANKING_SERVER_URL", m_Server.Url));
		// Before anything is sent, the player's own row shows "-" as its rank.
		Assert.Contains("AudioSource.Play: bgm_ranking (loop)\n> show wnd_ranking(Clone)/MyData_EJ\nMyData_EJ\n  rank  UILabel.text=\"-\"\n  name  UILabel.text=\"J.D.\"\n  score  UILabel.text=\"100\"", a_Out);
		Assert.Matches("> tap btn_send\n> wait 3\n> show wnd_ranking\\(Clone\\)/MyData_EJ\nMyData_EJ\n  rank  UILabel.text=\"[1-9]\"", a_Out);
		Assert.Matches("RankingData\\(Clone\\)\n    rank  UILabel.text=\"[1-9]\"\n    name  UILabel.text=\"J.D.\"\n    score  UILabel.text=\"100\"", a_Out);
		Assert.Contains("AudioSource.Play: bgm_result (loop)\n> show wnd_result(Clone)/evaluate\nevaluate  UILabel.text=\"Beginner Hanger\"", a_Out);
	}

	[Fact]
	public void RankingModesResultRankingBringsItsMusicBackAndTheTitleSendsAfterTheCooldown()
	{
		// the result's send starts the cooldown; the title's window opens during it, so its send button is not set up
		string a_Out = GameTests.Play(GameTests.Script("ranking") + "tap btn_ranking\nwait 3\ntap btn_send\nwait 3\ntap infobar_ranking/root/btn_back\nwait 1.5\n"
			+ "tap btn_backtitle\nwait 3\ntap btn_ranking\nwait 33\ntap btn_send\nwait 3\nshow wnd_ranking(Clone)/MyData_EJ", ("RANKING_SERVER_URL", m_Server.Url));
		// Going back from the ranking restores the result music before the title is loaded.
		Assert.Contains("> wait 1.5\nAudioSource.Play: bgm_result (loop)\n> tap btn_backtitle", a_Out);
		Assert.DoesNotContain("Exception", a_Out);
		// The 33-second wait outlasts the cooldown, so this send gets a rank.
		Assert.Matches("MyData_EJ\n  rank  UILabel.text=\"[1-9]\"", a_Out);
	}

	[Fact]
	public void InputWaitsForTheUploadTheRankingWindowStartsUntilItTimesOut()
	{
		// a server that takes the request and does not answer keeps the upload running for its ten seconds
		var a_Silent = new TcpListener(IPAddress.Loopback, 0);
		a_Silent.Start();
		// A null callback accepts the connection but never reads from it or replies.
		a_Silent.BeginAcceptTcpClient(null, null);
		// The first back tap lands while the upload is still running and is ignored; by the
		// second, 3 + 8 = 11 seconds have passed, beyond the ten-second timeout.
		string a_Out = Host.Play("wait 4; tap btn_ranking; wait 3; tap infobar_ranking/root/btn_back; wait 8; tap infobar_ranking/root/btn_back", null,
			("RANKING_SERVER_URL", $"http://127.0.0.1:{((IPEndPoint)a_Silent.LocalEndpoint).Port}/wePr2gut/"));
		a_Silent.Stop();
		Assert.EndsWith("> tap infobar_ranking/root/btn_back\n> wait 8\n> tap infobar_ranking/root/btn_back\nAudioSource.Play: se_cancel\n", a_Out.Replace("\r", ""));
	}

	[Fact]
	public void ACancelledNameEditKeepsTheName()
	{
		// A fresh prefs file means UserName can only exist if this edit stores it.
		Environment.SetEnvironmentVariable("UNITY_PREFS", Path.GetTempFileName());
		Environment.SetEnvironmentVariable("RANKING_SERVER_URL", m_Server.Url);
		try
		{
			GameSceneTests.Clear();
			EngineHost.LoadScene("scn_title");
			foreach (string a_Line in new[] { "wait 4", "tap btn_ranking", "wait 3", "tap btn_nameedit" }) EngineHost.Command(a_Line);
			// Reads the keyboard the name edit opened from TouchScreenKeyboard's private static
			// field s_Open.
			var a_Keyboard = (TouchScreenKeyboard)typeof(TouchScreenKeyboard).GetField("s_Open", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			a_Keyboard.text = "Bob";
			// One frame with the text "Bob" lets the game see it before the cancel arrives.
			EngineHost.Frames(1);
			a_Keyboard.wasCanceled = a_Keyboard.done = true;
			EngineHost.Command("wait 1");
			Assert.False(PlayerPrefs.HasKey("UserName"));
		}
		finally
		{
			Environment.SetEnvironmentVariable("RANKING_SERVER_URL", null);
			EngineHost.Reset();
		}
	}

	[Fact]
	public void RankingNamesKeepThePlainTextBesideTheirEscapes()
	{
		// The escape becomes its character, and the plain text before it is kept unchanged.
		Assert.Equal("Zeus Zoë", ScreenData.unicodeB2S("Zeus Zo\\u00eb"));
	}

	[Fact]
	public void AFailedSendOpensAnErrorWindowThatGoesAwayByItself()
	{
		string a_Out = Host.Play("wait 4; tap btn_ranking; wait 3; tap btn_send; wait 1; show uiRoot/wnd_error(Clone); wait 33; tap btn_send; wait 1; show uiRoot/wnd_error(Clone); wait 3; show uiRoot",
			null, ("RANKING_SERVER_URL", "http://127.0.0.1:9/wePr2gut/"));
		// Three pieces around the window's header means exactly two error windows appeared, one
		// for each failed send.
		Assert.Equal(3, a_Out.Replace("\r", "").Split("\nwnd_error(Clone)\n").Length);
		// Only the output after the final "show uiRoot" is checked, so the window must be gone
		// three seconds after the second send.
		Assert.DoesNotContain("wnd_error", a_Out.Substring(a_Out.LastIndexOf("> show uiRoot\n")));
	}
}
