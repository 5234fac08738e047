// zoneData.Create's rules: the holes it punches and the bars it picks for walkers, items and enemies.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ZoneDataTests
{
	public ZoneDataTests() { EngineHost.Reset(); }

	// A zone made as mapManager.ZoneDataLoad makes it: plain bars of types 0..8, then zoneData.Create.
	static zoneData Create(int barNum, int holeNum, bool connectedHole, int manNum = 0, int itemNum = 0, int enemyNum = 0)
	{
		List<BarData> bars = new List<BarData>();
		for (int i = 0; i < barNum; i++)
		{
			BarData bar = new GameObject().AddComponent<BarData>();
			bar.nBarType = i % 9;
			bar.nNumber_Zone = i;
			bars.Add(bar);
		}
		zoneData zone = new zoneData();
		return zone.Create(3, enemyNum, barNum, manNum, holeNum, itemNum, 10, connectedHole, new List<int> { 0 }, new List<int> { 100, 0, 0, 0, 0 }, bars, new GameObject("gameRoot"));
	}

	static List<int> Holes(zoneData zone)
	{
		return Enumerable.Range(0, zone.nBarNum).Where(i => !zone.barList[i].CheckCatch()).ToList();
	}

	[Fact]
	public void HoleNumBarsBecomeTheirHoleTypeAwayFromStartAndCheckpoint()
	{
		for (int n = 0; n < 100; n++)
		{
			zoneData zone = Create(30, 2, false);
			List<int> holes = Holes(zone);
			Assert.Equal(2, holes.Count);
			foreach (int i in holes)
			{
				Assert.Equal(i % 9 + 9, zone.barList[i].nBarType);
				Assert.InRange(i, def.c_nStartBarNum, 28);
			}
		}
	}

	[Fact]
	public void HolesAreNeverSideBySideUnlessConnectedHole()
	{
		for (int n = 0; n < 100; n++)
		{
			List<int> holes = Holes(Create(30, 8, false));
			Assert.Equal(8, holes.Count);
			Assert.DoesNotContain(holes, i => holes.Contains(i + 1));
		}
		// bars 5..10 are the only ones that may be holes: with connectedHole all six are, side by side
		Assert.Equal(new List<int> { 5, 6, 7, 8, 9, 10 }, Holes(Create(12, 6, true)));
	}

	[Fact]
	public void SpawnListsHoldDifferentCatchableInZoneBars()
	{
		for (int n = 0; n < 100; n++)
		{
			zoneData zone = Create(30, 4, false, 3, 4, 5);
			Assert.Equal(new[] { 3, 4, 5 }, new[] { zone.nManList.Count, zone.nItemList.Count, zone.nEnemyList.Count });
			foreach (List<int> list in new[] { zone.nManList, zone.nItemList, zone.nEnemyList })
			{
				Assert.Equal(list.Count, list.Distinct().Count());
				foreach (int i in list)
				{
					Assert.InRange(i, def.c_nStartBarNum, 28);
					Assert.True(zone.barList[i].CheckCatch());
				}
			}
		}
	}
}
