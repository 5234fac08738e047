// Player's rules that hold before the game scene exists: how a release picks the bar, the runs of
// equal skips, continue versus game over, and the records written at the end of a run.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : IDisposable
{
	// Each test starts from no stored records, in a PlayerPrefs file of its own.
	readonly string m_Prefs = Path.GetTempFileName();
	readonly string m_PrefsBefore = Environment.GetEnvironmentVariable("UNITY_PREFS");

	public PlayerTests()
	{
		Environment.SetEnvironmentVariable("UNITY_PREFS", m_Prefs);
		EngineHost.Reset();
		def.c_nGameMode = (int)def.eGameMode.EndlessJourney;
		scn_game.s_bGameOver = false;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_PREFS", m_PrefsBefore);
		EngineHost.Reset();
		File.Delete(m_Prefs);
	}

	// A player as mapManager.Init makes it, from its prefab, with a map manager of its own. The
	// prefab cached by an earlier test went with its world, so it is let go first.
	static Player Create(out mapManager p_Map)
	{
		ResourceManager.PrefabDelete(defSystem.c_PrefabPath + "Player", ResourceManager.eGroup.EXTERNAL);
		p_Map = new GameObject("mapManager").AddComponent<mapManager>();
		return Player.Create(new GameObject("screenRoot"), Vector3.zero, p_Map);
	}

	static MeasureTime Clock(int p_nMinute, int p_nSecond, int p_nMilliSecond)
	{
		MeasureTime clock = new GameObject().AddComponent<MeasureTime>();
		clock.nMinute = p_nMinute;
		clock.nSecond = p_nSecond;
		clock.nMilliSecond = p_nMilliSecond;
		return clock;
	}

	// --- the swing ---

	[Theory]
	[InlineData(-1, 0)]
	[InlineData(0, 1)]
	[InlineData(16, 1)]
	[InlineData(17, 2)]
	[InlineData(48, 2)]
	[InlineData(49, 3)]
	[InlineData(60, 3)]
	[InlineData(61, 0)]
	public void AReleaseCatchesTheBarTheBodySwungPast(int p_nOffset, int p_nSkip)
	{
		Player player = new GameObject().AddComponent<Player>();
		player.transform.localPosition = new Vector3(100 + p_nOffset, -58, 0);
		Assert.Equal(p_nSkip, player.SkipCount_Evaluate(100));
	}

	[Fact]
	public void FiveEqualSkipsInARowAreNoticedAndStartANewRun()
	{
		Player player = new GameObject().AddComponent<Player>();
		bool[] noticed = new[] { 2, 2, 2, 2, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1 }.Select(player.Skip_Count).ToArray();
		Assert.Equal(new[] { 8, 13 }, Enumerable.Range(0, noticed.Length).Where(i => noticed[i]).ToArray());
	}

	// --- misses ---

	[Fact]
	public void ARunHasThreeLivesAndOnlyTheLastMissEndsIt()
	{
		mapManager map;
		Player player = Create(out map);
		Assert.True(player.Life_Down());
		Assert.True(player.Life_Down());
		Assert.False(scn_game.s_bGameOver);
		Assert.False(player.Life_Down());
		Assert.True(scn_game.s_bGameOver);
		Assert.Equal(0, player.nLife);
	}

	// --- records at the end of a run ---

	[Fact]
	public void TheEndOfARunRecordsDistanceBarsSkipRatesAndACopyOfThePlayTime()
	{
		RecordData.Record_Update();
		mapManager map;
		Player player = Create(out map);
		map.nBarCount_All = 30;
		map.nCatchCount = 4;
		foreach (int skip in new[] { 1, 1, 1, 2 }) player.Skip_Count(skip);
		scn_game.timeMeasure = Clock(1, 2, 35);

		player.Record_Update();
		scn_game.timeMeasure.nSecond = 50;		// the clock runs on after the run

		Assert.Equal(300, PlayerPrefs.GetInt("LongDistance_EJ"));
		Assert.Equal(300, PlayerPrefs.GetInt("Distance_Total_EJ"));
		Assert.Equal(4, PlayerPrefs.GetInt("CatchBar_Total_EJ"));
		Assert.Equal(new[] { 75, 25, 0 }, new[] { "ZeroSkip_Average_EJ", "OneSkip_Average_EJ", "TwoSkip_Average_EJ" }.Select(k => PlayerPrefs.GetInt(k)).ToArray());
		Assert.Equal(new[] { 1, 2, 35 }, new[] { "_Minute", "_Second", "_MilliSecond" }.Select(k => PlayerPrefs.GetInt("LongPlayTime_EJ" + k)).ToArray());
		Assert.Equal(2, RecordData.s_LongPlayTime_Best_EJ.nSecond);
	}

	[Fact]
	public void TheRankAtTheEndOfARaceIsKeptWhenBestAndGivesTheEvaluation()
	{
		def.c_nGameMode = (int)def.eGameMode.Burarinpic;
		RecordData.Record_Update();
		mapManager map;
		Player player = Create(out map);
		scn_game.timeMeasure = Clock(0, 30, 0);

		player.nRank = 42;
		player.Record_Update();
		Assert.Equal(42, PlayerPrefs.GetInt("Best_Ranking_BP"));
		Assert.Equal(5, Evaluate.s_nEvaluate_Score);

		player.nRank = 60;
		player.Record_Update();
		Assert.Equal(42, PlayerPrefs.GetInt("Best_Ranking_BP"));
		Assert.Equal(4, Evaluate.s_nEvaluate_Score);
	}

	[Fact]
	public void TheFastestLapKeepsTheLapsTimeWhileTheClockRunsOn()
	{
		def.ClearSave();
		MeasureTime clock = Clock(3, 4, 56);
		RecordData.AroundTheWorld_Fastest_Check(clock);
		clock.nMinute = 5;

		Assert.Equal(new[] { 3, 4, 56 }, new[] { RecordData.s_Best_ClearTime_EJ.nMinute, RecordData.s_Best_ClearTime_EJ.nSecond, RecordData.s_Best_ClearTime_EJ.nMilliSecond });
		Assert.Equal(3, PlayerPrefs.GetInt("AroundTheWorld_Fastest_EJ_Minute"));
	}
}
