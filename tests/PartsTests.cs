// Parts a caller uses (JOBS.md C1-C12), each called as its caller calls it, through the stand-ins.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static UnityEngine.EngineHost;
using Object = UnityEngine.Object;

public class PartsTests : IDisposable
{
	/// <summary>
	/// GetTempFileName creates an empty file, so each test instance starts from its own blank prefs
	/// store. Dispose deletes the file.
	/// </summary>
	readonly string m_Prefs = Path.GetTempFileName();
	/// <summary>
	/// Saved so that Dispose can put back the variable the process had before. If it was unset,
	/// this is null, and setting null removes the variable again.
	/// </summary>
	readonly string m_PrefsBefore = Environment.GetEnvironmentVariable("UNITY_PREFS");
	/// <summary>
	/// The real console writer, kept because the constructor redirects Console to m_Log and Dispose
	/// must undo that.
	/// </summary>
	readonly TextWriter m_Out = Console.Out;
	/// <summary>
	/// Collects everything written to the console during one test. Printed counts its lines.
	/// </summary>
	readonly StringWriter m_Log = new StringWriter();

	// Each test starts from an empty world, no stored prefs, no cached prefabs and no debug windows;
	// what the engine prints is kept in m_Log.
	public PartsTests()
	{
		// Points the engine's prefs at this test's file, so nothing one test stores is seen by
		// another.
		Environment.SetEnvironmentVariable("UNITY_PREFS", m_Prefs);
		Reset();
		// Cached prefabs of both groups are dropped, so a test that loads or deletes a prefab
		// never finds another test's cached copy.
		ResourceManager.PrefabDeleteGroup(ResourceManager.eGroup.GUI);
		ResourceManager.PrefabDeleteGroup(ResourceManager.eGroup.EXTERNAL);
		((IDictionary)Static(typeof(TADebug), "s_ToolbarInfo").GetValue(null)).Clear();
		// Mode and language are static, and several tests below rely on starting in EndlessJourney
		// with English. The commentary, localisation and mode-change tests switch them and check
		// the change against this start.
		def.c_nGameMode = (int)def.eGameMode.EndlessJourney;
		def.c_Language = def.eLanguage.English;
		// Redirected last. From here on every console write, including engine Play and OpenURL
		// lines, lands in m_Log for Printed to count.
		Console.SetOut(m_Log);
	}

	public void Dispose()
	{
		// The console is restored before Reset, so whatever the cleanup prints goes to the real
		// console rather than to a log nobody reads.
		Console.SetOut(m_Out);
		// The debug tests switch this static flag on, and the constructor never clears it, so it
		// is cleared here.
		def.c_bDebug = false;
		Reset();
		Environment.SetEnvironmentVariable("UNITY_PREFS", m_PrefsBefore);
		File.Delete(m_Prefs);
	}

	/// <summary>
	/// Looks up only private static fields. For an unknown name it returns null, and the caller's
	/// GetValue or SetValue then throws.
	/// </summary>
	static FieldInfo Static(Type t, string name) { return t.GetField(name, BindingFlags.NonPublic | BindingFlags.Static); }

	/// <summary>
	/// Counts exact line matches after trimming trailing whitespace, which also drops a '\r'. For
	/// example, a log of "A\r\nA\nB" gives 2 for "A" and 0 for "A B".
	/// </summary>
	int Printed(string line) { return m_Log.ToString().Split('\n').Count(l => l.TrimEnd() == line); }

	// def.Scene_Init, as each scene starts it, until the sounds are ready.
	static void SoundInit()
	{
		// The coroutine needs a MonoBehaviour to run on, so a fresh object carrying DontDestroy
		// hosts it.
		new GameObject("boot").AddComponent<DontDestroy>().StartCoroutine(def.Scene_Init());
		Frames(3);
	}

	/// <summary>
	/// Feeds each line to Command in the order given, as consecutive script lines would be.
	/// </summary>
	static void Script(params string[] p_Lines) { foreach (string l in p_Lines) Command(l); }

	/// <summary>
	/// Builds or reuses the path under root and adds the component to its last object.
	/// </summary>
	static T Add<T>(GameObject root, string path) where T : Component { return Child(root, path).AddComponent<T>(); }

	/// <summary>
	/// Walks a slash-separated path from root. Each step finds or creates one child, so calls
	/// sharing a prefix share objects. For example, "area" then "area/mask" puts mask under the
	/// same area.
	/// </summary>
	static GameObject Child(GameObject root, string path)
	{
		Transform t = root.transform;
		foreach (string n in path.Split('/'))
		{
			Transform c = t.Find(n);
			// Transform.Find looks at the current node's children by name. A missing one is
			// created and parented here, so the next step can go below it.
			if (c == null) { c = new GameObject(n).transform; c.parent = t; }
			t = c;
		}
		return t.gameObject;
	}

	// C1 sound

	[Fact]
	public void SoundKeepsOneBgmAndSharesTheEffectTracks()
	{
		// the tracks are there in the frame the manager is made
		SoundManager.Create().StopAll();
		// The stored volume is 0 before init runs, so the init reads it and the listener volume
		// becomes 0, as asserted next.
		PlayerPrefs.SetString("Volume", "0");
		SoundInit();
		Assert.Equal(0f, AudioListener.volume);
		def.c_bVolume = true;
		SoundHelper s = SoundHelper.instance;
		// The same BGM is requested twice. The assert below expects exactly one Play line, so a
		// repeat of the playing track does not restart it.
		s.BgmPlay(SoundHelper.eNo.bgm_title);
		s.BgmPlay(SoundHelper.eNo.bgm_title);
		// From the asserts, component 0 is the looping music track and components 1 to 3 are the
		// effect tracks.
		AudioSource[] t = SoundManager.instance.GetComponents<AudioSource>();
		Assert.True(t[0].isPlaying && t[0].loop);
		Assert.Equal(1, Printed("AudioSource.Play: bgm_title (loop)"));

		// Three effect tracks: a fourth effect of equal priority takes the first, the same clip reuses its own track
		// unless multiplexed.
		foreach (SoundHelper.eNo n in new[] { SoundHelper.eNo.se_catch, SoundHelper.eNo.se_go, SoundHelper.eNo.jgl_clear, SoundHelper.eNo.se_ok, SoundHelper.eNo.se_go })
			s.SePlay(n);
		// Trace: se_catch takes track 1, se_go track 2 and jgl_clear track 3. se_ok, of equal
		// priority, then replaces track 1, the first one. The second se_go reuses its own track 2.
		Assert.Equal(new[] { "bgm_title", "se_ok", "se_go", "jgl_clear" }, t.Select(x => x.clip.name));
		// With the extra true argument, the same clip does not reuse its track. Here it takes
		// track 1 from se_ok, giving se_go twice.
		s.SePlay(SoundHelper.eNo.se_go, 1f, true);
		Assert.Equal(new[] { "se_go", "se_go", "jgl_clear" }, t.Skip(1).Select(x => x.clip.name));
		// a sound less important than every busy track loses its turn
		SoundManager.instance.SePlay((int)SoundHelper.eNo.se_ok, 1, 10, 1f);
		// The priority-10 request changed no track: all three stayed as they were.
		Assert.Equal(new[] { "se_go", "se_go", "jgl_clear" }, t.Skip(1).Select(x => x.clip.name));

		// The ranges assume about 1/60 s per frame. After 15 frames, half of the 0.5 s fade has
		// passed, so the volume is near 0.5. At 31 frames the fade is over and the track is
		// stopped.
		s.BgmStop(0.5f);
		Frames(15);
		Assert.InRange(t[0].volume, 0.4f, 0.6f);
		Assert.True(t[0].isPlaying);
		Frames(16);
		Assert.False(t[0].isPlaying);
		// music started during a fade-out is not faded or stopped by it
		s.BgmStop(0.5f);
		Frames(10);
		// This starts 10 frames into a new fade. After 30 more frames, past the fade's end, the
		// new music still plays at full volume, so the fade did not touch it.
		s.BgmPlay(SoundHelper.eNo.bgm_select);
		Frames(30);
		Assert.True(t[0].isPlaying && t[0].volume == 1f);
	}

	// C2 commentary

	[Fact]
	public void CommentaryTypesItsLineAndKeepsItsPriority()
	{
		// Profile values are filled in so that text lines referring to them have something to
		// insert. The loop then requires that none of twelve None lines keeps a '<'.
		UserProfile.s_UserName = "Ann"; UserProfile.s_Darling = "Bob"; UserProfile.s_HomeTown = "Oslo";
		UserProfile.s_Rival = "Cy"; UserProfile.s_BirthDay_Month = "3"; UserProfile.s_BirthDay_Day = "4";
		Commentary c = Commentary.Create(new GameObject("uiRoot"));
		for (int i = 0; i < 12; i++) Assert.DoesNotContain("<", c.CommentaryText_Get((int)Commentary.eCondition_EJ.None, ""));

		c.Resume();
		c.Commentary_Show((int)Commentary.eCondition_EJ.ItemGet, 1, "Apple");
		Frames(3);
		// Three frames after Commentary_Show only 1 to 3 characters show, because the line types
		// out. After 90 more frames the whole line, naming the item, is there.
		Assert.InRange(c.Commentary_Label.text.Length, 1, 3);
		Frames(90);
		string line = c.Commentary_Label.text;
		Assert.Contains("Apple", line);
		// A None request while the ItemGet line is showing changes nothing 60 frames later, so the
		// lower request does not cut in.
		c.Commentary_Show((int)Commentary.eCondition_EJ.None, 0);
		Frames(60);
		Assert.Equal(line, c.Commentary_Label.text);
		c.Commentary_Show((int)Commentary.eCondition_EJ.HitMan, 2);
		Frames(90);
		Assert.Contains("walker", c.Commentary_Label.text);
		// After a miss line the commentary stays silent until Resume.
		Frames(300);
		Assert.True(c.s_bStop && !c.s_bCommentary);

		// A line cut short by Stop lets the next one play after Resume.
		c.Resume();
		c.Commentary_Show((int)Commentary.eCondition_EJ.ItemGet, 1, "Pear");
		Frames(5);
		// Stop comes five frames into the Pear line. After Resume, the Plum line shows in full
		// within 120 frames.
		c.Stop();
		Frames(5);
		c.Resume();
		c.Commentary_Show((int)Commentary.eCondition_EJ.ItemGet, 1, "Plum");
		Frames(120);
		Assert.Contains("Plum", c.Commentary_Label.text);
		// Burarinpic's zone-pass line of a miss line's number does not silence it.
		def.c_nGameMode = (int)def.eGameMode.Burarinpic;
		// This passes the same second argument, 2, as the HitMan call above. In Burarinpic mode,
		// s_bStop is still false 420 frames later.
		c.Commentary_Show((int)Commentary.eCondition_BP.Pass_Hawai, 2);
		Frames(420);
		Assert.False(c.s_bStop);
	}

	// C3 localisation

	[Fact]
	public void LocalizeFollowsTheLanguageAndStringsComeFromTheTable()
	{
		// StringGet reads the table as it is, not by c_Language: with English set, "cancel" still
		// comes back in Japanese.
		Assert.Equal("OK", ResourceManager.StringGet("ok"));
		Assert.Equal("キャンセル", ResourceManager.StringGet("cancel"));
		localize l = new GameObject("label").AddComponent<localize>();
		l.label = l.gameObject.AddComponent<UILabel>();
		// bOffset_Label with an English offset moves the label's local position to (5, 6, 0) while
		// English is active, as asserted below.
		l.labelText_j = "はい"; l.labelText_e = "Yes"; l.bOffset_Label = true; l.labelOffset_e = new Vector2(5, 6);
		localize s = new GameObject("sprite").AddComponent<localize>();
		s.texture = s.gameObject.AddComponent<UISprite>();
		s.textureName_j = "logo_j"; s.textureName_e = "logo_e";
		// One frame is enough for both components to apply the current language.
		Frames(1);
		Assert.Equal("Yes", l.label.text);
		Assert.Equal(new Vector3(5, 6, 0), l.transform.localPosition);
		Assert.Equal("logo_e", s.texture.spriteName);
		// The language switch is picked up on the next frame, with no re-creation of the
		// components.
		def.c_Language = def.eLanguage.Japanese;
		Frames(1);
		Assert.Equal("はい", l.label.text);
		Assert.Equal("logo_j", s.texture.spriteName);
	}

	// C4 dialogs

	[Fact]
	public void DialogOpensCallsBackAndClosesItself()
	{
		// The dialog takes its layer, 5, from this object, and its panel depth, 20, from the
		// argument, as asserted below.
		GameObject ui = new GameObject("UI") { layer = 5 };
		UIPanel panel = ui.AddComponent<UIPanel>();
		List<DialogManager.eStatus> seen = new List<DialogManager.eStatus>();
		DialogManager d = DialogManager.CreateYesNo(panel, 20, "Prefabs/DialogManager", "Quit?", "Sure", (p, st) => seen.Add(st));
		// Created inactive, so nothing shows until Open.
		Assert.False(d.gameObject.activeSelf);
		Assert.Equal(new[] { 20, 5 }, new[] { d.GetComponent<UIPanel>().depth, d.gameObject.layer });
		Assert.Equal("Quit?", d.transform.Find("Scroll/TitleLabel").GetComponent<UILabel>().text);
		d.Open();
		// This OK tap comes in the opening frame. No OK status appears in the list, so taps while
		// the dialog opens are ignored.
		Command("tap OKButton");
		Frames(40);
		Command("tap CancelButton");
		Frames(10);
		// The second Cancel tap falls in the closing animation. The list holds only one
		// CancelDidPush, so it is ignored as well.
		Command("tap CancelButton");
		Frames(40);
		Assert.Equal(new[] { DialogManager.eStatus.Opening, DialogManager.eStatus.Opened, DialogManager.eStatus.CancelDidPush,
			DialogManager.eStatus.Closing, DialogManager.eStatus.Closed }, seen);
		// A destroyed Unity object compares equal to null, so this checks that the dialog
		// destroyed itself after Closed.
		Assert.True(d == null);

		// An alert keeps only OK, centred; a null title hides the title.
		DialogManager a = DialogManager.CreateAlert(panel, 20, "Prefabs/DialogManager", null, "Hi");
		// With only OK kept, OK sits at x 0, and Cancel and the title are hidden.
		Assert.Equal(0f, a.transform.Find("Scroll/OKButton").localPosition.x);
		Assert.False(a.transform.Find("Scroll/CancelButton").gameObject.activeSelf);
		Assert.False(a.transform.Find("Scroll/TitleLabel").GetComponent<UILabel>().enabled);

		// A cached prefab released by object or by name loads anew.
		GameObject prefab = ResourceManager.PrefabLoad("Prefabs/DialogManager", ResourceManager.eGroup.GUI);
		// Deleting by object destroys the cached instance, so prefab becomes null. The next load
		// then returns a new object rather than failing.
		ResourceManager.PrefabDelete(prefab);
		Assert.True(prefab == null && ResourceManager.PrefabLoad("Prefabs/DialogManager", ResourceManager.eGroup.GUI) != null);
		// Deleting by path and group releases the cache entry the same way.
		ResourceManager.PrefabDelete("Prefabs/DialogManager", ResourceManager.eGroup.GUI);
		Assert.True(ResourceManager.PrefabLoad("Prefabs/DialogManager", ResourceManager.eGroup.GUI) != null);
	}

	// C5 message window

	[Fact]
	public void MessageWindowTypesItsMarkupPageByPage()
	{
		// The second argument becomes the panel depth, checked as 7 further down.
		MessageWindow w = MessageWindow.Create("MessageWindow", 7);
		Frames(1);
		bool finished = false;
		string ev = null;
		MessageWindow.OnEventEnd end = null;
		w.onFinish = () => finished = true;
		// Returning true makes the window wait. It keeps the text empty until end is called with
		// the event name, then types the rest.
		w.onEventHandle = (p, e) => { ev = string.Join(",", p); end = e; return true; };
		w.Open();
		// Trace: "[<" and "[>" become "[FFFF00]" and "[-]", ";" becomes a newline, and "*0.2*"
		// leaves no text. "|" ends the first page and shows the page sprite. "&go,1&" then raises
		// the event with "go,1", and "end" is typed after it.
		w.MessageSet("Mika", "Hi [<you[>;[FF0000]red[-]*0.2*!|&go,1&end");
		UILabel msg = w.transform.Find("Object/Message").GetComponent<UILabel>();
		Frames(90);
		Assert.Equal(7, w.GetComponent<UIPanel>().depth);
		Assert.Equal("Hi [FFFF00]you[-]\n[FF0000]red[-]!", msg.text);
		Assert.True(w.transform.Find("Object/Page/Page").GetComponent<UISprite>().enabled);
		Command("tap DummyButton");
		Frames(30);
		Assert.Equal("go,1", ev);
		Assert.Equal("", msg.text);
		end("go");
		Frames(30);
		Assert.Equal("end", msg.text);
		// The text after the event is the last page, but onFinish waits for one more tap.
		Assert.False(finished);
		Command("tap DummyButton");
		Frames(1);
		Assert.True(finished);

		// the tap that ends a wait for a touch does not also skip the rest of the line
		w.MessageSet("Mika", "Hi#there friend");
		Frames(10);
		// The tap ends the wait at "#". Three frames later only 3 to 6 characters show, far short
		// of the whole line, so typing goes on at its own pace.
		Command("tap DummyButton");
		Frames(3);
		Assert.InRange(msg.text.Length, 3, 6);
	}

	// C6 scene stack

	[Fact]
	public void GameSystemLoadsScenesThroughTheLoader()
	{
		// One frame lets the new system start before any scene request.
		GameSystem.Create();
		Frames(1);
		int calls = 0, left = -1;
		// The callback runs once. The loader object, named after its scene, is gone once loading
		// is done, as the next asserts check.
		GameSystem.SceneLoad(defSystem.Scene.TEST, () => calls++);
		Frames(5);
		Assert.Equal(1, calls);
		Assert.Equal("scn_Test", SceneManager.GetActiveScene().name);
		Assert.NotNull(GameObject.Find("scn_Test"));
		Assert.Null(GameObject.Find("AsyncSceneLoader:scn_Test"));

		// The additive callback gets the number of loads still pending, 0 at the end. Two scn_test
		// instances then exist.
		GameSystem.SceneLoadAdditive(defSystem.Scene.TEST, n => left = n);
		Frames(5);
		Assert.Equal(0, left);
		Assert.Equal(2, Object.FindObjectsOfType<scn_test>().Length);

		// Push and the first pop each run their callback, bringing calls from 1 to 3. A second pop
		// with nothing pushed returns false and leaves one scn_test.
		GameSystem.ScenePush(defSystem.Scene.TEST, () => calls++);
		Frames(5);
		Assert.True(GameSystem.ScenePop(() => calls++));
		Frames(5);
		Assert.False(GameSystem.ScenePop(null));
		Assert.Equal(3, calls);
		Assert.Single(Object.FindObjectsOfType<scn_test>());
	}

	// C7 HTTP helpers

	[Fact]
	public void HttpHelpersPostTheirFormAndHandBackTheReply()
	{
		// Listening on port 0 makes the OS pick a free port. Its number is read, and the port is
		// released for HttpListener to use.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		List<string> bodies = new List<string>();
		using HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		// Serves requests until the listener closes at the end of the test. GetContext then
		// throws, and the task returns.
		Task.Run(() =>
		{
			while (server.IsListening)
			{
				HttpListenerContext c;
				try { c = server.GetContext(); } catch (Exception) { return; }
				string path = c.Request.Url.AbsolutePath, body = new StreamReader(c.Request.InputStream).ReadToEnd();
				lock (bodies) bodies.Add(path + " " + body);
				// /none answers an empty 200 body, and /missing answers 404. Every path otherwise
				// echoes "got " plus the posted form body.
				byte[] b = Encoding.UTF8.GetBytes(path == "/none" ? "" : "got " + body);
				c.Response.StatusCode = path == "/missing" ? 404 : 200;
				c.Response.OutputStream.Write(b, 0, b.Length);
				c.Response.Close();
			}
		});
		List<string> got = new List<string>();
		// The downloader posts FILE_NAME, so the echoed reply is "got FILE_NAME=top.txt", passed
		// back with true and the file name.
		HttpDownloader.Create(url + "rank", "top.txt", (ok, data, f) => got.Add(ok + " " + data + " " + f));
		HttpDownloader.Create(url + "missing", "x.txt", (ok, data, f) => got.Add(ok + " " + data + " " + f));
		HttpUploader.Create(url + "save", "s.txt", "a b&c", ok => got.Add("up " + ok));
		// The reply here is an empty 200 body, yet the callback gets false, as the next assert
		// shows.
		HttpUploader.Create(url + "none", "s.txt", "d", ok => got.Add("up " + ok));
		Frames(3);
		Assert.Equal(new[] { "True got FILE_NAME=top.txt top.txt", "False 404 Not Found x.txt", "up True", "up False" }, got);
		// The form is URL-encoded: the space becomes '+' and '&' becomes "%26".
		Assert.Contains("/save FILE_NAME=s.txt&TEXT_DATA=a+b%26c", bodies);
		// The helper objects destroy themselves once their callback has run.
		Assert.Null(GameObject.Find("HttpDownloader"));
	}

	// C8 textures

	[Fact]
	public void TexturesLoadFromStreamingAssetsSyncAndAsync()
	{
		// Synchronous load: bg1 comes back 4 by 2.
		Assert.Equal(new[] { 4, 2 }, Size(Texture2DHelper.Create("bg1")));
		Texture2D async = null;
		int tag = -1;
		// 305 is only a tag, which the async load hands back to the callback unchanged.
		Texture2DHelper.CreateAsync("bg1", 305, (t, n) => { async = t; tag = n; });
		Frames(2);
		Assert.Equal(305, tag);
		Assert.Equal(new[] { 4, 2 }, Size(async));

		// scn_Test's "Load" button shows the picture loaded both ways.
		LoadScene("scn_Test");
		// Opens the debug GUI, the Test window, and its Load button, with frames between for the
		// loads.
		Script("gui OPEN", "gui Test", "frames 3", "gui Load", "frames 3");
		UI2DSprite[] shown = Object.FindObjectsOfType<UI2DSprite>();
		Assert.Equal(2, shown.Length);
		Assert.All(shown, s => Assert.Equal(new[] { 4, 2 }, new[] { s.width, s.height }));
	}

	static int[] Size(Texture2D t) { return new[] { t.width, t.height }; }

	// C9 debug tools

	[Fact]
	public void TitleDebugWindowsOpenAndDoWhatTheirButtonsSay()
	{
		def.c_bDebug = true;
		// These statics outlive a test. They are cleared so the title scene does not start a debug
		// zone from earlier values.
		scn_title.s_DebugZone = ""; scn_title.s_nDebugZone = 0;
		LoadScene("scn_title");
		// The title is given 240 frames before its debug GUI is used.
		Frames(240);
		Script("gui OPEN", "gui SWITCH", "gui STD ON");
		TADebug.Log("t", "logged");
		// Logging is turned off between the two Log calls. The final assert expects "logged" once
		// and "not logged" never.
		Command("gui LOG OFF");
		TADebug.Log("t", "not logged");
		// "gui  > " is the button's literal caption, spaces included. PLAY in the sound test then
		// plays bgm_select once.
		Script("gui LOG", "gui CLEAR", "gui Sound Test", "gui  > ", "gui PLAY", "gui CreateZone");
		Assert.Equal(1, Printed("AudioSource.Play: bgm_select (loop)"));

		// The zone window reads the current mode's zone from mapData and sets the debug values the game uses.
		def.c_nGameMode = (int)def.eGameMode.Ranking;
		// Each guitext sets a text field by index. Pressing the toggle and then the start button
		// stores the values in the scn_title statics and c_nHomeTown.
		Script("guitext 1 3", "guitext 4 5", "gui 連続した穴が出現するか", "gui 設定してスタート");
		Assert.Equal(new[] { "24", "3", "5" }, new[] { scn_title.s_DebugScrollSpeed, scn_title.s_DebugManCount, scn_title.s_DebugHoleCount });
		Assert.True(scn_title.s_bCreate && scn_title.s_bConnectedHole);
		Assert.Equal(3, def.c_nHomeTown);
		// These are static, so they are put back here for later tests.
		scn_title.s_bCreate = false; scn_title.s_bConnectedHole = false; def.c_nHomeTown = 0;

		// The window is closed, so "gui LOG" finds no button. The log gets exactly one "host:"
		// line, saying so.
		Script("gui CLOSE", "gui LOG");
		Assert.Equal(new[] { 1, 0 }, new[] { Printed("logged"), Printed("not logged") });
		Assert.Single(m_Log.ToString().Split('\n'), l => l.StartsWith("host:"));
		Assert.Equal(1, Printed("host: no IMGUI button or toggle \"LOG\" in the OnGUI pass"));
	}

	[Fact]
	public void GameDebugWindowsComeOnlyWithDebugAndOncePerScene()
	{
		LoadScene("scn_game");
		Frames(10);
		// Without the debug flag, the game scene creates no TADebug object.
		Assert.Null(GameObject.Find("TADebug"));

		def.c_bDebug = true;
		for (int n = 0; n < 2; n++)
		{
			LoadScene("scn_game");
			Frames(10);
			// OPEN is sent only on the first load. On the second, the same buttons still answer,
			// since no "host:" miss line is printed.
			if (n == 0) Command("gui OPEN");
			Script("gui Scroll Test", "gui Create Stage", "gui ShowAll");
		}
		// ShowAll is pressed once per load, twice in all, and the flag ends false.
		Assert.False(def.c_bShowAllBar);
		Assert.DoesNotContain("host:", m_Log.ToString());

		// Debug_mapdata shows the current zone's values.
		Debug_mapdata d = new GameObject("debug").AddComponent<Debug_mapdata>();
		d.speed_label = new GameObject().AddComponent<UILabel>();
		d.man_label = new GameObject().AddComponent<UILabel>();
		d.hoel_label = new GameObject().AddComponent<UILabel>();
		Frames(1);
		mapManager map = GameObject.Find("mapManager").GetComponent<mapManager>();
		zoneData z = map.GetZoneData(map.nZoneNum);
		// Each label shows the current zone's value as its ToString text.
		Assert.Equal(new[] { z.fScrollSpeed.ToString(), z.nManNum.ToString(), z.nHoleNum.ToString() }, new[] { d.speed_label.text, d.man_label.text, d.hoel_label.text });
	}

	// C10 conversion

	[Fact]
	public void ConversionUrlOpensOnlyOnce()
	{
		Assert.True(Auth_SmartPassPack.sendScaleoutConversion("cv1", "http://a"));
		// The second call also returns true, but only one OpenURL line is printed. The prefs key,
		// set to 1, marks the conversion as already sent.
		Assert.True(Auth_SmartPassPack.sendScaleoutConversion("cv1", "http://a"));
		Assert.Equal(1, Printed("Application.OpenURL: http://i.socdm.com/a/s/cv.html?cvid=cv1&c_url=http://a"));
		Assert.Equal(1, PlayerPrefs.GetInt("SCALEOUT_CV_KEY"));
	}

	// C11 ads

	[Fact]
	public void AdRequestsFailIntoTheirCallbacks()
	{
		FieldInfo viewed = Static(typeof(iMobileManager), "c_bViewed");
		// c_bViewed is private static, so it is set by reflection before and after the test. That
		// way no state is left behind.
		viewed.SetValue(null, false);
		AdManager ad = AdManager.Create();
		bool spotFailed = false, closed = false, interFailed = false, notPrepared = false, waited = false;
		int bannerFailed = 0;
		ad.iMobileManager.spotDidFailCallback += () => spotFailed = true;
		ad.adfurikunManager.notPreparedCallback += () => notPrepared = true;
		Frames(2);
		// Two frames after Create, the spot request has failed and the movie ad reports not
		// prepared.
		Assert.True(spotFailed && notPrepared);
		// A failed spot counts as seen: the next Show goes on at once.
		ad.iMobileManager.Show(() => closed = true);
		// closed is already true without any frame passing, so Show called back at once.
		Assert.True(closed);
		// A first Show whose spot fails still lets its caller go on.
		viewed.SetValue(null, false);
		closed = false;
		ad.iMobileManager.Show(() => closed = true);
		Frames(2);
		Assert.True(closed);
		// a banner asked for again replaces the one before; a failed interstitial ends its wait
		ad.googleAdsManager.ShowBanner();
		// The failure handler is attached after the second request. The count ends at exactly 1,
		// so only one banner's failure reaches it.
		ad.googleAdsManager.ShowBanner();
		ad.googleAdsManager.bannerDel.failedToLoadCallback += () => bannerFailed++;
		// This wrapper sets waited only when ShowInterstitial_Exec's coroutine has finished, so a
		// failed load must end that wait.
		IEnumerator Show() { yield return ad.googleAdsManager.StartCoroutine(ad.googleAdsManager.ShowInterstitial_Exec(() => { })); waited = true; }
		ad.googleAdsManager.StartCoroutine(Show());
		ad.googleAdsManager.interstitialDel.failedToLoadCallback += () => interFailed = true;
		Frames(3);
		Assert.True(bannerFailed == 1 && interFailed && waited);
		Assert.False(ad.adfurikunManager.isPreparedMovieInterstitial);
		viewed.SetValue(null, false);
	}

	// C12 helpers

	class Waiter : TAMonoBehaviour
	{
		public float m_fWaited = -1;
		/// <summary>
		/// Waits 0.5 s of Timer-group time and records the game time that really passed. The test
		/// pauses that group for 60 frames, so about 1.5 s is expected.
		/// </summary>
		IEnumerator Start() { float t = Time.time; yield return _sync(0.5f, eGroup.Timer); m_fWaited = Time.time - t; }
	}

	[Fact]
	public void TimedHelpersRunOnGameTime()
	{
		Fade fade = new GameObject("fade").AddComponent<Fade>();
		fade.sprite = fade.gameObject.AddComponent<UISprite>();
		// Fades to black over 0.5 s. After 15 frames the alpha is near 0.5.
		fade.FadeOut(Color.black, 0.5f, true);
		GameObject gone = new GameObject("gone");
		// The object is destroyed after 0.5 s. It still exists at 15 frames but is gone by the
		// later check.
		gone.AddComponent<AutoDestroy>().Timer = 0.5f;
		GameObject fx = new GameObject("fx");
		ParticleSystem ps = fx.AddComponent<ParticleSystem>();
		// The particle object lives through its duration plus its particle lifetime, 0.3 + 0.2 s.
		// The asserts expect it gone later but present after 15 frames.
		ps.duration = 0.3f; ps.startLifetime = 0.2f;
		AutoDestroyParticle adp = fx.AddComponent<AutoDestroyParticle>();
		float finished = -1;
		// onFinish runs at eventCallTime, so the recorded game time falls between 0.1 and 0.15 s.
		adp.eventCallTime = 0.1f; adp.onFinish = () => finished = Time.time;
		GameObject icon = new GameObject("icon", typeof(LoadingIconRotation));
		Waiter w = new GameObject("waiter").AddComponent<Waiter>();
		// FadeAlpha fades the girl and player sprites once one BG_s02 clone is under the rhythm root.
		Child(new GameObject("rhythm") { tag = "gameRootRhythm" }, "BG_s02(Clone)");
		GameObject girl = new GameObject("s02");
		foreach (string p in new[] { "s02_girl/Null/body/x", "s02_girl/Null/ef_heart/heart", "s02_girl/Null/ef_heart2/heart", "s02_girl/Null/ef_heart3/heart",
			"s02_girl/Null/ef_gru/grugru", "s02_player/player/Leon_1/body/arm_2/x", "s02_player/player/Leon_2/body/x", "s02_player/player/Leon_2/onpu",
			"s02_player/player/black32", "s02_player/player/spot", "BG/sky" })
			Child(girl, p);
		// Every created child gets a SpriteRenderer, so FadeAlpha can set colours and orders on
		// each path.
		foreach (Transform t in girl.GetComponentsInChildren<Transform>()) if (t != girl.transform) t.gameObject.AddComponent<SpriteRenderer>();
		FadeAlpha fa = girl.AddComponent<FadeAlpha>();
		fa.m_fFadeInTime = 0.5f; fa.m_fFadeStartTime = 0.1f; fa.m_fSetOrderInLayerTime = 0.2f;
		Frames(15);
		Assert.InRange(fade.sprite.color.a, 0.4f, 0.6f);
		Assert.True(gone != null && fx != null);
		// The icon has turned 225 degrees after 15 frames.
		Assert.Equal(225f, icon.transform.localEulerAngles.z, 1);
		// Only the Timer group is paused for 60 frames. The fade, the destroy timers and the
		// particle callback finish anyway, while Waiter's wait is stretched by about 1 s.
		TAMonoBehaviour.Pause(TAMonoBehaviour.eGroup.Timer);
		Frames(60);
		TAMonoBehaviour.Continue();
		Frames(30);
		Assert.True(fade.sprite.enabled && fade.sprite.color.a == 1 && !fade.isFading);
		Assert.True(gone == null && fx == null);
		Assert.InRange(finished, 0.1f, 0.15f);
		Assert.InRange(w.m_fWaited, 1.45f, 1.6f);
		SpriteRenderer body = girl.transform.Find("s02_girl/Null/body").GetComponent<SpriteRenderer>();
		// Afterwards the girl's body is transparent with sorting order 64, the sky also has order
		// 64, and the player's Leon_2 body is transparent.
		Assert.Equal(new[] { 0f, 64f, 64f, 0f }, new[] { body.color.a, body.sortingOrder, girl.transform.Find("BG/sky").GetComponent<SpriteRenderer>().sortingOrder,
			girl.transform.Find("s02_player/player/Leon_2/body/x").GetComponent<SpriteRenderer>().color.a });
		// A 0.2 s fade-in takes about 12 frames. After 13 the sprite is disabled.
		fade.FadeIn(Color.black, 0.2f);
		Frames(13);
		Assert.False(fade.sprite.enabled);
	}

	[Fact]
	public void ScreenHelpersFitTheScreen()
	{
		GameObject root = new GameObject("root");
		UIRoot ui = root.AddComponent<UIRoot>();
		// The manual height follows the maximum height, ending at 1136. The camera's orthographic
		// size ends at 320.
		ui.maximumHeight = 1136;
		root.AddComponent<AutoScreenSize>();
		UIWidget area = Add<UIWidget>(root, "area");
		area.gameObject.AddComponent<AutoScreenAlignment>();
		Add<UIWidget>(root, "area/mask");
		ScreenMask sm = Child(root, "area/mask").AddComponent<ScreenMask>();
		sm.leftSprite = Add<UISprite>(root, "l"); sm.rightSprite = Add<UISprite>(root, "r");
		sm.topSprite = Add<UISprite>(root, "t"); sm.bottomSprite = Add<UISprite>(root, "b");
		Camera cam = new GameObject("cam", typeof(AutoScreenSize)).AddComponent<Camera>();
		AutoScaling wide = new GameObject("wide").AddComponent<AutoScaling>();
		wide.Setting(true, true);
		Frames(3);
		Assert.Equal(1136, ui.manualHeight);
		Assert.Equal(320f, cam.orthographicSize);
		Assert.False(sm.leftSprite.enabled || sm.topSprite.enabled);
		// The AutoScaling object's x scale is expected to be 640/639, to three places.
		Assert.Equal(640f / 639f, wide.transform.localScale.x, 3);
		// A taller root shows the bars and insets the area.
		ui.manualHeight = 1280;
		Frames(1);
		Assert.True(sm.leftSprite.enabled && sm.topSprite.enabled);
		Assert.Equal(new[] { -42, 42, 74, -74 }, new[] { sm.leftSprite.leftAnchor.absolute, sm.rightSprite.rightAnchor.absolute, sm.topSprite.topAnchor.absolute, sm.bottomSprite.bottomAnchor.absolute });
		Assert.Equal(40, area.leftAnchor.absolute);

		new GameObject("main") { tag = "MainCamera" }.AddComponent<Camera>();
		Camera sub = new GameObject("sub").AddComponent<Camera>();
		UIViewport vp = sub.gameObject.AddComponent<UIViewport>();
		// The viewport corners are world points at y 4 and -4. The sub camera's rect and
		// orthographic size are derived from them as asserted.
		vp.topLeft = new GameObject("tl").transform; vp.topLeft.position = new Vector3(-1, 4, 0);
		vp.bottomRight = new GameObject("br").transform; vp.bottomRight.position = new Vector3(1, -4, 0);
		Frames(1);
		Assert.Equal(0.1f, sub.rect.y, 3);
		Assert.Equal(0.8f, sub.rect.height, 3);
		Assert.Equal(0.8f, sub.orthographicSize, 3);
	}

	[Fact]
	public void ModeHelpersFollowTheGameMode()
	{
		Reverse flip = new GameObject("flip").AddComponent<Reverse>();
		flip.m_bReverse = true;
		GameObject turn = new GameObject("turn");
		turn.transform.localEulerAngles = new Vector3(0, 0, 30);
		turn.AddComponent<ReverseRotate>().m_bReverse = true;
		GameObject m = new GameObject("mode");
		ModeChange mc = m.AddComponent<ModeChange>();
		mc.sprite = Add<UISprite>(m, "sprite");
		mc.m_bSprite_BP = true; mc.spriteName_BP = "bp";
		GameObject ej = Child(m, "ej"), bp = Child(m, "bp");
		mc.m_Active_EJ_List = new List<GameObject> { ej };
		mc.m_Active_BP_List = new List<GameObject> { bp };
		mc.m_Active_Ranking_List = new List<GameObject>();
		def.c_nGameMode = (int)def.eGameMode.Burarinpic;
		Frames(2);
		// In Burarinpic mode, the flip object's x scale becomes -1 and the 30 degree turn becomes
		// 330.
		Assert.Equal(-1f, flip.transform.localScale.x);
		Assert.Equal(330f, turn.transform.eulerAngles.z, 1);
		// The Burarinpic list is active and the EndlessJourney list inactive. The mode sprite is
		// shown with its Burarinpic name.
		Assert.Equal(new[] { false, true, true }, new[] { ej.activeSelf, bp.activeSelf, mc.sprite.gameObject.activeSelf });
		Assert.Equal("bp", mc.sprite.spriteName);
		def.c_nGameMode = (int)def.eGameMode.EndlessJourney;
		Frames(1);
		// Back in EndlessJourney, scale and rotation return to 1 and 30, not mirrored twice, and
		// the lists swap back.
		Assert.Equal(1f, flip.transform.localScale.x);
		Assert.Equal(30f, turn.transform.eulerAngles.z, 1);
		Assert.Equal(new[] { true, false, false }, new[] { ej.activeSelf, bp.activeSelf, mc.sprite.gameObject.activeSelf });
	}

	[Fact]
	public void LifeGageWarnsOnceAtEachThreshold()
	{
		SoundInit();
		GameObject holder = new GameObject("player");
		// Inactive objects get no Unity updates, so the Player component is only data for the
		// gauge.
		holder.SetActive(false);
		LifeGage gage = new GameObject("lifegage").AddComponent<LifeGage>();
		gage.life = Add<UISprite>(gage.gameObject, "life");
		gage.barbase = Add<UISprite>(gage.gameObject, "barbase");
		gage.player = holder.AddComponent<Player>();
		// One frame per value. Power 5 gives a fill of 0.05 and turns the bar red. The warning
		// sound plays once and its loop starts once, though 35 is set twice.
		foreach (int p in new[] { 80, 35, 35, 20, 10, 5 }) { gage.player.nPower = p; Frames(1); }
		Assert.Equal(0.05f, gage.life.fillAmount, 3);
		Assert.Equal(Color.red, gage.life.color);
		Assert.Equal(1, Printed("AudioSource.Play: jgl_warning"));
		Assert.Equal(1, Printed("AudioSource.Play: jgl_warning (loop)"));
	}

	class Popup : MonoBehaviour
	{
		public bool m_bShow, m_bDone;
		public int m_nEntry = -1;
		public EventType m_Event = EventType.Repaint;
		void OnGUI()
		{
			// Each pass forces the event type and puts the mouse at (5,5), inside the popup rect.
			// m_Event then falls back to Repaint, so each injected event lasts one pass.
			Event.current.type = m_Event;
			Event.current.mousePosition = new Vector2(5, 5);
			m_Event = EventType.Repaint;
			// The |= keeps m_bDone true once List has reported a choice.
			m_bDone |= GUIPopup.List(new Rect(0, 0, 50, 20), ref m_bShow, ref m_nEntry, new GUIContent("pick"), new[] { new GUIContent("a"), new GUIContent("b") }, new GUIStyle());
		}
	}

	[Fact]
	public void SmallHelpersDoTheirJob()
	{
		GameObject lit = new GameObject("lit", typeof(MeshRenderer), typeof(MaterialColorSet));
		// Without a renderer, MaterialColorSet destroys its object, so bare becomes null while lit
		// stays.
		GameObject bare = new GameObject("bare", typeof(MaterialColorSet));
		MeshRenderer fr = new GameObject("fx", typeof(ParticleSystem)).AddComponent<MeshRenderer>();
		// A sortLayer of 7 gives sorting layer "foreground" and order 7, as asserted.
		fr.gameObject.AddComponent<ParticleSortLayer>().sortLayer = 7;
		AutoVelocity v = new GameObject("moving").AddComponent<AutoVelocity>();
		// After one frame, x is 1.875 and the AutoVelocity component is gone. Loading a scene then
		// destroys the object, while kept survives.
		v.velocity = new Vector3(1, 0, 0); v.accel = 0.5f; v.autoDestroy = true;
		GameObject kept = new GameObject("kept", typeof(DontDestroy));
		Popup pop = new GameObject("popup").AddComponent<Popup>();
		SoundLevelMeter.Create(new GameObject("src").AddComponent<AudioSource>());
		Frames(1);
		// A mouse-down inside the rect opens the list. "gui b" then picks entry 1, and the
		// mouse-up closes the list with m_bDone set.
		pop.m_Event = EventType.MouseDown;
		Frames(1);
		Assert.True(pop.m_bShow);
		Command("gui b");
		pop.m_Event = EventType.MouseUp;
		Frames(10);
		Assert.True(pop.m_bDone && !pop.m_bShow);
		Assert.Equal(1, pop.m_nEntry);
		Assert.True(bare == null && lit != null);
		Assert.Equal("foreground 7", fr.sortingLayerName + " " + fr.sortingOrder);
		Assert.Equal(1.875f, v.transform.localPosition.x, 3);
		Assert.Null(v.GetComponent<AutoVelocity>());
		LoadScene("scn_Test");
		Assert.True(kept != null && v == null);

		GameObject ui = new GameObject("ui");
		UIWidget w = ui.AddComponent<UIWidget>();
		UISprite c = Add<UISprite>(ui, "a/b");
		c.depth = 2;
		// DepthOffset adds 10 to every widget depth under ui, so 0 becomes 10 and 2 becomes 12.
		TANGUIUtil.DepthOffset(ui, 10);
		UIWidget frame = new GameObject("frame").AddComponent<UIWidget>();
		frame.width = 300; frame.height = 200;
		// Anchoring c to the frame sizes it to the frame, 300 by 200.
		TANGUIUtil.AnchorSet(c, frame.transform);
		Assert.Equal(new[] { 10, 12, 300, 200 }, new[] { w.depth, c.depth, c.width, c.height });
	}
}
