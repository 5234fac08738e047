// The game scene's jobs (JOBS.md G1-G10) played through the title as a player reaches them. The
// long runs in tests/scripts were recorded by a throwaway in-process bot that read the game state
// each frame (bars, holes, walkers, items, the swing) and pressed and released as a player would;
// with UNITY_SEED=1 and fresh PlayerPrefs the host replays them frame for frame. "# ..." lines
// mark moments of the run (zone reached, checkpoint, life count, result); show and prefs take no
// frames, so a test may put them in place of a mark without changing the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.EngineHost;

public class GameTests
{
	/// <summary>tests/scripts/NAME.txt up to the mark p_Stop (all of it when null), each mark of p_At replaced by its commands.</summary>
	public static string Script(string p_Name, string p_Stop = null, params string[] p_At)
	{
		var a_At = p_At.ToDictionary(s => "# " + s.Substring(0, s.IndexOf(" => ")), s => s.Substring(s.IndexOf(" => ") + 4));
		var a_Lines = new List<string>();
		foreach (string l in File.ReadAllLines(Path.Combine(Host.Root, "tests", "scripts", p_Name + ".txt")))
		{
			if (l == "# " + p_Stop) break;
			a_Lines.Add(a_At.ContainsKey(l) ? a_At[l] : l);
		}
		return string.Join("\n", a_Lines) + "\n";
	}

	/// <summary>What the host printed, less the echo of the script's frames and holds.</summary>
	public static string Play(string p_Script, params (string, string)[] p_Env)
	{
		return string.Join("\n", Host.Play(p_Script, null, p_Env).Replace("\r", "").Split('\n').Where(l => !l.StartsWith("> frames ") && !l.StartsWith("> hold ")));
	}

	static int Count(string p_Out, string p_Line) { return p_Out.Split('\n').Count(l => l == p_Line); }

	[Fact]
	public void EndlessJourneyRunsFromReadyGoThroughItsFirstCheckpoint()
	{
		string a_Out = Play(Script("endless", "zone 1 round 1",
			"checkpoint 1 cards => show CheckPoint_Obj(Clone)/zonechange; show CheckPoint_Obj(Clone)/getitem/itemRoot/item0; show uiRoot/nextnum; prefs")
			+ "frames 30\nshow uiRoot");
		// ready-go, then the zone's music and the first catches, items and a walker's knock-back
		Assert.Contains("se_ready\nAudioSource.Play: se_go\nAudioSource.Play: bgm_jpn (loop)\nAudioSource.Play: se_catch", a_Out);
		Assert.Equal(3, Count(a_Out, "AudioSource.Play: se_itemget"));
		Assert.Contains("HitMan_Total_EJ = 2", a_Out);
		// the checkpoint: its clear time, zone and item card, no bars left
		Assert.Contains("AudioSource.Play: jgl_clear", a_Out);
		Assert.Contains("zonechange\n  zone  UISprite.spriteName=zone00\n  time\n    time_Minute\n      n0  UISprite.spriteName=num_t00\n      n1  UISprite.spriteName=num_t00\n    time_Second\n      n0  UISprite.spriteName=num_t01\n      n1  UISprite.spriteName=num_t02", a_Out);
		Assert.Contains("item0\n  item_00  UISprite.spriteName=item_01", a_Out);
		Assert.Contains("nextnum\n  n2  UISprite.spriteName=num_s00", a_Out);
		// the next zone: its music, name, markers, 250 m gone, 32 bars to go and its commentary
		Assert.Contains("se_areachange\nAudioSource.Play: bgm_pfc (loop)", a_Out);
		Assert.Contains("zonename  UISprite.spriteName=zone01", a_Out);
		Assert.Contains("milenum\n    n2  UISprite.spriteName=num_m02\n    n3  UISprite.spriteName=num_m05\n    n4  UISprite.spriteName=num_m00\n  nextnum\n    n1  UISprite.spriteName=num_s03\n    n2  UISprite.spriteName=num_s02", a_Out);
		Assert.Contains("marker_S\n      Background  UISprite.spriteName=maker1\n    marker_A\n      Background  UISprite.spriteName=maker1\n    marker_B\n      Background  UISprite.spriteName=maker0", a_Out);
		Assert.Contains("Commentary(Clone)  UILabel.text=\"Aloha! Wel\"", a_Out);
	}

	[Fact]
	public void TenItemsGiveALifeAtTheCheckpointAndMistCoversZoneSix()
	{
		string a_Out = Play(Script("lap", "zone 7 round 1",
			"zone 3 round 1 => show uiRoot/life", "zone 4 round 1 => show uiRoot/life", "zone 6 round 1 => show Mist(Clone)"));
		// eight items before zone 3 and four in it: the tenth card, at its checkpoint, gives a fourth life
		Assert.Contains("life\n  lifenum\n    n0  UISprite.spriteName=num_m02\n", a_Out);
		Assert.Contains("AudioSource.Play: se_1up", a_Out);
		Assert.Contains("life\n  lifenum\n    n0  UISprite.spriteName=num_m03\n", a_Out);
		Assert.Contains("> show Mist(Clone)\nMist(Clone)\n", a_Out);
		string[] a_Bgm = a_Out.Split('\n').Where(l => l.StartsWith("AudioSource.Play: bgm_")).ToArray();
		Assert.Equal(new[] { "title", "select", "jpn", "pfc", "usa", "bra", "afc", "esp", "eng", "ita" }, a_Bgm.Select(l => l.Substring(22).Split(' ')[0]).ToArray());
	}

	[Fact]
	public void SwingingAheadOfTheBuiltBarsKeepsTheGripAndRunsOnToTheCheckpoints()
	{
		string a_Out = Play("wait 4; tap btn_start; wait 1.5; tap btn_mode_endless; wait 3; tap btn_loading; frames 133; hold 0.45"
			+ string.Concat(Enumerable.Repeat("; frames 13; hold 0.6", 34)) + "; wait 3");
		Assert.DoesNotContain("Exception", a_Out);
		Assert.Equal(2, Count(a_Out, "AudioSource.Play: jgl_clear"));
	}

	[Fact]
	public void AMissContinuesInTheZoneReachedAndTheLastOneOpensTheResult()
	{
		string a_Out = Play(Script("endless", null, "life 1 => show uiRoot/life; show uiRoot/zonename") + "show uiRoot/life\nprefs");
		// two misses with lives left: each vibrates, goes on in zone 1 with a life less
		Assert.Equal(3, Count(a_Out, "Handheld.Vibrate"));
		Assert.Equal(2, Count(a_Out, "AudioSource.Play: jgl_gameover_a"));
		Assert.Equal(3, Count(a_Out, "AudioSource.Play: se_go"));
		Assert.Equal(3, Count(a_Out, "AudioSource.Play: bgm_pfc (loop)"));
		Assert.Contains("life\n  lifenum\n    n0  UISprite.spriteName=num_m01\n> show uiRoot/zonename\nzonename  UISprite.spriteName=zone01", a_Out);
		// the last one: game over, the lives hidden, the result
		Assert.Contains("AudioSource.Play: jgl_gameover_b\nAudioSource.Play: se_miss", a_Out);
		Assert.Contains("host: show uiRoot/life: no such active object", a_Out);
		Assert.Contains("MissCatchBar_Total_EJ = 3", a_Out);
		Assert.Contains("AudioSource.Play: bgm_result (loop)", a_Out);
	}

	[Fact]
	public void ALapBringsRoundTwoTheStaffRollTheFastestLapAndTheClearFlag()
	{
		string a_Out = Play(Script("lap", null,
			"zone 0 round 2 => show StaffRoll(Clone); show uiRoot/marker_root/marker_star; prefs", "result => prefs"));
		Assert.Contains("AudioSource.Play: bgm_cha (loop)", a_Out);
		Assert.Contains("> show StaffRoll(Clone)\nStaffRoll(Clone)\n> show uiRoot/marker_root/marker_star\nmarker_star\n", a_Out);
		string[] a_Prefs = a_Out.Split("> prefs\n").Skip(1).ToArray();
		foreach (string p in a_Prefs)
		{
			// the lap's time is kept, not the clock that runs on to the end of the run
			Assert.Contains("AroundTheWorld_Fastest_EJ_MilliSecond = 16\nAroundTheWorld_Fastest_EJ_Minute = 3\nAroundTheWorld_Fastest_EJ_Second = 40\n", p);
			Assert.Contains("Clear_EndlessJourney = 1", p);
			Assert.Contains("RoundTheWorld_EJ = 1", p);
		}
		Assert.Contains("LongPlayTime_EJ_Minute = 3\nLongPlayTime_EJ_Second = 48", a_Prefs[1]);
	}

	[Fact]
	public void BurarinpicRacesToTheFinishAtHomeAndGoesBackToTitle()
	{
		string a_Out = Play(Script("battle", null,
			"checkpoint 12 cards => show CheckPoint_Obj(Clone)/congra",
			"zone 0 round 2 => show StaffRoll(Clone); show uiRoot/ranknum",
			"result => prefs") + "frames 30\nshow wnd_result(Clone)/defeats\nshow wnd_result(Clone)/evaluate\ntap btn_backtitle\nwait 3");
		// passing enemies defeats them with a hit sound; items and checkpoints refill the power
		Assert.True(Count(a_Out, "AudioSource.Play: se_hitbig") > 10);
		Assert.True(Count(a_Out, "AudioSource.Play: se_drink") > 10);
		Assert.Equal(12, Count(a_Out, "AudioSource.Play: se_lifeup"));
		// the finish, the credits at home, the rank reached and the result
		Assert.Contains("congra  UISprite.spriteName=sgn_congra2", a_Out);
		Assert.Contains("> show StaffRoll(Clone)\nStaffRoll(Clone)\n> show uiRoot/ranknum\nranknum\n  n2  UISprite.spriteName=num_r08\n", a_Out);
		Assert.Contains("AudioSource.Play: se_battleout", a_Out);
		Assert.Contains("AudioSource.Play: bgm_result_b (loop)", a_Out);
		Assert.Contains("Clear_Burarinpic = 1", a_Out);
		Assert.Contains("Best_Defeats_BP = 49", a_Out);
		Assert.Contains("defeats  UILabel.text=\"49\"", a_Out);
		Assert.Contains("evaluate  UILabel.text=\"Gold Class\"", a_Out);
		Assert.EndsWith("AudioSource.Play: bgm_select (loop)\n", a_Out);
	}

	[Fact]
	public void BurarinpicPowerDrainsWarnsAt35And15AndItsEndLosesTheGrip()
	{
		// the swing never lets go, so power runs out: 100 at the start, one less each half second
		string a_Out = Play("wait 4; tap btn_start; wait 1.5; tap btn_mode_battle; wait 3; tap btn_loading; wait 4; press; wait 30; prefs; wait 10.5; prefs; wait 10; show uiRoot/life; prefs");
		string[] a_Parts = a_Out.Split("> prefs\n");
		Assert.DoesNotContain("jgl_warning", a_Parts[0]);
		Assert.Contains("AudioSource.Play: jgl_warning\n", a_Parts[1]);
		Assert.Contains("AudioSource.Play: jgl_warning (loop)\nHandheld.Vibrate\nAudioSource.Play: jgl_gameover_a", a_Parts[2]);
		Assert.Contains("lifenum\n    n0  UISprite.spriteName=num_m01", a_Parts[2]);
		Assert.Contains("Miss_GrippingPower_BP = 1", a_Parts[3]);
	}

	[Fact]
	public void RankingModeHasThePowerGaugeScoresTheDistanceAndRetries()
	{
		string a_Out = Play(Script("ranking", null, "zone 1 round 1 => show uiRoot/lifegage")
			+ "show wnd_result(Clone)/milenum\ntap btn_ranking\nwait 3\nshow wnd_ranking(Clone)/MyData_EJ\ntap infobar_ranking/root/btn_back\nwait 1.5\ntap btn_retry\nwait 3\ntap btn_loading\nwait 4",
			("RANKING_SERVER_URL", "http://127.0.0.1:9/wePr2gut/"));
		// the power gauge is up and the checkpoint refills it
		Assert.Contains("> show uiRoot/lifegage\nlifegage\n", a_Out);
		Assert.Contains("AudioSource.Play: se_lifeup", a_Out);
		// the run's 250 m is the score the ranking window holds for sending
		Assert.Contains("milenum\n  n2  UISprite.spriteName=num_m02\n  n3  UISprite.spriteName=num_m05\n  n4  UISprite.spriteName=num_m00", a_Out);
		Assert.Contains("MyData_EJ\n  rank  UILabel.text=\"-\"\n  name  UILabel.text=\"J.D.\"\n  score  UILabel.text=\"250\"", a_Out);
		// a retry starts a new run (its interstitial never fills: GameSceneTests)
		Assert.Contains("> tap btn_loading\n> wait 4\nAudioSource.Play: se_ready\nAudioSource.Play: se_go\nAudioSource.Play: bgm_jpn (loop)\n", a_Out);
	}

	[Fact]
	public void TheResultShowsTheRunAndRetryReloadsTheGame()
	{
		string a_Out = Play(Script("endless") + "show wnd_result(Clone)\nshow uiRoot/sgn_uspn\ntap btn_hm\ntap btn_retry\nwait 3\nshow Loading(Clone)/btn_loading\nprefs");
		Assert.Contains("wnd_result(Clone)\n  milenum\n    n2  UISprite.spriteName=num_m03\n    n3  UISprite.spriteName=num_m01\n    n4  UISprite.spriteName=num_m00\n"
			+ "  zeroskip  UILabel.text=\"0\"\n  oneskip  UILabel.text=\"20\"\n  twoskip  UILabel.text=\"80\"\n  itemget  UILabel.text=\"3\"\n  itemmissget  UILabel.text=\"0\"\n"
			+ "  defeats  UILabel.text=\"0\"\n  evaluate  UILabel.text=\"Beginner Hanger\"", a_Out);
		Assert.Contains("> show uiRoot/sgn_uspn\nsgn_uspn\n", a_Out);
		Assert.Contains("> tap btn_hm\nAudioSource.Play: se_hmbutton\n", a_Out);
		Assert.Contains("> show Loading(Clone)/btn_loading\nbtn_loading\n", a_Out);
		Assert.Contains("PlayCount_EJ = 2", a_Out);
	}

	[Fact]
	public void TheNewTagShowsForADistanceBeatenInAnEarlierLifeThoughTheLastCatchesNoBar()
	{
		string a_Out = Play(Script("endless", "life 1") + "frames 165\nhold 1.5\nwait 12\nshow uiRoot/sgn_uspn");
		Assert.Contains("AudioSource.Play: jgl_gameover_b", a_Out);
		Assert.EndsWith("> show uiRoot/sgn_uspn\nsgn_uspn\n", a_Out);
	}

	[Fact]
	public void TheResultsRecordsAndHelpWindowsGoBackToTheResult()
	{
		string a_Out = Play(Script("endless") + "tap btn_trpy\nwait 1.5\nshow wnd_record(Clone)/scrollView_EJ/longplaytime_best_Second_EJ\nshow wnd_result(Clone)\n"
			+ "tap infobar_record/root/btn_back\nwait 1.5\ntap btn_help\nwait 1.5\ntap btn_next_r\nshow wnd_help(Clone)\ntap infobar_help/root/btn_back\nwait 1.5\nshow wnd_result(Clone)/evaluate\nshow wnd_help(Clone)");
		Assert.Contains("longplaytime_best_Second_EJ\n  n0  UISprite.spriteName=num_t02\n  n1  UISprite.spriteName=num_t05\n", a_Out);
		Assert.Contains("host: show wnd_result(Clone): no such active object", a_Out);
		Assert.Contains("wnd_help(Clone)  UISprite.spriteName=window_help2", a_Out);
		Assert.Contains("> show wnd_result(Clone)/evaluate\nevaluate  UILabel.text=\"Beginner Hanger\"\n> show wnd_help(Clone)\nhost: show wnd_help(Clone): no such active object", a_Out);
	}

	[Fact]
	public void TheEndOfARunIsRecordedAndShownInTheTitlesRecords()
	{
		string a_Out = Play(Script("endless") + "tap btn_backtitle\nwait 3\ntap btn_trophy\nwait 1.5\nshow wnd_record(Clone)/scrollView_EJ");
		foreach (string l in new[] { "longdistance_best_num_EJ\n    n2  UISprite.spriteName=num_m03\n    n3  UISprite.spriteName=num_m01", "playcount_label_EJ  UILabel.text=\"1\"",
			"oneskip_average_label_EJ  UILabel.text=\"20\"", "twoskip_average_label_EJ  UILabel.text=\"80\"", "catchbar_total_label_EJ  UILabel.text=\"20\"",
			"misscatchbar_total_label_EJ  UILabel.text=\"3\"", "itemget_total_label  UILabel.text=\"7\"", "hitman_total_label  UILabel.text=\"3\"",
			"longplaytime_best_Second_EJ\n    n0  UISprite.spriteName=num_t02\n    n1  UISprite.spriteName=num_t05" })
			Assert.Contains(l, a_Out);
	}

	[Fact]
	public void BackToTitleOpensAtModeSelect()
	{
		string a_Out = Play(Script("endless") + "tap btn_backtitle\nwait 3\nshow uiRoot/btn_mode_endless\nshow uiRoot/btn_mode_battle");
		Assert.EndsWith("AudioSource.Play: se_ok\n> wait 3\nAudioSource.Play: bgm_select (loop)\n> show uiRoot/btn_mode_endless\nbtn_mode_endless\n> show uiRoot/btn_mode_battle\nbtn_mode_battle\n", a_Out);
	}
}

/// <summary>The rules under those jobs, and scn_game.Retry (G10), which only a caller starts, played in-process.</summary>
public class GameSceneTests : IDisposable
{
	readonly string m_Prefs = Path.GetTempFileName();
	readonly string m_PrefsBefore = Environment.GetEnvironmentVariable("UNITY_PREFS");
	readonly TextWriter m_Out = Console.Out;

	public GameSceneTests()
	{
		File.Delete(m_Prefs);
		Environment.SetEnvironmentVariable("UNITY_PREFS", m_Prefs);
		// the same random draws each run, as the host plays them
		Environment.SetEnvironmentVariable("UNITY_SEED", "1");
		Console.SetOut(TextWriter.Null);
		Clear();
		mapManager.s_bReady = false;
	}

	public void Dispose()
	{
		Clear();
		Console.SetOut(m_Out);
		Environment.SetEnvironmentVariable("UNITY_PREFS", m_PrefsBefore);
		Environment.SetEnvironmentVariable("UNITY_SEED", null);
		File.Delete(m_Prefs);
	}

	// An empty world; the prefabs ResourceManager keeps went with the last one, so they are let go too.
	internal static void Clear()
	{
		Reset();
		ResourceManager.PrefabDeleteGroup(ResourceManager.eGroup.GUI);
		ResourceManager.PrefabDeleteGroup(ResourceManager.eGroup.EXTERNAL);
	}

	/// <summary>The game in a mode, reached through the title as the host reaches it, just after its ready-go.</summary>
	static mapManager Play(string p_Mode)
	{
		LoadScene("scn_title");
		foreach (string l in new[] { "wait 4", "tap btn_start", "wait 1.5", "tap btn_mode_" + p_Mode, "wait 3", "tap btn_loading" }) Command(l);
		for (int i = 0; i < 600 && !mapManager.s_bReady; i++) Frames(1);
		Assert.True(mapManager.s_bReady);
		return GameObject.FindGameObjectWithTag(mapManager.eTag).GetComponent<mapManager>();
	}

	[Fact]
	public void RetryRestartsTheRunFromTheHomeZoneInTheSameSceneWithANewPlayer()
	{
		mapManager map = Play("endless");
		Command("wait 2");
		scn_game scn = GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>();
		Player before = map.m_Player;
		before.nLife = 1;
		map.nBarCount_All = 7;
		CheckPoint.s_nShowFinishedCount = 9;	// item cards shown at the last run's checkpoints
		Assert.True(scn_game.timeMeasure.nSecond >= 1);

		scn.StartCoroutine(scn.Retry());
		Command("wait 1");
		Assert.False(mapManager.s_bReady);
		Assert.True(before == null);		// destroyed with the screen
		Command("tap btn_loading");
		for (int i = 0; i < 600 && !mapManager.s_bReady; i++) Frames(1);

		Assert.True(mapManager.s_bReady);
		Assert.Same(scn, GameObject.FindGameObjectWithTag(scn_game.s_Tag).GetComponent<scn_game>());
		Assert.NotSame(before, map.m_Player);
		Assert.Equal(new[] { 0, 0, 1, 3, 0 }, new[] { map.nZoneNum, map.nBarCount_All, mapManager.s_nRound, map.m_Player.nLife, CheckPoint.s_nShowFinishedCount });
		Assert.Equal(def.c_nStartBarNum - 1, map.m_Player.catchBar_Front.nNumber_Zone);
		Assert.Equal(new[] { 0, 0 }, new[] { scn_game.timeMeasure.nMinute, scn_game.timeMeasure.nSecond });
	}

	[Theory]
	[InlineData("endless", 0)]
	[InlineData("battle", 8)]
	[InlineData("ranking", 8)]
	public void PowerDrainsOneEachHalfSecondOutsideEndlessJourney(string p_Mode, int p_nDrained)
	{
		mapManager map = Play(p_Mode);
		Frames(1);
		int a_nPower = map.m_Player.nPower;
		Frames(240);
		Assert.Equal(p_nDrained, a_nPower - map.m_Player.nPower);
	}

	[Fact]
	public void ARetriedRankingRunWaitsForItsInterstitialWhichNeverFills()
	{
		Play("ranking");
		Command("press");
		for (int i = 0; i < 90 && scn_game.wnd_Result == null; i++) Frames(60);
		Command("release");
		Assert.NotNull(scn_game.wnd_Result);

		Command("tap btn_retry");
		Assert.True(scn_game.s_bInterstitialShow);
		Command("wait 3");
		Command("tap btn_loading");
		Command("wait 4");
		Assert.False(scn_game.s_bInterstitialShow);
		Assert.False(AdManager.instance.googleAdsManager.interstitial.IsLoaded());
		Assert.True(mapManager.s_bReady);
	}

	[Fact]
	public void AWalkerPushesTheZoneCountBackPastItsFirstBarButNotTheDistancePastTheStart()
	{
		mapManager map = Play("endless");
		Player player = map.m_Player;
		player.StartCoroutine(player.Man_HitCheck(player.catchBar_Front.nNumber_Zone));
		// back one bar from the start bar: the zone's checkpoint is a bar further away, the distance stays 0
		Assert.Equal(new[] { -1, 0 }, new[] { map.nBarCount_Zone, map.nBarCount_All });
	}

	[Fact]
	public void ACatchLandsOnTheBarAheadNotOnTheZoneBeforesBarOfTheSameNumber()
	{
		// two 10-bar zones in barRoot, as when the next zone is made while the last one's bars are still there
		mapManager map = new GameObject("mapManager").AddComponent<mapManager>();
		map.barRoot = new GameObject("barRoot");
		map.m_ZoneList = new List<zoneData>();
		var a_Bars = new List<BarData>();
		for (int z = 0; z < 2; z++)
		{
			var a_Zone = new List<BarData>();
			for (int i = 0; i < 10; i++)
			{
				BarData bar = new GameObject().AddComponent<BarData>();
				bar.transform.parent = map.barRoot.transform;
				bar.nZoneNum = z;
				bar.nNumber_Zone = i;
				bar.nNumber_All = z * 10 + i;
				a_Zone.Add(bar);
			}
			map.m_ZoneList.Add(new zoneData().Create(z, 0, 10, 0, 0, 0, 10, false, new List<int> { 0 }, new List<int> { 100, 0, 0, 0, 0 }, a_Zone, new GameObject("gameRoot")));
			a_Bars.AddRange(a_Zone);
		}
		ResourceManager.PrefabDelete(defSystem.c_PrefabPath + "Player", ResourceManager.eGroup.EXTERNAL);
		Player player = Player.Create(new GameObject("screenRoot"), Vector3.zero, map);

		player.catchBar_Front = a_Bars[15];
		foreach (var (s, all) in new[] { (0, 15), (1, 16), (3, 18) })
		{
			player.nSkipCount = s;
			Assert.Same(a_Bars[all], player.CatchBar_Search());
		}
		// past the zone's last bar the count wraps to the next zone's first
		player.catchBar_Front = a_Bars[8];
		player.nSkipCount = 3;
		Assert.Same(a_Bars[11], player.CatchBar_Search());
	}
}
